/*
 * Column indices 0 to 5 for an FL142 row, from description to category.
 */
namespace Propertizer.Applications.Helpers
{
    public enum FL142_Column
    {
        Description = 0,
        Separate = 1,
        Date = 2,
        FMV = 3,
        Debt = 4,
        Category = 5
    }
}

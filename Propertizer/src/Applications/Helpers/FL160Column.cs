/*
 * Column indices 0 to 5 for an FL160 row, ending with petitioner and respondent.
 */
namespace Propertizer.Applications.Helpers
{
    public enum FL160Column
    {
        Description = 0,
        FMV = 1,
        DEBT = 2,
        EQUITY = 3,
        PETITIONER = 4,
        RESPONDENT = 5
    }
}

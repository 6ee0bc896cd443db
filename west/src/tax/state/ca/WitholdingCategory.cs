/*
 * Withholding categories: single, two married variants and head of household.
 */
namespace west.tax.state.ca
{
    public enum WitholdingCategory
    {
        Single,
        Married1,
        Married2,
        HeadOfHousehold
    }
}

/*
 * Ten income categories, each tagged with a StringValue display label that can differ from the
 * member name; for example, SelfEmployedIncome shows as "Self-employment", and the two royalty
 * members are told apart only by their (SE) and (non-SE) labels.
 */
namespace west.reports
{
    public enum BonusReportVariable
    {
        [StringValue("Wages")] Wages
        , [StringValue("Self-employment")] SelfEmployedIncome
        , [StringValue("Qualified dividends")] QualifiedDividends
        , [StringValue("Nonqualified dividends")] NonqualifiedDividends
        , [StringValue("Taxable interest")] TaxableInterest
        , [StringValue("Royalties (SE)")] RoyaltiesEtcIncomeSEtaxable
        , [StringValue("Royalties (non-SE)")] RoyaltiesEtcIncomeSEnonTaxable
        , [StringValue("Rental income")] RentalIncome
        , [StringValue("Misc. taxable income")] MiscTaxableIncome
        , [StringValue("Misc. nontaxable income")] MiscNonTaxableIncome
    }
}

/*
 * Per-partner settable tax package and tax liability, plus a read-only Paycheck.
 */
using west.tax;

namespace west.support
{
    public interface IPartnerFinances
    {
        MasterTaxPackage TaxPackage { get; set; }
        TaxLiability TaxLiability { get; set; }
        Paycheck Paycheck { get; }
    }
}

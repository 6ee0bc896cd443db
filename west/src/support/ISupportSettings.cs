/*
 * Tax settings plus a settable CalculateHardshipDeduction switch and two read-only state filing
 * flags.
 */
using west.tax;

namespace west.support
{
    public interface ISupportSettings: ITaxSettings
    {
        bool CalculateHardshipDeduction { get; set; }
        bool IsStateFilingAsMarried { get; }
        bool IsStateFilingAsRemarried { get; }
    }
}

/*
 * Qualify, Exclude or Auto for a credit; Qualify is zero and therefore the default.
 */
using System.ComponentModel;

namespace west.tax
{
    public enum CreditQualificationMode
    {
        [Description("Qualifies for credit")] Qualify,
        [Description("Exclude from credit")] Exclude,
        [Description("Auto determine")] Auto 
    }
}

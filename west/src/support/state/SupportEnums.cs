/*
 * Spousal adjustment choices: a share method, and an SSCsAdjustment whose AmountAlloc and ActualCS
 * carry DmIgnore. In both enums, None is zero and the default.
 */
using System.ComponentModel;

namespace west.support.state
{
    public enum SSAdjustmentMethod
    {
        [Description("No adjustment")] None,
        [Description("Fixed shares")] FixedShares,
        [Description("Floating shares")] FloatingShares
    }

    public enum SSCsAdjustment
    {
        [Description("No adjustment")] None,
        [Description("Percentage of net allocated to CS")] PercentAlloc,
        [Description("Amount alloc to CS"), DmIgnore] AmountAlloc,
        [DmIgnore, Description("Actual CS amount")] ActualCS
    } 
}

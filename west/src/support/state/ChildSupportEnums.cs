/*
 * Three enums: Lir adjustment choices with User tagged DmIgnore, a Guideline or User method
 * choice, and a Valid or Invalid status whose default, zero, is Valid.
 */
using System.ComponentModel;

namespace west.support.state
{
    public enum ChildSupportLirAdjustment
    {
        [Description("No Adjustment")] None,
        [DmIgnore, Description("User-specified amount")] User,
        [Description("Lowest allowed")] Low,
        [Description("Highest allowed")] High
    }

    public enum ChildSupportMethod
    {
        [Description("Guideline")] Guideline,
        [Description("User-specified")] User
    }

    public enum CsStatus { Valid, Invalid }
}

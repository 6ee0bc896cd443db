/*
 * Child-care allocation methods with display Descriptions; the last three members are also tagged
 * DmIgnore.
 */
using System.ComponentModel;

namespace west.support.state
{
    public enum ChildCareMethod
    {
        /// <summary>
        /// Allocate50_50 is zero, so it is the default for unset fields.
        /// </summary>
        [Description("Allocate 50/50")] Allocate50_50,
        [Description("Allocate per FC4061(b)")] AllocatePerFc4061b,
        [DmIgnore, Description("Allocate after support")] AllocateAfter,
        [DmIgnore, Description("Allocate before support")] AllocateBefore,
        [DmIgnore, Description("Custodial parent deduction")] CpDeduction
    }
}

/*
 * Hardship matching methods with display Descriptions. MatchCs is zero and therefore the default,
 * and the last three members all carry DmIgnore.
 */
using System.ComponentModel;

namespace west.support.state
{
    public enum HardshipMethod
    {
        [Description("Match child support per capita")] MatchCs,
        [Description("Match presumed CS per capita")] MatchCsPresumed,
        [Description("Match allocated child support per capita")] MatchCsAllocated,
        /// <summary>
        /// Two separate attribute brackets have the same effect as one comma-separated list.
        /// </summary>
        [DmIgnore] [Description("Match percentage of CS per capita")] MatchPercentOfCs,
        // Methods named by imported SupportTax cases.
        [DmIgnore] [Description("60/40 split")] SixtyForty,
        [DmIgnore] [Description("Income difference")] IncomeDifference
    }
}

/*
 * Values reported by SpousalSupportCalcStatus; GuidelineAdjusted is zero and therefore the
 * default.
 */
namespace west.support
{
    public enum SsCalcStatus { GuidelineAdjusted, GuidelineUnadjusted, User, Disabled, InvalidCs, IneligibleRemarried, IneligibleGniDiff }
}

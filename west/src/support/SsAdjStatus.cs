/*
 * Adjustment status; None is zero, so an unset value reads as None.
 */
namespace west.support
{
    public enum SsAdjStatus { None, FloatingAdjustment, FixedAdjustment, ClosestFixedAdjustment, ClosestFloatingAdjustment }
}

/*
 * Calculation stages; IGdlSupportResults.GetSnapshot takes one to select which stage's results to
 * return.
 */
namespace west.support
{
    public enum GlCalcStage
    {
        PreSupport, Unadjusted, Adjusted, Final
    }
}

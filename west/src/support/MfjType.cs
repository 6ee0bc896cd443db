/*
 * Two values, In and Out; default(MfjType) is In because In is zero.
 */
namespace west.support
{
    public enum MfjType { In, Out }
}

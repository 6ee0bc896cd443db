/*
 * Message contexts None, Ss and Cs; None is zero, so it is the default.
 */
namespace west
{
    public enum MsgContext
    {
        None, Ss, Cs
    }
}

/*
 * Severities in ascending order, Message 0, Warning 1 and Error 2, so numeric comparison ranks
 * them.
 */
namespace west
{
    public enum MsgSeverity
    {
        Message
        , Warning
        , Error
    }
}

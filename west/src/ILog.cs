/*
 * Logging contract with four Add overloads, taking a prebuilt Message or a severity, context and
 * text.
 */
namespace west
{
    public interface ILog
    {
        void Add(Message msg);
        void Add(MsgContext ctx, MsgSeverity svr, string msg);
        void Add(MsgSeverity svr, string msg);
        void Add(string msg);
    }
}

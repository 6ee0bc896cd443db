/*
 * Extends the order contract with clearing spousal support, adding a message, reading
 * SpousalSupportCalcStatus, and checking SsIsValid.
 */
namespace west.support
{
    public interface ISpousalSupportResult: ISpousalSupportOrder
    {
        // Optimization/Hijack Extensions
        void ClearSpousalSupport();

        void AddMessage(MsgContext ctx, MsgSeverity svr, string msg);
        
        // Common Extentions
        SsCalcStatus SpousalSupportCalcStatus { get; }
        
        bool SsIsValid { get; }
    }
}

/*
 * Child support result contract: adding messages, clearing child support, CsPayor and CsPayee with
 * their PartnerSupportResults, add-on parties, a settable CsStatus with a validity check, and
 * SetChildSupportPayment, which takes the payor and amount together. CsPayor is settable while
 * CsPayee is not.
 */
using System.Collections.Generic;

namespace west.support.state
{
    public interface IChildSupportResult
    {
        // Optimization/Hijack Extensions
        void AddMessage(MsgContext ctx, MsgSeverity svr, string msg);
        void ClearChildSupport();

        // Common Extentions
        Partner CsPayor { get; set; }
        Partner CsPayee { get; }
        PartnerSupportResults CsPayorResults { get; }
        PartnerSupportResults CsPayeeResults { get; }
        Partner AddonPayor { get; }
        Partner AddonPayee { get; }
        CsStatus ChildSupportStatus { get; set; }
        bool CsIsValid { get; }
        void SetChildSupportPayment(Partner payor, decimal amount);
        Dictionary<string, PartnerSupportResults> PartnerResults { get; }
    }
}

/*
 * Payor properties are settable and payee properties read-only for the spousal, deductible and
 * nondeductible roles; per-partner results sit alongside them, keyed by string.
 */
using System.Collections.Generic;

namespace west.support
{
    public interface ISpousalSupportOrder
    {
        Partner SsPayor { get; set; }
        Partner SsPayee { get; }
        Dictionary<string, PartnerSupportResults> PartnerResults { get; }

        Partner DeductiblePayor { get; set; }
        Partner DeductiblePayee { get; }
        Partner NondeductiblePayor { get; set; }
        Partner NondeductiblePayee { get; }
    }
}

/*
 * Cloneable per-child settings: the custodian, TimeWithNcp, the hardship value and User8332Release
 * are writable, while CustodialTime is read-only. The four credit switches are read-only
 * CreditQualificationMode values (Qualify, Exclude or Auto).
 */
using System;

namespace west.support
{
    public interface IChildSettings: ICloneable
    {
        Partner Custodian { get; set; }
        decimal TimeWithNcp { get; set; }
        double HardshipValue { get; set; }
        decimal CustodialTime { get; }
        ThreeWayOption User8332Release { get; set; }

        tax.CreditQualificationMode EnableChildCareCredit { get; }
        tax.CreditQualificationMode EnableChildTaxCredit { get; }
        tax.CreditQualificationMode EnableEarnedIncomeCredit { get; }
        tax.CreditQualificationMode EnableJchhCredit { get; }
    }
}

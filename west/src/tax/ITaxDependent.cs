/*
 * Dependent contract: Id, Omit flag, age on a given date, exemption release, and a parent test
 * against an ITaxPayer.
 */
using System;

namespace west.tax
{
    public interface ITaxDependent
    {
        string Id { get; }
        bool Omit { get; }
        int GetAgeAsOf(DateTime date);
        bool ReleaseTaxExemption { get; }
        bool IsParent(ITaxPayer p);
    }
}

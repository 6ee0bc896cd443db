/*
 * Cloneable view of both partners' finances for one calculation: string-keyed dictionaries of
 * partner and child finances, direct P1 and P2 accessors, the relationship, and the income totals
 * Gni, CsGni and SsGni. For each total, the interface names a higher and a lower earner, separate
 * Effective variants, and the matching PartnerSupportFinances, so callers read the payer side
 * directly instead of comparing amounts themselves.
 */
using System;
using System.Collections.Generic;

namespace west.support
{
    public interface IGdlSupportFinances: ICloneable
    {
        Dictionary<string, PartnerSupportFinances> PartnerFinances { get; }
        Dictionary<string, ChildFinances> ChildFinances { get; }

        PartnerSupportFinances P1Finances { get; }
        PartnerSupportFinances P2Finances { get; }

        PersonalRelationship Relationship { get; }

        decimal Gni { get; }
        decimal CsGni { get; }
        decimal SsGni { get; }

        Partner HiEarner { get; }
        Partner LoEarner { get; }

        Partner HiCsEarner { get; }
        Partner LoCsEarner { get; }

        Partner HiSsEarner { get; }
        Partner LoSsEarner { get; }

        /// <summary>
        /// The Effective members are declared separately from HiEarner and LoEarner, so they may
        /// name a different partner; the choice rests with the implementation.
        /// </summary>
        Partner EffectiveHiEarner { get; }
        Partner EffectiveLoEarner { get; }
        Partner EffectiveHiCsEarner { get; }
        Partner EffectiveLoCsEarner { get; }
        Partner EffectiveHiSsEarner { get; }
        Partner EffectiveLoSsEarner { get; }

        PartnerSupportFinances HiEarnerFinances { get; }
        PartnerSupportFinances LoEarnerFinances { get; }
        PartnerSupportFinances HiCsEarnerFinances { get; }
        PartnerSupportFinances LoCsEarnerFinances { get; }
        PartnerSupportFinances HiSsEarnerFinances { get; }
        PartnerSupportFinances LoSsEarnerFinances { get; }

        double HardshipValue { get; }
    }
}

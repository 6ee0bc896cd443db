/*
 * Result contract that joins ISupportResults, IChildSupportResult, ISpousalSupportResult and
 * ISpousalSupportOrder and adds cloning. It exposes finances at each stage, net amounts with their
 * payors, Relative properties and RelativeTo(Partner) forms, per-child presumed and add-on
 * figures, Lir range and threshold data, and GetSnapshot for earlier stages.
 */
using System;
using west.support.state;

namespace west.support
{
    /// <summary>
    /// PartnerResults and AddMessage are each declared with the same signature in two base
    /// interfaces, so one public member in an implementing class satisfies both; a call made
    /// through an IGdlSupportResults reference is ambiguous in C# and needs a cast to one base
    /// interface.
    /// </summary>
    public interface IGdlSupportResults: ISupportResults, IChildSupportResult, ISpousalSupportResult, ISpousalSupportOrder, ICloneable
    {
        IGdlSupportFinances Finances { get; }
        IGdlSupportFinances PresupportFinances { get; }
        IGdlSupportFinances UnadjustedFinances { get; }
        IGdlSupportFinances AdjustedFinances { get; }
        IGdlSupportFinances GuidelineFinances { get; }

        decimal NetChildSupport { get; }
        decimal NetSpousalSupport { get; }
        decimal NetAddonSupport { get; }

        decimal NetPresumedChildSupport { get; }
        Partner PresumedCsPayor { get; }

        decimal NetTotalSupport { get; }
        Partner TotalSupportPayor { get; }

        decimal GetRelativePresumedChildSupportForChild(Child k);
        Partner GetPresumedChildSupportPayorForChild(Child k);

        decimal RelativeNetChildSupport { get; }
        decimal RelativeNetSpousalSupport { get; }
        decimal RelativeNetAddonSupport { get; }
 
        decimal RelativeNetPresumedChildSupport { get; }
        decimal RelativeNetTotalSupport { get; }

        decimal GetNetChildSupportRelativeTo(Partner p);
        decimal GetNetSpousalSupportRelativeTo(Partner p);
        decimal GetNetAddonSupportRelativeTo(Partner p);
        decimal GetNetPresumedChildSupportRelativeTo(Partner p);
        decimal GetNetTotalSupportRelativeTo(Partner p);

        decimal GetRelativeAddonSupportForChild(Child k);
        decimal GetNetAddonForChild(Child k);
        Partner GetAddonPayorForChild(Child k);

        decimal GetCombinedNsi(IPartnerSettings p1Settings, IPartnerSettings p2Settings);

        bool SsIsAdjusted { get; }
        decimal[] ChildSupportLowIncomeRange { get; }
        ChildSupportLirAdjustment EffectiveCsLowIncomeRange { get; }
        decimal LirThreshold { get; }
        decimal StatutoryLirThreshold { get; }

        bool QualifiesForLirAdjustment { get; }


        /// <summary>
        /// The stage is one of PreSupport, Unadjusted, Adjusted or Final; the returned snapshot is
        /// itself an IGdlSupportResults, so every member above applies to it too.
        /// </summary>
        IGdlSupportResults GetSnapshot(GlCalcStage stage);
    }
}

/*
 * Exposes one case's optimized family-support results for reporting. It reads everything through a
 * CaseReportComposite whose OptResults must be a FamilySupportResults. Every member reads Results
 * again on each access, so nothing is cached and a change to the case data shows up at once. Money
 * amounts pass through the inherited display helper before being returned, while percentages and
 * Partner references come back as the results hold them. Per-partner report objects are built on
 * demand by GetComposite, and the partners are taken from the optimized support case rather than
 * from the case data's own case.
 */
using System.Collections.Generic;
using west.familysupport;
using west.support;

namespace west.util
{
    public class FsResultsReportComposite : CompositeBase, IOptResultsReportComposite, IResultsReportComposite, ISupportResults
    {

        /// <summary>
        /// The only state. Results, children and period all come from it, and the CaseData setter
        /// can replace it after construction, which redirects every later read.
        /// </summary>
        private CaseReportComposite mCaseData;

        public FsResultsReportComposite( CaseReportComposite caseData )
        {
            mCaseData = caseData;
        }

        /// <summary>
        /// Always the case data's period; an assigned value is not stored, so the period cannot
        /// differ from the case's.
        /// </summary>
        public override TimePeriod TargetPeriod
        {
            get { return mCaseData.TargetPeriod; }
            set { }
        }

        public FamilySupportResults Results
        {
            // Explicit cast of the case data's optimized results: an OptResults of another type
            // throws InvalidCastException here and in every member built on Results.
            get { return (FamilySupportResults) mCaseData.OptResults; }
        }

        public CaseReportComposite CaseData
        {
            get { return mCaseData; }
            set { mCaseData = value; }
        }

        public SupportCase Case
        {
            get
            {
                // The case shown is the optimized support case, not the case data's own case, and
                // P1Composite and P2Composite read their partners from its primary relationship.
                return BestCase;
            }
        }

        public FsPartnerReportComposite GetComposite( Partner p )
        {
            // A missing partner yields null instead of a composite, so the payor-data properties
            // and PartnerCompositeList can hold or return null.
            if ( p == null )
                return null;
            // A new composite is built on every call, so two reads of the same property return
            // distinct objects.
            return new FsPartnerReportComposite( p, mCaseData );
        }

        public BasePartnerReportComposite P1Composite
        {
            get { return GetComposite( Case.PrimaryRelationship.Partner1 ); }
        }

        public BasePartnerReportComposite P2Composite
        {
            get { return GetComposite( Case.PrimaryRelationship.Partner2 ); }
        }

        public BasePartnerReportComposite[] PartnerCompositeList
        {
            // Always two entries, partner 1 first; an entry is null when that partner is absent.
            get { return new BasePartnerReportComposite[] { P1Composite, P2Composite }; }
        }

        public ChildReportComposite[] ChildrenCompositeList
        {
            // Uses the optimized children list, matching the optimized case used for the partners.
            get { return mCaseData.OptChildrenCompositeList; }
        }

        public SupportCase BaseCase
        {
            get
            {
                return Results.BaseCase;
            }
        }

        public SupportCase BestCase
        {
            get
            {
                return Results.OptimizedSupportCase;
            }
        }

        public int Year
        {
            get { return Results.Year; }
            set { }
        }

        public SupportCase OptimizedSupportCase
        {
            get
            {
                return Results.OptimizedSupportCase;
            }
        }

        public ExemptionReleases OptimalExemptionReleases
        {
            get
            {
                return Results.OptimalExemptionReleases;
            }
        }

        public FamilySupportFinances Finances
        {
            get { return Results.Finances; }
        }

        public decimal GetNsi( Partner p, IPartnerSettings pSettings )
        {
            // NSI amounts go through display; the percentage methods below return the results'
            // values unchanged.
            return display( Results.GetNsi( p, pSettings ) );
        }

        public decimal GetNsi( Partner p )
        {
            return display( Results.GetNsi( p ) );
        }

        public decimal GetPercentOfCombinedSpendable( Partner p, IPartnerSettings pSettings,
        IPartnerSettings p2Settings )
        {
            return Results.GetPercentOfCombinedSpendable( p, pSettings, p2Settings );
        }

        public decimal GetPercentOfCombinedSpendable( Partner p )
        {
            return Results.GetPercentOfCombinedSpendable( p );
        }

        public decimal GetPercentSavedNsiOverGuideline( Partner p )
        {
            return Results.GetPercentSavedNsiOverGuideline( p );
        }

        public decimal PercentCombinedSavedNsiOverGuideline
        {
            get
            {
                // Both terms are taken straight from Results, without display. For example,
                // savings of 1200 over a combined NSI of 48000 give 1200 / 48000 * 100 = 2.5. A
                // combined NSI of 0 returns 0 instead of dividing by zero.
                var combinedNsi = Results.CombinedNsi;
                if ( combinedNsi == 0 )
                    return 0M;
                return Results.CombinedNsiSavings / combinedNsi * 100;
            }
        }

        /// <summary>
        /// Unlike CombinedNsi below, which differs only in letter case, this returns the results'
        /// value without display.
        /// </summary>
        public decimal CombinedNSI
        {
            get { return Results.CombinedNsi; }
        }

        public decimal GetPaymentCost( Partner p )
        {
            return display( Results.GetPaymentCost( p ) );
        }

        public decimal GetNetSupportOwed( Partner p )
        {
            return display( Results.GetNetSupportOwed( p ) );
        }

        /// <summary>
        /// Displayed counterpart of CombinedNSI.
        /// </summary>
        public decimal CombinedNsi
        {
            get { return display( Results.CombinedNsi ); }
        }

        /// <summary>
        /// Earner properties return the results' Partner references as they are; the Effective and
        /// Base variants are separate values from the results, not derived here.
        /// </summary>
        public Partner HiNetEarner
        {
            get { return Results.HiNetEarner; }
        }

        public Partner LoNetEarner
        {
            get { return Results.LoNetEarner; }
        }

        public Partner EffectiveHiNetEarner
        {
            get { return Results.EffectiveHiNetEarner; }
        }

        public Partner EffectiveLoNetEarner
        {
            get { return Results.EffectiveLoNetEarner; }
        }

        public Partner BaseHiEarner
        {
            get { return Results.BaseHiEarner; }
        }

        public Partner BaseLoEarner
        {
            get { return Results.BaseLoEarner; }
        }

        public List<FsTaxRecord> FsTaxTable
        {
            get { return Results.FsTaxTable; }
        }

        /// <summary>
        /// Position of the optimal record in FsTaxTable as given by the results; this class does
        /// not check it against the table's size.
        /// </summary>
        public int OptimalFsTaxIndex
        {
            get { return Results.OptimalFsTaxIndex; }
        }

        public FsTaxRecord OptimalFs
        {
            get { return Results.OptimalFs; }
        }

        /// <summary>
        /// Per-role result objects are passed through without display; only the summary amounts
        /// below are displayed.
        /// </summary>
        public PartnerSupportResults DeductiblePayorResults
        {
            get { return Results.DeductiblePayorResults; }
        }

        public PartnerSupportResults DeductiblePayeeResults
        {
            get { return Results.DeductiblePayeeResults; }
        }

        public PartnerSupportResults NondeductiblePayorResults
        {
            get { return Results.NondeductiblePayorResults; }
        }

        public PartnerSupportResults NondeductiblePayeeResults
        {
            get { return Results.NondeductiblePayeeResults; }
        }

        public decimal NetDeductibleSupport
        {
            get { return display( Results.NetDeductibleSupport ); }
        }

        public decimal NetNondeductibleSupport
        {
            get { return display( Results.NetNondeductibleSupport ); }
        }

        public decimal NetTotalSupport
        {
            get { return display( Results.NetTotalSupport ); }
        }

        /// <summary>
        /// Null when the results name no total support payor.
        /// </summary>
        public BasePartnerReportComposite TotalSupportPayorData
        {
            get { return GetComposite( TotalSupportPayor ); }
        }

        public Partner TotalSupportPayor
        {
            get
            {
                return Results.TotalSupportPayor;
            }
        }

        public decimal RelativeNetDeductibleSupport
        {
            get { return display( Results.RelativeNetDeductibleSupport ); }
        }

        public decimal RelativeNetNondeductibleSupport
        {
            get { return display( Results.RelativeNetNondeductibleSupport ); }
        }

        public decimal CombinedNsiSavings
        {
            get { return display( Results.CombinedNsiSavings ); }
        }

        public Dictionary<Partner, decimal> PartnerNsiSavings
        {
            get
            {
                // Builds a new dictionary on each read, with every value passed through display.
                // Its keys are the same Partner objects, but edits to the returned map do not
                // reach the results. An empty source gives an empty map.
                var savings = Results.PartnerNsiSavings;
                var displaySavings = new Dictionary<Partner, decimal>();
                foreach ( var p in savings.Keys )
                {
                    displaySavings[p] = display( savings[p] );
                }
                return displaySavings;
            }
        }

        public Dictionary<Partner, decimal> PartnerDependentExemptionValue
        {
            get
            {
                // Same per-partner copy and display as PartnerNsiSavings.
                var values = Results.PartnerDependentExemptionValue;
                var displayValues = new Dictionary<Partner, decimal>();
                foreach ( var p in values.Keys )
                {
                    displayValues[p] = display( values[p] );
                }
                return displayValues;
            }
        }

        public Partner SsPayor
        {
            get
            {
                return Results.SsPayor;
            }
        }

        public Partner SsPayee
        {
            get
            {
                return Results.SsPayee;
            }
        }

        /// <summary>
        /// Composite for DeductiblePayor; null when there is none.
        /// </summary>
        public BasePartnerReportComposite DeductiblePayorData
        {
            get { return GetComposite( DeductiblePayor ); }
        }

        /// <summary>
        /// The deductible payor and payee are the results' SsPayor and SsPayee.
        /// </summary>
        public Partner DeductiblePayor
        {
            get
            {
                return SsPayor;
            }
        }

        public Partner DeductiblePayee
        {
            get
            {
                return SsPayee;
            }
        }

        public Partner CsPayor
        {
            get
            {
                return Results.CsPayor;
            }
        }

        public Partner CsPayee
        {
            get
            {
                return Results.CsPayee;
            }
        }

        /// <summary>
        /// Composite for NondeductiblePayor; null when there is none.
        /// </summary>
        public BasePartnerReportComposite NondeductiblePayorData
        {
            get { return GetComposite( NondeductiblePayor ); }
        }

        /// <summary>
        /// The nondeductible payor and payee are the results' CsPayor and CsPayee.
        /// </summary>
        public Partner NondeductiblePayor
        {
            get
            {
                return CsPayor;
            }
        }

        public Partner NondeductiblePayee
        {
            get
            {
                return CsPayee;
            }
        }

        /// <summary>
        /// Keyed by string as the results provide it; returned as the same dictionary, neither
        /// copied nor displayed.
        /// </summary>
        public Dictionary<string, PartnerSupportResults> PartnerResults
        {
            get { return Results.PartnerResults; }
        }
    }
}

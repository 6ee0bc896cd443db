/*
 * Reuses the guideline report composite for optimized results. It overrides Results to read the
 * case data's OptResults and Case to use the best case, so every inherited amount, payor and
 * partner composite reflects the optimized arrangement. Members specific to optimization, such as
 * savings and exemption releases, read the same object cast to OptimizedGuidelineResults.
 */
using west.support;

namespace west.util
{
    public class OptGdlResultsComposite : GdlResultsReportComposite, IOptResultsReportComposite, IResultsReportComposite, ISupportResults
    {
        public OptGdlResultsComposite( CaseReportComposite caseData )
            : base( caseData )
        {
        }

        public override IGdlSupportResults Results
        {
            get
            {
                return mCaseData.OptResults;
            }
        }

        public OptimizedGuidelineResults OptResults
        {
            // Explicit cast of the object Results returns. If OptResults is another
            // IGdlSupportResults type, this throws InvalidCastException.
            get { return (OptimizedGuidelineResults) mCaseData.OptResults; }
        }

        public SupportCase BaseCase
        {
            get { return OptResults.BaseCase; }
        }

        public SupportCase BestCase
        {
            get { return OptResults.BestCase; }
        }

        /// <summary>
        /// Makes the inherited P1Composite and P2Composite lookups use the best case's primary
        /// relationship.
        /// </summary>
        public override SupportCase Case
        {
            get { return BestCase; }
        }

        /// <summary>
        /// Hides the base GetComposite rather than overriding it. Inherited members that call
        /// GetComposite, such as SsPayorData or TotalSupportPayorData, still build
        /// GdlPartnerReportComposite; only P1Composite and P2Composite, overridden here, use this
        /// version.
        /// </summary>
        public OptGdlPartnerReportComposite GetComposite( Partner p )
        { 
            if ( p == null )
                return null; 

            return new OptGdlPartnerReportComposite( p, mCaseData ); 
        }

        public override BasePartnerReportComposite P1Composite
        {
            get { return GetComposite( Case.PrimaryRelationship.Partner1 ); }
        }

        public override BasePartnerReportComposite P2Composite
        {
            get { return GetComposite( Case.PrimaryRelationship.Partner2 ); }
        }

        public override ChildReportComposite[] ChildrenCompositeList
        {
            get
            {
                // Optimized children list, matching the best case.
                return mCaseData.OptChildrenCompositeList;
            }
        }

        public decimal CombinedNsiSavings
        {
            get { return display( OptResults.CombinedNsiSavings ); }
        }

        public System.Collections.Generic.Dictionary<Partner, decimal> PartnerNsiSavings
        {
            get 
            { 
                // Builds a new dictionary on each read with every value displayed; the results'
                // map is left unchanged, and an empty source gives an empty map.
                var savings = OptResults.PartnerNsiSavings; 
                var dsiplaySavings = new System.Collections.Generic.Dictionary<Partner, decimal>();
                foreach ( var p in savings.Keys )
                {
                    dsiplaySavings[p] = display( savings[p] );
                }
                return dsiplaySavings;
            }
        }

        public System.Collections.Generic.Dictionary<Partner, decimal> PartnerDependentExemptionValue
        {
            get
            { 
                // Same per-partner copy and display as PartnerNsiSavings.
                var values = OptResults.PartnerDependentExemptionValue;
                var displayValues = new System.Collections.Generic.Dictionary<Partner, decimal>();
                foreach ( var p in values.Keys )
                {
                    displayValues[p] = display( values[p] );
                }
                return displayValues;
            }
        }

        /// <summary>
        /// The savings and the combined NSI are both taken before conversion to the report period.
        /// Both are computed against the best case's settings. The result is 0 when combined
        /// NSI is 0.
        /// </summary>
        public decimal PercentCombinedSavedNsiOverGuideline
        {
            get
            {
                // Example: savings of 900 against a combined NSI of 36000 give 900 / 36000 * 100 =
                // 2.5.
                var gCombinedNsi = OptResults.GetCombinedNsi( BestCase.P1Settings, BestCase.P2Settings );
                if ( gCombinedNsi != 0 )
                {
                    return OptResults.CombinedNsiSavings / gCombinedNsi * 100;
                }
                return 0M;
            }
        }

        public ExemptionReleases OptimalExemptionReleases
        {
            // Reads the optimized results' ExemptionReleases directly, without copying.
            get { return OptResults.ExemptionReleases; }
        }
    }
}

/*
 * Presents a case's guideline support results for reporting. It reads all values through a
 * CaseReportComposite and stores no results of its own. Results and Case are virtual and by
 * default read the case data's GdlResults and SupportCase, so a subclass can redirect every
 * dependent member by overriding those two. Money amounts go through the inherited display helper,
 * and the LIR thresholds use the overload that also takes the case's target period. Payor and
 * payee properties return the results' Partner references, and the ...Data properties wrap them in
 * partner composites that are rebuilt on each access.
 */
using west.support;
using west.support.state;

namespace west.util
{
    public class GdlResultsReportComposite : CompositeBase, IResultsReportComposite, ISupportResults
    {
        /// <summary>
        /// Protected so subclasses can read other result sets and children from the same case data.
        /// Replacing it through CaseData changes every later read.
        /// </summary>
        protected CaseReportComposite mCaseData;

        public GdlResultsReportComposite( CaseReportComposite caseData )
        {
            mCaseData = caseData;
        }

        /// <summary>
        /// Always the case data's period; an assigned value is not stored.
        /// </summary>
        public override TimePeriod TargetPeriod
        {
            get { return mCaseData.TargetPeriod; }
            set { }
        }

        public decimal LirThreshold
        {
            // Passes the case's target period to display, unlike most amounts here, which use the
            // one-argument form.
            get { return display( Results.LirThreshold, CaseData.TargetPeriod ); }
        }

        public decimal StatutoryLirThreshold
        {
            get { return display( Results.StatutoryLirThreshold, CaseData.TargetPeriod ); }
        }

        /// <summary>
        /// Every amount, payor, finance and snapshot member reads through this property, so an
        /// override changes all of them at once.
        /// </summary>
        public virtual IGdlSupportResults Results
        {
            get
            {
                return mCaseData.GdlResults;
            }
        }

        public CaseReportComposite CaseData
        {
            get { return mCaseData; }
            set { mCaseData = value; }
        }

        /// <summary>
        /// Virtual so that P1Composite and P2Composite, which read the primary relationship from
        /// it, can take partners from another case in a subclass.
        /// </summary>
        public virtual SupportCase Case
        {
            get
            {
                return mCaseData.SupportCase;
            }
        }

        public GdlPartnerReportComposite GetComposite( Partner p )
        { 
            // A null partner gives null, so the ...Data properties below return null when the
            // results name no such payor or payee.
            if ( p == null )
                return null;
            // A new composite is built per call. This method is not virtual, so calls made from
            // code in this class always produce a GdlPartnerReportComposite.
            return new GdlPartnerReportComposite( p, mCaseData ); 
        }

        public virtual BasePartnerReportComposite P1Composite
        {
            get { return GetComposite( Case.PrimaryRelationship.Partner1 ); }
        }

        public virtual BasePartnerReportComposite P2Composite
        {
            get { return GetComposite( Case.PrimaryRelationship.Partner2 ); }
        }

        public BasePartnerReportComposite[] PartnerCompositeList
        {
            // Two entries, partner 1 first, built through the virtual P1Composite and P2Composite;
            // either entry may be null.
            get { return new BasePartnerReportComposite[] { P1Composite, P2Composite }; }
        }

        public virtual ChildReportComposite[] ChildrenCompositeList
        {
            get { return mCaseData.ChildrenCompositeList; }
        }

        public decimal CombinedNSI
        {
            // Uses the partner settings held by the case data. GetCombinedNsi below lets the
            // caller supply other settings.
            get { return display( Results.GetCombinedNsi( mCaseData.P1Settings, mCaseData.P2Settings ) ); }
        }

        /// <summary>
        /// The finance views are the results' own objects, returned without display.
        /// </summary>
        public IGdlSupportFinances Finances
        {
            get { return Results.Finances; }
        }

        public IGdlSupportFinances PresupportFinances{
            get { return Results.PresupportFinances; }
        }

        public IGdlSupportFinances UnadjustedFinances
        {
            get { return Results.UnadjustedFinances; }
        }

        public IGdlSupportFinances AdjustedFinances
        {
            get { return Results.AdjustedFinances; }
        }

        public IGdlSupportFinances GuidelineFinances
        {
            get { return Results.GuidelineFinances; }
        }

        public decimal NetChildSupport
        {
            get { return display( Results.NetChildSupport ); }
        }

        public decimal NetSpousalSupport
        {
            get { return display( Results.NetSpousalSupport ); }
        }

        public decimal NetAddonSupport
        {
            get { return display( Results.NetAddonSupport ); }
        }

        public decimal NetPresumedChildSupport
        {
            get { return display( Results.NetPresumedChildSupport ); }
        }

        public Partner PresumedCsPayor
        {
            get
            {
                return Results.PresumedCsPayor;
            }
        }

        public decimal NetTotalSupport
        {
            get { return display( Results.NetTotalSupport ); }
        }

        public Partner TotalSupportPayor
        {
            get
            {
                return Results.TotalSupportPayor;
            }
        }

        /// <summary>
        /// Per-child amounts are displayed, while the matching payor lookups return the results'
        /// Partner unchanged.
        /// </summary>
        public decimal GetRelativePresumedChildSupportForChild( Child k )
        {
            return display(Results.GetRelativePresumedChildSupportForChild( k ) );
        }

        public Partner GetPresumedChildSupportPayorForChild( Child k )
        {
            return Results.GetPresumedChildSupportPayorForChild( k );
        }

        public decimal RelativeNetChildSupport
        {
            get { return display( Results.RelativeNetChildSupport ); }
        }

        public decimal RelativeNetSpousalSupport
        {
            get { return display( Results.RelativeNetSpousalSupport ); }
        }

        public decimal RelativeNetAddonSupport
        {
            get { return display( Results.RelativeNetAddonSupport ); }
        }

        public decimal RelativeNetPresumedChildSupport
        {
            get { return display( Results.RelativeNetPresumedChildSupport ); }
        }

        public decimal RelativeNetTotalSupport
        {
            get { return display( Results.RelativeNetTotalSupport ); }
        }

        public decimal GetRelativeAddonSupportForChild( Child k )
        {
            return display( Results.GetRelativeAddonSupportForChild( k ) );
        }

        public decimal GetNetAddonForChild( Child k )
        {
            return display( Results.GetNetAddonForChild( k ) );
        }

        public Partner GetAddonPayorForChild( Child k )
        {
            return Results.GetAddonPayorForChild( k );
        }

        public decimal GetCombinedNsi( IPartnerSettings p1Settings, IPartnerSettings p2Settings )
        {
            return display( Results.GetCombinedNsi( p1Settings, p2Settings ) );
        }

        public bool SsIsAdjusted
        {
            get { return Results.SsIsAdjusted; }
        }

        public decimal[] ChildSupportLowIncomeRange
        {
            get
            {
                // A new two-element array on each read. The results' range is read once per
                // element and must have indices 0 and 1.
                return new decimal[]
                       {
                           display( Results.ChildSupportLowIncomeRange[0] ), display( Results.ChildSupportLowIncomeRange[1] )
                       };
            }
        }

        public ChildSupportLirAdjustment EffectiveCsLowIncomeRange
        {
            get { return Results.EffectiveCsLowIncomeRange; }
        }

        public bool QualifiesForLirAdjustment
        {
            get { return Results.QualifiesForLirAdjustment; }
        }

        /// <summary>
        /// Returns the results' own snapshot for the stage, not a report composite, so its amounts
        /// are not passed through display.
        /// </summary>
        public IGdlSupportResults GetSnapshot( GlCalcStage stage )
        {
            return Results.GetSnapshot( stage );
        }

        public int Year
        {
            get
            {
                return Results.Year;
            }
            set { }
        }

        public decimal GetPaymentCost( Partner p )
        {
            return display( Results.GetPaymentCost( p ) );
        }

        public decimal GetNsi(Partner p, IPartnerSettings pSettings)
        {
            return display( Results.GetNsi( p, pSettings ) );
        }

        public decimal GetPercentOfCombinedSpendable( Partner p, IPartnerSettings pSettings, IPartnerSettings p2Settings )
        {
            // Here the percentage also goes through display, like the amounts.
            return display( Results.GetPercentOfCombinedSpendable( p, pSettings, p2Settings ) );
        }

        public void AddMessage( MsgContext ctx, MsgSeverity svr, string msg )
        {
        }

        public void ClearChildSupport()
        {
        }

        public Partner CsPayor
        {
            get
            {
                return Results.CsPayor;
            }
            set { }
        }

        public Partner CsPayee
        {
            get
            {
                return Results.CsPayee;
            }
        }

        public PartnerSupportResults CsPayorResults
        {
            get
            {
                return Results.CsPayorResults;
            }
        }

        public PartnerSupportResults CsPayeeResults
        {
            get
            {
                return Results.CsPayeeResults;
            }
        }

        public Partner AddonPayor
        {
            get
            {
                return Results.AddonPayor;
            }
        }

        public Partner AddonPayee
        {
            get
            {
                return Results.AddonPayee;
            }
        }

        public CsStatus ChildSupportStatus
        {
            get
            {
                return Results.ChildSupportStatus;
            }
            set { }
        }

        public bool CsIsValid
        {
            get { return Results.CsIsValid; }
        }

        public void SetChildSupportPayment( Partner payor, decimal amount )
        {
        }

        public System.Collections.Generic.Dictionary<string, PartnerSupportResults> PartnerResults
        {
            // Casts Results to IChildSupportResult; a results object that does not implement it
            // throws InvalidCastException. The dictionary is returned without copying.
            get
            { return ((IChildSupportResult)Results).PartnerResults; }
        }

        public void ClearSpousalSupport()
        {
        }

        public SsCalcStatus SpousalSupportCalcStatus
        {
            get
            {
                return Results.SpousalSupportCalcStatus;
            }
        }

        public bool SsIsValid
        {
            get { return Results.SsIsValid; }
        }

        public Partner SsPayor
        {
            get
            {
                return Results.SsPayor;
            }
            set { }
        }

        public Partner SsPayee
        {
            get
            {
                return Results.SsPayee;
            }
        }

        /// <summary>
        /// Deductible and nondeductible payors and payees come from the results directly, not from
        /// SsPayor or CsPayor in this class.
        /// </summary>
        public Partner DeductiblePayor
        {
            get
            {
                return Results.DeductiblePayor;
            }
            set { }
        }

        public Partner DeductiblePayee
        {
            get
            {
                return Results.DeductiblePayee;
            }
        }

        public Partner NondeductiblePayor
        {
            get
            {
                return Results.NondeductiblePayor;
            }
            set { }
        }

        public Partner NondeductiblePayee
        {
            get
            {
                return Results.NondeductiblePayee;
            }
        }

        /// <summary>
        /// Each ...Data property wraps a payor or payee from the results through GetComposite and
        /// is null when that partner is null.
        /// </summary>
        public BasePartnerReportComposite PresumedPayorData
        {
            get { return GetComposite( PresumedCsPayor ); }
        }

        public BasePartnerReportComposite BasicCsPayorData
        {
            get { return GetComposite( CsPayor ); }
        }

        public BasePartnerReportComposite AddonsPayorData
        {
            get { return GetComposite( AddonPayor ); }
        }

        public BasePartnerReportComposite SsPayorData
        {
            get { return GetComposite( SsPayor ); }
        }

        public BasePartnerReportComposite SsPayeeData
        {
            get { return GetComposite( SsPayee ); }
        }

        public BasePartnerReportComposite TotalSupportPayorData
        {
            get { return GetComposite( TotalSupportPayor ); }
        }

    }
}

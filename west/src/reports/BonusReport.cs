/*
 * Builds tables of how child and spousal support change as one partner's bonus or overtime steps
 * through a range. BonusReportSettings holds the range, step, period and reported variable.
 * BonusTableCalculator clones the case, repeatedly sets the chosen income property on the target
 * partner, reruns the guideline calculator and compares each result with the composite's stored
 * base results, emitting one BonusSupportDetails row per step. CalculateTwoWay nests this: for
 * each step of the second partner's range it builds a fresh clone and an inner calculator over the
 * first partner's settings, wrapping the rows in TwoWayBonusSupportDetails. An optional
 * BackgroundWorker receives progress and can cancel, which yields null instead of a table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

using NLog;
using west;
using west.support;
using west.support.state;
using west.support.util;
using west.tax.us;
using west.util;

namespace west.reports
{
    /// <summary>
    /// Range definition for one bonus table: rows run from StartValue to EndValue, stepping by the
    /// amount getIncrement returns for the current bonus.
    /// </summary>
    [Serializable()]
    [DMSerialization()]
    public class BonusReportSettings
    {
        public BonusReportSettings () : this(sDefaultMultiple) { }

        private bool mProposed = false;
        private decimal mStartValue;
        private decimal mEndValue;
        private decimal mIncrement;
        private decimal mSsDiscount;
        private TimePeriod mReportPeriod;
        private BonusReportVariable mReportVariable;
        private bool mUseAuto = true;
        /// <summary>
        /// Pairs of [threshold, increment]; getIncrement uses the first pair whose threshold the
        /// bonus reaches. The Increment setter replaces the whole list with the single pair [0,
        /// Increment].
        /// </summary>
        private List<List<decimal>> mIncrements = new List<List<decimal>>();

        /// <summary>
        /// The partner fields are kept out of binary serialization; PartnerToReport is handled by
        /// DMSerialization as a reference instead.
        /// </summary>
        [NonSerialized()]
        private Partner mPartnerToReport;
        [NonSerialized()]
        private Partner mDefaultPartner;

        public BonusReportSettings (decimal multiple)
        {
            Init (multiple);
        }

        public BonusReportSettings (Partner p) : this ()
        {
            mPartnerToReport = mDefaultPartner = p;
        }

        protected void Init (decimal multiple)
        {
            // Multiples below 1 are raised to 1, so the defaults span at least 0 to 2000 in steps
            // of 100; a multiple of 3 gives 0 to 6000 in steps of 300.
            multiple = Math.Max (1, multiple);
            StartValue = 0;
            EndValue = 2000 * multiple;
            Increment = 100 * multiple;
            mReportPeriod = TimePeriod.Monthly;
            mReportVariable = BonusReportVariable.Wages;
            // Reset relies on this to put back the partner given to the Partner constructor;
            // during that constructor's this() chain mDefaultPartner is still null, and both
            // fields are assigned right after.
            mPartnerToReport = mDefaultPartner;
        }

        [DMSerialization()]
        public bool Proposed
        {
            get { return mProposed; }
            set { mProposed = value; }
        }

        public int NumberOfIntervals
        {
            // Counts whole steps between start and end, truncated: 0 to 2000 by 100 gives 20,
            // while the table itself has 21 rows because both ends are included.
            get { return (int)((EndValue - StartValue) / Increment); }
        }

        [DMSerialization()]
        public TimePeriod ReportPeriod
        {
            get { return mReportPeriod; }
            set { mReportPeriod = value; }
        }

        [DMSerialization(Ref = true)]
        public Partner PartnerToReport
        {
            get { return mPartnerToReport; }
            set { mPartnerToReport = value; }
        }

        [DMSerialization()]
        public BonusReportVariable ReportVariable
        {
            get { return mReportVariable; }
            set { mReportVariable = value; }
        }

        [DMSerialization()]
        public bool UseAuto
        {
            get { return mUseAuto; }
            set { mUseAuto = value; }
        }

        [DMSerialization()]
        public decimal StartValue
        {
            get { return mStartValue; }
            set { mStartValue = value; }
        }

        [DMSerialization()]
        public decimal EndValue
        {
            get { return mEndValue; }
            set { mEndValue = value; }
        }

        [DMSerialization()]
        public decimal SsDiscount
        {
            get {
                return mSsDiscount;
            }
            set {
                mSsDiscount = value;
            }
        }

        [DMSerialization()]
        public decimal Increment
        {
            get { return mIncrement; }
            // Setting the step rebuilds the increment list, so every bonus of 0 or more steps by
            // this value.
            set {
                mIncrement = value;
                mIncrements.Clear ();
                mIncrements.Add (new List<decimal> (2));
                mIncrements [0].Add (0);
                mIncrements [0].Add (mIncrement);
            }
        }

        /// <summary>
        /// Scans pairs in list order and returns the first whose threshold is at or below bonus; a
        /// bonus below every threshold falls back to Increment. With the single [0, 100] pair both
        /// paths return 100.
        /// </summary>
        public decimal getIncrement (decimal bonus)
        {
            foreach (List<decimal> lst in this.mIncrements) {
                if (bonus >= lst [0]) {
                    return lst [1];
                }
            }

            return this.mIncrement;
        }

        public void Reset ()
        {
            Init (sDefaultMultiple);
        }

        private static decimal sDefaultMultiple = 1m;
    }

    /// <summary>
    /// One table row: the bonus tried, the resulting net child and spousal support, their change
    /// from the base results and who pays that change.
    /// </summary>
    public class BonusSupportDetails
    {
        #region members

        private decimal mBonus;

        private decimal mCsDelta;
        private decimal mCs;
        private Partner mCsDeltaPayer;
        private Partner mCsPayer;

        private decimal mSsDelta;
        private decimal mSs;
        private Partner mSsDeltaPayer;
        private Partner mSsPayer;

        private TimePeriod mTimePeriod = TimePeriod.Monthly;
        #endregion

        #region properties
        public decimal Bonus
        {
            get { return mBonus; }
            set { mBonus = value; }
        }

        public decimal NormalizedBonus
        {
            get { return mTimePeriod.Normalize (mBonus); }
        }

        public decimal CsDelta
        {
            get { return mCsDelta; }
            set { mCsDelta = value; }
        }

        public decimal Cs
        {
            get { return mCs; }
            set { mCs = value; }
        }

        public Partner CsDeltaPayer
        {
            get { return mCsDeltaPayer; }
            set { mCsDeltaPayer = value; }
        }

        public Partner CsPayer
        {
            get { return mCsPayer; }
            set { mCsPayer = value; }
        }

        public decimal SsDelta
        {
            get { return mSsDelta; }
            set { mSsDelta = value; }
        }

        public decimal Ss
        {
            get { return mSs; }
            set { mSs = value; }
        }

        public Partner SsDeltaPayer
        {
            get { return mSsDeltaPayer; }
            set { mSsDeltaPayer = value; }
        }

        public Partner SsPayer
        {
            get { return mSsPayer; }
            set { mSsPayer = value; }
        }

        public TimePeriod TimePeriod
        {
            get { return mTimePeriod; }
            set { mTimePeriod = value; }
        }
        #endregion
    }

    /// <summary>
    /// Groups the first partner's table rows computed while the second partner's income is raised
    /// by P2Bonus.
    /// </summary>
    public class TwoWayBonusSupportDetails
    {
        #region constructors
        public TwoWayBonusSupportDetails () { }
        public TwoWayBonusSupportDetails (decimal p2Bonus, List<BonusSupportDetails> p1Details)
        {
            mP2Bonus = p2Bonus;
            mP1BonusDetailList = p1Details;
        }
        #endregion

        private decimal mP2Bonus;
        private List<BonusSupportDetails> mP1BonusDetailList = new List<BonusSupportDetails> ();

        public decimal P2Bonus
        {
            get { return mP2Bonus; }
            set { mP2Bonus = value; }
        }

        public List<BonusSupportDetails> P1BonusDetailList
        {
            get { return mP1BonusDetailList; }
            set { mP1BonusDetailList = value; }
        }
    }

    /// <summary>
    /// Set ReportSettings and SupportCaseComp before calling Calculate or CalculateTwoWay; the
    /// computed properties read through them. Worker is optional.
    /// </summary>
    public class BonusTableCalculator
    {
        #region Members
        public BonusReportSettings ReportSettings { get; set; }

        public CaseReportComposite SupportCaseComp { get; set; }

        public BackgroundWorker Worker { get; set; }

        #endregion
        #region computed properties

        protected TimePeriod period
        {
            get { return ReportSettings.ReportPeriod; }
        }

        /// <summary>
        /// Looks up the public instance property on the target partner whose name matches the
        /// ReportVariable enum member, such as Wages; Calculate reads and writes it as a decimal.
        /// </summary>
        protected PropertyInfo Variable
        {
            get {
                return TargetPartner.GetType ().GetProperty ( ReportSettings.ReportVariable.ToString (), BindingFlags.Instance | BindingFlags.Public );
            }
        }

        protected Partner TargetPartner
        {
            get { return ReportSettings.PartnerToReport; }
        }

        protected PartnerSettings TargetPartnerSettings
        {
            get { return (PartnerSettings)SupportCaseComp.SupportCase.PartnerSettings [TargetPartner]; }
        }

        /// <summary>
        /// Monthly reports use the overtime settings and any other period uses the bonus settings;
        /// the P2 property below chooses the same way.
        /// </summary>
        protected BonusReportSettings P1BonusReportSettings
        {
            get { return period == TimePeriod.Monthly ? SupportCaseComp.P1Composite.EffectiveOvertimeReportSettings : SupportCaseComp.P1Composite.EffectiveBonusReportSettings; }
        }

        protected BonusReportSettings P2BonusReportSettings
        {
            get { return period == TimePeriod.Monthly ? SupportCaseComp.P2Composite.EffectiveOvertimeReportSettings : SupportCaseComp.P2Composite.EffectiveBonusReportSettings; }
        }

        protected GdlSupportCalculatorBase gdlCalculator
        {
            get { return SupportCaseComp.GdlCalculator; }
        }

        protected SupportCase SupportCase
        {
            get { return SupportCaseComp.SupportCase; }
        }

        protected IGdlSupportResults baseResults
        {
            get { return SupportCaseComp.GdlResults; }
        }

        /// <summary>
        /// The payer in bonusResults belongs to the cloned case, so it is mapped back by Id to the
        /// same partner in the original case before choosing the delta payer.
        /// </summary>
        protected Partner CsDeltaPayor
        {
            get { return getSupportDeltaPayer (csDelta, baseResults.CsPayor, bonusResults.CsPayor != null ? SupportCase.AllPartners [bonusResults.CsPayor.Id] : null); }
        }

        protected Partner SsDeltaPayor
        {
            get { return getSupportDeltaPayer (ssDelta, baseResults.SsPayor, bonusResults.SsPayor != null ? SupportCase.AllPartners [bonusResults.SsPayor.Id] : null); }
        }

        #endregion

        protected IGdlSupportResults bonusResults { get; set; }

        /// <summary>
        /// Both results are measured relative to the same base child support payer, so the two
        /// figures share one sign convention; baseResults come from the composite, not from the
        /// clone.
        /// </summary>
        protected decimal csDelta
        {
            get {
                return bonusResults.GetNetChildSupportRelativeTo (baseResults.CsPayor) - baseResults.GetNetChildSupportRelativeTo (baseResults.CsPayor);
            }
        }

        /// <summary>
        /// Same subtraction for spousal support, then reduced by SsDiscount percent: a raw change
        /// of 200 with SsDiscount 25 gives 200 × 0.75 = 150.
        /// </summary>
        protected decimal ssDelta
        {
            get {
                return (bonusResults.GetNetSpousalSupportRelativeTo (baseResults.SsPayor) - baseResults.GetNetSpousalSupportRelativeTo (baseResults.SsPayor)) * (1m - ReportSettings.SsDiscount / 100);
            }
        }

        /// <summary>Returns the payer obj</summary>
        private static Partner getSupportDeltaPayer (decimal delta, Partner basePayer, Partner newPayer)
        {
            Partner rsp = null;

            // A negative delta is assigned to the base payer's SupportPartner and a positive one
            // to the base payer; either falls back to the new payer when there is no base payer,
            // and a zero delta gives null.
            if (delta < 0) {
                rsp = basePayer != null ? basePayer.SupportPartner : newPayer;
            }
            else if (delta > 0) {
                rsp = basePayer != null ? basePayer : newPayer;
            }

            return rsp;
        }

        /// <summary>
        /// Must run before csDelta, ssDelta and the payer properties are read, since they all read
        /// bonusResults. Proposed runs the plain calculation and then the optimization on top of
        /// it.
        /// </summary>
        protected virtual void CalculateNewGuidelineValues (SupportCase tmpCase)
        {
            bonusResults = ReportSettings.Proposed ? SupportUtility.CalculateOptimizedSupport (tmpCase, gdlCalculator, gdlCalculator.CalculateSupportResults (tmpCase)) : gdlCalculator.CalculateSupportResults (tmpCase);
        }

        #region public methods
        public List<BonusSupportDetails> Calculate ()
        {
            // Works on a deep clone so the repeated income changes never reach the case held by
            // the composite.
            return Calculate ((SupportCase)SupportCase.Clone ( true ));
        }

        private List<BonusSupportDetails> Calculate (SupportCase tmpCase)
        {
            List<BonusSupportDetails> ret = new List<BonusSupportDetails> (100);

            // The partner is looked up by Id in the clone so the income change lands on the copy,
            // not on ReportSettings.PartnerToReport itself.
            Partner targetPartner = tmpCase.PrimaryRelationship.GetPartner ( TargetPartner.Id );
            // The base value is read once and every row sets the property from it, so bonuses
            // don't accumulate across rows.
            decimal tmp = (decimal)Variable.GetValue ( targetPartner, null );
            int n = 0;

            // Both ends are inclusive: 0 to 2000 by 100 gives 21 rows.
            for (decimal bonus = ReportSettings.StartValue; bonus <= ReportSettings.EndValue; bonus += ReportSettings.getIncrement ( bonus )) {
                try {
                    // The per-period bonus is annualized: at 12 periods per year a bonus of 100
                    // raises the property by 1200.
                    Variable.SetValue ( targetPartner, tmp + period.PeriodsPerYear * bonus, null );

                    if ( Worker != null ) {
                        // n is read before it is incremented, so the first row reports 0 percent;
                        // with 20 intervals the sixth row reports 25 percent and the last row 100.
                        int progress = (int)((decimal)n++ / (decimal)Math.Max ( 1, ReportSettings.NumberOfIntervals ) * 100);
                        Worker.ReportProgress ( progress );

                        // Cancellation discards the rows built so far and returns null.
                        if ( Worker.CancellationPending ) { return null; }
                    }
                }
                catch (Exception e) {
                    // A failure while setting the value or reporting progress stops the table but
                    // keeps the rows already added; failures in the guideline calculation below
                    // are not caught here.
                    mLogger.Error( "Error calculating bonus table {0}", e.ToString () );
                    break;
                }

                CalculateNewGuidelineValues ( tmpCase );

                // Ss is the base spousal support plus the discounted delta, while Cs is taken
                // straight from the bonus results, so only Ss reflects SsDiscount.
                ret.Add (
                    new BonusSupportDetails {
                        Bonus = bonus,
                        TimePeriod = period,

                        CsDelta = csDelta,
                        CsPayer = bonusResults.CsPayor,
                        CsDeltaPayer = CsDeltaPayor,
                        Cs = bonusResults.NetChildSupport,

                        SsDelta = ssDelta,
                        SsPayer = bonusResults.SsPayor,
                        SsDeltaPayer = SsDeltaPayor,
                        Ss = baseResults.NetSpousalSupport + ssDelta,
                    }
                    );

                // A zero step would repeat the same bonus forever, so in that case the loop stops
                // after one row.
                if ( ReportSettings.getIncrement ( bonus ) == 0 ) { break; }
            }

            return ret;
        }

        public virtual List<TwoWayBonusSupportDetails> CalculateTwoWay ()
        {
            List<TwoWayBonusSupportDetails> ret = new List<TwoWayBonusSupportDetails> (100);

            // set partner's bonus/overtime
            int n = 0;

            for (decimal p2Bonus = P2BonusReportSettings.StartValue; p2Bonus <= P2BonusReportSettings.EndValue; p2Bonus += P2BonusReportSettings.getIncrement(p2Bonus)) {
                if (Worker != null) {
                    int progress = (int)((decimal)n++ / (decimal)Math.Max ( 1, P2BonusReportSettings.NumberOfIntervals ) * 100);
                    Worker.ReportProgress ( progress );

                    if ( Worker.CancellationPending ) { return null; }
                }
                // Each outer step starts from a fresh clone of the original case, so the second
                // partner's raises don't build up across steps.
                SupportCase tmpCase = (SupportCase)SupportCase.Clone ( true );

                // The second partner's change always goes to Wages and is scaled by this
                // calculator's period, not by P2BonusReportSettings.ReportPeriod or its
                // ReportVariable.
                tmpCase.P2.Wages += this.period.Normalize (p2Bonus);

                // The inner calculator has no Worker, so progress and cancellation are checked
                // only once per outer step. It shares the composite, so its deltas compare against
                // the composite's base results, not against the case with P2's raise, and
                // therefore include that raise's effect.
                BonusTableCalculator tmp = new BonusTableCalculator { ReportSettings = P1BonusReportSettings, SupportCaseComp = SupportCaseComp };

                // Calls the private overload directly so the inner table uses this modified clone
                // instead of cloning the original again.
                List<BonusSupportDetails> tmpDetailItem = tmp.Calculate ( tmpCase );

                ret.Add (
                    new TwoWayBonusSupportDetails ( p2Bonus, tmpDetailItem)
                    );

                // Same zero-step guard as in Calculate.
                if ( P2BonusReportSettings.getIncrement ( p2Bonus ) == 0 ) { break; }
            }

            return ret;
        }
        #endregion
        static protected Logger mLogger = LogManager.GetCurrentClassLogger ();
    }
}

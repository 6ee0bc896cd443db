/*
 * Holds the state and helpers shared by bonus and overtime reports: the target partner and the
 * report period. It formats amounts after the period's Denormalize conversion and computes delta
 * percentages. It also builds a single BonusTableCalculator on first use, fed with the target
 * partner's settings for that period.
 */
using System;
using west.util;

namespace west.reports
{
    class BonusReportBase : DissomasterReportBase
    {
        protected Partner mTargetPartner;
        protected BonusTableCalculator mCalculator;
        /// <summary>
        /// Defaults to Monthly, but the constructor replaces it with the value passed in.
        /// </summary>
        protected TimePeriod mReportPeriod = TimePeriod.Monthly;

        public BonusReportBase(CaseReportComposite data, String dmver, String caseFilepath, Partner target, TimePeriod reportPeriod)
            : base(data, dmver, caseFilepath)
        {
            mTargetPartner = target;
            mReportPeriod = reportPeriod;
        }

        public override String ReportName {
            get { 
                return String.Format("{0} {1} Report", TargetNameOrRole, BonusOrOvertimeString);
            }
        }

        public String TargetNameOrRole
        {
            get { return mCaseData.SupportCase.NameOrRole(mTargetPartner); }
        }

        // use this for table headers, file names, etc.
        public virtual String BonusOrOvertimeString
        {
            get
            {
                if (mReportPeriod == TimePeriod.Monthly)
                    return "Overtime";
                else
                    return "Bonus";
            }
        }

        /// <summary>
        /// Formats a whole number with thousands separators and shows negatives in parentheses. For
        /// example, a value of -1234.6 after Denormalize prints as (1,235); the two-decimal variant
        /// prints (1,234.60).
        /// </summary>
        protected String display(decimal d)
        {
            return display(d, false);
        }
        protected String display(decimal d, bool useTwoSigFigs)
        {
            String fmt = (useTwoSigFigs ? "{0:#,0.00;(#,0.00)}" : "{0:#,0;(#,0)}");
            return String.Format(fmt, mReportPeriod.Denormalize(d));
        }
        /// <summary>
        /// Uses the same pattern as display but formats the value as given, without applying
        /// Denormalize.
        /// </summary>
        protected String displayRaw(decimal d)
        {
            return String.Format("{0:#,0;(#,0)}", d);
        }

        /// <summary>
        /// Only delta goes through Denormalize; bonus is used as passed. For example, a
        /// denormalized delta of 250 on a bonus of 1000 gives 25.00. Math.Round on a decimal rounds
        /// halves to even, so 12.345 becomes 12.34. Callers must skip a zero bonus.
        /// </summary>
        protected decimal calculateDeltaPercentage(decimal delta, decimal bonus)
        {
            decimal d = mReportPeriod.Denormalize(delta);
            return Math.Round((d / bonus) * 100M, 2);
        }

        /// <summary>
        /// Picks p1's settings when the target is the same object as p1.Partner, and p2's settings
        /// otherwise.
        /// </summary>
        private BonusReportSettings OverTimeReportSettings
        {
            get
            {
                return (mTargetPartner == mCaseData.p1.Partner
                    ? mCaseData.p1.EffectiveOvertimeReportSettings
                    : mCaseData.p2.EffectiveOvertimeReportSettings);
            }
        }

        private BonusReportSettings BonusReportSettings
        {
            get
            {
                return (mTargetPartner == mCaseData.p1.Partner
                             ? mCaseData.p1.EffectiveBonusReportSettings
                             : mCaseData.p2.EffectiveBonusReportSettings);
            }
        }

        /// <summary>
        /// Monthly uses the overtime settings; every other period uses the bonus settings.
        /// </summary>
        protected virtual BonusReportSettings ReportSettings
        {
            get
            {
                return (mReportPeriod == TimePeriod.Monthly ? OverTimeReportSettings : BonusReportSettings);
            }
        }


        /// <summary>
        /// Created on first access and reused after that. Its settings, case data and worker are
        /// captured at that moment, so later changes to the period or target partner do not reach
        /// it.
        /// </summary>
        protected virtual BonusTableCalculator Calculator
        {
            get
            {
                if (mCalculator == null)
                {
                    mCalculator = new BonusTableCalculator()
                    {
                        ReportSettings = this.ReportSettings,
                        SupportCaseComp = base.mCaseData,
                        Worker = base.WorkerThread
                    };
                }
                return mCalculator;
            }
        }

    }
}

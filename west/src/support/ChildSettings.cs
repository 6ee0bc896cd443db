/*
 * Stores per-child settings for a support case: the split of time with the noncustodial parent,
 * the custodian, the timeshare schedule, and per-child tax credit and exemption options.
 * TimeWithNcpMode picks where time with the noncustodial parent comes from: a user value, a Santa
 * Clara option, or a schedule looked up through the case. The schedule is held only as an Id and
 * is resolved against the case on each read, so settings without a case never return a schedule.
 */
using System;
using west.support.state;
using west.support.timeshare;
using west.tax;

namespace west.support
{
    [Serializable]
    public class ChildSettings : west.support.IChildSettings, ICloneable
    {
         #region CONSTRUCTORS
        public ChildSettings()
        {
        }

        public ChildSettings( Child k )
        {
            this.mChild = k;
        }

        /// <summary>
        /// Only this constructor sets the case, which TimeshareSchedule needs in order to resolve
        /// its Id.
        /// </summary>
        public ChildSettings(Child k, SupportCase suppCase)
        {
            this.mCase = suppCase;
            this.mChild = k;
        }
        #endregion CONSTRUCTORS

        protected SupportCase mCase;

        #region TIMESHARE

        /// <summary>
        /// Time shares are fractions of the whole period, so these defaults of 0.20 and 0.80 sum to
        /// 1.
        /// </summary>
        public const decimal DefaultTimeWithNcp = 0.20M;
        public static decimal DefaultTimeWithCp { get { return 0.80M; } }

        protected TimeUnit mNcpTimeUnit = TimeUnit.Day;
        [west.DMSerialization]
        public TimeUnit NcpTimeUnit
        {
            get { return mNcpTimeUnit; }
            set { mNcpTimeUnit = value; }
        }

        protected TimeUnit mNcpPeriodUnit = TimeUnit.Year;
        [west.DMSerialization]
        public TimeUnit NcpPeriodUnit
        {
            get { return mNcpPeriodUnit; }
            set { mNcpPeriodUnit = value; }
        }

        protected SantaClaraTimeshareOption mNcpSantaClaraOption = SantaClaraTimeshareOption.A;
        [west.DMSerialization]
        public SantaClaraTimeshareOption NcpSantaClaraOption
        {
            get { return mNcpSantaClaraOption; }
            set { mNcpSantaClaraOption = value; }
        }

        [DMSerialization]
        public Partner Custodian { get { return mCustodian; } set { mCustodian = value; } }
        protected Partner mCustodian = null;

        public decimal TimeWithNcp
        {
            get
            {
                // User mode returns the stored user fraction, and SantaClaraOption maps the
                // selected option through Timeshare.GetSantaClaraTimeshare. Any other mode takes
                // the schedule's TotalVisitTime, or 0 when no schedule resolves.
                switch ( mTimeWithNcpMode )
                {
                    case TimeWithNcpMode.User:
                        return mUserTimeWithNcp;
                    case TimeWithNcpMode.SantaClaraOption:
                        return Timeshare.GetSantaClaraTimeshare( mNcpSantaClaraOption );
                    default:
                        if ( TimeshareSchedule == null )
                            return 0.0M;
                        else
                            return TimeshareSchedule.TotalVisitTime;
                }
            }
            // The setter writes UserTimeWithNcp and leaves the mode unchanged, so the getter
            // returns the written value only when the mode is User.
            set {
                UserTimeWithNcp = value;
            }
        }

        protected decimal mUserTimeWithNcp = DefaultTimeWithNcp;
        [DMSerialization]
        public decimal UserTimeWithNcp
        {
            get { return mUserTimeWithNcp; }
            set { mUserTimeWithNcp = value; }
        }

        public decimal GetTimeWithParent( Partner parent )
        {
            // The parent is compared with Custodian using ==; any partner not equal to Custodian
            // gets TimeWithNcp.
            if ( parent == Custodian )
            {
                return CustodialTime;
            }
            else
            {
                return TimeWithNcp;
            }
        }

        protected TimeWithNcpMode mTimeWithNcpMode;
        [DMSerialization]
        public TimeWithNcpMode TimeWithNcpMode
        {
            get { return mTimeWithNcpMode; }

            set {
                // Switching into SantaClaraOption while the option is None selects option A, so
                // entering that mode does not leave None as the selected option.
                if ( mTimeWithNcpMode != value && value == TimeWithNcpMode.SantaClaraOption && NcpSantaClaraOption == SantaClaraTimeshareOption.None )
                {
                    NcpSantaClaraOption = SantaClaraTimeshareOption.A;
                }
                mTimeWithNcpMode = value;
            }
        }

        protected string mTsSchedId;

        public west.support.timeshare.TimeshareSchedule TimeshareSchedule
        {
            get {
                // Returns null when no Id is set, when no case is attached, or when the case's
                // TimeshareSchedules has no entry for the Id.
                if ( mTsSchedId == null || mCase == null || !mCase.TimeshareSchedules.ContainsKey(mTsSchedId) )
                {
                    return null;
                }
                return mCase.TimeshareSchedules[mTsSchedId];
            }

            set
            {
                if ( value != null )
                {
                    mTsSchedId = value.Id;
                }
                else
                {
                    mTsSchedId = null;
                }
            }
        }

        /// <summary>
        /// This Id is the value that gets serialized; TimeshareSchedule is only a lookup over it.
        /// </summary>
        [DMSerialization]
        public string TimeshareScheduleId
        {
            get {return mTsSchedId; }
            set { mTsSchedId = value; }
        }
        #endregion TIMESHARE

        #region CHILD
        protected Child mChild = null;
        #endregion CHILD

        #region DEPENDENT_EXEMPTION

        protected ThreeWayOption mUser8332Release = ThreeWayOption.No;
        [DmTrackSetting("Dependent Exemption Release")]
        [DMSerialization]
        public ThreeWayOption User8332Release
        {
            get { return mUser8332Release; }
            set { mUser8332Release = value; }
        }
        #endregion DEPENDENT_EXEMPTION

        #region TAX_CREDITS
        protected CreditQualificationMode mEnableChildCareCredit = CreditQualificationMode.Auto;
        [DmTrackSetting("Child Care Credit")]
        [DMSerialization]
        public CreditQualificationMode EnableChildCareCredit
        {
            get { return mEnableChildCareCredit; }
            set { mEnableChildCareCredit = value; }
        }

        protected CreditQualificationMode mEnableChildTaxCredit = CreditQualificationMode.Auto;
        [DmTrackSetting("Child Tax Credit")]
        [DMSerialization]
        public CreditQualificationMode EnableChildTaxCredit
        {
            get { return mEnableChildTaxCredit; }
            set { mEnableChildTaxCredit = value; }
        }

        protected CreditQualificationMode mEnableEarnedIncomeCredit = CreditQualificationMode.Auto;
        [DmTrackSetting("Earned Income Credit")]
        [DMSerialization]
        public CreditQualificationMode EnableEarnedIncomeCredit
        {
            get { return mEnableEarnedIncomeCredit; }
            set { mEnableEarnedIncomeCredit = value; }
        }

        private CreditQualificationMode mEnableJchhCredit = west.tax.CreditQualificationMode.Auto;
        [DmTrackSetting("JCHH Credit")]
        [DMSerialization]
        public CreditQualificationMode EnableJchhCredit
        {
            get { return mEnableJchhCredit; }
            set { mEnableJchhCredit = value; }
        }
        #endregion TAX_CREDITS

        #region HI

        private double mHardshipValue = 1.00;
        [DMSerialization]
        public double HardshipValue
        {
            get { return mHardshipValue; }
            set { mHardshipValue = value; }
        }

        private bool mHardshipExemption = true;
        [DMSerialization]
        public bool HardshipExemption
        {
            get { return mHardshipExemption; }
            set { mHardshipExemption = value; }
        }

        #endregion HI
        #region PROPERTY

        public decimal CustodialTime
        {
            get
            {
                // Derived from the stored user value in every mode, not from TimeWithNcp. For
                // example, UserTimeWithNcp of 0.20 gives 0.80, and setting CustodialTime to 0.75
                // stores 0.25.
                return 1M - mUserTimeWithNcp;
            }
            set
            {
                mUserTimeWithNcp = 1.0M - value;
            }
        }
        #endregion PROPERTY

        #region ICloneable Members
        public object Clone()
        {
            // MemberwiseClone makes a shallow copy: the clone shares the same Child, SupportCase
            // and Custodian references, while value fields and the schedule Id are copied.
            return this.MemberwiseClone();
        }
        #endregion
    }
}

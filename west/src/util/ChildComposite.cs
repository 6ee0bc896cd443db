/*
 * Wraps one child and that child's settings in a support case so that bound forms and reports can
 * read and edit them as text, percentages and day counts. ChildComposite writes through to the
 * shared Child and ChildSettings objects, so any composite over the same child sees each change.
 * Parenting time is stored once, as a fraction of the year; the percent, per-year, per-month,
 * per-week and current-unit properties are views of that one value. ChildReportComposite adds
 * read-only support, add-on and presumed figures taken from guideline results.
 * OptChildReportComposite takes those figures from the case's optional result set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

using west.support;
using west.support.state;
using west.support.timeshare;
using west.tax;


namespace west.util {
    /// <summary>
    /// Holds no figures of its own apart from the three references. Properties read and write the
    /// child, its settings or the case data, so there is nothing to save or sync separately.
    /// </summary>
    public class ChildComposite : CompositeBase {
        protected Child                 mChild;
        protected SupportCaseComposite  mCaseData;
        /// <summary>
        /// Looked up once in the constructor with "as". If the case's entry for this child is not a
        /// ChildSettings, this is null, and any property that uses it throws
        /// NullReferenceException.
        /// </summary>
        protected ChildSettings         mSettings;

        /// <summary>
        /// mCaseData must be assigned before the settings lookup, because Case reads through it.
        /// </summary>
        public    ChildComposite(Child kid, SupportCaseComposite caseData) { mChild = kid; mCaseData = caseData; mSettings = Case.ChildSettings[mChild] as ChildSettings; }
        public    SupportCase Case                 { get { return mCaseData.SupportCase; } }
        /// <summary>
        /// Report composites override this to use the report's own period instead of the case's
        /// display period.
        /// </summary>
        public override TimePeriod TargetPeriod    { get { return Case.DisplayPeriod;    } }
        protected override bool RoundFiguresToDollar { get { return Case.RoundFiguresToDollar;    } }

        /// <summary>
        /// Used for custodian and payor names, so matching and display use the same name-or-role
        /// text.
        /// </summary>
        protected string getNameOrRole(Partner p) {
            return Case.NameOrRole(p);
        }

        // Basic Child info
        public    string Id                            { get { return mChild.Id; } }
        public    Child  Child                         { get { return mChild; } }
        public    string  Name                         { get { return mChild.Name; } set { mChild.Name = value; } }
        /// <summary>
        /// The two string properties below are other views of this same DateTime, so writing any of
        /// the three changes all of them.
        /// </summary>
        public    DateTime RawDateOfBirth              { get { return mChild.DateOfBirth; } set { mChild.DateOfBirth = value; } }
        /// <summary>
        /// Both directions use local-time ISO form, so a round trip keeps the same local date.
        /// </summary>
        public    string  IsoDateOfBirth               { get { return XmlConvert.ToString(mChild.DateOfBirth, XmlDateTimeSerializationMode.Local); } set { mChild.DateOfBirth = XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Local); } }
        /// <summary>
        /// Parsing and output both use the invariant culture, so text is month/day/year.
        /// </summary>
        public    string  DateOfBirth                  { get { return mChild.DateOfBirth.ToString("M/d/yyyy", CultureInfo.InvariantCulture); } set { mChild.DateOfBirth = DateTime.Parse(value, CultureInfo.InvariantCulture); } }
        /// <summary>
        /// Age is measured on the last day of the tax year, not today.
        /// </summary>
        public    int     Age                          { get { return mChild.GetAgeAsOf(mCaseData.LastDayOfTaxYear); } }
        /// <summary>
        /// The stored fraction is shown as a percentage.
        /// </summary>
        public    decimal TimeWithPetioner             { get { return mSettings.GetTimeWithParent(Case.Petitioner) * 100.0m; } }
        /// <summary>
        /// The same fraction-to-percent scaling as the line above applies here, so a stored 0.3
        /// reads as 30.
        /// </summary>
        public    decimal TimeWithRespondent           { get { return mSettings.GetTimeWithParent(Case.Respondent) * 100.0m; } }
        /// <summary>
        /// P1 and P2 go through the same settings lookup as Petitioner and Respondent; only the
        /// partner passed in differs.
        /// </summary>
        public    decimal TimeWithP1                   { get { return mSettings.GetTimeWithParent(Case.P1) * 100.0m; } }
        public    decimal TimeWithP2                   { get { return mSettings.GetTimeWithParent(Case.P2) * 100.0m; } }

        // Non-custodial Parenting Time
        [DmFormat(Format = "#,0.##")]
        public    decimal UserTimeWithNcp             { get { return TimeWithNcp; } set { TimeWithNcp = value; } }
        [DmFormat(Format="#,0.##")]
        public    decimal TimeWithNcp                 { get { return Math.Round(mSettings.TimeWithNcp * 100.0m, 2); } set { decimal n = Math.Max(0.0m, Math.Min(value, 49.99m)) / 100.0m; mSettings.TimeWithNcp = n; TimeWithNcpMode = TimeWithNcpMode.User; } }
        [DmFormat(Format = "#,0.##")]
        public    decimal DaysPerYearWithNcp          { get { return mSettings.TimeWithNcp * 365; } set { mSettings.TimeWithNcp = Math.Max(0.0m, Math.Min(value, 182.4635m) / 365); } }
        [DmFormat(Format = "#,0.##")]
        public    decimal DaysPerMonthWithNcp         { get { return DaysPerYearWithNcp / 12; } set { DaysPerYearWithNcp = value * 12; } }
        [DmFormat(Format = "#,0.##")]
        public    decimal DaysPerWeekWithNcp          { get { return DaysPerYearWithNcp / PartnerComposite.WeeksPerYear; } set { DaysPerYearWithNcp = value * PartnerComposite.WeeksPerYear; } }
        [DmFormat(Format = "#,0.##")]
        public    decimal DaysPerCurrentTimeUnit      {
                                                        get {
                                                            decimal r = 0.0m;
                                                            // Any unit other than Week or Month is treated as
                                                            // yearly.
                                                            switch (NcpPeriodUnit) {
                                                                case TimeUnit.Week:  r = DaysPerWeekWithNcp; break;
                                                                case TimeUnit.Month: r = DaysPerMonthWithNcp; break;
                                                                case TimeUnit.Year:  r = DaysPerYearWithNcp; break;
                                                                default:             r = DaysPerYearWithNcp; break;
                                                            }
                                                            return r;
                                                        }
                                                        set {
                                                            // Mirrors the getter, so a value written in one unit
                                                            // reads back in the same unit. Any unit other than
                                                            // Week or Month is written as days per year.
                                                            switch (NcpPeriodUnit) {
                                                                case TimeUnit.Week:  DaysPerWeekWithNcp = value; break;
                                                                case TimeUnit.Month: DaysPerMonthWithNcp = value; break;
                                                                case TimeUnit.Year:  DaysPerYearWithNcp = value; break;
                                                                default:             DaysPerYearWithNcp = value; break;
                                                            }
                                                        }
                                                     }
        /// <summary>
        /// Kept apart from NcpPeriodUnit. Only NcpPeriodUnit drives the day conversions in this
        /// class.
        /// </summary>
        public    TimeUnit NcpTimeUnit                { get { return mSettings.NcpTimeUnit; } set { mSettings.NcpTimeUnit = value; } }
        public    TimeUnit NcpPeriodUnit              { get { return mSettings.NcpPeriodUnit; } set { mSettings.NcpPeriodUnit = value; } }
        public    string   NcpPeriodUnitStr           {
                                                        get {
                                                            // Gives the enum member's name, which the setter
                                                            // parses back.
                                                            return Convert.ToString(mSettings.NcpPeriodUnit);
                                                        }
                                                        set {
                                                            // Unparsable or null text falls back to Year instead
                                                            // of throwing. Parsing ignores case.
                                                            try {
                                                                NcpPeriodUnit = (TimeUnit)Enum.Parse(typeof(TimeUnit), value, true);
                                                            } catch(Exception) {
                                                                NcpPeriodUnit = TimeUnit.Year;
                                                            }
                                                        }
                                                     }
        public    SantaClaraTimeshareOption NcpSantaClaraOption { get { return mSettings.NcpSantaClaraOption; } set { mSettings.NcpSantaClaraOption = value; } }

        // Custodial Parent
        public    Partner      RawCustodian                         { get { return mSettings.Custodian; } set { mSettings.Custodian = value; } }
        /// <summary>
        /// Both Custodian and CustodianName point their options list at this one shared list.
        /// </summary>
        public    List<string> CustodianOptions                     { get { return mCaseData.PartnerOptions; } }
        [OptionsList("CustodianOptions")]
        public    string       Custodian                            {
                                                                        get {
                                                                            // Anything that is not Partner1, including a third
                                                                            // party, reads back as "p2".
                                                                            return String.Equals(mSettings.Custodian.Id, Case.PrimaryRelationship.Partner1.Id) ? "p1" : "p2";
                                                                        }
                                                                        set {
                                                                            // The role codes are compared exactly and with case.
                                                                            // "P1" is not a role code, so it goes to
                                                                            // CustodianName, where it sets Partner1 only if it
                                                                            // equals Partner1's name or role ignoring case.
                                                                            // Otherwise it sets Partner2.
                                                                            if (value == "p1") {
                                                                                mSettings.Custodian = Case.PrimaryRelationship.Partner1;
                                                                            } else if (value == "p2") {
                                                                                mSettings.Custodian = Case.PrimaryRelationship.Partner2;
                                                                            } else {
                                                                                // Values other than the role codes are treated as a
                                                                                // display name.
                                                                                CustodianName = value;
                                                                            }
                                                                        }
                                                                    }
        [OptionsList("CustodianOptions")]
        public    string       CustodianName                        {
                                                                        get {
                                                                            // Shows the same name-or-role text that the setter
                                                                            // compares against, so a displayed name written back
                                                                            // picks the same partner.
                                                                            return getNameOrRole(mSettings.Custodian);
                                                                        }
                                                                        set {
                                                                            // Names are compared without regard to case. An
                                                                            // unmatched name falls back to Partner2, so a typo
                                                                            // silently assigns Partner2.
                                                                            if (String.Compare(value, getNameOrRole(Case.PrimaryRelationship.Partner1), true) == 0) {
                                                                                mSettings.Custodian = Case.PrimaryRelationship.Partner1;
                                                                            } else if (String.Compare(value, getNameOrRole(Case.PrimaryRelationship.Partner2), true) == 0) {
                                                                                mSettings.Custodian = Case.PrimaryRelationship.Partner2;
                                                                            } else {
                                                                                mSettings.Custodian = Case.PrimaryRelationship.Partner2;
                                                                            }
                                                                        }
                                                                    }
        /// <summary>
        /// The TimeWithNcp setter switches this to User. The day-count setters do not.
        /// </summary>
        public TimeWithNcpMode  TimeWithNcpMode             { get { return mSettings.TimeWithNcpMode; } set { mSettings.TimeWithNcpMode = value; } }
        public TimeshareSchedule TimeshareSchedule          { get { return mSettings.TimeshareSchedule; } set { mSettings.TimeshareSchedule = value; } }
        /// <summary>
        /// An unknown id is ignored and the current schedule is kept. Only null clears it.
        /// </summary>
        public string            TimeshareScheduleId        { get { return TimeshareSchedule == null ? null : TimeshareSchedule.Id; } set { if (value == null) mSettings.TimeshareSchedule = null; else if (mCaseData.TimeshareSchedules.ContainsKey(value)) mSettings.TimeshareSchedule = mCaseData.TimeshareSchedules[value]; } }
        /// <summary>
        /// Only Yes reads as true, so any other stored option reads back as false.
        /// </summary>
        public    bool          User8332Release              { get { return mSettings.User8332Release == ThreeWayOption.Yes; } set { mSettings.User8332Release = value ? ThreeWayOption.Yes : ThreeWayOption.No; } }

        // Hardship and related controls
        public    CreditQualificationMode EnableChildCareCredit { get { return mSettings.EnableChildCareCredit; } set { mSettings.EnableChildCareCredit = value; } }
        /// <summary>
        /// The credit switches are plain pass-throughs to the settings, with no checks or defaults
        /// added here.
        /// </summary>
        public    CreditQualificationMode EnableChildTaxCredit  { get { return mSettings.EnableChildTaxCredit; } set { mSettings.EnableChildTaxCredit = value; } }
        public    CreditQualificationMode EnableEarnedIncomeCredit { get { return mSettings.EnableEarnedIncomeCredit; } set { mSettings.EnableEarnedIncomeCredit = value; } }
        public    CreditQualificationMode EnableJchhCredit      { get { return mSettings.EnableJchhCredit; } set { mSettings.EnableJchhCredit = value; } }
        public    double HardshipValue                          { get { return mSettings.HardshipValue; } set { mSettings.HardshipValue = value; } }
        public    bool HardshipExemption                        { get { return mSettings.HardshipExemption; } set { mSettings.HardshipExemption = value; } }
        /// <summary>
        /// An alias, so HsValue and HardshipValue always show the same stored number.
        /// </summary>
        public    double HsValue                                { get { return HardshipValue; } set { HardshipValue = value; } }
        public    Partner HsParent                              {
                                                                    get {
                                                                        // A child of either partner's new relationship
                                                                        // belongs to that partner; a child of the primary
                                                                        // relationship has no hardship parent, gives zero
                                                                        // expenses and ignores writes.
                                                                        if (mChild.Parents == mCaseData.SupportCase.PrimaryRelationship.Partner1.NewRelationship)
                                                                            return mCaseData.SupportCase.PrimaryRelationship.Partner1;
                                                                        // Compares the child's parent relationship with each
                                                                        // partner's NewRelationship, checking Partner1
                                                                        // first.
                                                                        if (mChild.Parents == mCaseData.SupportCase.PrimaryRelationship.Partner2.NewRelationship)
                                                                            return mCaseData.SupportCase.PrimaryRelationship.Partner2;
                                                                        return null;
                                                                    }
                                                                }
        public    decimal HsChildCareExpenses                   {
                                                                    get {
                                                                        // HsParent is worked out again on each access. Both
                                                                        // the read and the write index PerChildExpenses by
                                                                        // this child, and they go through the base display
                                                                        // and normalize helpers as a pair.
                                                                        return HsParent == null ? 0 : display(HsParent.PerChildExpenses[mChild].ChildCareExpenses);
                                                                    }
                                                                    set {
                                                                        if (HsParent != null)
                                                                            HsParent.PerChildExpenses[mChild].ChildCareExpenses = normalize(value);
                                                                    }
                                                               }
    }

    /// <summary>
    /// The constructor takes only a CaseReportComposite, and the casts back from mCaseData rely on
    /// that. GdlResults is virtual, and every due and payor figure below goes through it, so
    /// overriding it changes the source of all of them.
    /// </summary>
    public class ChildReportComposite : ChildComposite {
        public ChildReportComposite(Child kid, CaseReportComposite caseData) : base(kid, caseData) { }

        public    CaseReportComposite CaseComposite       { get { return (CaseReportComposite)mCaseData; } }
        /// <summary>
        /// Uses the report's target period instead of the case's display period.
        /// </summary>
        public override TimePeriod TargetPeriod           { get { return ((CaseReportComposite)mCaseData).TargetPeriod; } }

        // Common properties with one internal source
        public    virtual GdlResultsReportComposite GdlResults   { get { return CaseComposite.GdlResultsComposite; } }
        public    SupportCase            SupportCase            { get { return mCaseData.SupportCase; } }

        // Child Support Info
        public    decimal CsDue                                { get { return display(GdlResults.Finances.ChildFinances[mChild.Id].ChildSupportDue); } }
        /// <summary>
        /// Looked up by the child's Id in the same ChildFinances entry that CsDue reads.
        /// </summary>
        public    Partner CsPayor                              { get { return GdlResults.Finances.ChildFinances[mChild.Id].ChildSupportPayor; } }
        /// <summary>
        /// A null payor gives an empty string, not null, so report text can print it directly.
        /// </summary>
        public    string  CsPayorName                          { get { Partner p = CsPayor; return p == null ? "" : getNameOrRole(p); } }
        /// <summary>
        /// A null payor gives null data and an empty name, so reports must handle a case with no
        /// payor.
        /// </summary>
        public    BasePartnerReportComposite  CsPayorData                          { get { Partner p = CsPayor; return p == null ? null : CaseComposite.PartnerComposites[p.Id]; } }

        // Healthcare-related Info
        public    decimal AddonsDue                            { get { return GdlResults.GetNetAddonForChild(mChild); } }
        /// <summary>
        /// Both the add-on amount and its payor come from per-child queries on the same results
        /// object.
        /// </summary>
        public    Partner AddonsPayor                          { get { return GdlResults.GetAddonPayorForChild(mChild); } }
        public    string  AddonsPayorName                      { get { Partner p = AddonsPayor; return p == null ? "" : getNameOrRole(p); } }
        /// <summary>
        /// Indexed by partner Id, like the other payor data properties.
        /// </summary>
        public    BasePartnerReportComposite  AddonsPayorData                          { get { Partner p = AddonsPayor; return p == null ? null : CaseComposite.PartnerComposites[p.Id]; } }

        // Presumed Child Support Info
        public    decimal PresumedDue                          { get { return Math.Abs(GdlResults.GetRelativePresumedChildSupportForChild(mChild)); } }
        /// <summary>
        /// PresumedDue above drops the sign of the relative figure with Math.Abs. For example, -250
        /// reads as 250, so who pays is shown only by this payor.
        /// </summary>
        public    Partner PresumedPayor                        { get { return GdlResults.GetPresumedChildSupportPayorForChild(mChild); } }
        public    string  PresumedPayorName                    { get { Partner p = PresumedPayor; return p == null ? "" : getNameOrRole(p); } }
        /// <summary>
        /// Null when there is no presumed payor, matching the empty PresumedPayorName.
        /// </summary>
        public    BasePartnerReportComposite PresumedPayorData                         { get { Partner p = PresumedPayor; return p == null ? null : CaseComposite.PartnerComposites[p.Id]; } }
    }

    /// <summary>
    /// Overrides only GdlResults, so every inherited due, payor and payor-data property reads from
    /// the optional result set.
    /// </summary>
    public class OptChildReportComposite : ChildReportComposite {
        /// <summary>
        /// Takes the same case report composite as the base class; only the result source changes.
        /// </summary>
        public OptChildReportComposite(Child kid, CaseReportComposite caseData) : base(kid, caseData) { }
        // Common properties with one internal source
        public    override GdlResultsReportComposite GdlResults   { get { return (GdlResultsReportComposite)CaseComposite.OptResultComposite; } }
    }
}

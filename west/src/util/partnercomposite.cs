/*
 * Wraps one Partner model and its support case so that a bound UI can read and edit that party's
 * income, deductions, exemptions, children and tax options as flat properties. Money figures pass
 * through display() on the way out and normalize() on the way in. The "Super" properties each sum
 * several stored fields, and their setters collapse a typed total into one field while zeroing the
 * rest, so the sum reads back as entered. Exemption setters switch both partners into User mode
 * and seed their counts before storing the new figure. Hardship and add-on setters create children
 * or split amounts across per-child composites. Settings are loaded once per instance and shared
 * by every settings-backed property.
 */
namespace west.util
{
    using System;
    using System.Collections.Generic;
    using LitJson;
    using NLog;
    using west.support;
    using west.support.util;
    using west.tax;
    using west.tax.us;

    /// <summary>
    /// Partner API.
    /// </summary>
    public class PartnerComposite : CompositeBase
    {
        /// <summary>
        /// Each instance wraps one Partner and its case so the UI can read and edit that partner.
        /// Money getters go through display() and setters through normalize(), so callers work in
        /// the case's display period while the Partner holds the stored figure. MaxChildren caps
        /// the CustodialChildrenCount setter, and WeeksPerYear drives the hourly wage conversions.
        /// </summary>
        public static readonly int MaxChildren = 25;
        /// <summary>
        /// Used by WeeklyWages, MinimumWageHrsPerWeek and WageHourlyRate. The biweekly and
        /// semimonthly conversions use the literals 26 and 24, so changing this value does not
        /// change them.
        /// </summary>
        public static readonly int WeeksPerYear = 52;

        /// <summary>
        /// The wrapped model that every pass-through property reads and writes. It is set once in
        /// the constructor and never replaced, so one composite always speaks for one partner.
        /// </summary>
        protected Partner mPartner;
        /// <summary>
        /// Supplies the SupportCase, the support-partner lookup, the p1 comparison and the hardship
        /// overwrite flag. It is also passed to every child, per-child and new-spouse composite
        /// built here.
        /// </summary>
        protected SupportCaseComposite mCaseData;
        /// <summary>
        /// Stays null until Settings is first read. After that, every filing status, exemption and
        /// tax-option property works on this same object.
        /// </summary>
        private PartnerSettings mCachedSettings;

        /// <summary>
        /// Keyed by child Id rather than by Child, so the add-on setters can index it with the Ids
        /// from the support relationship's children.
        /// </summary>
        protected Dictionary<string, PerChildExpensesComposite> mPerChildExpenses = new Dictionary<string, PerChildExpensesComposite>();

        /// <summary>
        /// Both references are stored as given, and the per-child map is built at once from p's
        /// expense map. Settings are not touched until first needed.
        /// </summary>
        public PartnerComposite(Partner p, SupportCaseComposite caseData)
        {
            this.mPartner = p;
            this.mCaseData = caseData;
            this.updatePerChildExpenses();
        }

        public string Id
        {
            get
            {
                // Compared against p1's Id when a filing status is annotated, which decides the
                // direction of the arrow.
                return this.mPartner.Id;
            }
        }

        public virtual SupportCase Case
        {
            get
            {
                // Almost every settings, role and child lookup below goes through this property,
                // so an override redirects all of them.
                return this.mCaseData.SupportCase;
            }
        }

        /// <summary>
        /// The cast assumes the case stores a PartnerSettings for this partner. Anything else makes
        /// the cast throw an InvalidCastException.
        /// </summary>
        public virtual PartnerSettings Settings
        {
            get
            {
                if (this.mCachedSettings == null)
                {
                    // Loaded lazily on first use and cached for this instance's lifetime; later
                    // changes to the case's settings map are not picked up here.
                    this.mCachedSettings = (PartnerSettings)this.Case.GetPartnerSettings(this.mPartner);
                }

                return this.mCachedSettings;
            }
        }

        public virtual PartnerComposite SupportPartner
        {
            get
            {
                // Resolved by the case composite on each read and not cached. The
                // ExemptionCountMethod setter uses it to seed the other party's user exemptions.
                return this.mCaseData.GetSupportPartner(this);
            }
        }

        public virtual PartnerSettings SupportPartnerSettings
        {
            get
            {
                // Indexes the case's PartnerSettings map directly by mPartner.SupportPartner,
                // without going through a composite or a cache. A missing key throws
                // KeyNotFoundException.
                return (PartnerSettings)this.Case.PartnerSettings[this.mPartner.SupportPartner];
            }
        }

        /// <summary>
        /// Builds one PerChildExpensesComposite for each child in the Partner's own expense map.
        /// Each composite wraps that child's expense entry together with the shared case composite.
        /// </summary>
        protected void updatePerChildExpenses()
        {
            // Cleared first so that children no longer in the Partner's expenses drop out of the
            // map.
            this.mPerChildExpenses.Clear();

            foreach (Child c in this.mPartner.PerChildExpenses.Keys)
            {
                // The key is the child's Id, so two Child objects with the same Id would collapse
                // into a single entry.
                this.mPerChildExpenses[c.Id] = new PerChildExpensesComposite(this.mCaseData, this.mPartner.PerChildExpenses[c]);
            }
        }

        public Partner Partner
        {
            get
            {
                // Changes made through this raw model skip display() and normalize(), so any
                // figure written here must already be in stored form.
                return this.mPartner;
            }
        }

        public override TimePeriod TargetPeriod
        {
            get
            {
                // Read fresh from the case on every access. Changing the case's display period
                // therefore changes the period for every figure without any state held here.
                return this.Case.DisplayPeriod;
            }
        }

        protected override bool RoundFiguresToDollar
        {
            get
            {
                // Taken from the case on each access, like TargetPeriod. This composite keeps no
                // rounding setting of its own.
                return this.Case.RoundFiguresToDollar;
            }
        }

        public Dictionary<string, PerChildExpensesComposite> PerChildExpenses
        {
            get
            {
                // The per-child map is rebuilt from the Partner on every read. New composites are
                // created each time, so earlier references are not refreshed.
                this.updatePerChildExpenses();

                // The same dictionary instance is returned each time, but its contents are
                // replaced on every read. A caller holding it sees the latest rebuild.
                return this.mPerChildExpenses;
            }
        }

        //----------------------------------------------------------------
        // Hardship properties
        //----------------------------------------------------------------
        protected Partner NewPartner
        {
            get
            {
                // The other party of this partner's new relationship. NewSpouseBlind and the
                // NewSpouse date-of-birth properties write to that model directly, with no display
                // conversion.
                return this.mPartner.NewRelationship.GetMyPartner(this.mPartner);
            }
        }

        public PersonalRelationship NewRelationship
        {
            get
            {
                // The relationship whose children HardshipChildrenFactor adds and HardshipChildren
                // lists.
                return this.mPartner.NewRelationship;
            }
        }

        public List<ChildComposite> HardshipChildren
        {
            get
            {
                // A new list of new ChildComposite wrappers is built on each read. Edits go to the
                // underlying Child objects, not to a cached list.
                List<ChildComposite> retval = new List<ChildComposite>();
                foreach (Child c in this.NewRelationship.ChildArray)
                {
                    retval.Add(new ChildComposite(c, this.mCaseData));
                }

                return retval;
            }
        }

        public decimal GrossIncome
        {
            get
            {
                // Read-only. The gross figure is computed by the Partner and converted for display
                // here.
                return this.display(this.mPartner.GrossIncome);
            }
        }

        public decimal SelfEmploymentIncome
        {
            get
            {
                // Reads the same stored field as SelfEmployedIncome below. Both names convert the
                // same way, so they always agree.
                return this.display(this.mPartner.SelfEmployedIncome);
            }

            set
            {
                this.mPartner.SelfEmployedIncome = this.normalize(value);
            }
        }

        public decimal ShortTermCapitalGains
        {
            get
            {
                // Backed by the same stored field as ShortTermCapitalGain. The
                // TotalShortTermCapitalGain setter writes it through the singular name.
                return this.display(this.mPartner.ShortTermCapitalGain);
            }

            set
            {
                this.mPartner.ShortTermCapitalGain = this.normalize(value);
            }
        }

        public decimal LongTermCapitalGains
        {
            get
            {
                // Backed by the same stored field as LongTermCapitalGain, which is the field
                // TotalLongTermCapitalGain collapses into.
                return this.display(this.mPartner.LongTermCapitalGain);
            }

            set
            {
                this.mPartner.LongTermCapitalGain = this.normalize(value);
            }
        }

        public decimal LongTermLossCarryOver
        {
            get
            {
                // One of the three long-term parts that the TotalLongTermCapitalGain setter sets
                // to 0.
                return this.display(this.mPartner.LongTermLossCarryOver);
            }

            set
            {
                this.mPartner.LongTermLossCarryOver = this.normalize(value);
            }
        }

        public decimal LongTermK1Gain
        {
            get
            {
                // Set to 0 when a long-term total is entered.
                return this.display(this.mPartner.LongTermK1Gain);
            }

            set
            {
                this.mPartner.LongTermK1Gain = this.normalize(value);
            }
        }

        public decimal LongTermCapitalDistributions
        {
            get
            {
                // Set to 0 when a long-term total is entered.
                return this.display(this.mPartner.LongTermCapitalDistributions);
            }

            set
            {
                this.mPartner.LongTermCapitalDistributions = this.normalize(value);
            }
        }

        /// <summary>
        /// for CR 
        /// </summary>
        public decimal TotalLongTermCapitalGain
        {
            get
            {
                // The Partner computes the total from its stored parts. This getter only converts
                // the result for display.
                return display(mPartner.TotalLongTermCapitalGain);
            }

            set
            {
                // The total is collapsed into the plain long-term gain and the other parts are
                // zeroed, so the getter returns the value just set.
                LongTermCapitalGain = value;
                // Each part is zeroed through its composite setter, so normalize() runs exactly as
                // it would for a typed zero.
                LongTermK1Gain = 0;
                LongTermLossCarryOver = 0;
                LongTermCapitalDistributions = 0;
            }
        }

        public decimal ShortTermLossCarryOver
        {
            get
            {
                // One of the two short-term parts that the TotalShortTermCapitalGain setter sets
                // to 0.
                return this.display(this.mPartner.ShortTermLossCarryOver);
            }

            set
            {
                this.mPartner.ShortTermLossCarryOver = this.normalize(value);
            }
        }

        public decimal ShortTermK1Gain
        {
            get
            {
                // Set to 0 when a short-term total is entered.
                return this.display(this.mPartner.ShortTermK1Gain);
            }

            set
            {
                this.mPartner.ShortTermK1Gain = this.normalize(value);
            }
        }

        /// <summary>
        /// For results reporting
        /// </summary>
        public decimal TotalShortTermCapitalGain
        {
            get
            {
                // Computed by the Partner from its short-term fields and only converted for
                // display here.
                return display(mPartner.TotalShortTermCapitalGain);
            }

            set
            {
                // Collapses the total into the plain short-term gain and zeros the other parts;
                // the getter then reports this value.
                ShortTermCapitalGain = value;
                ShortTermK1Gain = 0;
                ShortTermLossCarryOver = 0;
            }
        }

        public FilingStatus RawFilingStatus
        {
            get
            {
                // The enum form. AnnotatedFilingStatus and SuperExemptions branch on this stored
                // value.
                return this.Settings.FilingStatus;
            }

            set
            {
                this.Settings.FilingStatus = value;
            }
        }

        public string FilingStatus
        {
            get
            {
                // Shown in StringEnumerator's short form. The setter accepts whatever
                // StringEnumerator.Parse accepts for the same enum.
                return StringEnumerator<FilingStatus>.ToShortString(this.Settings.FilingStatus);
            }

            set
            {
                this.Settings.FilingStatus = StringEnumerator<FilingStatus>.Parse(value);
            }
        }

        protected string makeAnnotatedFilingStatus(FilingStatus filingStatus, MfjType mfjType)
        {
            // Shared by the federal and state annotated properties. The caller chooses which
            // status and which MfjType to pass, and this method only formats them.
            string retval = StringEnumerator<FilingStatus>.ToShortString(filingStatus);
            if (filingStatus == west.tax.us.FilingStatus.MarriedFilingJoint || filingStatus == west.tax.us.FilingStatus.MarriedFilingSeparate)
            {
                // A placeholder that both branches below replace, so it never reaches
                // string.Format unchanged.
                string fmt = "{0}";
                // The arrow direction depends on which party this is: p1 gets "X->" for an MFJ-out
                // type and the other party gets "<-X", and the reverse for other types. Only MFJ
                // and MFS statuses are annotated; others return the short string as is.
                if (this.Id == this.mCaseData.p1.Id)
                {
                    fmt = (mfjType == MfjType.Out) ? "{0}->" : "<-{0}";
                }
                else
                {
                    fmt = (mfjType == MfjType.Out) ? "<-{0}" : "{0}->";
                }

                // For a short string S and MfjType.Out, p1 gets "S->" and the other party gets
                // "<-S". With any other MfjType the two results swap.
                retval = string.Format(fmt, retval);
            }

            return retval;
        }

        public string AnnotatedFilingStatus
        {
            get
            {
                // Pairs the federal status with the federal MfjType. The state version pairs the
                // state fields instead.
                return this.makeAnnotatedFilingStatus(this.RawFilingStatus, this.MfjType);
            }
        }

        public FilingStatus RawStateFilingStatus
        {
            get
            {
                // The raw stored state status. Unlike the string forms, it is returned even when
                // SplitFilingStatus is off.
                return this.Settings.StateFilingStatus;
            }

            set
            {
                this.Settings.StateFilingStatus = value;
            }
        }

        public string StateFilingStatus
        {
            get
            {
                // Without a split filing status the state status follows federal, so a fixed label
                // is shown in place of the stored state value.
                if (!this.SplitFilingStatus)
                {
                    return "Use Fed";
                }

                return StringEnumerator<FilingStatus>.ToShortString(this.Settings.StateFilingStatus);
            }

            set
            {
                // Stores the parsed status even while SplitFilingStatus is off. The getter keeps
                // showing "Use Fed" until the status is split.
                this.Settings.StateFilingStatus = StringEnumerator<FilingStatus>.Parse(value);
            }
        }

        public string AnnotatedStateFilingStatus
        {
            get
            {
                // As in StateFilingStatus, the state value is ignored unless the status is split.
                if (!this.SplitFilingStatus)
                {
                    return "Use Fed";
                }

                // Uses StateMfjType, so the state arrow can point the other way from the federal
                // one.
                return this.makeAnnotatedFilingStatus(this.RawStateFilingStatus, this.StateMfjType);
            }
        }

        public FilingStatus RawEffectiveStateFilingStatus
        {
            get
            {
                // Read-only. The effective status is worked out by the settings object, not stored
                // through this composite.
                return this.Settings.EffectiveStateFilingStatus;
            }
        }

        public string EffectiveStateFilingStatus
        {
            get
            {
                // Shows the effective state status in short form and ignores SplitFilingStatus,
                // unlike StateFilingStatus.
                return StringEnumerator<FilingStatus>.ToShortString(this.Settings.EffectiveStateFilingStatus);
            }
        }

        //----------------------------------------------------------------
        // Other properties
        //----------------------------------------------------------------
        [PropertyMetaAttrib(ShortDescription = "First name of party.", Calculate = true)]
        public string Name
        {
            get
            {
                return this.mPartner.Name;
            }

            set
            {
                this.mPartner.Name = value;
            }
        }

        [PropertyMetaAttrib(ShortDescription = "Last name of party.", Calculate = true)]
        public string Surname
        {
            get
            {
                return this.mPartner.Surname;
            }

            set
            {
                this.mPartner.Surname = value;
            }
        }

        [PropertyMetaAttrib(ShortDescription = "First name of party.", Calculate = true)]
        public string NameOrRole
        {
            get
            {
                // The case decides whether a name or a role label comes back for this partner.
                return this.Case.NameOrRole(this.mPartner);
            }

            set
            {
                // Setting the name-or-role writes only the first name; the getter may still show a
                // role from the case.
                this.mPartner.Name = value;
            }
        }

        public CaseRole Role
        {
            get
            {
                // Role is kept by the case per partner, not on the Partner model, so both get and
                // set go through the case.
                return this.Case.GetRole(this.mPartner);
            }

            set
            {
                this.Case.SetRole(this.mPartner, value);
            }
        }

        [DmFormat(Format = "0.##")]
        public decimal CustodialTime
        {
            // Read-only. The fraction comes from a settings method, and this composite has no
            // setter for it.
            get
            {
                // Custodial time is a fraction in settings and is shown as a percentage. For
                // example, 0.35 is shown as 35.
                return 100.0m * this.Settings.GetCustodialTime();
            }
        }

        [DmFormat(Format = "0.##")]
        public decimal TimeWithNcKids
        {
            // For example, a stored 0.33333 reads back as 33.33.
            get
            {
                // Stored as a fraction and shown as a percentage rounded to two places.
                return Math.Round(100.0m * this.Settings.TimeWithNcKids, 2);
            }

            set
            {
                // Input is a percentage clamped to 0–49.99 and stored as a fraction. For example,
                // 30 is stored as 0.30, and 75 is clamped to 49.99 and stored as 0.4999. The value
                // stays under half the time.
                decimal tmp = Math.Max(0.0m, Math.Min(value, 49.99m));
                this.Settings.TimeWithNcKids = tmp / 100.0m;

                // Marks each noncustodial child's time as user-entered so that the typed value is
                // kept for those children.
                foreach (Child c in this.NoncustodialSupportChildren)
                {
                    // Each noncustodial child must have an entry in the case's ChildSettings map,
                    // because a missing key throws before any mode is set.
                    ChildSettings cs = this.Case.ChildSettings[c] as ChildSettings;
                    cs.TimeWithNcpMode = TimeWithNcpMode.User;
                }
            }
        }

        public decimal MandatoryUnionDues
        {
            get
            {
                // Same stored field as RequiredUnionDues further down. It is also half of
                // PostTaxDeductions, whose setter zeros it.
                return this.display(this.mPartner.RequiredUnionDues);
            }

            set
            {
                this.mPartner.RequiredUnionDues = this.normalize(value);
            }
        }

        public decimal ChildSupportOutPaid
        {
            get
            {
                // Always counted in NondeductibleSupportOutPaid, whatever the deductibility
                // settings.
                return this.display(this.mPartner.ChildSupportOutPaid);
            }

            set
            {
                this.mPartner.ChildSupportOutPaid = this.normalize(value);
            }
        }

        public decimal MaritalSupportOutPaid
        {
            get
            {
                // A different stored field from MaritalSupportPaid. DeductibleSupportOutPaid
                // counts this one.
                return this.display(this.mPartner.MaritalSupportOutPaid);
            }

            set
            {
                this.mPartner.MaritalSupportOutPaid = this.normalize(value);
            }
        }

        public decimal MaritalSupportOutReceived
        {
            get
            {
                // A different stored field from MaritalSupportReceived, which shares its storage
                // with AlimonyReceived.
                return this.display(this.mPartner.MaritalSupportOutReceived);
            }

            set
            {
                this.mPartner.MaritalSupportOutReceived = this.normalize(value);
            }
        }

        public decimal DeductibleSupportOutPaid
        {
            get
            {
                // Read-only and built from getters that have already been display-converted, so it
                // is not converted again. For example, marital 1,000 and domestic-partner 500
                // marked Deductible give 1,500.
                decimal retval = this.MaritalSupportOutPaid;
                // Marital support paid always counts as deductible. Domestic-partner support is
                // added only when it is marked deductible.
                if (this.DpSupportPaidIsDeductible == DeductibilityMode.Deductible)
                {
                    retval += this.RDPSupportOutPaid;
                }

                return retval;
            }
        }

        public decimal NondeductibleSupportOutPaid
        {
            get
            {
                // For example, child support 800, nondeductible spousal 200 and domestic-partner
                // 500 marked Nondeductible give 1,500. Under any mode other than these two,
                // domestic-partner support appears in neither total.
                decimal retval = this.ChildSupportOutPaid + this.NondeductibleSpousalSupportPaid;
                // Child support and nondeductible spousal support always count here.
                // Domestic-partner support is added only when it is marked nondeductible, so it
                // never lands in both totals.
                if (this.DpSupportPaidIsDeductible == DeductibilityMode.Nondeductible)
                {
                    retval += this.RDPSupportOutPaid;
                }

                return retval;
            }
        }

        public decimal RDPSupportOutPaid
        {
            get
            {
                // Counted in exactly one of the deductible or nondeductible totals, chosen by
                // DpSupportPaidIsDeductible.
                return this.display(this.mPartner.RDPSupportOutPaid);
            }

            set
            {
                this.mPartner.RDPSupportOutPaid = this.normalize(value);
            }
        }

        public decimal RDPSupportOutReceived
        {
            get
            {
                // Kept separate from RDPSupportReceived; the two names read different stored
                // fields.
                return this.display(this.mPartner.RDPSupportOutReceived);
            }

            set
            {
                this.mPartner.RDPSupportOutReceived = this.normalize(value);
            }
        }

        public DateTime RawDateOfBirth
        {
            get
            {
                // The unformatted DateTime, with no string conversion in either direction.
                return this.mPartner.DateOfBirth;
            }

            set
            {
                this.mPartner.DateOfBirth = value;
            }
        }

        public string IsoDateOfBirth
        {
            get
            {
                // Round-trips through toIso and fromIso, so the string carries a local offset.
                return this.toIso(this.mPartner.DateOfBirth);
            }

            set
            {
                this.mPartner.DateOfBirth = fromIso(value);
            }
        }

        public string DateOfBirth
        {
            get
            {
                // The fixed M/d/yyyy format is used for display. Parsing in the setter follows the
                // current culture.
                return this.mPartner.DateOfBirth.ToString("M/d/yyyy");
            }

            set
            {
                // DateTime.Parse throws FormatException on text it cannot read, and then the
                // stored date stays as it was.
                this.mPartner.DateOfBirth = DateTime.Parse(value);
            }
        }

        public decimal SuperHardshipDeduction
        {
            get
            {
                // The three parts are summed after each one is display-converted. For example, 100
                // + 50 + 25 gives 175.
                return this.HardshipDeduction + this.ExtraordinaryHealthExpenses + this.UninsuredCatastrophicLosses;
            }

            set
            {
                // The two extra parts are zeroed so the summed getter equals the value set; the
                // hardship setter also turns off automatic calculation.
                this.ExtraordinaryHealthExpenses = 0;
                this.UninsuredCatastrophicLosses = 0;
                // Set last, so that when the setter finishes, automatic hardship calculation is
                // off and the two extra parts are 0.
                this.HardshipDeduction = value;
            }
        }

        public decimal HardshipDeduction
        {
            get
            {
                // Holds the typed or calculated hardship amount. Which one depends on
                // CalculateHardshipDeduction.
                return this.display(this.mPartner.HardshipDeduction);
            }

            set
            {
                // A typed hardship amount switches off the calculated hardship deduction so the
                // value is not replaced.
                this.Settings.CalculateHardshipDeduction = false;
                this.mPartner.HardshipDeduction = this.normalize(value);
            }
        }

        public decimal SsDiscretionaryGdlDeduction
        {
            get
            {
                // One of the four parts of SuperOtherGuidelineDeductions, and set to 0 by that
                // setter.
                return this.display(this.mPartner.SsDiscretionaryGdlDeduction);
            }

            set
            {
                this.mPartner.SsDiscretionaryGdlDeduction = this.normalize(value);
            }
        }

        public decimal OtherGdlDeductions
        {
            get
            {
                // The field that SuperOtherGuidelineDeductions collapses its total into.
                return this.display(this.mPartner.OtherGdlDeductions);
            }

            set
            {
                this.mPartner.OtherGdlDeductions = this.normalize(value);
            }
        }

        public decimal ChildSupportOutReceived
        {
            get
            {
                // Not part of any summed property in this class.
                return this.display(this.mPartner.ChildSupportOutReceived);
            }

            set
            {
                this.mPartner.ChildSupportOutReceived = this.normalize(value);
            }
        }

        public decimal ChildSupportInOwed
        {
            get
            {
                return this.display(this.mPartner.ChildSupportInOwed);
            }

            set
            {
                this.mPartner.ChildSupportInOwed = this.normalize(value);
            }
        }

        public decimal ImputedIncomeForCs
        {
            get
            {
                // Also summed in SuperNontaxableIncome, whose setter sets it to 0.
                return this.display(this.mPartner.ImputedIncomeForCs);
            }

            set
            {
                this.mPartner.ImputedIncomeForCs = this.normalize(value);
            }
        }

        public string Attorney
        {
            get
            {
                // A plain text pass-through with no conversion.
                return this.mPartner.Attorney;
            }

            set
            {
                this.mPartner.Attorney = value;
            }
        }

        public decimal Wages
        {
            // Display-period figure. CoreWages and the period properties below work on the stored
            // annual figure without conversion.
            get
            {
                return this.display(this.CoreWages);
            }
            
            set
            {
                this.CoreWages = this.normalize(value);
            }
        }

        public decimal CoreWages
        {
            get
            {
                // The Wages setter, each period setter, AnnualWages and WageHourlyRate all write
                // through this setter. That means each of them clears MinimumWageOption.
                return this.mPartner.Wages;
            }

            set
            {
                // Entering wages directly drops any minimum wage option so that typed wages are
                // not replaced.
                this.mPartner.MinimumWageOption = MinimumWageOption.None;
                this.mPartner.Wages = value;
            }
        }

        public decimal AnnualWages
        {
            get
            {
                // Reads the stored figure directly, like CoreWages, with no display conversion.
                return this.mPartner.Wages;
            }

            set
            {
                this.CoreWages = value;
            }
        }

        public decimal MonthlyWages
        {
            get
            {
                // Converts from the stored annual figure. For example, 60,000 gives 5,000 monthly,
                // 2,307.69 biweekly (/26) and 2,500 semimonthly (/24).
                return this.mPartner.Wages / 12;
            }

            set
            {
                // For example, 5,000 monthly stores 60,000.
                this.CoreWages = value * 12;
            }
        }

        public decimal WeeklyWages
        {
            get
            {
                // Uses 52 weeks. For example, 52,000 gives 1,000 weekly.
                return this.mPartner.Wages / WeeksPerYear;
            }

            set
            {
                // For example, 1,000 weekly stores 52,000.
                this.CoreWages = value * WeeksPerYear;
            }
        }

        public decimal BiweeklyWages
        {
            get
            {
                // For example, 52,000 gives 2,000 biweekly.
                return this.mPartner.Wages / 26;
            }

            set
            {
                // For example, 2,000 biweekly stores 52,000, the same annual figure as 1,000
                // weekly.
                this.CoreWages = value * 26;
            }
        }

        public decimal SemimonthlyWages
        {
            get
            {
                // For example, 60,000 gives 2,500 semimonthly.
                return this.mPartner.Wages / 24;
            }

            set
            {
                // For example, 2,500 semimonthly stores 60,000.
                this.CoreWages = value * 24;
            }
        }

        public decimal YearToDateWages
        {
            get
            {
                // Prorates annual wages over the inclusive day count. For example, 73,000 over 183
                // days gives 73,000 * 183 / 365 = 36,600.
                return this.mPartner.Wages * (this.YtdDays / 365.0m);
            }

            set
            {
                // Annualizes a year-to-date figure. For example, 36,600 over 183 days gives
                // 73,000. A zero day count makes the divisor zero.
                this.CoreWages = value / (this.YtdDays / 365.0m);
            }
        }

        public MinimumWageOption MinimumWageOption
        {
            get
            {
                // Reading this option has no side effects.
                return this.mPartner.MinimumWageOption;
            }

            set
            {
                // Because any later wage assignment resets this to None, set the option after the
                // wages when both are being entered.
                this.mPartner.MinimumWageOption = value;
            }
        }

        public DateTime WageRawStartOfYear
        {
            get
            {
                // The first day of the span that YtdDays counts. The end of the span is
                // WageRawYearToDate.
                return this.mPartner.WageStartOfYear;
            }

            set
            {
                this.mPartner.WageStartOfYear = value;
            }
        }

        public string WageIsoStartOfYear
        {
            get
            {
                // ISO form through toIso and fromIso, with a local offset.
                return this.toIso(this.mPartner.WageStartOfYear);
            }

            set
            {
                this.mPartner.WageStartOfYear = fromIso(value);
            }
        }

        public string WageStartOfYear
        {
            get
            {
                // The fixed M/d/yyyy display format. The setter parses by the current culture.
                return this.mPartner.WageStartOfYear.ToString("M/d/yyyy");
            }

            set
            {
                this.mPartner.WageStartOfYear = DateTime.Parse(value);
            }
        }

        public DateTime WageRawYearToDate
        {
            get
            {
                // The last day of the year-to-date span, counted inclusively by YtdDays.
                return this.mPartner.WageYearToDate;
            }

            set
            {
                this.mPartner.WageYearToDate = value;
            }
        }

        public string WageIsoYearToDate
        {
            get
            {
                // ISO form through toIso and fromIso, with a local offset.
                return this.toIso(this.mPartner.WageYearToDate);
            }

            set
            {
                this.mPartner.WageYearToDate = fromIso(value);
            }
        }

        public string WageYearToDate
        {
            get
            {
                // Same display format as WageStartOfYear.
                return this.mPartner.WageYearToDate.ToString("M/d/yyyy");
            }

            set
            {
                this.mPartner.WageYearToDate = DateTime.Parse(value);
            }
        }

        public int YtdDays
        {
            get
            {
                // Both ends are inclusive, so the same start and end date gives 1.
                return (this.WageRawYearToDate - this.WageRawStartOfYear).Days + 1;
            }
        }

        [DmFormat(Format = "#,0.0")]
        public double MinimumWageHrsPerWeek
        {
            get 
            { 
                // Kept as a double, so the wage formulas cast the product to decimal before
                // multiplying.
                return this.mPartner.MinimumWageHrsPerWeek; 
            }

            set
            {
                // This order matters. WageHourlyRate is read while the old hours are still stored,
                // so the hourly rate is kept and wages are rescaled to the new hours. For example,
                // 52,000 at 40 hours gives a rate of 25; setting 20 hours then gives 25 * 20 * 52
                // = 26,000. Swapping the two lines would keep the wages and change the rate
                // instead.
                this.mPartner.Wages = this.WageHourlyRate * (decimal)(value * PartnerComposite.WeeksPerYear);
                // Stored after wages are rescaled. This setter writes the Partner directly, so
                // MinimumWageOption is left as it is, unlike the CoreWages setter.
                this.mPartner.MinimumWageHrsPerWeek = value;
            }
        }

        [DmFormat(Format = "#,0.00")]
        public decimal WageHourlyRate
        {
            get
            {
                // Derives the rate from annual wages; with no hours the rate is 0. For example,
                // 52,000 / (40 * 52) = 25.00.
                return this.MinimumWageHrsPerWeek == 0 ? 0 : this.CoreWages / (decimal)(this.MinimumWageHrsPerWeek * WeeksPerYear);
            }

            set
            {
                // Keeps the hours and rescales annual wages. Going through CoreWages also resets
                // MinimumWageOption to None.
                this.CoreWages = (value * (decimal)(this.MinimumWageHrsPerWeek * WeeksPerYear));
            }
        }

        [DmFormat(Format = "#,0.00")]
        public double EffectiveMinimumWage
        {
            get 
            { 
                // The effective minimum wage comes from the option and the case, not from the
                // stored wages.
                return (double)MinWageCalculator.Get(this.mPartner.MinimumWageOption, this.mCaseData.SupportCase); 
            }
        }

        //---------------------------
        // Custom Partner properties
        //---------------------------
        public decimal TanfReceived
        {
            get
            {
                // Converted with display() and normalize() like the other money figures, and not
                // summed anywhere in this class.
                return this.display(this.mPartner.TanfReceived);
            }

            set
            {
                this.mPartner.TanfReceived = this.normalize(value);
            }
        }

        public bool Blind
        {
            get
            {
                // A plain flag on this partner, unrelated to NewSpouseBlind.
                return this.mPartner.Blind;
            }

            set
            {
                this.mPartner.Blind = value;
            }
        }

        public bool NewSpouseBlind
        {
            get
            {
                // Reads and writes the new partner's flag, found through NewRelationship on each
                // access.
                return this.NewPartner.Blind;
            }

            set
            {
                this.NewPartner.Blind = value;
            }
        }

        public DateTime NewSpouseRawDateOfBirth
        {
            get
            {
                // Changes the new partner's model directly, with no composite in between.
                return this.NewPartner.DateOfBirth;
            }

            set
            {
                this.NewPartner.DateOfBirth = value;
            }
        }

        protected string toIso(DateTime d)
        {
            // Local mode writes the machine's offset into the string, and fromIso reads it back to
            // local time.
            return System.Xml.XmlConvert.ToString(d, System.Xml.XmlDateTimeSerializationMode.Local);
        }

        protected DateTime fromIso(string s)
        {
            // XmlConvert throws FormatException on text that is not a valid XML date, so the
            // stored date is then left as it was.
            return System.Xml.XmlConvert.ToDateTime(s, System.Xml.XmlDateTimeSerializationMode.Local);
        }

        public string NewSpouseIsoDateOfBirth
        {
            get
            {
                // ISO form of the new partner's birth date, using the same local offset handling
                // as this partner's.
                return toIso(this.NewPartner.DateOfBirth);
            }

            set
            {
                this.NewPartner.DateOfBirth = fromIso(value);
            }
        }

        public string NewSpouseDateOfBirth
        {
            get
            {
                return this.NewPartner.DateOfBirth.ToString("M/d/yyyy");
            }

            set
            {
                // Parsed by the current culture, like this partner's DateOfBirth setter.
                this.NewPartner.DateOfBirth = DateTime.Parse(value);
            }
        }

        public int NumberOfChildren
        {
            get
            {
                // Read-only, from the settings' count. CustodialChildrenCount instead counts the
                // list the case returns.
                return this.Settings.CustodialChildrenCount;
            }
        }

        public decimal TaxableInterest
        {
            get
            {
                return this.display(this.mPartner.TaxableInterest);
            }

            set
            {
                // Summed in SuperOtherTaxableIncome and set to 0 by its setter.
                this.mPartner.TaxableInterest = this.normalize(value);
            }
        }

        public decimal TaxExemptInterest
        {
            get
            {
                return this.display(this.mPartner.TaxExemptInterest);
            }

            set
            {
                // Summed in SuperNontaxableIncome and set to 0 by its setter.
                this.mPartner.TaxExemptInterest = this.normalize(value);
            }
        }

        public decimal NonqualifiedDividends
        {
            get
            {
                return this.display(this.mPartner.NonqualifiedDividends);
            }

            set
            {
                decimal value2 = this.normalize(value);
                // Qualified and nonqualified are kept as the two halves of ordinary dividends. For
                // example, ordinary 1,000 and nonqualified set to 300 gives qualified 700. When
                // the new value reaches or exceeds ordinary, the other half becomes 0. The
                // comparison uses the display value, while the subtraction uses stored figures.
                if (value < this.OrdinaryDividends)
                {
                    // For example, ordinary 1,000 and a new nonqualified value of 300 store
                    // qualified 700.
                    this.mPartner.QualifiedDividends = this.mPartner.OrdinaryDividends - value2;
                }
                else
                {
                    this.mPartner.QualifiedDividends = 0.0m;
                }

                this.mPartner.NonqualifiedDividends = value2;
            }
        }

        public decimal QualifiedDividends
        {
            get
            {
                return this.display(this.mPartner.QualifiedDividends);
            }

            set
            {
                decimal value2 = this.normalize(value);
                // This mirrors the NonqualifiedDividends setter. For example, ordinary 1,000 and
                // qualified set to 400 gives nonqualified 600.
                if (value < this.OrdinaryDividends)
                {
                    // Qualified dividends are written last, after the nonqualified half has been
                    // recomputed.
                    this.mPartner.NonqualifiedDividends = this.mPartner.OrdinaryDividends - value2;
                }
                else
                {
                    this.mPartner.NonqualifiedDividends = 0.0m;
                }

                this.mPartner.QualifiedDividends = value2;
            }
        }

        public decimal OrdinaryDividends
        {
            get
            {
                // Computed by the Partner from its dividend fields, as the setter below assumes.
                return this.display(this.mPartner.OrdinaryDividends);
            }

            set
            {
                // Ordinary dividends are not stored directly. Setting the total keeps qualified
                // and puts the remainder into nonqualified. For example, with qualified 400,
                // setting ordinary 1,000 gives nonqualified 600.
                this.mPartner.NonqualifiedDividends = this.normalize(value) - this.mPartner.QualifiedDividends;
            }
        }

        public decimal TaxableRefunds
        {
            get
            {
                // Not among the fields that SuperOtherTaxableIncome sums or zeros.
                return this.display(this.mPartner.TaxableRefunds);
            }

            set
            {
                this.mPartner.TaxableRefunds = this.normalize(value);
            }
        }

        public decimal AlimonyReceived
        {
            get
            {
                // Shares its stored field with MaritalSupportReceived. Neither name is summed in
                // SuperOtherTaxableIncome.
                return this.display(this.mPartner.AlimonyReceived);
            }

            set
            {
                this.mPartner.AlimonyReceived = this.normalize(value);
            }
        }

        public decimal MaritalSupportReceived
        {
            get
            {
                // Same stored field as AlimonyReceived; both names read and write it.
                return this.display(this.mPartner.AlimonyReceived);
            }

            set
            {
                this.mPartner.AlimonyReceived = this.normalize(value);
            }
        }

        public decimal SelfEmployedIncome
        {
            get
            {
                // Duplicates SelfEmploymentIncome above over the same stored field. It is also one
                // of the three parts of SuperNewSpouseIncome when read on a new-spouse composite.
                return this.display(this.mPartner.SelfEmployedIncome);
            }

            set
            {
                this.mPartner.SelfEmployedIncome = this.normalize(value);
            }
        }

        public decimal OperatingLosses
        {
            get
            {
                // Subtracted, not added, in SuperOtherTaxableIncome, so a positive loss lowers
                // that total.
                return this.display(this.mPartner.OperatingLosses);
            }

            set
            {
                this.mPartner.OperatingLosses = this.normalize(value);
            }
        }

        public decimal ShortTermCapitalGain
        {
            get
            {
                // The field that the TotalShortTermCapitalGain setter writes its figure into.
                return this.display(this.mPartner.ShortTermCapitalGain);
            }

            set
            {
                this.mPartner.ShortTermCapitalGain = this.normalize(value);
            }
        }

        public decimal LongTermCapitalGain
        {
            get
            {
                // The field that the TotalLongTermCapitalGain setter writes its figure into.
                return this.display(this.mPartner.LongTermCapitalGain);
            }

            set
            {
                this.mPartner.LongTermCapitalGain = this.normalize(value);
            }
        }

        public decimal OtherGains
        {
            get
            {
                // Summed and zeroed by SuperOtherTaxableIncome.
                return this.display(this.mPartner.OtherGains);
            }

            set
            {
                this.mPartner.OtherGains = this.normalize(value);
            }
        }

        public decimal IraDistributions
        {
            get
            {
                // Summed and zeroed by SuperOtherTaxableIncome.
                return this.display(this.mPartner.IraDistributions);
            }

            set
            {
                this.mPartner.IraDistributions = this.normalize(value);
            }
        }

        public decimal PensionDistributions
        {
            get
            {
                // Summed and zeroed by SuperOtherTaxableIncome.
                return this.display(this.mPartner.PensionDistributions);
            }

            set
            {
                this.mPartner.PensionDistributions = this.normalize(value);
            }
        }

        public decimal RentalIncome
        {
            get
            {
                // Summed and zeroed by SuperOtherTaxableIncome.
                return this.display(this.mPartner.RentalIncome);
            }

            set
            {
                this.mPartner.RentalIncome = this.normalize(value);
            }
        }

        public decimal RoyaltiesEtcIncome
        {
            get
            {
                // The total of the royalties figures. Its SE-taxable and passive parts are kept at
                // or below it in magnitude by the setters here.
                return this.display(this.mPartner.RoyaltiesEtcIncome);
            }

            set
            {
                // When the SE-taxable and passive parts together are at least as large in
                // magnitude as the new total, both parts are zeroed. This keeps the parts from
                // exceeding the total. For example, with parts 600 + 500 and a new total of 1,000,
                // both parts are cleared. With a new total of 2,000 they are kept.
                if (Math.Abs(this.RoyaltiesEtcIncomeSEtaxable + this.RoyaltiesEtcIncomePassive) >= Math.Abs(value))
                {
                    // Both parts are zeroed through their own setters. Each calls
                    // CheckTotalRoyaltiesEtcIncome with 0, which never exceeds the old total, so
                    // the total is only replaced on the next line.
                    this.RoyaltiesEtcIncomePassive = this.RoyaltiesEtcIncomeSEtaxable = 0.0m;
                }
                
                // Stored after the parts have been checked. For example, parts 600 + 500 and a new
                // total of 1,000 leave parts 0 and a total of 1,000.
                this.mPartner.RoyaltiesEtcIncome = this.normalize(value);
            }
        }

        private void CheckTotalRoyaltiesEtcIncome(decimal amount)
        {
            // Raising a part above the total in magnitude lifts the total to that part's value, so
            // the total never falls below a single part. The amount here is already normalized, so
            // it is written to the Partner unconverted.
            if (Math.Abs(amount) > Math.Abs(this.mPartner.RoyaltiesEtcIncome))
            {
                // Compares magnitudes only, so a part of -1,500 against a total of 1,000 replaces
                // the total with -1,500.
                this.mPartner.RoyaltiesEtcIncome = amount;
            }
        }

        public decimal RoyaltiesEtcIncomeSEtaxable
        {
            get
            {
                return this.display(this.mPartner.RoyaltiesEtcIncomeSEtaxable);
            }

            set
            {
                decimal tmp = this.normalize(value);
                // Checked before storing. For example, with a total of 1,000, setting this part to
                // 1,500 lifts the total to 1,500.
                this.CheckTotalRoyaltiesEtcIncome(tmp);
                this.mPartner.RoyaltiesEtcIncomeSEtaxable = tmp;
            }
        }
        
        public decimal RoyaltiesEtcIncomePassive
        {
            get
            {
                return this.display(this.mPartner.RoyaltiesEtcIncomePassive);
            }

            set
            {
                decimal tmp = this.normalize(value);
                // The same check as for the SE-taxable part. Each part is compared alone, not
                // added to the other.
                this.CheckTotalRoyaltiesEtcIncome(tmp);
                this.mPartner.RoyaltiesEtcIncomePassive = tmp;
            }
        }

        public decimal FarmIncome
        {
            get
            {
                return this.display(this.mPartner.FarmIncome);
            }

            set
            {
                // Summed and zeroed by SuperOtherTaxableIncome.
                this.mPartner.FarmIncome = this.normalize(value);
            }
        }

        public decimal UnemploymentCompensation
        {
            get
            {
                return this.display(this.mPartner.UnemploymentCompensation);
            }

            set
            {
                // Summed and zeroed by SuperOtherTaxableIncome.
                this.mPartner.UnemploymentCompensation = this.normalize(value);
            }
        }

        public decimal SocialSecurityBenefits
        {
            get
            {
                return this.display(this.mPartner.SocialSecurityBenefits);
            }

            set
            {
                // Summed and zeroed by SuperOtherTaxableIncome.
                this.mPartner.SocialSecurityBenefits = this.normalize(value);
            }
        }

        public decimal MiscTaxableIncome
        {
            get
            {
                return this.display(this.mPartner.MiscTaxableIncome);
            }

            set
            {
                // SuperOtherTaxableIncome's setter writes its whole figure into this field.
                // SuperNewSpouseIncome's setter zeros it on the new spouse.
                this.mPartner.MiscTaxableIncome = this.normalize(value);
            }
        }

        public decimal OtherTaxableIncome
        {
            get
            {
                // Read-only here. The Partner supplies it, and it is the first term of
                // SuperOtherTaxableIncome.
                return this.display(this.mPartner.OtherTaxableIncome);
            }
        }

        public decimal SuperOtherTaxableIncome
        {
            get
            {
                // The stored figures are added first and converted once. For example, interest
                // 1,000, rental 2,000 and operating losses 500, with the rest 0, sum to 2,500
                // before conversion.
                return this.display(this.mPartner.OtherTaxableIncome
                    + this.mPartner.TotalShortTermCapitalGain
                    + this.mPartner.TotalLongTermCapitalGain
                    + this.mPartner.OtherGains
                    + this.mPartner.QualifiedDividends
                    + this.mPartner.NonqualifiedDividends
                    + this.mPartner.TaxableInterest
                    + this.mPartner.PensionDistributions
                    + this.mPartner.IraDistributions
                    + this.mPartner.SocialSecurityBenefits
                    + this.mPartner.UnemploymentCompensation
                    - this.mPartner.OperatingLosses
                    + this.mPartner.RentalIncome
                    + this.mPartner.RoyaltiesEtcIncome
                    + this.mPartner.FarmIncome);
            }

            set
            {
                // The whole figure goes into misc taxable income and every other summed field is
                // zeroed, so the getter total equals the value set. CA net operating loss is also
                // cleared, although the getter does not sum it.
                this.mPartner.MiscTaxableIncome = this.normalize(value);

                // Get rid of the normal properties.
                this.TotalLongTermCapitalGain = 0;
                this.TotalShortTermCapitalGain = 0;
                this.mPartner.OtherGains = 0;
                this.mPartner.QualifiedDividends = 0;
                this.mPartner.NonqualifiedDividends = 0;
                this.mPartner.TaxableInterest = 0;
                this.mPartner.PensionDistributions = 0;
                this.mPartner.IraDistributions = 0;
                this.mPartner.SocialSecurityBenefits = 0;
                this.mPartner.UnemploymentCompensation = 0;
                this.mPartner.OperatingLosses = 0;
                this.mPartner.CaNetOperatingLoss = 0;
                this.mPartner.RentalIncome = 0;
                this.mPartner.RoyaltiesEtcIncome = 0;
                this.mPartner.FarmIncome = 0;

                // Add new property
                this.mPartner.OtherTaxableIncomeManager.resetProperties(this.mPartner.Id);
            }
        }

        public CustomPropertyManager<decimal> OtherTaxableIncomeManager
        {
            get
            {
                // The setter discards assigned values, so the manager always comes from the
                // Partner.
                return this.mPartner.OtherTaxableIncomeManager;
            }

            set
            {
            }
        }

        public decimal UnrecapturedSec1250Gain
        {
            get
            {
                // Not summed anywhere in this class.
                return this.display(this.mPartner.UnrecapturedSec1250Gain);
            }

            set
            {
                this.mPartner.UnrecapturedSec1250Gain = this.normalize(value);
            }
        }

        public decimal SuperNontaxableIncome
        {
            get
            {
                // Summed from stored figures and converted once. MiscNonTaxableIncome is not a
                // term here, and NonTaxableIncome is read-only.
                return this.display(this.mPartner.NonTaxableCombatPay
                    + this.mPartner.NonTaxableIncome
                    + this.mPartner.TaxExemptInterest
                    + this.mPartner.ImputedIncomeForCs);
            }

            set
            {
                // The value goes into misc nontaxable income and the named parts are zeroed before
                // the manager resets its custom entries.
                this.mPartner.MiscNonTaxableIncome = this.normalize(value);

                // Get rid of the normal properties.
                this.mPartner.NonTaxableCombatPay = 0;
                this.mPartner.TaxExemptInterest = 0;
                // NonTaxableIncome is not assigned by this setter. After it runs, the getter reads
                // display(NonTaxableIncome) alone.
                this.mPartner.ImputedIncomeForCs = 0;

                // Add new property.
                this.mPartner.NonTaxableIncomeManager.resetProperties(this.mPartner.Id);
            }
        }

        public decimal NonTaxableCombatPay
        {
            get
            {
                // One of the four terms of SuperNontaxableIncome, and zeroed by its setter.
                return this.display(this.mPartner.NonTaxableCombatPay);
            }

            set
            {
                this.mPartner.NonTaxableCombatPay = this.normalize(value);
            }
        }

        public decimal MiscNonTaxableIncome
        {
            get
            {
                // The field that the SuperNontaxableIncome setter writes its figure into.
                return this.display(this.mPartner.MiscNonTaxableIncome);
            }

            set
            {
                this.mPartner.MiscNonTaxableIncome = this.normalize(value);
            }
        }

        public decimal NonTaxableIncome
        {
            get
            {
                // Returned without display conversion, unlike the other income figures.
                return this.mPartner.NonTaxableIncome;
            }
        }

        public CustomPropertyManager<decimal> NonTaxableIncomeManager
        {
            get
            {
                // The setter discards assigned values, so the manager always comes from the
                // Partner.
                return this.mPartner.NonTaxableIncomeManager;
            }

            set
            {
            }
        }
        
        public decimal TotalAdjustments
        {
            get
            {
                // Computed by the Partner. The setter's clearATI call and OtherAdjustmentsToIncome
                // decide what it reports after an entry.
                return this.display(this.mPartner.TotalAdjustments);
            }

            set
            {
                // All adjustments are cleared first, then the total is placed in other
                // adjustments, so TotalAdjustments reports the value set.
                this.mPartner.clearATI();
                // Normalized only after clearATI, so the cleared state is never mixed with the new
                // figure.
                this.mPartner.OtherAdjustmentsToIncome = this.normalize(value);
            }
        }

        public decimal DomesticProductionDed
        {
            get
            {
                // An adjustment pass-through with no links to the summed properties here.
                return this.display(this.mPartner.DomesticProductionDed);
            }

            set
            {
                this.mPartner.DomesticProductionDed = this.normalize(value);
            }
        }

        public decimal EducatorExpenses
        {
            get
            {
                return this.display(this.mPartner.EducatorExpenses);
            }

            set
            {
                this.mPartner.EducatorExpenses = this.normalize(value);
            }
        }

        public decimal BusinessExpenses
        {
            get
            {
                return this.display(this.mPartner.BusinessExpenses);
            }

            set
            {
                this.mPartner.BusinessExpenses = this.normalize(value);
            }
        }

        public decimal IraDeduction
        {
            get
            {
                return this.display(this.mPartner.IraDeduction);
            }

            set
            {
                // An adjustment pass-through with no links to the summed properties here.
                this.mPartner.IraDeduction = this.normalize(value);
            }
        }

        public decimal StudentLoanInterest
        {
            get
            {
                return this.display(this.mPartner.StudentLoanInterest);
            }

            set
            {
                this.mPartner.StudentLoanInterest = this.normalize(value);
            }
        }

        public decimal TuitionAndFees
        {
            get
            {
                return this.display(this.mPartner.TuitionAndFees);
            }

            set
            {
                this.mPartner.TuitionAndFees = this.normalize(value);
            }
        }

        public decimal HealthSavingsAccountDeduction
        {
            get
            {
                return this.display(this.mPartner.HealthSavingsAccountDeduction);
            }

            set
            {
                this.mPartner.HealthSavingsAccountDeduction = this.normalize(value);
            }
        }

        public decimal MovingExpenses
        {
            get
            {
                return this.display(this.mPartner.MovingExpenses);
            }

            set
            {
                this.mPartner.MovingExpenses = this.normalize(value);
            }
        }

        public decimal SuperHealthInsurance
        {
            get
            {
                // Summed from the three stored figures and converted once.
                return this.display(this.mPartner.SelfEmployedHealthInsuranceDeduction
                    + this.mPartner.HealthInsurancePreTaxWageDed
                    + this.mPartner.HealthInsuranceWageDed);
            }

            set
            {
                // The total goes into the self-employed deduction and the wage-based parts are
                // zeroed, so the sum equals the value set.
                this.mPartner.SelfEmployedHealthInsuranceDeduction = this.normalize(value);

                // Get rid of the normal properties.
                this.mPartner.HealthInsurancePreTaxWageDed = 0;
                // With both wage-based parts at 0, PreTaxDeductions also loses its health
                // insurance share.
                this.mPartner.HealthInsuranceWageDed = 0;
            }
        }
       
        public decimal SelfEmployedHealthInsuranceDeduction
        {
            get
            {
                // The field that the SuperHealthInsurance setter writes its figure into.
                return this.display(this.mPartner.SelfEmployedHealthInsuranceDeduction);
            }

            set
            {
                this.mPartner.SelfEmployedHealthInsuranceDeduction = this.normalize(value);
            }
        }

        public decimal SelfEmployedSep
        {
            get
            {
                return this.display(this.mPartner.SelfEmployedSep);
            }

            set
            {
                this.mPartner.SelfEmployedSep = this.normalize(value);
            }
        }

        public decimal EarlyWithdrawalPenalty
        {
            get
            {
                return this.display(this.mPartner.EarlyWithdrawalPenalty);
            }

            set
            {
                this.mPartner.EarlyWithdrawalPenalty = this.normalize(value);
            }
        }

        public decimal AlimonyPaid
        {
            get
            {
                // Unlike the received pair, AlimonyPaid and MaritalSupportPaid use two separate
                // stored fields.
                return this.display(this.mPartner.AlimonyPaid);
            }

            set
            {
                this.mPartner.AlimonyPaid = this.normalize(value);
            }
        }

        public decimal MaritalSupportPaid
        {
            get
            {
                // Distinct from MaritalSupportOutPaid, which DeductibleSupportOutPaid reads.
                return this.display(this.mPartner.MaritalSupportPaid);
            }

            set
            {
                this.mPartner.MaritalSupportPaid = this.normalize(value);
            }
        }

        public decimal HardshipDependentChildrenCount
        {
            get
            {
                // A count stored as decimal. It has no display conversion and is not linked to
                // HardshipChildrenFactor here.
                return this.mPartner.HardshipDependentChildrenCount;
            }

            set
            {
                this.mPartner.HardshipDependentChildrenCount = value;
            }
        }

        public decimal RDPSupportReceived
        {
            get
            {
                // Kept separate from RDPSupportOutReceived.
                return this.display(this.mPartner.RDPSupportReceived);
            }

            set
            {
                this.mPartner.RDPSupportReceived = this.normalize(value);
            }
        }

        public decimal RDPSupportPaid
        {
            get
            {
                // Kept separate from RDPSupportOutPaid, which the deductible and nondeductible
                // totals read.
                return this.display(this.mPartner.RDPSupportPaid);
            }

            set
            {
                this.mPartner.RDPSupportPaid = this.normalize(value);
            }
        }

        public decimal HealthInsuranceWageDed
        {
            get
            {
                // Part of SuperHealthInsurance and zeroed by its setter.
                return this.display(this.mPartner.HealthInsuranceWageDed);
            }

            set
            {
                this.mPartner.HealthInsuranceWageDed = this.normalize(value);
            }
        }

        public decimal HealthInsurancePreTaxWageDed
        {
            get
            {
                // Counted in both SuperHealthInsurance and PreTaxDeductions, and either setter
                // zeros it.
                return this.display(this.mPartner.HealthInsurancePreTaxWageDed);
            }

            set
            {
                this.mPartner.HealthInsurancePreTaxWageDed = this.normalize(value);
            }
        }

        public decimal RequiredUnionDues
        {
            get
            {
                // Same stored field as MandatoryUnionDues. PostTaxDeductions sums it and its
                // setter zeros it.
                return this.display(this.mPartner.RequiredUnionDues);
            }

            set
            {
                this.mPartner.RequiredUnionDues = this.normalize(value);
            }
        }

        public decimal SuperMandatoryRetirementContributions
        {
            get
            {
                // For example, nonqualified 300 and mandatory 700 read as 1,000.
                return this.display(this.mPartner.NonQualMandatoryRetirementContributions
                    + this.mPartner.MandatoryRetirementContributions);
            }

            set
            {
                // The nonqualified part is zeroed so the summed getter equals the value set.
                this.mPartner.NonQualMandatoryRetirementContributions = 0;
                // Only the nonqualified part is cleared. Union dues, which PostTaxDeductions also
                // sums, stay as they are.
                this.mPartner.MandatoryRetirementContributions = this.normalize(value);
            }
        }

        public decimal NonQualMandatoryRetirementContributions
        {
            get
            {
                // Zeroed by the SuperMandatoryRetirementContributions setter.
                return this.display(this.mPartner.NonQualMandatoryRetirementContributions);
            }

            set
            {
                this.mPartner.NonQualMandatoryRetirementContributions = this.normalize(value);
            }
        }

        public decimal MandatoryRetirementContributions
        {
            get
            {
                // Also summed by PostTaxDeductions, and that setter writes its figure here.
                return this.display(this.mPartner.MandatoryRetirementContributions);
            }

            set
            {
                this.mPartner.MandatoryRetirementContributions = this.normalize(value);
            }
        }

        public decimal SuperOtherGuidelineDeductions
        {
            get
            {
                // NondeductibleSpousalSupportPaid is summed here and also counted by
                // NondeductibleSupportOutPaid, so it feeds both figures.
                return this.display(this.mPartner.JobRelatedExpenses
                    + this.mPartner.OtherGdlDeductions
                    + this.mPartner.SsDiscretionaryGdlDeduction 
                    + this.mPartner.NondeductibleSpousalSupportPaid);
            }

            set
            {
                // The total goes into other guideline deductions and the remaining summed fields
                // are zeroed.
                this.mPartner.SsDiscretionaryGdlDeduction = 0;
                this.mPartner.JobRelatedExpenses = 0;
                this.mPartner.OtherGdlDeductions = this.normalize(value);
                // Clearing it here also lowers NondeductibleSupportOutPaid.
                this.mPartner.NondeductibleSpousalSupportPaid = 0;
            }
        }

        public decimal JobRelatedExpenses
        {
            get
            {
                // Zeroed by the SuperOtherGuidelineDeductions setter. NewSpouseJobRelatedExpenses
                // reads this property on the new spouse's composite.
                return this.display(this.mPartner.JobRelatedExpenses);
            }

            set
            {
                this.mPartner.JobRelatedExpenses = this.normalize(value);
            }
        }

        public decimal ExtraordinaryHealthExpenses
        {
            get
            {
                // Zeroed through this setter by SuperHardshipDeduction, so normalize() runs on the
                // 0.
                return this.display(this.mPartner.ExtraordinaryHealthExpenses);
            }

            set
            {
                this.mPartner.ExtraordinaryHealthExpenses = this.normalize(value);
            }
        }

        public decimal UninsuredCatastrophicLosses
        {
            get
            {
                // Zeroed through this setter by SuperHardshipDeduction, like
                // ExtraordinaryHealthExpenses.
                return this.display(this.mPartner.UninsuredCatastrophicLosses);
            }

            set
            {
                this.mPartner.UninsuredCatastrophicLosses = this.normalize(value);
            }
        }

        public decimal OtherAdjustmentsToIncome
        {
            get
            {
                // The field that the TotalAdjustments setter fills after clearATI.
                return this.display(this.mPartner.OtherAdjustmentsToIncome);
            }

            set
            {
                this.mPartner.OtherAdjustmentsToIncome = this.normalize(value);
            }
        }

        public decimal SuperItemizedDeductions
        {
            get
            {
                // For example, medical 500, property tax 1,500 and interest 2,000, with the rest
                // 0, read as 4,000.
                return this.display(this.mPartner.MedicalExpenses
                    + this.mPartner.PropertyTax
                    + this.mPartner.DeductibleInterestExpense
                    + this.mPartner.CharitableContributions
                    + this.mPartner.MiscellaneuosItemizedDeductions);
            }

            set
            {
                // The total goes into deductible interest and the other itemized parts are zeroed.
                this.mPartner.MedicalExpenses = 0;
                this.mPartner.PropertyTax = 0;
                // Every other itemized part is set to 0, so the getter then reads this figure
                // alone.
                this.mPartner.DeductibleInterestExpense = this.normalize(value);
                this.mPartner.CharitableContributions = 0;
                this.mPartner.MiscellaneuosItemizedDeductions = 0;
            }
        }

        public decimal MedicalExpenses
        {
            get
            {
                // Summed and zeroed by SuperItemizedDeductions.
                return this.display(this.mPartner.MedicalExpenses);
            }

            set
            {
                this.mPartner.MedicalExpenses = this.normalize(value);
            }
        }

        public decimal PropertyTax
        {
            get
            {
                return this.display(this.mPartner.PropertyTax);
            }

            set
            {
                this.mPartner.PropertyTax = this.normalize(value);
            }
        }

        public decimal DeductibleInterestExpense
        {
            get
            {
                return this.display(this.mPartner.DeductibleInterestExpense);
            }

            set
            {
                this.mPartner.DeductibleInterestExpense = this.normalize(value);
            }
        }

        public decimal CharitableContributions
        {
            get
            {
                return this.display(this.mPartner.CharitableContributions);
            }

            set
            {
                this.mPartner.CharitableContributions = this.normalize(value);
            }
        }

        public decimal MiscellaneuosItemizedDeductions
        {
            get
            {
                // The stored field name is used as it stands and matched exactly by
                // SuperItemizedDeductions.
                return this.display(this.mPartner.MiscellaneuosItemizedDeductions);
            }

            set
            {
                this.mPartner.MiscellaneuosItemizedDeductions = this.normalize(value);
            }
        }

        public decimal ChildCarePaid
        {
            get
            {
                // A different stored field from ChildCarePaidIn, which ChildCareAddons reads.
                return this.display(this.mPartner.ChildCarePaid);
            }

            set
            {
                this.mPartner.ChildCarePaid = this.normalize(value);
            }
        }

        public decimal HardshipChildCarePaid
        {
            get
            {
                // Separate from ChildCarePaid and not summed anywhere in this class.
                return this.display(this.mPartner.HardshipChildCarePaid);
            }

            set
            {
                this.mPartner.HardshipChildCarePaid = this.normalize(value);
            }
        }

        public decimal CaAmtIncomeExclusion
        {
            get
            {
                // A state-specific pass-through with no links to the summed properties here.
                return this.display(this.mPartner.CaAmtIncomeExclusion);
            }

            set
            {
                this.mPartner.CaAmtIncomeExclusion = this.normalize(value);
            }
        }

        public decimal CaAdjustmentToAgi
        {
            get
            {
                return this.display(this.mPartner.CaAdjustmentToAgi);
            }

            set
            {
                this.mPartner.CaAdjustmentToAgi = this.normalize(value);
            }
        }

        public decimal CaAdjustmentToItemizedDeductions
        {
            get
            {
                return this.display(this.mPartner.CaAdjustmentToItemizedDeductions);
            }

            set
            {
                this.mPartner.CaAdjustmentToItemizedDeductions = this.normalize(value);
            }
        }

        public decimal CaStateSalesTaxPaid
        {
            get
            {
                return this.display(this.mPartner.CaStateSalesTaxPaid);
            }

            set
            {
                this.mPartner.CaStateSalesTaxPaid = this.normalize(value);
            }
        }

        public decimal CaNetOperatingLoss
        {
            get
            {
                return this.display(this.mPartner.CaNetOperatingLoss);
            }

            set
            {
                // Also set to 0 by the SuperOtherTaxableIncome setter, although that getter does
                // not sum it.
                this.mPartner.CaNetOperatingLoss = this.normalize(value);
            }
        }

        public decimal CaAmtNetOperatingLoss
        {
            get
            {
                return this.display(this.mPartner.CaAmtNetOperatingLoss);
            }

            set
            {
                // Separate from CaNetOperatingLoss and not cleared by any setter here.
                this.mPartner.CaAmtNetOperatingLoss = this.normalize(value);
            }
        }

        public decimal AmtForeignTaxCredit
        {
            get
            {
                return this.display(this.mPartner.AmtForeignTaxCredit);
            }

            set
            {
                // Not part of SuperAmtInfo.
                this.mPartner.AmtForeignTaxCredit = this.normalize(value);
            }
        }

        public decimal NondeductibleSpousalSupportPaid
        {
            get
            {
                return this.display(this.mPartner.NondeductibleSpousalSupportPaid);
            }

            set
            {
                // Counted both in SuperOtherGuidelineDeductions and in
                // NondeductibleSupportOutPaid.
                this.mPartner.NondeductibleSpousalSupportPaid = this.normalize(value);
            }
        }

        public decimal SuperAmtInfo
        {
            get
            {
                // The NOL deduction is the only subtracted term. For example, adjustments of 5,000
                // with an NOL of 1,000 read as 4,000.
                return this.display(this.mPartner.AmtMortgageInterestAjustment
                    + this.mPartner.AmtInvestmentInterestExpense
                    + this.mPartner.AmtPost1986Depreciation
                    + this.mPartner.AmtOtherAdjustments
                    + this.mPartner.AmtExcerciseOfIso
                    + this.mPartner.AmtPassiveActivities
                    + this.mPartner.AmtEstatesAndTrusts
                    + this.mPartner.AmtPrivateActivityBondInterest
                    + this.mPartner.AmtResearchAndExperimentalCosts
                    - this.mPartner.AmtNetOperatingLossDeduction);
            }

            set
            {
                // The total goes into the mortgage interest adjustment and the other AMT parts are
                // zeroed. The NOL deduction is subtracted in the getter, so it must be zero for
                // the sum to match.
                this.mPartner.AmtMortgageInterestAjustment = this.normalize(value);

                // Get rid of the normal properties.
                this.mPartner.AmtInvestmentInterestExpense = 0;
                this.mPartner.AmtPost1986Depreciation = 0;
                this.mPartner.AmtOtherAdjustments = 0;
                this.mPartner.AmtExcerciseOfIso = 0;
                this.mPartner.AmtPassiveActivities = 0;
                this.mPartner.AmtEstatesAndTrusts = 0;
                this.mPartner.AmtPrivateActivityBondInterest = 0;
                this.mPartner.AmtResearchAndExperimentalCosts = 0;
                // Cleared last, so the getter equals the mortgage adjustment alone.
                this.mPartner.AmtNetOperatingLossDeduction = 0;
            }
        }

        public decimal AmtMortgageInterestAjustment
        {
            get
            {
                // The field that the SuperAmtInfo setter writes its figure into. The name is used
                // as it stands.
                return this.display(this.mPartner.AmtMortgageInterestAjustment);
            }

            set
            {
                this.mPartner.AmtMortgageInterestAjustment = this.normalize(value);
            }
        }

        public decimal AmtInvestmentInterestExpense
        {
            get
            {
                return this.display(this.mPartner.AmtInvestmentInterestExpense);
            }

            set
            {
                this.mPartner.AmtInvestmentInterestExpense = this.normalize(value);
            }
        }

        public decimal AmtPost1986Depreciation
        {
            get
            {
                return this.display(this.mPartner.AmtPost1986Depreciation);
            }

            set
            {
                this.mPartner.AmtPost1986Depreciation = this.normalize(value);
            }
        }

        public decimal AmtOtherAdjustments
        {
            get
            {
                return this.display(this.mPartner.AmtOtherAdjustments);
            }

            set
            {
                this.mPartner.AmtOtherAdjustments = this.normalize(value);
            }
        }

        public decimal AmtExcerciseOfIso
        {
            get
            {
                return this.display(this.mPartner.AmtExcerciseOfIso);
            }

            set
            {
                this.mPartner.AmtExcerciseOfIso = this.normalize(value);
            }
        }

        public decimal AmtPassiveActivities
        {
            get
            {
                return this.display(this.mPartner.AmtPassiveActivities);
            }

            set
            {
                this.mPartner.AmtPassiveActivities = this.normalize(value);
            }
        }

        public decimal AmtEstatesAndTrusts
        {
            get
            {
                return this.display(this.mPartner.AmtEstatesAndTrusts);
            }

            set
            {
                this.mPartner.AmtEstatesAndTrusts = this.normalize(value);
            }
        }

        public decimal AmtPrivateActivityBondInterest
        {
            get
            {
                return this.display(this.mPartner.AmtPrivateActivityBondInterest);
            }

            set
            {
                this.mPartner.AmtPrivateActivityBondInterest = this.normalize(value);
            }
        }

        public decimal AmtResearchAndExperimentalCosts
        {
            get
            {
                return this.display(this.mPartner.AmtResearchAndExperimentalCosts);
            }

            set
            {
                this.mPartner.AmtResearchAndExperimentalCosts = this.normalize(value);
            }
        }

        public decimal AmtNetOperatingLossDeduction
        {
            get
            {
                // Subtracted in SuperAmtInfo, so a positive value lowers that total.
                return this.display(this.mPartner.AmtNetOperatingLossDeduction);
            }

            set
            {
                this.mPartner.AmtNetOperatingLossDeduction = this.normalize(value);
            }
        }

        public decimal PayrollDeductions
        {
            get
            {
                // Both parts are already display-converted, so the sum is not converted again.
                return this.PostTaxDeductions + this.PreTaxDeductions;
            }

            set
            {
                // Collapses into pre-tax deductions and zeros post-tax. Because PreTaxDeductions
                // zeros its other parts too, the total equals the value set.
                this.PreTaxDeductions = value;
                // Zeroing post-tax after the pre-tax assignment also clears union dues and
                // mandatory retirement.
                this.PostTaxDeductions = 0;
            }
        }

        public decimal PostTaxDeductions
        {
            get
            {
                // For example, union dues 200 and mandatory retirement 800 read as 1,000.
                return this.display(this.mPartner.RequiredUnionDues + this.mPartner.MandatoryRetirementContributions);
            }

            set
            {
                // The total goes to mandatory retirement and union dues are zeroed.
                this.MandatoryRetirementContributions = value;
                // Union dues are zeroed through the composite setter, which writes the same field
                // as MandatoryUnionDues.
                this.RequiredUnionDues = 0;
            }
        }

        public decimal PreTaxDeductions
        {
            get
            {
                // Already display-converted parts are summed here, so no second conversion is
                // applied.
                return this.VoluntaryRetirement + this.OtherPreTaxDeductions + this.HealthInsurancePreTaxWageDed;
            }

            set
            {
                // Other pre-tax deductions are assigned before the zeroing, so the same total is
                // never written into the parts that are then cleared.
                this.OtherPreTaxDeductions = value;
                // The total goes to other pre-tax deductions, and health insurance and voluntary
                // retirement are zeroed.
                this.HealthInsurancePreTaxWageDed = this.VoluntaryRetirement = 0;
            }
        }

        public decimal VoluntaryRetirement
        {
            get
            {
                // One of the three parts of PreTaxDeductions, and zeroed by its setter.
                return this.display(this.mPartner.VoluntaryRetirement);
            }

            set
            {
                this.mPartner.VoluntaryRetirement = this.normalize(value);
            }
        }

        public decimal OtherPreTaxDeductions
        {
            get
            {
                // The field that the PreTaxDeductions setter writes its figure into.
                return this.display(this.mPartner.OtherPreTaxDeductions);
            }

            set
            {
                this.mPartner.OtherPreTaxDeductions = this.normalize(value);
            }
        }

        public bool AutoExemptionMode
        {
            get
            {
                // True only for Automatic. Any other method, including User, reads as false.
                return (this.Settings.ExemptionCountMethod == ExemptionCountMethod.Automatic);
            }

            set
            {
                if (value)
                {
                    // Assigned through the ExemptionCountMethod setter, so the support partner's
                    // method follows and seeding on entering User mode still happens.
                    this.ExemptionCountMethod = ExemptionCountMethod.Automatic;
                }
                else
                {
                    this.ExemptionCountMethod = ExemptionCountMethod.User;
                }
            }
        }

        public ExemptionCountMethod ExemptionCountMethod
        {
            get
            {
                // One method is shared by both partners. Each exemption getter below branches on
                // it.
                return this.Settings.ExemptionCountMethod;
            }

            set
            {
                // Only on the switch into User mode are both this partner's and the support
                // partner's user exemptions seeded from the automatic counts. This way the user
                // starts from the current figures and not from stale ones. Re-setting User while
                // already in User mode leaves the figures untouched.
                if (this.Settings.ExemptionCountMethod != ExemptionCountMethod.User &&
                    value == ExemptionCountMethod.User)
                {
                    // Seeding runs before the new method is stored. Stored first, the mode check
                    // would see User and skip seeding.
                    this.initUserExemptions();
                    this.initUserExemptions(this.SupportPartner);
                }

                this.Settings.ExemptionCountMethod = value;
                // Both partners always share one exemption count method.
                this.SupportPartnerSettings.ExemptionCountMethod = value;
            }
        }

        protected void initUserExemptions()
        {
            // Seeds this partner only. The ExemptionCountMethod setter also seeds the support
            // partner on its own.
            this.initUserExemptions(this);
        }

        protected void initUserExemptions(PartnerComposite p)
        {
            // Works on p's own settings, so it can seed the support partner from this partner's
            // composite.
            PartnerSettings ps = p.Settings;
            Exemptions ex = ps.UserExemptions;
            // Seeds dependents and all three credit counts from the same automatic dependent
            // count, which excludes MFJ-based exemptions (false is passed).
            int dep = p.GetPartnerDependentExemptions();
            ex.Dependent = dep;
            ex.CtcKids = dep;
            ex.CccKids = dep;
            ex.EicKids = dep;
            // A spouse exemption is seeded only when the settings report MFJ-out.
            ex.Spouse = ps.IsMfjOut ? 1 : 0;
            // Personal is always seeded as 1. Special is left unchanged.
            ex.Personal = 1;
        }

        protected void clearUserExemptions(PartnerComposite p)
        {
            PartnerSettings ps = p.Settings;
            Exemptions ex = ps.UserExemptions;
            
            // Six counts are set to 0 in one chained assignment. The Special count is not touched.
            ex.Dependent = 
            ex.CtcKids = 
            ex.CccKids = 
            ex.EicKids = 
            ex.Spouse = 
            ex.Personal = 0;
        }

        public int SuperExemptions
        {
            get
            {
                // In User mode this sums UserExemptions Dependent, Special, Personal and Spouse.
                // In Automatic mode it uses the partner-based dependent and MFJ-out spouse counts,
                // plus a personal exemption of 1.
                return this.PartnerDependentExemptions + this.SpecialExemptions + this.PersonalExemptions + this.PartnerSpouseExemptions;
            }
            set
            {
                // Switching to User first may seed both partners, and the lines below then
                // overwrite this partner's figures.
                this.ExemptionCountMethod = ExemptionCountMethod.User;
                // The remaining count is consumed step by step by the branches below.
                int exemptionToAssign = value;
                // The total is spent in order: personal, then spouse (only when filing MFJ), then
                // dependents. For example, 4 with MFJ gives personal 1, spouse 1 and dependent 2,
                // with CTC kids 2. 0 clears everything.
                if (exemptionToAssign >= 1)
                {
                    this.Settings.UserExemptions.Personal = 1; 
                    exemptionToAssign--;
                }
                else
                {
                    this.Settings.UserExemptions.Personal = 0; 
                }

                // For any status other than MFJ, the spouse count is left as it was, which may be
                // the seeded value.
                if (this.Settings.FilingStatus == west.tax.us.FilingStatus.MarriedFilingJoint)
                {
                    if (exemptionToAssign >= 1)
                    {
                        this.Settings.UserExemptions.Spouse = 1; 
                        exemptionToAssign--;
                    }
                    else
                    {
                        this.Settings.UserExemptions.Spouse = 0; 
                    }
                }

                // Read after the switch to User mode. This count comes from the case's custodial
                // list, not from the assigned total.
                int custodialCount = this.CustodialChildrenCount;
                // EIC and CCC kids follow the custodial child count, not the assigned total.
                this.Settings.UserExemptions.EicKids = custodialCount;
                this.Settings.UserExemptions.CccKids = custodialCount;
                if (exemptionToAssign >= 1)
                {
                    this.Settings.UserExemptions.Dependent = exemptionToAssign;
                    this.Settings.UserExemptions.CtcKids = exemptionToAssign;
                }
                else
                {
                    this.Settings.UserExemptions.Dependent = 0; 
                    this.Settings.UserExemptions.CtcKids = 0; 
                }

                // Special exemptions are always cleared, so the getter above returns the value
                // just set once the counts line up.
                this.Settings.UserExemptions.Special = 0; 
            }
        }

        public int PersonalExemptions
        {
            get
            {
                if (this.ExemptionCountMethod == ExemptionCountMethod.User)
                {
                    // The stored user count, which may be 0 after SuperExemptions or
                    // clearUserExemptions.
                    return this.Settings.UserExemptions.Personal;
                }

                // In automatic mode the personal exemption is always 1.
                return 1;
            }

            set
            {
                // Switching first means seeding, when it happens, runs before this count
                // overwrites Personal.
                this.ExemptionCountMethod = ExemptionCountMethod.User;
                this.Settings.UserExemptions.Personal = value;
            }
        }

        public int SpouseExemptions
        {
            get
            {

                if (this.ExemptionCountMethod == ExemptionCountMethod.User)
                {
                    return this.Settings.UserExemptions.Spouse;
                }

                // In automatic mode any MFJ status gives 1, whichever MfjType is set.
                if (this.Settings.FilingStatus != west.tax.us.FilingStatus.MarriedFilingJoint)
                {
                    return 0;
                }

                return 1;
            }

            set
            {
                // The spouse count is stored as given, with no 0 or 1 check, unlike
                // PartnerSpouseExemptions.
                this.ExemptionCountMethod = ExemptionCountMethod.User;
                this.Settings.UserExemptions.Spouse = value;
            }
        }

        public int PartnerSpouseExemptions
        {
            get
            {
                if (this.ExemptionCountMethod == ExemptionCountMethod.User)
                {
                    return this.Settings.UserExemptions.Spouse;
                }

                // In automatic mode a spouse exemption is counted only for MFJ-out, not for every
                // MFJ status as SpouseExemptions checks.
                if (!this.Settings.IsMfjOut)
                {
                    return 0;
                }

                return 1;
            }

            set
            {
                // Only 0 or 1 is accepted; any other value is ignored without error.
                if (value == 1 || value == 0)
                {
                    // Forwarded through SpouseExemptions, so the switch to User mode happens
                    // there.
                    this.SpouseExemptions = value;
                }
            }
        }

        protected int GetDependentExemptions()
        {
            // Passes true, so MFJ-based exemptions are included. DependentExemptions uses this
            // form.
            return this.GetDependentExemptions(this.Case, true);
        }

        protected int GetPartnerDependentExemptions()
        {
            // Passes false. PartnerDependentExemptions and the user-exemption seeding use this
            // form.
            return this.GetDependentExemptions(this.Case, false);
        }

        public int GetDependentExemptions(SupportCase suppCase, bool includeMfjInExemptions)
        {
            // Each dependent adds at most 1, so the result never exceeds the number of dependents.
            int retval = 0;
            // Counts only dependents the settings say receive the exemption. The suppCase argument
            // is not used here.
            foreach (Child c in this.Partner.Dependents.Values)
            {
                if (this.Settings.ReceivesExemption(c, includeMfjInExemptions))
                {
                    retval++;
                }
            }

            return retval;
        }

        public int DependentExemptions
        {
            get
            {
                if (this.ExemptionCountMethod == ExemptionCountMethod.User)
                {
                    return this.Settings.UserExemptions.Dependent;
                }

                // Automatic mode uses the count that includes MFJ-based exemptions.
                // PartnerDependentExemptions uses the count that excludes them, while both return
                // the same stored figure in User mode.
                return this.GetDependentExemptions();
            }

            set
            {
                this.ExemptionCountMethod = ExemptionCountMethod.User;
                // CTC kids follow changes in the dependent count. An increase of n adds n CTC
                // kids. A decrease caps CTC kids at the new dependent count. For example,
                // dependents 3→1 with CTC 3 gives CTC 1; dependents 1→3 with CTC 1 gives CTC 3.
                int newCtcKids = value - this.Settings.UserExemptions.Dependent;
                this.Settings.UserExemptions.Dependent = value;
                if (newCtcKids > 0)
                {
                    this.Settings.UserExemptions.CtcKids += newCtcKids;
                }
                else if (newCtcKids < 0)
                {
                    this.Settings.UserExemptions.CtcKids = Math.Min(value, this.Settings.UserExemptions.CtcKids);
                }
            }
        }

        public int PartnerDependentExemptions
        {
            get
            {
                if (this.ExemptionCountMethod == ExemptionCountMethod.User)
                {
                    return this.Settings.UserExemptions.Dependent;
                }

                return this.GetPartnerDependentExemptions();
            }

            set
            {
                // Forwarded to DependentExemptions, so the CTC kids adjustment applies here as
                // well.
                this.DependentExemptions = value;
            }
        }

        public int SpecialExemptions
        {
            get
            {
                // Read from the user counts even in Automatic mode. The setter does not switch
                // modes.
                return this.Settings.UserExemptions.Special;
            }

            set
            {
                this.Settings.UserExemptions.Special = value;
            }
        }

        public int QualifiedCccKids
        {
            get
            {
                // Read from the user counts in either mode. Only the setter switches to User.
                return this.Settings.UserExemptions.CccKids;
            }

            set
            {
                this.ExemptionCountMethod = ExemptionCountMethod.User;
                this.Settings.UserExemptions.CccKids = value;
            }
        }

        public int QualifiedEicKids
        {
            get
            {
                // Read from the user counts in either mode. Only the setter switches to User.
                return this.Settings.UserExemptions.EicKids;
            }

            set
            {
                this.ExemptionCountMethod = ExemptionCountMethod.User;
                this.Settings.UserExemptions.EicKids = value;
            }
        }

        public int QualifiedCtcKids
        {
            get
            {
                // Read from the user counts in either mode. The DependentExemptions setter also
                // moves this figure.
                return this.Settings.UserExemptions.CtcKids;
            }

            set
            {
                this.ExemptionCountMethod = ExemptionCountMethod.User;
                this.Settings.UserExemptions.CtcKids = value;
            }
        }

        public Exemptions UserExemptions
        {
            get
            {
                // Returns the settings' own object, so changes to it skip the mode switch the
                // setters above perform.
                return this.Settings.UserExemptions;
            }
        }

        public bool LivedWithSpouse
        {
            get
            {
                return this.mPartner.LivedWithSpouse;
            }

            set
            {
                this.mPartner.LivedWithSpouse = value;
            }
        }

        public int CustodialChildrenCount
        {
            get
            {
                // Counts the list the case returns on each read. Nothing is cached here.
                return this.CustodialSupportChildren.Count;
            }

            set
            {
                if (value != this.CustodialChildrenCount)
                {
                    // Requests above MaxChildren are reduced to 25. The comparison uses the
                    // unclamped value, so asking again for 30 when 25 exist still calls the case.
                    int adjustedValue = Math.Min(MaxChildren, value);
                    // The case adds or removes children for this partner to reach the clamped
                    // count.
                    this.Case.SetCustodialChildren(this.mPartner, adjustedValue);
                }
            }
        }

        public List<Child> CustodialSupportChildren
        {
            get
            {
                // A new lookup on every access. TimeWithNcKids and CustodialChildrenCount both
                // depend on it.
                return this.Case.GetCustodialSupportChildren(this.mPartner);
            }
        }

        public List<Child> NoncustodialSupportChildren
        {
            get
            {
                // The TimeWithNcKids setter iterates this list to mark each child's mode.
                return this.Case.GetNoncustodialSupportChildren(this.mPartner);
            }
        }

        public List<Child> AllCustodialChildren
        {
            get
            {
                return this.Case.GetAllCustodialChildren(this.mPartner);
            }
        }

        public void ClearOldestCustodialSupportChildren(int countToRemove)
        {
            // Removal is done by the case. This composite only supplies the partner.
            this.Case.ClearOldestCustodialSupportChildren(this.mPartner, countToRemove);
        }

        public void ClearCustodialSupportChildren()
        {
            // Clears through the case, so CustodialChildrenCount reads 0 afterwards if the case
            // removed them all.
            this.Case.ClearCustodialChildren(this.mPartner);
        }

        public double HardshipChildrenFactor
        {
            get
            {
                // The factor is computed by SupportUtility from the Partner and the case, not
                // stored here.
                return SupportUtility.CalculateHardshipValue(this.mPartner, this.Case);
            }    

            set
            {
                double newValue = value;
                // Read before any change, so the comparison and the starting total reflect the
                // current children.
                double oldValue = this.HardshipChildrenFactor;
                // An unchanged value returns early, so existing children are not cleared and
                // rebuilt.
                if (newValue == oldValue)
                {
                    return;
                }

                double total = oldValue;
                // Lowering the factor, or raising it when the case asks for overwrite, removes the
                // children of every relationship except the support one and rebuilds from zero.
                // Otherwise only the missing difference is added on top of the existing children.
                if ((newValue < oldValue) || this.mCaseData.OverwriteKidsWhenIncreasingHsFactor)
                {
                    foreach (PersonalRelationship r in this.mPartner.Relationships.Values)
                    {
                        if (r != this.mPartner.SupportRelationship)
                        {
                            r.ClearChildren();
                        }
                    }

                    // For example, lowering from 2.5 to 1 clears those children, starts from 0 and
                    // adds one child with value 1. A target of 0 or less adds none.
                    total = 0;
                }

                // Fetched once before the loop. Each child added below must already have an entry
                // here when AddChild returns.
                Dictionary<Child, IChildSettings> settings = this.Case.ChildSettings;
                Child child;
                ChildSettings childSettings;
                // Adds whole children while at least 1 remains, then one fractional child for the
                // remainder. For example, going from 0 to 2.5 adds two children with value 1 and
                // one with value 0.5. Going from 1 to 2.5 without overwrite adds only one child
                // with value 1 and one with 0.5.
                while (total < newValue)
                {
                    child = this.mPartner.NewRelationship.AddChild();
                    childSettings = settings[child] as ChildSettings;
                    // Every added child starts in this partner's custody; only the fractional one
                    // is moved below.
                    childSettings.Custodian = this.mPartner;

                    // Whole children are added while at least 1 remains, so the loop ends on the
                    // exact target.
                    if ((newValue - total) >= 1)
                    {
                        childSettings.HardshipValue = 1;
                        total += 1;
                    }
                    else
                    {
                        childSettings.HardshipValue = newValue - total;
                        // Setting total to the target ends the loop after this fractional child.
                        total = newValue;
                        if (childSettings.HardshipValue < 1.0)
                        {
                            // This will cause CalculateHardshipValue to treat it as a partial kid.
                            childSettings.HardshipExemption = false;
                            // A fractional child loses the exemption and is assigned to the new
                            // partner's custody, which is how the hardship calculation recognises
                            // a partial child.
                            childSettings.Custodian = this.mPartner.NewRelationship.GetMyPartner(this.mPartner);
                        }
                    }
                }
            }
        }

        public decimal Addons
        {
            get
            {
                // The Partner computes the incoming add-on total. The setter below writes only the
                // per-child entries.
                return this.display(this.mPartner.GetAddOnsIn());
            }

            set
            {
                // With no support children the setter returns and nothing is stored.
                Dictionary<string, Child> children = this.mPartner.SupportRelationship.Children;
                if (children == null || children.Count == 0)
                {
                    return;
                }

                // Read through the property so the map is rebuilt and holds every current child id
                // before indexing.
                Dictionary<string, PerChildExpensesComposite> perChild = this.PerChildExpenses;
                foreach (Child c in children.Values)
                {
                    // Every support child must have an entry in the Partner's per-child expense
                    // map. A missing Id throws KeyNotFoundException.
                    PerChildExpensesComposite pc = perChild[c.Id];
                    // The total is split evenly to child care and the other add-ons are zeroed, so
                    // the getter total comes from child care alone. For example, 300 across 3
                    // children gives 100 child care each.
                    pc.ChildCareExpenses = value / children.Count;
                    pc.TravelExpenses = 0;
                    // Travel and health are zeroed through the per-child composites, so the
                    // Partner's totals follow from them.
                    pc.UninsHealthExpenses = 0;
                }
            }
        }

        public decimal ChildCareAddons
        {
            get
            {
                // Reads ChildCarePaidIn, which the Partner computes from the per-child child care
                // entries the setter writes.
                return this.display(this.mPartner.ChildCarePaidIn);
            }

            set
            {
                Dictionary<string, Child> children = this.mPartner.SupportRelationship.Children;
                if (children == null || children.Count == 0)
                {
                    return;
                }

                // The property read rebuilds the map, so each current child Id is present before
                // indexing.
                Dictionary<string, PerChildExpensesComposite> perChild = this.PerChildExpenses;
                foreach (Child c in children.Values)
                {
                    PerChildExpensesComposite pc = perChild[c.Id];
                    // Only child care is split evenly. For example, 250 across 2 children gives
                    // 125 each, and travel and health stay unchanged.
                    pc.ChildCareExpenses = value / children.Count;
                }
            }
        }

        public decimal TravelAddons
        {
            get
            {
                // Reads the Partner's travel total. The setter below changes only the per-child
                // travel entries.
                return this.display(this.mPartner.TravelExpenses);
            }

            set
            {
                Dictionary<string, Child> children = this.mPartner.SupportRelationship.Children;
                if (children == null || children.Count == 0)
                {
                    return;
                }

                Dictionary<string, PerChildExpensesComposite> perChild = this.PerChildExpenses;
                foreach (Child c in children.Values)
                {
                    PerChildExpensesComposite pc = perChild[c.Id];
                    // Split evenly per child; other add-on kinds are left as they are.
                    pc.TravelExpenses = value / children.Count;
                }
            }
        }

        public decimal UninsuredHealthAddons
        {
            get
            {
                // Reads the Partner's uninsured health total. The setter writes only the per-child
                // health entries.
                return this.display(this.mPartner.UninsHealthExpenses);
            }

            set
            {
                Dictionary<string, Child> children = this.mPartner.SupportRelationship.Children;
                if (children == null || children.Count == 0)
                {
                    return;
                }

                Dictionary<string, PerChildExpensesComposite> perChild = this.PerChildExpenses;
                foreach (Child c in children.Values)
                {
                    PerChildExpensesComposite pc = perChild[c.Id];
                    // Split evenly per child; other add-on kinds are left as they are.
                    pc.UninsHealthExpenses = value / children.Count;
                }
            }
        }

        public Dictionary<Child, decimal> PerChildTimeShare
        {
            get
            {
                // A new map keyed by Child on each read, so changes to it are not stored.
                Dictionary<Child, decimal> retval = new Dictionary<Child, decimal>();
                Dictionary<string, Child> children = this.mPartner.SupportRelationship.Children;
                Dictionary<Child, IChildSettings> childSettings = this.Case.ChildSettings;
                // With no support children an empty map is returned.
                if (children == null || children.Count == 0)
                {
                    return retval;
                }

                ChildSettings cs;
                foreach (Child c in children.Values)
                {
                    // Each support child must have a ChildSettings entry. A missing key throws
                    // KeyNotFoundException.
                    cs = childSettings[c] as ChildSettings;
                    // For a child in this partner's custody, custodial time is used; otherwise the
                    // noncustodial parent's time is used.
                    retval[c] = ((cs.Custodian.Id == this.mPartner.Id) ? cs.CustodialTime : cs.TimeWithNcp);
                }

                return retval;
            }
        }

        //----------------------------------
        // Calculations options
        //----------------------------------
        [DmTrackSetting("Registered Domestic Partner")]
        public bool UseDomesticPartnerRules
        {
            get
            {
                // A pass-through to settings with no effect on other properties here.
                return this.Settings.UseDomesticPartnerRules;
            }

            set
            {
                this.Settings.UseDomesticPartnerRules = value;
            }
        }

        // WARNING: If you change the name of this property, you must change the binding in the UI (hardcoded).
        [DmTrackSetting("Include Federal Taxes")]
        public bool Include
        {
            get
            {
                // Reads and writes the same setting as IncludeFederalTaxes further down.
                return this.Settings.IncludeFederalTaxes;
            }

            set
            {
                this.Settings.IncludeFederalTaxes = value;
            }
        }

        [DmTrackSetting("Include Social Security")]
        public bool IncludeSocialSecurity
        {
            get
            {
                return this.Settings.IncludeSocialSecurity;
            }

            set
            {
                this.Settings.IncludeSocialSecurity = value;
            }
        }

        [DmTrackSetting("Include Self-employment Taxes")]
        public bool IncludeSet
        {
            get
            {
                return this.Settings.IncludeSet;
            }

            set
            {
                this.Settings.IncludeSet = value;
            }
        }

        [DmTrackSetting("Include Medicare")]
        public bool IncludeMedicare
        {
            get
            {
                return this.Settings.IncludeMedicare;
            }

            set
            {
                this.Settings.IncludeMedicare = value;
            }
        }

        [DmTrackSetting("NII Tax Basis Method")]
        public bool UseCustomNII
        {
            get
            {
                // Reads and writes Settings.UseCalculatedNII.
                return this.Settings.UseCalculatedNII;
            }

            set
            {
                this.Settings.UseCalculatedNII = value;
            }
        }

        [DmTrackSetting("Custom NII Tax Basis")]
        public decimal MedicareNIIBasis
        {
            get
            {
                // Stored as entered, with no display() or normalize() conversion, unlike the other
                // money figures.
                return this.Settings.CustomNiiBasis;
            }

            set
            {
                this.Settings.CustomNiiBasis = value;
            }
        }

        [DmTrackSetting("Include State Taxes")]
        public bool IncludeStateTaxes
        {
            get
            {
                return this.Settings.IncludeStateTaxes;
            }

            set
            {
                this.Settings.IncludeStateTaxes = value;
            }
        }

        [DmTrackSetting("Include Child Care Credit")]
        public bool IncludeCcdc
        {
            get
            {
                // Shares its tracking label with IncludeCcCredit, but reads a different setting.
                return this.Settings.IncludeCcdc;
            }

            set
            {
                this.Settings.IncludeCcdc = value;
            }
        }

        [DmTrackSetting("Include Child Tax Credit")]
        public bool IncludeCtc
        {
            get
            {
                return this.Settings.IncludeCtc;
            }

            set
            {
                this.Settings.IncludeCtc = value;
            }
        }

        [DmTrackSetting("Include Earned Income Credit")]
        public bool IncludeEic
        {
            get
            {
                return this.Settings.IncludeEic;
            }

            set
            {
                this.Settings.IncludeEic = value;
            }
        }

        [DmTrackSetting("Include AEIC")]
        public bool IncludeAeic
        {
            get
            {
                return this.Settings.IncludeAeic;
            }

            set
            {
                this.Settings.IncludeAeic = value;
            }
        }

        [DmTrackSetting("Include Non-taxable Combat Pay For EIC")]
        public bool IncludeNonTaxableCombatPayForEic
        {
            get
            {
                return this.Settings.IncludeNonTaxableCombatPayForEic;
            }

            set
            {
                this.Settings.IncludeNonTaxableCombatPayForEic = value;
            }
        }

        [DmTrackSetting("Domestic Partner Support Paid Deductiblility")]
        public DeductibilityMode DpSupportPaidIsDeductible
        {
            get
            {
                // Picks whether RDPSupportOutPaid counts in the deductible total or the
                // nondeductible one.
                return this.Settings.DpSupportPaidIsDeductible;
            }

            set
            {
                this.Settings.DpSupportPaidIsDeductible = value;
            }
        }

        [DmTrackSetting("Domestic Partner Support Received Is Taxable")]
        public TaxabilityMode DpSupportReceivedIsTaxable
        {
            get
            {
                // Stored only. Nothing in this class reads it.
                return this.Settings.DpSupportReceivedIsTaxable;
            }

            set
            {
                this.Settings.DpSupportReceivedIsTaxable = value;
            }
        }

        [DmTrackSetting("Marital Support Paid Deductiblility")]
        public DeductibilityMode MaritalSupportPaidIsDeductible
        {
            get
            {
                // Stored only. DeductibleSupportOutPaid counts marital support without checking
                // this mode.
                return this.Settings.MaritalSupportPaidIsDeductible;
            }

            set
            {
                this.Settings.MaritalSupportPaidIsDeductible = value;
            }
        }

        [DmTrackSetting("Marital Support Received Is Taxable")]
        public TaxabilityMode MaritalSupportReceivedIsTaxable
        {
            get
            {
                return this.Settings.MaritalSupportReceivedIsTaxable;
            }

            set
            {
                this.Settings.MaritalSupportReceivedIsTaxable = value;
            }
        }

        [DmTrackSetting("Tax Deduction Option")]
        public DeductionMethod DeductionMethod
        {
            get
            {
                return this.Settings.DeductionMethod;
            }

            set
            {
                this.Settings.DeductionMethod = value;
            }
        }

        public MfjType MfjType
        {
            get
            {
                // Pairs with the federal status in AnnotatedFilingStatus to choose the arrow
                // direction.
                return this.Settings.MfjType;
            }

            set
            {
                this.Settings.MfjType = value;
            }
        }

        [DmTrackSetting("MFS-In Deduction Option")]
        public DeductionOption MfsInDeductionOption
        {
            get
            {
                return this.Settings.MfsInDeductionOption;
            }

            set
            {
                this.Settings.MfsInDeductionOption = value;
            }
        }

        public StateSalesTaxDeductionOption StateSalesTaxDeductionOption
        {
            get
            {
                return this.Settings.StateSalesTaxDeductionOption;
            }

            set
            {
                this.Settings.StateSalesTaxDeductionOption = value;
            }
        }

        public MfjType StateMfjType
        {
            get
            {
                // Pairs with the state status in AnnotatedStateFilingStatus.
                return this.Settings.StateMfjType;
            }

            set
            {
                this.Settings.StateMfjType = value;
            }
        }

        public bool SplitFilingStatus
        {
            get
            {
                // When false, StateFilingStatus and AnnotatedStateFilingStatus show "Use Fed"
                // whatever state status is stored.
                return this.Settings.SplitFilingStatus;
            }

            set
            {
                this.Settings.SplitFilingStatus = value;
            }
        }

        [DmTrackSetting("Include CASDI")]
        public bool IncludeCasdi
        {
            get
            {
                return this.Settings.IncludeCasdi;
            }

            set
            {
                this.Settings.IncludeCasdi = value;
            }
        }

        [DmTrackSetting("Include Dependent Credit")]
        public bool IncludeDependentCredit
        {
            get
            {
                return this.Settings.IncludeDependentCredit;
            }

            set
            {
                this.Settings.IncludeDependentCredit = value;
            }
        }

        [DmTrackSetting("Include JCHH Credit")]
        public bool IncludeJchhCredit
        {
            get
            {
                return this.Settings.IncludeJchhCredit;
            }

            set
            {
                this.Settings.IncludeJchhCredit = value;
            }
        }

        [DmTrackSetting("Include Rent Credit")]
        public bool IncludeRentCredit
        {
            get
            {
                return this.Settings.IncludeRentCredit;
            }

            set
            {
                this.Settings.IncludeRentCredit = value;
            }
        }

        [DmTrackSetting("Include Child Care Credit")]
        public bool IncludeCcCredit
        {
            get
            {
                // Shares its tracking label with IncludeCcdc, but reads a different setting.
                return this.Settings.IncludeCcCredit;
            }

            set
            {
                this.Settings.IncludeCcCredit = value;
            }
        }

        [DmTrackSetting("Include Mental Health Services Tax")]
        public bool IncludeMentalHealthTax
        {
            get
            {
                return this.Settings.IncludeMentalHealthTax;
            }

            set
            {
                this.Settings.IncludeMentalHealthTax = value;
            }
        }

        [DmFormat(Format = "0.##")]
        [DmTrackSetting("State Tax Multiplier")]
        public double StateTaxMultiplier
        {
            get
            {
                // A double formatted to two places. No clamping or range check is done here.
                return this.Settings.StateTaxMultiplier;
            }

            set
            {
                this.Settings.StateTaxMultiplier = value;
            }
        }

        public IUsTaxSettings FederalTaxSettings
        {
            get
            {
                // Read-only. It returns the settings' own object.
                return this.Settings.FederalTaxSettings;
            }
        }

        public bool CalculateHardshipDeduction
        {
            get
            {
                return this.Settings.CalculateHardshipDeduction;
            }

            set
            {
                // The HardshipDeduction setter turns this off whenever an amount is typed.
                this.Settings.CalculateHardshipDeduction = value;
            }
        }

        [DmTrackSetting("Include Federal Taxes")]
        public bool IncludeFederalTaxes
        {
            get
            {
                // The same setting as Include above, so either name changes both.
                return this.Settings.IncludeFederalTaxes;
            }

            set
            {
                this.Settings.IncludeFederalTaxes = value;
            }
        }

        public decimal SuperNewSpouseIncome
        {
            get
            {
                // For example, new-spouse wages 40,000, self-employed 5,000 and misc 1,000 read as
                // 46,000.
                PartnerComposite newSpouse = this.NewSpouse;
                // One new-spouse composite is reused here so all three reads come from the same
                // partner.
                return newSpouse.Wages + newSpouse.SelfEmployedIncome + newSpouse.MiscTaxableIncome;
            }

            set
            {
                PartnerComposite newSpouse = this.NewSpouse;
                // Collapses into wages and zeros the other two sources. Setting wages through the
                // composite also resets that partner's minimum wage option.
                newSpouse.Wages = value;
                // The other two sources are zeroed through the same composite, so normalize()
                // applies to them too.
                newSpouse.SelfEmployedIncome = 0;
                newSpouse.MiscTaxableIncome = 0;
            }
        }

        public virtual PartnerComposite NewSpouse
        {
            get
            {
                // A new composite is built on every access, so its cached settings are not kept
                // between calls.
                return new PartnerComposite(this.mPartner.NewRelationship.GetMyPartner(this.mPartner), this.mCaseData);
            }
        }

        public decimal NewSpouseWages
        {
            get
            {
                // Builds a new composite for this read, so the new partner's settings are loaded
                // again.
                return this.NewSpouse.Wages;
            }

            set
            {
                // A separate composite from the getter's, so a read followed by a write loads
                // settings twice.
                this.NewSpouse.Wages = value;
            }
        }

        public decimal NewSpouseSelfEmployedIncome
        {
            get
            {
                // Reads through a new composite built for this access.
                return this.NewSpouse.SelfEmployedIncome;
            }

            set
            {
                // Writes through a new composite built for this access.
                this.NewSpouse.SelfEmployedIncome = value;
            }
        }

        public decimal NewSpouseMiscTaxableIncome
        {
            get
            {
                // Reads through a new composite built for this access.
                return this.NewSpouse.MiscTaxableIncome;
            }

            set
            {
                // Writes through a new composite built for this access.
                this.NewSpouse.MiscTaxableIncome = value;
            }
        }

        public decimal NewSpouseMaritalSupportOutPaid
        {
            get
            {
                // Reads through a new composite built for this access.
                return this.NewSpouse.MaritalSupportOutPaid;
            }

            set
            {
                // Writes through a new composite built for this access.
                this.NewSpouse.MaritalSupportOutPaid = value;
            }
        }

        public decimal NewSpouseMandatoryRetirementContributions
        {
            get
            {
                // Reads through a new composite built for this access.
                return this.NewSpouse.MandatoryRetirementContributions;
            }

            set
            {
                // Writes through a new composite built for this access.
                this.NewSpouse.MandatoryRetirementContributions = value;
            }
        }

        public decimal NewSpouseRequiredUnionDues
        {
            get
            {
                // Reads through a new composite built for this access.
                return this.NewSpouse.RequiredUnionDues;
            }

            set
            {
                // Writes through a new composite built for this access.
                this.NewSpouse.RequiredUnionDues = value;
            }
        }

        public decimal NewSpouseJobRelatedExpenses
        {
            get
            {
                // Reads through a new composite built for this access.
                return this.NewSpouse.JobRelatedExpenses;
            }

            set
            {
                // Writes through a new composite built for this access.
                this.NewSpouse.JobRelatedExpenses = value;
            }
        }

        public west.reports.BonusReportSettings BonusReportSettings
        {
            get
            {
                // The raw stored settings, which may be null. Use the Effective form when a
                // non-null value is needed.
                return this.Settings.BonusReportSettings;
            }
        }

        public west.reports.BonusReportSettings EffectiveBonusReportSettings
        {
            get
            {
                // With no stored settings, or with auto on, a fresh default is returned for a
                // yearly report of this partner. This default is never stored.
                if (this.Settings.BonusReportSettings == null ||
                    this.Settings.BonusReportSettings.UseAuto)
                {
                    return new west.reports.BonusReportSettings()
                    {
                        ReportPeriod = TimePeriod.Yearly,
                        PartnerToReport = this.Partner
                    };
                }

                // The stored object itself, returned only when it exists and auto is off.
                return this.Settings.BonusReportSettings;
            }

            set
            {
                // Stored as given, even with auto on. The getter then still returns a fresh
                // default.
                this.Settings.BonusReportSettings = value;
            }
        }

        public west.reports.BonusReportSettings OvertimeReportSettings
        {
            get
            {
                // The raw stored settings, which may be null.
                return this.Settings.OvertimeReportSettings;
            }
        }

        public west.reports.BonusReportSettings EffectiveOvertimeReportSettings
        {
            get
            {
                if (this.Settings.OvertimeReportSettings == null ||
                    this.Settings.OvertimeReportSettings.UseAuto)
                {
                    // As for bonus, but the auto default leaves the report period at its type
                    // default.
                    return new west.reports.BonusReportSettings()
                    {
                        PartnerToReport = this.Partner
                    };
                }

                // The stored object itself, returned only when it exists and auto is off.
                return this.Settings.OvertimeReportSettings;
            }

            set
            {
                // Stored as given. With auto on, the getter keeps returning the fresh default.
                this.Settings.OvertimeReportSettings = value;
            }
        }
    }
}

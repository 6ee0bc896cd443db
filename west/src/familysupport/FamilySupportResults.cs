/*
 * Holds the outcome of one family support calculation for a year: the base and optimized support
 * cases, per-partner support amounts keyed by partner id, and a table of tax records with an index
 * to the optimal one. The payment setters record who pays deductible and nondeductible support,
 * turning a negative amount into a payment by the other partner. Net spendable income and net
 * income are derived from these amounts together with the guideline results passed to the
 * constructor. While computing, this object is briefly installed as the relationship's spousal
 * support order. BaseCase must be assigned before anything else is used, because it builds the
 * finances and partner results that every other member reads. Many members of the guideline
 * results interface only throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using west.support;
using west.support.state;
using west.support.util;

namespace west.familysupport 
{
	/// <summary>
	/// Serves as guideline results, child support result and spousal support order at once; the
	/// interface members it does not model throw NotSupportedException instead of returning values.
	/// </summary>
	public class FamilySupportResults: IGdlSupportResults, ISupportResults, IChildSupportResult, ISpousalSupportResult, ISpousalSupportOrder, ICloneable
	{
        private int mYear;
        private SupportCase mBaseCase;
        private SupportCase mOptimizedCase;
        private PersonalRelationship mRelationship;
        private FamilySupportFinances mFinances;
        
        /// <summary>
        /// Guideline results supplied at construction; they provide the guideline deductions, the
        /// allowed hardship, the presupport tax liability and the base high and low earners.
        /// </summary>
        protected IGdlSupportResults mGdlResults;
        /// <summary>
        /// Filled by the BaseCase setter with one entry per partner of the primary relationship;
        /// lookups by an id outside that relationship throw KeyNotFoundException.
        /// </summary>
        private Dictionary<string, PartnerSupportResults> mPartnerResults = new Dictionary<string,PartnerSupportResults>();

        private List<FsTaxRecord> mFsTaxTable = new List<FsTaxRecord>();
        /// <summary>
        /// Not range-checked here; OptimalFs throws if it is outside FsTaxTable.
        /// </summary>
        private int mOptimalFsTaxIndex;

        /// <summary>
        /// Null means no deductible payment is recorded; the payee is always derived as the other
        /// partner rather than stored.
        /// </summary>
        private Partner mDeductiblePayor;
        private Partner mNondeductiblePayor;

        private decimal mCombinedNsiSavings;
        /// <summary>
        /// Keyed by Partner object rather than by id, unlike mPartnerResults, so callers must use
        /// the same Partner instances when filling and reading it.
        /// </summary>
        private Dictionary<Partner, decimal> mPartnerNsiSavings = new Dictionary<Partner, decimal>();
        private Dictionary<Partner, decimal> mPartnerDependentExemptionValue = new Dictionary<Partner, decimal>();

		/// <summary>
		/// Assigns BaseCase through the property rather than the field so the relationship,
		/// finances and partner results are built; baseCase therefore must not be null.
		/// </summary>
		public FamilySupportResults(int year, SupportCase baseCase, IGdlSupportResults gdlResults)
		{
            mYear = year;
            this.BaseCase = baseCase;
            mGdlResults = gdlResults;
		}

        public int Year
        {
            get { return mYear; }
            set { mYear = value; }
        }

        public SupportCase BaseCase
        {
            get { return mBaseCase; }
            // Each assignment replaces the finances with fresh ones for the new primary
            // relationship, discarding any value set through Finances, and resets the result entry
            // for each partner.
            set
            {
                mBaseCase = value;
                mRelationship = mBaseCase.PrimaryRelationship;
                mFinances = new FamilySupportFinances(mRelationship);
                foreach (Partner p in mRelationship.Partners)
                {
                    mPartnerResults[p.Id] = new PartnerSupportResults(p, mRelationship);
                }
            }
        }

        public SupportCase OptimizedSupportCase
        {
            get { return mOptimizedCase; }
            set { mOptimizedCase = value; }
        }

        /// <summary>
        /// Counts, for each partner, the custodial support children in the optimized case whose
        /// release option is Yes, then reports only the net difference. Example: partner 0 releases
        /// 3 and partner 1 releases 1, giving Partner = partner 0 and Releases = 2. Equal counts
        /// leave the returned object as newly constructed. OptimizedSupportCase must be set first.
        /// </summary>
        public ExemptionReleases OptimalExemptionReleases
        {
            get
            {
                ExemptionReleases releases = new ExemptionReleases();
                int[] releaseCount = { 0, 0 };
                foreach (Child c in mOptimizedCase.GetCustodialSupportChildren(mOptimizedCase.PrimaryRelationship.Partners[0]))
                {
                    ChildSettings childSettings = mOptimizedCase.ChildSettings[c] as ChildSettings;
                    if (childSettings.User8332Release == ThreeWayOption.Yes)
                    {
                        releaseCount[0]++;
                    }
                }
                foreach (Child c in mOptimizedCase.GetCustodialSupportChildren(mOptimizedCase.PrimaryRelationship.Partners[1]))
                {
                    ChildSettings childSettings = mOptimizedCase.ChildSettings[c] as ChildSettings;
                    if (childSettings.User8332Release == ThreeWayOption.Yes)
                    {
                        releaseCount[1]++;
                    }
                }
                int releaseDiff = releaseCount[0] - releaseCount[1];
                if (releaseDiff > 0)
                {
                    releases.Partner = mOptimizedCase.PrimaryRelationship.Partners[0];
                    releases.Releases = releaseDiff;
                }
                else if (releaseDiff < 0)
                {
                    releases.Partner = mOptimizedCase.PrimaryRelationship.Partners[1];
                    releases.Releases = -releaseDiff;
                }
                return releases;
            }
        }

        public FamilySupportFinances Finances
        {
            get { return mFinances; }
            set { mFinances = value; }
        }

        /// <summary>
        /// Resolves the id within the base case's primary relationship; an unknown id yields
        /// whatever GetPartner returns for it.
        /// </summary>
        public void SetDeductibleSupportPayment(string payorId, decimal amount)
        {
            SetDeductibleSupportPayment(mBaseCase.PrimaryRelationship.GetPartner(payorId), amount);
        }

        /// <summary>
        /// Resets SSOwed on every partner's results first, then records one payor. A positive
        /// amount is owed by payor. A negative amount is owed by the other partner as its absolute
        /// value: payor A with -500 makes B owe 500. A zero amount or a null payor leaves no
        /// deductible payor.
        /// </summary>
        public void SetDeductibleSupportPayment(Partner payor, decimal amount)
        {
            foreach (PartnerSupportResults results in mPartnerResults.Values)
            {
                results.SSOwed = 0;
            }
            mDeductiblePayor = null;
            if (payor != null)
            {
                if (amount > 0)
                {
                    mPartnerResults[payor.Id].DeductibleSupportOwed = amount;
                    mDeductiblePayor = payor;
                }
                else if (amount < 0)
                {
                    mDeductiblePayor = mRelationship.GetMyPartner(payor);
                    mPartnerResults[mDeductiblePayor.Id].DeductibleSupportOwed = -amount;
                }
            }
        }

        public void SetDeductibleSupportPayment(FsPayment pmt)
        {
            SetDeductibleSupportPayment(pmt.Partner, pmt.Payment);
        }

        /// <summary>
        /// The amount is relative to the base high earner: +800 means the high earner pays 800,
        /// while -800 means the low earner pays 800.
        /// </summary>
        public void SetDeductibleSupportPayment(decimal relativePmt)
        {
            SetDeductibleSupportPayment(BaseHiEarner, relativePmt);
        }

        /// <summary>
        /// Passes zero, so the payor is cleared whatever amount is given.
        /// </summary>
        public void ClearDeductibleSupportPayment(Partner payor, decimal amount)
        {
            SetDeductibleSupportPayment(payor, 0);
        }

        /// <summary>
        /// Mirrors the deductible setter, resetting CSOwed on every partner and recording at most
        /// one nondeductible payor, with a negative amount moved to the other partner.
        /// </summary>
        public void SetNondeductibleSupportPayment(Partner payor, decimal amount)
        {
            foreach (PartnerSupportResults results in mPartnerResults.Values)
            {
                results.CSOwed = 0;
            }
            mNondeductiblePayor = null;
            if (payor != null)
            {
                if (amount > 0)
                {
                    mPartnerResults[payor.Id].NondeductibleSupportOwed = amount;
                    mNondeductiblePayor = payor;
                }
                else if (amount < 0)
                {
                    mNondeductiblePayor = mRelationship.GetMyPartner(payor);
                    mPartnerResults[mNondeductiblePayor.Id].NondeductibleSupportOwed = -amount;
                }
            }
        }

        public void SetNondeductibleSupportPayment(FsPayment pmt)
        {
            SetNondeductibleSupportPayment(pmt.Partner, pmt.Payment);
        }

        public void SetNondeductibleSupportPayment(decimal relativePmt)
        {
            SetNondeductibleSupportPayment(BaseHiEarner, relativePmt);
        }

        /// <summary>
        /// A null payor resets the amounts and leaves NondeductiblePayor null.
        /// </summary>
        public void ClearNondeductibleSupportPayment()
        {
            SetNondeductibleSupportPayment(null, 0);
        }

        #region IGdlSupportResults Members

        /// <summary>
        /// Delegates to GetNsi(p); the settings argument does not affect the result.
        /// </summary>
        public decimal GetNsi(Partner p, IPartnerSettings pSettings)
        {
            return GetNsi(p);
        }

        /// <summary>
        /// NSI = GNI - net support owed + imputed income for child support. Example: GNI 5000, owes
        /// 1200 and receives 200, imputed 0, gives 5000 - 1000 = 4000. This object is installed as
        /// the relationship's spousal support order during the computation, and the prior order is
        /// put back before returning.
        /// </summary>
        public decimal GetNsi(Partner p)
        {
            ISpousalSupportOrder priorOrder = mRelationship.SpousalSupportOrder;
            mRelationship.SpousalSupportOrder = this;
            decimal nsi = GetGni(p) - GetNetSupportOwed(p) + p.ImputedIncomeForCs;
            mRelationship.SpousalSupportOrder = priorOrder;
            return nsi;
        }

        public decimal GetPercentOfCombinedSpendable(Partner p, IPartnerSettings pSettings, IPartnerSettings p2Settings)
        {
            return GetPercentOfCombinedSpendable(p);
        }

        /// <summary>
        /// Returns 0 when the combined or this partner's NSI is not positive, and 1 when the other
        /// partner's NSI is not positive, so the ratio stays within 0 to 1 in those cases. Example:
        /// NSI 3000 and 1000 give 3000 / 4000 = 0.75. Each GetNsi call recomputes GNI.
        /// </summary>
        public decimal GetPercentOfCombinedSpendable(Partner p)
        {
            decimal combinedNsi = CombinedNsi;
            decimal nsi = GetNsi(p);
            if (combinedNsi <= 0 || nsi <= 0) return 0;
            if (GetNsi(p.SupportPartner) <= 0) return 1;
            return nsi / combinedNsi;
        }

        /// <summary>
        /// Total savings below 1 return 0, which also avoids dividing by zero; p must already be a
        /// key of PartnerNsiSavings.
        /// </summary>
        public decimal GetPercentSavedNsiOverGuideline(Partner p)
        {
            decimal totalSavings = CombinedNsiSavings;
            if (totalSavings < 1) return 0;
            return PartnerNsiSavings[p] / totalSavings;
        }

        /// <summary>
        /// Cost = net support this partner owes plus its guideline tax liability under this
        /// result's tax package, minus its presupport tax liability. Example: owes 1000 net, tax
        /// 3000 now against 3400 before, gives 1000 + 3000 - 3400 = 600.
        /// </summary>
        public decimal GetPaymentCost(Partner p)
        {
            decimal cost = mPartnerResults[p.Id].TotalSupportOwed - mPartnerResults[p.SupportPartner.Id].TotalSupportOwed;
            cost += SupportUtility.ComputeGuidelineTaxLiability(
                    p, (PartnerSettings)mBaseCase.PartnerSettings[p], mFinances.PartnerFinances[p.Id].TaxPackage).ProratedTotal;
            cost -= mGdlResults.PresupportFinances.PartnerFinances[p.Id].TaxLiability.ProratedTotal;
            return cost;
        }

        /// <summary>
        /// Returns the total support owed by this partner net of the support owed to this partner.
        /// If the support is payable to this partner, the net is negative.
        /// If the support is payable by this partner, the net is positive.
        /// </summary>
        public decimal GetNetSupportOwed(Partner p)
        {
            // The same spousal support order swap as GetNsi, so the totals are read while this
            // result is the active order.
            ISpousalSupportOrder priorOrder = mRelationship.SpousalSupportOrder;
            mRelationship.SpousalSupportOrder = this;
            decimal totalOwed = mPartnerResults[p.Id].TotalSupportOwed - mPartnerResults[mRelationship.GetMyPartner(p).Id].TotalSupportOwed;
            mRelationship.SpousalSupportOrder = priorOrder;
            return totalOwed;
        }

        /// <summary>
        /// Besides returning GNI, this writes the used guideline deduction and the clamped hardship
        /// deduction into this result's finances for p, so calling it changes state that later
        /// reads of those finances see.
        /// </summary>
        public decimal GetGni(Partner p)
        {
            FsPartnerFinances partnerFinances = mFinances.PartnerFinances[p.Id];
            PartnerSupportFinances pg = mGdlResults.Finances.PartnerFinances[p.Id];
            PartnerSettings partnerSettings = mBaseCase.PartnerSettings[p] as PartnerSettings;

            // Use the GdlRates to set taxes
            partnerFinances.UsedGuidelineDeduction = pg.UsedStaticGuidelineDeduction;
            TaxLiability taxLiability = SupportUtility.ComputeGuidelineTaxLiability(p, partnerSettings, partnerFinances.TaxPackage);

            // Compute the GNI using the combination of the FS and GL rates
            decimal gniTot = SupportUtility.ComputeGuidelineGrossIncome(p, partnerSettings) - taxLiability.ProratedTotal
                    - pg.UsedStaticGuidelineDeduction;
            // Hardship is clamped to the range from 0 to gniTot. Example: gniTot 2000 with 2500
            // allowed uses 2000 and returns 0. A gniTot of -300 uses no hardship and returns -300.
            decimal hardship = pg.AllowedHardshipDeduction;

            if (gniTot <= 0)
            {
                hardship = 0;
            }
            else if (hardship > gniTot)
            {
                hardship = gniTot;
            }
            partnerFinances.UsedHardshipDeduction = hardship;

            return gniTot - hardship;
        }

        /// <summary>
        /// With PartnerSettings arguments, overload resolution picks this method, which ignores
        /// them and returns this result's CombinedNsi; the IPartnerSettings overload below asks the
        /// guideline results instead.
        /// </summary>
        public decimal GetCombinedNsi(PartnerSettings p1Settings, PartnerSettings p2Settings)
        {
            return CombinedNsi;
        }

        #endregion

        #region Derived Accessors

        /// <summary>
        /// Recomputes both partners' NSI on every read, including the GNI side effects on finances.
        /// </summary>
        public decimal CombinedNsi
        {
            get { return GetNsi(mRelationship.Partner1) + GetNsi(mRelationship.Partner2); }
        }

        public Partner HiNetEarner
        {
            get
            {
                // Compares GNI before support. A tie gives null here,
                // which the Effective variants resolve to Partner1.
                decimal gni1 = GetGni(mRelationship.Partner1);
                decimal gni2 = GetGni(mRelationship.Partner2);
                if (gni1 > gni2)
                {
                    return mRelationship.Partner1;
                }
                else if (gni1 < gni2)
                {
                    return mRelationship.Partner2;
                }
                return null;
            }
        }

        /// <summary>
        /// Null on a GNI tie, like HiNetEarner.
        /// </summary>
        public Partner LoNetEarner
        {
            get
            {
                Partner p = HiNetEarner;
                if (p == null) return null;
                return mRelationship.GetMyPartner(p);
            }
        }

        public Partner EffectiveHiNetEarner
        {
            get
            {
                Partner p = HiNetEarner;
                if (p == null) return mRelationship.Partner1;
                return p;
            }
        }

        /// <summary>
        /// Because EffectiveHiNetEarner is never null, this always names the other partner, which
        /// is Partner2 on a tie.
        /// </summary>
        public Partner EffectiveLoNetEarner
        {
            get { return mRelationship.GetMyPartner(EffectiveHiNetEarner); }
        }

        /// <summary>
        /// Maps the guideline's effective high earner by id to the base case's Partner object, so
        /// it comes from the same relationship as the payor fields it is compared with below.
        /// </summary>
        public Partner BaseHiEarner
        {
            get { return mBaseCase.PrimaryRelationship.GetPartner(mGdlResults.Finances.EffectiveHiEarner.Id); }
        }

        public Partner BaseLoEarner
        {
            get { return mBaseCase.PrimaryRelationship.GetPartner(mGdlResults.Finances.EffectiveLoEarner.Id); }
        }

        #endregion

        public List<FsTaxRecord> FsTaxTable
        {
            get { return mFsTaxTable; }
        }

        public int OptimalFsTaxIndex
        {
            get { return mOptimalFsTaxIndex; }
            set { mOptimalFsTaxIndex = value; }
        }

        /// <summary>
        /// Throws if the table is empty or the index is out of range.
        /// </summary>
        public FsTaxRecord OptimalFs
        {
            get
            {
                return mFsTaxTable[mOptimalFsTaxIndex];
            }
        }

        /// <summary>
        /// Null when no deductible payor is recorded; the payee variants below behave the same way.
        /// </summary>
        public PartnerSupportResults DeductiblePayorResults
        {
            get
            {
                if (DeductiblePayor != null)
                {
                    return mPartnerResults[DeductiblePayor.Id];
                }
                return null;
            }
        }

        public PartnerSupportResults DeductiblePayeeResults
        {
            get
            {
                if (DeductiblePayee != null)
                {
                    return mPartnerResults[DeductiblePayee.Id];
                }
                return null;
            }
        }

        public PartnerSupportResults NondeductiblePayorResults
        {
            get
            {
                if (NondeductiblePayor != null)
                {
                    return mPartnerResults[NondeductiblePayor.Id];
                }
                return null;
            }
        }

        public PartnerSupportResults NondeductiblePayeeResults
        {
            get
            {
                if (NondeductiblePayee != null)
                {
                    return mPartnerResults[NondeductiblePayee.Id];
                }
                return null;
            }
        }

        /// <summary>
        /// Always a magnitude taken from the payor's owed amount; 0 when there is no payor.
        /// </summary>
        public decimal NetDeductibleSupport
        {
            get
            {
                if (DeductiblePayor != null)
                {
                    return DeductiblePayorResults.DeductibleSupportOwed;
                }
                return 0;
            }
        }

        public decimal NetNondeductibleSupport
        {
            get
            {
                if (NondeductiblePayor != null)
                {
                    return NondeductiblePayorResults.NondeductibleSupportOwed;
                }
                return 0;
            }
        }

        /// <summary>
        /// Example: the high earner pays 1000 deductible and the low earner pays 400 nondeductible,
        /// so the relative total is 1000 - 400 = 600 and this returns 600.
        /// </summary>
        public decimal NetTotalSupport
        {
            get { return Math.Abs(RelativeNetTotalSupport); }
        }

        /// <summary>
        /// Positive means the base high earner pays on net, negative means the base low earner
        /// does.
        /// </summary>
        public decimal RelativeNetTotalSupport
        {
            get { return RelativeNetDeductibleSupport + RelativeNetNondeductibleSupport; }
        }

        /// <summary>
        /// Null when the two kinds of support cancel exactly; otherwise the sign of the relative
        /// total selects the high or low earner.
        /// </summary>
        public Partner TotalSupportPayor
        {
            get
            {
                decimal netTotal = RelativeNetTotalSupport;
                if (netTotal == 0) return null;
                if (netTotal > 0) return BaseHiEarner;
                return BaseLoEarner;
            }
        }

        /// <summary>
        /// The sign flips whenever the deductible payor is not the base high earner.
        /// </summary>
        public decimal RelativeNetDeductibleSupport
        {
            get
            {
                decimal ss = NetDeductibleSupport;
                if (ss != 0 && BaseHiEarner != DeductiblePayor)
                {
                    ss *= -1;
                }
                return ss;
            }
        }

        public decimal RelativeNetNondeductibleSupport
        {
            get
            {
                decimal cs = NetNondeductibleSupport;
                if (cs != 0 && BaseHiEarner != NondeductiblePayor)
                {
                    cs *= -1;
                }
                return cs;
            }
        }

        /// <summary>
        /// Only stored here; the value comes from whoever sets it, and
        /// GetPercentSavedNsiOverGuideline divides by it.
        /// </summary>
        public decimal CombinedNsiSavings
        {
            get { return mCombinedNsiSavings; }
            set { mCombinedNsiSavings = value; }
        }

        /// <summary>
        /// This dictionary maps the savings of PartnerNsi over the expected guideline amount.
        /// </summary>
        public Dictionary<Partner, decimal> PartnerNsiSavings
        {
            get { return mPartnerNsiSavings; }
        }

        /// <summary>
        /// This dictionary maps the value of the federal tax exemption for dependents.
        /// </summary>
        public Dictionary<Partner, decimal> PartnerDependentExemptionValue
        {
            get { return mPartnerDependentExemptionValue; }
        }

        /// <summary>
        /// Shares its field with DeductiblePayor. Setting it changes only the payor, not the
        /// amounts stored in PartnerResults.
        /// </summary>
        public Partner SsPayor
        {
            get { return mDeductiblePayor; }
            set { mDeductiblePayor = value; }
        }

        public Partner SsPayee
        {
            get
            {
                if (mDeductiblePayor != null)
                {
                    return mRelationship.GetMyPartner(mDeductiblePayor);
                }
                return null;
            }
        }

        /// <summary>
        /// Alias of SsPayor, and DeductiblePayee is an alias of SsPayee, so both names always
        /// agree.
        /// </summary>
        public Partner DeductiblePayor
        {
            get { return SsPayor; }
            set { SsPayor = value; }
        }

        public Partner DeductiblePayee
        {
            get { return SsPayee; }
        }

        /// <summary>
        /// Shares its field with NondeductiblePayor; setting it does not move the owed amounts.
        /// </summary>
        public Partner CsPayor
        {
            get { return mNondeductiblePayor; }
            set { mNondeductiblePayor = value; }
        }

        public Partner CsPayee
        {
            get
            {
                if (mNondeductiblePayor != null)
                {
                    return mRelationship.GetMyPartner(mNondeductiblePayor);
                }
                return null;
            }
        }

        public Partner NondeductiblePayor
        {
            get { return CsPayor; }
            set { CsPayor = value; }
        }

        public Partner NondeductiblePayee
        {
            get { return CsPayee; }
        }

        public Dictionary<string, PartnerSupportResults> PartnerResults
        {
            get { return mPartnerResults; }
        }

        #region IGdlSupportResults Members

        /// <summary>
        /// The explicit interface implementation exposes the guideline finances, while the public
        /// Finances property exposes this result's family support finances.
        /// </summary>
        IGdlSupportFinances IGdlSupportResults.Finances
        {
            get { return mGdlResults.Finances; }
        }

        /// <summary>
        /// From here on, members of the guideline results interface that this result does not model
        /// throw NotSupportedException.
        /// </summary>
        public IGdlSupportFinances PresupportFinances
        {
            get { throw new NotSupportedException(); }
        }

        public IGdlSupportFinances UnadjustedFinances
        {
            get { throw new NotSupportedException(); }
        }

        public IGdlSupportFinances AdjustedFinances
        {
            get { throw new NotSupportedException(); }
        }

        public IGdlSupportFinances GuidelineFinances
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Child support maps to the nondeductible payment and spousal support to the deductible
        /// payment.
        /// </summary>
        public decimal NetChildSupport
        {
            get { return this.NetNondeductibleSupport; }
        }

        public decimal NetSpousalSupport
        {
            get { return this.NetDeductibleSupport; }
        }

        public decimal NetAddonSupport
        {
            get { throw new NotSupportedException(); }
        }

        public decimal NetPresumedChildSupport
        {
            get { throw new NotSupportedException(); }
        }

        public Partner PresumedCsPayor
        {
            get { throw new NotSupportedException(); }
        }

        public decimal GetRelativePresumedChildSupportForChild(Child k)
        {
            throw new NotSupportedException();
        }

        public Partner GetPresumedChildSupportPayorForChild(Child k)
        {
            throw new NotSupportedException();
        }

        public decimal RelativeNetChildSupport
        {
            get { throw new NotSupportedException(); }
        }

        public decimal RelativeNetSpousalSupport
        {
            get { throw new NotSupportedException(); }
        }

        public decimal RelativeNetAddonSupport
        {
            get { throw new NotSupportedException(); }
        }

        public decimal RelativeNetPresumedChildSupport
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Positive when p is the child support payor and negative otherwise, while a null p
        /// returns the unsigned amount. A nonzero amount is always set together with a payor by
        /// SetNondeductibleSupportPayment.
        /// </summary>
        public decimal GetNetChildSupportRelativeTo(Partner p)
        {
            decimal cs = this.NetChildSupport;
            if (cs != 0 && p != null && p.Id != CsPayor.Id)
            {
                cs *= -1;
            }
            return cs;
        }

        /// <summary>
        /// Same sign rule as the child support variant, using the deductible payment and its payor.
        /// </summary>
        public decimal GetNetSpousalSupportRelativeTo(Partner p)
        {
            decimal ss = this.NetSpousalSupport;
            if (ss != 0 && p != null && p.Id != SsPayor.Id)
            {
                ss *= -1;
            }
            return ss;
        }

        public decimal GetNetAddonSupportRelativeTo(Partner p)
        {
            throw new NotSupportedException();
        }

        public decimal GetNetPresumedChildSupportRelativeTo(Partner p)
        {
            throw new NotSupportedException();
        }

        public decimal GetNetTotalSupportRelativeTo(Partner p)
        {
            throw new NotSupportedException();
        }

        public decimal GetRelativeAddonSupportForChild(Child k)
        {
            throw new NotSupportedException();
        }

        public decimal GetNetAddonForChild(Child k)
        {
            throw new NotSupportedException();
        }

        public Partner GetAddonPayorForChild(Child k)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Delegates to the guideline results, so it can differ from CombinedNsi for the same case.
        /// </summary>
        public decimal GetCombinedNsi(IPartnerSettings p1Settings, IPartnerSettings p2Settings)
        {
            return mGdlResults.GetCombinedNsi(p1Settings, p2Settings);
        }

        public bool SsIsAdjusted
        {
            get { throw new NotSupportedException(); }
        }

        public decimal[] ChildSupportLowIncomeRange
        {
            get { throw new NotSupportedException(); }
        }

        public decimal LirThreshold
        {
            get { throw new NotSupportedException(); }
        }

        public decimal StatutoryLirThreshold
        {
            get { throw new NotSupportedException(); }
        }

        public ChildSupportLirAdjustment EffectiveCsLowIncomeRange
        {
            get { throw new NotSupportedException(); }
        }

        public bool QualifiesForLirAdjustment
        {
            get { throw new NotSupportedException(); }
        }

        public IGdlSupportResults GetSnapshot(GlCalcStage stage)
        {
            throw new NotSupportedException();
        }

        public void AddMessage(west.MsgContext ctx, MsgSeverity svr, string msg)
        {
            throw new NotSupportedException();
        }
        public void ClearChildSupport()
        {
            throw new NotSupportedException();
        }
        public PartnerSupportResults CsPayorResults
        {
            get { throw new NotSupportedException(); }
        }
        public PartnerSupportResults CsPayeeResults
        {
            get { throw new NotSupportedException(); }
        }
        public Partner AddonPayor
        {
            get { throw new NotSupportedException(); }
        }
        public Partner AddonPayee
        {
            get { throw new NotSupportedException(); }
        }
        public CsStatus ChildSupportStatus
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }
        public bool CsIsValid
        {
            get { throw new NotSupportedException(); }
        }
        public void SetChildSupportPayment(Partner payor, decimal amount)
        {
            throw new NotSupportedException();
        }
        public void ClearSpousalSupport()
        {
            throw new NotSupportedException();
        }
        public SsCalcStatus SpousalSupportCalcStatus
        {
            get { throw new NotSupportedException(); }
        }
        public bool SsIsValid
        {
            get { throw new NotSupportedException(); }
        }
        /// <summary>
        /// Cloning is not supported even though ICloneable is implemented.
        /// </summary>
        public object Clone()
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}

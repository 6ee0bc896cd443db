using System;
using System.Collections.Generic;
using NLog;
using west.support.state;

namespace west.support.state.ca
{
    /// <summary>
    /// California guideline results: child support, spousal support and add-ons between the two
    /// partners of the primary relationship, with the finances they were computed from. All
    /// amounts are yearly. Partners and children are matched by Id, so a result can be read with
    /// the partners of a cloned case.
    /// 
    /// The results are also the spousal support order: while the calculator computes taxes, the
    /// relationship's SpousalSupportOrder points here, and the partners read the spousal support
    /// from PartnerResults.
    /// 
    /// Relative amounts are signed from the point of view of the higher earner of Finances
    /// (EffectiveHiEarner): positive when that partner pays.
    /// </summary>
    public class GdlSupportResults : IGdlSupportResults
    {
        private static Logger sLog = LogManager.GetCurrentClassLogger();

        private int mYear;
        private PersonalRelationship mRelationship;
        private SupportFinancesBase mFinances;
        private Dictionary<string, PartnerSupportResults> mPartnerResults = new Dictionary<string, PartnerSupportResults>();

        private Partner mCsPayor;
        private Partner mSsPayor;
        private CsStatus mCsStatus = CsStatus.Valid;
        private SsCalcStatus mSsStatus = SsCalcStatus.Disabled;
        private bool mSsIsAdjusted;

        private decimal[] mLirRange = new decimal[] { 0, 0 };
        private ChildSupportLirAdjustment mEffectiveLir = ChildSupportLirAdjustment.None;
        private decimal mLirThreshold;
        private decimal mStatutoryLirThreshold;
        private bool mQualifiesForLir;

        // One entry per calculation stage, shared by the results and all their snapshots.
        private Dictionary<GlCalcStage, GdlSupportResults> mSnapshots = new Dictionary<GlCalcStage, GdlSupportResults>();

        public GdlSupportResults(int year, PersonalRelationship relationship)
        {
            mYear = year;
            mRelationship = relationship;
            mFinances = new SupportFinancesBase(relationship);
            foreach (Partner p in relationship.Partners)
            {
                mPartnerResults[p.Id] = new PartnerSupportResults(p, relationship);
            }
        }

        #region Filled by the calculator

        internal void SetFinances(SupportFinancesBase finances)
        {
            mFinances = finances;
        }

        internal void TakeSnapshot(GlCalcStage stage)
        {
            mSnapshots[stage] = (GdlSupportResults)Clone();
        }

        internal bool SsIsAdjustedValue
        {
            set { mSsIsAdjusted = value; }
        }

        internal SsCalcStatus SsStatus
        {
            set { mSsStatus = value; }
        }

        /// <summary>
        /// Sets the spousal support; a negative amount is paid by the other partner.
        /// </summary>
        internal void SetSpousalSupportPayment(Partner payor, decimal amount)
        {
            ClearSpousalSupport();
            if (payor == null || amount == 0)
                return;
            if (amount < 0)
            {
                payor = mRelationship.GetMyPartner(payor);
                amount = -amount;
            }
            mSsPayor = mRelationship.GetPartner(payor.Id);
            mPartnerResults[payor.Id].SSOwed = amount;
        }

        /// <summary>
        /// Writes the child support of one stage: the amount and its allocation to the children,
        /// and the low-income figures.
        /// </summary>
        internal void SetChildSupport(ChildSupportFigures cs)
        {
            SetChildSupportPayment(cs.Payor, cs.Amount);
            mCsStatus = cs.Status;

            foreach (PartnerSupportResults psr in mPartnerResults.Values)
            {
                foreach (PerChildSupportResults pcr in psr.PerChildResults.Values)
                    pcr.ClearCsAllocated();
            }
            if (mCsPayor != null)
            {
                PartnerSupportResults payorResults = mPartnerResults[mCsPayor.Id];
                payorResults.CSAllocated = cs.Amount;
                foreach (KeyValuePair<string, decimal> kv in cs.PerChild)
                {
                    if (payorResults.PerChildResults.ContainsKey(kv.Key))
                        payorResults.PerChildResults[kv.Key].CsAllocated = kv.Value;
                }
            }
            foreach (KeyValuePair<string, ChildFinances> kv in mFinances.ChildFinances)
            {
                decimal due = cs.PerChild.ContainsKey(kv.Key) ? cs.PerChild[kv.Key] : 0;
                kv.Value.ChildSupportDue = due;
                kv.Value.ChildSupportPayor = due != 0 ? mCsPayor : null;
            }

            mLirRange = new decimal[] { cs.LirRange[0], cs.LirRange[1] };
            mEffectiveLir = cs.EffectiveLir;
            mLirThreshold = cs.LirThreshold;
            mStatutoryLirThreshold = cs.StatutoryLirThreshold;
            mQualifiesForLir = cs.QualifiesForLir;

            foreach (Partner p in mRelationship.Partners)
            {
                PartnerSupportFinances f = mFinances.PartnerFinances[p.Id];
                Partner other = mRelationship.GetMyPartner(p);
                f.CsOwed = mPartnerResults[p.Id].CSOwed;
                f.CsDue = mPartnerResults[other.Id].CSOwed;
                f.SsOwed = mPartnerResults[p.Id].SSOwed;
                f.SsDue = mPartnerResults[other.Id].SSOwed;
            }
        }

        /// <summary>
        /// Records the add-on amount one partner owes the other for one child.
        /// </summary>
        internal void SetAddon(Child k, Partner payor, decimal amount)
        {
            ChildFinances cf = mFinances.ChildFinances[k.Id];
            cf.AddonsDue = amount;
            cf.AddonsPayor = payor == null ? null : mRelationship.GetPartner(payor.Id);
            if (payor != null)
                mPartnerResults[payor.Id].PerChildResults[k.Id].AddonsOwed = amount;
        }

        internal void ClearAddons()
        {
            foreach (PartnerSupportResults psr in mPartnerResults.Values)
                psr.ClearAddons();
            foreach (ChildFinances cf in mFinances.ChildFinances.Values)
            {
                cf.AddonsDue = 0;
                cf.AddonsPayor = null;
            }
        }

        #endregion

        #region helpers

        private Partner Other(Partner p)
        {
            return mRelationship.GetMyPartner(p);
        }

        private Partner ReferencePartner
        {
            get { return mFinances.EffectiveHiEarner; }
        }

        /// <summary>
        /// The amount signed from p's side: positive when p is the payor.
        /// </summary>
        private static decimal signedFor(Partner p, decimal amount, Partner payor)
        {
            if (amount == 0 || payor == null)
                return 0;
            return p.Id == payor.Id ? amount : -amount;
        }

        /// <summary>
        /// Same as signedFor, but a null partner gets the plain amount.
        /// </summary>
        private static decimal relativeTo(Partner p, decimal amount, Partner payor)
        {
            if (p == null)
                return amount;
            return signedFor(p, amount, payor);
        }

        /// <summary>
        /// Who pays an amount signed from the reference partner's side.
        /// </summary>
        private Partner payorOfRelative(decimal relative)
        {
            if (relative == 0) return null;
            return relative > 0 ? ReferencePartner : Other(ReferencePartner);
        }

        /// <summary>
        /// Support p owes less support owed to p, add-ons included.
        /// </summary>
        private decimal netSupportOwed(Partner p)
        {
            return mPartnerResults[p.Id].TotalSupportOwed - mPartnerResults[Other(p).Id].TotalSupportOwed;
        }

        #endregion

        #region ISupportResults

        public int Year
        {
            get { return mYear; }
            set { mYear = value; }
        }

        /// <summary>
        /// Net support paid plus the taxes over those owed before any support.
        /// </summary>
        public decimal GetPaymentCost(Partner p)
        {
            decimal cost = netSupportOwed(p);
            cost += mFinances.PartnerFinances[p.Id].TaxLiability.ProratedTotal;
            cost -= PresupportFinances.PartnerFinances[p.Id].TaxLiability.ProratedTotal;
            return cost;
        }

        /// <summary>
        /// Net spendable income: guideline net income, plus income imputed for child support, less
        /// the net support paid.
        /// </summary>
        public decimal GetNsi(Partner p, IPartnerSettings pSettings)
        {
            return mFinances.PartnerFinances[p.Id].Gni + p.ImputedIncomeForCs - netSupportOwed(p);
        }

        public decimal GetPercentOfCombinedSpendable(Partner p, IPartnerSettings pSettings, IPartnerSettings p2Settings)
        {
            decimal nsi = GetNsi(p, pSettings);
            decimal combined = nsi + GetNsi(Other(p), p2Settings);
            if (combined <= 0 || nsi <= 0) return 0;
            if (GetNsi(Other(p), p2Settings) <= 0) return 1;
            return nsi / combined;
        }

        #endregion

        #region IGdlSupportResults

        public IGdlSupportFinances Finances
        {
            get { return mFinances; }
        }

        private IGdlSupportFinances stageFinances(GlCalcStage stage)
        {
            return mSnapshots.ContainsKey(stage) ? mSnapshots[stage].mFinances : mFinances;
        }

        public IGdlSupportFinances PresupportFinances
        {
            get { return stageFinances(GlCalcStage.PreSupport); }
        }

        public IGdlSupportFinances UnadjustedFinances
        {
            get { return stageFinances(GlCalcStage.Unadjusted); }
        }

        public IGdlSupportFinances AdjustedFinances
        {
            get { return stageFinances(GlCalcStage.Adjusted); }
        }

        public IGdlSupportFinances GuidelineFinances
        {
            get { return stageFinances(GlCalcStage.Final); }
        }

        public IGdlSupportResults GetSnapshot(GlCalcStage stage)
        {
            return mSnapshots.ContainsKey(stage) ? mSnapshots[stage] : this;
        }

        public decimal NetChildSupport
        {
            get { return mCsPayor == null ? 0 : mPartnerResults[mCsPayor.Id].CSOwed; }
        }

        public decimal NetSpousalSupport
        {
            get { return mSsPayor == null ? 0 : mPartnerResults[mSsPayor.Id].SSOwed; }
        }

        /// <summary>
        /// The add-ons owed by partner 1 net of those owed by partner 2, signed for partner 1.
        /// </summary>
        private decimal p1NetAddons
        {
            get
            {
                return mPartnerResults[mRelationship.Partner1.Id].AddonSupportOwed
                     - mPartnerResults[mRelationship.Partner2.Id].AddonSupportOwed;
            }
        }

        public decimal NetAddonSupport
        {
            get { return Math.Abs(p1NetAddons); }
        }

        public Partner AddonPayor
        {
            get
            {
                decimal net = p1NetAddons;
                if (net == 0) return null;
                return net > 0 ? mRelationship.Partner1 : mRelationship.Partner2;
            }
        }

        public Partner AddonPayee
        {
            get
            {
                Partner payor = AddonPayor;
                return payor == null ? null : Other(payor);
            }
        }

        public decimal NetPresumedChildSupport
        {
            get { return Math.Abs(RelativeNetPresumedChildSupport); }
        }

        public Partner PresumedCsPayor
        {
            get { return payorOfRelative(RelativeNetPresumedChildSupport); }
        }

        public decimal RelativeNetChildSupport
        {
            get { return signedFor(ReferencePartner, NetChildSupport, mCsPayor); }
        }

        public decimal RelativeNetSpousalSupport
        {
            get { return signedFor(ReferencePartner, NetSpousalSupport, mSsPayor); }
        }

        public decimal RelativeNetAddonSupport
        {
            get { return signedFor(ReferencePartner, NetAddonSupport, AddonPayor); }
        }

        /// <summary>
        /// What the payer is presumed to pay: the basic child support (after any low-income
        /// adjustment) plus the add-ons.
        /// </summary>
        public decimal RelativeNetPresumedChildSupport
        {
            get { return RelativeNetChildSupport + RelativeNetAddonSupport; }
        }

        public decimal RelativeNetTotalSupport
        {
            get { return RelativeNetChildSupport + RelativeNetSpousalSupport + RelativeNetAddonSupport; }
        }

        public decimal NetTotalSupport
        {
            get { return Math.Abs(RelativeNetTotalSupport); }
        }

        public Partner TotalSupportPayor
        {
            get { return payorOfRelative(RelativeNetTotalSupport); }
        }

        public decimal GetNetChildSupportRelativeTo(Partner p)
        {
            return relativeTo(p, NetChildSupport, mCsPayor);
        }

        public decimal GetNetSpousalSupportRelativeTo(Partner p)
        {
            return relativeTo(p, NetSpousalSupport, mSsPayor);
        }

        public decimal GetNetAddonSupportRelativeTo(Partner p)
        {
            return relativeTo(p, NetAddonSupport, AddonPayor);
        }

        public decimal GetNetPresumedChildSupportRelativeTo(Partner p)
        {
            return relativeTo(p, NetPresumedChildSupport, PresumedCsPayor);
        }

        public decimal GetNetTotalSupportRelativeTo(Partner p)
        {
            return relativeTo(p, NetTotalSupport, TotalSupportPayor);
        }

        /// <summary>
        /// The child's share of the basic child support plus the child's add-ons.
        /// </summary>
        public decimal GetRelativePresumedChildSupportForChild(Child k)
        {
            ChildFinances cf = mFinances.ChildFinances[k.Id];
            return signedFor(ReferencePartner, cf.ChildSupportDue, cf.ChildSupportPayor) + GetRelativeAddonSupportForChild(k);
        }

        public Partner GetPresumedChildSupportPayorForChild(Child k)
        {
            return payorOfRelative(GetRelativePresumedChildSupportForChild(k));
        }

        public decimal GetRelativeAddonSupportForChild(Child k)
        {
            ChildFinances cf = mFinances.ChildFinances[k.Id];
            return signedFor(ReferencePartner, cf.AddonsDue, cf.AddonsPayor);
        }

        public decimal GetNetAddonForChild(Child k)
        {
            return mFinances.ChildFinances[k.Id].AddonsDue;
        }

        public Partner GetAddonPayorForChild(Child k)
        {
            return mFinances.ChildFinances[k.Id].AddonsPayor;
        }

        public decimal GetCombinedNsi(IPartnerSettings p1Settings, IPartnerSettings p2Settings)
        {
            return GetNsi(mRelationship.Partner1, p1Settings) + GetNsi(mRelationship.Partner2, p2Settings);
        }

        public bool SsIsAdjusted
        {
            get { return mSsIsAdjusted; }
        }

        /// <summary>
        /// Lowest and highest child support the low-income adjustment allows, in that order.
        /// </summary>
        public decimal[] ChildSupportLowIncomeRange
        {
            get { return mLirRange; }
        }

        public ChildSupportLirAdjustment EffectiveCsLowIncomeRange
        {
            get { return mEffectiveLir; }
        }

        public decimal LirThreshold
        {
            get { return mLirThreshold; }
        }

        public decimal StatutoryLirThreshold
        {
            get { return mStatutoryLirThreshold; }
        }

        public bool QualifiesForLirAdjustment
        {
            get { return mQualifiesForLir; }
        }

        #endregion

        #region IChildSupportResult, ISpousalSupportResult, ISpousalSupportOrder

        /// <summary>
        /// Messages go to the log, at the level of their severity.
        /// </summary>
        public void AddMessage(MsgContext ctx, MsgSeverity svr, string msg)
        {
            switch (svr)
            {
                case MsgSeverity.Error:
                    sLog.Error("{0}: {1}", ctx, msg);
                    break;
                case MsgSeverity.Warning:
                    sLog.Warn("{0}: {1}", ctx, msg);
                    break;
                default:
                    sLog.Info("{0}: {1}", ctx, msg);
                    break;
            }
        }

        public void ClearChildSupport()
        {
            foreach (PartnerSupportResults psr in mPartnerResults.Values)
                psr.ClearChildSupport();
            mCsPayor = null;
        }

        public void ClearSpousalSupport()
        {
            foreach (PartnerSupportResults psr in mPartnerResults.Values)
                psr.ClearSpousalSupport();
            mSsPayor = null;
        }

        public Partner CsPayor
        {
            get { return mCsPayor; }
            set { mCsPayor = value; }
        }

        public Partner CsPayee
        {
            get { return mCsPayor == null ? null : Other(mCsPayor); }
        }

        public PartnerSupportResults CsPayorResults
        {
            get { return mCsPayor == null ? null : mPartnerResults[mCsPayor.Id]; }
        }

        public PartnerSupportResults CsPayeeResults
        {
            get { return mCsPayor == null ? null : mPartnerResults[Other(mCsPayor).Id]; }
        }

        public CsStatus ChildSupportStatus
        {
            get { return mCsStatus; }
            set { mCsStatus = value; }
        }

        public bool CsIsValid
        {
            get { return mCsStatus == CsStatus.Valid; }
        }

        /// <summary>
        /// Sets the child support; a negative amount is paid by the other partner.
        /// </summary>
        public void SetChildSupportPayment(Partner payor, decimal amount)
        {
            ClearChildSupport();
            if (payor == null || amount == 0)
                return;
            if (amount < 0)
            {
                payor = Other(payor);
                amount = -amount;
            }
            mCsPayor = mRelationship.GetPartner(payor.Id);
            mPartnerResults[payor.Id].CSOwed = amount;
        }

        public Dictionary<string, PartnerSupportResults> PartnerResults
        {
            get { return mPartnerResults; }
        }

        public SsCalcStatus SpousalSupportCalcStatus
        {
            get { return mSsStatus; }
        }

        public bool SsIsValid
        {
            get { return mSsStatus != SsCalcStatus.InvalidCs; }
        }

        public Partner SsPayor
        {
            get { return mSsPayor; }
            set { mSsPayor = value; }
        }

        public Partner SsPayee
        {
            get { return mSsPayor == null ? null : Other(mSsPayor); }
        }

        /// <summary>
        /// Spousal support is the deductible support and child support the nondeductible support,
        /// as PartnerSupportResults stores them.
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

        public Partner NondeductiblePayor
        {
            get { return CsPayor; }
            set { CsPayor = value; }
        }

        public Partner NondeductiblePayee
        {
            get { return CsPayee; }
        }

        #endregion

        #region ICloneable

        /// <summary>
        /// Copies the figures and finances, so the copy keeps them when these results change. The
        /// relationship, the partners and the tax packages are shared, and so is the table of stage
        /// snapshots.
        /// </summary>
        public object Clone()
        {
            GdlSupportResults copy = (GdlSupportResults)MemberwiseClone();
            copy.mFinances = (SupportFinancesBase)mFinances.Clone();
            copy.mPartnerResults = new Dictionary<string, PartnerSupportResults>();
            foreach (KeyValuePair<string, PartnerSupportResults> kv in mPartnerResults)
                copy.mPartnerResults[kv.Key] = (PartnerSupportResults)kv.Value.Clone();
            copy.mLirRange = (decimal[])mLirRange.Clone();
            return copy;
        }

        #endregion
    }
}

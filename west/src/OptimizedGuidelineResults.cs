/*
 * Wraps one support result with the best and baseline support cases, and adds per-partner savings
 * figures that the caller fills in. Every interface member passes straight through to the wrapped
 * result, and setters write into that shared object. The savings properties are the only state
 * this class owns. PercentSavedNsiOverGuideline turns the caller's savings into shares of the
 * combined figure. ExemptionReleases counts Form 8332 releases per parent from the best case's
 * children.
 */
using System;
using System.Collections.Generic;
using west.support.state;
using west.support;

namespace west
{
    /// <summary>
    /// Wraps a support result chosen by optimization together with the best case and the baseline
    /// case. Result members pass through to the wrapped result; savings data is held here and
    /// filled by the caller.
    /// </summary>
    public class OptimizedGuidelineResults : IGdlSupportResults, ICloneable
    {
        /// <summary>
        /// The three references are stored, not copied, so later changes to them show through.
        /// </summary>
        public OptimizedGuidelineResults(IGdlSupportResults results, SupportCase bestCase, SupportCase baseCase)
        {
            this.mResults = results;
            this.mCase = bestCase;
            this.mBaseCase = baseCase;
        }

        /// <summary>
        /// Read-only. The baseline case can only be supplied through the constructor and cannot be
        /// replaced afterwards.
        /// </summary>
        public SupportCase BaseCase
        {
            get
            {
                return this.mBaseCase;
            }
        }

        /// <summary>
        /// Setting this swaps the wrapped result, so every pass-through member after it reads the
        /// new object. The savings fields and the cases stay as they were.
        /// </summary>
        public IGdlSupportResults Results
        {
            get
            {
                return this.mResults;
            }

            set
            {
                this.mResults = value;
            }
        }

        /// <summary>
        /// ExemptionReleases reads this case, so a new value here changes the counts returned by
        /// the next read of that property.
        /// </summary>
        public SupportCase BestCase
        {
            get
            {
                return this.mCase;
            }

            set
            {
                this.mCase = value;
            }
        }

        /// <summary>
        /// Starts at 0 and stays there until the caller sets it. While it is below 1,
        /// PercentSavedNsiOverGuideline reports 0 for every partner.
        /// </summary>
        public decimal CombinedNsiSavings
        {
            get
            {
                return this.mCombinedNsiSavings;
            }

            set
            {
                this.mCombinedNsiSavings = value;
            }
        }

        /// <summary>
        /// There is no setter, so callers fill this same dictionary in place. Its keys decide which
        /// partners PercentSavedNsiOverGuideline reports on.
        /// </summary>
        public Dictionary<Partner, decimal> PartnerNsiSavings
        {
            get
            {
                return this.mPartnerNsiSavings;
            }
        }

        /// <summary>
        /// Like PartnerNsiSavings, this dictionary is created empty here and filled in place by the
        /// caller.
        /// </summary>
        public Dictionary<Partner, decimal> PartnerDependentExemptionValue
        {
            get
            {
                return this.mPartnerDependentExemptionValue;
            }
        }

        /// <summary>
        /// Builds a new dictionary of each partner's share of the combined savings on every read.
        /// Below 1 of combined savings, every share is 0, which also avoids dividing by zero. For
        /// example, 300 of 1,200 gives 0.25.
        /// </summary>
        public Dictionary<Partner, decimal> PercentSavedNsiOverGuideline
        {
            get
            {
                Dictionary<Partner, decimal> percents = new Dictionary<Partner, decimal>();
                // Cached once before the loop. The threshold test below still reads the property,
                // which returns the same field.
                decimal fullSavings = this.CombinedNsiSavings;
                // An empty PartnerNsiSavings gives an empty result, whatever the combined savings
                // are.
                foreach (Partner p in this.PartnerNsiSavings.Keys) {
                    // Zero, negative and fractional totals all fall here. For example, a combined
                    // saving of 0.50 gives every partner 0 rather than a share.
                    if (this.CombinedNsiSavings < new decimal(1)) {
                        percents[p] = 0;
                    } else {
                        // The share is not clamped. For example, a partner saving 1,500 against a
                        // combined 1,200 gets 1.25, and a negative partner saving gives a negative
                        // share.
                        percents[p] = this.PartnerNsiSavings[p] / fullSavings;
                    }
                }
                return percents;
            }
        }

        /// <summary>
        /// Counts, for each parent, the custodial children whose 8332 release is Yes. Only the
        /// difference is reported, against the parent with more. For example, counts of 3 and 1
        /// give partner 0 with 2 releases. Equal counts leave a fresh ExemptionReleases with
        /// nothing set.
        /// </summary>
        public ExemptionReleases ExemptionReleases
        {
            get
            {
                ExemptionReleases releases = new ExemptionReleases();
                // Slot i holds the count for PrimaryRelationship.Partners[i]. The loop below reads
                // only indexes 0 and 1, so the relationship needs at least two partners.
                int[] custodialChildCounts = new int[2];
                for (int i = 0; i <= 1; i++) {
                    // GetCustodialSupportChildren is called on the best case, so the counts follow
                    // whichever case BestCase holds at the time of the read.
                    foreach (Child c in this.mCase.GetCustodialSupportChildren(this.mCase.PrimaryRelationship.Partners[i])) {
                        // Every custodial child must have a ChildSettings entry, or the cast of
                        // the lookup fails.
                        ChildSettings chSettings = (ChildSettings)this.mCase.ChildSettings[c];
                        // Only an explicit Yes counts. Every other ThreeWayOption value leaves the
                        // count unchanged.
                        if (chSettings.User8332Release == ThreeWayOption.Yes) {
                            custodialChildCounts[i] = custodialChildCounts[i] + 1;
                        }
                    }
                }
                // A positive difference means partner 0 has more releasable exemptions. For
                // example, counts of 1 and 4 give -3.
                int releasableExemptions = custodialChildCounts[0] - custodialChildCounts[1];
                if (releasableExemptions > 0) {
                    releases.Partner = this.mCase.PrimaryRelationship.Partners[0];
                    releases.Releases = releasableExemptions;
                } else if (releasableExemptions < 0) {
                    releases.Partner = this.mCase.PrimaryRelationship.Partners[1];
                    releases.Releases = -releasableExemptions;
                }
                return releases;
            }
        }

        #region IGdlSupportResults Members

        /// <summary>
        /// The members in this region are explicit interface implementations. They can be reached
        /// only through an IGdlSupportResults reference, not on an OptimizedGuidelineResults
        /// variable.
        /// </summary>
        IGdlSupportFinances IGdlSupportResults.Finances
        {
            get
            {
                return this.mResults.Finances;
            }
        }

        IGdlSupportFinances IGdlSupportResults.PresupportFinances
        {
            get
            {
                return this.mResults.PresupportFinances;
            }
        }

        IGdlSupportFinances IGdlSupportResults.UnadjustedFinances
        {
            get
            {
                return this.mResults.UnadjustedFinances;
            }
        }

        IGdlSupportFinances IGdlSupportResults.AdjustedFinances
        {
            get
            {
                return this.mResults.AdjustedFinances;
            }
        }

        IGdlSupportFinances IGdlSupportResults.GuidelineFinances
        {
            get
            {
                return this.mResults.GuidelineFinances;
            }
        }

        decimal IGdlSupportResults.NetChildSupport
        {
            get
            {
                return this.mResults.NetChildSupport;
            }
        }

        decimal IGdlSupportResults.NetSpousalSupport
        {
            get
            {
                return this.mResults.NetSpousalSupport;
            }
        }

        decimal IGdlSupportResults.NetAddonSupport
        {
            get
            {
                return this.mResults.NetAddonSupport;
            }
        }

        decimal IGdlSupportResults.NetPresumedChildSupport
        {
            get
            {
                return this.mResults.NetPresumedChildSupport;
            }
        }

        Partner IGdlSupportResults.PresumedCsPayor
        {
            get
            {
                return this.mResults.PresumedCsPayor;
            }
        }

        decimal IGdlSupportResults.GetRelativePresumedChildSupportForChild(Child k)
        {
            return this.mResults.GetRelativePresumedChildSupportForChild(k);
        }

        Partner IGdlSupportResults.GetPresumedChildSupportPayorForChild(Child k)
        {
            return this.mResults.GetPresumedChildSupportPayorForChild(k);
        }

        decimal IGdlSupportResults.RelativeNetChildSupport
        {
            get
            {
                return this.mResults.RelativeNetChildSupport;
            }
        }

        decimal IGdlSupportResults.RelativeNetSpousalSupport
        {
            get
            {
                return this.mResults.RelativeNetSpousalSupport;
            }
        }

        decimal IGdlSupportResults.RelativeNetAddonSupport
        {
            get
            {
                return this.mResults.RelativeNetAddonSupport;
            }
        }

        decimal IGdlSupportResults.RelativeNetPresumedChildSupport
        {
            get
            {
                return this.mResults.RelativeNetPresumedChildSupport;
            }
        }

        /// <summary>
        /// These relative-support queries are public, so they can be called directly on this class.
        /// They still give exactly the wrapped result's answers.
        /// </summary>
        public decimal GetNetChildSupportRelativeTo(Partner p)
        {
            return this.mResults.GetNetChildSupportRelativeTo(p);
        }

        public decimal GetNetSpousalSupportRelativeTo(Partner p)
        {
            return this.mResults.GetNetSpousalSupportRelativeTo(p);
        }

        public decimal GetNetAddonSupportRelativeTo(Partner p)
        {
            return this.mResults.GetNetAddonSupportRelativeTo(p);
        }

        public decimal GetNetPresumedChildSupportRelativeTo(Partner p)
        {
            return this.mResults.GetNetPresumedChildSupportRelativeTo(p);
        }

        public decimal GetNetTotalSupportRelativeTo(Partner p)
        {
            return this.mResults.GetNetTotalSupportRelativeTo(p);
        }

        decimal IGdlSupportResults.GetRelativeAddonSupportForChild(Child k)
        {
            return this.mResults.GetRelativeAddonSupportForChild(k);
        }

        decimal IGdlSupportResults.GetNetAddonForChild(Child k)
        {
            return this.mResults.GetNetAddonForChild(k);
        }

        Partner IGdlSupportResults.GetAddonPayorForChild(Child k)
        {
            return this.mResults.GetAddonPayorForChild(k);
        }

        /// <summary>
        /// Declared through ISupportResults, so it needs a reference of that interface type. The
        /// partner settings are handed through unchanged.
        /// </summary>
        decimal ISupportResults.GetNsi(Partner p, IPartnerSettings pSettings)
        {
            return this.mResults.GetNsi(p, pSettings);
        }

        public decimal GetCombinedNsi(IPartnerSettings p1Settings, IPartnerSettings p2Settings)
        {
            return this.mResults.GetCombinedNsi(p1Settings, p2Settings);
        }

        public decimal GetPaymentCost(Partner p)
        {
            return this.mResults.GetPaymentCost(p);
        }

        public decimal GetPercentOfCombinedSpendable(Partner p, IPartnerSettings pSettings, IPartnerSettings p2Settings)
        {
            return this.mResults.GetPercentOfCombinedSpendable(p, pSettings, p2Settings);
        }

        /// <summary>
        /// The snapshot comes from the wrapped result and is not wrapped again. The cases and the
        /// savings data held here do not carry over to it.
        /// </summary>
        IGdlSupportResults IGdlSupportResults.GetSnapshot(GlCalcStage stage)
        {
            return this.mResults.GetSnapshot(stage);
        }

        #endregion

        #region IChildSupportResult Members

        /// <summary>
        /// The cast chooses the child-support AddMessage on the wrapped result.
        /// ISpousalSupportResult declares the same signature, so the call could otherwise be
        /// ambiguous.
        /// </summary>
        void IChildSupportResult.AddMessage(MsgContext ctx, MsgSeverity svr, string msg)
        {
            ((IChildSupportResult)this.mResults).AddMessage(ctx, svr, msg);
        }

        void IChildSupportResult.ClearChildSupport()
        {
            this.mResults.ClearChildSupport();
        }

        /// <summary>
        /// The setter writes into the wrapped result. Anyone else holding that result, including
        /// clones of this object, sees the new payor.
        /// </summary>
        Partner IChildSupportResult.CsPayor
        {
            get
            {
                return this.mResults.CsPayor;
            }
            set
            {
                this.mResults.CsPayor = value;
            }
        }

        Partner IChildSupportResult.CsPayee
        {
            get
            {
                return this.mResults.CsPayee;
            }
        }

        PartnerSupportResults IChildSupportResult.CsPayorResults
        {
            get
            {
                return this.mResults.CsPayorResults;
            }
        }

        PartnerSupportResults IChildSupportResult.CsPayeeResults
        {
            get
            {
                return this.mResults.CsPayeeResults;
            }
        }

        Partner IChildSupportResult.AddonPayor
        {
            get
            {
                return this.mResults.AddonPayor;
            }
        }

        Partner IChildSupportResult.AddonPayee
        {
            get
            {
                return this.mResults.AddonPayee;
            }
        }

        /// <summary>
        /// The status lives only on the wrapped result, so setting it here changes that shared
        /// object.
        /// </summary>
        CsStatus IChildSupportResult.ChildSupportStatus
        {
            get
            {
                return this.mResults.ChildSupportStatus;
            }
            set
            {
                this.mResults.ChildSupportStatus = value;
            }
        }

        public bool CsIsValid
        {
            get
            {
                return this.mResults.CsIsValid;
            }
        }

        void IChildSupportResult.SetChildSupportPayment(Partner payor, decimal amount)
        {
            this.mResults.SetChildSupportPayment(payor, amount);
        }

        /// <summary>
        /// The cast picks the child-support declaration of PartnerResults, because
        /// ISpousalSupportOrder declares a property with the same name and type.
        /// </summary>
        Dictionary<string, PartnerSupportResults> IChildSupportResult.PartnerResults
        {
            get
            {
                return ((IChildSupportResult)this.mResults).PartnerResults;
            }
        }

        #endregion

        #region ISpousalSupportResult Members

        void ISpousalSupportResult.ClearSpousalSupport()
        {
            this.mResults.ClearSpousalSupport();
        }

        /// <summary>
        /// The cast here selects the spousal-support AddMessage. Messages still go to the wrapped
        /// result, exactly as in the child-support version.
        /// </summary>
        void ISpousalSupportResult.AddMessage(MsgContext ctx, MsgSeverity svr, string msg)
        {
            ((ISpousalSupportResult)this.mResults).AddMessage(ctx, svr, msg);
        }

        SsCalcStatus ISpousalSupportResult.SpousalSupportCalcStatus
        {
            get
            {
                return this.mResults.SpousalSupportCalcStatus;
            }
        }

        public bool SsIsValid
        {
            get
            {
                return this.mResults.SsIsValid;
            }
        }

        #endregion

        #region ISpousalSupportOrder Members

        /// <summary>
        /// The payor setters in this region all write into the wrapped result. The payee getters
        /// have no setter here.
        /// </summary>
        Partner ISpousalSupportOrder.SsPayor
        {
            get
            {
                return this.mResults.SsPayor;
            }
            set
            {
                this.mResults.SsPayor = value;
            }
        }

        Partner ISpousalSupportOrder.SsPayee
        {
            get
            {
                return this.mResults.SsPayee;
            }
        }

        /// <summary>
        /// The cast picks the spousal-order declaration of PartnerResults on the wrapped result.
        /// </summary>
        Dictionary<string, PartnerSupportResults> ISpousalSupportOrder.PartnerResults
        {
            get
            {
                return ((ISpousalSupportOrder)this.mResults).PartnerResults;
            }
        }

        Partner ISpousalSupportOrder.DeductiblePayor
        {
            get
            {
                return this.mResults.DeductiblePayor;
            }
            set
            {
                this.mResults.DeductiblePayor = value;
            }
        }

        Partner ISpousalSupportOrder.DeductiblePayee
        {
            get
            {
                return this.mResults.DeductiblePayee;
            }
        }

        Partner ISpousalSupportOrder.NondeductiblePayor
        {
            get
            {
                return this.mResults.NondeductiblePayor;
            }
            set
            {
                this.mResults.NondeductiblePayor = value;
            }
        }

        Partner ISpousalSupportOrder.NondeductiblePayee
        {
            get
            {
                return this.mResults.NondeductiblePayee;
            }
        }

        #endregion

        #region ISupportResults Members

        /// <summary>
        /// These totals and low-income-range values are public pass-throughs. Each read goes to the
        /// wrapped result, so nothing is cached here.
        /// </summary>
        public decimal NetTotalSupport
        {
            get
            {
                return this.mResults.NetTotalSupport;
            }
        }

        public decimal RelativeNetTotalSupport
        {
            get
            {
                return this.mResults.RelativeNetTotalSupport;
            }
        }

        public Partner TotalSupportPayor
        {
            get
            {
                return this.mResults.TotalSupportPayor;
            }
        }

        public bool SsIsAdjusted
        {
            get
            {
                return this.mResults.SsIsAdjusted;
            }
        }

        public decimal[] ChildSupportLowIncomeRange
        {
            get
            {
                return this.mResults.ChildSupportLowIncomeRange;
            }
        }

        public ChildSupportLirAdjustment EffectiveCsLowIncomeRange
        {
            get
            {
                return this.mResults.EffectiveCsLowIncomeRange;
            }
        }

        public decimal LirThreshold
        {
            get
            {
                return this.mResults.LirThreshold;
            }
        }

        public decimal StatutoryLirThreshold
        {
            get
            {
                return this.mResults.StatutoryLirThreshold;
            }
        }

        public bool QualifiesForLirAdjustment
        {
            get
            {
                return this.mResults.QualifiesForLirAdjustment;
            }
        }

        /// <summary>
        /// Year is both read from and written to the wrapped result, so setting it affects that
        /// shared object.
        /// </summary>
        int ISupportResults.Year
        {
            get
            {
                return this.mResults.Year;
            }
            set
            {
                this.mResults.Year = value;
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// A shallow copy: the clone shares the results, the cases and both savings dictionaries
        /// with the original.
        /// </summary>
        object ICloneable.Clone()
        {
            // mCombinedNsiSavings is a decimal value, so setting it on the clone does not change
            // the original. Entries added to either savings dictionary do show in both objects.
            return this.MemberwiseClone();
        }

        #endregion

        /// <summary>
        /// The wrapped result that every interface member forwards to. It can be replaced through
        /// Results.
        /// </summary>
        IGdlSupportResults mResults;
        SupportCase mBaseCase;
        /// <summary>
        /// Holds the best case. BestCase and ExemptionReleases both read this field.
        /// </summary>
        SupportCase mCase;
        decimal mCombinedNsiSavings;
        /// <summary>
        /// Both dictionaries are created with the object and never reassigned, so references taken
        /// from their getters stay valid.
        /// </summary>
        Dictionary<Partner, decimal> mPartnerNsiSavings = new Dictionary<Partner, decimal>();
        Dictionary<Partner, decimal> mPartnerDependentExemptionValue = new Dictionary<Partner, decimal>();
    }
}

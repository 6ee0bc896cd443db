using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using west.support;
using west.support.util;
using west.tax;
using west.util;

namespace west.familysupport
{
	/// <summary>
	/// Runs the support optimization on a clone of the case held in mOptCase, so the trial releases
	/// and payments never touch BaseCase.
	/// </summary>
	public class FamilySupportCalculator
	{
		/// <summary>
		/// [NonSerialized] sits on the handler field, so subscribers are not carried along when the
		/// calculator is serialized.
		/// </summary>
		[NonSerialized]

		private CalculateEvent mCalculated;
		public event CalculateEvent Calculated
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				mCalculated += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				mCalculated -= value;
			}
		}


		public delegate void CalculateEvent(FamilySupportResults results);
		protected SupportCase mBaseCase;
		protected SupportCase mOptCase;

		protected FamilySupportResults mResults;
		protected FsTracer mTracer;
        protected IGdlSupportResults mGdlResults;

        public FamilySupportCalculator(SupportCase suppCase, IGdlSupportResults gdlResults)
        {
            BaseCase = suppCase;
            mGdlResults = gdlResults;
        }

		public FamilySupportCalculator(SupportCase suppCase)
		{
            BaseCase = suppCase;
            mGdlResults = null;
		}

		public SupportCase BaseCase
		{
			get
			{
				return mBaseCase;
			}
			set
			{
				// Setting BaseCase always rebuilds mOptCase as a deep-settings clone, so earlier
				// changes to the optimized case are thrown away.
				mBaseCase = value;
				mOptCase = cloneCaseWithDeepSettings(value);
			}
		}

        public FamilySupportResults Calculate()
        {
            // Without guideline results given to the constructor, the case's own guideline
            // calculator supplies them.
            return Calculate(mBaseCase, mGdlResults ?? west.support.state.GdlSupportCalculatorFactory.Create(mBaseCase.Jurisdiction).CalculateSupportResults(mBaseCase));
        }

		/// <summary>
		/// Order matters: the optimization fills mResults, and the paychecks read the prorated
		/// taxes and tax package stored there.
		/// </summary>
		public FamilySupportResults Calculate(SupportCase suppCase, IGdlSupportResults gdlResults)
		{
			trace(FsTracePoint.Start);

            // mGdlResults must be set before the optimization runs, because the non-MFJ path and
            // tactics T6 to T8 read guideline NSI from it.
            mGdlResults = gdlResults;
			BaseCase = suppCase;

			CalculateOptimzedFamilySupport();
			computePaychecks();
			FireCalculatedEvent(mResults);

			trace(FsTracePoint.End);
			return mResults;
		}

		protected void computePaychecks()
		{
			foreach (Partner p in mOptCase.PrimaryRelationship.Partners)
			{
				FsPartnerFinances f = mResults.Finances.PartnerFinances[p.Id];
				f.Paycheck = computePaycheck(p);
			}
		}

		protected Paycheck computePaycheck(Partner p)
		{
			// Needs mResults to hold finances for this partner id, so it only works after a
			// calculation has run.
			FsPartnerFinances f = mResults.Finances.PartnerFinances[p.Id];
			MasterTaxCalculator taxCalc = new MasterTaxCalculator(mOptCase);
			return taxCalc.ComputePaycheck(p, f.TaxLiability.ProratedFedIncomeTax, f.TaxLiability.ProratedStateIncomeTax, f.TaxPackage);
		}

		/// <summary>
		/// MFJ cases skip the exemption-release search. Otherwise each custodial child of each
		/// partner is released in turn, and the release set with the largest combined NSI gain over
		/// guideline is kept.
		/// </summary>
		protected FamilySupportResults CalculateOptimzedFamilySupport()
		{
			trace(FsTracePoint.OptimizationStart);

			FamilySupportResults optResult = null;
			decimal combNsiSavings = 0;
			Dictionary<string, decimal> unreleasedDiscrimNsi = new Dictionary<string, decimal>();

			// MFJ Optimization
			if (mOptCase.P1Settings.IsMfjIn)
			{
				optResult = CalculateMfjFamilySupport();
				optResult.OptimizedSupportCase = mOptCase;

                // Save dependent deduction value for each partner
				foreach (Partner p in mOptCase.PrimaryRelationship.Partners)
				{
                    // NSI before any exemption release, used later to value the dependent
                    // exemptions.
                    unreleasedDiscrimNsi[p.Id] = optResult.GetNsi(p, mOptCase.PartnerSettings[p]);
				}
			}
			else
			{	
				if ( mOptCase.FamilySupportSettings.ReleaseDependentExemptions )
					clearUser8332Releases(mOptCase.PrimaryRelationship.ChildArray);
				// Dependent exemption release Optimization

				trace(FsTracePoint.OptimizationDepReleaseTestStart);

				FamilySupportResults result = CalculateFamilySupport();
                SupportCase optimizedSuppCase = cloneCaseWithDeepSettings(mOptCase);
				optResult = result;
				optResult.OptimizedSupportCase = optimizedSuppCase;

                IPartnerSettings p1s = optimizedSuppCase.P1Settings;
                IPartnerSettings p2s = optimizedSuppCase.P2Settings;

                // Save dependent deduction value for each partner (as if not released)
                foreach (Partner p in mOptCase.PrimaryRelationship.Partners)
                {
                    unreleasedDiscrimNsi[p.Id] = optResult.GetNsi(p, mOptCase.PartnerSettings[p]);
                }

				trace(FsTracePoint.OptimizationDepReleaseTestEnd, result);

                // This is the gain with no releases. A trial release is kept only if it beats
                // this.
                combNsiSavings = result.CombinedNsi - mGdlResults.GetCombinedNsi(p1s, p2s);

                // Don't run through this loop unless dependent exemptions are being released
                // Some states will crash if based income is $0
				if ( mOptCase.FamilySupportSettings.ReleaseDependentExemptions
                    && (mOptCase.P1Settings.ExemptionCountMethod != west.tax.us.ExemptionCountMethod.None)
                     && (mOptCase.P2Settings.ExemptionCountMethod != west.tax.us.ExemptionCountMethod.None))
				{
                    // For both the primary relationship partners...
				    foreach (Partner p in mOptCase.PrimaryRelationship.Partners)
				    {
					    // Releases are cleared for each partner, so a trial only combines the
					    // releases of one partner's children. Within one partner they build up
					    // child by child.
					    clearUser8332Releases(mOptCase.PrimaryRelationship.ChildArray);
					    List<Child> kids = mOptCase.GetCustodialSupportChildren(p);

					    foreach (Child c in kids)
					    {
						    mOptCase.ChildSettings[c].User8332Release = ThreeWayOption.Yes;
						    trace(FsTracePoint.OptimizationDepReleaseTestStart);
						    result = CalculateFamilySupport();
                            // Points at the live mOptCase, which keeps changing. A winning result
                            // is therefore re-pointed to a snapshot clone.
                            result.OptimizedSupportCase = mOptCase;
                            decimal nsiSavings = result.CombinedNsi
                                - mGdlResults.GetCombinedNsi(p1s, p2s);

						    // A strict comparison, so on a tie the earlier arrangement with fewer
						    // releases is kept.
						    if (nsiSavings > combNsiSavings)
						    {
							    optimizedSuppCase = cloneCaseWithDeepSettings(mOptCase);
							    optResult = result;
							    optResult.OptimizedSupportCase = optimizedSuppCase;
							    combNsiSavings = nsiSavings;
						    }

						    trace(FsTracePoint.OptimizationDepReleaseTestEnd, result);
					    }
				    }
                }

				// mResults holds the last trial, which may not be the winner. It is reset to the
				// winning result before withholding and paychecks use it.
				mResults = optResult;
				mOptCase = optResult.OptimizedSupportCase;
			}

			// Compute optimal withholding
			calculateOptimalWithholding();

			// Store the combined NSI savings
			optResult.CombinedNsiSavings = combNsiSavings;

            // Normally we would store the NSI savings for the primary NSI (without dep exemptions)
            // But, to duplicate the version-2 utility, we'll compute that NSI savings as the difference between the support amount and the GDL NSINegCAD order NSI
			foreach (Partner p in optResult.OptimizedSupportCase.PrimaryRelationship.Partners)
			{
                PartnerSettings partnerSettings = (PartnerSettings)optResult.OptimizedSupportCase.PartnerSettings[p];

                var primaryNsi = optResult.GetNsi(p, partnerSettings);

                // NSI Savings due to dependent exemptions
                optResult.PartnerNsiSavings[p] = primaryNsi
                    - mGdlResults.GetNsi(p, optResult.BaseCase.PartnerSettings[p]);

				// Worked example: 5,200 NSI after release minus 5,000 unreleased gives an
				// exemption value of 200.
				optResult.PartnerDependentExemptionValue[p] = primaryNsi - unreleasedDiscrimNsi[p.Id];		

				// compute tax liability (revert to official formula in case FamilySupport changed it)
				FsPartnerFinances fincls = optResult.Finances.PartnerFinances[p.Id];
				// Tax liability is replaced after the search, so the reported figures follow the
				// guideline formula and not the optimizer's trial values.
				fincls.TaxLiability = SupportUtility.ComputeGuidelineTaxLiability(p, partnerSettings, fincls.TaxPackage);
			}

			trace(FsTracePoint.OptimizationEnd);
			return optResult;
		}

		// Compute the optimum withholding allowances using
		// the same withholding method as the master tax utility
		private void calculateOptimalWithholding()
		{
			foreach (Partner p in mOptCase.PrimaryRelationship.Partners)
			{
				calculateOptimalWithholding(p);
			}
		}

		private void calculateOptimalWithholding(Partner p)
		{
			FsPartnerFinances f = mResults.Finances.PartnerFinances[p.Id];
            MasterTaxCalculator taxCalc = new MasterTaxCalculator(mOptCase);

			// Currently, this method only uses federal withholding
			if (mOptCase.PartnerSettings[p].IncludeFederalTaxes)
            {
				f.WithholdingDetails = taxCalc.CalculateOptimalWithholding(p,
					f.TaxLiability.ProratedFedIncomeTax, f.TaxPackage);
            }
			else
				f.WithholdingDetails = null;
		}

		protected void clearUser8332Releases(IList kids)
		{
			IEnumerator ie = kids.GetEnumerator();
			while (ie.MoveNext())
			{
				Child k = (Child)ie.Current;
				mOptCase.ChildSettings[k].User8332Release = ThreeWayOption.No;
			}
		}

		/// <summary>
		/// Builds a fresh results object on every call, so a single trial never sees the payments
		/// of an earlier one.
		/// </summary>
		protected FamilySupportResults CalculateFamilySupport()
		{
			if (mOptCase.PartnerSettings[mOptCase.PrimaryRelationship.Partner1].IsMfjIn)
				return CalculateMfjFamilySupport();

			mResults = new FamilySupportResults(mBaseCase.Year, mBaseCase, mGdlResults);
			trace(FsTracePoint.CalculationStart, mResults);

			FamilySupportCalculator.Tactic tactic = mOptCase.FamilySupportSettings.Tactic;
			if (tactic == FamilySupportCalculator.Tactic.T1)
			{
				mResults.SetDeductibleSupportPayment(mOptCase.FamilySupportSettings.T1DeductiblePayment);
				mResults.SetNondeductibleSupportPayment(mOptCase.FamilySupportSettings.T1NondeductiblePayment);
				calculateTaxesWithDeductible();
			}
			else if (tactic != FamilySupportCalculator.Tactic.T9)
			{
				// Create FS tax table only if hi earner w/o FS has gross income
				calculateTaxes();
				// If the high earner has no gross income, no tax table is built and the deductible
				// payment is zero.
				if (mResults.EffectiveHiNetEarner.GrossIncome > 0)
				{
					createFsTaxTable();

					if ( mOptCase.FamilySupportSettings.Subtactic == FamilySupportCalculator.Subtactic.d) { 
						mResults.SetDeductibleSupportPayment(mOptCase.FamilySupportSettings.SubtacticDPayment);
					} else {
						findDeductibleSupportForSubtactic();
					}
				}
				else
				{
					mResults.SetDeductibleSupportPayment((Partner)null, 0);
				}
				// report real taxes including effect of 0 FS
				calculateTaxesWithDeductible();

				calculateNondeductiblePayment();
			}

			trace(FsTracePoint.CalculationEnd);
			return mResults;
		}

		protected FamilySupportResults CalculateMfjFamilySupport()
		{
			mResults = new FamilySupportResults(mBaseCase.Year, mBaseCase, mGdlResults);
			trace(FsTracePoint.CalculationStart, mResults);
			// The first tax pass gives the MFJ NSI that is used to size the nondeductible payment.
			calculateTaxesWithDeductible();

            FsSettings fsSettings = mOptCase.FamilySupportSettings;
			FamilySupportCalculator.Tactic tactic = fsSettings.Tactic;

			if (tactic == FamilySupportCalculator.Tactic.T1)
			{
				mResults.SetDeductibleSupportPayment(fsSettings.T1DeductiblePayment);
				mResults.SetNondeductibleSupportPayment(fsSettings.T1NondeductiblePayment);
			}
			else if (tactic != FamilySupportCalculator.Tactic.T9)
			{
				calculateNondeductiblePayment();
				decimal mjfNds = mResults.NetNondeductibleSupport;
				Partner mjfNdsPayer = mResults.NondeductiblePayor;

				switch (fsSettings.Subtactic)
				{
					case FamilySupportCalculator.Subtactic.a:
					case FamilySupportCalculator.Subtactic.b:
					case FamilySupportCalculator.Subtactic.c:
						mResults.SetDeductibleSupportPayment(0);
						mResults.SetNondeductibleSupportPayment(mjfNdsPayer, mjfNds);
						break;
					case FamilySupportCalculator.Subtactic.d:
						decimal fsD = fsSettings.SubtacticDPayment.GetRelativePayment(mResults.BaseHiEarner);

						// A negative value means the payment direction flips to the low earner.
						decimal fdNet = mjfNds - fsD;
						Partner fdPayer = (fdNet >= 0) ? mResults.BaseHiEarner : mResults.BaseLoEarner;

						mResults.SetNondeductibleSupportPayment(fdPayer, fdNet);
						mResults.SetDeductibleSupportPayment(fsSettings.SubtacticDPayment);
						break;
					case FamilySupportCalculator.Subtactic.e:
						decimal fsE = fsSettings.SubtacticEPayment.GetRelativePayment(mResults.BaseHiEarner);

						mResults.SetNondeductibleSupportPayment(fsSettings.SubtacticEPayment);
						// The deductible amount is whatever is left of the MFJ nondeductible
						// support after the E amount.
						mResults.SetDeductibleSupportPayment(mResults.BaseHiEarner, mjfNds - fsE);
						break;
					case FamilySupportCalculator.Subtactic.f:
						mResults.SetNondeductibleSupportPayment(null, 0);
						mResults.SetDeductibleSupportPayment(mjfNdsPayer, mjfNds);
						break;
				}
			}
			calculateTaxesWithDeductible();

			trace(FsTracePoint.CalculationEnd);
			return mResults;
		}

        // This method finds the optimal deductible payment for a given subcase, assuming optimal withholding fractions
		protected decimal findDeductibleSupportForSubtactic()
		{
			// The starting point is the row with the least tax in the FS tax table.
			decimal fs = mResults.OptimalFs.DeductiblePayment;

			// optimal FS based on optimal withholding elections
			mResults.SetDeductibleSupportPayment(mResults.BaseHiEarner, fs);

            FsSettings fsSettings = mOptCase.FamilySupportSettings;
            calculateTaxesWithDeductible();

			switch (mOptCase.FamilySupportSettings.Subtactic)
			{
				case FamilySupportCalculator.Subtactic.a:
					// VARA - FS is optimal unless it runs against the direction of the nondeductible support
					calculateNondeductiblePayment();
					// The payment is only pinned to zero when the deductible payment and the
					// nondeductible support run in opposite directions.
					if (mResults.RelativeNetNondeductibleSupport > 0 && fs <= 0)
					{
						fs = 0;
						mResults.SetDeductibleSupportPayment(mResults.BaseHiEarner, fs);
						calculateTaxesWithDeductible();
						calculateNondeductiblePayment();
					}
					else if (mResults.RelativeNetNondeductibleSupport < 0 && fs >= 0)
					{
						fs = findDeductibleResultingInSpecificNonDeductible(0);
					}
					break;

				case FamilySupportCalculator.Subtactic.b:
					fs = findOptimumDeductiblePayment();
					break;

				case FamilySupportCalculator.Subtactic.c:
					// VARC - (in these calcs) FS is optimal unless A pays less than C, in which case C is optimal
					if ((fs < fsSettings.SubtacticCPayment.Payment) && (mResults.BaseHiEarner == fsSettings.SubtacticCPayment.Partner))
						fs = fsSettings.SubtacticCPayment.Payment;
					break;

				case FamilySupportCalculator.Subtactic.d:
					// VARD - FS is D, or -D:
					fs = fsSettings.SubtacticDPayment.Payment;
					if (fsSettings.SubtacticDPayment.Partner != mResults.BaseHiEarner)
						fs *= -1;
					break;
                
                case FamilySupportCalculator.Subtactic.e:
                    // Find the target value for deductible payments, and it's sign
                    decimal fsETarget = fsSettings.SubtacticEPayment.Payment;
                    if (fsSettings.SubtacticEPayment.Partner != mResults.BaseHiEarner)
                        fsETarget *= -1;

                    // Find the Deductible Payment Amount that results in the target nondeductible support for VarE
                    fs = findDeductibleResultingInSpecificNonDeductible(fsETarget);
                    break;

                case FamilySupportCalculator.Subtactic.f:

                    // VARF - net nondeductible support should end near zero
                    fsETarget = 0;

                    // Find the Deductible Payment Amount (if any) that results in net nondeductible being 0
                    fs = findDeductibleResultingInSpecificNonDeductible(fsETarget);
                    break;
			}

			// reset both 0 or optimal
			mResults.SetDeductibleSupportPayment(mResults.BaseHiEarner, fs);
			mResults.ClearNondeductibleSupportPayment();

			return fs;
		}
        
        // Old name: calcFsDeductibleForVarE
        /// <summary>
        /// This iterative function tries to find the deductible payment amount (FsD) that results in an equivalent Support Calculation
        /// With a specific amount of nondeductible support amount. In subtactic E, we can specify a target nondeductible payment amount.
        /// We use the net/relative nonductible payment instead of actual, to handle edge cases where the payer doesn't change.
        /// </summary>
        private decimal findDeductibleResultingInSpecificNonDeductible(decimal nondeductibleTarget)
        {
            // Optimal Payment based on Withholding Optimization only
            decimal FsD = mResults.OptimalFs.DeductiblePayment;
            mResults.SetDeductibleSupportPayment(FsD);
            mResults.ClearNondeductibleSupportPayment();

            // Calc Deductible/Nondeductible Support Totals and Payers
            calculateTaxesWithDeductible();
            calculateNondeductiblePayment();

            // Begin iterative process
            bool increaseFsD = true;
            int signChanges = 0;
            int nsCycles = 0;
            // Starts one above the first gap, so the first loop pass never counts as moving away
            // from the target.
            decimal previousDelta = System.Math.Abs(
                mResults.RelativeNetNondeductibleSupport - nondeductibleTarget) + 1;

            // Stops within 5 cents of the target, or after 100 passes when the target cannot be
            // reached (a nondeductible amount within 50 cents of zero counts as no payment).
            int passes = 0;
            while (System.Math.Abs(
                mResults.RelativeNetNondeductibleSupport - nondeductibleTarget) > .05M && passes++ < 100)
            {
                decimal delta = mResults.RelativeNetNondeductibleSupport - nondeductibleTarget;

                bool signChanged = !west.util.MathUtil.CompareSign(delta, previousDelta);
                bool gapGrew = System.Math.Abs(delta) > System.Math.Abs(previousDelta);

                if (gapGrew)
                {
                    // The direction flips when the sign changes, or when the gap grows during the
                    // first 4 sign changes, or after more than 5 growing passes in a row.
                    if (signChanged || (gapGrew && signChanges < 4 || nsCycles > 5))
                    {
                        increaseFsD = !increaseFsD;
                        signChanges++;
                    }
                    nsCycles++;
                }
                else
                {
                    nsCycles = 0;
                }

                // The step is half the gap. Example: a gap of 300 moves FsD by 150.
                decimal adjustment = System.Math.Abs(delta) / 2;
                decimal direction = (increaseFsD ? 1 : -1);

                FsD += direction * adjustment;

                mResults.SetDeductibleSupportPayment(FsD);
                calculateTaxesWithDeductible();
                calculateNondeductiblePayment();

                previousDelta = delta;
            }

            return FsD;
        }

		// (optional) optimize fsD for tactic TV (or subtactic b)
		// After finding the optimum fsTaxTable index (by optimizer) this
		// method will expand search in either the fsGross or fsNet direction
		// to perhaps find an even higher optimum.  This is needed because the
		// FS tax function isn't quite a parabola
		private decimal findOptimumDeductiblePayment()
		{
			List<FsTaxRecord> taxRecords = mResults.FsTaxTable;

			bool expandSearch = true;
			// The search runs between the table rows on either side of the best row. If the best
			// row is at either end of the table, the rows are not removed.
			int lowCand = mResults.OptimalFsTaxIndex;
			if (mResults.OptimalFsTaxIndex != 0)
				lowCand--;
			else
				expandSearch = false;

			int highCand;
			highCand = mResults.OptimalFsTaxIndex;
			if (mResults.OptimalFsTaxIndex != taxRecords.Count - 1)
				highCand++;
			else
				expandSearch = false;

			if (expandSearch)
			{
				// optimal one is the highest or lowest - so remove it
				// because it is too close to the endpoint.  Instead the
				// optimum should be between the next two indexes (lowCand
				// and highCand).  Expand search exclusive of extreme.
				taxRecords.RemoveAt(mResults.OptimalFsTaxIndex);
				// Removing the row moves the high neighbour down one index.
				highCand--;
			}


			// set the 'low' index to the new one we found with our reduced search set
			mResults.OptimalFsTaxIndex = lowCand;

			decimal minTax = taxRecords[lowCand].TotalTax;
			// The smallest step is 12 a year, which is one unit per monthly pay period.
			decimal step = 12; // next pay period smallest increment

			// go down?
			if (taxRecords[lowCand].DeductiblePayment > taxRecords[highCand].DeductiblePayment)
				step *= -1;

			decimal tgtFsD = taxRecords[highCand].DeductiblePayment;
			decimal candFsD = taxRecords[lowCand].DeductiblePayment;

			// Loops until the candidate lands exactly on the target. The two ends are multiples of
			// 600 or 1200 apart, so steps of 12 land on it.
			while (candFsD != tgtFsD)
			{
				mResults.SetDeductibleSupportPayment(mResults.BaseHiEarner, candFsD);
				decimal tax = calculateTaxesWithDeductible();

				// heretical optimum? - also diff must be large enough to be realistic
				if ((tax < minTax) && ((System.Math.Abs(tax - minTax)) >= 0.01M))
				{
					// OK - insert at the true optimum between low and high
					taxRecords.Insert(highCand, new FsTaxRecord(candFsD, tax));
					minTax = tax;
					mResults.OptimalFsTaxIndex = highCand;

					// and extend range
					highCand++;
				}

				candFsD += step;
			}

			// Restores the payment at the optimal row, since the scan left the last candidate in
			// place.
			mResults.SetDeductibleSupportPayment(mResults.BaseHiEarner, mResults.OptimalFs.DeductiblePayment);
			calculateTaxesWithDeductible();
			return mResults.OptimalFs.DeductiblePayment;
		}

        // calculate NFS/NNFS according to tactic TV
        private void calculateNondeductiblePayment()
        {
            // clear out all outside of deductible payment - this is so we can optimize
            // deductible payment w/o interference from NFS
            mResults.ClearNondeductibleSupportPayment();

            PersonalRelationship rel = mOptCase.PrimaryRelationship;
            Partner p1 = rel.Partner1;
            Partner p2 = rel.Partner2;
            FsSettings fsSettings = mOptCase.FamilySupportSettings;

            Partner nfsPayer = null;
            decimal nfs = 0;

            switch (fsSettings.Tactic)
            {
                case Tactic.T2:
                    nfs = fsSettings.T2Nsi - mResults.GetNsi(p1);
                    nfsPayer = p2;
                    break;
                case Tactic.T3:
                    nfs = fsSettings.T3Nsi - mResults.GetNsi(p2);
                    nfsPayer = p1;
                    break;
                case Tactic.T4:
                    decimal T4Target = fsSettings.T4PercentCombinedNsiToParty1 * mResults.CombinedNsi;
                    nfs = T4Target - mResults.GetNsi(p1);
                    nfsPayer = p2;
                    break;
                case Tactic.T5:
                    decimal T5Target = fsSettings.T5PercentCombinedNsiToParty2 * mResults.CombinedNsi;
                    nfs = T5Target - mResults.GetNsi(p2);
                    nfsPayer = p1;
                    break;
                case Tactic.T6:
                    decimal T6CombNsiIncreaseOverGdl = mResults.CombinedNsi - mGdlResults.GetCombinedNsi(mOptCase.P1Settings, mOptCase.P2Settings);
                    decimal T6Target = mGdlResults.GetNsi(p1, mOptCase.P1Settings) + fsSettings.T6PercentIncreaseOverGdlToParty1 * T6CombNsiIncreaseOverGdl;
                    nfs = T6Target - mResults.GetNsi(p1);
                    nfsPayer = p2;
                    break;
                case Tactic.T7:
                    decimal T7CombNsiIncreaseOverGdl = mResults.CombinedNsi - mGdlResults.GetCombinedNsi(mOptCase.P1Settings, mOptCase.P2Settings);
                    decimal T7Target = mGdlResults.GetNsi(p2, mOptCase.P2Settings) + fsSettings.T7PercentIncreaseOverGdlToParty2 * T7CombNsiIncreaseOverGdl;
                    nfs = T7Target - mResults.GetNsi(p2);
                    nfsPayer = p1;
                    break;
                case Tactic.T8:
                    // get proration percentage from GDL
                    decimal gdlCombNsi = mGdlResults.GetCombinedNsi(mOptCase.P1Settings, mOptCase.P2Settings);
                    // If the guideline combined NSI is zero, P1 gets 0% so there is no division by
                    // zero.
                    decimal gdlPctNsiToP1 = gdlCombNsi != 0 ? mGdlResults.GetNsi(p1, mOptCase.P1Settings) / gdlCombNsi : 0;
                    decimal T8Target = gdlPctNsiToP1 * mResults.CombinedNsi;
                    nfs = T8Target - mResults.GetNsi(p1);
                    nfsPayer = p2;
                    break;
            }

            // An amount of 50 cents or less counts as no payment, but that amount is still stored.
            if (System.Math.Abs(nfs) <= .5m)
                nfsPayer = null;        //When zero, there is no payer

            mResults.SetNondeductibleSupportPayment(nfsPayer, nfs);
        }

        public FsTracer Tracer
		{
			get
			{
				return mTracer;
			}
			set
			{
				mTracer = value;
			}
		}

		protected decimal getCurrentPartialTaxLiability()
		{
			return mResults.Finances.GetPartialTaxLiability(mOptCase.PartnerSettings);
		}

		// generate a series of candidate deductible payments with calculated taxes
		protected void createFsTaxTable()
		{
			trace(FsTracePoint.CreateFsTaxTableStart);
			mResults.FsTaxTable.Clear();

			PersonalRelationship rel = mOptCase.PrimaryRelationship;
			// The spousal order is detached so the baseline taxes exclude support.
			rel.SpousalSupportOrder = null;

			calculateTaxes();

			decimal fsHiGross = mResults.BaseHiEarner.GrossIncome;

			// fsLoGross must be <= 0
			decimal fsLoGross = -1 * System.Math.Round((System.Math.Max(mResults.BaseLoEarner.GrossIncome, 0) / 2) / 1200) * 1200;
			decimal prevTax = getCurrentPartialTaxLiability();

			int extra = 0;

			// Steps of 600 up to the high earner's income. The scan stops after 12 tax rises in a
			// row.
			for (decimal fsd = fsLoGross; fsd <= fsHiGross; fsd += 600)
			{
				mResults.SetDeductibleSupportPayment(mResults.BaseHiEarner, fsd);
				decimal tax = calculateTaxesWithDeductible();
				mResults.FsTaxTable.Add(new FsTaxRecord(fsd, tax));

				if (tax < mResults.OptimalFs.TotalTax)
				{
					mResults.OptimalFsTaxIndex = mResults.FsTaxTable.Count - 1;
				}

				if (tax > prevTax) // diverge
				{
					if (extra++ > 10)
						break;
				}
				else
					{
					extra = 0;
				}

				prevTax = tax;
			}

			// restore to optimal
			calculateTaxes();
			trace(FsTracePoint.CreateFsTaxTableEnd);
		}

		// inserts a new candidate deductible payment with its calculated tax into the FsTaxTable
		protected void insertNewFsTaxTableItem(int afterThisIndex, decimal newDeductible)
		{
			// Execute tax calcs
			mResults.SetDeductibleSupportPayment(newDeductible);
			calculateTaxesWithDeductible();

			// store tax
			FsTaxRecord newFt = new FsTaxRecord(newDeductible, mResults.Finances.TotalTaxLiability);

			if (afterThisIndex == (mResults.FsTaxTable.Count - 1))
                mResults.FsTaxTable.Add(newFt);
			else if (afterThisIndex < 0)
                mResults.FsTaxTable.Insert(0, newFt);
			else
                mResults.FsTaxTable.Insert(afterThisIndex + 1, newFt);

			// recalculate
			calculateTaxes();
		}

		protected virtual decimal calculateTaxesWithDeductible()
		{
			PersonalRelationship rel = mOptCase.PrimaryRelationship;
			// The results are attached as the support order only while taxes are computed, then
			// detached so other calls see no support.
			rel.SpousalSupportOrder = mResults;

			calculateTaxes();
			decimal tax = getCurrentPartialTaxLiability();


			rel.SpousalSupportOrder = null;
			return tax;
		}

		protected virtual void calculateTaxes()
		{
			MasterTaxCalculator taxCalc = new MasterTaxCalculator(mOptCase);
			Dictionary<Partner, MasterTaxPackage> mtps = taxCalc.Calculate();
			foreach (Partner p in mOptCase.PrimaryRelationship.Partners)
			{
				mResults.Finances.PartnerFinances[p.Id].TaxPackage = mtps[p];
			}
		}

		protected decimal calcGrossTaxableIncome(Partner p)
		{
			decimal grossTaxableIncome = p.Wages + p.SelfEmployedIncome + p.OtherTaxableIncome + p.ShortTermCapitalGain + p.LongTermCapitalGain + p.UnrecapturedSec1250Gain + p.NonqualifiedDividends + p.TaxableInterest + p.SocialSecurityBenefits + p.UnemploymentCompensation + p.RentalIncome + p.RoyaltiesEtcIncome - p.OperatingLosses + p.AlimonyReceived;
			return grossTaxableIncome;
		}

		protected virtual SupportCase cloneCaseWithDeepSettings(SupportCase suppCase)
		{
			// Child and partner settings are cloned separately so the trial edits do not reach the
			// source case.
			SupportCase suppCaseClone = (SupportCase)suppCase.Clone();
			suppCaseClone.ChildSettings = suppCase.CloneChildSettings();
			suppCaseClone.PartnerSettings = suppCase.ClonePartnerSettings();
			return suppCaseClone;
		}

		
		protected void trace(FsTracePoint tp, FamilySupportResults results)
		{
			if (mTracer != null)
			{
				mTracer.Trace(tp, results);
			}
		}

		protected void trace(FsTracePoint tp)
		{
			trace(tp, mResults);
		}

		public virtual void FireCalculatedEvent(FamilySupportResults results)
		{
			// The delegate is copied before the null check, so an unsubscribe in the meantime
			// cannot null it.
			var tmp = mCalculated;
			if (tmp != null)
			{
				tmp(results);
			}
		}

		#region Subclasses

		public enum Tactic
		{
			[Description("1")]
			T1,
			[Description("2")]
			T2,
			[Description("3")]
			T3,
			[Description("4")]
			T4,
			[Description("5")]
			T5,
			[Description("6")]
			T6,
			[Description("7")]
			T7,
			[Description("8")]
			T8,
			[Description("9")]
			T9
		}

		public enum Subtactic
		{
			a,
			b,
			c,
			d,
			e,
			f
		}

		#endregion
	}
}

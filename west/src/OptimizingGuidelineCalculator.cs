/*
 * Searches for the dependent-exemption release arrangement that gives the highest combined NSI,
 * wrapping a base guideline calculator that does every actual calculation. When P1 is MFJ, the
 * baseline result is returned as is, inside an OptimizedGuidelineResults. Otherwise the case is
 * reset to no 8332 releases with automatic exemption counting. Then, for each partner, the
 * releases of that partner's custodial children are switched on one at a time, and each run is
 * measured against the baseline. All trials edit one working clone, and each improvement is kept
 * as a deep-cloned snapshot.
 */
using System;
using System.Collections.Generic;
using west.tax.us;

namespace west
{
    public class OptimizingGuidelineCalculator:west.support.state.GdlSupportCalculatorBase
    {
        private west.support.state.GdlSupportCalculatorBase mBaseCalculator;

        public OptimizingGuidelineCalculator(west.support.state.GdlSupportCalculatorBase baseCalculator)
        {
            mBaseCalculator = baseCalculator; 
        }

        /// <summary>
        /// The base case is never edited. Every trial runs on caseMfjMfs, and baseCase is only read
        /// for the baseline partner settings and passed to the result wrapper.
        /// </summary>
        override public west.support.IGdlSupportResults CalculateSupportResults(west.support.SupportCase baseCase)
        {

            west.support.IGdlSupportResults bestResults = null;
            //Perform MFJ calquations
            west.support.SupportCase caseMfjMfs = cloneCaseWithDeepSettings(baseCase);
            west.support.SupportCase bestCase = null;
            // This stays 0 on the MFJ path, so CombinedNsiSavings is reported as zero there.
            decimal bestNsiGain = 0;

            west.support.IGdlSupportResults resultsBaseline;
            // The baseline is taken on the untouched clone, before any release settings change,
            // and every gain below is measured against it.
            resultsBaseline = mBaseCalculator.CalculateSupportResults(caseMfjMfs);
            west.support.IGdlSupportResults resultsMfjMfs = null;

            Dictionary<String, Decimal> nsiBaseline = new Dictionary<String, Decimal>();

            if (caseMfjMfs.P1Settings.IsMfjIn)
            {
                bestCase = cloneCaseWithDeepSettings(baseCase);
                bestResults = new west.OptimizedGuidelineResults(resultsBaseline, caseMfjMfs, baseCase);

                foreach (Partner p in caseMfjMfs.PrimaryRelationship.Partners)
                {
                    nsiBaseline[p.Id] = bestResults.GetNsi(p, caseMfjMfs.PartnerSettings[p]);
                }


            }
            else
            {
                // Start from no user 8332 release on any child of the primary relationship, so the
                // first run measures automatic exemptions alone.
                clearUser8332Releases(caseMfjMfs);


                caseMfjMfs.P2Settings.ExemptionCountMethod = caseMfjMfs.P1Settings.ExemptionCountMethod = west.tax.us.ExemptionCountMethod.AutomaticForDependents;
                caseMfjMfs.FamilySupportSettings.ReleaseDependentExemptions = true;

                //clone the case with deeper settings, after the search settings, so the no-release
                //case returned below carries them
                bestCase = cloneCaseWithDeepSettings(caseMfjMfs);

                //calculation baseline 
                west.support.IPartnerSettings p1Settings = bestCase.P1Settings;
                // These settings come from the first bestCase clone and are reused for every
                // GetCombinedNsi call, even after bestCase is replaced.
                west.support.IPartnerSettings p2Settings = bestCase.P2Settings;

                resultsMfjMfs = mBaseCalculator.CalculateSupportResults(caseMfjMfs);

                //record the guidline support per parnter for freak-outs
                foreach (Partner p in caseMfjMfs.PrimaryRelationship.Partners)
                {
                    // This no-release NSI is the reference later used for each partner's
                    // PartnerDependentExemptionValue.
                    nsiBaseline[p.Id] = resultsMfjMfs.GetNsi(p, caseMfjMfs.PartnerSettings[p]);
                }
                //set base values to the limited exemption case
                bestResults = resultsMfjMfs;

                //try releasing each partner's exemptions 
                if (caseMfjMfs.FamilySupportSettings.ReleaseDependentExemptions)
                {
                    // The no-release run's gain is the bar to beat. For example, a baseline
                    // combined NSI of 5000 and a no-release combined NSI of 5120 give a
                    // bestNsiGain of 120.
                    bestNsiGain = resultsMfjMfs.GetCombinedNsi(p1Settings, p2Settings) - resultsBaseline.GetCombinedNsi(p1Settings, p2Settings);

                    foreach (Partner p in caseMfjMfs.PrimaryRelationship.Partners)
                    {
                        // Releases are reset per partner but not per child, so each partner's
                        // trials release growing prefixes of their custodial children: with
                        // children A and B the runs release {A}, then {A, B}.
                        clearUser8332Releases(caseMfjMfs);
                        List<Child> c = caseMfjMfs.GetCustodialSupportChildren(p);

                        foreach (Child child in c)
                        {
                            caseMfjMfs.ChildSettings[child].User8332Release = ThreeWayOption.Yes;

                            resultsMfjMfs = mBaseCalculator.CalculateSupportResults(caseMfjMfs);
                            decimal nsiGain = resultsMfjMfs.GetCombinedNsi(p1Settings, p2Settings) - resultsBaseline.GetCombinedNsi(p1Settings, p2Settings);
                            // The gain is rounded to 4 places and must strictly exceed the best so
                            // far. Ties therefore keep the earlier arrangement, and a gain of
                            // 0.00004 over a best of 0 is not taken.
                            if (Math.Round(nsiGain, 4) > bestNsiGain)
                            {
                                // A snapshot is needed because caseMfjMfs keeps being edited by
                                // later trials.
                                bestCase = cloneCaseWithDeepSettings(caseMfjMfs);
                                bestResults = resultsMfjMfs;
                                bestNsiGain = nsiGain; 


                            }
                        }
                    }
                }
            }

            {
                //Assign result case with results for comparison
                var results =
                    new west.OptimizedGuidelineResults(bestResults, bestCase, baseCase);


                results.CombinedNsiSavings = bestNsiGain;

                foreach (Partner p in bestCase.PrimaryRelationship.Partners)
                {
                    decimal nsiResults = bestResults.GetNsi(p,bestCase.PartnerSettings[p]);
                    // Per-partner savings compare against the baseline results, read with the
                    // untouched base case's partner settings.
                    results.PartnerNsiSavings[p] = nsiResults - resultsBaseline.GetNsi(p,baseCase.PartnerSettings[p]);
                    // This compares against the no-release NSI on the search path, or against the
                    // baseline NSI on the MFJ path.
                    results.PartnerDependentExemptionValue[p] = nsiResults - nsiBaseline[p.Id];
                }

                return results;
            }
        }

        /// <summary>
        /// Sets every child in ChildArray to No, not only the custodial children that the search
        /// later marks Yes.
        /// </summary>
        protected void clearUser8332Releases(west.support.SupportCase suppCase)
        {
            foreach (Child c in suppCase.PrimaryRelationship.ChildArray)
            {
                suppCase.ChildSettings[c].User8332Release = ThreeWayOption.No;
            }
        }



        /// <summary>
        /// Besides Clone, the copy is given the results of CloneChildSettings and
        /// ClonePartnerSettings. The search relies on stored snapshots not following later edits to
        /// the working case. The method is virtual so that subclasses can change how copies are
        /// made.
        /// </summary>
        protected virtual west.support.SupportCase cloneCaseWithDeepSettings(west.support.SupportCase suppCase)
        {
            west.support.SupportCase clone = (west.support.SupportCase)suppCase.Clone();

            clone.ChildSettings = suppCase.CloneChildSettings();
            clone.PartnerSettings = suppCase.ClonePartnerSettings();

            return clone;
        }

    }



}

/*
 * Looks up hourly minimum wage rates by jurisdiction and year from a static table, picks a rate
 * according to a MinimumWageOption, and multiplies it by hours per year to give an annual amount.
 * An instance holds only a SupportCase, whose Jurisdiction and Year drive every Calculate call.
 * The static Get and Prevailing methods work without an instance.
 */
using System;
using System.Collections.Generic;

using west.tax;
using west.util;

namespace west.support {
    [Serializable]
    public class MinWageCalculator : IMinimumWageCalculator {
        /// <summary>
        /// Default yearly hours used by Calculate(opt); at 7.25 an hour this gives 7.25 × 2080 =
        /// 15080.
        /// </summary>
        public static readonly int WAGE_HOURS_PER_YEAR = 2080;

        public static Dictionary<Jurisdiction, SortedDictionary<int, decimal>> MinWageList = initMinWageList();


        protected SupportCase mSupportCase;

        public static Dictionary<Jurisdiction, SortedDictionary<int, decimal>> initMinWageList() {
            Dictionary<Jurisdiction, SortedDictionary<int, decimal>> ret = new Dictionary<Jurisdiction, SortedDictionary<int, decimal>>();

            ret[Jurisdiction.US] = new SortedDictionary<int, decimal>();
            ret[Jurisdiction.US][2006] = 5.15M;
            ret[Jurisdiction.US][2007] = 5.85M;
            ret[Jurisdiction.US][2008] = 6.55M;
            ret[Jurisdiction.US][2009] = 7.25M;

            ret[Jurisdiction.CA] = new SortedDictionary<int, decimal>();
            ret[Jurisdiction.CA][2006] = 6.75M;
            ret[Jurisdiction.CA][2007] = 7.50M;
            ret[Jurisdiction.CA][2008] = 8.00M;
            ret[Jurisdiction.CA][2009] = 8.00M;
            ret[Jurisdiction.CA][2014] = 9.00M;
            return ret;
        }

        /// <summary>
        /// Returns the rate for the exact year, or else the rate of the latest listed year before
        /// it. Years past the last entry take the last rate, and years before the first take the
        /// first. Example: CA 2012 walks 2006 to 2009, stops at 2014 and takes 2009's 8.00; US 2000
        /// gives 5.15. A jurisdiction absent from MinWageList makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public static decimal Get(Jurisdiction j, int year) {
            SortedDictionary<int, decimal> years = MinWageList[j];

            decimal minWage = 0;
            if (years.ContainsKey(year)) {
                minWage = years[year];
            } else {
                int[] yearArray = new int[years.Count];
                years.Keys.CopyTo(yearArray, 0);
                for (int i = 0; i < yearArray.Length; i++) {
                    int y = yearArray[i];
                    if (year > y) {
                        if (i != yearArray.Length - 1) {
                            continue;
                        } else {
                            minWage = years[y];
                            break;
                        }
                    } else if (y == year) {
                        minWage = years[y];
                        break;
                    } else {
                        minWage = years[yearArray[Math.Max(i - 1, 0)]];
                    }
                    break;
                }
            }

            return minWage;
        }


        public static decimal Get(MinimumWageOption opt, SupportCase suppCase) {
            return Get(opt, suppCase.Jurisdiction, suppCase.Year);
        }

        /// <summary>
        /// Prevailing takes the higher of the jurisdiction and US rates, None gives 0, Federal
        /// gives the US rate, and any other option gives the jurisdiction's own rate.
        /// </summary>
        public static decimal Get(MinimumWageOption opt, Jurisdiction juris, int year) {
            decimal wage = 0;
            if (opt == MinimumWageOption.Prevailing) {
                wage = Prevailing(juris, year);
            } else if (opt == MinimumWageOption.None)
                wage = 0;
            else if (opt == MinimumWageOption.Federal) {
                wage = Prevailing(Jurisdiction.US, year);
            } else {
                wage = Get(juris, year);
            }
            return wage;
        }

        public static decimal Prevailing(Jurisdiction j, int year) {
            // Example: CA 2007 gives Math.Max(7.50, 5.85) = 7.50.
            return Math.Max(Get(j, year), Get(Jurisdiction.US, year));
        }

        public MinWageCalculator(SupportCase suppCase) {
            mSupportCase = suppCase;
        }

        public decimal Calculate(MinimumWageOption opt) {
            return Calculate(opt, WAGE_HOURS_PER_YEAR);
        }

        public decimal Calculate(Partner p, MinimumWageOption opt) {
           // Hours per year here are the partner's weekly minimum-wage hours times
           // PartnerComposite.WeeksPerYear.
           return Calculate(opt, p.MinimumWageHrsPerWeek*PartnerComposite.WeeksPerYear);
        }

        public decimal Calculate(MinimumWageOption opt, double hrsPerYear) {
            decimal minWage = Get(opt, mSupportCase.Jurisdiction, mSupportCase.Year);
            return minWage * (decimal)(hrsPerYear);
        }
    }
}

/*
 * Support types for tax calculation: an exception for tax errors, an attribute that tags
 * calculator classes with a jurisdiction and year, options for requesting form detail, and a
 * progressive rate schedule. TaxRateSchedule reads the bracket array inherited from RateSchedule
 * and uses each next bracket's Start as the upper bound, so its lookups rely on brackets sorted by
 * ascending Start.
 */
using System;
using west.util;

namespace west.tax
{
    public class TaxException : Exception
    {
        public TaxException()
        {
        }

        public TaxException(string msg)
            : base(msg)
        {
        }
        public TaxException(string msg, Exception inner)
            : base(msg, inner)
        {
        }

        /// <summary>
        /// Serialization constructor, used when the exception is deserialized.
        /// </summary>
        public TaxException(System.Runtime.Serialization.SerializationInfo info,
                            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }




    [AttributeUsage(AttributeTargets.Class)]
    public class TaxCalculatorAttribute : Attribute
    {

        public TaxCalculatorAttribute()
        {
        }

        public TaxCalculatorAttribute(Jurisdiction j, int y)
        {
            // Both Year and BaseYear take y; the parameterless constructor keeps the field
            // defaults.
            this.BaseYear = this.Year = y;
            this.Juris = j;
        }
        public bool Estimated = false;
        public int Year = 2007;
        public int BaseYear = 2007;
        public Jurisdiction Juris;

        public string calculatorType
        {
            get
            {
                // Reports the Estimated flag as text: Estimated or Actual.
                return this.Estimated ? "Estimated" : "Actual";
            }
        }
    }

    public struct ComputationDetailOptions
    {
        public bool GetForms;
        public string[] Forms;

        public ComputationDetailOptions(bool getForms)
        {
            this.GetForms = getForms;
            // Forms starts as null, because a struct constructor must assign every field.
            this.Forms = null;
        }
    }

    public class TaxRateSchedule : RateSchedule
    {
        public TaxRateSchedule(Bracket[] brackets)
            : base(brackets)
        {
        }

        /// <summary>
        /// Requires an exact rate match and returns the first bracket with that rate, or null.
        /// </summary>
        public Bracket getBracket(decimal taxRate)
        {
            for (int i = 0; i < this.mBrackets.Length; i++)
            {
                Bracket br = this.mBrackets[i];
                if (br.Rate == taxRate)
                {
                    return br;
                }
            }
            return null;
        }

        // Returns a 2 element array containing the range of income [start, end] for the bracket
        // with the rate given in taxRate.
        // If the given taxRate does not exist in the breakdown null is returned.
        public decimal[] getBracketIncomeRange(decimal taxRate)
        {
            decimal[] incomeRange = new decimal[2];
            for (int i = 0; i < this.mBrackets.Length; i++)
            {
                Bracket br = this.mBrackets[i];
                if (br.Rate == taxRate)
                {
                    // Example: brackets starting at 0 and 10,000 with rates 0.10 and 0.20. Rate
                    // 0.10 gives [0, 10,000], and 0.20, the last bracket, gives [10,000,
                    // decimal.MaxValue].
                    incomeRange[0] = br.Start;
                    if (i == this.mBrackets.Length - 1)
                    {
                        incomeRange[1] = decimal.MaxValue;
                    }
                    else
                    {
                        incomeRange[1] = this.mBrackets[i + 1].Start;
                    }
                    return incomeRange;
                }
            }
            return null;
        }

        public decimal getRate(decimal amount)
        {
            decimal rate = 0;
            Bracket bracket = null;
            for (int j = 0; j < this.mBrackets.Length; j++)
            {
                bracket = this.mBrackets[j];
                // An amount below the first bracket's start has rate 0. An amount equal to the
                // next bracket's start stays in the lower bracket because the test is <=. An empty
                // schedule also gives 0.
                if (j == 0 && amount < this.mBrackets[j].Start)
                {
                    rate = 0;
                    break;
                }
                if (j < this.mBrackets.Length - 1)
                {
                    decimal next_start = this.mBrackets[j + 1].Start;
                    if (amount <= next_start)
                    {
                        rate = bracket.Rate;
                        break;
                    }
                }
                else
                {
                    rate = bracket.Rate;
                    break;
                }
            }
            return rate;
        }

        public decimal getTax(decimal amount, out Bracket rate)
        {
            decimal remainder = amount;
            decimal totalTax = 0;
            Bracket bracket = null;
            for (int i = 0; i < this.mBrackets.Length; i++)
            {
                bracket = this.mBrackets[i];
                // Each non-final bracket whose upper start is exceeded adds its full width, and
                // remainder then holds the part above that start. Example with the brackets above:
                // 15,000 gives 0.10 × 10,000 + 0.20 × 5,000 = 2,000 with rate set to the 0.20
                // bracket, while 8,000 gives 800 in the 0.10 bracket.
                if (i < this.mBrackets.Length - 1)
                {
                    decimal next_start = this.mBrackets[i + 1].Start;
                    if (amount <= next_start)
                    {
                        totalTax += bracket.Rate * remainder;
                        break;
                    }
                    totalTax += bracket.Rate * (next_start - bracket.Start);
                    remainder = amount - next_start;
                }
                else
                {
                    totalTax += bracket.Rate * remainder;
                    break;
                }
            }
            // rate returns the bracket where the loop stopped; with no brackets it is null and the
            // tax is 0.
            rate = bracket;
            return totalTax;
        }
    }
}

using System;

namespace west.tax
{

	//---------------------------------------------------------------------------

	/// <summary>
	/// Represents a bracket in a progressive tax rate schedule.
	/// </summary>

	[Serializable]
	public class Bracket
	{
		/// <summary>
		/// Start is kept in the same currency units as the income it is compared to; IndexBrackets
		/// rewrites it in place, so a Bracket shared between schedules is indexed by each.
		/// </summary>
		protected internal decimal	Start;	/* bracket begins here */
		protected internal decimal	Rate;
		/// <summary>
		/// Left at zero by the two-argument constructor, so a bracket built without it reports a
		/// zero capital gains rate.
		/// </summary>
		protected internal decimal	LTCG;	/* Long-Term-Capital-Gains Rate */

		//-----------------------------------------------------------------------

		/// <param name="amt">amount the bracket starts</param>
		/// <param name="rate">the rate applied to income taxed by this bracket</param>

		public Bracket(decimal amt, decimal rate)
		{
			Start = amt;
			Rate  = rate;
		}

		//-----------------------------------------------------------------------

		/// <param name="amt">amount the bracket starts</param>
		/// <param name="rate">the rate applied to income taxed by this bracket</param>
		/// <param name="ltcg_rate">the rate applied to capital gains taxed by this bracket</param>

		public Bracket(decimal amt, decimal rate, decimal ltcg_rate)
			: this(amt, rate)
		{
			// The chained constructor has already set Start and Rate before this line runs.
			LTCG = ltcg_rate;
		}

		//-----------------------------------------------------------------------

		/// <summary>
		/// the amount of income at which this tax bracket starts
		/// </summary>

		public decimal IncomeThreshold
		{
			get { return Start; }
		}

		//-----------------------------------------------------------------------

		/// <summary>
		/// the tax rate the bracket represents  (as a number: .15 = 15%)
		/// </summary>

		public decimal TaxRate
		{
			get { return Rate; }
		}

		//-----------------------------------------------------------------------

		public decimal LongTermCapitalGainsRate
		{
			get { return LTCG; }
		}

		//-----------------------------------------------------------------------
	} // end class Bracket
	
	//---------------------------------------------------------------------------

	/// <summary>
	/// A progressive rate schedule is an collection of Brackets.
	/// </summary>

	[Serializable]
	public class RateSchedule
	{
		/// <summary>
		/// The array is held by reference, not copied, so changes made through IndexBrackets are
		/// seen by every holder of the same array.
		/// </summary>
		protected Bracket[] mBrackets;

		//-----------------------------------------------------------------------

		public RateSchedule(Bracket[] brackets)
		{
			mBrackets = brackets;
		}

		//-----------------------------------------------------------------------

		/// <summary>
		/// index a range of brackets by applying the index rate to the starting
		/// income level for each bracket.
		/// </summary>
		/// <param name="index">rate to index ie... .02 to increase by 2%</param>
		/// <param name="first">the index of the first bracket to index</param>
		/// <param name="last">the index of the last bracket to index.</param>

		public void IndexBrackets(decimal index, int first, int last)
		{
			// Out-of-range upper bounds are clipped to the array, which lets callers pass
			// int.MaxValue for "to the end"; a negative first index still throws.
			for (int k = first; k <= last && k < mBrackets.Length; ++k)
			{
				Bracket br = mBrackets[k];
				// Compounds the threshold by the index rate, e.g. a start of 10000 at .02 becomes
				// 10200; calling twice gives 10404, not 10400.
				br.Start = br.Start + (br.Start * index);
			}
		}

		//-----------------------------------------------------------------------

		/// <summary>
		/// index a range of brackets by applying the index rate to the starting
		/// income level for each bracket.
		/// </summary>
		/// <param name="index">rate to index ie... .02 to increase by 2%</param>
		/// <param name="first">the index of the first bracket to index</param>

		public void IndexBrackets(decimal index, int first)
		{
			// int.MaxValue stands for "through the last bracket"; the loop stops at the array
			// length.
			IndexBrackets(index, first, int.MaxValue);
		}

		//-----------------------------------------------------------------------

		/// <summary>
		/// Index all brackets in the rate schedule.
		/// </summary>
		/// <param name="index">rate to index ie... .02 to increase by 2%</param>

		public void IndexBrackets(decimal index)
		{
			IndexBrackets(index, 0, int.MaxValue);
		}

		//-----------------------------------------------------------------------

		/// <summary>
		/// Returns a array of the Brackets in a RateSchedule.  The brackets are
		/// in order from low to high.
		/// </summary>

		public Bracket[] Brackets
		{
			// Returns the live array, so edits to its elements change this schedule.
			get { return mBrackets; }
		}

		//-----------------------------------------------------------------------
	} // end class RateSchedule
	
	//---------------------------------------------------------------------------

} // end namespace west.tax

/*
 * Abstract base for guideline support calculators. Each subclass supplies CalculateSupportResults
 * for a given case, and the parameterless overload runs it on the case held in SupportCase.
 * Subscribers to Calculated are notified only when FireCalculatedEvent is called; the base class
 * never calls it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using west.support;
using west.tax;

namespace west.support.state
{
	public abstract class GdlSupportCalculatorBase : IGdlSupportCalculator
	{
		public delegate void CalculateEvent(IGdlSupportResults results);
		[NonSerialized]

		private CalculateEvent mCalculated;
		public event CalculateEvent Calculated
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				mCalculated = (CalculateEvent)Delegate.Combine(mCalculated, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				mCalculated = (CalculateEvent)Delegate.Remove(mCalculated, value);
			}
		}


		protected SupportCase mSupportCase = new SupportCase();

		public abstract IGdlSupportResults CalculateSupportResults(SupportCase suppCase);

		public SupportCase SupportCase
		{
			get { return mSupportCase; }
			set { mSupportCase = value; }
		}

		public IGdlSupportResults CalculateSupportResults()
		{
			// Until SupportCase is set, this calculates on the empty case created when the field
			// was initialized.
			return CalculateSupportResults(mSupportCase);
		}

		public virtual void FireCalculatedEvent(IGdlSupportResults results)
		{
			if (mCalculated != null)
			{
				mCalculated(results);
			}
		}

		/// <summary>
		/// Each read returns a new empty list, so adding to it changes nothing; subclasses override
		/// it to list their methods.
		/// </summary>
		public virtual List<string> SpousalSupportMethods { get { return new List<string>(); } }
	}
}

/*
 * Holds one tax outcome for a family support case: the deductible and nondeductible payment, the
 * total tax, and an array of net spendable amounts.
 */
using west;
using west.support;
using west.tax;
using west.tax.us;

using NLog;

namespace west.familysupport
{
	public class FsTaxRecord
	{
		decimal mNondeductiblePayment;
		
		decimal mDeductiblePayment;
		decimal mTotalTax; 
		/// <summary>
		/// Starts as two zeroed slots. The setter accepts an array of any length.
		/// </summary>
		decimal[] mNetSpendable = new decimal[2];
		
		public FsTaxRecord() {}
		
		public FsTaxRecord(decimal deductiblePmt, decimal totalTaxes)
		{
			mDeductiblePayment = deductiblePmt;
			mTotalTax = totalTaxes;
		}

		public decimal NondeductiblePayment {
			get { return mNondeductiblePayment;	}
			set { mNondeductiblePayment = value; }
		}

		public decimal DeductiblePayment {
			get { return mDeductiblePayment; }
			set { mDeductiblePayment = value; }
		}

		public decimal[] NetSpendable {
			get { return mNetSpendable; }
			set { mNetSpendable = value; }
		}

		public decimal TotalTax {
			get { return mTotalTax; }
			set { mTotalTax = value; }
		}
	}
}

/*
 * Holds one month of a partner's pay figures and derives take-home pay from them. Wages, FICA,
 * Medicare and CASDI are plain stored amounts. Federal and state withholding come from
 * WithholdingDetails objects that start as fresh instances, so NetPay can be read before either is
 * assigned.
 */
using System;
using System.Runtime.Remoting.Messaging;
using west.tax.us;


namespace west.support
{
    public class Paycheck
    {
        private Decimal mMonthlyWages;
        private Decimal mFica;
        private Decimal mMedicare;
        private Decimal mCasdi;
        private west.tax.WithholdingDetails mFedWhDetails = new west.tax.WithholdingDetails();
        private west.tax.WithholdingDetails mStateWhDetails = new west.tax.WithholdingDetails();

        public Paycheck()
        {

        }


        // This is the only other interface between Paycheck and the Partner data
        public west.tax.WithholdingDetails FedWhDetails
        {
            get
            {
                return mFedWhDetails;
            }
            set
            {
                mFedWhDetails = value;
            }
        }

        public west.tax.WithholdingDetails StateWhDetails
        {
            get
            {
                return mStateWhDetails;
            }
            set
            {
                mStateWhDetails = value;
            }
        }

        public Decimal MonthlyWages
        {
            get
            {
                return mMonthlyWages;
            }
            set
            {
                mMonthlyWages = value;
            }
        }

        public Decimal Fica
        {
            get
            {
                return mFica;
            }
            set
            {
                mFica = value;
            }
        }
        public Decimal Medicare
        {
            get
            {
                return mMedicare;
            }
            set
            {
                mMedicare = value;
            }
        }

        public Decimal Casdi
        {
            get
            {
                return mCasdi;
            }
            set
            {
                mCasdi = value;
            }
        }


        public Decimal NetPay
        {
            get
            {
                // Adds the federal AEIC and subtracts federal and state withholding and the three
                // payroll amounts. For example, wages 4000, AEIC 0, federal 400, state 150, FICA
                // 248, Medicare 58 and CASDI 40 give 3104. No floor is applied, so the result can
                // be negative.
                return MonthlyWages + FedWhDetails.Aeic - FedWhDetails.Withholding - StateWhDetails.Withholding - Fica - Medicare - Casdi;
            }
        }  

      
    }
}

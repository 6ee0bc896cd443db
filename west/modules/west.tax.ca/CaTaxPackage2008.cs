using System;
using west.tax.state;

namespace west.tax.ca
{
    /// <summary>
    /// The California return of one payer for 2008, with the CASDI of the payer (and of the
    /// spouse on a joint return). The state tax multiplier of the settings scales the income tax
    /// due.
    /// </summary>
    [Serializable]
    public class CaTaxPackage2008 : StateTaxPackage
    {
        private bool mIncludeIncomeTax = true;

        /// <summary>
        /// This constructor is called by serialization.
        /// </summary>
        public CaTaxPackage2008()
            : this(2008, 2008)
        {
        }

        public CaTaxPackage2008(int year, int baseYear)
            : base(Jurisdiction.CA, year, baseYear)
        {
            Form540 f = new Form540();
            mForms[f.Name] = f;
        }

        public Form540 Form540
        {
            get { return (Form540)mForms[Form540.FormName]; }
        }

        /// <summary>
        /// False when state income tax is left out of the calculation; CASDI may still be owed.
        /// </summary>
        public bool IncludeIncomeTax
        {
            get { return mIncludeIncomeTax; }
            set { mIncludeIncomeTax = value; }
        }

        public override decimal IncomeTax
        {
            get { return mIncludeIncomeTax ? Form540["64"] : 0M; }
        }

        public override decimal IncomeTaxDue
        {
            get { return IncomeTax * (decimal)Multiplier; }
        }

        public override decimal WageTaxes
        {
            get { return PrimaryWageTaxes + SpouseWageTaxes; }
        }

        public override decimal PrimaryWageTaxes
        {
            get { return CasdiOwed; }
        }

        public override decimal SpouseWageTaxes
        {
            get { return SpouseCasdiOwed; }
        }

        public override decimal TaxLiability
        {
            get { return IncomeTaxDue + WageTaxes; }
        }

        /// <summary>
        /// "exemption" gives the exemption credits; any other name gives 0.
        /// </summary>
        public override decimal GetCredit(string creditName)
        {
            if (mIncludeIncomeTax && creditName == "exemption")
                return Form540["32"];
            return 0M;
        }
    }
}

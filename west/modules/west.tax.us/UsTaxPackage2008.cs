using System;
using System.Collections.Generic;

namespace west.tax.us
{
    /// <summary>
    /// The federal return of one payer (a person, or a couple filing jointly) for 2008: its forms,
    /// payroll and self-employment taxes, and the credits. Every form is present; Used marks the
    /// ones the return needed.
    /// </summary>
    [Serializable]
    public class UsTaxPackage2008 : UsTaxPackage
    {
        private bool mIncludeIncomeTax = true;
        private decimal mAdvanceEic;

        /// <summary>
        /// This constructor is called by serialization.
        /// </summary>
        public UsTaxPackage2008()
            : this(2008, 2008)
        {
        }

        public UsTaxPackage2008(int year, int baseYear)
            : base(year, baseYear)
        {
            addForm(new Form1040());
            addForm(new ScheduleA());
            addForm(new ScheduleSE(false));
            addForm(new ScheduleSE(true));
            addForm(new Form2441());
            addForm(new ChildTaxCreditWorksheet());
            addForm(new Form8812());
            addForm(new EicWorksheet());

            // Figures the state return takes from the federal one.
            mFormLineMap = new Dictionary<string, west.util.Func<decimal>>();
            mFormLineMap["AGI"] = () => Form1040["37"];
            mFormLineMap["TaxableSocialSecurity"] = () => Form1040["20b"];
            mFormLineMap["UnemploymentCompensation"] = () => Form1040["19"];
            mFormLineMap["HealthSavingsAccountDeduction"] = () => Form1040["25"];
            mFormLineMap["ItemizedExceptStateTaxes"] = () => ItemizedExceptStateTaxes;
            mFormLineMap["ItemizedNotLimited"] = () => ScheduleA["4"] + ScheduleA["14"] + ScheduleA["20"];
        }

        private void addForm(CTaxForm f)
        {
            mForms[f.Name] = f;
        }

        public Form1040 Form1040 { get { return getForm<Form1040>(Form1040.FormName); } }
        public ScheduleA ScheduleA { get { return getForm<ScheduleA>(ScheduleA.FormName); } }
        public ScheduleSE ScheduleSE { get { return getForm<ScheduleSE>(ScheduleSE.FormName); } }
        public ScheduleSE SpouseScheduleSE { get { return getForm<ScheduleSE>(ScheduleSE.SpouseFormName); } }
        public Form2441 Form2441 { get { return getForm<Form2441>(Form2441.FormName); } }
        public ChildTaxCreditWorksheet ChildTaxCreditWorksheet { get { return getForm<ChildTaxCreditWorksheet>(ChildTaxCreditWorksheet.FormName); } }
        public Form8812 Form8812 { get { return getForm<Form8812>(Form8812.FormName); } }
        public EicWorksheet EicWorksheet { get { return getForm<EicWorksheet>(EicWorksheet.FormName); } }

        /// <summary>
        /// Schedule A deductions other than state and local income or sales taxes, before the
        /// overall limitation.
        /// </summary>
        public decimal ItemizedExceptStateTaxes
        {
            get
            {
                ScheduleA a = ScheduleA;
                return a["4"] + a["6"] + a["7"] + a["8"] + a["15"] + a["19"] + a["20"] + a["27"] + a["28"];
            }
        }

        /// <summary>
        /// False when federal income tax is left out of the calculation; payroll and
        /// self-employment taxes are then still owed.
        /// </summary>
        public bool IncludeIncomeTax
        {
            get { return mIncludeIncomeTax; }
            set { mIncludeIncomeTax = value; }
        }

        public decimal AdvanceEic
        {
            get { return mAdvanceEic; }
            set { mAdvanceEic = value; }
        }

        /// <summary>
        /// Income tax after the credits that cannot exceed it.
        /// </summary>
        public override decimal IncomeTax
        {
            get { return mIncludeIncomeTax ? Form1040["56"] : 0M; }
        }

        /// <summary>
        /// Income tax after all credits; the refundable credits can make it negative.
        /// Self-employment tax is in WageTaxes.
        /// </summary>
        public override decimal IncomeTaxDue
        {
            get { return mIncludeIncomeTax ? Form1040["56"] - Form1040["64a"] - Form1040["66"] : 0M; }
        }

        public override decimal WageTaxes
        {
            get { return PrimaryWageTaxes + SpouseWageTaxes; }
        }

        public override decimal PrimaryWageTaxes
        {
            get { return mPayrollSeTaxes.TotalTaxes; }
        }

        public override decimal SpouseWageTaxes
        {
            get { return mSpousePayrollSeTaxes.TotalTaxes; }
        }

        public override decimal TaxLiability
        {
            get { return IncomeTaxDue + WageTaxes; }
        }

        public override decimal EIC
        {
            get { return mIncludeIncomeTax ? Form1040["64a"] : 0M; }
        }

        /// <summary>
        /// "eic", "ctc" (with the additional child tax credit), "ccc" (child and dependent care)
        /// and "aeic" (advance earned income credit paid with wages); any other name gives 0.
        /// </summary>
        public override decimal GetCredit(string creditName)
        {
            if (!mIncludeIncomeTax)
                return 0M;
            switch (creditName)
            {
                case "eic":
                    return Form1040["64a"];
                case "ctc":
                    return Form1040["52"] + Form1040["66"];
                case "ccc":
                    return Form1040["48"];
                case "aeic":
                    return mAdvanceEic;
                default:
                    return 0M;
            }
        }
    }
}

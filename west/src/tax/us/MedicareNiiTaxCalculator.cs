using System;
using System.Linq;
using west.tax;
using LitJson;

namespace west.tax.us
{
    /// <summary>
    /// Holds the inputs of the surtax on net investment income and derives every intermediate
    /// figure from them on each read, so changing any input changes all derived properties at once.
    /// </summary>
    [Serializable()]
    public class MedicareNiiTaxCalculator
    {

        // The tax rate applied to the NII tax basis.
        public decimal TaxRate { get; set; }

        // Deduction items phase out at higher AGI. This reduces many itemized deductions by 
        // the marginal rate. This parameter gives what percentage of them are by default 
        // deducted.
        public decimal ItemDedPhaseoutRate { get; set; }

        // The 'expected' AGI threshold for this filer (based on filing status),
        // Gains under this threshold do not count towards special taxation.
        public decimal AgiThreshold { get; set; }

        public decimal AGI { get; set; }

        // Custom Tax basis? This can be used to simulate the 'most beneficial basis' 
        // computation. Other methods such as allocating the basis between spouses, 
        // or using unreported income can be done with this indicator. 
        public bool UseCustomTaxBasis { get; set; }

        // If the determined tax basis isn't what is used (using MBB strategy, or others),
        // then this custom basis will be used instead.
        public decimal CustomTaxBasis { get; set; }

        // Gross investment income would be interest and dividends, capital gains,
        // passive activity, etc.
        public decimal GrossInvIncome { get; set; }

        // These are state taxes associated with the gross investment income. It will
        // get deducted in the computation -- up to the item deduction phase out rate.
        public decimal StateTaxOnInvIncome { get; set; }

        // Investment Income expenses include state and local taxes, margin interest
        // and other investment related expenses.
        public decimal InvIncomeExpenses { get; set; }

        // How much (of the AGI) is over the expected threshold.
        public decimal AgiOverThreshold { get { return Math.Max(0.0M,(this.AGI - this.AgiThreshold)); } }

        // The lesser of the amount of the AGI over the threshold and the
        // net investment income.
        public decimal CalculatedTaxBasis 
        { 
            get 
            {
                // Only the part of AGI above the threshold can be taxed, and never more than the
                // net investment income. Example: AGI 300,000, threshold 250,000, NII 80,000 gives
                // a basis of 50,000. When NII is negative, the basis is negative too.
                return Math.Min(this.AgiOverThreshold, NetInvestmentIncome);
            } 
        }

        // Which basis is used in the tax calc
        public decimal NiiTaxBasisUsed
        {
            get 
            {
                // When the flag is set, the custom basis replaces the calculated one entirely,
                // even if it is larger or negative.
                if (UseCustomTaxBasis)
                    return CustomTaxBasis;
                else
                    return CalculatedTaxBasis;
            }
        }

        // The basis used (never below zero) is taxed at the tax rate.
        public decimal NiiTaxDue 
        { 
            get 
            {
                // The floor at zero keeps a negative basis, from negative NII or a negative custom
                // basis, from producing a negative tax. Example: basis 50,000 at rate 0.038 gives
                // 1,900.
                return Math.Max(0.0M, NiiTaxBasisUsed) * TaxRate;
            } 
        }        

        // The state tax on investment income, reduced by the itemized deduction
        // phaseout rate.
        public decimal ReducedStateTaxDeduction 
        { 
            get 
            {
                // Example: 10,000 of state tax at a rate of 0.8 gives a deduction of 8,000 in the
                // NII calculation.
                return StateTaxOnInvIncome * ItemDedPhaseoutRate;
            } 
        }
       
        // The net investment income (NII) is the difference between the investment income
        // added together (GrossInvIncome) and the state tax expenses and other invest income
        // expenses.
        // For determining the NII tax, the state and local tax expense is deducted to the extent
        // of the phaseout limit (reduced state tax deduction). 
        public decimal NetInvestmentIncome { get { return GrossInvIncome - ReducedStateTaxDeduction - InvIncomeExpenses; } }

        // This is the amount of state tax deducted after limits in calculation of NII
        // tax basis
        public decimal StateTaxDeductionAfterPhaseout { get { return (StateTaxOnInvIncome * this.ItemDedPhaseoutRate); } }

        /// <summary>
        /// Writes inputs and derived values as one JSON object. Derived values are evaluated at
        /// write time, so they always match the inputs written beside them.
        /// </summary>
        public void toJson(JsonWriter w)
        {
            w.WriteObjectStart();

            w.WriteProperty("TaxRate", TaxRate);
            w.WriteProperty("AgiThreshold", AgiThreshold);
            w.WriteProperty("AGI", AGI);
            w.WriteProperty("UseCustomTaxBasis", UseCustomTaxBasis);
            w.WriteProperty("CustomTaxBasis", CustomTaxBasis);
            w.WriteProperty("GrossInvIncome", GrossInvIncome);
            w.WriteProperty("StateTaxOnInvIncome", StateTaxOnInvIncome);
            w.WriteProperty("InvIncomeExpenses", InvIncomeExpenses);
            w.WriteProperty("AgiOverThreshold", AgiOverThreshold);
            w.WriteProperty("CalculatedTaxBasis", CalculatedTaxBasis);
            w.WriteProperty("NiiTaxBasisUsed", NiiTaxBasisUsed);
            w.WriteProperty("NiiTaxDue", NiiTaxDue);
            w.WriteProperty("NetInvestmentIncome", NetInvestmentIncome);
            w.WriteProperty("ReducedStateTaxDeduction", ReducedStateTaxDeduction);
            w.WriteProperty("ItemDedPhaseoutRate", ItemDedPhaseoutRate);

            w.WriteObjectEnd();
        }
    }
}

using System;

namespace west.tax.us
{
  [Serializable()]
  public class PayrollAndSETaxes
  {
    public decimal SocialSecurity;   //paid as a employee's withholding portion of FICA
    public decimal SeTax;            //SE tax does not include any medicare surtax
    public decimal MedicareDueToWages;  // 0.9% of total wages exceeding $200K
    public decimal MedicareDueToSe;  // 0.9% of total wages exceeding $200 k
    public decimal AdditionalMedicare;   //0.9% surtax up to the total wage amount
    public decimal UnearnedIncomeMedicareContributionTax;  // contribution to medicare based on AGI or MAGI
    public decimal SetBasis;         //the schedule SE amount received prior to multiplying by .9235

    public decimal SelfEmploymentTaxes
    {
      // Self-employment total: SE tax plus the Medicare amount due to SE income.
      get { return SeTax + MedicareDueToSe;}
    }
    
    public decimal WageTaxes
    {
      get { return Fica; }
    }
    
    public decimal TotalMedicare
    {
      // Adds four separate Medicare amounts; Medicare below returns only the wage part.
      get { return this.MedicareDueToSe + this.MedicareDueToWages + this.AdditionalMedicare + this.UnearnedIncomeMedicareContributionTax; }
    }
    
    public decimal Medicare
    {
      get { return this.MedicareDueToWages; }
    }
    
    public decimal Fica
    {
      get { return SocialSecurity + MedicareDueToWages; }	
    }
    
    public decimal TotalTaxes
    {
      // Wage taxes already include MedicareDueToWages, so each component is counted once.
      get { return this.SelfEmploymentTaxes + this.WageTaxes + this.AdditionalMedicare + this.UnearnedIncomeMedicareContributionTax; }	
    }
  }
}

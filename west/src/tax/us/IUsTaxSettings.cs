/*
 * Federal settings extending the shared tax settings with the filing status and joint-filing type,
 * flags choosing which federal taxes and credits to include, deduction and exemption methods, and
 * whether spousal and domestic-partner support is deductible or taxable. Most members are
 * settable, while the derived ones, such as EffectiveDeductionMethod and the IsMfj and IsMfs
 * flags, are get-only.
 */
using System.Xml.Serialization;
using west.support;

namespace west.tax.us
{
    public interface IUsTaxSettings : ITaxSettings
    {
        FilingStatus FilingStatus { get; set; }

        bool IncludeFederalTaxes { get; set; }

        bool IncludeSocialSecurity { get; set; }

        bool IncludeSet { get; set; }

        bool IncludeMedicare { get; set; }

        bool IncludeCcdc { get; set; }

        bool IncludeCtc { get; set; }

        bool IncludeEic { get; set; }

        bool IncludeAeic { get;set; }

        bool IncludeNonTaxableCombatPayForEic { get; set; }

        bool ItemizeStateTaxes { get; }

        bool UseCalculatedNII { get; }

        decimal CustomNiiBasis { get; }

        bool IncludeStateTaxes { get; set; }

        //
        // Deduction settings
        //
        DeductionMethod DeductionMethod { get; set; }

        /// <summary>
        /// Get-only, unlike DeductionMethod, so callers cannot assign it, and the two need not hold
        /// the same value.
        /// </summary>
        DeductionMethod EffectiveDeductionMethod { get; }
        
        DeductibilityMode DpSupportPaidIsDeductible { get; set; }

        TaxabilityMode DpSupportReceivedIsTaxable { get; set; }

        DeductibilityMode MaritalSupportPaidIsDeductible { get; set; }

        TaxabilityMode MaritalSupportReceivedIsTaxable { get; set; }

        Exemptions UserExemptions { get; }

        ExemptionCountMethod ExemptionCountMethod { get; set; }

        DeductionOption MfsInDeductionOption { get; set; }

        StateSalesTaxDeductionOption StateSalesTaxDeductionOption { get; set; }

        MfjType MfjType { get; set; }

        bool IsMfjOut { get;}
        
        bool IsMfjIn { get; }
        
        bool IsMfj { get;}
        
        bool IsMfsOut { get; }
        
        bool IsMfsIn { get; }

        /// <summary>
        /// Concerns the tax partner rather than this payer's own filing, unlike the IsMfs flags
        /// above.
        /// </summary>
        bool TaxPartnerIsMfsIn { get; }

    }
}

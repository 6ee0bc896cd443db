/*
 * State settings extending the shared tax settings with a state filing status and joint-filing
 * type, derived status flags, which state credits and taxes to include, and a link to the federal
 * settings.
 */
using west.support;
using west.tax.us;

namespace west.tax.state
{
    public interface IStateTaxSettings : ITaxSettings
    {
        FilingStatus StateFilingStatus { get; set; }
        MfjType StateMfjType { get; set; }
        bool SplitFilingStatus { get; }
        bool IsStateMfjOut { get; }
        bool IsStateMfjIn { get; }
        bool IsStateMfj { get; }
        bool IsStateMfsOut { get; }
        FilingStatus EffectiveStateFilingStatus { get; }

        bool IncludeCasdi { get; set; }
        bool IncludeDependentCredit { get; }
        bool IncludeJchhCredit { get;}
        bool IncludeRentCredit { get; }
        bool IncludeCcCredit { get; }
        bool IncludeMentalHealthTax { get; }
        /// <summary>
        /// The multiplier is a double while amounts elsewhere are decimal, so combining them needs
        /// an explicit conversion.
        /// </summary>
        double StateTaxMultiplier { get; }

        IUsTaxSettings FederalTaxSettings { get; }
    }
}

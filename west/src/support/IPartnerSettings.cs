/*
 * Single partner-settings contract joining IUsTaxSettings, IStateTaxSettings, ISupportSettings and
 * ITaxSettings. It adds the owning Partner and three read-only flags that report whether any
 * federal, any state, or any taxes at all are included.
 */
using west.tax;
using west.tax.state;
using west.tax.us;

namespace west.support
{
    public interface IPartnerSettings:        
                                IUsTaxSettings
                            ,   IStateTaxSettings
                            ,   ISupportSettings
                            ,   ITaxSettings
    {
        Partner Partner{get;}

        // extensions        
        bool IncludesAnyFedTaxes { get; }
        bool IncludesAnyStateTaxes { get; }
        bool IncludesAnyTaxes { get; }
    }
}

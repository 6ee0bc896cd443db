/*
 * Whether tax is figured on fair market value or on a custom value, serialized as "0" or "1".
 */
using System;
using System.Xml.Serialization;
namespace Propertizer.Domain
{
    [Serializable]
    public enum TaxBasisMethod
    {
        [XmlEnum("0")]
        TaxOnFairMarketValue, [XmlEnum("1")]
        TaxOnCustomValue
    }
}

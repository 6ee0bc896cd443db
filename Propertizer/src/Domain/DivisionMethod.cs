/*
 * Ways of dividing an item between the parties. XML serialization stores each one as its digit
 * string, "0" to "3", not its name.
 */
using System;
using System.Xml.Serialization;
namespace Propertizer.Domain
{
    [Serializable]
    public enum DivisionMethod
    {
        [XmlEnum("0")]
        ShareEqually,
        [XmlEnum("1")]
        MaintainRatio,
        [XmlEnum("2")]
        AllToPartner,
        [XmlEnum("3")]
        BalanceToPartner,
    }
}

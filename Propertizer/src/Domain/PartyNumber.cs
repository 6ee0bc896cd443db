/*
 * Identifies one of the two parties, serialized as "0" or "1".
 */
using System;
using System.Xml.Serialization;
namespace Propertizer.Domain
{
    [Serializable]
    public enum PartyNumber
    {
        [XmlEnum("0")]
        One,
        [XmlEnum("1")]
        Two
    }
}

/*
 * Capital gains holding term, serialized as "0" for long and "1" for short.
 */
using System;
using System.Xml.Serialization;
namespace Propertizer.Domain
{
    [Serializable]
    public enum GainsRate
    {
        [XmlEnum("0")]
        longTerm,
        [XmlEnum("1")]
        shortTerm
    }
}

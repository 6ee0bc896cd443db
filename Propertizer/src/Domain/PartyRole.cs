/*
 * A party's role in the case, serialized as "0" for petitioner and "1" for respondent.
 */
using System;
using System.Xml.Serialization;
namespace Propertizer.Domain
{
    [Serializable]
    public enum PartyRole
    {
        [XmlEnum("0")]
        petitioner,
        [XmlEnum("1")]
        respondent
    }
}

/*
 * Reimbursement direction between the community (C) and party 1 or 2, with none first. Each value
 * is serialized as a digit from "0" to "4".
 */
using System;
using System.Xml.Serialization;

namespace Propertizer.Domain
{
    [Serializable]
    public enum Reimbursment
    {
        [XmlEnum("0")]
        ReimbNone,
        [XmlEnum("1")]
        ReimbCTo1,
        [XmlEnum("2")]
        ReimbCTo2,
        [XmlEnum("3")]
        Reimb1ToC,
        [XmlEnum("4")]
        Reimb2ToC
    }
}

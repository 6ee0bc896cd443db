/*
 * Where a fair market value comes from, serialized as "0" or "1".
 */
using System;
using System.Xml.Serialization;
namespace Propertizer.Domain
{
    [Serializable]
    public enum FMVMethod
    {
        [XmlEnum("0")]
        FMVUser,
        [XmlEnum("1")]
        FMVMeldetorWS
    }
}

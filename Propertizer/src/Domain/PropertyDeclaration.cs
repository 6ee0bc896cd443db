/*
 * Whether property is community or separate, serialized as "0" or "1".
 */
using System;
using System.Xml.Serialization;
namespace Propertizer.Domain
{
    [Serializable]
    public enum PropertyDeclaration
    {
        [XmlEnum("0")]
        CommunityProperty,
        [XmlEnum("1")]
        SeparateProperty
    }
}

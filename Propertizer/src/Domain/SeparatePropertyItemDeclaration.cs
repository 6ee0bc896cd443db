/*
 * Owner of a separate property item; with no XmlEnum, XML stores the member names.
 */
using System;
using System.Xml.Serialization;
namespace Propertizer.Domain
{
    [Serializable]
    public enum SeparatePropertyItemDeclaration
    {
        PartyOne,
        PartyTwo,
        Community
    }
}

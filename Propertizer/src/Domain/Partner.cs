/*
 * Saved as a partner element with which as an attribute; both shares start at zero.
 */
namespace Propertizer.Domain {
    using System;
    using System.Xml;
    using System.Xml.Serialization;

   
    [Serializable]

    [XmlType("partner")]
    public class Partner {

        public Partner() {
            pretaxShare = .0M;
            cashFlowNetShare = .0M;
        }

        public Partner(int whichparam) : this() {
            which = whichparam;
        }

        [XmlAttribute("which")]
        public int which;

        public decimal pretaxShare;

        public decimal cashFlowNetShare;
    }
}

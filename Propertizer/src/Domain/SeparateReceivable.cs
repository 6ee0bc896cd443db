/*
 * One receivable with a label and amount; a new one is labelled Miscellaneous with zero amount.
 */
namespace Propertizer.Domain {
    using System;

    [Serializable]
    public class SeparateReceivable {

        public SeparateReceivable() {
            Type = "Miscellaneous";
            Amount = .00M;
        }

        [System.Xml.Serialization.XmlElement("rcvblDescr")]
        public string Type { get; set; }

        [System.Xml.Serialization.XmlElement("rcvblAmount")]
        public decimal Amount { get; set; }
    }
}

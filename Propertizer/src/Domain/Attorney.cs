/*
 * Holds one attorney's name, bar number, client side, firm, address, email, agency and case
 * number, several saved under short XML element names. The constructor makes party one the client
 * and creates an empty address, so AttorneyNameAndAddress works on a new instance. Clone is
 * memberwise, so a clone shares the same StreetAddress object.
 */
namespace Propertizer.Domain {
    using System;
    using System.Text;
    using System.Xml.Serialization;

    [Serializable]
    public class Attorney : ICloneable {

        public Attorney() {
            Client = PartyNumber.One;
            AttorneyForPartyOne = true;
            AttorneyAddress = new StreetAddress();
        }

        [XmlElement(ElementName = "name1")]
        public string Firstname { get; set; }

        [XmlElement(ElementName="name2")]
        public string Surname { get; set; }

        public string FullName {
            // Joins with a single space even when a part is null, so an unnamed attorney gives "
            // ".
            get { return Firstname + " " + Surname; }
        }

        [XmlElement(ElementName = "barNo")]
        public string StateBarNumber { get; set; }

        [XmlElement(ElementName = "client")]
        public PartyNumber Client { get; set; }

        public string FirmName { get; set; }

        [XmlElement(ElementName = "contactInfo")]
        public StreetAddress AttorneyAddress { get; set; }

        public string EmailAddress { get; set; }

        public string Agency { get; set; }

        public string CaseNumber { get; set; }

        [XmlIgnore]
        public string AttorneyNameAndAddress {
            get {
                return FullName + Environment.NewLine + AttorneyAddress.MailingAddress;
            }
        }

        /// <summary>
        /// Not serialized, so after loading it holds the constructor's true.
        /// </summary>
        [XmlIgnore]
        public bool AttorneyForPartyOne { get; set; }

        /// <summary>
        /// Writes first name, surname, bar number, client and address, one per line.
        /// </summary>
        public string ToString() {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(Firstname);
            sb.AppendLine(Surname);
            sb.AppendLine(StateBarNumber);
            sb.AppendLine(Client.ToString());
            sb.AppendLine(AttorneyAddress.ToString());
            return sb.ToString();
        }

        public object Clone() {
            return this.MemberwiseClone();
        }
    }

}

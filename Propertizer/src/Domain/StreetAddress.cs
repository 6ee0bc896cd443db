namespace Propertizer.Domain {
    using System;
    using System.Text;
    using System.Xml.Serialization;

    /// <summary>
    /// A postal address with phone and fax. Saved under the lowercase property names.
    /// </summary>
    [Serializable]
    public class StreetAddress {

        public string street1 { get; set; }

        public string street2 { get; set; }

        public string city { get; set; }

        public string state { get; set; }

        public string zip { get; set; }

        public string phone { get; set; }

        public string fax { get; set; }

        /// <summary>
        /// Both street lines on one line, e.g. "100 Main St, Suite 4".
        /// </summary>
        [XmlIgnore]
        public string Street {
            get { return string.IsNullOrEmpty(street2) ? street1 : street1 + ", " + street2; }
        }

        /// <summary>
        /// E.g. "Fresno, CA 93721".
        /// </summary>
        [XmlIgnore]
        public string CityAndZip {
            get { return city + ", " + state + " " + zip; }
        }

        [XmlIgnore]
        public string MailingAddress {
            get { return Street + Environment.NewLine + CityAndZip; }
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(street1);
            sb.AppendLine(street2);
            sb.AppendLine(CityAndZip);
            sb.AppendLine(phone);
            sb.AppendLine(fax);
            return sb.ToString();
        }
    }
}

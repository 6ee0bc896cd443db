namespace Propertizer.Domain {
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// One of the two spouses: name, role in the case, tax rates (fractions, 0.25 for 25%) and the
    /// amount owed between the separate estates.
    /// </summary>
    [Serializable]
    [XmlType("party")]
    public class Party {

        public Party() {
            Role = PartyRole.petitioner;
            SeparateReceivables = new SeparateReceivables();
        }

        public Party(PartyNumber number) : this() {
            Number = number;
        }

        public PartyNumber Number { get; set; }

        public string firstName { get; set; }

        public string lastName { get; set; }

        public PartyRole Role { get; set; }

        public decimal federalIncomeTaxRate { get; set; }

        public decimal stateIncomeTaxRate { get; set; }

        public decimal longTermCapitalGainsRate { get; set; }

        public decimal shortTermCapitalGainsRate { get; set; }

        public SeparateReceivables SeparateReceivables { get; set; }

        [XmlIgnore]
        public string FullName {
            get { return firstName + " " + lastName; }
        }

        /// <summary>
        /// "P" for the petitioner, "R" for the respondent, as the court forms mark separate property.
        /// </summary>
        [XmlIgnore]
        public string RoleAsChar {
            get { return Role == PartyRole.petitioner ? "P" : "R"; }
        }

        public decimal GetCapitalGainsRate(GainsRate rate) {
            return rate == GainsRate.shortTerm ? shortTermCapitalGainsRate : longTermCapitalGainsRate;
        }
    }
}

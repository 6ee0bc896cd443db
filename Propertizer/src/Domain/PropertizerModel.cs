namespace Propertizer.Domain {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Xml.Serialization;

    /// <summary>
    /// The open case: attorney, case information, the two parties and the property items, with the
    /// totals and equalizing payment of the division. One case is open at a time (Instance); a .pzr
    /// file is this object written by XmlSerializer.
    /// </summary>
    [Serializable]
    public class PropertizerModel {

        /// <summary>
        /// Number format of the pre-tax totals; in percent view they are fractions of the joint equity.
        /// </summary>
        private const string numberFormat = "#,##0";
        private const string percentFormat = "0%";

        /// <summary>
        /// The 58 counties of California, in the order of caseInfo.countyIndexNumber.
        /// </summary>
        public static readonly string[] CaCountyNames = {
            "Alameda", "Alpine", "Amador", "Butte", "Calaveras", "Colusa", "Contra Costa", "Del Norte",
            "El Dorado", "Fresno", "Glenn", "Humboldt", "Imperial", "Inyo", "Kern", "Kings", "Lake", "Lassen",
            "Los Angeles", "Madera", "Marin", "Mariposa", "Mendocino", "Merced", "Modoc", "Mono", "Monterey",
            "Napa", "Nevada", "Orange", "Placer", "Plumas", "Riverside", "Sacramento", "San Benito",
            "San Bernardino", "San Diego", "San Francisco", "San Joaquin", "San Luis Obispo", "San Mateo",
            "Santa Barbara", "Santa Clara", "Santa Cruz", "Shasta", "Sierra", "Siskiyou", "Solano", "Sonoma",
            "Stanislaus", "Sutter", "Tehama", "Trinity", "Tulare", "Tuolumne", "Ventura", "Yolo", "Yuba"
        };

        /// <summary>
        /// US postal abbreviations of the states and the District of Columbia, for address pick lists.
        /// </summary>
        public static readonly string[] USStateAbbrevs = {
            "AL", "AK", "AZ", "AR", "CA", "CO", "CT", "DE", "DC", "FL", "GA", "HI", "ID", "IL", "IN", "IA", "KS",
            "KY", "LA", "ME", "MD", "MA", "MI", "MN", "MS", "MO", "MT", "NE", "NV", "NH", "NJ", "NM", "NY", "NC",
            "ND", "OH", "OK", "OR", "PA", "RI", "SC", "SD", "TN", "TX", "UT", "VT", "VA", "WA", "WV", "WI", "WY"
        };

        private static PropertizerModel instance = new PropertizerModel();

        /// <summary>
        /// Raised after Reset or OpenFile has replaced the open case.
        /// </summary>
        public static event ModelChangedHandler onModelChanged;

        /// <summary>
        /// A new case: party one is the petitioner, party two the respondent, and there are no items.
        /// </summary>
        public PropertizerModel() {
            attorney = new Attorney();
            caseInfo = new CaseInfo();
            partyInfo = new Party[] { new Party(PartyNumber.One), new Party(PartyNumber.Two) };
            partyInfo[1].Role = PartyRole.respondent;
            items = new List<PropertyItem>();
        }

        /// <summary>
        /// The open case; never null.
        /// </summary>
        public static PropertizerModel Instance {
            get { return instance; }
        }

        public Attorney attorney { get; set; }

        public CaseInfo caseInfo { get; set; }

        /// <summary>
        /// Indexed by PartyNumber: [0] is party one, [1] party two.
        /// </summary>
        public Party[] partyInfo { get; set; }

        public List<PropertyItem> items { get; set; }

        /// <summary>
        /// The .pzr file the case was opened from or saved to; null for a new case.
        /// </summary>
        [XmlIgnore]
        public string FilePath { get; set; }

        [XmlIgnore]
        public string FileName {
            get { return Path.GetFileName(FilePath); }
        }

        /// <summary>
        /// Shows the division as percentages instead of amounts. A view setting, not saved.
        /// </summary>
        [XmlIgnore]
        public bool InPercentView { get; set; }

        [XmlIgnore]
        public string NUMBER_PCT_FORMAT {
            get { return InPercentView ? percentFormat : numberFormat; }
        }

        #region Parties

        [XmlIgnore]
        public Party PartyOne {
            get { return partyInfo[(int)PartyNumber.One]; }
        }

        [XmlIgnore]
        public Party PartyTwo {
            get { return partyInfo[(int)PartyNumber.Two]; }
        }

        [XmlIgnore]
        public bool PartyOneIsPetitioner {
            get { return PartyOne.Role == PartyRole.petitioner; }
        }

        [XmlIgnore]
        public Party Petitioner {
            get { return PartyOneIsPetitioner ? PartyOne : PartyTwo; }
        }

        [XmlIgnore]
        public Party Respondent {
            get { return PartyOneIsPetitioner ? PartyTwo : PartyOne; }
        }

        public Party GetParty(PartyNumber number) {
            return partyInfo[(int)number];
        }

        /// <summary>
        /// The attorney's client, as the forms print it after "Attorney for".
        /// </summary>
        [XmlIgnore]
        public string AttorneyForText {
            get { return attorney.AttorneyForPartyOne ? PartyOne.FullName : PartyTwo.FullName; }
        }

        /// <summary>
        /// The forms' "other party" line. A case holds the two spouses only, so there is none to name.
        /// </summary>
        [XmlIgnore]
        public string OtherParty {
            get { return string.Empty; }
        }

        [XmlIgnore]
        public string County {
            get { return CaCountyNames[caseInfo.countyIndexNumber]; }
        }

        #endregion

        #region Totals

        /// <summary>
        /// Items that count toward the division: community property not excluded from the settlement.
        /// </summary>
        private IEnumerable<PropertyItem> ItemsInTotal {
            get { return items.Where(p => p.IncludeInTotal); }
        }

        [XmlIgnore]
        public decimal TotalJointFMV {
            get { return ItemsInTotal.Sum(p => p.FMV); }
        }

        [XmlIgnore]
        public decimal TotalJointDebt {
            get { return ItemsInTotal.Sum(p => p.Debt); }
        }

        [XmlIgnore]
        public decimal TotalJointEquity {
            get { return ItemsInTotal.Sum(p => p.Equity); }
        }

        /// <summary>
        /// The tax basis of each item: its custom basis, or its FMV when it is taxed on FMV.
        /// </summary>
        [XmlIgnore]
        public decimal TotalTaxBasis {
            get { return ItemsInTotal.Sum(p => p.BasisMethod == TaxBasisMethod.TaxOnCustomValue ? p.TaxibleGainsBasis : p.FMV); }
        }

        /// <summary>
        /// Party one's pre-tax share: an amount, or in percent view a fraction of the joint equity
        /// (formatted with NUMBER_PCT_FORMAT).
        /// </summary>
        [XmlIgnore]
        public decimal TotalPartyOnePreTax {
            get { return InViewUnits(PreTaxTotal(PartyNumber.One)); }
        }

        [XmlIgnore]
        public decimal TotalPartyTwoPreTax {
            get { return InViewUnits(PreTaxTotal(PartyNumber.Two)); }
        }

        [XmlIgnore]
        public decimal TotalPartyOnePostTax {
            get { return PostTaxTotal(PartyNumber.One); }
        }

        [XmlIgnore]
        public decimal TotalPartyTwoPostTax {
            get { return PostTaxTotal(PartyNumber.Two); }
        }

        /// <summary>
        /// What one party pays the other so that both end with half of the pre-tax equity. Positive:
        /// party one pays party two; negative: party two pays party one.
        /// </summary>
        [XmlIgnore]
        public decimal EqualizingPayment {
            get { return (PreTaxTotal(PartyNumber.One) - PreTaxTotal(PartyNumber.Two)) / 2; }
        }

        /// <summary>
        /// The equalizing payment on the shares left after capital gains taxes, with the same sign.
        /// </summary>
        [XmlIgnore]
        public decimal PostTaxEqualizingPayment {
            get { return (PostTaxTotal(PartyNumber.One) - PostTaxTotal(PartyNumber.Two)) / 2; }
        }

        private decimal PreTaxTotal(PartyNumber number) {
            return ItemsInTotal.Sum(p => p.getPreTaxEquity(number));
        }

        private decimal PostTaxTotal(PartyNumber number) {
            Party party = GetParty(number);
            return ItemsInTotal.Sum(p => p.getPostTaxEquity(party));
        }

        private decimal InViewUnits(decimal amount) {
            if (!InPercentView)
                return amount;
            decimal equity = TotalJointEquity;
            return equity == 0 ? 0 : amount / equity;
        }

        /// <summary>
        /// Divides the item so that the equalizing payment becomes as small as this item allows: a
        /// fixed amount of its equity goes to party one and the balance to party two. An item that does
        /// not count toward the totals is left as it is.
        /// </summary>
        public void MinimizePayment(PropertyItem item) {
            if (!item.IncludeInTotal)
                return;

            decimal equity = item.Equity;
            decimal othersDifference = (PreTaxTotal(PartyNumber.One) - item.getPreTaxEquity(PartyNumber.One))
                                     - (PreTaxTotal(PartyNumber.Two) - item.getPreTaxEquity(PartyNumber.Two));

            // Party one's share that evens the two totals, kept within what the item holds.
            decimal share = (equity - othersDifference) / 2;
            share = Math.Max(Math.Min(0, equity), Math.Min(Math.Max(0, equity), share));

            item.setPreTaxEquity(PartyNumber.One, share);
        }

        #endregion

        #region Case handling

        /// <summary>
        /// Starts a new, empty case with the saved default attorney, if any; item numbering starts
        /// again at 1.
        /// </summary>
        public static void Reset() {
            instance = new PropertizerModel();
            if (!String.IsNullOrEmpty(Properties.Settings.Default.DefaultAttorney))
                instance.attorney = (Attorney)new XmlSerializer(typeof(Attorney)).Deserialize(new StringReader(Properties.Settings.Default.DefaultAttorney));
            PropertyItem.ID = 1;
            RaiseModelChanged();
        }

        /// <summary>
        /// Reads a .pzr file as the open case. New items are numbered after the highest item number
        /// read.
        /// </summary>
        public static void OpenFile(string path) {
            PropertizerModel model;
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read)) {
                model = (PropertizerModel)new XmlSerializer(typeof(PropertizerModel)).Deserialize(stream);
            }
            model.FilePath = path;
            instance = model;
            PropertyItem.ID = model.items.Count == 0 ? 1 : model.items.Max(p => p.Number) + 1;
            RaiseModelChanged();
        }

        public void SaveToFile(string path) {
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write)) {
                new XmlSerializer(typeof(PropertizerModel)).Serialize(stream, this);
            }
            FilePath = path;
        }

        /// <summary>
        /// A deep copy, for editing the case settings without touching the open case.
        /// </summary>
        public PropertizerModel Clone() {
            using (MemoryStream memoryStream = new MemoryStream()) {
                BinaryFormatter binaryFormatter = new BinaryFormatter(null,
                    new StreamingContext(StreamingContextStates.Clone));
                binaryFormatter.Serialize(memoryStream, this);
                memoryStream.Seek(0, SeekOrigin.Begin);
                return (PropertizerModel)binaryFormatter.Deserialize(memoryStream);
            }
        }

        private static void RaiseModelChanged() {
            ModelChangedHandler handler = onModelChanged;
            if (handler != null)
                handler();
        }

        #endregion
    }
}

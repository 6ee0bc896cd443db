/*
 * Holds a case's county index, branch, the client's role, case number, property declaration and
 * contact address; a new instance defaults to petitioner, community property and an empty address.
 * The unserialized properties derive yes/no answers from these, and Client reads the shared
 * PropertizerModel to pick the petitioner's or respondent's full name.
 */
namespace Propertizer.Domain {
    using System;
    using System.Text;
    using System.Xml.Serialization;

    [Serializable]
    public class CaseInfo {

        public CaseInfo() {
            caseRole = PartyRole.petitioner;
            propertyType = PropertyDeclaration.CommunityProperty;
            caseContactInfo = new StreetAddress();
        }

        /// <summary>
        /// Saved as element county; holds an index number rather than a name.
        /// </summary>
        [XmlElement("county")]
        public int countyIndexNumber { get; set; }

        public string branchName { get; set;}

        public PartyRole caseRole { get; set; }

        public string caseNumber {get; set;}

        public PropertyDeclaration propertyType { get; set; }

        public StreetAddress caseContactInfo { get; set; }

        public string ToString() {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(countyIndexNumber.ToString());
            sb.AppendLine(branchName);
            sb.AppendLine(caseRole.ToString());
            sb.AppendLine(caseNumber);
            sb.AppendLine(propertyType.ToString());
            return sb.ToString();
        }


        [XmlIgnore]
        public bool PetitionerIsClient {
            get { return caseRole == PartyRole.petitioner; }
        }

        [XmlIgnore]
        public string Client {
            get {
                // Example: with the role set to petitioner, this returns the petitioner's full
                // name; any other role returns the respondent's.
                return PetitionerIsClient ? PropertizerModel.Instance.Petitioner.FullName : PropertizerModel.Instance.Respondent.FullName;
            }
        }

        [XmlIgnore]
        public bool CommunityPropertyDeclared {
            get { return propertyType == PropertyDeclaration.CommunityProperty; }

        }

        [XmlIgnore]
        public bool SeparatePropertyDeclared {
            get { return propertyType == PropertyDeclaration.SeparateProperty; }
        }
    }
}

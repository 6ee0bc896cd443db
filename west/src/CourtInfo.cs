/*
 * Holds a case's court and agency details as plain mutable properties, each marked for
 * DMSerialization so the values can be saved and restored.
 */
using System;

namespace west
{
    [System.Serializable]
    [DMSerialization]
    public class CourtInfo
    {
        #region PRIVATE_FIELDS
        private string mAgencyName = "";
        private string mAgencyBranch = "";
        private string mCaseNumber = "";
        /// <summary>
        /// Both addresses start as empty PostalAddress objects and all strings start empty, so a
        /// new CourtInfo returns no null unless a caller assigns one.
        /// </summary>
        private PostalAddress mAddress = new PostalAddress();
        private PostalAddress mMailingAddress = new PostalAddress();
        private string mPhoneNumber = "";
        private string mCounty = "";
        #endregion PRIVATE_FIELDS

        #region CONSTRUCTORS
        public CourtInfo()
        {
        }
        #endregion CONSTRUCTORS

        #region PROPERTIES
        [DMSerialization]
        public string AgencyName
        {
            get { return mAgencyName; }
            set { mAgencyName = value; }
        }

        [DMSerialization]
        public string AgencyBranch
        {
            get { return mAgencyBranch; }
            set { mAgencyBranch = value; }
        }

        [DMSerialization]
        public string CaseNumber
        {
            get { return mCaseNumber; }
            set { mCaseNumber = value; }
        }

        /// <summary>
        /// Recurse = true appears only on the two address properties, which hold nested objects
        /// rather than strings.
        /// </summary>
        [DMSerialization( Recurse = true )]
        public PostalAddress Address
        {
            get { return mAddress; }
            set { mAddress = value; }
        }

        [DMSerialization(Recurse = true)]
        public PostalAddress MailingAddress
        {
            get { return mMailingAddress; }
            set { mMailingAddress = value; }
        }

        [DMSerialization]
        public string PhoneNumber
        {
            get { return mPhoneNumber; }
            set { mPhoneNumber = value; }
        }

        [DMSerialization]
        public string County
        {
            get { return mCounty; }
            set { mCounty = value; }
        }
        #endregion PROPERTIES
    }
}

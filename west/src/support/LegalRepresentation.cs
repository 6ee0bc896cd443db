/*
 * Links an attorney to a client and a kind of representation, and stores the client only by its Id
 * string. Each constructor fills as many of the three fields as it is given.
 */
using System;


namespace west.support {
    [Serializable]
    public class LegalRepresentation {
        private Attorney mAttorney;
        private String mClientId;
        private LegalRepresentationType mRepType;

        public LegalRepresentation(Attorney atty) {
            mAttorney = atty;
        }

        public LegalRepresentation(Attorney atty, Partner p) {
            mAttorney = atty;
            mClientId = p.Id;
        }

        public LegalRepresentation(Attorney atty, Partner p, LegalRepresentationType t) {
            mAttorney = atty;
            mClientId = p.Id;
            mRepType = t;
        }

        public Attorney Attorney {
            set { mAttorney = value; }
            get { return mAttorney; }
        }

        public String ClientId {
            set { mClientId = value; }
            get { return mClientId; }
        }

        /// <summary>
        /// Write-only: assigning a Partner copies its Id into ClientId and keeps no reference to
        /// the Partner itself.
        /// </summary>
        public Partner Client {
            set { mClientId = value.Id; }
        }

        public LegalRepresentationType RepType {
            set { mRepType = value; }
            get { return mRepType; }
        }
    }
}

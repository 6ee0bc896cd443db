using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;

using west.support.util;
using west.support.timeshare;
using west.support.state;
using west.familysupport;
using west.tax;


namespace west.support {
	/// <summary>
	/// A support case represents all the inputs considered in determining child and/or spousal support
	/// in a divorce proceeding.
	/// </summary>
	[Serializable]
	public class SupportCase: ICaseSettings, ICloneable, IDeserializationCallback
	{
		#region Private data
		protected Partner mPetitioner;
		private LegalRepresentation mPrimaryRepresentation;

		// controls for calculations
		protected ChildCareMethod mChildCareMethod;
		protected ChildSupportMethod mChildSupportMethod;
		protected bool mDeductChildSupportFromHardship;
		protected ChildSupportLirAdjustment mCsLirAdj;
		protected bool mUseAdjustedGlnForCsFormula;

		// Used if mChildSupportMethod == ChildSupportMethod.UserDefined;
		protected decimal mUserDefinedChildSupportPayment;
		protected Partner mUserDefinedChildSupportPayer;
		// Use if hardship deduction is "variable" (see HardshipCalculator) with the "user defined" spousal support formula only
		protected decimal mUserDefinedSpousalSupportPayment;
		protected Partner mUserDefinedSpousalSupportPayer;

		protected MinWageCalculator mMinWageCalcutor;

		protected FsSettings mFamilySupportSettings;

		// Messages in reaction to user input
		protected List<SupportCaseMessage> mMessages = new List<SupportCaseMessage>();

		// Event support (moved)
		[NonSerialized]
		private SupportCaseEvent DataChangedEvent;
		[NonSerialized]
		private SupportCaseEvent JurisdictionChangedEvent;
		#endregion

		#region Persistent data
		protected int mYear = DateTime.Now.Year;
		protected TimePeriod mDisplayPeriod = TimePeriod.Monthly;
		protected bool mRoundFiguresToDollar = true;
		// The graph (relationship, incoming edges of one partner)
		protected PersonalRelationship mPrimaryRelationship = new PersonalRelationship();
		protected Dictionary<string, PersonalRelationship> mOtherRelationships = new Dictionary<string, PersonalRelationship>();
		// Will have the current support partners and children as well as their hardship sets
		protected Dictionary<string, Partner> mAllPartners = new Dictionary<string, Partner>();
		protected Dictionary<string, Child> mAllChildren = new Dictionary<string, Child>();
		protected Dictionary<string, TimeshareSchedule> mTimeshareSchedules = new Dictionary<string, TimeshareSchedule>();

		protected Jurisdiction mJuris = Jurisdiction.CA;

		// Case info
		protected CourtInfo mCourtInfo = new CourtInfo();
		protected Attorney mAttorney = new Attorney();
		protected Attorney mOpposingAttorney = new Attorney();

		// LIR stuff
		protected bool mUseCalculatedLIR = true;
		protected decimal mCustomLir = 0.0m;

		// Support options
		protected bool mUseCustomLir =false;
		protected string mSpousalSupportMethod = "Santa Clara";
		protected SSAdjustmentMethod mSSAdjustmentMethod = SSAdjustmentMethod.FixedShares;
		protected SSCsAdjustment mSSCsAdjustment = SSCsAdjustment.PercentAlloc;
		protected decimal mCustomSsHeMultiple = 0.4m;
		protected decimal mCustomSsLeMultiple = 0.5m;
		protected decimal mCustomSsMultiple = 1.0m;
		protected SSCsAdjustment mCustomSsCsAdjustment = SSCsAdjustment.PercentAlloc;
		protected decimal mSsFloatAdjIterThreshold = 10.0m;
		protected HardshipMethod mHardshipMethod = HardshipMethod.MatchCsPresumed;
		protected decimal mHardshipMatchPercentage = 100m;

		// Kid considerations
		protected bool mIncludeChildCare = true;
		protected bool mIncludeChildSupport = true;
		protected bool mIncludeSpousalSupport = true;

		// partner-specific variables
		protected Dictionary<Partner, IPartnerSettings> mPartnerSettings = new Dictionary<Partner, IPartnerSettings>();

		// child-specific variables
		protected Dictionary<Child, IChildSettings> mChildSettings = new Dictionary<Child, IChildSettings>();

		// customized data
		protected CustomPropertyManager<object> mCustomSettings = new CustomPropertyManager<object>();

		// notes
		protected string mNotes = "";
		#endregion Persistent data

		#region Constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public SupportCase() {
			init(null);
		}

		public SupportCase(int year) {
			mYear = year;
			init(null);
		}

		public SupportCase(PersonalRelationship pr) {
			init(pr);
		}

		public SupportCase(PersonalRelationship pr, int year)
		{
			mYear = year;
			init(pr);
		}

		private void init(PersonalRelationship pr)
		{
			mMinWageCalcutor = new MinWageCalculator(this);
			/// Establish primary relationship and partners
			if (pr != null)
			{
				mPrimaryRelationship = pr;
			}
			// Setup petitioner
			mPetitioner = mPrimaryRelationship.Partner1;
			/// Set up partner labels - match spousal supp initial label
			this.mPrimaryRelationship.SetAsSupportRelationship();

			// Add listeners for kids - the other stuff gets added by handler.
			foreach (Partner p in mPrimaryRelationship.Partners)
			{
				this.mAllPartners[p.Id] = p;
				mPartnerSettings[p] = new PartnerSettings(p, this);
				// Integrate calculator for FLFA
				p .MinWageCalculator = this.mMinWageCalcutor;
			}

			foreach (Child kid in mPrimaryRelationship.Children.Values)
			{
				OnAddedChild(mPrimaryRelationship, kid);
			}

			mPrimaryRelationship.OnAddedChild += OnAddedChild;
			mPrimaryRelationship.OnRemovedChild += OnRemovedChild;

			// Add new relationships for the two partners, which will be available for "other" actions
			// The names here have to match those in PersonalRelationship.SetAsHardshipRelationship()
			AddNewRelationship(mPrimaryRelationship.Partner1);
			AddNewRelationship(mPrimaryRelationship.Partner2);

			this.mPrimaryRepresentation = new LegalRepresentation(mAttorney, mPrimaryRelationship.Partner1);

			// Family support (35g)
			mMinWageCalcutor = new MinWageCalculator(this);
			mFamilySupportSettings = new FsSettings(this);

			{
				TimeshareSchedule schedule = AddTimeshareSchedule();
				schedule.Name = "Default Timeshare Schedule";
				this.mDisplayPeriod = TimePeriod.Monthly;
			}
		}
		#endregion Constructors

		#region Public readonly properties

		/// <summary>
		/// All the messages we have.
		/// </summary>
		public List<SupportCaseMessage> Messages { get { return mMessages; } }

		/// <summary>
		/// All Partners in this whole case: the primary relationship, and all others with children or hardship relationships
		/// </summary>
		[DMSerialization(Recurse = true, NoRefs = true, KeyIsOid=true)]
		public Dictionary<string, Partner> AllPartners
		{
			get { return mAllPartners; }
		}

		/// <summary>
		/// All children in this whole case
		/// </summary>
		[DMSerialization(Recurse = true, NoRefs = true, KeyIsOid=true)]
		public Dictionary<string, Child> AllChildren {
			get { return mAllChildren; }
		}

		/// <summary>
		/// The primary relationship (from two partners to several kids)
		/// </summary>
		[DMSerialization(Recurse = true, NoRefs = true)]
		public PersonalRelationship PrimaryRelationship { get { return mPrimaryRelationship; } }

		/// <summary>
		/// All the other counter couple-to-kid relationships (for now)
		/// </summary>
		[DMSerialization(Recurse = true, NoRefs = true, KeyIsOid=true)]
		public Dictionary<string, PersonalRelationship> OtherRelationships
		{
			get { return mOtherRelationships; }
		}

		/// <summary>
		/// Timeshare Schedules
		/// </summary>
		[DMSerialization(Recurse = true, NoRefs = true, KeyIsOid=true)]
		public Dictionary<string, TimeshareSchedule> TimeshareSchedules
		{
			get { return mTimeshareSchedules; }
		}
		#endregion

		#region Public Dependent Properties & Functions
		/// <summary>
		/// The user's Petitioner.  MUST be a Partner in the Support Calculation Primary Relationship.
		/// The Respondent is then mPrimaryRelationship.GetMyPartner(Petitioner).
		/// </summary>

		[DMSerialization]
		public Partner Petitioner
		{
			get { return mPetitioner; }
			set { mPetitioner = value; }
		}

		/// <summary>
		/// The user's Respondent: the other party in the case
		/// </summary>
		public Partner Respondent
		{
			get { return mPrimaryRelationship.GetMyPartner(this.Petitioner); }
		}

		public String PetitionerNameOrRole
		{
			get {
				string v = Petitioner.Name;
				if (v == null || v == "") v = "Petitioner";
				return v;
			}
		}
		public String RespondentNameOrRole
		{
			get {
				string v = Respondent.Name;
				if (v == null || v == "") v = "Respondent";
				return v;
			}
		}

		[DmTrackSetting("Registered Domestic Partners")]
		public bool IsRdp
		{
			get { return mPrimaryRelationship.RelationshipType == RelationshipType.DomesticPartners; }
			set {
				mPrimaryRelationship.RelationshipType = value ? RelationshipType.DomesticPartners : RelationshipType.Married;
			}
		}

		/// <summary>
		/// Scribes the court information used on the forms.
		/// </summary>
		[DMSerialization(Recurse = true)]
		public CourtInfo CourtInfo
		{
			get { return mCourtInfo; }
			set { mCourtInfo = value; }
		}

		protected LegalRepresentation PrimaryRepresentation {
			get {
				if (this.mPrimaryRepresentation == null) {
					this.mPrimaryRepresentation = new LegalRepresentation(this.mAttorney, this.mPrimaryRelationship.Partner1);
				}

				return this.mPrimaryRepresentation;
			}
			set { this.mPrimaryRepresentation = value; }
		}

		/// <summary>
		/// Scribes the type of the legal representation.
		/// </summary>
		[DMSerialization]
		public LegalRepresentationType LegalRepresentationType {
			get{
				if (this.PrimaryRepresentation == null) {
					return LegalRepresentationType.Attorney;
				}

				return this.PrimaryRepresentation.RepType;
			}

			set{
				this.PrimaryRepresentation.RepType = value;
			}
		}

		/// <summary>
		/// Scribes the legal rep attorney.
		/// </summary>
		[DMSerialization(Recurse = true)]
		public Attorney Attorney
		{
			get { return mAttorney; }
			set { mAttorney = value; }
		}

		/// <summary>
		/// Scribes the client.
		/// </summary>
		[DMSerialization]
		public Partner PrimaryClient {
			get {
				return this.mAllPartners[this.PrimaryRepresentation.ClientId];
			}

			set{
				this.PrimaryRepresentation.Client = value;
			}
		}

		/// <summary>
		/// Scribes the opposing attorney.
		/// </summary>
		[DMSerialization(Recurse = true)]
		public Attorney OpposingAttorney
		{
			get { return mOpposingAttorney; }
		}

		/// <summary>
		/// Scribes my case notes
		/// </summary>
		[DMSerialization]
		public string Notes
		{
			get { return mNotes; }
			set {mNotes = value;}
		}

		/// <summary>
		/// Scribes the case title
		/// </summary>
		[DMSerialization]
		public string Title { get; set; }

		/// <summary>
		/// Scribes the county of the case
		/// </summary>
		[DMSerialization]
		public string County { get; set; }
		#endregion

		#region Methods specific to the distributed calculations -- overrides in the calculator!
		public static void Serialize(SupportCase suppCase, Stream binaryStream)
		{
			BinaryFormatter bf = new BinaryFormatter();
			bf.Serialize(binaryStream, suppCase);
		}

		public static SupportCase Deserialize (Stream binaryStream)
		{
			BinaryFormatter bf = new BinaryFormatter();
			SupportCase sc = (SupportCase) bf.Deserialize(binaryStream);

			sc.postDeserialization();

			return sc;
		}
		#endregion Methods specific to the calculator

		/// <summary>
		/// Adds the messages.
		/// </summary>
		/// <param name="messages">Messages.</param>
		public void AddMessages(List<string> messages) {
			if (messages != null) {
				foreach (string s in messages) {
					Messages.Add (new SupportCaseMessage (s));
				}
			}
		}

		/// <summary>
		/// Connects our listeners for kid management
		/// </summary>
		protected void connectEvents()
		{
			mPrimaryRelationship.OnAddedChild += OnAddedChild;
			mPrimaryRelationship.OnRemovedChild += OnRemovedChild;
			if (mPrimaryRelationship.Partner1.NewRelationship != null) {
				mPrimaryRelationship.Partner1.NewRelationship.OnAddedChild += OnAddedChild;
				mPrimaryRelationship.Partner1.NewRelationship.OnRemovedChild += OnRemovedChild;
			}
			if (mPrimaryRelationship.Partner2.NewRelationship != null) {
				mPrimaryRelationship.Partner2.NewRelationship.OnAddedChild += OnAddedChild;
				mPrimaryRelationship.Partner2.NewRelationship.OnRemovedChild += OnRemovedChild;
			}
		}

		/// <summary>
		/// Add a new relationship to a partner and register the case holds it (for hardship tracking)
		/// </summary>
		/// <param name="p">a partner to whom we will add the relationship and who will be mRp1 in our new relationship</param>
		/// <returns>the new relationship we created</returns>
		public PersonalRelationship AddNewRelationship(Partner p)
		{
			if (p.NewRelationship == null)
			{
				p.NewRelationship = CreateRelationship(p, new Partner());
				p.NewRelationship.ChildNameGenerator = new ChildNameGeneratorAlpha();
			}
			return p.NewRelationship;
		}

		public PersonalRelationship CreateRelationship(Partner p1, Partner p2)
		{
			PersonalRelationship relationship = new PersonalRelationship(p1, p2);
			AddRelationship(relationship);
			return relationship;
		}

		/// <summary>
		/// Adds the historical (or counter-case) relationship to the relevant dictionaries
		/// </summary>
		/// <param name="rel"></param>
		public void AddRelationship(PersonalRelationship rel)
		{
			mOtherRelationships[rel.Id] = rel;
			foreach (Partner p in rel.Partners)
			{
				this.AllPartners[p.Id] = p;
				// Integrate calculator for FLFA
				p.MinWageCalculator = this.mMinWageCalcutor;
			}
			foreach (Child kid in rel.Children.Values)
			{
				AllChildren[kid.Id] = kid;
				OnAddedChild(rel, kid);
			}
			rel.OnAddedChild += OnAddedChild;
			rel.OnRemovedChild += OnRemovedChild;
		}

		public void RemoveRelationship(PersonalRelationship r)
		{
			if (mOtherRelationships.ContainsKey(r.Id)) {
				// Disconnect
				foreach (Partner p in r.Partners) {
					if (p.NewRelationship == r)
						p.NewRelationship = null;
					if (p.SupportRelationship == r)
						p.SupportRelationship = null;
				}
				// Dissolving removes all children, which generates OnRemovedChild events and removes kids & settings.
				r.Dissolve ();
				// Remove partners not in primary relationship
				foreach (Partner p in r.Partners) {
					if (!mPrimaryRelationship.Partners.Contains (p) &&
					    p.Relationships.Count == 0)
						mAllPartners.Remove (p.Id);
				}
				// Remove the relationship and its kids from the case
				mOtherRelationships.Remove (r.Id);
				foreach (Child c in r.Children.Values) {
					AllChildren.Remove (c.Id);
					OnRemovedChild (r, c);
				}

				r.OnAddedChild -= this.OnAddedChild;
				r.OnRemovedChild -= this.OnRemovedChild;
			}
		}

		public void ClearOtherRelationships()
		{
			List<PersonalRelationship> revMarriages = new List<PersonalRelationship>(mOtherRelationships.Values);
			foreach (PersonalRelationship revMarriage in revMarriages)
			{
				RemoveRelationship(revMarriage);
			}
		}

		/// <summary>
		/// Adds an (empty) timeshare schedule to our list.
		/// </summary>
		/// <returns>the new one we added.</returns>
		public TimeshareSchedule AddTimeshareSchedule()
		{
			TimeshareSchedule tsSched = new TimeshareSchedule();

			// Generate unique name (sigh)
			var baseName = "Timeshare Schedule";
			for (int i = 1; i <= 100; i++) {
				var found = false;
				var newName = baseName + " " + i.ToString ();
				foreach (var ts in mTimeshareSchedules.Values) {
					if (ts.Name == newName) {
						found = true;
						break;
					}
				}
				if (!found) {
					baseName = newName;
					break;
				}
			}
			tsSched.Name = baseName;

			TimeshareSchedules[tsSched.Id] = tsSched;
			return tsSched;
		}

		public void RemoveTimeshareSchedule(string id)
		{
			if (TimeshareSchedules.ContainsKey(id)) {
				TimeshareSchedule tsSched = TimeshareSchedules [id];
				foreach (ChildSettings cs in mChildSettings.Values) {
					if (cs.TimeWithNcpMode == TimeWithNcpMode.Schedule && cs.TimeshareSchedule==tsSched) {
						cs.TimeshareSchedule = null;
						cs.TimeWithNcpMode = TimeWithNcpMode.User;
					}
				}
				TimeshareSchedules.Remove(id);
			}
		}

		public void RemoveTimeshareSchedule(TimeshareSchedule tsSched)
		{
			RemoveTimeshareSchedule (tsSched.Id);
		}

		/// <summary>
		/// Gets the name of the partner using the special formatting we used in the legacy app.. for forms.
		/// </summary>
		/// <returns>the name used on forms for this role</returns>
		/// <param name="p">the partner in our primary relationship</param>
		public string NameOrRole(Partner p)
		{
			// Lest there are any nagging errors introduced along the line.
			if (p.Name != null && p.Name != "") return p.Name;

			var isPartner1 = p.Id == PrimaryRelationship.Partner1.Id;
			if (PrimaryRelationship.RelationshipType == RelationshipType.DomesticPartners) {
				return isPartner1 ? "Partner 1" : "Partner 2";
			} else if (PrimaryRelationship.Children.Count > 0) {
				return isPartner1 ? "Father" : "Mother";
			} else if (PrimaryRelationship.RelationshipType == RelationshipType.Divorced
				|| PrimaryRelationship.RelationshipType == RelationshipType.Unmarried) {
				return isPartner1 ? "Partner 1" : "Partner 2";
			} else {
				return isPartner1 ? "Husband" : "Wife";
			}
		}

		/// <summary>
		/// Gets the partner from the dictionary.
		/// </summary>
		/// <returns>The partner.</returns>
		/// <param name="role">Role.</param>
		public Partner GetPartner (CaseRole role)
		{
			if (role == CaseRole.Petitioner) {
				return Petitioner;
			} else if (role == CaseRole.Respondent) {
				return Respondent;
			} else {
				return null;
			}
		}

		/// <summary>
		/// Gets the role from a partner
		/// </summary>
		/// <returns>The role.</returns>
		/// <param name="p">P.</param>
		public CaseRole GetRole (Partner p)
		{
			if (mPrimaryRelationship.Partners.Contains (p)) {
				return p == mPetitioner ? CaseRole.Petitioner : CaseRole.Respondent;
			}
			return CaseRole.None;
		}

		/// <summary>
		/// Sets the petitioner by partner.
		/// </summary>
		/// <param name="p">P.</param>
		public void SetRole (Partner p, CaseRole role)
		{
			if (mPrimaryRelationship.Partners.Contains (p)) {
				mPetitioner = role == CaseRole.Petitioner ? p :
					this.mPetitioner = mPrimaryRelationship.GetMyPartner (p);
			}
		}

		public void toggleDisplayPeriod()
		{
			DisplayPeriod = DisplayPeriod == TimePeriod.Monthly ? TimePeriod.Yearly : TimePeriod.Monthly;
		}

		public IPartnerSettings GetPartnerSettings(Partner p)
		{
			return GetPartnerSettings (p.Id);
		}
		public IPartnerSettings GetPartnerSettings(string id)
		{
			foreach (PartnerSettings ps in this.PartnerSettings.Values) {
				if (id == ps.Partner.Id) {
					return ps;
				}
			}
			return null;
		}

		public Dictionary<Child, IChildSettings> CloneChildSettings() {
			Dictionary<Child, IChildSettings> cs = new Dictionary<Child, IChildSettings>();
			foreach (Child kid in mChildSettings.Keys)
				cs[kid] = (ChildSettings)mChildSettings[kid].Clone();
			return cs;
		}

		public Dictionary<Partner, IPartnerSettings> ClonePartnerSettings() {
			Dictionary<Partner, IPartnerSettings> ps = new Dictionary<Partner, IPartnerSettings>();
			foreach (Partner p in mPartnerSettings.Keys)
				ps[p] = (PartnerSettings)((PartnerSettings)mPartnerSettings[p]).Clone();
			return ps;
		}

		/// <summary>
		/// Helper function -- returns List<Child> of children NOT in custody of one parent
		/// </summary>
		/// <param name="p">the partner whose kids we want</param>
		/// <returns>the list of children</returns>
		public List<Child> GetNoncustodialSupportChildren(Partner parent)
		{
			return GetNoncustodialChildren (this.PrimaryRelationship, parent);
		}

		/// <summary>
		/// Helper function -- returns List<Child> of children in custody of one parent
		/// </summary>
		/// <param name="p">the partner whose kids we want</param>
		/// <returns>the list of children</returns>
		public List<Child> GetCustodialSupportChildren(Partner parent)
		{
			return GetCustodialChildren (this.PrimaryRelationship, parent);
		}

		/// <summary>
		/// Helper function -- returns List<Child> of children in custody of one parent
		/// </summary>
		/// <param name="partnerId">the id of the partner whose kids we want</param>
		/// <returns>the list of children</returns>
		public List<Child> GetCustodialSupportChildren(string parentId)
		{
			Partner p = PrimaryRelationship.GetPartner (parentId);
			return GetCustodialSupportChildren (p);
		}

		/// <summary>
		/// Helper function -- returns List<Child> of children in custody of one parent
		/// </summary>
		/// <param name="p">the partner whose kids we want</param>
		/// <returns>the list of children</returns>
		public List<Child> GetCustodialHardshipChildren(Partner parent)
		{
			return GetCustodialChildren (parent.NewRelationship, parent);
		}
		/// <summary>
		/// Helper function -- returns List<Child> of children in custody of one parent
		/// </summary>
		/// <param name="p">the partner whose kids we want</param>
		/// <returns>the list of children</returns>
		public List<Child> GetAllCustodialChildren(Partner parent)
		{
			List<Child> children = GetCustodialSupportChildren (parent);
			if (parent.NewRelationship != null)
				children.AddRange (GetCustodialChildren (parent.NewRelationship, parent));
			return children;
		}


		/// <summary>
		/// Helper function -- returns List<Child> of children in custody of one parent
		/// </summary>
		/// <param name="p">the partner whose kids we want</param>
		/// <returns>the list of children</returns>
		public List<Child> GetCustodialChildren(PersonalRelationship relationship, Partner parent)
		{
			List<Child> kids = new List<Child>();
			if (parent != null) {
				foreach (Child k in relationship.Children.Values) {
					IChildSettings s = ChildSettings [k];
					if (s.Custodian.Id == parent.Id)
						kids.Add (k);
				}
			}
			return kids;
		}

		/// <summary>
		/// Helper function -- returns List<Child> of Noncustodial children in one parent's relationship
		/// </summary>
		/// <param name="p">the partner whose kids we want</param>
		/// <returns>the list of children</returns>
		public List<Child> GetNoncustodialChildren(PersonalRelationship relationship, Partner parent)
		{
			List<Child> kids = new List<Child>();
			if (parent != null) {
				foreach (Child k in relationship.Children.Values) {
					IChildSettings s = ChildSettings[k];
					if (s.Custodian.Id != parent.Id)
						kids.Add(k);
				}
			}
			return kids;
		}

		/// <summary>
		/// Calculate the mean custodial time for one parent for the children who have him/her as a custodian.
		/// </summary>
		/// <param name="p">the parent we care about here</param>
		/// <returns>mean custodial time from 0 to 100.</returns>
		public decimal GetCustodialTime(Partner p)
		{
			decimal total = 0.00m;
			int count = 0;

			if (this.PrimaryRelationship.Children == null || this.PrimaryRelationship.Children.Count == 0)
			{
				return 0;
			}

			foreach (Child child in this.PrimaryRelationship.Children.Values)
			{
				IChildSettings cSet = this.ChildSettings[child];
				if (!child.Omit)
				{
					if (cSet.Custodian.Id == p.Id)
					{
						total += (1.0m-cSet.TimeWithNcp);
					}
					else
					{
						total += cSet.TimeWithNcp;
					}
					count++;
				}
			}

			if (count <=0)
			{
				return 0;
			}
			else
			{
				return (total / (decimal)count);
			}
		}

		/// <summary>
		/// Gets the custodial time for custodial kids.
		/// </summary>
		/// <returns>The custodial time for custodial kids.</returns>
		/// <param name="p">The percentage.</param>
		public decimal GetCustodialTimeForCustodialKids(Partner p)
		{
			decimal total = 0.00m;
			int count = 0;

			if(this.PrimaryRelationship.Children == null || this.PrimaryRelationship.Children.Count==0)
			{
				return 0;
			}

			foreach(Child child in this.PrimaryRelationship.Children.Values)
			{
				IChildSettings cSet = this.ChildSettings[child];
				if (!child.Omit && cSet.Custodian.Id==p.Id)
				{
					total += cSet.CustodialTime;
					count++;
				}
			}

			if(count <=0)
			{
				return 1;
			}
			else
			{
				return (total / (decimal)count);
			}
		}

		/// <summary>
		/// Sets the custodial time for custodial kids.
		/// </summary>
		/// <param name="p">The percentage.</param>
		public void SetCustodialTimeForCustodialKids(Partner p, decimal pct)
		{
			if(this.PrimaryRelationship.Children == null || this.PrimaryRelationship.Children.Count==0)
			{
				return;
			}

			foreach(Child child in this.PrimaryRelationship.Children.Values)
			{
				IChildSettings cSet = this.ChildSettings[child];
				if (cSet.Custodian.Id==p.Id)
				{
					cSet.TimeWithNcp = 1- pct;
				}
			}
		}

		/// <summary>
		/// Gets the custodial time for nc kids.
		/// </summary>
		/// <returns>The custodial time for nc kids.</returns>
		/// <param name="p">P.</param>
		public decimal GetCustodialTimeForNcKids(Partner p)
		{
			decimal total = 0.00m;
			int count = 0;

			if(this.PrimaryRelationship.Children == null || this.PrimaryRelationship.Children.Count==0)
			{
				return 0;
			}

			foreach(Child child in this.PrimaryRelationship.Children.Values)
			{
				IChildSettings cSet = this.ChildSettings[child];
				if (!child.Omit && cSet.Custodian!=p)
				{
					total += cSet.TimeWithNcp;
					count++;
				}
			}

			if(count <=0)
			{
				return 0;
			}
			else
			{
				return (total / (decimal)count);
			}
		}

		/// <summary>
		/// Sets the custodial time for nc kids.
		/// </summary>
		/// <param name="p">P.</param>
		/// <param name="pct">Pct.</param>
		public void SetCustodialTimeForNcKids(Partner p, decimal pct)
		{
			if(this.PrimaryRelationship.Children == null || this.PrimaryRelationship.Children.Count==0)
			{
				return;
			}

			foreach(Child child in this.PrimaryRelationship.Children.Values)
			{
				IChildSettings cSet = this.ChildSettings[child];
				if (cSet.Custodian!=p)
				{
					cSet.TimeWithNcp = pct;
				}
			}
		}

		/// <summary>
		/// Helper function to determine various time shares among parents and children
		/// Given a parent & child, what percent of the total time for the year does that parent spend with that child
		/// According to this case?
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="kid"></param>
		/// <returns></returns>
		public decimal GetTimeShare(Partner p, Child k)
		{
			decimal timeshare = 0.0m;

			if (this.PrimaryRelationship.Children == null || this.PrimaryRelationship.Children.Count == 0)
			{
				return timeshare;
			}

			IChildSettings cSet = ChildSettings[k];
			if (!k.Omit)
			{
				if (cSet.Custodian.Id==p.Id)
				{
					timeshare = 1.0m - cSet.TimeWithNcp;
				}
				else
				{
					timeshare = cSet.TimeWithNcp;
				}
			}
			return timeshare;
		}

		public void SetCustodialChildren(string parentId, int num)
		{
			var p = PrimaryRelationship.GetPartner(parentId);
			if (p != null)
				SetCustodialChildren(p, num);
		}

		/// <summary>
		/// Used when manipulating the number of children in custody of one or the other parent
		/// In the UI. This
		/// First takes the parent and sets the "setting" for how many kids
		/// (children not in that relationship): if BELOW that number,
		/// will add blank kids to the actual settings containers (percent proportional to present arrangement).
		/// if ABOVE the number, will remove blank children to the actual settings containers.
		/// (Order of removal / minor variations in child storage settings: deleted every time the number changes via set)
		/// </summary>
		/// <param name="p">the parent we're fiddling with</param>
		/// <param name="num">the intended number of kids in this parent's custody</param>
		public void SetCustodialChildren(Partner parent, int newCount)
		{
			if (newCount <= 0) { // Trivial case.
				ClearCustodialChildren(parent);
				return;
			}

			List<Child> children = GetCustodialChildren(PrimaryRelationship, parent);
			children.Sort(SupportUtility.CompareChildrenByDob);
			children.Reverse();
			var curCount = children.Count;

			if (curCount > newCount)
			{
				ClearOldestCustodialSupportChildren(parent, curCount - newCount);
			}
			else
			{
				decimal ct = curCount > 0 ? GetCustodialTimeForCustodialKids(parent) : 1.0m;
				for (int p = curCount; p < newCount; ++p)
				{
					Child kid = PrimaryRelationship.AddChild();
					ChildSettings s = (ChildSettings)ChildSettings[kid];
					s.Custodian = parent;
					s.CustodialTime = ct;
				}
			}
		}

		public void ClearOldestCustodialSupportChildren(Partner parent, int countToRemove)
		{
			List<Child> children = GetCustodialChildren(this.PrimaryRelationship, parent);
			int target = Math.Max(0, children.Count - countToRemove);
			if (target < children.Count)
			{
				children.Sort(SupportUtility.CompareChildrenByDob);
				children.Reverse();
				var kidQueue = new Queue<Child>(children);
				while (kidQueue.Count > target)
				{
					Child kid = kidQueue.Dequeue();
					parent.SupportRelationship.RemoveChild(kid);
				}
			}
		}

		/// <summary>
		/// Clears removes all custodial children for this parent
		/// </summary>
		/// <param name="parentId">the unique identifier of the parent for whom we're removing kids</param>
		public void ClearCustodialChildren(string parentId)
		{
			var p = this.PrimaryRelationship.GetPartner(parentId);
			if (p != null)
				ClearCustodialChildren(p);
		}

		/// <summary>
		/// Clears removes all custodial children for this parent
		/// </summary>
		/// <param name="p">the parent for whom we're removing kids</param>
		public void ClearCustodialChildren(Partner parent)
		{
			foreach (Child k in GetCustodialSupportChildren(parent))
				this.PrimaryRelationship.RemoveChild(k);
		}

		/// <summary>
		/// Overloaded Clone function, allows selecting either deep or shallow copy.
		/// </summary>
		/// <param name="doDeepCopy">If set to <c>true</c> do deep copy.</param>
		public object Clone(bool doDeepCopy)
		{
			object result;
			if (doDeepCopy)
			{
				BinaryFormatter bf = new BinaryFormatter();
				MemoryStream ms = new MemoryStream();
				bf.Serialize(ms, this);
				ms.Flush();
				ms.Position = 0;
				var cl = (SupportCase)bf.Deserialize (ms);
				cl.postDeserialization ();
				result = cl;
			} 
			else
			{
				result = this.MemberwiseClone ();
			}

			return result;
		}

		public void postDeserialization() {
			connectEvents ();
		}

		/// <summary>
		/// Gets or sets the year for guideline calculations
		/// </summary>
		/// <value>The year.</value>
		[OptionsList("Years")]
		[DMSerialization]
		public int Year
		{
			get { return this.mYear; }
			set {
				this.mYear = value;
			}
		}

		/// <summary>
		/// Gets the years for which we have guideline calculators
		/// </summary>
		/// <value>The years.</value>
		public List<string> Years
		{
			get {
				List<String> years = TaxCalculator.GetAvailableYearsForCalculator (Jurisdiction.US);
				years.Sort ();
				return years;
			}
		}

		/// <summary>
		/// Gets or sets the display period.
		/// </summary>
		/// <value>The display period.</value>
		[DMSerialization]
		public TimePeriod DisplayPeriod {
            get {
				if (String.IsNullOrEmpty(mDisplayPeriod.Display)) mDisplayPeriod = TimePeriod.Monthly;
				return mDisplayPeriod;
			}
			set {
				this.mDisplayPeriod = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the support case strips cents after the decimal place.
		/// </summary>
		/// <value>true if we should round figures to $N.00; false if they should include $0.NN</value>
		[DMSerialization]
		public bool RoundFiguresToDollar
		{
			get { return this.mRoundFiguresToDollar; }
			set { mRoundFiguresToDollar = value; }
		}

		/// <summary>
		/// Gets or sets the jurisdiction to be used for calculations or attributed to the case (UI convenience)
		/// </summary>
		/// <value>The jurisdiction.</value>
		[DMSerialization]
		[DmTrackSetting("Jurisdiction")]
		public Jurisdiction Jurisdiction {
			get { return mJuris; }
			set {
				mJuris = value;
				FireJurisdictionChanged();
			}
		}

		/// <summary>
		/// Gets or sets the partner settings.
		/// </summary>
		/// <value>The partner settings.</value>
		[DMSerialization(Recurse =true)]
		public Dictionary<Partner, IPartnerSettings> PartnerSettings
		{
			get { return this.mPartnerSettings; }
			set {
				mPartnerSettings = value;
				// Everybody gets a case!
				foreach (IPartnerSettings ps in this.mPartnerSettings.Values) {
					((PartnerSettings)ps).SupportCase = this;
				}
			}
		}

		/// <summary>
		/// Gets the partners in primary relationship.
		/// </summary>
		/// <value>The partner1.</value>
		public Partner P1 {
			get { return mPrimaryRelationship.Partner1; }
		}
		public Partner P2 {
			get { return mPrimaryRelationship.Partner2; }
		}

		/// <summary>
		/// Gets Partner 1 settings.
		/// </summary>
		/// <value>The partner1 settings.</value>
		public IPartnerSettings P1Settings {
			get { return mPartnerSettings [mPrimaryRelationship.Partner1]; }
		}
		/// <summary>
		/// Gets Partner 2 settings.
		/// </summary>
		/// <value>The partner1 settings.</value>
		public IPartnerSettings P2Settings {
			get { return mPartnerSettings [mPrimaryRelationship.Partner2]; }
		}

		/// <summary>
		/// Gets or sets the child settings.
		/// </summary>
		/// <value>The child settings.</value>
		[DMSerialization(Recurse =true)]
		public Dictionary<Child, IChildSettings> ChildSettings
		{
			get { return this.mChildSettings; }
			set { mChildSettings = value; }
		}
		/// <summary>
		/// Track additional data
		/// </summary>
		[DMSerialization(Recurse=true)]
		public CustomPropertyManager<object> CustomSettings
		{
			get { return mCustomSettings; }
			set { mCustomSettings = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether <see cref="west.support.SupportCase"/> include child care.
		/// </summary>
		/// <value><c>true</c> if include child care; otherwise, <c>false</c>.</value>
		[DMSerialization]
		public bool IncludeChildCare
		{
			get { return this.mIncludeChildCare; }
			set { mIncludeChildCare = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether <see cref="west.support.SupportCase"/> include child support.
		/// </summary>
		/// <value><c>true</c> if include child support; otherwise, <c>false</c>.</value>
		[DMSerialization]
		public bool IncludeChildSupport
		{
			get { return this.mIncludeChildSupport; }
			set { mIncludeChildSupport = value; }
		}

		/// <summary>
		/// Gets or sets the child support to be used when ChildSupportMethod == ChildSupportMethod.UserDefined
		/// </summary>
		/// <value>The user defined child support payment.</value>
		[DMSerialization]
		public decimal UserDefinedChildSupportPayment
		{
			get { return mUserDefinedChildSupportPayment; }
			set { mUserDefinedChildSupportPayment = value; }
		}

		/// <summary>
		/// Gets or sets the user defined child support payer.
		/// </summary>
		/// <value>The user defined child support payer.</value>
		[DMSerialization]
		public Partner UserDefinedChildSupportPayer {
			get { 
				if (mUserDefinedChildSupportPayer == null) {
					mUserDefinedChildSupportPayer = this.mPrimaryRelationship.Partner1;
				}
				return mUserDefinedChildSupportPayer; }
			set { mUserDefinedChildSupportPayer = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether <see cref="west.support.SupportCase"/> include spousal support.
		/// </summary>
		/// <value><c>true</c> if include spousal support; otherwise, <c>false</c>.</value>
		[DMSerialization]
		public bool IncludeSpousalSupport
		{
			get { return this.mIncludeSpousalSupport; }
			set { mIncludeSpousalSupport = value; }
		}

		/// <summary>
		/// Gets or sets the spousal support to be used when SpousalSupportMethod == "User-specified"
		/// </summary>
		/// <value>The user defined spousal support payment.</value>
		[DMSerialization]
		public decimal UserDefinedSpousalSupportPayment {
			get { return mUserDefinedSpousalSupportPayment; }
			set { mUserDefinedSpousalSupportPayment = value; }
		}

		/// <summary>
		/// Gets or sets the user defined spousal support payer.
		/// </summary>
		/// <value>The user defined spousal support payer.</value>
		[DMSerialization]
		public Partner UserDefinedSpousalSupportPayer {
			get { 
				if (mUserDefinedSpousalSupportPayer == null) {
					mUserDefinedSpousalSupportPayer = this.mPrimaryRelationship.Partner1;
				}
				return mUserDefinedSpousalSupportPayer; }
			set { mUserDefinedSpousalSupportPayer = value; }
		}

		/// <summary>
		/// Gets or sets the threshold for whether to again calalculate RTC, RTC', ... based on the last difference
		/// introduced by the differing LPSS deduction between routine and floating HE & LE.
		/// </summary>
		/// <value>The ss float adj iter threshold.</value>
		[DMSerialization]
		public decimal SsFloatAdjIterThreshold
		{
			get { return this.mSsFloatAdjIterThreshold; }
			set { this.mSsFloatAdjIterThreshold = value; }
		}

		/// <summary>
		/// Gets or sets the child care method.
		/// </summary>
		/// <value>The child care method.</value>
		[DmTrackSetting("Child Care Method")]
		[DMSerialization]
		public ChildCareMethod ChildCareMethod
		{
			get { return this.mChildCareMethod; }
			set { mChildCareMethod = value == ChildCareMethod.CpDeduction ? ChildCareMethod.Allocate50_50 : value; }
		}

		/// <summary>
		/// Gets or sets the child support method.
		/// </summary>
		/// <value>The child support method.</value>
		[DMSerialization]
		[DmTrackSetting("Child Support Method")]
		public ChildSupportMethod ChildSupportMethod
		{
			get { return this.mChildSupportMethod; }
			set { this.mChildSupportMethod = value; }
		}

		/// <summary>
		/// Gets or sets child support lir deduction.
		/// </summary>
		/// <value>How to adjust child support when custodial time is less than 30% for one parent.</value>
		[DMSerialization]
		public ChildSupportLirAdjustment ChildSupportLirAdjustment
		{
			get { return mCsLirAdj; }
			set { mCsLirAdj = value; }
		}

		/// <summary>
		/// For UI logic: we calc the case LIR -- or not.
		/// </summary>
		public bool UseCustomLir {
			get { return !UseCalculatedLir; }
			set { UseCalculatedLir = !value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether we use the calculated LIR for this year.
		/// </summary>
		/// <value><c>true</c> if use calculated LIR; otherwise, <c>false</c>.</value>
		[DMSerialization]
		[DmTrackSetting("Use statutory low income threshold")]
		public bool UseCalculatedLir
		{
			get { return this.mUseCalculatedLIR; }
			set { this.mUseCalculatedLIR = value; }
		}
		/// <summary>
		/// Overides LIR calculation.
		/// </summary>
		/// <value></value>
		public decimal CustomLIR {
			get { return mCustomLir; }
			set { 
				if (value != mCustomLir) {
					mCustomLir = value;
					UseCalculatedLir = false; // since we are in the user is using a custom LIR.
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether we adjust guideline net income for the calculation
		/// of high-earner, low-earner payment percentages -- constantCustody, phaseIn, or noncustodial only only
		/// (never just because a self-supporting parent has zero annual net taxable income --
		/// then the gln for the LP/LE support needs the smarter handling as in other cases.)
		/// </summary>
		/// <value><c>true</c> if use adjusted gln for cs formula; otherwise, <c>false</c>.</value>
		[DmTrackSetting("Use adjusted guideline net income for child support formula")]
		[DMSerialization]
		public bool UseAdjustedGlnForCsFormula
		{
			get { return this.mUseAdjustedGlnForCsFormula; }
			set { this.mUseAdjustedGlnForCsFormula = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether child support counts toward the hardship deduction
		/// for respondent (this partner's hardship relationship support payments subtract from their own
		/// </summary>
		/// <value><c>true</c> if include CS in hardship deduction; otherwise, <c>false</c>.</value>
		[DMSerialization]
		[DmTrackSetting("Deduct child support from hardship deduction")]
		public bool DeductChildSupportFromHardship
		{
			get { return this.mDeductChildSupportFromHardship; }
			set { mDeductChildSupportFromHardship = value; }
		}

		/// <summary>
		/// Gets or sets the spousal support method.
		/// </summary>
		/// <value>The spousal support method.</value>
		[DMSerialization]
		public string SpousalSupportMethod
		{
			get { return mSpousalSupportMethod; }
			set { mSpousalSupportMethod = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the user used the spousal support method constant of "User-specified"
		/// if true, treat it as a constant in analytics; each combination not separately included
		/// </summary>
		/// <value><c>true</c> if user specified SS method; otherwise, <c>false</c>.</value>
		[DmTrackSetting("User-specified spousal support",true)]
		public bool UserSpecifiedSSMethod
		{
			get {
				return SpousalSupportMethod == "User-specified Payment" || SpousalSupportMethod == "User-specified Formula";
			}
		}

		/// <summary>
		/// Gets the spousal support methods.
		/// </summary>
		/// <value>The spousal support methods.</value>
		public List<string> SpousalSupportMethods
		{
			get {
				IGdlSupportCalculator calc = GdlSupportCalculatorFactory.Create (mJuris);
				return calc.SpousalSupportMethods;
			}
		}

		/// <summary>
		/// Gets or sets the ss adjustment method.
		/// </summary>
		/// <value>The ss adjustment method.</value>
		[DMSerialization]
		[DmTrackSetting("SS adjustment for tax effects")]
		public SSAdjustmentMethod SSAdjustmentMethod
		{
			get { return this.mSSAdjustmentMethod; }
			set { this.mSSAdjustmentMethod = value; }
		}

		/// <summary>
		/// Gets or sets a value for how formula spousal support handles a reduction in child care as a result of CP deduction type child care
		/// </summary>
		/// <value>The ss cs adjustment.</value>
		[DmTrackSetting("Adjustment to spousal support for child support")]
		[DMSerialization]
		public SSCsAdjustment SSCsAdjustment
		{
			get { return this.mSSCsAdjustment; }
			set { this.mSSCsAdjustment = value; }
		}

		/// <summary>
		/// Gets or sets the user specified spousal support multiple used in the float-adjusted formula expression
		/// </summary>
		/// <value>The custom ss he.</value>
		[DMSerialization]
		public decimal CustomSsHeMultiple
		{
			get { return this.mCustomSsHeMultiple; }
			set { this.mCustomSsHeMultiple = value; }
		}

		/// <summary>
		/// Gets or sets the user specified spousal support multiple used in the float-adjusted formula expression
		/// </summary>
		/// <value>The custom ss le.</value>
		[DMSerialization]
		public decimal CustomSsLeMultiple
		{
			get { return this.mCustomSsLeMultiple; }
			set { this.mCustomSsLeMultiple = value; }
		}

		/// <summary>
		/// Gets or sets the user specified spousal support multiple used in the float-adjusted formula expression
		/// </summary>
		/// <value>The custom ss multiple.</value>
		[DMSerialization]
		public decimal CustomSsMultiple
		{
			get { return this.mCustomSsMultiple; }
			set { this.mCustomSsMultiple = value; }
		}

		/// <summary>
		/// Gets or sets how adult spousal support handles a reduction in child care as a result of CP deduction type child care
		/// </summary>
		/// <value>Behaviour when calculating SS when there's a CP/NCP deduction for child support.</value>
		[DMSerialization]
		public SSCsAdjustment CustomSsCsAdjustment
		{
			get { return this.mCustomSsCsAdjustment; }
			set { this.mCustomSsCsAdjustment = value; }
		}

		/// <summary>
		/// Gets or sets the hardship method.
		/// </summary>
		/// <value>The hardship method.</value>
		[DmTrackSetting("Hardship Method")]
		[DMSerialization]
		public HardshipMethod HardshipMethod
		{
			get { return this.mHardshipMethod; }
			set { this.mHardshipMethod = value; }
		}

		/// <summary>
		/// Gets or sets the hardship match percentage.
		/// </summary>
		/// <value>The hardship match percentage.</value>
		[DMSerialization]
		[DmTrackSetting("Hardship Match Percentage")]
		public decimal HardshipMatchPercentage
		{
			get { return this.mHardshipMatchPercentage; }
			set { this.mHardshipMatchPercentage = value; }
		}

		/// <summary>
		/// Scribes the family support settings.
		/// </summary>
		[DMSerialization]
		public FsSettings FamilySupportSettings
		{
			get { return this.mFamilySupportSettings; }
		}

		/// <summary>
		/// Gets the date when the case is to be calculated, for use in the October guidelines and such.
		/// </summary>
		public DateTime CalculationDate
		{
			get {
				return new DateTime (mYear, 1, 1);
			}
		}

		#region Internal logic to synchronize, share and organize the data
		// Makes sure that kids are managed reasonably; but does no validation beyond assuming that all created
		// children are in the primary or created relationships between two people.
		// For any relationship - initial, new, or created - create settings for kids as they're added and remove
		// them when deleted
		protected void OnAddedChild(PersonalRelationship r, Child kid)
		{
			this.mAllChildren[kid.Id] = kid;
			this.mChildSettings[kid] = new ChildSettings(kid, this);
		}

		protected void OnRemovedChild(PersonalRelationship r, Child kid)
		{
			if (this.mAllChildren.ContainsKey(kid.Id))
			{
				mAllChildren.Remove(kid.Id);
				mChildSettings.Remove(kid);
			}
		}
		#endregion Addressing case data and announcing changes

		#region Events

		// moves to bottom so does not interfere with serialization.
		public event SupportCaseEvent DataChanged
		{
			add { this.DataChangedEvent += value; }
			remove { this.DataChangedEvent -= value; }
		}

		public event SupportCaseEvent JurisdictionChanged
		{
			add { this.JurisdictionChangedEvent += value; }
			remove { this.JurisdictionChangedEvent -= value; }
		}

		// UI: fire event on a data change that warrants a recalculation notation in the UI
		public void FireDataChanged() { FireDataChanged(true); }
		public void FireDataChanged(bool recalc)
		{
			if (this.DataChangedEvent != null)
			{
				this.DataChangedEvent(this, new SupportCaseEventArgs(recalc));
			}
		}

		public void FireJurisdictionChanged()
		{
			if (this.JurisdictionChangedEvent != null)
			{
				this.JurisdictionChangedEvent(this, new SupportCaseEventArgs(true));
			}
		}
		public object Clone()
		{
			return this.Clone (false);
		}
		public void OnDeserialization(object sender) {
		}

		/// <summary>
		/// Support case event.
		/// </summary>
		public delegate void SupportCaseEvent(object sender, SupportCaseEventArgs args);

		/// <summary>
		/// Support relationship event.
		/// </summary>
		public delegate void SupportRelationshipEvent(SupportRelationshipEventArgs args);
		#endregion UI logic
	}
}

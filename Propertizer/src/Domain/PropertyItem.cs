using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters;
using System.IO;

namespace Propertizer.Domain
{
	/// <summary>
	/// Encapsulates data structure for a single property item title/description and value.
	/// Convenient for import/export.
	/// </summary>
	[Serializable]
	[XmlType("item")]
	[DebuggerDisplay("{Number} {Name}")]
	public partial class PropertyItem
	{
		/// <summary>
		/// Format strings for GetPretaxString: "p0" gives a percentage with no decimals and "n0"
		/// gives a number with grouping and no decimals, e.g. 0.5 becomes about "50 %" and 12345
		/// becomes about "12,345", depending on culture.
		/// </summary>
		private const string percentFormat = "p0";
		private const string commaFormat = "n0";

		//Delegate Map.  Key = Division Method Value= method to divide property items
		private Dictionary<DivisionMethod, Action> divisionMap;
		//Division Method Backing Field
		private DivisionMethod method;
		/// <summary>
		/// Used for BALANCE_TO_PARTNER and ALL_TO_PARTNER as a reference
		/// for whom the method applies.
		/// </summary>
		private PartyNumber dPartner;


		//FMV Backing Field
		private decimal _fmv;
		//Debt Backing Field
		private decimal _debt;
		private Reimbursment reimbursementItem;

		/// <summary>
		/// The constructor is parameterless in order to enable serialization.
		/// The Java-style default parameter acts as a backup way to create an
		/// actually usable object.
		/// </summary>
		public PropertyItem() : this(true) { }

		/// <summary>
		/// Categories that isLiability treats as debts. Each item holds its own list instance.
		/// </summary>
		List<CategoryEnum> Liabilities = new List<CategoryEnum>(new[]{
					CategoryEnum.STUDENT_LOAN,
					CategoryEnum.TAX_LIABILITY,
					CategoryEnum.SUPPORT_ARREARAGES,
					CategoryEnum.LOANS_UNSECURED,
					CategoryEnum.CREDIT_CARDS,
					CategoryEnum.OTHER_DEBTS });
		/// <summary>
		/// Passing false leaves Number at 0 and does not advance the shared ID counter.
		/// </summary>
		public PropertyItem(bool assignNumber = true)
		{
			// Every DivisionMethod value that Method can hold needs an entry here, because
			// divide() throws KeyNotFoundException for a missing key.
			divisionMap = new Dictionary<DivisionMethod, Action>
                {
                    { DivisionMethod.ShareEqually, DivideEqually },
                    { DivisionMethod.MaintainRatio, AssignUsingConstantRatio },
                    { DivisionMethod.AllToPartner, AllToParty },
                    { DivisionMethod.BalanceToPartner, BalanceToPartner },

                };

			Name = "Property Item";

			Category = CategoryEnum.NO_CATEGORY;


			// ReimbNone leaves Method and divisionPartner unchanged. Method is set explicitly
			// right after.
			ReimbursementItem = Reimbursment.ReimbNone;
			partners = new Partner[2];
			partners[0] = new Partner(0);
			partners[1] = new Partner(1);
			Method = DivisionMethod.ShareEqually;

			MeldetorProperty = new Meldetor();


			SeparateProperty = SeparatePropertyItemDeclaration.Community;

			BasisMethod = TaxBasisMethod.TaxOnFairMarketValue;

			// Numbers come from the static ID counter, which starts at 1.
			if (assignNumber)
			{
				Number = ID;
				System.Threading.Interlocked.Increment(ref ID);
			}
		}



		/// <summary>
		/// this() has already taken and advanced a counter value before it is overwritten here.
		/// </summary>
		public PropertyItem(int number) : this() 
		{ 
			this.Number = number;
		}
		public bool UserDefinedDate
		{
			get { return string.IsNullOrEmpty(DateAcquired); }
		}

		#region Properties
		///////////////////////////////////////////////////////////////////
		// Item Properties                                               //
		///////////////////////////////////////////////////////////////////

		public string DateAcquired{get;set;}

		public SeparatePropertyItemDeclaration SeparateProperty { get; set; }

		/// <summary>
		/// This property allows for way to associate a human readable title 
		/// with a property item, such as "Gold Fish."
		/// </summary>
		[XmlElement("description")]
		public string Name { get; set; }

		/// <summary>
		/// This property allows for way to assigne a fair-market-value (or any other
		/// numeric value representative of the community property.
		/// </summary>
		[XmlElement("fmv")]
		public virtual decimal FMV
		{
			// A Meldetor item reports its marital equity as its value. Reimbursement from community
			// to a party reports no value, so only its debt counts.
			get
			{
				if (IsMeldetorItem)
					return MeldetorProperty.MaritalEquity;
				if (ReimbursementItem == Reimbursment.ReimbCTo1 || ReimbursementItem == Reimbursment.ReimbCTo2)
					return 0;
				return _fmv;
			}
			set { _fmv = value; }
		}

		/// <summary>
		/// This property allows for way to assigne a debt value
		/// to this property item.
		/// </summary>
		[XmlElement("debt")]
		public virtual decimal Debt
		{
			get 
			{  
				// Meldetor equity already nets out debt, and reimbursement from a party to
				// community counts as value only, so both report zero debt.
				if (IsMeldetorItem)
					return 0;

				if (ReimbursementItem == Reimbursment.Reimb1ToC || ReimbursementItem == Reimbursment.Reimb2ToC)
					return 0;
				return _debt; }
			set { _debt = value; }
		}

		[XmlElement("taxBasisMethod")]
		public TaxBasisMethod BasisMethod { get; set; }

		
		[XmlElement("taxBasis")]
		public decimal TaxibleGainsBasis {get;set;}


		/// <summary>
		/// Serializes IsExcludedFromSettlement as 0 or 1. On read, any nonzero value means
		/// excluded.
		/// </summary>
		[XmlElement("ignore")]
		public int dummyIgnore
		{
			get { return Convert.ToInt32(IsExcludedFromSettlement); }
			set { IsExcludedFromSettlement =  Convert.ToBoolean(value); }
		}
		[XmlIgnore]
		public bool IsExcludedFromSettlement { get; set; }


		[XmlIgnore]
		public bool IsNonZero
		{
			// Reads the backing fields, so it ignores the Meldetor and reimbursement overrides in
			// FMV and Debt.
			get { return this._fmv != 0 || this._debt != 0; }
		}


		[XmlElement("capitalGain")]
		public bool IsAdjustedForCapitalGain { get; set; }

		[XmlElement("capitalLoss")]
		public int dummyCaptialLoss{ get; set; }

		[XmlElement("capitalGainsRate")]
		public GainsRate CapitalGainsTaxRate { get; set; }


        public decimal cashFlowIncome { get; set; }
        public decimal cashFLowExpense { get; set; }
		/// <summary>
		/// Defines a policy for how this item will be divided between the
		/// two partners. 
		/// </summary>
		[XmlElement("divisionMethod")]
		public DivisionMethod Method
		{
			get { return method; }
			set { method = value; }
		}

		

        public PartyNumber divisionPartner
        {
            get { return dPartner; }
            set { dPartner = value; }
        }

        public FMVMethod fmvMethod
        {
            get;
            set;
        }
		[XmlElement("category")]
		public CategoryEnum Category { get; set; }


		[XmlElement("reimbType")]
		public Reimbursment ReimbursementItem 
		{
			get { return reimbursementItem; }
			set 
			{ 
				reimbursementItem = value;
				// A reimbursement always goes wholly to one party and is taxed on FMV.
				// Reimbursements involving party one go to One, all others go to Two.
				if (value != Reimbursment.ReimbNone)
				{
					BasisMethod = TaxBasisMethod.TaxOnFairMarketValue;
					Method = DivisionMethod.AllToPartner;
					divisionPartner = (value == Reimbursment.Reimb1ToC || value == Reimbursment.ReimbCTo1) ? PartyNumber.One : PartyNumber.Two;
				}
			}
		}

		[XmlElement("note")]
		public string Note { get; set; }

		[XmlElement("meldetor")]
		public Meldetor MeldetorProperty { get; set; }

		public bool IsSeparateProperty { get; set; } 
		#region Partners
		public Partner[] partners { get; set; }



		#endregion Partners
		#endregion Properties

		/// <summary>
		/// The result is the full equity between all partners in this item.
		/// </summary>
		public decimal Equity
		{
			get { return FMV - Debt; }
		}

		[XmlElement("number")]
		public int Number { get; set; }
		public static int ID = 1;


		#region property_methods
		///////////////////////////////////////////////////////////////////
		// Property item methods                                         //
		///////////////////////////////////////////////////////////////////

		/// <summary>
		/// This method gets the pretax equity of the relevant property item.
		/// </summary>
		public decimal getPreTaxEquity(PartyNumber number)
		{
			if (SeparateProperty != SeparatePropertyItemDeclaration.Community)
				return 0;

			// Shares are recomputed on every read, so they follow the current Equity and Method.
			divide();
			return partners[(int)number].pretaxShare;
		}

		/// <summary>
		/// This method gets the pretax percentage of the relevant property item.
		/// </summary>
		public decimal getPreTaxPct(PartyNumber number)
		{

			// Zero equity gives 0% instead of a division by zero.
			if (Equity == 0)
				return 0;
			return getPreTaxEquity(number) / Equity;
		}

		/// <summary>
		/// This method sets the pretax equity ascribed to the specified partner
		/// described by the number parameter.  This method assumes that the
		/// value that is set is correct, and, consequently mutates the Method
		/// and Partner accordingly.
		/// </summary>
		public void setPreTaxEquity(PartyNumber number, decimal value)
		{
			// Turns the given value into a fixed share. Later divide() calls give the other party
			// Equity minus this value.
			Method = DivisionMethod.BalanceToPartner;
			divisionPartner = OtherParty(number);
			partners[(int)number].pretaxShare = value;
			BalanceToPartner();
		}

		/// <summary>
		/// Gets the post tax equity of the item
		/// </summary>
		public decimal getPostTaxEquity(Party party)
		{
			decimal pretax = this.getPreTaxEquity(party.Number);
			// Taxes apply only when a custom basis is used. Otherwise the post-tax share equals
			// the pre-tax share.
			if (IsAdjustedForCapitalGain && BasisMethod == TaxBasisMethod.TaxOnCustomValue && Equity != 0)
				return pretax - this.CapitalGainsTaxes(party);
			else
				return pretax;
		}

        public decimal getPostTaxEquity(PartyNumber partyNumber)
        {
            return this.getPostTaxEquity(PropertizerModel.Instance.GetParty(partyNumber));
        }


		/// <summary>
		/// This method determines the amount that will be paid as
		/// capital gains for the selling party.
		/// </summary>
		private decimal CapitalGainsTaxes(Party party)
		{
			return FederalTaxes(party) + StateTaxes(party);
		}
		private decimal FederalTaxes(Party party)
		{
			return TaxibleGainOrLoss(party) * party.GetCapitalGainsRate(CapitalGainsTaxRate);
		}
		private decimal StateTaxes(Party party)
		{
			// State tax is charged on the gain left after federal tax. Example: a gain of 30,000
			// at a 15% federal rate gives 4,500 federal, and at 5% state gives (30,000 - 4,500) *
			// 0.05 = 1,275.
			return (TaxibleGainOrLoss(party) - FederalTaxes(party)) * party.stateIncomeTaxRate;
		}

		/// <summary>
		/// This method determines the amount of taxable gain or loss
		/// upon a forced sale due to elective dissolution.
		/// </summary>
		/// <param name="party">The party selling the asset</param>
		private decimal TaxibleGainOrLoss(Party party)
		{
			// The whole gain is scaled by this party's share. Example: FMV 100,000, basis 40,000
			// and a 50% share give 30,000.
			return (FMV - TaxibleGainsBasis) * getPreTaxPct(party.Number);
		}

		/// <summary>
		/// This func sets the other party's value by the difference between
		/// in the value between
		/// the total equity value and that already assigned to the specified party.
		/// </summary>
		private void BalanceToPartner()
		{
			partners[(int)divisionPartner].pretaxShare = Equity - partners[(int)OtherParty(divisionPartner)].pretaxShare;
		}

		/// <summary>
		/// Assigns the equity to the specified party.
		/// </summary>
		private void AllToParty()
		{
			partners[(int)divisionPartner].pretaxShare = Equity;
			partners[(int)OtherParty(divisionPartner)].pretaxShare = 0;
		}

		/// <summary>
		/// This method gets the ratio of the pretax value of the 
		/// first partner to the combined pretax equity.
		/// </summary>
		private decimal getRatio()
		{
			// Decimal division throws DivideByZeroException when both shares sum to zero.
			// AssignUsingConstantRatio catches it.
			return partners[(int)PartyNumber.One].pretaxShare /
				(partners[(int)PartyNumber.One].pretaxShare + partners[(int)PartyNumber.Two].pretaxShare);
		}


		/// <summary>
		/// This method simply divides the total equity value equally
		/// amongst the partners.
		/// </summary>
		private void DivideEqually()
		{
			// The cast to int truncates, and adding the remainder keeps the sum exact. Example:
			// 1001.50 splits into 501.50 and 500. An Equity outside the int range makes the cast
			// throw OverflowException.
			partners[(int)PartyNumber.One].pretaxShare = partners[(int)PartyNumber.Two].pretaxShare = (int)Equity / 2;
			partners[(int)PartyNumber.One].pretaxShare += Equity % 2;
		}

		/// <summary>
		/// Assigns the party value to a constant ratio based on the pretax
		/// equity between all partners.
		/// </summary>
		private void AssignUsingConstantRatio()
		{
			try
			{
				// Keeps the current split ratio under the new Equity. Example: shares 300 and 100
				// with Equity 800 become 600 and 200.
				partners[(int)PartyNumber.One].pretaxShare = Equity * getRatio();
				divisionPartner = PartyNumber.Two;
				BalanceToPartner();
			}
			catch (DivideByZeroException)
			{
				// With no ratio to keep, the equity is split equally.
				DivideEqually();
			}

		}

		/// <summary>
		/// Find the partner opposite the one specified as a parameter.
		/// </summary>
		private PartyNumber OtherParty(PartyNumber number)
		{
			//This method merely assigns the other party based on whom was passed to
			//the function.
			return number == PartyNumber.One ? PartyNumber.Two : PartyNumber.One;
		}

		/// <summary>
		/// This method selects the delegate method based on the
		/// value of the Method property. This delegate method populates
		/// the partner values using the specified method.
		/// </summary>
		private void divide()
		{
			// Throws KeyNotFoundException if Method has no entry in divisionMap.
			divisionMap[Method]();
		}


        /// <summary>
        /// Returns a copy of the item.
        /// </summary>
	    public PropertyItem Clone()
		{
			// The delegates in divisionMap target this item, so the copied object graph rebinds
			// them to the copy. Every field must be serializable.
			using (MemoryStream memoryStream = new MemoryStream())
			{

				BinaryFormatter binaryFormatter = new BinaryFormatter(null,
					new StreamingContext(StreamingContextStates.Clone));

				binaryFormatter.Serialize(memoryStream, this);
				// The stream has to be rewound before it can be deserialized.
				memoryStream.Seek(0, SeekOrigin.Begin);

				return (PropertyItem)binaryFormatter.Deserialize(memoryStream);
			}
		}

		#endregion property_methods

		[XmlIgnore]
		public bool IsMeldetorItem
		{
			get { return fmvMethod == FMVMethod.FMVMeldetorWS; }
		}

		public bool isLiability { get { return Liabilities.Contains(Category); } }



		#region interface_methods
		internal void ToggleBasisMethod()
		{
			this.BasisMethod = BasisMethod == TaxBasisMethod.TaxOnCustomValue ? TaxBasisMethod.TaxOnFairMarketValue : TaxBasisMethod.TaxOnCustomValue;
		}
        #endregion interface_methods

		/// <summary>
		/// This method allows the caller to pass an abstract role object rather than a party object.
		/// </summary>
		internal decimal getPreTaxEquity(PartyRole partyRole)
		{
			// Role value 0 maps to the Petitioner. Any other value maps to the Respondent.
			PartyNumber number = partyRole == PartyRole.petitioner ? PropertizerModel.Instance.Petitioner.Number : PropertizerModel.Instance.Respondent.Number;
			return getPreTaxEquity(number);
		}



		public override string ToString()
		{
			return string.Format("{0} {1} {2} {3}", this.Number.ToString(), this.Name, this.Category.ToString(), this.FMV.ToString());
		}

		[XmlIgnore]
		public bool IsAsset
		{
			get { return IsDebt == false; }
		}
		public bool IsDebt
		{
			// Any item with zero FMV counts as a debt, even one that has no debt.
			get { return this.FMV == 0; }
		}

		public bool IsUncategorized
		{
			get { return this.Category == CategoryEnum.NO_CATEGORY; }
		}

		public string GetPretaxString(PartyNumber partner)
		{
			if (!PropertizerModel.Instance.InPercentView)
			{
				decimal value = this.getPreTaxEquity(partner);
				return value.ToString(commaFormat);
			}
			else
			{
				return this.getPreTaxPct(partner).ToString(percentFormat);
			}
		}
		/// <summary>
		/// Returns true if the item is not separate property.
		/// </summary>
		public bool IsCommunityProperty
        {
		   get
		   {
			   return this.SeparateProperty == SeparatePropertyItemDeclaration.Community;}
        }


		public bool IncludeInTotal
		{
			// Only community property that is not excluded counts toward totals.
			get { return this.IsCommunityProperty && !this.IsExcludedFromSettlement; }
		}
	}
}

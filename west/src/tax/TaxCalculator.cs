using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;

using NLog;
using LitJson;

using west.support;
using SuppUtil = west.support.util.SupportUtility;
using west.util;

namespace west.tax
{
	//-----------------------------------------------------------------------
	/// <summary>
	/// TaxCalculator
	/// </summary>
	public abstract class TaxCalculator
	{
		static NLog.Logger sLog = NLog.LogManager.GetCurrentClassLogger();
		
		/// <summary>
		/// This protected field is a registry of all the tax calculator
		/// classes pertaining to a given tax jurisdiction (.cs) by year. The key
		/// is generated from the Jurisdiction and Year from the custom
		/// attribute TaxCalculatorAttribute. It allows the CreateTaxCalculator
		/// method to get a year specific instance on the fly.
		/// </summary>
		protected static Dictionary<string, SortedList<int, Type>> sRegistry =
			new Dictionary<string, SortedList<int, Type>>();

		/// <summary>
		/// Used by CreateTaxCalculator when no calculator is registered for the requested year;
		/// static, so setting it affects every later lookup.
		/// </summary>
		private static int sFallbackYear = 2008;

		protected int mYear;
		protected Jurisdiction mJuris;
		protected MasterTaxPackage mMasterTp;
		protected ITaxPayer mPayer;
		protected ITaxSettings mSettings;
		protected TaxCalculator mStateTaxCalculator;


		/// <summary>
		/// Constructs a new instance.  Only tax calculators should call this
		/// constructor from their own constructors.  It sets all the protected
		/// values for use later.
		/// </summary>
		/// <param name="juris">
		/// The JURISDICTION of which this calculator calculates tax.
		/// </param>
		/// <param name="tp">
		/// The tax package that should by used by the calculator to store tax
		/// values in and retrieve other values.
		/// </param>
		/// <param name="payer">
		/// The TaxPayer whose tax liability this taxs calculator will compute.
		/// </param>
		/// <param name="settings">
		/// Tax settings that should be used by the calculator.
		/// </param>
		/// <param name="childSettings">
		/// Child specific settings that should be used by the calculator.
		/// </param>
		/// <param name="stateTaxCalculator">
		/// A StateTaxCalculator, if relavent.  Not all federal tax calculators
		/// need to know what a states tax calculator is, but some to.  This
		/// makes a state tax calculator available the the calculator by the
		/// time Calculate() is called.
		/// </param>
		/// <param name="year">
		/// The year for which this calculator will compute tax.
		/// </param>
		
		public TaxCalculator(Jurisdiction juris, MasterTaxPackage tp,
							 ITaxPayer payer, ITaxSettings settings,
							 Dictionary<Child, IChildSettings> childSettings,
							 TaxCalculator stateTaxCalculator,
							 int year)
		{
			mYear        = year;
			mJuris       = juris;
			mMasterTp    = tp;
			mPayer       = payer;
			mSettings    = settings;
			// Overwrites the empty dictionary the field initializer created; if null is passed the
			// field becomes null.
			mChildSettings = childSettings;
			mStateTaxCalculator = stateTaxCalculator;
		}

		//-----------------------------------------------------------------------

		/// <summary>
		/// Concrete TaxCalculator classes must implement this method to add a
		/// TaxPackage type to the provided MasterTaxPackage that is appropriate
		/// to the specific calculator.  In some cases the type need not be new
		/// or otherwise difference from the previous tax package.  The most
		/// often example is adding an instance of TaxPackage2008 to a tax
		/// package being calculated for 2007.
		/// </summary>
		/// <returns>
		/// Instance of a (derrived from) TaxPackage that is specific to the
		/// tax calculator.
		/// </returns>

		public abstract TaxPackage CreateTaxPackage();

		//-----------------------------------------------------------------------

		/// <summary>
		/// Concrete TaxCalculator classes must implement this method to
		/// calculate tax due.  The method should start by creating a new tax
		/// package, setting it as the current TaxPackage along changed data,
		/// calculate all the fields in the tax package, consider the AMT, and
		/// set the LastActiveTaxPackage on the Master Tax Package.
		/// 
		/// Changed data includes: Filing or tax status, Dependents, prior year
		/// amounts needed for the AMT, AdjustedGorssIncome becaus you the user
		/// may need to change some of those values in the current year, custom
		/// income, deduction or credit values, any number of other things. 
		/// </summary>
		/// <returns>
		/// The current master tax package after calling all the calculation
		/// methods.  This is also the same master tax package that was passed
		/// to the calculator in its constructor.
		/// </returns>

		public abstract MasterTaxPackage Calculate();
		
		//-----------------------------------------------------------------------

		/// <summary>
		/// Concrete TaxCalculator classes must implement this method to
		/// calculate the tax liability of each TaxPayer. The method should put
		/// entries in the referenced dictionary, which is stored in the bottom
		/// line state tax package.  Each entry in the dictionary maps the ObjId
		/// of a TaxPayer (Partner or Child) to an amount the TaxPayer is
		/// responsible for paying based on this calculation.
		/// </summary>

		protected abstract void calculatePayerLiabilites(
			ref Dictionary<string, decimal> payerLibality);

		//-----------------------------------------------------------------------
		// containter fields required to do tax calculations i.e. states for 
		// state tax calculations
		protected Dictionary<Child, IChildSettings> mChildSettings = new Dictionary<Child, IChildSettings>();

		/// <summary>
		/// Set the AnnotateMode to True if you want calculation reasoning to be
		/// printed to the console (or the console-like debug window in NuSupport)
		/// </summary>

		protected bool mAnnotateMode = true;

		//-----------------------------------------------------------------------

		/// <summary>
		/// Get the year for which this calculator is designed to 
		/// estimate tax liablitities.  Most (but not all) calculations span
		/// an entire calendar year.  This field may be set from the constructor
		/// since the calculator may need to know the year for which it
		/// calculates a tax liability.
		/// </summary>
		
		public int Year
		{
			get { return mYear; }
		}

		//-----------------------------------------------------------------------

		/// <summary>
		/// Get the jurisdiction for which this calculator is designed to
		/// estimate tax liabilties.
		/// </summary>

		public Jurisdiction Juris
		{
			get { return mJuris; }
		}

		//-----------------------------------------------------------------------

		/// <summary>
		/// Get or Set the MasterTaxPackage used while making a tax
		/// calculation. This field is set from the constructor but may also be
		/// set afterwards because only the base class needs to be able to set
		/// it.  As far as external consumers of a tax calculator are concerned,
		/// this is a readonly property.
		/// </summary>
		
		public MasterTaxPackage MasterTaxPackage
		{
			get { return mMasterTp; }
		}

		//-----------------------------------------------------------------------

		/// <summary>
		/// Get the Tax Payer whose tax liability is being calculated.  You may
		/// also set the tax payer after calling the constructor.  This field is
		/// set from the constructor.
		/// </summary>
		
		public ITaxPayer Payer
		{
			get { return mPayer; }
			set { mPayer = value; }
		}

		//-----------------------------------------------------------------------

		/// <summary>
		/// Get the TaxSettings that the TaxCalculator should use.  This field
		/// is set from the constructor.
		/// </summary>
		
		public ITaxSettings Settings
		{
			get { return mSettings; }
		}

		//-----------------------------------------------------------------------

		/// <summary>
		/// Get the ChildSettings that the TaxCalculator will use when
		/// calculating child specific taxes. As of this writing child settings
		/// are only to be used when calculating state taxes but that may not
		/// always be the case.
		/// </summary>

		public Dictionary<Child, IChildSettings> ChildSettings
		{
			get { return mChildSettings; }
		}

		//-----------------------------------------------------------------------

		/// <summary>
		/// Returns the last [calendar] day of the tax year.  This is typically
		/// Dec. 31 of the year but my be different in some cases such as when a
		/// spouse dies early in the year it may be applicable to have a FIRST
		/// tax year for the survivor as January 1 of the tax year to Dec 31/ of
		/// the tax year.
		/// </summary>

		public System.DateTime LastDayOfTaxYear
		{
			// Always December 31 of Year, whatever the jurisdiction.
			get { return new System.DateTime(Year, 12, 31); }
		}
	
		//-----------------------------------------------------------------------

		public virtual bool AnnotationMode
		{
			get { return mAnnotateMode; }
			set { mAnnotateMode = value; }
		}

		//-----------------------------------------------------------------------

		public virtual decimal NotLessThanZero(decimal val)
		{
			return Math.Max(0, val);
		}

		//-----------------------------------------------------------------------

		protected static string makeStateKey(Jurisdiction state, int year)
		{
			// Produces keys such as "Federal.2008"; GetAvailableYearsForCalculator parses this
			// format back, so the two must change together.
			return string.Format("{0}.{1}", state, year);
		}

		//-----------------------------------------------------------------------

		/// <summary>
		/// Get/Set the global default fall back year for tax calculations
		/// </summary>

		public static int FallbackYear
		{
			get
			{
				return sFallbackYear;
			}
			set
			{
				sFallbackYear = value;
			}
		}	

		//-----------------------------------------------------------------------

		public static void RegisterTaxCalculator(Type calcType)
		{
			// Read the attribute
			object[] attrs = calcType.GetCustomAttributes(typeof(TaxCalculatorAttribute), true);
			if (attrs.Length > 0)
			{	
				// look for an available calculator by state and year register this one
				TaxCalculatorAttribute attr = (TaxCalculatorAttribute) attrs[0];
				string key = makeStateKey(attr.Juris, attr.Year);
				SortedList<int, Type> calclist = null;
				// A key may exist with a null list; treat that the same as a missing key.
				if (sRegistry.ContainsKey(key) && (null != sRegistry[key]))
				{
					calclist = sRegistry[key];
				}
				else
				{
					calclist = new SortedList<int, Type>();
					sRegistry[key] = calclist;
				}

				// Registering two types with the same BaseYear under one key stops in the
				// debugger; without a debugger attached, the Add below throws ArgumentException.
				if ( calclist.ContainsKey(attr.BaseYear))
				{
					Debugger.Break();
				}
				// The SortedList orders by BaseYear, so the last entry is the calculator with the
				// highest base year.
				calclist.Add(attr.BaseYear, calcType);
			}
		}

		//-----------------------------------------------------------------------
		public string TaxDataUsedAsJSON
		{
			get 
			{
				return JsonMapper.ToJson(TaxData);
			}
		}
		
		//-----------------------------------------------------------------------
		private object TaxData
		{
			get
			{
				// Looks up a public instance property named "Data" by reflection; a calculator
				// without one serialises as null.
				PropertyInfo ti = this.GetType().GetProperty("Data");
				if (null == ti)
					return null;
				return ti.GetValue(this, null);
			}
		}

		//-----------------------------------------------------------------------

		public static string LoadedTaxDataAsJson
		{
			get
			{
				// create a list of all the estimated tax values keyed by
				// juris.year
				List<object> taxDataForJuris = new List<object>();
				foreach (string key in sRegistry.Keys)
				{
					SortedList<int, Type> list = sRegistry[key];
					int latestListItem = list.Count - 1;
					// Takes the entry with the highest BaseYear; an empty list here would throw.
					Type t = list.Values[latestListItem];
					TaxCalculatorAttribute attr = System.Attribute.GetCustomAttribute(t,
                            typeof(TaxCalculatorAttribute)) as TaxCalculatorAttribute;
					
					// find the dynamic static field that contains the data
					PropertyInfo ti =
                        t.GetProperty("TaxDataClass", BindingFlags.Static | BindingFlags.Public);
                    // Calculators without a public static TaxDataClass property are left out of
                    // the output.
                    if (null != ti)
					{
						object td = ti.GetValue(null, null);
						taxDataForJuris.Add(new {
							Estimated = attr.Estimated, Juris = attr.Juris.ToString(),
							Year = attr.Year, BaseYear = attr.BaseYear, TaxData  = td });
					}
				}

				return JsonMapper.ToJson(taxDataForJuris);
			}
		}


		//-----------------------------------------------------------------------

		/// <summary>
		/// Return a boolean value to indicate if a calculator for a state in a
		/// given year is registered.
		/// </summary>
		/// <param name="juris">
		/// The Jurisdiction of the tax calculator being inquired about.
		/// </param>
		/// <param name="year">
		/// The tax Year of the calcualtor being inquired about.
		/// </param>
		/// <returns>
		/// A bool value denoting wither or not a calculator is registered for
		/// the Jurisdiction and year provided.
		/// </returns>
		
		public static bool TaxCalculatorIsRegistered(Jurisdiction juris, int year)
		{
            // True only for an exact year key; a year that would be served by the fallback still
            // returns false.
            return sRegistry.ContainsKey(makeStateKey(juris, year));
		}

		//-----------------------------------------------------------------------

		/// <summary>
		/// Creates a tax calculator that is specific to state liabilities, based
		/// on the acutal year given.  It is a factory method that will select an
		/// approprate tax calculator from those registered.
		/// </summary>
		/// <param name="juris">
		/// Jurisdiction for which the calculator is to be returned.
		/// </param>
		/// <param name="year">
		/// Tax Year for which the calculator is to provide taxes.
		/// </param>
		/// <returns>
		/// An instance of the most specific calculator that is appropriate for
		/// the arguments given.
		/// </returns>
		/// <remarks>
		/// In the interest of keeping performace high, it is a discouraged
		/// practice to call this method more often than neccessary to acheive
		/// the desired results in terms to desired calculators.
		/// </remarks>
		
		public static TaxCalculator CreateTaxCalculator(
			Jurisdiction juris, MasterTaxPackage tp, ITaxPayer payer, ITaxSettings settings, 
			Dictionary<Child, IChildSettings> childSettings, TaxCalculator stateTaxCalculator, int year)
		{
			TaxCalculator instance = null;
			string key = makeStateKey(juris, year);
			// An unregistered year is replaced by the fallback year, and year is rewritten too, so
			// the constructor receives the fallback year.
			if (false == sRegistry.ContainsKey(key))
			{
				sLog.Warn("No registered tax calculator for {0} {1}. " +
						  "Using fallback calculator {0} {2}.",
						  juris, year, sFallbackYear);
				key = makeStateKey(juris, sFallbackYear);
				year = sFallbackYear;
			}

			// Even the fallback may be unregistered; that case logs an error and returns null.
			if (sRegistry.ContainsKey(key))
			{
				// we know there has to be a list since the key is a valid key
				SortedList<int, Type> list = sRegistry[key];
				int latestListItem = list.Count - 1;
				// The highest BaseYear registered under the key wins.
				Type t = list.Values[latestListItem];
				object[] attrs = t.GetCustomAttributes(typeof(TaxCalculatorAttribute), true);
				TaxCalculatorAttribute attr = (TaxCalculatorAttribute) attrs[0];
				// Federal calculators take a state calculator argument; other jurisdictions do
				// not.
				if (Jurisdiction.US == attr.Juris)
				{
					// create the one that takes a stateTaxCalculator argument
					ConstructorInfo ctor = t.GetConstructor(
                         new Type[]
                        {typeof(MasterTaxPackage), typeof(ITaxPayer), typeof(ITaxSettings),
                            typeof(Dictionary<Child, IChildSettings>), typeof(TaxCalculator), typeof(int)});

					// Falls back to the constructor without a year; if neither signature exists
					// ctor is null and the next line throws.
					if (null == ctor)
						ctor = t.GetConstructor(                        
							 new Type[]
							{typeof(MasterTaxPackage), typeof(ITaxPayer), typeof(ITaxSettings),
								typeof(Dictionary<Child, IChildSettings>), typeof(TaxCalculator)});

					// The argument array must match the chosen signature in count and order.
					object[] args = (ctor.GetParameters().Length == 6)
						? new object[] { tp, payer, settings, childSettings, stateTaxCalculator, year }
						: new object[] { tp, payer, settings, childSettings, stateTaxCalculator };
					instance = (TaxCalculator) ctor.Invoke(args);
				}
				else
				{
					ConstructorInfo ctor = t.GetConstructor(
						new Type[]
						{typeof(MasterTaxPackage), typeof(ITaxPayer), typeof(ITaxSettings), 
                            typeof(Dictionary<Child, IChildSettings>), typeof(int)});

					// Same fallback as the federal branch: with neither signature present the next
					// line throws.
					if (null == ctor)
						ctor = t.GetConstructor(					
							new Type[]
                             {typeof(MasterTaxPackage), typeof(ITaxPayer), typeof(ITaxSettings), 
                                 typeof(Dictionary<Child, IChildSettings>)});

					object[] args = (ctor.GetParameters().Length == 5)
						? new object[] { tp, payer, settings, childSettings, year }
						: new object[] { tp, payer, settings, childSettings };
					instance = (TaxCalculator) ctor.Invoke(args);
				}
				return instance;
			}
			else
			{
				sLog.Error("No tax module registered for {0} {1}. Cannot create calculator.",
						   juris, year);
			}
			return null;
		}

		//-----------------------------------------------------------------------	

		public static List<string> GetAvailableYearsForCalculator(Jurisdiction juris)
		{
			List<string> years = new List<string>();
			// load the years list for the particular Jurisdiction
			Regex jurisExtr = new Regex(@"(?<juris>[^\.]+)\.(?<year>\d{4,4})");
			foreach (string key in sRegistry.Keys)
			{
				Match m = jurisExtr.Match(key);
				if (m.Success
					&& StringEnumerator<Jurisdiction>.Parse(m.Groups["juris"].Value) == juris)
				{
					// Years come back as strings in dictionary key order, not sorted.
					years.Add(m.Groups["year"].Value);
				}
			}
			return years;
		}

		//-----------------------------------------------------------------------

		protected decimal PayersProrataShareofTaxableIncome()
		{
			// Yields zero-based behaviour from the utility when Payer or Settings is not the
			// expected type, since "as" passes null.
			return SuppUtil.ComputeStateTaxableIncomeRatio(Payer as Partner, Settings as IPartnerSettings);
		}
		//-----------------------------------------------------------------------
	} // end class TaxCalculator
	//-----------------------------------------------------------------------
}

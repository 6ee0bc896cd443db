using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using NLog;
using west.module;
using west.support.state;
using west.support.util;
using west.tax;
using west.tax.us;
using west.util;

namespace west.support
{
    public class TrackedSettingChange
    {
        public object BaseObj;
        public object TestObj;
        public PropertyInfo Property;
        public string Role;
        public string Context;
        public string PropertyName;
        public string Description;
        public object Default;
        public object Value;
    }

    /// <summary>
    /// Provides methods and member data to execute the guideline calculations and serialize/deserialize the
    /// user input data.
    /// </summary>
    public class CaseModel
    {
        #region static members
        // actually a per user per install default
        protected static SupportCase sDefaultCase = null;
        protected static SupportCase sUserDefaultCase = null;
        private static Logger mLogger = LogManager.GetCurrentClassLogger ();

        /// <summary>
        /// Modules must be loaded before any CaseModel is built, because the constructors select a
        /// jurisdiction module by looking it up in the loaded set.
        /// </summary>
        static CaseModel ()
        {
            Modules.LoadModules ( AssemblyDirectory );

            sDefaultCase = new SupportCase ();

            Child chld1 = sDefaultCase.PrimaryRelationship.AddChild ();
            // The shipped default case has one child living with Partner2, and Partner2 files as
            // head of household.
            sDefaultCase.ChildSettings [chld1].Custodian = sDefaultCase.PrimaryRelationship.Partner2;

            ((PartnerSettings)sDefaultCase.P2Settings).FilingStatus = FilingStatus.HeadOfHousehold;
        }
        #endregion

        public CaseModel ()
            :
                this ( new Attorney () )
        {
            // Setting Jurisdiction here picks a module and a calculator. A CaseModel built through
            // the other constructors has no active module until it is given one.
            Jurisdiction = Jurisdiction.CA;
            SupportCase.Year = DateTime.Now.Year;
        }

        /// <summary>
        /// Gets the directory the executing assembly was loaded from.
        /// </summary>
        public static string AssemblyDirectory
        {
            get {
                string codeBase = Assembly.GetExecutingAssembly ().CodeBase;
                UriBuilder uri = new UriBuilder ( codeBase );
                // CodeBase is a URI, so escaped characters such as %20 are decoded to get a usable
                // file path.
                string path = Uri.UnescapeDataString ( uri.Path );
                return Path.GetDirectoryName ( path );
            }
        }

        #region plumbing
        protected object thisLock = new object ();
        #endregion

        private bool mDoOptCalculation = true;

        /// <summary>
        /// Constructs with basic empty defaults
        /// </summary>
        public CaseModel ( Attorney atty )
        {
            SetDefaultCase ();

            JurisdictionChangeEventHandling = true;		// enable the jurisdiction observer
            // The attorney is stored statically and shared by every CaseModel. Building any
            // CaseModel this way replaces it.
            sLicensedAttorney = atty;
        }

        public CaseModel ( Attorney atty, UserPreferences userPrefs )
            :
                this ( atty )
        {
            mUserPrefs = userPrefs;
        }

        public CaseModel ( SupportCase suppCase, UserPreferences userPrefs )
        {
            if ( null == suppCase ) {
                SetDefaultCase ();
            }
            else {
                SupportCase = suppCase;
            }

            JurisdictionChangeEventHandling = true;		// enable the jurisdiction observer
            mUserPrefs = userPrefs;
        }

        #region Event declarations

        public delegate void ModelEvent ();
        public event ModelEvent NewCase;

        public event ModelEvent NewCalculator;

        public event ModelEvent NewJurisdiction;

        public event ModelEvent Calculated;

        public event ModelEvent CaseModified;

        public delegate void AsynCalcCompleted ();
        protected delegate void AsyncCalcCaller ( ref AsyncCalcParams parms );
        #endregion

        #region Jurisdiction Change Observers
        private bool JurisdictionChangeEventHandling
        {
            // A count above zero means handling is enabled. True
            // increments the count, false decrements it, and the count never drops below zero.
            // Disabling once suppresses the handler only while no other enabler is still counted.
            set {
                if ( value ) {
                    mJurisdictionHandlingCount++;
                }
                else {
                    if ( --mJurisdictionHandlingCount < 0 ) {
                        mJurisdictionHandlingCount = 0;
                    }
                }
            }
            get { return mJurisdictionHandlingCount > 0; }
        }

        private void KillJurisdictionChangeEventHandling ()
        {
            mJurisdictionHandlingCount = 0;
        }

        private bool HandleJurisdictionChangeEvents
        {
            get { return mJurisdictionHandlingCount > 0; }
        }
        #endregion

        #region members

        private ModuleMeta mActiveModule;

        #region "computation members"
        protected SupportCase mSupportCase;

        /// <summary>
        /// Attorney information of the current user (a client domain concept that does not belong here)
        /// </summary>
        protected static Attorney sLicensedAttorney = null;

        /// <summary>
        /// GdlSupportCalculator object for the calculations.
        /// </summary>
        protected GdlSupportCalculatorBase mGdlCalculator;

        private IGdlSupportResults mResults;

        private IGdlSupportResults mOptResults;

        /// <summary>
        /// A counter for enabling and disabling jurisdiciton change event handling.
        /// Increment regularly and decrement when you are done.
        /// </summary>
        protected int mJurisdictionHandlingCount = 0;
        #endregion

        protected UserPreferences mUserPrefs;
        protected bool mModifiedSinceSave;
        protected bool mModifiedSinceCalculation;
        #endregion


        #region overall object level properties
        public SupportCase SupportCase
        {
            get { return mSupportCase; }
            set {
                mSupportCase = value;

                // A year without registered US tax calculators is replaced by the fallback year
                // before any calculation can run.
                if ( !TaxCalculator.TaxCalculatorIsRegistered ( Jurisdiction.US, mSupportCase.Year ) ) {
                    mLogger.Error ( "The support case's year, {0}, has no registered tax calculators. Falling back to {1}.", mSupportCase.Year, TaxCalculator.FallbackYear );
                    mSupportCase.Year = TaxCalculator.FallbackYear;
                }

                // The handler is attached to the new case, but nothing here detaches it from the
                // case that was replaced.
                mSupportCase.JurisdictionChanged += new SupportCase.SupportCaseEvent ( mSupportCase_JurisdictionChanged );
                fireModelEvent ( NewCase );
            }
        }

        public static SupportCase DefaultCase
        {
            get { return sDefaultCase; }
        }

        public static SupportCase UserDefaultCase
        {
            get { return sUserDefaultCase; }
            set { sUserDefaultCase = value; }
        }

        public static SupportCase EffectiveDefaultCase
        {
            get { return sUserDefaultCase != null ? sUserDefaultCase : sDefaultCase; }
        }

        /// <summary>
        /// In the future this will belong to the consumer app, as it is client data weilding the case object.  Static
        /// for now because you only log in as one attorney.
        /// </summary>
        public static void SetLicensedAttorneyInfo ( Attorney atty )
        {
            sLicensedAttorney = atty;
            // The default case receives a copy of the attorney, so later edits to that attorney do
            // not change the default case.
            sDefaultCase.Attorney = (Attorney)atty.Clone ();
        }

        /// <summary>
        /// THIS IS DEPRECATED use just Attorney  !!!
        /// Gets the attorney.
        /// </summary>
        /// <value>The attorney.</value>
        public static Attorney LicensedAttorney
        {
            get { return sLicensedAttorney; }
        }

        /// <summary>
        /// Gets or sets the attorney.
        /// </summary>
        /// <value>The attorney.</value>
        public Attorney Attorney
        {
            get { return CaseModel.sLicensedAttorney; }
            set { CaseModel.sLicensedAttorney = value; }
        }

        /// <summary>
        /// Gets or sets the support calculator.
        /// </summary>
        /// <value>The support calculator.</value>
        public GdlSupportCalculatorBase GdlCalculator
        {
            get { return mGdlCalculator; }
            set {
                mGdlCalculator = value;
                fireModelEvent ( NewCalculator );
            }
        }

        public bool DoOptCalculation
        {
            get { return mDoOptCalculation; }
            set { mDoOptCalculation = value; }
        }

        /// <summary>
        /// Gets the result of calculation
        /// </summary>
        public IGdlSupportResults Results
        {
            get { return mResults; }
        }

        /// <summary>
        /// Gets the result of calculation
        /// </summary>
        public IGdlSupportResults OptimizedResults
        {
            get { return mOptResults; }
        }

        /// <summary>
        /// Gets or sets the jurisdiction.
        /// </summary>
        public Jurisdiction Jurisdiction
        {
            // This throws NullReferenceException before any jurisdiction has been chosen.
            get { return mActiveModule.Juris; }
            set {
                if ( mActiveModule == null || mActiveModule.Juris != value ) {
                    UseJurisdiction ( value );
                }
            }
        }

        /// <summary>
        /// List of strings representing available skins for the current jurisdiction
        /// </summary>
        public List<string> Skins
        {
            get { return mActiveModule.Themes; }
        }

        /// <summary>
        /// Gets or sets the active jurisdiction module.
        /// </summary>
        /// <value>The active module.</value>
        public ModuleMeta ActiveModule
        {
            get { return mActiveModule; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the case model has been modified since the last save.
        /// </summary>
        /// <value><c>true</c> if ModifiedSinceSave; otherwise, <c>false</c>.</value>
        public bool ModifiedSinceSave
        {
            get { return mModifiedSinceSave; }
            set { mModifiedSinceSave = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the case model has been modified since the last calculation.
        /// </summary>
        /// <value><c>true</c> if ModifiedSinceCalculation; otherwise, <c>false</c>.</value>
        public bool ModifiedSinceCalculation
        {
            get { return mModifiedSinceCalculation; }
            set { mModifiedSinceCalculation = value; }
        }
        #endregion	// end of overall object level properties region

        #region member methods
        /// <summary>
        /// Returns a model suitable for tax calcs only.
        /// </summary>
        /// <returns></returns>
        public static CaseModel GetTaxesOnlyModel ()
        {
            CaseModel caseModel = new CaseModel ();

            caseModel.SupportCase.IncludeChildSupport = false;
            caseModel.SupportCase.IncludeSpousalSupport = false;
            caseModel.SupportCase.PrimaryRelationship.ClearChildren ();
            return caseModel;
        }

        /// <summary>
        /// Do a complete set of data object initializations.
        /// </summary>
        public void SetDefaultCase ()
        {
            SetCase ( EffectiveDefaultCase );
        }

        public void SetShippedDefaultCase ()
        {
            SetCase ( DefaultCase );
        }

        public void SetCase ( SupportCase caseToCopy )
        {
            // A deep clone keeps edits to the working case out of the shared default cases.
            SupportCase = (SupportCase)caseToCopy.Clone ( true );
            NotifyCaseDataChanged ();
        }

        /// <summary>
        /// Prepare the application for a new case.
        /// </summary>
        public void StartNewCase ()
        {
            mLogger.Info ( "Starting new case." );
            SetDefaultCase ();
            fireModelEvent ( NewCase );
        }

        /// <summary>
        /// Sets the jurisdiction - and appropriate settings.
        /// Aims to "select" the right DLL and create the calculation and serialization objectss accordingly.
        /// </summary>
        /// <param name="juris">The jurisdiction.</param>
        public void UseJurisdiction ( Jurisdiction juris )
        {
            if ( Modules.LoadedModules.ContainsKey ( juris ) ) {
                // Handling is turned off while the case's jurisdiction is set, so the
                // JurisdictionChanged event this raises does not call UseJurisdiction again.
                JurisdictionChangeEventHandling = false;

                mLogger.Info ( "Using {0} module.", juris );

                mActiveModule = (ModuleMeta)Modules.LoadedModules [juris];
                GdlCalculator = (GdlSupportCalculatorBase)GdlSupportCalculatorFactory.Create ( juris );
                SupportCase.Jurisdiction = juris;
                fireModelEvent ( NewJurisdiction );

                JurisdictionChangeEventHandling = true;
            }
            else {
                // An unloaded jurisdiction throws, and the active module and calculator are left
                // unchanged.
                throw new Exception ( string.Format ( "Trying to use a module that is not loaded: {0}", juris ) );
            }
        }

        #region Calculation and Optmzn Passes (string theory pending)
        /// <summary>
        /// Calculates this instance.
        /// </summary>
        public void Calculate ()
        {
            mLogger.Debug ( "Calculate() invoked." );

            mResults = mGdlCalculator.CalculateSupportResults ( mSupportCase );
            mOptResults = DoOptCalculation ? SupportUtility.CalculateOptimizedSupport ( mSupportCase, mGdlCalculator, mResults ) : null;

            mModifiedSinceCalculation = false;
            fireModelEvent ( Calculated );
        }

        public void AsyncCalculate ( AsynCalcCompleted onCompleted )
        {
            mLogger.Debug ( "AsnycCalculate() invoked." );

            var caller = new AsyncCalcCaller ( doAsyncCalculation );

            AsyncCalcParams parms = new AsyncCalcParams ( onCompleted );
            caller.BeginInvoke ( ref parms, new AsyncCallback ( asyncCalculationCallback ), caller );
        }

        protected class AsyncCalcParams
        {
            public IGdlSupportResults GdlResults;
            public IGdlSupportResults OptResults;
            public AsynCalcCompleted OnCompleted;

            public AsyncCalcParams () { }
            public AsyncCalcParams ( AsynCalcCompleted onCompleted ) { OnCompleted = onCompleted; }
            public AsyncCalcParams ( IGdlSupportResults gdl, IGdlSupportResults opt, AsynCalcCompleted onCompleted )
            {
                GdlResults = gdl;
                OptResults = opt;
                OnCompleted = onCompleted;
            }
        }

        private void doAsyncCalculation ( ref AsyncCalcParams asyncParams )
        {
            // The background pass clones the case and builds its own calculator, so it never
            // shares mutable state with the UI thread while computing.
            SupportCase clonedCase = (SupportCase)mSupportCase.Clone ( true );

            GdlSupportCalculatorBase gdlCalc = (GdlSupportCalculatorBase)GdlSupportCalculatorFactory.Create ( clonedCase.Jurisdiction );

            asyncParams.GdlResults = gdlCalc.CalculateSupportResults ( clonedCase );
            asyncParams.OptResults = DoOptCalculation ? SupportUtility.CalculateOptimizedSupport ( clonedCase, gdlCalc, asyncParams.GdlResults ) : null;
        }

        private void asyncCalculationCallback ( IAsyncResult ar )
        {
            // The original delegate is needed for EndInvoke. It is recovered from the remoting
            // AsyncResult.
            var caller = (AsyncCalcCaller)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;

            AsyncCalcParams parms = new AsyncCalcParams ();
            // EndInvoke copies the ref argument back from the worker, replacing this empty
            // instance. Exceptions thrown in the worker are rethrown here.
            caller.EndInvoke ( ref parms, ar );

            lock ( thisLock ) {
                mResults = parms.GdlResults;
                mOptResults = parms.OptResults;
            }
            
            // The completion callback runs on the thread pool thread, not on the thread that
            // started the calculation.
            if ( parms.OnCompleted != null ) {
                parms.OnCompleted ();
            }
        }
        #endregion

        #region Maintains settings the user specified in a case
        public void restoreSettings ( SupportCase baseCase )
        {
            List<TrackedSettingChange> changes = getChangedSettings ( baseCase );

            foreach ( TrackedSettingChange tsc in changes ) {
                // This setting is reverted by copying the spousal support method from the base
                // case instead of writing the recorded default.
                if ( tsc.PropertyName == "UserSpecifiedSSMethod" ) {
                    (tsc.TestObj as SupportCase).SpousalSupportMethod = baseCase.SpousalSupportMethod;
                }
                else {
                    tsc.Property.SetValue ( tsc.TestObj, tsc.Default, null );
                }
            }

            if ( changes.Count > 0 ) {
                NotifyCaseDataChanged ();
            }
        }

        public List<TrackedSettingChange> getChangedSettings ( SupportCase compareCase )
        {
            // The base case must have at least one child. Its first child's settings are the
            // baseline for every child, and its P1 settings are the baseline for both partners.
            Child kid1 = compareCase.PrimaryRelationship.ChildArray [0];
            PartnerSettings baseP1Settings = compareCase.P1Settings as PartnerSettings;
            ChildSettings baseChildSettings = compareCase.ChildSettings [kid1] as ChildSettings;
            List<TrackedSettingChange> changes = new List<TrackedSettingChange> ();

            addSettingsChanges ( compareCase, mSupportCase, "case", "case", ref changes );

            PartnerSettings partnerSettings;
            foreach ( Partner partner in mSupportCase.PrimaryRelationship.Partners ) {
                partnerSettings = (PartnerSettings)mSupportCase.PartnerSettings [partner];
                addSettingsChanges ( baseP1Settings, partnerSettings, "partner", mSupportCase.NameOrRole ( partner ), ref changes );
            }

            ChildSettings childSettings;
            foreach ( Child child in mSupportCase.PrimaryRelationship.ChildArray ) {
                childSettings = (ChildSettings)mSupportCase.ChildSettings [child];
                addSettingsChanges ( baseChildSettings, childSettings, "child", child.Name, ref changes );
            }

            return changes;
        }

        public static void addSettingsChanges ( object baseObj, object testObj, string role, string context, ref List<TrackedSettingChange> changes )
        {
            System.Type testType = baseObj.GetType ();
            PropertyInfo [] testProps = testType.GetProperties ();

            foreach ( PropertyInfo prop in testProps ) {
                object [] attribs = prop.GetCustomAttributes ( typeof(DmTrackSettingAttribute), true );

                if ( 0 < attribs.Length ) {
                    DmTrackSettingAttribute attrib = attribs [0] as DmTrackSettingAttribute;
                    // When CompareToFalse is set, the property is checked against false rather
                    // than against the base object's value. Types are taken from the base object,
                    // so both objects must expose the same properties.
                    object baseValue = attrib.CompareToFalse ? false : prop.GetValue ( baseObj, null );
                    object testValue = prop.GetValue ( testObj, null );

                    if ( false == baseValue.Equals ( testValue ) ) {
                        TrackedSettingChange tsc = new TrackedSettingChange ();

                        tsc.Property = prop;
                        tsc.BaseObj = baseObj;
                        tsc.TestObj = testObj;
                        tsc.Role = role;
                        tsc.Context = context;
                        tsc.PropertyName = prop.Name;
                        tsc.Description = attrib.Description;
                        tsc.Default = baseValue;
                        tsc.Value = testValue;
                        changes.Add ( tsc );
                    }
                }
            }
        }
        #endregion

        #region Private pieces of code to support the above features
        /// <summary>
        /// When we create mSupportCase from either the ctor or a Load, we register with its Jurisdiction
        /// change event so that we can update the CaseModel's view of the rest of the case as well,
        /// 
        /// Also, now this supports providing the next support case with the deserialized case's settings instead of
        /// creating a whole new jurisdiction module.
        /// </summary>
        void mSupportCase_JurisdictionChanged ( object sender, EventArgs args )
        {
            if ( JurisdictionChangeEventHandling ) {
                UseJurisdiction ( mSupportCase.Jurisdiction );
            }
        }

        /// <summary>
        /// Helper function that allows any code running on this model to fire an ModelEvent
        /// </summary>
        /// <param name="e">The ModelEvent.</param>
        protected void fireModelEvent ( ModelEvent e )
        {
            if ( e != null ) {
                e ();
            }
        }
        #endregion

        /// <summary>
        /// Call this after any changes to the case data.
        /// </summary>
        public void NotifyCaseDataChanged ()
        {
            NotifyCaseModified ( true );
        }

        /// <summary>
        /// Same as NotifyCaseDataChanged and let you set whether the data change should trigger
        /// recalculation.
        /// </summary>
        /// <param name="recalc">If true, the data change will trigger recalc.</param>
        public void NotifyCaseModified ( bool recalc )
        {
            mModifiedSinceSave = true;
            mModifiedSinceCalculation = true;
            mSupportCase.FireDataChanged ( recalc );
            fireModelEvent ( CaseModified );
        }
        #endregion
    } // end class CaseModel
} // end namespace west.support

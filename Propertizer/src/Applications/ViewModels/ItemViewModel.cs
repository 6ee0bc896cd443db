using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Waf.Applications;
using System.Windows;
using System.Windows.Controls;
using Propertizer.Applications.Helpers;
using Propertizer.Domain;
using Propertizer.Presentation.Views;

namespace Propertizer.Applications.ViewModels
{
	/// <summary>
	/// This view model represents a single line item in the PropertyItem Data Grid
	/// </summary>
	[Serializable()]
	public class ItemViewModel : ViewModelBase, IDataErrorInfo
	{
      /// <summary>
      /// "#,##0" rounds to whole units with group separators, so 1234567.8 shows as "1,234,568".
      /// </summary>
      public const string NUMBER_FORMAT = "#,##0";
      /// <summary>
      /// The "%" specifier multiplies by 100, so a fraction of 0.4 shows as "40%".
      /// </summary>
      public const string PERCENT_FORMAT= "0%";

		private PropertyItem _propertyItem;
		private DelegateCommand assignToPartyCommand;
		private DelegateCommand setEqualShareCommand;
		private DelegateCommand setDivisionMethod;

		/// <summary>
		/// Parameterless constructor satisifies the data binding requirements of DataGrid control
		/// </summary>
		public ItemViewModel() : this(new PropertyItem())
		{
		}

		/// <summary>
		/// Creates an instance of the Item
		/// </summary>
		/// <param name="item">the item to get view</param>
		/// <param name="addToDataModel">Flag indicates whether we should we add this Item to
		/// the current list.</param>
		public ItemViewModel(PropertyItem item, bool addToDataModel = true)
		{
			// Wraps the given item directly rather than a copy, so every setter below changes the
			// item held by the model.
			_propertyItem = item;
		   // Clones shown in a dialog pass false so they never join
		   // PropertizerModel.Instance.items and are not counted twice.
		   if (addToDataModel)
		   {
		      PropertizerModel.Instance.items.Add(_propertyItem);
		   }
		}
		/// <summary>
		/// Creates an instance of the Item,
		/// </summary>
		/// <param name="number">The number which will be assigned to the item</param>
		/// <param name="addToDataModel">Flag indicates whether we should we add this Item to
		/// the current list.  If this item will be cloned for view, don't add it to the
		/// data model.</param>
		public ItemViewModel(int number, bool addToDataModel=true) : this(new PropertyItem(number), addToDataModel)
		{
		}

      private DateTime dateAcquired = DateTime.Now;

		/*
		 * The items below are passing interface references to the Data Grid control
		 */
		public int Number
		{
			get
			{
			   return _propertyItem.Number;
			}
			set
			{
				if (value == _propertyItem.Number)
				{
					return;
				}

				_propertyItem.Number = value;

				// An empty property name tells WPF to refresh every binding, because equity,
				// percent and post-tax columns all derive from the edited value.
				OnPropertyChanged(string.Empty);
			}
		}

		/// <summary>
		/// Returns the Item to the DataGrid for editing.
		/// </summary>
		public PropertyItem TheItem
		{
			get { return _propertyItem; }
		}
		
		public string Name
		{
		   get
		   {
		      return _propertyItem.Name;
		   }
		   set
		   {
				if (value == _propertyItem.Name)
				{
					return;
				}

		      _propertyItem.Name = value;

				OnPropertyChanged(string.Empty);
		   }
		}

		/// <summary>
		/// Builds a new list on every read, in the declaration order of CategoryEnum, using each
		/// value's display text.
		/// </summary>
		public static IEnumerable<string> StaticCategories
		{
			get
			{
				var categories = new List<string>();
				foreach (CategoryEnum category in Enum.GetValues(typeof(CategoryEnum)).Cast<CategoryEnum>())
				{
					categories.Add(
						EnumHelper<CategoryEnum>.GetString(category)
					);
				}
				return categories;
			}
		}

		/// <summary>
		/// Returns a list of the available categories based on those that
		/// exist in the Category enumeration.
		/// </summary>
		public IEnumerable<string> Categories
		{
			get { return StaticCategories; }
		}

		public string Category
		{
		   get {return EnumHelper<CategoryEnum>.GetString(_propertyItem.Category); }
		     
		   set {
				if (value == EnumHelper<CategoryEnum>.GetString(_propertyItem.Category))
				{
					return;
				}
				// The combo box hands back display text, so it is mapped back to the enum value
				// here.
				_propertyItem.Category = EnumHelper<CategoryEnum>.FromDescription(value);
		      OnPropertyChanged(string.Empty);
		   }
		}

   	public bool UseStrikethrough
		{
			get
			{
				return Propertizer.Properties.Settings.Default.IsUsingStrikeThrough;
			}
		}

	   public decimal FMV
	   {
	      get
	      {
	         return _propertyItem.FMV;
	      }
	      set
	      {
				if (value == _propertyItem.FMV)
				{
					return;
				}

				_propertyItem.FMV = value;

				/* 'cause if you've updated either the FMV or the Debt by hand
				 * you may be overriding the Meldetor calculation.
				 */
				if (IsMeldetorItem)
				{
					MeldetorProperty = null;  // Force new Meldetor to be created
				}
				
				OnPropertyChanged(string.Empty);
	      }
	   }

	   public decimal Debt
	   {
	      get
	      {
	         return _propertyItem.Debt;
	      }
	      set
	      {
				if (value == _propertyItem.Debt)
				{
					return;
				}

				_propertyItem.Debt = value;

				OnPropertyChanged(string.Empty);
	      }
	   }

	   public string TaxibleGainsBasis
	   {
	      get
	      {
	         // Only a custom basis shows a number; otherwise the cell shows the literal "FMV".
	         if (_propertyItem.BasisMethod == TaxBasisMethod.TaxOnCustomValue) 
				{
					return _propertyItem.TaxibleGainsBasis.ToString (NUMBER_FORMAT);
				}
				else
				{
					return "FMV";
				}
	      }

	      set
	      {			
				// Typing "fmv" in any case switches to the FMV method. That text never parses as a
				// decimal, so the two branches cannot both run.
				if (value.ToUpper() == "FMV")
				{
					_propertyItem.BasisMethod =  TaxBasisMethod.TaxOnFairMarketValue;
				}
				
				decimal newDecimalValue;
				// decimal.TryParse accepts group separators, so a value shown as "12,500" can be
				// typed back in. Text that neither parses nor reads "FMV" leaves the item
				// unchanged, and the refresh puts the old value back in the cell.
				bool valueIsDecimal =  decimal.TryParse(value, out newDecimalValue);
				if (valueIsDecimal)
				{
					_propertyItem.TaxibleGainsBasis = newDecimalValue;
					_propertyItem.BasisMethod = TaxBasisMethod.TaxOnCustomValue;
				}

				OnPropertyChanged(string.Empty);	   
			}
	   }

		public string JointEquity
		{
			get
			{
				return _propertyItem.Equity.ToString(NUMBER_FORMAT);
			}
		}


		public string PartyOnePreTaxEquity
		{
		  get
		  {
            // Percent view shows the share as a percentage; otherwise the amount is shown.
            if (PropertizerModel.Instance.InPercentView)
            {
               decimal pct = _propertyItem.getPreTaxPct(PartyNumber.One);
               return pct.ToString(ItemViewModel.PERCENT_FORMAT);
            }
            else
            {
               return _propertyItem.getPreTaxEquity(PartyNumber.One).ToString(NUMBER_FORMAT);
            }			  
		  }
		  set
		  {
			  if (value == _propertyItem.getPreTaxEquity(PartyNumber.One).ToString())
			  {
				  return;
			  }
           decimal newVal = 0.0M;
           // In percent view the typed number is a percentage of joint equity, e.g. "40%" with
           // equity 250,000 becomes 0.40 × 250,000 = 100,000.
           if (PropertizerModel.Instance.InPercentView)
           {
              if (decimal.TryParse(CleanInput(value), out newVal))
              {
                  _propertyItem.setPreTaxEquity(PartyNumber.One, (newVal/100.0M) * _propertyItem.Equity);
              }
           }
           else
           {
              if (decimal.TryParse(CleanInput(value), out newVal))
              {
                  _propertyItem.setPreTaxEquity(PartyNumber.One, newVal);
              }
           }
			  // Raised even when parsing failed, so an unparseable entry is replaced by the
			  // current value.
			  OnPropertyChanged(string.Empty);
		  }
		}

		public string PartyTwoPreTaxEquity
		{
			get
			{
            if (PropertizerModel.Instance.InPercentView)
            {
               decimal pct = _propertyItem.getPreTaxPct(PartyNumber.Two);
               return pct.ToString(ItemViewModel.PERCENT_FORMAT);
            }
            else
            {
               return (_propertyItem.getPreTaxEquity(PartyNumber.Two)).ToString(NUMBER_FORMAT);
            }
			}

			set
			{
				if (value == _propertyItem.getPreTaxEquity(PartyNumber.Two).ToString())
				{
					return;
				}
				decimal newVal = 0.0M;
            // Same conversion as party one: a percentage of Equity in percent view, a plain amount
            // otherwise.
            if (PropertizerModel.Instance.InPercentView)
            {
               if (decimal.TryParse(CleanInput(value), out newVal))
               {
                  _propertyItem.setPreTaxEquity(PartyNumber.Two, (newVal / 100.0M) * _propertyItem.Equity);
               }
            }
            else
            {
               if (decimal.TryParse(CleanInput(value), out newVal))
               {
                  _propertyItem.setPreTaxEquity(PartyNumber.Two, newVal);
               }
            }
				OnPropertyChanged(string.Empty);
			}
		}


		public string PartyOnePostTaxEquity
		{
			// The first entry of partyInfo goes with party one and the second with party two.
			get { return _propertyItem.getPostTaxEquity(PropertizerModel.Instance.PartyOne).ToString(NUMBER_FORMAT); }
		}

		public string PartyTwoPostTaxEquity
		{
         get { return _propertyItem.getPostTaxEquity(PropertizerModel.Instance.PartyTwo).ToString(ItemViewModel.NUMBER_FORMAT); }
		}

      public bool IsAdjustedForCapitalGain
      {
         get
         {
				return _propertyItem.IsAdjustedForCapitalGain; 
			}
         set
         {
				if(value == _propertyItem.IsAdjustedForCapitalGain)
				{
					return;
				}
				_propertyItem.IsAdjustedForCapitalGain = value;
               OnPropertyChanged(string.Empty);
         }
      }

      public bool IsExcludedFromSettlement
      {
			get
			{
				return _propertyItem.IsExcludedFromSettlement;
			}
         set
         {
				if (_propertyItem.IsExcludedFromSettlement == value)
				{
					return;
				}
				_propertyItem.IsExcludedFromSettlement = value;
            OnPropertyChanged(string.Empty);
         }
      }

		public DateTime DateAcquired
		{
         get
         {
		      // The date is stored as short-date text; when none is stored, today's date is shown.
		      if(_propertyItem.DateAcquired == null)
		      {
		         return DateTime.Now;
		      }
		     
               DateTimeConverter converter = new DateTimeConverter();
               return (DateTime)converter.ConvertFromString(_propertyItem.DateAcquired);
         }
         set
         {
		      // Only changes the stored date if the date has actually changed
            if (value.ToShortDateString() != DateTime.Now.ToShortDateString() && value.ToShortDateString() != _propertyItem.DateAcquired)
            {
               _propertyItem.DateAcquired = value.ToShortDateString();
               OnPropertyChanged(string.Empty);
            }
         }
		}

		/// <summary>
		///  If this item is assigned as his or her Separate Property, this method
		///  returns the text value the pick list should be typed to when displaying
		///  the object.
		/// </summary>
		public string[] SeparateChoices
		{
			get
			{
				// SeparateItemDeclaration binds the selected index by casting the enum, so this
				// order must match the integer values of SeparatePropertyItemDeclaration.
				return new string[]  { 
					$"{PropertizerModel.Instance.PartyOne.firstName}'s Property",
					$"{PropertizerModel.Instance.PartyTwo.firstName}'s Property",
					"Community Property" };
			}
		}

		/// <summary>
		/// Accepts or returns the integer value of the Separate property Pick List
		/// </summary>
		public int SeparateItemDeclaration
		{
			get { return (int)_propertyItem.SeparateProperty; }
			set
			{
            // Enum.Parse on a numeric string returns that numeric value even when no enum member
            // has it.
            SeparatePropertyItemDeclaration newValue = 
					(SeparatePropertyItemDeclaration) 
						Enum.Parse(typeof(SeparatePropertyItemDeclaration), 
										value.ToString());

				if (_propertyItem.SeparateProperty == newValue)
				{
					return;
				}

					_propertyItem.SeparateProperty = newValue;

				OnPropertyChanged(string.Empty);
			}
		}

		/// <summary>
		/// Taken from the Pick List in ItemProperties.xaml and runs it through
		/// a string.Format.
		/// </summary>
		public string[] ReimbursementStrings
		{
         get
         {
            const string epsteinFormat = "Epstein: Community debt, assigned to {0}, who paid expenses";
            const string wattsFormat = "Watts: Community asset, assigned to {0}, who used asset";

            // ReimbursementIndex is a direct cast of Reimbursment, so this order must match that
            // enum's integer values.
            return new String[]  {
               "This is not a reimbursement item.",
               string.Format(epsteinFormat,PropertizerModel.Instance.PartyOne.firstName),
               string.Format(epsteinFormat,PropertizerModel.Instance.PartyTwo.firstName),
               string.Format(wattsFormat,PropertizerModel.Instance.PartyOne.firstName),
               string.Format(wattsFormat,PropertizerModel.Instance.PartyTwo.firstName)};
         }
		}

		public int ReimbursementIndex
		{
			get
			{
            return (int)_propertyItem.ReimbursementItem;
			}
			set
			{
				if ((int)_propertyItem.ReimbursementItem == value) return;

				// The cast does not check the range.
				_propertyItem.ReimbursementItem = (Reimbursment) value;
				
				OnPropertyChanged(string.Empty);

			}
		}

		/// <summary>
		///  Enum to integer conversion for the DivisionMethod so it matches the
		///  Pick List in ItemProperties.xaml
		/// </summary>
		public int DivisionIndex
		{
			// Indexes follow the pick list order. Note that 4 is the balance to party two and 5
			// the balance to party one.
			get
			{
				if(_propertyItem.Method == DivisionMethod.ShareEqually)
				{
					return 0;
				}

				if(_propertyItem.Method == DivisionMethod.MaintainRatio)
				{
					return 1;
				}

				if (_propertyItem.Method == DivisionMethod.AllToPartner &&
					 _propertyItem.divisionPartner == PartyNumber.One)
				{
					return 2;
				}
				
				if (_propertyItem.Method == DivisionMethod.AllToPartner &&
					 _propertyItem.divisionPartner == PartyNumber.Two)
				{
					return 3;
				}

				if (_propertyItem.Method == DivisionMethod.BalanceToPartner &&
					 _propertyItem.divisionPartner == PartyNumber.Two)
				{
					return 4;
				}
				
				if (_propertyItem.Method == DivisionMethod.BalanceToPartner &&
					 _propertyItem.divisionPartner == PartyNumber.One)
				{
					return 5;
				}

				// Should never get to this statement.  
				throw new ArgumentException();
			}
			set
			{
				// Reads the getter first, so an item whose method and partner pair has no index
				// throws here too.
				if(DivisionIndex == value)
				{
					return;
				}

				switch(value)
				{
					case 0:
						_propertyItem.Method = DivisionMethod.ShareEqually;
						break;

					case 1:
						_propertyItem.Method = DivisionMethod.MaintainRatio;
						break;

					case 2:
						_propertyItem.Method = DivisionMethod.AllToPartner;
						_propertyItem.divisionPartner = PartyNumber.One;
						break;
					
					case 3:
						_propertyItem.Method = DivisionMethod.AllToPartner;
						_propertyItem.divisionPartner = PartyNumber.Two;
						break;

					case 4:
						_propertyItem.Method = DivisionMethod.BalanceToPartner;
						_propertyItem.divisionPartner = PartyNumber.Two;
						break;

					case 5:
						_propertyItem.Method = DivisionMethod.BalanceToPartner;
						_propertyItem.divisionPartner = PartyNumber.One;
						break;

					default:
						// Any other index is ignored without a change notification.
						return;
				}

				OnPropertyChanged(string.Empty);
			}
		}

      public string Note
      {
         get
         {
            return _propertyItem.Note;
         }
         set
         {
            if (_propertyItem.Note == value)
            {
               return;
            }

            _propertyItem.Note = value;

            OnPropertyChanged(string.Empty);
         }
		}

		public GainsRate CapitalGainsRate
		{
			get
			{
				return _propertyItem.CapitalGainsTaxRate;
			}
			set
			{
				if (_propertyItem.CapitalGainsTaxRate == value)
				{
					return;
				}
				_propertyItem.CapitalGainsTaxRate = value;
				OnPropertyChanged(string.Empty);
			}
		}

		/// <summary>
		/// Accepts/returns Meldetor worksheet data that was prepared
		/// by the user.
		/// </summary>
		public Meldetor MeldetorProperty
		{
			get
			{
				return _propertyItem.MeldetorProperty;
			}
			set
			{
				if (_propertyItem.MeldetorProperty == value)
				{
					return;	 // Do nothing
				}
				_propertyItem.MeldetorProperty = value;
				OnPropertyChanged(string.Empty);
			}
		}
      public string ItemDetailsDialogTitle => "Properties for " + Name;

		public bool IsMeldetorItem => _propertyItem.IsMeldetorItem;

		public bool FmvIsEnabled
		{
			get
			{
				// A reimbursement from community to a party locks FMV. One from a party to
				// community locks Debt. Any reimbursement locks the apportionments, basis and
				// gains rate.
				return _propertyItem.ReimbursementItem != Reimbursment.ReimbCTo1 &&
				_propertyItem.ReimbursementItem != Reimbursment.ReimbCTo2;
			}
		}

		public bool DebtIsEnabled
		{
			get
			{
				return _propertyItem.ReimbursementItem != Reimbursment.Reimb1ToC &&
				_propertyItem.ReimbursementItem != Reimbursment.Reimb2ToC;
			}
		}

		public bool P1PreIsEnabled
		{
			get
			{
				return _propertyItem.ReimbursementItem == Reimbursment.ReimbNone;
			}
		}

		public bool P2PreIsEnabled
		{
			get
			{
				return _propertyItem.ReimbursementItem == Reimbursment.ReimbNone;
			}
		}

		public bool TaxBasisIsEnabled
		{
			get
			{
				return _propertyItem.ReimbursementItem == Reimbursment.ReimbNone;
			}
		}

		public bool GainsIsEnabled
		{
			get
			{
				return _propertyItem.ReimbursementItem == Reimbursment.ReimbNone;
			}
		}

		public DelegateCommand ToggleCapitalGain
		{
			get
			{
				// Unlike the cached commands below, this builds a new command on every read.
				return new DelegateCommand(() =>
				{
					OnCommandExecuting(this, nameof(ToggleCapitalGain));
					IsAdjustedForCapitalGain = !IsAdjustedForCapitalGain;
				});
			}
		}

		public DelegateCommand IgnoreItemCommand
		{
			get
			{
				return new DelegateCommand(() =>
				{
					OnCommandExecuting(this, nameof(IgnoreItemCommand));
					IsExcludedFromSettlement = !IsExcludedFromSettlement;
				});
			}
		}

		public DelegateCommand OpenMeldetorDialogCommand
		{
			get
			{
				return new DelegateCommand(
				     new Action<object> (DisplayMeldetorDialog));
			}
		}

		/// <summary>
		/// Command created when user clicks on the Assign to Party column
		/// </summary>
		public DelegateCommand AssignToPartyCommand
		{
			get
			{
				return assignToPartyCommand ?? (assignToPartyCommand = new DelegateCommand(
					(object receiver) => {
						OnCommandExecuting(this, nameof(AssignToPartyCommand));
						// "One" and "Two" map to the all-to-party indexes 2 and 3; any other
						// parameter does nothing.
						if (receiver.ToString() == "One")
						{
							DivisionIndex = 2;
						}
						else if (receiver.ToString() == "Two")
						{
							DivisionIndex = 3;
						}
					})
				);
			}
		}

		/// <summary>
		/// DelegateCommand to respond to "Split Equally" menu item
		/// from Apportionments column
		/// </summary>
		public DelegateCommand SetEqualShareCommand
		{
			get
			{
				return setEqualShareCommand ?? (setEqualShareCommand = new DelegateCommand(()=>{
					OnCommandExecuting(this, "SetEqualShare");
					DivisionIndex = 0;
				})
				);
			}
		}
      
		/// <summary>
		/// DelegateCommand that responds to menu item commands created inside
		/// the Apportionments column
		/// </summary>
		public DelegateCommand SetDivisionMethod
		{
			get
			{
				return setDivisionMethod ?? (setDivisionMethod =
							new DelegateCommand((object index) => {
							OnCommandExecuting(this, nameof(SetDivisionMethod));
							// Int32.Parse throws if the menu parameter is not numeric text.
							DivisionIndex = Int32.Parse(index.ToString());
							})
						);
			}
		}

		/// <summary>
		/// Triggers opening of the Item Details Dialog Box.
		/// </summary>
		public DelegateCommand ViewItemDetailsCommand
		{
			get
			{
				return new DelegateCommand(() =>
				{
					OnCommandExecuting(this, nameof(ViewItemDetailsCommand));
					
					ItemProperties itemDialog = new ItemProperties
					{
						Owner = Application.Current.MainWindow
					};

					// The dialog edits a clone that is kept out of the model, so Cancel discards
					// everything.
					ItemViewModel viewModelItem = new ItemViewModel(this.TheItem.Clone(), false);
					itemDialog.DataContext = viewModelItem;

					itemDialog.ShowDialog();

					if (itemDialog.DialogResult == true)
					{
						/* Pluck out all of the values from the view model and update primary data
						* Nota bene - DivisionIndex is handled by the Divisions column, not the
						* itemToView
						*/
						this.Name = viewModelItem.Name;
						this.ReimbursementIndex = viewModelItem.ReimbursementIndex;
						this.Category = viewModelItem.Category;
						this.CapitalGainsRate = viewModelItem.CapitalGainsRate;
						this.Note = viewModelItem.Note;
						this.DateAcquired = viewModelItem.DateAcquired;
						this.SeparateItemDeclaration = viewModelItem.SeparateItemDeclaration;
					}
				});
			}
		}

		/// <summary>
		/// DelegateCommand handler for toggling from FMV to TIFCV within
		/// Tax Basis column
		/// </summary>
		public DelegateCommand ToggleTaxBasisMethod
		{
			get
			{
				return new DelegateCommand(() => {
					OnCommandExecuting(this, nameof(ToggleTaxBasisMethod));
					_propertyItem.ToggleBasisMethod();
					OnPropertyChanged(string.Empty);
				}
				);
			}
		}

		/// <summary>
		/// Removes percent (%) from PartyOne and PartyTwo numbers
		/// typed into the DataGrid column
		/// </summary>
		/// <param name="strIn">String typed into pre-tax apportionment columns</param>
		/// <returns></returns>
		private string CleanInput(string strIn)
		{
			// Replace invalid characters with empty strings.
			return Regex.Replace(strIn, "%", "");
		}
		
		/// <summary>
		/// Launches "The Meldetor Window"
		/// </summary>
		/// <param name="param">Optional button command (Attach or Detach) that is executed
		/// as soon as the window has loaded.</param>
		private void DisplayMeldetorDialog(object param)
		{
			OnCommandExecuting(this, nameof(DisplayMeldetorDialog));

			MeldetorWindow win = new MeldetorWindow { Owner = Application.Current.MainWindow };
			// The worksheet view model gets the live item, not a clone, so its edits apply even if
			// the window closes without Attach.
			MeldetorViewModel meldetorViewModel = new MeldetorViewModel(this.TheItem);
			meldetorViewModel.CloseWindow = () => win.Close();
			win.DataContext = meldetorViewModel;
			if (param != null)
			{
				// The Attach or Detach action runs only after the window has loaded, through the
				// same command the buttons use.
				win.Loaded += (object o, RoutedEventArgs ev) =>
					(win.DataContext as MeldetorViewModel).ButtonClick.Execute(param.ToString());
			}
			win.ShowDialog();

			// The worksheet may have changed the item, so all bindings are refreshed after the
			// window closes.
			OnPropertyChanged(string.Empty);
		}


		/*
		* In the following code, ToString is overridden to facilitate data binding with combo-boxes.
		*/
		public override string ToString() { return this.Name; }

		#region IDataErrorInfo members

			public string Error { get; set; }

			public string this[string columnName]
		{
			get { throw new NotImplementedException(); }
		}

		public bool HasError { get { return !String.IsNullOrEmpty(this.Error); } }

		#endregion
	}
}

/*
 * Exposes one property item's Meldetor worksheet to the Meldetor window. The six input setters
 * write into the item's worksheet and raise a change for every binding, so the derived figures,
 * which are all read straight from the worksheet, refresh together. MaritalEquity is the one
 * derived figure computed here. ButtonClick records whether the item's fair market value follows
 * the worksheet or the user, then closes the window through the CloseWindow delegate that the
 * opener supplies.
 */
using System;
using System.Waf.Applications;
using Propertizer.Domain;
using Propertizer.Presentation.Views;

namespace Propertizer.Applications.ViewModels
{
	/// <summary>
	/// Shows the Meldetor worksheet of one item. Every member reads or writes _item.MeldetorProperty
	/// directly, so that value must not be null while this view model is in use.
	/// </summary>
	public class MeldetorViewModel : ViewModelBase
	{
		/// <summary>
		/// The item whose worksheet is shown. ButtonClick also writes its fmvMethod, so the choice
		/// lands on whatever item the caller passed in.
		/// </summary>
		private PropertyItem _item;
		public MeldetorViewModel(PropertyItem item)
		{
			_item = item;
		}

		/* This constructor is here to make the view workable in Blend or VS2012
		 * It's not used at runtime.  It doesn't make sense for a user to create
		 * a Meldetor Window of vanquished residence out of thin air.
		 */
		public MeldetorViewModel()
		{
			_item = new PropertyItem();
			// Sample figures so a designer preview has numbers to show in every field.
			_item.MeldetorProperty = new Meldetor()
			{
				initialFMV = 1000000, initialLoan = 210000,
				separationFMV = 500000, separationLoan = 200000,
				marriageFMV = 1500000, marriageLoan = 250000
			};
		}


		public override string DisplayName => "Meldetor Worksheet";

		public Meldetor MeldetorProperties
		{
			get
			{
				return _item.MeldetorProperty;
			}
			set
			{
				_item.MeldetorProperty = value;
				// An empty property name refreshes every binding, because replacing the whole
				// worksheet changes all derived values at once.
				OnPropertyChanged(string.Empty);
			}
		}

		public decimal initialFMV
		{
			get
			{
				return _item.MeldetorProperty.initialFMV;
			}
			set
			{
				_item.MeldetorProperty.initialFMV = value;
				// Each input setter uses this same full refresh, since one input can feed several
				// derived figures such as appreciation and loan pay-down.
				OnPropertyChanged(string.Empty);
			}
		}

		public decimal initialLoan
		{
			get
			{
				return _item.MeldetorProperty.initialLoan;
			}
			set
			{
				_item.MeldetorProperty.initialLoan = value;
				OnPropertyChanged(string.Empty);
			}
		}

		public decimal marriageFMV
		{
			get
			{
				return _item.MeldetorProperty.marriageFMV;
			}
			set
			{
				_item.MeldetorProperty.marriageFMV = value;
				OnPropertyChanged(string.Empty);
			}
		}

		public decimal marriageLoan
		{
			get
			{
				return _item.MeldetorProperty.marriageLoan;
			}
			set
			{
				_item.MeldetorProperty.marriageLoan = value;
				OnPropertyChanged(string.Empty);
			}
		}

		public decimal separationFMV
		{
			get
			{
				return _item.MeldetorProperty.separationFMV;
			}
			set
			{
				_item.MeldetorProperty.separationFMV = value;
				OnPropertyChanged(string.Empty);
			}
		}

		public decimal separationLoan
		{
			get
			{
				return _item.MeldetorProperty.separationLoan;
			}
			set
			{
				_item.MeldetorProperty.separationLoan = value;
				OnPropertyChanged(string.Empty);
			}
		}

		public decimal PreMaritalAppreciation => _item.MeldetorProperty.PreMaritalAppreciation;

		public decimal PreMaritalLoanPayDown => _item.MeldetorProperty.PreMaritalLoanPayDown;

		public decimal MaritalAppreciation => _item.MeldetorProperty.MaritalAppreciation;

		public decimal MaritalLoanPayDown => _item.MeldetorProperty.MaritalLoanPayDown;

		public decimal TotalAppreciation => _item.MeldetorProperty.TotalAppreciation;

		public decimal TotalLoanPayDown => _item.MeldetorProperty.TotalLoanPayDown;

		public decimal SeparateOriginalInterest => _item.MeldetorProperty.SeparateOriginalInterest;
		public decimal MaritalOriginalInterest => _item.MeldetorProperty.MaritalOriginalInterest;
		public decimal MaritalAppreciationPercentShare => _item.MeldetorProperty.MaritalAppreciationPercentShare;
		public decimal MaritalAppreciationShare => _item.MeldetorProperty.MaritalAppreciationShare;
		public decimal MaritalRecapitalization => _item.MeldetorProperty.MaritalRecapitalization;
		public decimal TotalEquity => _item.MeldetorProperty.TotalEquity;
		public decimal TotalEquityPct => _item.MeldetorProperty.TotalEquityPct;
		/// <summary>
		/// Summed here rather than read from the worksheet. For example, a recapitalization of
		/// 40000 plus an appreciation share of 60000 shows 100000.
		/// </summary>
		public decimal MaritalEquity => this.MaritalRecapitalization + this.MaritalAppreciationShare;
		public decimal MaritalEquityPct => _item.MeldetorProperty.MaritalEquityPct;
		public decimal SeparateEquity => _item.MeldetorProperty.SeparateEquity;
		public decimal SeparateEquityPct => _item.MeldetorProperty.SeparateEquityPct;


		/// <summary>
		/// This is invoked without a null check after either button, so it must be set before
		/// ButtonClick runs. The opener sets it to close its window.
		/// </summary>
		public Action CloseWindow { get; set; }

		public DelegateCommand ButtonClick
		{
			get
			{
				// Created on first use and then reused, so a command bound at load time and one
				// run from a Loaded handler are the same instance.
				return buttonClick ?? (buttonClick = new DelegateCommand(
					(object s) =>
					{
						// "Attach" ties the fair market value to the worksheet and "Detach" hands
						// it back to the user. Any other text leaves fmvMethod as it was, but the
						// window still closes.
						if (s.ToString().Equals("Attach"))
						{
							_item.fmvMethod = FMVMethod.FMVMeldetorWS;
						}

						if (s.ToString().Equals("Detach"))
						{
							_item.fmvMethod = FMVMethod.FMVUser;
						}
						CloseWindow.Invoke();
					}));
			}
		}

		public string PropertyName => _item.Name;

		private DelegateCommand buttonClick;
		}
	}

/*
 * Backs the Edit Case dialog by wrapping one case model, building nested view models for both
 * parties, the attorney and the case address, and exposing case fields for binding. Every change,
 * whether made here or relayed from a nested view model, goes through the overridden
 * OnPropertyChanged, which marks the dialog as changed and re-enables Cancel. Apply clears those
 * flags before notifying listeners. OK, Cancel and Apply only raise events, so closing the dialog
 * and saving the case are left to the subscribers.
 */
using System;
using System.ComponentModel.Composition;

using System.Waf.Applications;

using Domain=Propertizer.Domain;

namespace Propertizer.Applications.ViewModels
{
	/// <summary>
	/// This ViewModel presents the Edit Case dialog
	/// </summary>
	class CaseViewModel : ViewModelBase
	{
		public event EventHandler OKButtonClicked;
		public event EventHandler ApplyButtonClicked;
		public event EventHandler CancelButtonClicked;

		public CaseViewModel(
			Domain.PropertizerModel propertizerCase)
			: base()
		{
			_case = propertizerCase;

			_partyOne = new PartyViewModel(propertizerCase.PartyOne);
			_partyTwo = new PartyViewModel(propertizerCase.PartyTwo);
			_attorney = new AttorneyViewModel(propertizerCase.attorney);
			_caseAddress = new AddressViewModel(propertizerCase.caseInfo.caseContactInfo);

			// propagate changes made in the nested view models
			_partyOne.PropertyChanged += (sender, e) =>
			{
				// An empty name is relayed instead of the nested property's name, and since it
				// passes through the override, any nested edit also enables Apply.
				OnPropertyChanged(string.Empty);
			};
			// Subscribed through the property getter, which at this point returns the same object
			// as the field.
			PartyTwo.PropertyChanged += (sender, e) =>
			{
				OnPropertyChanged(string.Empty);
			};
			_attorney.PropertyChanged += (sender, e) =>
			{
				OnPropertyChanged(string.Empty);
			};
			_caseAddress.PropertyChanged += (sender, e) =>
			{
				OnPropertyChanged(string.Empty);
			};
		}

		public PartyViewModel PartyOne 
		{
			get { return _partyOne; }
			set {
				_partyOne = value;
				OnPropertyChanged(string.Empty);
			}
		}

		public PartyViewModel PartyTwo
		{
			get { return _partyTwo; }
			set {
				_partyTwo = value;
				OnPropertyChanged(string.Empty);

			}
		}

		public AttorneyViewModel Attorney
		{
			get { return _attorney; }
			set
			{
				_attorney = value;
				OnPropertyChanged(string.Empty);

			}
		}

		public AddressViewModel Address
		{
			get { return _caseAddress; }
			set
			{
				_caseAddress = value;
				OnPropertyChanged(string.Empty);

			}
		}

		public string CaseNumer
		{
			get { return _case.caseInfo.caseNumber; }
			set
			{
				_case.caseInfo.caseNumber = value;
				OnPropertyChanged(string.Empty);
			}
		}

		/// <summary>
		/// Stored on the case info as a number; CountyChoices supplies the list of names that is
		/// offered with it.
		/// </summary>
		public int SelectedCounty 
		{ 
			get { return _case.caseInfo.countyIndexNumber; }
			set
			{
				_case.caseInfo.countyIndexNumber = value;
				OnPropertyChanged(string.Empty);

			}
		}

		public string BranchName
		{
			get
			{
				return _case.caseInfo.branchName;
			}
			set
			{
				_case.caseInfo.branchName = value;
				OnPropertyChanged(string.Empty);
			}
		}

		public string[] CountyChoices
		{
			get { return Domain.PropertizerModel.CaCountyNames; }
		}

		/// <summary>
		/// Setting true makes PartyOne petitioner and PartyTwo respondent, and false swaps them, so
		/// the two parties always end up in opposite roles. The getter looks only at PartyOne.
		/// </summary>
		public bool PartyOneIsPetioner
		{
			get { return _case.PartyOne.Role == Domain.PartyRole.petitioner; }
			set 
			{ 
				_case.PartyOne.Role = value ? Domain.PartyRole.petitioner : Domain.PartyRole.respondent;
				_case.PartyTwo.Role = value ? Domain.PartyRole.respondent : Domain.PartyRole.petitioner;
				OnPropertyChanged(string.Empty);

			}
		}

		/// <summary>
		/// Changes only the role recorded on the case info, not the role of either party.
		/// </summary>
		public bool FormsAreForPetitioner
		{
			get { return _case.caseInfo.caseRole == Domain.PartyRole.petitioner; }
			set
			{
				if (value)
					_case.caseInfo.caseRole = Domain.PartyRole.petitioner;
				else
					_case.caseInfo.caseRole = Domain.PartyRole.respondent;

				OnPropertyChanged(string.Empty);

			}
		}

		public bool CommunityPropertyIsChecked
		{
			get { return _case.caseInfo.propertyType == Domain.PropertyDeclaration.CommunityProperty; }
			set
			{
				// False means a separate property declaration; this checkbox has no third state.
				_case.caseInfo.propertyType = value ? Domain.PropertyDeclaration.CommunityProperty : Domain.PropertyDeclaration.SeparateProperty;
				OnPropertyChanged(string.Empty);
			}
		}

		/// <summary>
		/// Builds a new command on every read; running it raises OKButtonClicked only if something
		/// has subscribed.
		/// </summary>
		public DelegateCommand OKCommand
		{
			get
			{
				return new DelegateCommand(() =>
					{
						if (OKButtonClicked != null)
							OKButtonClicked(this, new EventArgs());
					});
			}
		}

		public DelegateCommand CancelCommand
		{
			get
			{
				return new DelegateCommand(() =>
					{
						if (CancelButtonClicked != null)
							CancelButtonClicked(this, new EventArgs());
					}); 
			}
		}

		public DelegateCommand ApplyCommand
		{
			get
			{
				return new DelegateCommand(() =>
					{
						{
							// Clearing both flags makes Apply and Cancel read as disabled until
							// the next edit.
							changesMade = false;
							cancelEnabled = false;
							// Calls the base directly, because going through the override would
							// set both flags back to true.
							base.OnPropertyChanged(String.Empty);
							if (ApplyButtonClicked != null)
								ApplyButtonClicked(this, new EventArgs());
						}
					});
			}
		}

		/// <summary>
		/// True after any change routed through the override since construction or since the last
		/// Apply.
		/// </summary>
		public bool ApplyEnabled
		{
			get { return changesMade; }
		}


		public bool CancelEnabled
		{
		 	get { return cancelEnabled; }
		}

		private Domain.PropertizerModel _case;
		private bool changesMade = false;
		PartyViewModel _partyOne;
		PartyViewModel _partyTwo;
		AttorneyViewModel _attorney;
		AddressViewModel _caseAddress;
		/// <summary>
		/// Starts true, unlike changesMade, so Cancel is usable before any edit is made.
		/// </summary>
		private bool cancelEnabled = true;

		/// <summary>
		/// All the setters in this class funnel through here, so each edit enables Apply and
		/// Cancel, writes a line to the console, and then notifies.
		/// </summary>
		internal override void OnPropertyChanged(string propertyName)
		{
			changesMade = true;
			cancelEnabled = true;
			Console.WriteLine("Change Made in " + this.ToString());
			base.OnPropertyChanged(propertyName);
		}


	} // class CaseViewModel
} // namespace Propertizer.Applications.ViewModels

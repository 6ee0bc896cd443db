/*
 * Drives the license dialog: it shows the licensed attorney's name, agency and address from the
 * global application object, accepts a key code, and closes the window it was given with a result.
 * Entering a key copies the attorney's details into a LicenseData and asks the global object to
 * validate the key against them. On success it loads personalization and saves the license data;
 * on failure it shows the invalid-key message. Agree closes the dialog with success only while the
 * evaluation has not expired.
 */
using System;
using System.Waf.Applications;
using System.Windows;
using calnera.license;

using direct = Propertizer.Applications.Controllers.PropertizerApp;
using Domain = Propertizer.Domain;

namespace Propertizer.Applications.ViewModels
{
	public class LicenseViewModel : ViewModelBase
	{
		public LicenseViewModel()
		{
			// The nested view model is created with null and then given the global licensed
			// attorney, so Name, Agency and Unlock all read that attorney.
			licensedAttorney.TheAttorney = direct.Global.LicensedAttorney;
			licensedAttorney.PropertyChanged += (sender, e) =>
			{
				// propagate these changes to nested VMs
				OnPropertyChanged(e.PropertyName);
			};
		}

		/// <summary>
		/// Binds the window to this object; the command actions close this window, so the
		/// parameterless constructor alone leaves them with no window to act on.
		/// </summary>
		public LicenseViewModel(Window w)
			: this()
		{
			dialog = w;
			dialog.DataContext = this;
		}

		public string Name
		{
			get { return licensedAttorney.TheAttorney.FullName; }
			set
			{
				licensedAttorney.Firstname = value;
				OnPropertyChanged("Name");
			}
		}
		
		public string Agency
		{
			get { return licensedAttorney.TheAttorney.Agency; }
			set
			{
				licensedAttorney.TheAttorney.Agency = value;
				OnPropertyChanged("Agency");
			}
		}
		
		public AddressViewModel Address
		{
			get{ return licensedAttorney.Address; }
		}

		public bool InvalidKeyMessageVisible
		{
			get { return invalidKey; }
			private set
			{
				invalidKey = value;
				OnPropertyChanged("InvalidKeyMessageVisible");
			}
		}

		public string KeyCode
		{
			get
			{
				return keyCode;
			}
			set
			{
				keyCode = value;
				OnPropertyChanged("KeyCode");
			}
		}

		public DelegateCommand EnterKeyCode
		{
			get
			{
				if (enterKeyCode == null)
				{
					// Created once and cached. It is enabled only while KeyCode is non-empty, and
					// the window closes with a true result only when Unlock succeeds; otherwise
					// the dialog stays open with the invalid-key message shown.
					enterKeyCode = new DelegateCommand(() =>
					{
						if (Unlock())
						{
							dialog.DialogResult = true;
							dialog.Close();
						}
					}
					, ValidateInput);
				}
				return enterKeyCode;
			}
		}

		private bool HasNotExpired()
		{
			return !direct.Global.Expired;
		}

		public DelegateCommand AgreeCommand
		{
			get
			{
				if (agreeCommand == null)
				{
					agreeCommand = new DelegateCommand(
						() =>
						{
							dialog.DialogResult = true;
							dialog.Close();
						}, HasNotExpired);
				}
				return agreeCommand;
			}
		}

		public DelegateCommand CancelCommand
		{
			get
			{
				if (cancelCommand == null)
				{
					cancelCommand = new DelegateCommand(() =>
					{
						dialog.DialogResult = false;
						dialog.Close();
					});
				}
				return cancelCommand;
			}
		}

		public string DaysLeftToRegisterMessage
		{
			get
			{
				// Depends on the count of days left rather than on the Expired flag that
				// HasNotExpired reads; for example, a count of 0 shows the expired text.
				if (!EvalEnabled)
					return "Your evaluation has expired.";
				else
					return String.Format("You have {0} days(s) left to evaluate.", direct.Global.DaysTilEvalExpiration);

			}
		}

		// disables registration when evaluation has expired
		public bool EvalEnabled
		{
			get { return direct.Global.DaysTilEvalExpiration > 0; }
		}

		/// <summary>
		/// Has to run before TryUnlock, which sends the licData built here; calling TryUnlock first
		/// would send whatever licData already held, which is null on first use.
		/// </summary>
		public bool Unlock()
		{
			// Populate the structure	
			licData = new LicenseData();
			licData.Name = licensedAttorney.TheAttorney.FullName;
			licData.Agency = licensedAttorney.TheAttorney.Agency;
			licData.Street = licensedAttorney.Address.Street;
			licData.Street2 = licensedAttorney.Address.Street2;
			licData.City = licensedAttorney.Address.City;
			licData.State = licensedAttorney.Address.State;
			licData.Zip = licensedAttorney.Address.Zip;
			licData.Phone = licensedAttorney.Phone;
			licData.CaseNumber = licensedAttorney.TheAttorney.CaseNumber;

			// Setting the property raises its notification, and the same value gives the result
			// returned below.
			InvalidKeyMessageVisible = !TryUnlock();

			return !InvalidKeyMessageVisible;
		}

		public bool TryUnlock()
		{
			var isValid = direct.Global.ValidateAndSetLicense(
				KeyCode,
				licData);

			if (isValid)
			{
				direct.Global.GetPersonalization();
				direct.Global.SaveLicenseData();

				Console.WriteLine("Personal 1: " + direct.Global.LicenseManager.Personal1);
			}

			return isValid;
		}

		public bool ValidateInput()
		{
			return (!String.IsNullOrEmpty(KeyCode));
		}

		/// <summary>
		/// Re-checks EnterKeyCode's CanExecute on each key edit so the button enables as soon as
		/// text is typed; reading EnterKeyCode here also creates the command if it does not exist
		/// yet.
		/// </summary>
		internal override void OnPropertyChanged(string propertyName)
		{
			if (propertyName == "KeyCode")
				EnterKeyCode.RaiseCanExecuteChanged();

			base.OnPropertyChanged(propertyName);
		}

		Window dialog = null;
		
		bool invalidKey = false;
		string keyCode;
		DelegateCommand agreeCommand;
		DelegateCommand enterKeyCode = null;
		DelegateCommand cancelCommand;
		LicenseData licData;

		AttorneyViewModel licensedAttorney = new AttorneyViewModel(null);
	}

} // namespace Propertizer.Applications.ViewModels

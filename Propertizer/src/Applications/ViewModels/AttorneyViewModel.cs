using System.IO;
using System.Xml.Serialization;
using Propertizer.Properties;
using Domain = Propertizer.Domain;

namespace Propertizer.Applications.ViewModels
{
	/// <summary>
	/// Edits an attorney: the case's attorney in the case settings, or the licensed attorney in the licence
	/// dialogs. It may start without one (null) and be given it later through TheAttorney.
	/// </summary>
	public class AttorneyViewModel : ViewModelBase
	{
		/// <summary>
		/// Building the view model raises no change, so opening a dialog over an attorney does not count as an edit.
		/// </summary>
		public AttorneyViewModel(Domain.Attorney attorney)
		{
			Attach(attorney);
		}

		/// <summary>
		/// Setting it also builds a new Address view model over the attorney's address, whose changes are raised
		/// again here under their own names.
		/// </summary>
		public Domain.Attorney TheAttorney
		{
			get { return _attorney; }
			set
			{
				Attach(value);
				OnPropertyChanged(string.Empty);
			}
		}

		private void Attach(Domain.Attorney attorney)
		{
			_attorney = attorney;
			_address = null;
			if (_attorney != null)
			{
				if (_attorney.AttorneyAddress == null)
					_attorney.AttorneyAddress = new Domain.StreetAddress();
				_address = new AddressViewModel(_attorney.AttorneyAddress);
				_address.PropertyChanged += (sender, e) => OnPropertyChanged(e.PropertyName);
			}
		}

		public AddressViewModel Address
		{
			get { return _address; }
		}

		public string Firstname
		{
			get { return _attorney.Firstname; }
			set
			{
				_attorney.Firstname = value;
				OnPropertyChanged("Firstname");
			}
		}

		public string Surname
		{
			get { return _attorney.Surname; }
			set
			{
				_attorney.Surname = value;
				OnPropertyChanged("Surname");
			}
		}

		public string StateBarNumber
		{
			get { return _attorney.StateBarNumber; }
			set
			{
				_attorney.StateBarNumber = value;
				OnPropertyChanged("StateBarNumber");
			}
		}

		public string FirmName
		{
			get { return _attorney.FirmName; }
			set
			{
				_attorney.FirmName = value;
				OnPropertyChanged("FirmName");
			}
		}

		public string EmailAddress
		{
			get { return _attorney.EmailAddress; }
			set
			{
				_attorney.EmailAddress = value;
				OnPropertyChanged("EmailAddress");
			}
		}

		/// <summary>The phone and fax numbers are kept with the attorney's address.</summary>
		public string Phone
		{
			get { return _attorney.AttorneyAddress.phone; }
			set
			{
				_attorney.AttorneyAddress.phone = value;
				OnPropertyChanged("Phone");
			}
		}

		public string Fax
		{
			get { return _attorney.AttorneyAddress.fax; }
			set
			{
				_attorney.AttorneyAddress.fax = value;
				OnPropertyChanged("Fax");
			}
		}

		/// <summary>
		/// The "save as default" box of the case settings. Not part of the case, so a change does not mark it
		/// as edited.
		/// </summary>
		public bool SaveAsDefaultIsChecked { get; set; }

		/// <summary>
		/// Keeps the attorney, written as XML, in the user setting DefaultAttorney.
		/// </summary>
		public void SaveAttorneyAsDefault()
		{
			var writer = new StringWriter();
			new XmlSerializer(typeof(Domain.Attorney)).Serialize(writer, _attorney);
			Settings.Default.DefaultAttorney = writer.ToString();
			Settings.Default.Save();
		}

		private Domain.Attorney _attorney;
		private AddressViewModel _address;
	}
}

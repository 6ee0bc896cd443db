/*
 * Exposes the fields of a domain street address for data binding; each setter writes straight into
 * the wrapped address and then raises a change notification naming only that property. The list of
 * state abbreviations comes from a static array on the domain model.
 */
using Domain = Propertizer.Domain;

namespace Propertizer.Applications.ViewModels
{
	public class AddressViewModel : ViewModelBase
	{
		public AddressViewModel(Domain.StreetAddress address)
		{
			this.address = address;
		}

		public string Street
		{
			get { return address.street1; }
			set {
				address.street1 = value;
				OnPropertyChanged("Street");
			}
		}

		public string Street2
		{
			get { return address.street2; }
			set {
				address.street2 = value;
				OnPropertyChanged("Street2");
			}
		}

		public string City
		{
			get { return address.city; }
			set {
				address.city = value;
				OnPropertyChanged("City");
			}
		}

		public string State
		{
			get { return address.state; }
			set {
				address.state = value;
				OnPropertyChanged("State");
			}
		}

		public string Zip
		{
			get { return address.zip; }
			set {
				address.zip = value;
				OnPropertyChanged("Zip");
			}
		}

		public string[] USStateAbbrevs
		{
			get
			{
				return Domain.PropertizerModel.USStateAbbrevs;
			}
		}

		/// <summary>
		/// The constructor overwrites this default, so every edit goes to the address the caller
		/// passed in.
		/// </summary>
		private Domain.StreetAddress address = new Domain.StreetAddress();

	} // class AddressViewModel
} // namespace Propertizer.Applications.ViewModels

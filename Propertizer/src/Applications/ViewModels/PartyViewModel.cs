/*
 * Presents a party's names and tax rates for editing. Rates are stored as fractions on the domain
 * party and shown as percentages with two decimals, and each setter writes straight to the party
 * and then raises a notification with an empty name.
 */
using Domain = Propertizer.Domain;

namespace Propertizer.Applications.ViewModels
{
	class PartyViewModel : ViewModelBase
	{
		/// <summary>
		/// Fixed two-decimal format applied to every percentage this class displays.
		/// </summary>
		public const string TAX_PERCENT_NUMBER_FORMAT = "0.00";

		public PartyViewModel(Domain.Party party)
		{
			_party = party;
		}

		public string FirstName
		{
			get { return _party.firstName; }
			set
			{
				_party.firstName = value;
				OnPropertyChanged(string.Empty);
			}
		}

		public string LastName
		{
			get { return _party.lastName; }
			set
			{
				_party.lastName = value;
				OnPropertyChanged(string.Empty);
			}
		}

		public string FullName
		{
			get
			{
				return _party.FullName;
			}
		}

		/// <summary>
		/// The getter scales by 100, so a stored 0.2534 displays as "25.34", and the setter divides
		/// back, so typing "12.5" stores 0.125. Text that fails to parse leaves the rate unchanged,
		/// but a notification is still raised.
		/// </summary>
		public string FederalIncomeTaxRate
		{
			get
			{
				return (_party.federalIncomeTaxRate * 100m).ToString(TAX_PERCENT_NUMBER_FORMAT);
			}
			set
			{
				decimal newDecimalValue = 0.0M;
				if (decimal.TryParse(value, out newDecimalValue))
				    _party.federalIncomeTaxRate = newDecimalValue / 100m;
				OnPropertyChanged(string.Empty);
			}
		}
		/// <summary>
		/// Same percent conversion and parse handling as FederalIncomeTaxRate, applied to the state
		/// rate.
		/// </summary>
		public string StateIncomeTaxRate
		{
			get
			{
				return (_party.stateIncomeTaxRate * 100m).ToString(TAX_PERCENT_NUMBER_FORMAT);
			}
			set
			{
				decimal newDecimalValue = 0.0M;
				if (decimal.TryParse(value, out newDecimalValue))
				    _party.stateIncomeTaxRate = newDecimalValue / 100m;

				OnPropertyChanged(string.Empty);
			}
		}

		/// <summary>
		/// Same conversion again; for example, a stored 0.15 displays as "15.00".
		/// </summary>
		public string LongTermCapitalGainsRate
		{
			get
			{
				return (_party.longTermCapitalGainsRate * 100m).ToString(TAX_PERCENT_NUMBER_FORMAT);
			}
			set
			{
				decimal newDecimalValue = 0.0M;
				if (decimal.TryParse(value, out newDecimalValue))
				    _party.longTermCapitalGainsRate = newDecimalValue / 100m;
				OnPropertyChanged(string.Empty);
			}
		}

		public string ShortTermCapitalGainsRate
		{
			get
			{
				return (_party.shortTermCapitalGainsRate * 100m).ToString(TAX_PERCENT_NUMBER_FORMAT);
			}
			set
			{
				decimal newDecimalValue = 0.0M;
				if (decimal.TryParse(value, out newDecimalValue))
				    _party.shortTermCapitalGainsRate = newDecimalValue / 100m;
				OnPropertyChanged(string.Empty);
			}
		}

		private Domain.Party _party;
	}
}

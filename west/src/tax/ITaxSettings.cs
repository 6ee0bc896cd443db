/*
 * Settings shared by federal and state tax settings: custody shares, exemption recipients and
 * married filing.
 */
using west.tax.us;

namespace west.tax
{
	public interface ITaxSettings
	{
		decimal GetCustodialTime();
		decimal GetCustodialTime(ITaxDependent k);
		bool IsCustodianOf(ITaxDependent k);
		bool ReceivesExemption(ITaxDependent k);
		bool IsFilingAsMarried { get; }

		bool UseDomesticPartnerRules { get; set; }
	}
}

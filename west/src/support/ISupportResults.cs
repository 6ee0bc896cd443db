/*
 * Results for a settable Year that give a partner's payment cost, Nsi, and percentage of combined
 * spendable from partner settings.
 */
namespace west.support
{
    public interface ISupportResults
    {
        int Year { get; set; }

        decimal GetPaymentCost(Partner p);
        decimal GetNsi(Partner p, IPartnerSettings pSettings);
        decimal GetPercentOfCombinedSpendable(Partner p, IPartnerSettings pSettings, IPartnerSettings p2Settings);
    }
}

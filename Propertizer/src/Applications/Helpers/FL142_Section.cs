/*
 * Numbers the FL142 sections 1 to 22, with assets first and the debts at 17 to 22, starting at
 * STUDENT_LOAN.
 */
namespace Propertizer.Applications.Helpers
{
    public enum FL142_Section
    {
        /// <summary>
        /// Most numbers differ from CategoryEnum for the same item, for example CASH is 8 here and
        /// 16 there, so map between them by name rather than by cast.
        /// </summary>
        REAL_ESTATE = 1,
        HOUSEHOLD = 2,
        JEWELRY = 3,
        VEHICLES = 4,
        SAVINGS = 5,
        CHEKING = 6,
        CREDIT_UNION = 7,
        CASH = 8,
        TAX_REFUND = 9,
        LIFE_INSURANCE = 10,
        STOCKS = 11,
        RETIREMENT = 12,
        PROFIT_SHARING = 13,
        RECEIVABLE = 14,
        PARTNERSHIPS = 15,
        OTHER_ASSETS = 16,
        STUDENT_LOAN = 17,
        TAX_LIABILITY = 18,
        SUPPORT_ARREARAGES = 19,
        LOANS_UNSECURED = 20,
        CREDIT_CARDS = 21,
        OTHER_DEBTS = 22
    }
}

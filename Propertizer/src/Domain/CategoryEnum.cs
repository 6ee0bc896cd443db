/*
 * Asset and debt categories numbered 1 to 24. Each member has a display label in its Description
 * attribute, which can be read through reflection. Each also has an XmlEnum string, which XML
 * serialization writes and reads in place of the member name.
 */
using System.ComponentModel;
using System.Xml.Serialization;
namespace Propertizer.Domain
{
    public enum CategoryEnum
    {
        /// <summary>
        /// Up to CASH, the XmlEnum string matches the integer value, so a saved "16" and
        /// (CategoryEnum)16 both mean CASH.
        /// </summary>
        [Description("No Category"), XmlEnum("1")]
        NO_CATEGORY = 1,
        [Description("Real Estate"), XmlEnum("2")]
        REALESTATE = 2,
        [Description("Household furniture, Furnishings, Appliances"), XmlEnum("3")]
        HOUSEHOLD = 3,
        [Description("Jewelry, Antiques, Art, Coin collections, etc"), XmlEnum("4")]
        JEWELRY = 4,
        [Description("Vehicles, Boats, Trailers"), XmlEnum("5")]
        VEHICLES = 5,
        [Description("Savings Account"), XmlEnum("6")]
        SAVINGS = 6,
        [Description("Life insurance (cash value)"), XmlEnum("7")]
        LIFE_INSURANCE = 7,
        [Description("Equipment, Machinery, Livestock"), XmlEnum("8")]
        EQUIPMENT = 8,
        [Description("Stocks, Bonds, Secured Notes, Mutual funds"), XmlEnum("9")]
        STOCKS = 9,
        [Description("Retirement, Pension"), XmlEnum("10")]
        RETIREMENT = 10,
        [Description("Accounts receivable, Unsecured notes"), XmlEnum("11")]
        RECEIVABLE = 11,
        [Description("Partnerships, Other business interests"), XmlEnum("12")]
        PARTNERSHIPS = 12,
        [Description("Other assets"), XmlEnum("13")]
        OTHER_ASSETS = 13,
        [Description("Profit-sharing, annuity, IRA, Deferred compensation"), XmlEnum("14")]
        PROFIT_SHARING = 14,
        [Description("Credit union, Other deposit account"), XmlEnum("15")]
        CREDIT_UNION = 15,
        [Description("Cash"), XmlEnum("16")]
        CASH = 16,
        /// <summary>
        /// From here on, the XmlEnum string is one above the integer value, and no member uses
        /// "17". STUDENT_LOAN is 17 in code but "18" in XML, and OTHER_DEBTS is 24 against "25".
        /// Any code that casts numbers or reads the XML text by hand must use the matching scale.
        /// </summary>
        [Description("Student loan"), XmlEnum("18")]
        STUDENT_LOAN = 17,
        [Description("Tax liability"), XmlEnum("19")]
        TAX_LIABILITY = 18,
        [Description("Support arrearages"), XmlEnum("20")]
        SUPPORT_ARREARAGES = 19,
        [Description("Tax Refund"), XmlEnum("21")]
        TAX_REFUND = 20,
        [Description("Checking Account"), XmlEnum("22")]
        CHECKING = 21,
        [Description("Loans-unsecured"), XmlEnum("23")]
        LOANS_UNSECURED = 22,
        [Description("Credit cards"), XmlEnum("24")]
        CREDIT_CARDS = 23,
        [Description("Other debts"), XmlEnum("25")]
        OTHER_DEBTS = 24
    }
}

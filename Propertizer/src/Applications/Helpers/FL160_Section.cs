/*
 * Numbers the FL160 sections, with twelve asset sections at 1 to 12, then FRONT at 13 and BACK at
 * 14.
 */
namespace Propertizer.Applications.Helpers
{
    public enum FL160_Section
    {
        /// <summary>
        /// These numbers differ from FL142_Section for the same item, for example LIFE_INSURANCE is
        /// 6 here and 10 there.
        /// </summary>
        REAL_ESTATE = 1,
        HOUSEHOLD = 2,
        JEWELRY = 3,
        VEHICLES = 4,
        BANKING = 5,
        LIFE_INSURANCE = 6,
        EQUIPMENT = 7,
        STOCKS = 8,
        RETIREMENT = 9,
        RECEIVABLE = 10,
        PARTNERSHIPS = 11,
        OTHER_ASSETS = 12,
        FRONT = 13,
        BACK = 14
    }
}

/*
 * Two-letter codes for the fifty states in the same order as States, so matching members share
 * integer values.
 */
namespace west.geopoli.us
{
    public enum StatesAbbrev
    {
        AL, AK, AZ, AR, CA, CO, CT, DE, FL, GA, HI, ID, IL, IN, IA,
        KS, KY, LA, ME, MD, MA, MI, MN, MS, MO, MT, NE, NV, NH, NJ,
        NM, NY, NC, ND, OH, OK, OR, PA, RI, SC, SD, TN, TX, UT, VT,
        VA, WA, WV, WI, WY
    }
}

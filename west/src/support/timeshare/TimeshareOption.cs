/*
 * HolidayFlag is a [Flags] set of four holiday groups, where All is (1 << 4) - 1 = 15, every
 * defined bit. SantaClaraTimeshareOption lists lettered options, with None as its default.
 */
using System;
using west.util;

namespace west.support.timeshare
{
    [Flags]
    public enum HolidayFlag
    {
        None = 0
        , Federal = 1 << 0
        , Miscellaneous = 1 << 1
        , Christian = 1 << 2
        , Jewish = 1 << 3

        , All = (1 << 4) - 1
    }

    public enum SantaClaraTimeshareOption
    {
        None
        , A , B , C , D , E , F , G , G2 , H, I , J , K , L , M , N , O , P , Q , R
        , S , T , U , V , W
    }
}

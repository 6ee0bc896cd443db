/*
 * Minimum-wage source choices; None is zero and the default, and Custom is tagged DmIgnore.
 */
namespace west
{
    public enum MinimumWageOption
    {
        None
        , State
        , Federal
        , Prevailing
        , [DmIgnore] Custom
    };
}

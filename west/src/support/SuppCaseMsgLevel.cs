/*
 * Levels valued Debug 0 to Error 3, so numeric comparison filters by level.
 */
namespace west.support
{
    public enum SuppCaseMsgLevel { Debug, Info, Warn, Error }
}

/*
 * Time units from Hour to Year in increasing length; Hour is zero.
 */
namespace west.support.state
{
    public enum TimeUnit
    {
        Hour, Day, Week, Month, Year
    }
}

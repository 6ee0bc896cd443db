/*
 * Yes, No or Auto choice; Yes is zero, so default(ThreeWayOption) is Yes.
 */
namespace west
{
    public enum ThreeWayOption
    {
        Yes
        , No
        , Auto
    }
}

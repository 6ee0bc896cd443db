/*
 * Roles a professional can hold; Attorney is zero, so it is the default value.
 */
namespace west
{
    public enum AttorneyRole
    {
        Attorney, Mediator, Accountant
    }
}

/*
 * Representation kinds for a party; Attorney is zero, so it is the default.
 */
namespace west.support
{
    public enum LegalRepresentationType { Attorney, Self, Mediator, PreparedBy, None }
}

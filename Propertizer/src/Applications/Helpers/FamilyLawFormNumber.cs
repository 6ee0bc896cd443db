/*
 * Form variant identifiers; with no explicit values, the members number 0 to 5 in declaration
 * order.
 */
namespace Propertizer.Applications.Helpers
{
    public enum FamilyLawFormNumber
    {
        fl142_unlocked,
        fl160_unlocked,
        fl161_unlocked,
        fl142_continuation,
        fl142_with_continuation,
        fl160_fl161_unlocked
    }
}

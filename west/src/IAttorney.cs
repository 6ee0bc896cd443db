/*
 * Read-only Agency and BarNumber strings that identify an attorney.
 */
namespace west
{
    public interface IAttorney
    {
        string Agency { get; }
        string BarNumber { get; }
    }
}

/*
 * Returns a minimum-wage amount for an option, optionally for a given partner or a given number of
 * hours per year.
 */
namespace west.support
{
    public interface IMinimumWageCalculator
    {
        decimal Calculate(MinimumWageOption opt);
        decimal Calculate(Partner p, MinimumWageOption opt);
        decimal Calculate(MinimumWageOption opt, double hrsPerYear);
    }
}

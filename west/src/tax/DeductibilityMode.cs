/*
 * Deductible, the zero default, or Nondeductible.
 */
namespace west.tax
{
   public enum DeductibilityMode
    {
        Deductible,
        Nondeductible
    }
}

/*
 * Itemized, Standard or Automatic deduction choice; Itemized is zero and the default.
 */
namespace west.tax
{
   public enum DeductionMethod
    {
        Itemized
        , Standard
        , Automatic
    }
}

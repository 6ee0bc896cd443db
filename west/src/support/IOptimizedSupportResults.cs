/*
 * Support results that also expose OptimizedCase, a SupportCase.
 */
namespace west.support
{
    public interface IOptimizedSupportResults: ISupportResults
    {
        SupportCase OptimizedCase{ get; }
    }
}

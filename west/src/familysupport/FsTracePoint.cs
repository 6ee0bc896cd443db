/*
 * Trace points passed, together with a FamilySupportResults, to FsTracer.Trace; the paired Start
 * and End members bound named phases, and Start and End bound the whole run.
 */
namespace west.familysupport
{
    public enum FsTracePoint
    {
        Start, OptimizationStart, OptimizationEnd,
        CalculationStart, CalculationEnd,
        OptimizationDepReleaseTestStart, OptimizationDepReleaseTestEnd,
        CreateFsTaxTableStart, CreateFsTaxTableEnd,
        End
    }

    public interface FsTracer
    {
        void Trace(FsTracePoint tp, FamilySupportResults results);
    }
}

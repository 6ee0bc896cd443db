/*
 * Extends the results report with base and best support cases, a percentage figure and the optimal
 * exemption releases.
 */
using west.support;

namespace west.util {
  public interface IOptResultsReportComposite : IResultsReportComposite {
    SupportCase BaseCase { get; }

    SupportCase BestCase { get; }

    decimal PercentCombinedSavedNsiOverGuideline { get; }

    ExemptionReleases OptimalExemptionReleases { get; }
  }
}

/*
 * Report view over support results, giving combined NSI, composites for each partner and child,
 * and the support case itself.
 */
using west.support;

namespace west.util {
  public interface IResultsReportComposite : ISupportResults {
    decimal CombinedNSI { get; }

    BasePartnerReportComposite P1Composite { get; }

    BasePartnerReportComposite P2Composite { get; }

    BasePartnerReportComposite[] PartnerCompositeList { get; }

    ChildReportComposite[] ChildrenCompositeList { get; }

    SupportCase Case { get; }
  }
}

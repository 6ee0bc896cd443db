/*
 * Produces a bonus report whose partner, period, variable and settings all come from the case's
 * variation report settings. The constructor passes the partner and period to the base report. The
 * overrides give the base the variable's display text, the settings object and a title built from
 * the same values.
 */
using System;
using west.util;
namespace west.reports
{
    /// <summary>
    /// A bonus report whose partner, period and variable come from the variation settings.
    /// </summary>
    class VariationReport : BonusReport
    {
        public VariationReport(west.util.CaseReportComposite data, string dmver, string caseFilepath):base(data, dmver, caseFilepath, data.VariationReportSettings.PartnerToReport, data.VariationReportSettings.ReportPeriod)
        {
        }

        protected override string VariableText
        {
            get
            {
                return west.EnumHelper.GetStringValue(mCaseData.VariationReportSettings.ReportVariable);
            }
        }

        protected override BonusReportSettings ReportSettings
        {
            get
            {
                return mCaseData.VariationReportSettings;
            }
        }
        public override string ReportName { get { return this.Title; } }

        /// <summary>
        /// Example: a partner whose role is Father, with a Monthly period, gives "Father's Monthly
        /// " followed by the title-cased variable text and " Variation Report".
        /// </summary>
        protected override string Title
        {
            get
            {
                // Title-casing follows the current thread's culture, so output can differ between
                // locales.
                System.Globalization.CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;
                System.Globalization.TextInfo ti = ci.TextInfo;
                return String.Format("{0}'s {1} {2} Variation Report",
                mCaseData.SupportCase.NameOrRole(mCaseData.VariationReportSettings.PartnerToReport),
                mCaseData.VariationReportSettings.ReportPeriod.ToString(),
                ti.ToTitleCase(west.EnumHelper.GetStringValue(mCaseData.VariationReportSettings.ReportVariable)));
            }
        }
    }
}

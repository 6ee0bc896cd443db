/*
 * Produces the proposed form of the variation report. The constructor turns on the Proposed flag
 * in the calculator's report settings, and the overrides change the title, the support labels and
 * the year line. The support labels and short codes depend on the family support tactic, with T9
 * keeping the child and spousal names. The year line adds the tactic, plus the subtactic for
 * tactics other than T9.
 */
using System.Windows.Forms;
using west.util;
using west.reports;
using MyControlLibrary;

namespace west.reports
{
	/// <summary>
	/// Variation report marked as proposed.
	/// </summary>
	internal class VariationProposedReport : VariationReport
	{
		public VariationProposedReport(CaseReportComposite data, string dmver, string caseFilepath)
			: base(data, dmver, caseFilepath)
		{
			Calculator.ReportSettings.Proposed = true;
		}

		/// <summary>
		/// Produces text such as "{name}'s {period} {Variable} Proposed Variation Report". The
		/// partner shown is the name or role chosen in the variation settings, and the variable's
		/// string value is title-cased using the current thread's culture.
		/// </summary>
		protected override string Title
		{
			get
			{
				System.Globalization.CultureInfo cultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
				System.Globalization.TextInfo textInfo = cultureInfo.TextInfo;
				return string.Format("{0}'s {1} {2} Proposed Variation Report",
					mCaseData.SupportCase.NameOrRole(mCaseData.VariationReportSettings.PartnerToReport),
					mCaseData.VariationReportSettings.ReportPeriod.ToString(),
					textInfo.ToTitleCase(EnumHelper.GetStringValue(mCaseData.VariationReportSettings.ReportVariable)));
			}
		}

		protected override string getCsText()
		{
			// These four overrides share one test: only T9 keeps the child and
			// spousal wording, and every other tactic uses the deductible wording. Keep them in
			// step.
			return (mCaseData.SupportCase.FamilySupportSettings.Tactic != familysupport.FamilySupportCalculator.Tactic.T9)
					? "ND"
					: "CS";
		}

		protected override string getSsText()
		{
			return (mCaseData.SupportCase.FamilySupportSettings.Tactic != familysupport.FamilySupportCalculator.Tactic.T9)
					? "DD"
					: "SS";
		}

		protected override string ChildSupport()
		{
			return (mCaseData.SupportCase.FamilySupportSettings.Tactic != familysupport.FamilySupportCalculator.Tactic.T9)
					? "Nondeductible Support"
					: "Child Support";

		}

		protected override string SpousalSupport()
		{
			return (mCaseData.SupportCase.FamilySupportSettings.Tactic != familysupport.FamilySupportCalculator.Tactic.T9)
					? "Deductible Support"
					: "Spousal Support";
		}

		/// <summary>
		/// The year and the report period are separated by a space, and TacticString follows
		/// directly after them.
		/// </summary>
		protected override string YearString()
		{
			return string.Format("{0} {1}{2}",
				mCaseData.Year, mReportPeriod.ToString(), TacticString());
		}

		protected virtual string TacticString()
		{
			string mainTacticStr = StringEnumerator<familysupport.FamilySupportCalculator.Tactic>.ToString(mCaseData.FamilySupportSettings.Tactic);
			// The subtactic is added only for tactics other than T9, with no
			// separator before it.
			string subTacticStr = (mCaseData.FamilySupportSettings.Tactic != familysupport.FamilySupportCalculator.Tactic.T9) ? mCaseData.FamilySupportSettings.Subtactic.ToString() : "";
			return string.Format("Tactic {0}{1}", mainTacticStr, subTacticStr);
		}
	}
}

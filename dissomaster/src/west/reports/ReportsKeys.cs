/*
 * Defines a fixed set of string keys as static read-only fields. The class holds no state, so
 * callers use the fields directly and never need an instance.
 */
using System;

namespace west.reports
{
    public class ReportsKeys
    {
        public ReportsKeys()
        {
        }

        /// <summary>
        /// These are static readonly rather than const, so other assemblies read the current text
        /// at run time instead of a copy compiled into them.
        /// </summary>
        public static readonly string Findings = "findings";
        public static readonly String SupportOrder = "supportorder";
        public static readonly String SupportOrderProposed = "supportorderproposed";
        public static readonly String InputData = "inputdata";
        /// <summary>
        /// The two tax form keys differ only by their prefix, gdl- or prop-.
        /// </summary>
        public static readonly String TaxForms = "gdl-TaxForms";
		    public static readonly String TaxFormsProposed = "prop-TaxForms";
        /// <summary>
        /// The key text and the field name differ here, so any lookup or saved data must match the
        /// text as written.
        /// </summary>
        public static readonly String P1MonthlyOvertime = "p1MonthlyBonus";
        public static readonly String P2MonthlyOvertime = "p2MonthlyBonus";
        public static readonly String P1YearlyBonus = "p1YearlyBonus";
        public static readonly String P2YearlyBonus = "p2YearlyBonus";
        public static readonly String MonthlyTwoWayBonus = "monthlyTwoWayBonus";
        public static readonly String YearlyTwoWayBonus = "yearlyTwoWayBonus";
        public static readonly String DissoMasterScreen = "dissoMasterScreen";
		
		public static readonly String FormalReport = "formal";
		public static readonly String CaseNotes = "casenotes";
        public static readonly String ProgramSettings = "progsettings";
        public static readonly String VariationProposedReport = "variationProposed";
        public static readonly String VariationReport = "variationReport";
        public static readonly String ClientFinancialSummary = "clientFinancialSummary";
        public static readonly String MultiSummary = "multisummary";
        public static readonly String IncomeExpensesWorksheet = "IEworksheet";
        public static readonly String FL150 = "fl150";

    }
}

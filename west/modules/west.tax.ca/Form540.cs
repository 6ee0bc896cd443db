/*
 * Builds the 2008 California resident return as one fixed array of lines plus a label index over
 * the same line objects, so a value set through the indexer or Line shows up in Lines too. The
 * constructor fills the array first and indexes it after. Count lines such as 7n sit just before
 * the credit line with the same number, and the two SDI lines come last, after the total tax.
 */
using System;
using System.Collections.Generic;

namespace west.tax.ca
{
    /// <summary>
    /// Form 540 for 2008: its lines in printed order, each reachable by its printed label. Money
    /// lines hold decimals, count lines ints.
    /// </summary>
    [Serializable]
    public class Form540 : CTaxForm
    {
        /// <summary>
        /// Hides the inherited FormName. Name returns it, and CaTaxPackage2008 both stores this
        /// form under it and looks the form up by it.
        /// </summary>
        public static new readonly string FormName = "California Resident Income Tax Return";

        private readonly FormLine[] mLines;
        private readonly Dictionary<string, FormLine> mByLabel = new Dictionary<string, FormLine>();

        public Form540()
            : base("Form540", 2008)
        {
            mLines = new FormLine[] {
                count("7n", "Personal exemptions"),
                money("7", "Personal exemption credit"),
                count("8n", "Blind exemptions"),
                money("8", "Blind exemption credit"),
                count("9n", "Senior exemptions"),
                money("9", "Senior exemption credit"),
                count("10n", "Dependents"),
                money("10", "Dependent exemption credit"),
                money("11", "Exemption amount"),
                money("13", "Federal adjusted gross income"),
                money("14", "California adjustments - subtractions"),
                money("15", "Subtract line 14 from line 13"),
                money("16", "California adjustments - additions"),
                money("17", "California adjusted gross income"),
                money("18i", "California itemized deductions"),
                money("18s", "California standard deduction"),
                money("18", "Itemized deductions or standard deduction"),
                money("19", "Taxable income"),
                money("31", "Tax"),
                money("32", "Exemption credits"),
                money("35", "Subtract line 32 from line 31"),
                money("62", "Mental Health Services Tax"),
                money("64", "Total tax"),
                money("SDI", "State Disability Insurance"),
                money("SDIs", "State Disability Insurance, spouse"),
            };
            // Runs only after the array is complete. A repeated label would leave just the last
            // line in the index, but every label here is distinct.
            foreach (FormLine l in mLines)
                mByLabel[l.Label] = l;
        }

        public override string Id { get { return "Form540"; } }
        public override string Name { get { return FormName; } }
        public override string Type { get { return "form"; } }
        public override FormLine[] Lines { get { return mLines; } }

        /// <summary>
        /// Throws KeyNotFoundException for a label not on the form. Count lines, which hold ints,
        /// are reached this way rather than through the decimal indexer.
        /// </summary>
        public FormLine Line(string label)
        {
            return mByLabel[label];
        }

        public decimal this[string label]
        {
            get { return (decimal)mByLabel[label].Value; }
            set { mByLabel[label].Value = value; }
        }

        private static FormLine money(string label, string descr)
        {
            return new FormLine(label, descr, 0M);
        }

        private static FormLine count(string label, string descr)
        {
            return new FormLine(label, descr, 0);
        }
    }
}

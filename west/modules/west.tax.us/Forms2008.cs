/*
 * Defines the 2008 federal forms, schedules and worksheets as subclasses of one base that keeps a
 * form's lines in an array and indexes them by label. Each subclass hands its id and its lines,
 * built with the money, count and check helpers, to the base constructor. That constructor stores
 * the array as given and maps each label to its line, and the subclass adds only a display name
 * and a type string. A line read or written through Line or the indexer is therefore the very
 * object seen in Lines. ScheduleSE alone holds state of its own, a flag choosing the taxpayer's or
 * the spouse's id and name.
 */
using System;
using System.Collections.Generic;

namespace west.tax.us
{
    /// <summary>
    /// A 2008 federal form: its lines in printed order, each reachable by its printed label.
    /// Money lines hold decimals, count lines ints, check boxes bools.
    /// </summary>
    [Serializable]
    public abstract class Form2008 : CTaxForm
    {
        /// <summary>
        /// Kept for Id.
        /// </summary>
        private readonly string mId;
        private readonly FormLine[] mLines;
        /// <summary>
        /// Maps each label to a FormLine object that is also held in mLines. It is filled once in
        /// the constructor and not written after.
        /// </summary>
        private readonly Dictionary<string, FormLine> mByLabel = new Dictionary<string, FormLine>();

        /// <summary>
        /// The params array arrives in printed order and is kept without copying, so Lines hands
        /// back that same array. The id feeds both the base constructor and Id.
        /// </summary>
        protected Form2008(string id, params FormLine[] lines)
            : base(id, 2008)
        {
            mId = id;
            mLines = lines;
            // A repeated label would leave only its last line in the index; the labels of each
            // form below are distinct.
            foreach (FormLine l in lines)
                mByLabel[l.Label] = l;
        }

        public override string Id { get { return mId; } }

        public override FormLine[] Lines { get { return mLines; } }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown label. Count and check lines, which hold ints
        /// and bools, are reached this way, not through the decimal indexer.
        /// </summary>
        public FormLine Line(string label)
        {
            return mByLabel[label];
        }

        /// <summary>
        /// Reads and writes money lines by label, and the getter casts the stored value to decimal.
        /// Writing goes to the shared FormLine, so Lines sees the new value.
        /// </summary>
        public decimal this[string label]
        {
            get { return (decimal)mByLabel[label].Value; }
            set { mByLabel[label].Value = value; }
        }

        /// <summary>
        /// The starting value sets the line's kind: 0M for money, 0 for a count, false for a check
        /// box.
        /// </summary>
        protected static FormLine money(string label, string descr)
        {
            return new FormLine(label, descr, 0M);
        }

        protected static FormLine count(string label, string descr)
        {
            return new FormLine(label, descr, 0);
        }

        protected static FormLine check(string label, string descr)
        {
            return new FormLine(label, descr, false);
        }
    }

    [Serializable]
    public class Form1040 : Form2008
    {
        /// <summary>
        /// Hides the inherited FormName, and Name returns it. The other forms below follow the same
        /// pattern.
        /// </summary>
        public static new readonly string FormName = "U.S. Individual Income Tax Return";

        /// <summary>
        /// Lines are listed in printed order. Sub-lines keep their printed letters, so 8a and 8b
        /// appear without a plain 8. Of these, 6d and 39a are counts and every other line is money.
        /// </summary>
        public Form1040()
            : base("Form1040",
                   count("6d", "Total number of exemptions claimed"),
                   money("7", "Wages, salaries, tips, etc."),
                   money("8a", "Taxable interest"),
                   money("8b", "Tax-exempt interest"),
                   money("9a", "Ordinary dividends"),
                   money("9b", "Qualified dividends"),
                   money("10", "Taxable refunds, credits, or offsets of state and local income taxes"),
                   money("11", "Alimony received"),
                   money("12", "Business income or (loss)"),
                   money("13", "Capital gain or (loss)"),
                   money("14", "Other gains or (losses)"),
                   money("15b", "IRA distributions, taxable amount"),
                   money("16b", "Pensions and annuities, taxable amount"),
                   money("17", "Rental real estate, royalties, partnerships, S corporations, trusts, etc."),
                   money("18", "Farm income or (loss)"),
                   money("19", "Unemployment compensation"),
                   money("20a", "Social security benefits"),
                   money("20b", "Social security benefits, taxable amount"),
                   money("21", "Other income"),
                   money("22", "Total income"),
                   money("23", "Educator expenses"),
                   money("24", "Certain business expenses of reservists, performing artists, and fee-basis government officials"),
                   money("25", "Health savings account deduction"),
                   money("26", "Moving expenses"),
                   money("27", "One-half of self-employment tax"),
                   money("28", "Self-employed SEP, SIMPLE, and qualified plans"),
                   money("29", "Self-employed health insurance deduction"),
                   money("30", "Penalty on early withdrawal of savings"),
                   money("31a", "Alimony paid"),
                   money("32", "IRA deduction"),
                   money("33", "Student loan interest deduction"),
                   money("34", "Tuition and fees deduction"),
                   money("35", "Domestic production activities deduction"),
                   money("36", "Total adjustments"),
                   money("37", "Adjusted gross income"),
                   count("39a", "Number of boxes checked: 65 or older, blind"),
                   money("40", "Itemized deductions or standard deduction"),
                   money("41", "Subtract line 40 from line 38"),
                   money("42", "Exemptions"),
                   money("43", "Taxable income"),
                   money("44", "Tax"),
                   money("46", "Add lines 44 and 45"),
                   money("48", "Credit for child and dependent care expenses"),
                   money("52", "Child tax credit"),
                   money("55", "Total credits"),
                   money("56", "Subtract line 55 from line 46"),
                   money("57", "Self-employment tax"),
                   money("61", "Total tax"),
                   money("64a", "Earned income credit"),
                   money("66", "Additional child tax credit"))
        {
        }

        /// <summary>
        /// The type string is "form" here and on Form2441 and Form8812, "schedule" for ScheduleA
        /// and ScheduleSE, and "worksheet" for the two worksheets.
        /// </summary>
        public override string Name { get { return FormName; } }
        public override string Type { get { return "form"; } }
    }

    /// <summary>
    /// Schedule A. Line 5 takes state and local income taxes (a) or general sales taxes (b); both
    /// candidates stand before it, so line 4 (medical and dental deduction) is at index 3 and
    /// line 27 (job expenses and miscellaneous deductions) at index 28.
    /// </summary>
    [Serializable]
    public class ScheduleA : Form2008
    {
        public static new readonly string FormName = "Itemized Deductions";

        public ScheduleA()
            : base("ScheduleA",
                   money("1", "Medical and dental expenses"),
                   money("2", "Adjusted gross income"),
                   money("3", "Multiply line 2 by 7.5%"),
                   money("4", "Medical and dental deduction"),
                   money("5a", "State and local income taxes"),
                   money("5b", "State and local general sales taxes"),
                   money("5", "State and local income taxes or general sales taxes"),
                   money("6", "Real estate taxes"),
                   money("7", "Personal property taxes"),
                   money("8", "Other taxes"),
                   money("9", "Taxes you paid"),
                   money("10", "Home mortgage interest and points reported on Form 1098"),
                   money("11", "Home mortgage interest not reported on Form 1098"),
                   money("12", "Points not reported on Form 1098"),
                   money("13", "Qualified mortgage insurance premiums"),
                   money("14", "Investment interest"),
                   money("15", "Interest you paid"),
                   money("16", "Gifts by cash or check"),
                   money("17", "Other than by cash or check"),
                   money("18", "Carryover from prior year"),
                   money("19", "Gifts to charity"),
                   money("20", "Casualty or theft loss(es)"),
                   money("21", "Unreimbursed employee expenses"),
                   money("22", "Tax preparation fees"),
                   money("23", "Other expenses"),
                   money("24", "Add lines 21 through 23"),
                   money("25", "Adjusted gross income"),
                   money("26", "Multiply line 25 by 2%"),
                   money("27", "Job expenses and certain miscellaneous deductions"),
                   money("28", "Other miscellaneous deductions"),
                   money("29", "Total itemized deductions"),
                   check("30", "Itemized though less than the standard deduction"))
        {
        }

        public override string Name { get { return FormName; } }
        public override string Type { get { return "schedule"; } }
    }

    [Serializable]
    public class ScheduleSE : Form2008
    {
        public static new readonly string FormName = "Self-Employment Tax";
        /// <summary>
        /// Used in place of FormName for the spouse's copy, so the two copies of the schedule carry
        /// different names.
        /// </summary>
        public static readonly string SpouseFormName = "Self-Employment Tax (Spouse)";

        /// <summary>
        /// Set once in the constructor; it picks both the id and the name.
        /// </summary>
        private readonly bool mSpouse;

        /// <summary>
        /// The parameterless form builds the taxpayer's schedule.
        /// </summary>
        public ScheduleSE()
            : this(false)
        {
        }

        /// <summary>
        /// The spouse's copy takes the id ScheduleSESpouse. Both copies have the same lines in the
        /// same order.
        /// </summary>
        public ScheduleSE(bool spouse)
            : base(spouse ? "ScheduleSESpouse" : "ScheduleSE",
                   money("3", "Net farm and nonfarm profit or (loss)"),
                   money("4", "Net earnings from self-employment (line 3 times 92.35%)"),
                   money("7", "Maximum earnings subject to social security tax"),
                   money("8a", "Social security wages"),
                   money("9", "Subtract line 8a from line 7"),
                   money("10", "Social security part (12.4% of the smaller of line 4 or 9)"),
                   money("11", "Medicare part (2.9% of line 4)"),
                   money("12", "Self-employment tax"),
                   money("13", "Deduction for one-half of self-employment tax"))
        {
            mSpouse = spouse;
        }

        /// <summary>
        /// For example, new ScheduleSE(true) gives Name "Self-Employment Tax (Spouse)" and Id
        /// "ScheduleSESpouse".
        /// </summary>
        public override string Name { get { return mSpouse ? SpouseFormName : FormName; } }
        public override string Type { get { return "schedule"; } }
    }

    [Serializable]
    public class Form2441 : Form2008
    {
        public static new readonly string FormName = "Child and Dependent Care Expenses";

        public Form2441()
            : base("Form2441",
                   count("2", "Qualifying persons"),
                   money("2c", "Qualified expenses incurred and paid"),
                   money("3", "Qualified expenses, up to $3,000 ($6,000 for two or more)"),
                   money("4", "Your earned income"),
                   money("5", "Spouse's earned income"),
                   money("6", "Smallest of line 3, 4, or 5"),
                   money("7", "Adjusted gross income"),
                   money("8", "Decimal amount for line 7"),
                   money("9", "Multiply line 6 by line 8"),
                   money("10", "Tax limit"),
                   money("11", "Credit for child and dependent care expenses"))
        {
        }

        public override string Name { get { return FormName; } }
        public override string Type { get { return "form"; } }
    }

    [Serializable]
    public class ChildTaxCreditWorksheet : Form2008
    {
        public static new readonly string FormName = "Child Tax Credit";

        /// <summary>
        /// As on Form540, a count label ending in n stands before the money line with the same
        /// number. Here 1n holds the children and 1, by its description, that count times $1,000,
        /// so 2 children give $2,000.
        /// </summary>
        public ChildTaxCreditWorksheet()
            : base("ChildTaxCreditWorksheet",
                   count("1n", "Qualifying children"),
                   money("1", "Number of qualifying children times $1,000"),
                   money("2", "Modified adjusted gross income"),
                   money("3", "Phase-out threshold"),
                   money("4", "Excess, rounded up to a multiple of $1,000"),
                   money("5", "Multiply line 4 by 5%"),
                   money("6", "Subtract line 5 from line 1"),
                   money("7", "Tax (Form 1040, line 46)"),
                   money("8", "Credits taken before this one"),
                   money("9", "Subtract line 8 from line 7"),
                   money("10", "Child tax credit (smaller of line 6 or 9)"))
        {
        }

        public override string Name { get { return FormName; } }
        public override string Type { get { return "worksheet"; } }
    }

    [Serializable]
    public class Form8812 : Form2008
    {
        public static new readonly string FormName = "Additional Child Tax Credit";

        public Form8812()
            : base("Form8812",
                   money("1", "Child tax credit before the tax limit"),
                   money("2", "Child tax credit taken on Form 1040, line 52"),
                   money("3", "Subtract line 2 from line 1"),
                   money("4a", "Earned income"),
                   money("5", "Earned income over $8,500"),
                   money("6", "Multiply line 5 by 15%"),
                   money("7", "Social security and Medicare taxes withheld"),
                   money("8", "One-half of self-employment tax"),
                   money("9", "Add lines 7 and 8"),
                   money("10", "Earned income credit"),
                   money("11", "Subtract line 10 from line 9"),
                   money("12", "Larger of line 6 or line 11"),
                   money("13", "Additional child tax credit"))
        {
        }

        public override string Name { get { return FormName; } }
        public override string Type { get { return "form"; } }
    }

    [Serializable]
    public class EicWorksheet : Form2008
    {
        public static new readonly string FormName = "Earned Income Credit";

        public EicWorksheet()
            : base("EicWorksheet",
                   count("n", "Qualifying children"),
                   money("II", "Investment income"),
                   money("1", "Earned income"),
                   money("2", "Credit for line 1"),
                   money("3", "Adjusted gross income"),
                   money("5", "Credit for line 3"),
                   money("6", "Earned income credit"))
        {
        }

        public override string Name { get { return FormName; } }
        public override string Type { get { return "worksheet"; } }
    }
}

/*
 * Fills the FL142 and FL160 court forms from the shared PropertizerModel singleton and checks the
 * PDFs they write, field by field. Each test first calls NewCase to reset that singleton and then
 * adds PropertyItems through AddItem. It builds a form and calls Populate, then reads the result
 * back through Written, so the assertions see what WritePdf saved. Pdf and Template use reflection
 * to reach the form's protected reader and the template number its constructor chose.
 * SectionFields reads the form's private list of fields so that AssertHolds can check the loaded
 * template holds every key the form fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Propertizer.Applications.Helpers;
using Propertizer.Domain;
using Propertizer.ExtensionMethods;
using Xunit;

namespace Propertizer.Tests
{
    public class CourtFormTests
    {
        /// <summary>
        /// Adds the item to the shared model before returning it, so callers that set
        /// SeparateProperty or fmvMethod afterwards change an item already in the list the form
        /// will read; debt defaults to 0.
        /// </summary>
        static PropertyItem AddItem(string name, CategoryEnum category, decimal fmv, decimal debt = 0)
        {
            var item = new PropertyItem { Name = name, Category = category, FMV = fmv, Debt = debt };
            PropertizerModel.Instance.items.Add(item);
            return item;
        }

        static void NewCase()
        {
            // Reset has to come first: the model is a process-wide singleton, and without it items
            // from an earlier test would still be in the list. The names, city and case number set
            // below are the values the header assertions expect, such as "Carla Diaz" and
            // "FL-0042".
            PropertizerModel.Reset();
            var model = PropertizerModel.Instance;
            model.PartyOne.firstName = "Ann";
            model.PartyOne.lastName = "Lee";
            model.PartyTwo.firstName = "Bob";
            model.PartyTwo.lastName = "Lee";
            model.attorney.Firstname = "Carla";
            model.attorney.Surname = "Diaz";
            model.attorney.AttorneyAddress.city = "Fresno";
            model.caseInfo.caseNumber = "FL-0042";
            model.caseInfo.countyIndexNumber = 9;
        }

        /// <summary>
        /// The filled form as a reader of the PDF that WritePdf wrote.
        /// </summary>
        static PdfReader Written(PdfReader form)
        {
            // WritePdf leaves the stream's position at its end, so the bytes are copied into a
            // fresh MemoryStream that a new PdfReader reads from its start.
            var stream = new MemoryStream();
            form.WritePdf(stream);
            return new PdfReader(new MemoryStream(stream.ToArray()));
        }

        // A form keeps its PDF and the template it loaded in protected fields. (A subclass in this
        // assembly would not do: Load looks for the templates in the assembly of the form's type.)
        static PdfReader Pdf(FamilyLawFormBase form) =>
            (PdfReader)typeof(FamilyLawFormBase).GetField("reader", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        /// <summary>
        /// The constructor picks the template, and this read shows which one it chose: one house
        /// gives fl142_unlocked, while sections that overflow give fl142_with_continuation.
        /// </summary>
        static FamilyLawFormNumber Template(FamilyLawFormBase form) =>
            (FamilyLawFormNumber)typeof(FamilyLawFormBase).GetField("PDFnumber", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        /// <summary>
        /// The cast fails if the named field is not a text field, so a misnamed check-box key
        /// surfaces as an exception rather than a wrong value.
        /// </summary>
        static string Text(PdfReader form, string name) => ((PdfTXField)form.FieldsByName[name]).Text;

        /// <summary>
        /// Removes carriage returns so CRLF and LF text split alike, and trims only trailing
        /// newlines. For example, "350,000\n120,000\n\n70,000\n" gives four entries, with an empty
        /// third one kept as a blank row.
        /// </summary>
        static string[] Lines(PdfReader form, string name) =>
            Text(form, name).Replace("\r", "").TrimEnd('\n').Split('\n');

        static bool Checked(PdfReader form, string name) => ((PdfCheckBoxField)form.FieldsByName[name]).Checked;

        /// <summary>
        /// Names of the section fields the form fills (its private list of fields).
        /// </summary>
        static IEnumerable<string> SectionFields(Type form, object instance, string list) =>
            ((IEnumerable)form.GetField(list, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(instance))
                .Cast<FamilyLawFieldBase>().Select(f => f.PDFTextFieldKey);

        /// <summary>
        /// Collects every missing name before asserting, so one failure lists all the keys the
        /// template lacks rather than only the first.
        /// </summary>
        static void AssertHolds(PdfReader form, IEnumerable<string> names)
        {
            var missing = names.Where(n => !form.FieldsByName.ContainsKey(n)).ToList();
            Assert.Empty(missing);
        }

        [Fact]
        public void FilledFl142IsWrittenWithItsValues()
        {
            NewCase();
            AddItem("House", CategoryEnum.REALESTATE, 350000m, 200000m);
            // The embedded newline makes this name take two lines in the description column, and
            // the other columns get a blank at that row to stay level.
            AddItem("Cabin\nat the lake", CategoryEnum.REALESTATE, 120000m);
            // A worksheet item with FMV 0 whose values come from its Meldetor. It prints as a
            // community row (70,000, debt 0) and a separate row marked "P" (330,000, debt
            // 110,000). The two rows add up to the worksheet's separation figures: 70,000 +
            // 330,000 = 400,000 and 0 + 110,000 = 110,000.
            var rental = AddItem("Rental", CategoryEnum.REALESTATE, 0m);
            rental.SeparateProperty = SeparatePropertyItemDeclaration.PartyOne;
            rental.fmvMethod = FMVMethod.FMVMeldetorWS;
            rental.MeldetorProperty = new Meldetor
            {
                initialFMV = 200000m, initialLoan = 160000m, marriageFMV = 250000m, marriageLoan = 150000m,
                separationFMV = 400000m, separationLoan = 110000m
            };
            // Community worksheet items: one exactly fills the vehicles section's six lines, one needs
            // two lines of the jewelry section's one and goes to the continuation sheet.
            AddItem("Boat", CategoryEnum.VEHICLES, 20000m).SeparateProperty = SeparatePropertyItemDeclaration.PartyTwo;
            foreach (var car in new[] { "Car", "Van", "Truck" })
                AddItem(car, CategoryEnum.VEHICLES, 0m);
            AddItem("Shop", CategoryEnum.VEHICLES, 0m).fmvMethod = FMVMethod.FMVMeldetorWS;
            var ring = AddItem("Ring", CategoryEnum.JEWELRY, 0m);
            ring.fmvMethod = FMVMethod.FMVMeldetorWS;
            // The ring shares the rental's worksheet, so its community and separate rows on the
            // continuation sheet repeat the rental's 70,000 and 330,000.
            ring.MeldetorProperty = rental.MeldetorProperty;
            AddItem("Student loan", CategoryEnum.STUDENT_LOAN, 0m, 8000m);
            // Excluded from settlement, so the painting appears in neither the jewelry section nor
            // the continuation sheet.
            AddItem("Painting", CategoryEnum.JEWELRY, 5000m).IsExcludedFromSettlement = true;
            AddItem("Visa", CategoryEnum.CREDIT_CARDS, 0m, 3000m);
            AddItem("401(k)", CategoryEnum.PROFIT_SHARING, 40000m);
            AddItem("Arrears", CategoryEnum.SUPPORT_ARREARAGES, 0m, 1000m).SeparateProperty = SeparatePropertyItemDeclaration.PartyOne;
            AddItem("Bank loan", CategoryEnum.LOANS_UNSECURED, 0m, 2000m).SeparateProperty = SeparatePropertyItemDeclaration.PartyTwo;
            // A worksheet debt, which the one-line student loan section sends on too.
            var loan = AddItem("Loan", CategoryEnum.STUDENT_LOAN, 0m);
            loan.fmvMethod = FMVMethod.FMVMeldetorWS;
            // A worksheet with loans only: its community row has a blank FMV and its separate row
            // has 0, as the FMV column assertion below shows.
            loan.MeldetorProperty = new Meldetor { initialLoan = 9000m, marriageLoan = 9000m, separationLoan = 9000m };

            var fl142 = new FL142();
            // Populate fills the form's reader, so it must run before Pdf and Written read it.
            fl142.Populate();
            var pdf = Written(Pdf(fl142));

            // The jewelry and student loan overflow picked the template with the continuation
            // sheet when the form was built, before Populate ran.
            Assert.Equal(FamilyLawFormNumber.fl142_with_continuation, Template(fl142));
            Assert.Equal("Carla Diaz", Text(pdf, "FillText272"));
            Assert.Equal("Fresno", Text(pdf, "FillText274"));
            Assert.Equal("FL-0042", Text(pdf, "FillText262"));
            Assert.Equal("Ann Lee", Text(pdf, "FillText263"));
            Assert.Equal("Bob Lee", Text(pdf, "FillText273"));
            Assert.True(Checked(pdf, "CheckBox123"));
            Assert.False(Checked(pdf, "CheckBox124"));
            Assert.True(Checked(pdf, "CheckBox125"));

            // A two-line name keeps the other columns level; the worksheet item takes a community and
            // a separate row.
            Assert.Equal(new[] { "House", "Cabin", "at the lake", "Rental", "Rental" }, Lines(pdf, "FillText273a"));
            // Only the fifth row, the rental's separate row, carries "P"; the party-one
            // declaration marks that row alone.
            Assert.Equal(new[] { "", "", "", "", "P" }, Lines(pdf, "FillText250"));
            Assert.Equal(new[] { "350,000", "120,000", "", "70,000", "330,000" }, Lines(pdf, "FillText252"));
            Assert.Equal(new[] { "200,000", "0", "", "0", "110,000" }, Lines(pdf, "FillText253"));
            Assert.Equal(new[] { "Boat", "Car", "Van", "Truck", "Shop", "Shop" }, Lines(pdf, "FillText400a"));
            Assert.Equal(new[] { "R" }, Lines(pdf, "FillText236"));
            Assert.Equal(new[] { "Student loan" }, Lines(pdf, "FillText114e"));
            Assert.Equal(new[] { "8,000" }, Lines(pdf, "FillText99"));
            Assert.Equal("", Text(pdf, "FillText273c"));
            Assert.Equal(new[] { "Visa" }, Lines(pdf, "FillText114a"));
            Assert.Equal(new[] { "3,000" }, Lines(pdf, "FillText111"));
            Assert.Equal(new[] { "P" }, Lines(pdf, "FillText104"));
            Assert.Equal(new[] { "R" }, Lines(pdf, "FillText107"));
            Assert.Equal("", Text(pdf, "FillText400n"));
            Assert.Equal(new[] { "401(k)" }, Lines(pdf, "FillText400J"));
            Assert.Equal(new[] { "Ring", "Ring", "Loan", "Loan" }, Lines(pdf, "Description"));
            // The debt's community row leaves its FMV blank and keeps the column level.
            Assert.Equal(new[] { "70,000", "330,000", "", "0" }, Lines(pdf, "FMV"));
            // 70,000 is the sum of the community rows, Ring's 70,000 and Loan's blank, and leaves
            // out Ring's separate 330,000.
            Assert.Equal("70,000", Text(pdf, "TotalFMV"));
            Assert.Equal("70,000", Text(pdf, "FillText154"));


            Assert.Equal("670,000", Text(pdf, "FillText152"));
            Assert.Equal("200,000", Text(pdf, "FillText151"));
            Assert.Equal("14,000", Text(pdf, "FillText119"));
            Assert.Equal("Ann Lee", Text(pdf, "FillText24a"));
        }

        [Fact]
        public void Fl160OverflowContinuesOnFl161InTheSameDocument()
        {
            NewCase();
            // Nine lots, each with debt 100 and an FMV of 1000 times its number, so Lot 8 nets
            // 7,900 and Lot 9 nets 8,900.
            for (int i = 1; i <= 9; i++)
                AddItem("Lot " + i, CategoryEnum.REALESTATE, 1000m * i, 100m);
            // Lot 9 goes wholly to party two. It and Lot 8 are the two that overflow to the FL161
            // pages.
            PropertizerModel.Instance.items[8].Method = DivisionMethod.AllToPartner;
            PropertizerModel.Instance.items[8].divisionPartner = PartyNumber.Two;
            PropertizerModel.Instance.caseInfo.propertyType = PropertyDeclaration.SeparateProperty;
            // No sections of their own: the 401(k) prints under retirement, the rest under "Other
            // assets and debts".
            AddItem("Visa", CategoryEnum.CREDIT_CARDS, 0m, 3000m);
            AddItem("Student loan", CategoryEnum.STUDENT_LOAN, 0m, 8000m);
            AddItem("Tax refund", CategoryEnum.TAX_REFUND, 2000m);
            AddItem("401(k)", CategoryEnum.PROFIT_SHARING, 40000m);

            var fl160 = new FL160();
            fl160.Populate();
            var pdf = Written(Pdf(fl160));

            Assert.Equal(FamilyLawFormNumber.fl160_fl161_unlocked, Template(fl160));
            // The main real estate field holds seven lines, which is why Lots 8 and 9 appear on
            // the continuation instead.
            Assert.Equal(7, Lines(pdf, "FillText42").Length);
            Assert.True(Checked(pdf, "CheckBox10"));
            Assert.True(Checked(pdf, "CheckBox8"));
            Assert.Equal(new[] { "1 Lot 8", "1 Lot 9" }, Lines(pdf, "DescriptionOne"));
            // Lot 8 is split evenly, 7,900 / 2 = 3,950 to each side, while Lot 9's 8,900 goes
            // entirely to the respondent, leaving 0 for the petitioner.
            Assert.Equal(new[] { "3,950", "0" }, Lines(pdf, "PetitionerOne"));
            Assert.Equal(new[] { "3,950", "8,900" }, Lines(pdf, "RespondentOne"));
            // The amount column holds each item's debt, so the tax refund, which has no debt,
            // shows 0 despite its 2,000 FMV.
            Assert.Equal(new[] { "Visa", "Student loan", "Tax refund" }, Lines(pdf, "FillText383"));
            Assert.Equal(new[] { "3,000", "8,000", "0" }, Lines(pdf, "FillText385"));
            Assert.Equal(new[] { "401(k)" }, Lines(pdf, "FillText311"));
            Assert.Equal("Lee, Ann and Bob", Text(pdf, "PartyNames"));
            Assert.True(Checked(pdf, "SeparateCheckBox"));
            // 17,000 equals the overflow lots' FMV (8,000 + 9,000). 87,000 equals all nine lots
            // (45,000) plus the tax refund and 401(k). 12,850 equals the respondent's overflow
            // amounts, 3,950 + 8,900.
            Assert.Equal("17,000", Text(pdf, "FillText414"));
            Assert.Equal("87,000", Text(pdf, "FillText780"));
            Assert.Equal("12,850", Text(pdf, "FillText418"));
        }

        [Fact]
        public void EveryTemplateHoldsTheFieldsItsFormFills()
        {
            NewCase();
            // With a single item neither form overflows, so both load their plain templates.
            AddItem("House", CategoryEnum.REALESTATE, 1000m);

            var fl142 = new FL142();
            var fl160 = new FL160();
            Assert.Equal(FamilyLawFormNumber.fl142_unlocked, Template(fl142));
            Assert.Equal(FamilyLawFormNumber.fl160_unlocked, Template(fl160));
            AssertHolds(Pdf(fl142), SectionFields(typeof(FL142), fl142, "fl142_fields"));
            AssertHolds(Pdf(fl160), SectionFields(typeof(FL160), fl160, "fl160_fields"));
            // Header and footer fields are looked up one by one: a missing one throws.
            fl142.Populate();
            fl160.Populate();

            // The continuation forms are built on their own and given the item list directly, so
            // their field lists can be checked against their own templates.
            var sheet = new FL142_Continuation();
            var sheetFields = SectionFields(typeof(FL142_Continuation), sheet, "fl142_continuation_fields").ToList();
            AssertHolds(Pdf(sheet), sheetFields);
            sheet.Populate(PropertizerModel.Instance.items.ToList());
            var fl161 = new FL161();
            var fl161Fields = SectionFields(typeof(FL161), fl161, "fl161_fields").ToList();
            AssertHolds(Pdf(fl161), fl161Fields);
            fl161.Populate(PropertizerModel.Instance.items.ToList());

            // Thirteen lots overflow both forms' real estate sections.
            for (int i = 0; i < 12; i++)
                AddItem("Lot " + i, CategoryEnum.REALESTATE, 1000m);
            fl142 = new FL142();
            fl160 = new FL160();
            Assert.Equal(FamilyLawFormNumber.fl142_with_continuation, Template(fl142));
            Assert.Equal(FamilyLawFormNumber.fl160_fl161_unlocked, Template(fl160));
            // The combined template has to hold the main form's fields and the continuation
            // sheet's fields in one document.
            AssertHolds(Pdf(fl142), SectionFields(typeof(FL142), fl142, "fl142_fields").Concat(sheetFields));
            AssertHolds(Pdf(fl160), SectionFields(typeof(FL160), fl160, "fl160_fields").Concat(fl161Fields));
            fl142.Populate();
            fl160.Populate();
            Assert.True(Checked(Pdf(fl142), "CheckBox125"));
            Assert.Equal("1", Text(Pdf(fl142), "Specify_number"));
        }
    }
}

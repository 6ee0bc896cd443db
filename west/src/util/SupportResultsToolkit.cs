/*
 * Serializes support calculation results, case children, timeshare schedules, tax form data and
 * changed settings as XML or JSON text. The JSON toJson overloads write a header with timestamp,
 * tax year and optimization tactic, then call writeRelationshipDetails, a results writer and a
 * finances writer; the finances writers call writePaycheckDetails and writeTaxDetails for each
 * partner. The instance settings TimePeriod and Round reach JSON money figures through
 * normalizeNumber, so they must be set before serializing. DefSerialOpts controls pretty printing
 * and whether tax computation details are emitted. The XML path writes one results element with
 * payments and, optionally, per-partner intermediate figures and merged tax forms. Static helpers
 * collate tax form lines across several packages and list settings that differ from the default
 * case.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Linq;

using west.support;
using west.support.state;
using west.support.timeshare;
using west.tax;
using west.familysupport;

using LitJson;

using NLog;

namespace west.util {
    /// <summary>
    /// Holds the output settings read by the instance serializers; the static helpers near the end
    /// (formatTaxVal, the collate methods and getChangedSettingsJson) do not read them.
    /// </summary>
    public class SupportResultsToolkit {

        /// <summary>
        /// One logger for all instances, used here only to record a JSON conversion failure before
        /// it is rethrown.
        /// </summary>
        private static Logger mLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// When true, normalizeNumber rounds JSON money figures to whole numbers; the flag is also
        /// echoed in the results as the rounded property. It defaults to false.
        /// </summary>
        private bool mRound;

        /// <summary>
        /// Yearly leaves figures as given; Monthly makes normalizeNumber divide them by 12. The
        /// name of this value is written into JSON results as the period property.
        /// </summary>
        private TimePeriod mTimePeriod = TimePeriod.Yearly;

        /// <summary>
        /// The getter hands out this same instance, so a caller that changes it affects every later
        /// call on this toolkit.
        /// </summary>
        private SerializationOpts mDefSerialOpts = new SerializationOpts();

        /// <summary>
        /// Payer text used in XML payment elements when a result has no payor; the JSON writers
        /// write null instead.
        /// </summary>
        public readonly string NoPartnerString = "N/A";

        /// <summary>
        /// Starts with compact JSON and without tax computation details; both can be turned on
        /// through DefSerialOpts.
        /// </summary>
        public SupportResultsToolkit() {

            mDefSerialOpts.ComputationDetails = false;
            mDefSerialOpts.PrettyPrint = false;
        }


        /// <summary>
        /// Default serialization options
        /// </summary>
        public SerializationOpts DefSerialOpts {
            get { return mDefSerialOpts; }
        }

        /// <summary>
        /// Read by normalizeNumber for JSON money figures; setting it after serialization has
        /// started changes only the figures written afterwards.
        /// </summary>
        public TimePeriod TimePeriod {
            get { return mTimePeriod; }
            set { mTimePeriod = value; }
        }

        public bool Round {
            get { return mRound; }
            set { mRound = value; }
        }


        /// <summary>
        /// Writes one results element holding the tax year, net child, spousal and add-on payments
        /// with payer names, and, when DefSerialOpts.ComputationDetails is set, per-partner figures
        /// and merged tax forms. glCpl must hold the two partners whose Ids key the adjusted
        /// partner finances. Amounts here skip normalizeNumber, so TimePeriod and Round have no
        /// effect on the XML.
        /// </summary>
        public void WriteResultsXml(XmlWriter xw, string prefix, PersonalRelationship glCpl, IGdlSupportResults glpResults) {

            // Write support results in XML
            bool usePrefix = prefix != null && prefix != String.Empty;
            // Only the root element gets the prefix; passing null as the namespace makes the
            // writer resolve the prefix from a declaration already in scope. The child elements
            // are written without a prefix.
            if (usePrefix)
                xw.WriteStartElement(prefix, "results", null);
            else
                xw.WriteStartElement("results");

            //<gl:year>2010</gl:year>
            xw.WriteElementString("year", XmlConvert.ToString(glpResults.Year));

            // Support results
            xw.WriteStartElement("support");

            xw.WriteStartElement("childSupport");
            // The status enum is written as its integer value rather than its name.
            xw.WriteAttributeString("valid", XmlConvert.ToString(((int)glpResults.ChildSupportStatus)));
            string lsPayorName = glpResults.CsPayor != null ? glpResults.CsPayor.Name : NoPartnerString;
            // A missing payor shows as the NoPartnerString text, while the amount is still
            // written.
            WritePmtElement(xw, glpResults.NetChildSupport, lsPayorName);
            xw.WriteEndElement();

            xw.WriteStartElement("spousalSupport");
            xw.WriteAttributeString("valid", XmlConvert.ToString(((int)glpResults.ChildSupportStatus)));
            lsPayorName = glpResults.SsPayor != null ? glpResults.SsPayor.Name : NoPartnerString;
            WritePmtElement(xw, glpResults.NetSpousalSupport, lsPayorName);
            xw.WriteEndElement();

            xw.WriteStartElement("addonSupport");
            // The add-on element carries no valid attribute, unlike the two elements above it.
            lsPayorName = glpResults.AddonPayor != null ? glpResults.AddonPayor.Name : NoPartnerString;
            WritePmtElement(xw, glpResults.NetAddonSupport, lsPayorName);
            xw.WriteEndElement();

            xw.WriteEndElement();

            // Off by default, because the constructor sets ComputationDetails to false.
            if (DefSerialOpts.ComputationDetails) {
                xw.WriteStartElement("details");

                // Intermediate GL computations
                Partner p1 = glCpl.Partner1;
                Partner p2 = glCpl.Partner2;
                // glDetails stays open until after the merged tax results, so the taxDetails
                // element ends up nested inside it.
                xw.WriteStartElement("glDetails");
                // Finances are looked up by partner Id, so the adjusted finances must hold an
                // entry for both partners of glCpl.
                var glResults = glpResults.AdjustedFinances.PartnerFinances;
                WriteIntermediateFigure(xw, "Hardship deduction",
                new object[]{
                                glResults[p1.Id].HardshipDeduction,
                                glResults[p2.Id].HardshipDeduction
                            });
                WriteIntermediateFigure(xw, "Guideline net income",
                                        new object[]{
                                                        glResults[p1.Id].Gni,
                                                        glResults[p2.Id].Gni
                                                    });
                // Federal and state liabilities are reached through each partner's tax package, so
                // both sub-packages must exist whenever details are requested.
                WriteTaxFigure(xw, "Federal tax liability",
                               new object[]{
                                               glResults[p1.Id].TaxPackage.UsTaxPackage.TaxLiability,
                                               glResults[p2.Id].TaxPackage.UsTaxPackage.TaxLiability
                                           });
                WriteTaxFigure(xw, "State tax liability",
                               new object[]{
                                               glResults[p1.Id].TaxPackage.StateTaxPackage.TaxLiability,
                                               glResults[p2.Id].TaxPackage.StateTaxPackage.TaxLiability
                                           });
                if (DefSerialOpts.ComputationDetails)
                    WriteMergedTaxResults(xw, prefix, glCpl, glpResults);

                xw.WriteEndElement();



                // Closes details; the last WriteEndElement below closes the root results element
                // opened at the top.
                xw.WriteEndElement();
            }

            xw.WriteEndElement();
        }

        /// <summary>
        /// Writes an intFig element with exactly two gl:fig children tagged partner 0 and 1. glFig
        /// needs at least two entries, and each is formatted with formatTaxVal, so a null value
        /// shows as two dashes. The gl prefix must already be declared on an ancestor element.
        /// </summary>
        protected void WriteIntermediateFigure(XmlWriter xw, string name, object[] glFig) {
            xw.WriteStartElement("intFig");
            xw.WriteAttributeString("name", name);
            for (int i = 0; i <= 1; i++) {
                string lsVal = formatTaxVal(glFig[i]);
                xw.WriteStartElement("gl", "fig", null);
                xw.WriteAttributeString("partner", XmlConvert.ToString(i));
                xw.WriteString(lsVal);
                xw.WriteEndElement();
            }
            xw.WriteEndElement();
        }

        /// <summary>
        /// Writes taxDetails with one taxForms group for the US package and one tagged ca for the
        /// state package. Partner 1's forms decide which forms appear; for each, the form with the
        /// same name is fetched from both partners' packages and the pair goes to
        /// WriteMergedTaxForms.
        /// </summary>
        public void WriteMergedTaxResults(XmlWriter xw, string prefix, PersonalRelationship glCpl, IGdlSupportResults glpResults) {
            xw.WriteStartElement("taxDetails");

            xw.WriteStartElement("taxForms");
            xw.WriteAttributeString("juris", "us");

            // Assume the tax packages for each partner have the same forms.
            ICollection forms = glpResults.AdjustedFinances.P1Finances.TaxPackage.UsTaxPackage.Forms.Values;
            foreach(CTaxForm taxForm1 in forms) {
                    CTaxForm[] taxForms = new CTaxForm[2]; // Can hard code this because right now we can only deal with 2 partners
                    for(int n = 0; n <= 1; n++) {
                            Partner p = glCpl.Partners[n];
                            TaxPackage tp = glpResults.AdjustedFinances.PartnerFinances[p.Id].TaxPackage.UsTaxPackage;
                            // Looking forms up by name pairs matching forms even if the two
                            // packages hold them in a different order.
                            taxForms[n] = tp[taxForm1.Name];
                    }
                    WriteMergedTaxForms(xw, taxForms);
            }
            xw.WriteEndElement();

            xw.WriteStartElement("taxForms");
            xw.WriteAttributeString("juris", "ca");

            // The state package goes through the same name-based pairing as the US package above.
            forms = glpResults.AdjustedFinances.P1Finances.TaxPackage.StateTaxPackage.Forms.Values;
            foreach(CTaxForm taxForm1 in forms) {
                    CTaxForm[] taxForms = new CTaxForm[2]; // Can hard code this because right now we can only deal with 2 partners
                    for(int n = 0; n <= 1; n++) {
                            Partner p = glCpl.Partners[n];
                            TaxPackage tp = glpResults.AdjustedFinances.PartnerFinances[p.Id].TaxPackage.StateTaxPackage;
                            taxForms[n] = tp[taxForm1.Name];
                    }
                    WriteMergedTaxForms(xw, taxForms);
            }
            xw.WriteEndElement();

            xw.WriteEndElement();
        }


        /// <summary>
        /// Writes merged tax form results into an XML document.
        /// </summary>
        /// <remarks>Assumes that the prefix for the GL namespace has been declared previously.</remarks>
        public void WriteMergedTaxForms(XmlWriter xw, CTaxForm[] glTaxForm) {

            // <taxForm name=...>
            xw.WriteStartElement("taxForm");
            // Partner 0's form supplies the name, the line count and every label; partner 1's form
            // is read at the same line positions, so it must have at least as many lines.
            xw.WriteAttributeString("name", glTaxForm[0].Name);

            // Iterate over each form line <gl:line label=...>
            xw.WriteStartElement("lines");
            for (int l = 0; l < glTaxForm[0].Lines.Length; l++) {
                xw.WriteStartElement("line");
                xw.WriteAttributeString("label", glTaxForm[0].Lines[l].Label);

                // Iterate over the results for each partner for the current line, and write the values for each partner.
                for (int p = 0; p <= 1; p++) {
                        FormLine line = glTaxForm[p].Lines[l];
                        xw.WriteStartElement("ptnr");
                        // which is the index 0 or 1 into glTaxForm, so the values follow the array
                        // order the caller built.
                        xw.WriteAttributeString("which", XmlConvert.ToString(p));

                        string lsVal = formatTaxVal(line.Value);
                        xw.WriteStartElement("gl", "taxFig", null);
                        xw.WriteString(lsVal);
                        xw.WriteEndElement();

                        xw.WriteEndElement();
                }
                xw.WriteEndElement();
            }
            xw.WriteEndElement();
            xw.WriteEndElement();
        }

        /// <summary>
        /// Turns a tax value into display text: null becomes two dashes, a decimal gets thousands
        /// separators and two decimals (1234.5 gives 1,234.50, -7 gives -7.00), and anything else
        /// uses ToString in lower case, so a boolean true becomes true. The decimal pattern uses
        /// the current culture's separators.
        /// </summary>
        public static string formatTaxVal(object val) {
            string formattedValue = "";
            if (val == null) formattedValue = "--";
            else if (val is decimal) formattedValue = String.Format("{0:#,##0.00}", val);
            else formattedValue = val.ToString().ToLower();
            return formattedValue;
        }

        /// <summary>
        /// Same shape as WriteIntermediateFigure, except the outer element is taxFig.
        /// </summary>
        protected void WriteTaxFigure(XmlWriter xw, string name, object[] glFig) {
            xw.WriteStartElement("taxFig");
            xw.WriteAttributeString("name", name);
            for (int i = 0; i <= 1; i++) {
                string lsVal = formatTaxVal(glFig[i]);
                xw.WriteStartElement("gl", "fig", null);
                xw.WriteAttributeString("partner", XmlConvert.ToString(i));
                xw.WriteString(lsVal);
                xw.WriteEndElement();
            }
            xw.WriteEndElement();
        }

        /// <summary>
        /// Writes a pmt element with the value rounded to two decimals and the payer name.
        /// Math.Round on a decimal rounds halves to even, so 10.125 becomes 10.12 and 10.135
        /// becomes 10.14. Neither TimePeriod nor Round is applied.
        /// </summary>
        protected void WritePmtElement(XmlWriter xw, decimal glVal, string glPayor) {
            xw.WriteStartElement("pmt");
            xw.WriteElementString("val", XmlConvert.ToString(Math.Round(glVal, 2)));
            xw.WriteElementString("payer", glPayor);
            xw.WriteEndElement();
        }

        /// <summary>
        /// Builds the guideline JSON with a fresh writer and returns its text.
        /// </summary>
        public string toJson(SupportCase suppCase, IGdlSupportResults results) {
            JsonWriter jw = new JsonWriter();
            toJson(suppCase, results, jw);
            return jw.ToString();
        }

        /// <summary>
        /// Writes one JSON object: header fields, whether the results are optimized, the tactic for
        /// optimized results, then a guideline object with couple, results and finances. Any
        /// exception is logged with its stack trace and rethrown unchanged, so callers still see
        /// the original failure. PrettyPrint is set on the given writer, overriding the caller's
        /// setting.
        /// </summary>
        public void toJson(SupportCase suppCase, IGdlSupportResults gdlResults, JsonWriter w) {
            try {
                    w.PrettyPrint = DefSerialOpts.PrettyPrint;

                    w.WriteObjectStart();

                    // Local time in the sortable s format, which carries no time zone offset.
                    w.WriteProperty("timestamp", DateTime.Now.ToString("s"));
                    w.WriteProperty("taxyear", suppCase.Year);

                    // Optimization is detected by runtime type, because the parameter is typed
                    // only as the guideline results interface.
                    if (gdlResults is OptimizedGuidelineResults) {
                            w.WriteProperty("optimized", true);
                            // Remove(0, 1) removes the first character of the enum name, so T1
                            // becomes "1". This throws if a tactic name is ever empty.
                            w.WriteProperty("tactic", suppCase.FamilySupportSettings.Tactic.ToString().Remove(0, 1));
                            // No subtactic is written for T1 or T9. The same rule appears in the
                            // FamilySupportResults overload, and the two must stay in step.
                            if (suppCase.FamilySupportSettings.Tactic != FamilySupportCalculator.Tactic.T1 &&
                                suppCase.FamilySupportSettings.Tactic != FamilySupportCalculator.Tactic.T9)
                                    w.WriteProperty("subtactic", suppCase.FamilySupportSettings.Subtactic.ToString());
                    } else
                            w.WriteProperty("optimized", false);

                    // The couple, results and finances sit under a nested guideline object, so
                    // readers find them at guideline.results and so on rather than at the top
                    // level.
                    w.WritePropertyName("guideline");
                    w.WriteObjectStart();
                    w.WritePropertyName("couple");
                    writeRelationshipDetails(w, suppCase);

                    // Results and finances both pass money figures through normalizeNumber, so
                    // TimePeriod and Round must be set before this call.
                    w.WritePropertyName("results");
                    writeGuidelineResultsJson(w, suppCase, gdlResults);

                    w.WritePropertyName("finances");
                    writeGuidelineFinancesJson(w, suppCase, gdlResults);

                    w.WriteObjectEnd();

                    w.WriteObjectEnd();

            } catch (Exception ex) {
                    mLogger.Error("Error converting results to JSON: {0}: {1}", ex.Message, ex.StackTrace);
                    throw;
            }
        }

        /// <summary>
        /// Serializes the family support results into a JSON string.
        /// </summary>
        public string toJson(SupportCase suppCase, FamilySupportResults results) {
                JsonWriter jw = new JsonWriter();
                toJson(suppCase, results, jw);
                return jw.ToString();
        }

        /// <summary>
        /// Writes both guideline and family support results as JSON in a single document.
        /// </summary>
        public string toJson(SupportCase suppCase, IGdlSupportResults gdlResults, ISupportResults optResults) {
                // The outer braces are opened and closed here because the writer overload below
                // writes only properties into an object the caller already opened.
                JsonWriter w = new JsonWriter();
                w.WriteObjectStart();
                toJson(suppCase, gdlResults, optResults, w);
                w.WriteObjectEnd();
                return w.ToString();
        }

        /// <summary>
        /// Writes a guideline property and, when optResults is non-null, an optimized property
        /// whose value comes from the overload that matches its runtime type, FamilySupportResults
        /// being tested first. Must be called inside an open JSON object. Each nested overload
        /// writes its own timestamp and header.
        /// </summary>
        public void toJson(SupportCase suppCase, IGdlSupportResults gdlResults, ISupportResults optResults, JsonWriter w) {

                w.WritePropertyName("guideline");
                toJson(suppCase, gdlResults, w);

                if (optResults != null) {
                        w.WritePropertyName("optimized");
                        if (optResults is FamilySupportResults)
                                toJson(suppCase, (FamilySupportResults)optResults, w);
                        else if (optResults is OptimizedGuidelineResults)
                                toJson(suppCase, (IGdlSupportResults)optResults, w);
                }
        }

        /// <summary>
        /// Writes the family support JSON object. Tactic and subtactic appear twice, once in the
        /// header and again inside familysupport. Under tactic T9 the familysupport object holds
        /// only tactic and couple. Failures are logged and rethrown as in the guideline overload.
        /// </summary>
        public void toJson(SupportCase suppCase, FamilySupportResults optResults, JsonWriter w) {
                try {
                        w.PrettyPrint = DefSerialOpts.PrettyPrint;

                        w.WriteObjectStart();

                        w.WriteProperty("timestamp", DateTime.Now.ToString("s"));
                        w.WriteProperty("taxyear", suppCase.Year);
                        w.WriteProperty("optimized", true); 
                        w.WriteProperty("tactic", suppCase.FamilySupportSettings.Tactic.ToString().Remove(0, 1));
                        if (suppCase.FamilySupportSettings.Tactic != FamilySupportCalculator.Tactic.T1 &&
                            suppCase.FamilySupportSettings.Tactic != FamilySupportCalculator.Tactic.T9)
                                w.WriteProperty("subtactic", suppCase.FamilySupportSettings.Subtactic.ToString());

                        w.WritePropertyName("familysupport");
                        w.WriteObjectStart();

                        // This second copy sits inside familysupport, so a reader of that object
                        // alone still gets the tactic.
                        w.WriteProperty("tactic", suppCase.FamilySupportSettings.Tactic.ToString().Remove(0, 1));
                        if (suppCase.FamilySupportSettings.Tactic != FamilySupportCalculator.Tactic.T1 &&
                            suppCase.FamilySupportSettings.Tactic != FamilySupportCalculator.Tactic.T9)
                                w.WriteProperty("subtactic", suppCase.FamilySupportSettings.Subtactic.ToString());

                        w.WritePropertyName("couple");
                        writeRelationshipDetails(w, suppCase);

                        // With tactic T9 no results or finances keys are written, so consumers
                        // must accept a familysupport object without them.
                        if (suppCase.FamilySupportSettings.Tactic != FamilySupportCalculator.Tactic.T9) {
                            w.WritePropertyName("results");
                            writeFamilySupportResultsJson(w, suppCase, optResults);

                            w.WritePropertyName("finances");
                            writeFamilySupportFinancesJson(w, optResults);
                        }

                        w.WriteObjectEnd();


                        w.WriteObjectEnd();

                } catch (Exception ex) {
                        mLogger.Error("Error converting results to JSON: {0}: {1}", ex.Message, ex.StackTrace);
                        throw;
                }
        }


        /// <summary>
        /// Writes a partners array with one object per partner of the primary relationship. Figures
        /// come from three finance sets: the final one (paycheck and taxDetails), the guideline one
        /// (ssGni, hardship figures and gdlTaxDetails) and the unadjusted one (gni, csGni and
        /// unadjTaxDetails). Each set must hold an entry for every partner Id.
        /// </summary>
        protected void writeGuidelineFinancesJson(JsonWriter w, SupportCase suppCase, IGdlSupportResults results) {
            w.WriteObjectStart();
            w.WritePropertyName("partners");
            w.WriteArrayStart();

            // one entry per partner
            foreach (Partner p in suppCase.PrimaryRelationship.Partners) {
                    w.WriteObjectStart();

                    // param p is the "current" partner
                    PartnerSupportFinances psf = results.Finances.PartnerFinances[p.Id];
                    PartnerSupportFinances psfGl = results.GuidelineFinances.PartnerFinances[p.Id];
                    PartnerSupportFinances psfUnadjusted = results.UnadjustedFinances.PartnerFinances[p.Id];
                    // The stored settings are cast to PartnerSettings, so a different stored type
                    // makes the cast throw.
                    PartnerSettings ps = (PartnerSettings)suppCase.PartnerSettings[p];
                    PartnerSettings pssp = (PartnerSettings)suppCase.PartnerSettings[p.SupportPartner];

                    // Paycheck amounts

                    w.WritePropertyName("intResults");
                    w.WriteObjectStart();
                    w.WriteProperty("gni", normalizeNumber(psfUnadjusted.Gni));
                    w.WriteProperty("csGni", normalizeNumber(psfUnadjusted.CsGni));
                    w.WriteProperty("ssGni", normalizeNumber(psfGl.SsGni));
                    w.WriteProperty("nsi", normalizeNumber(results.GetNsi(p, ps)));

                    // Adds the guideline hardship deduction actually used to the partner's
                    // extraordinary health expenses and uninsured catastrophic losses; for example
                    // 3,000 used plus 1,200 and 0 gives 4,200 before normalizing.
                    w.WriteProperty("totalHardshipDeduction", normalizeNumber(psfGl.UsedHardshipDeduction + p.ExtraordinaryHealthExpenses + p.UninsuredCatastrophicLosses));

                    w.WriteProperty("hardshipDeduction", normalizeNumber(psfGl.HardshipDeduction));
                    w.WriteProperty("calculatedHardship", normalizeNumber(psfGl.MaxHardshipDeduction));
                    w.WriteProperty("allowedHardship", normalizeNumber(psfGl.AllowedHardshipDeduction));
                    w.WriteProperty("paymentCost", normalizeNumber(results.GetPaymentCost(p)));
                    // A fraction turned into a percent with one decimal, so 0.4567 becomes 45.7;
                    // it bypasses normalizeNumber, so TimePeriod and Round leave it unchanged.
                    w.WriteProperty("percentOfCombinedNsi", Math.Round(100 * results.GetPercentOfCombinedSpendable(p, suppCase.P1Settings, suppCase.P2Settings), 1));
                    writePaycheckDetails(w, psf);
                    w.WriteObjectEnd();

                    
                    w.WritePropertyName("gdlTaxDetails");
                    // Each of the three tax detail sections gets its own options object built from
                    // the same ComputationDetails flag.
                    writeTaxDetails(w, suppCase, psfGl, new ComputationDetailOptions(DefSerialOpts.ComputationDetails));
                    w.WritePropertyName("unadjTaxDetails");
                    writeTaxDetails(w, suppCase, psfUnadjusted, new ComputationDetailOptions(DefSerialOpts.ComputationDetails));
                    w.WritePropertyName("taxDetails");
                    writeTaxDetails(w, suppCase, psf, new ComputationDetailOptions(DefSerialOpts.ComputationDetails));
                   

                    w.WriteObjectEnd();
            }

            w.WriteArrayEnd(); // end of partners iteration
            w.WriteObjectEnd();
        }

        /// <summary>
        /// Writes the results object: period and rounding flags, spousal, child and add-on support
        /// with methods and statuses, payor indexes, the total, an optional low income range, the
        /// per-child allocation and, for optimized results, savings and exemption release figures.
        /// Disabled support types write null amounts rather than dropping the amount keys.
        /// </summary>
        protected void writeGuidelineResultsJson(JsonWriter w, SupportCase suppCase, IGdlSupportResults results) {

            w.WriteObjectStart();

            /* General information about the results delivered */
            w.WriteProperty("period", mTimePeriod.ToString());
            w.WriteProperty("rounded", mRound);

            /* Spousal Support Results */
            if (suppCase.IncludeSpousalSupport) {
                    w.WriteProperty("spousalsupport", normalizeNumber(results.NetSpousalSupport));
                    w.WriteProperty("ssmethod", suppCase.SpousalSupportMethod.ToString());
                    // ssadjustment and ssaCustomAdjustment are used by both L&D and TypeC.  They are referenced
                    // by the current methods, but they have no effect on TypeC, so setting them here is harmless.
                    w.WriteProperty("ssadjustment", suppCase.SSAdjustmentMethod.ToString());
                    w.WriteProperty("ssaCustomAdjustment", suppCase.CustomSsCsAdjustment.ToString());
                    w.WriteProperty("ssstatus", results.SpousalSupportCalcStatus.ToString());
            } else {
                    w.WriteProperty("spousalsupport", null);
                    // With spousal support off the status reads Disabled and the method and
                    // adjustment keys are left out.
                    w.WriteProperty("ssstatus", SsCalcStatus.Disabled.ToString());
            }

            /* Child Support Results */
            if (suppCase.IncludeChildSupport) {
                    w.WriteProperty("presumedsupport", normalizeNumber(results.NetPresumedChildSupport));
                    w.WriteProperty("childsupport", normalizeNumber(results.NetChildSupport));
                    w.WriteProperty("csmethod", suppCase.ChildSupportMethod.ToString());
                    w.WriteProperty("csstatus", results.ChildSupportStatus.ToString());
            } else {
                    w.WriteProperty("presumedsupport", null);
                    w.WriteProperty("childsupport", null);
                    // With child support off the status still reads Valid rather than a disabled
                    // value.
                    w.WriteProperty("csstatus", CsStatus.Valid.ToString());
            }

            /* Add-on Support Results */
            if (suppCase.IncludeChildSupport && suppCase.IncludeChildCare)
                    w.WriteProperty("addons", normalizeNumber(results.NetAddonSupport));
            else
                    w.WriteProperty("addons", null);

            /* Payors */
            w.WritePropertyName("ssPayor");
            // Payors are written as the partner index 0 or 1 from getPartnerIndex, or as JSON null
            // when there is none; the same encoding is used for every payor in this object.
            if (results.SsPayor != null)
                    w.Write(getPartnerIndex(suppCase, results.SsPayor));
            else
                    w.Write(null);

            w.WritePropertyName("csPayor");
            if (results.CsPayor != null)
                    w.Write(getPartnerIndex(suppCase, results.CsPayor));
            else
                    w.Write(null);

            w.WritePropertyName("presumedPayor");
            if (results.PresumedCsPayor != null)
                    w.Write(getPartnerIndex(suppCase, results.PresumedCsPayor));
            else
                    w.Write(null);

            w.WritePropertyName("addonPayor");
            if (results.AddonPayor != null)
                    w.Write(getPartnerIndex(suppCase, results.AddonPayor));
            else
                    w.Write(null);

            /* Miscellaneous */
            w.WriteProperty("total", Math.Abs(normalizeNumber(results.RelativeNetPresumedChildSupport) +
                                             normalizeNumber(results.RelativeNetSpousalSupport)));

            // The total just above adds the normalized signed presumed child and spousal support
            // and only then takes the absolute value, so opposite signs offset: 1,200 and -300
            // give 900.
            w.WritePropertyName("totalPayor");
            if (results.TotalSupportPayor != null)
                    w.Write(getPartnerIndex(suppCase, results.TotalSupportPayor));
            else
                    w.Write(null);

            /* Low income adjustment */
            if (results.QualifiesForLirAdjustment) {
                    // The lir object appears only when the results qualify; index 1 of the range
                    // is written as high and index 0 as low, and effective is the lower-cased
                    // ToString of the effective range.
                    w.WritePropertyName("lir");
                    w.WriteObjectStart();

                    w.WritePropertyName("values");
                    w.WriteObjectStart();
                    w.WriteProperty("high", normalizeNumber(results.ChildSupportLowIncomeRange[1]));
                    w.WriteProperty("low", normalizeNumber(results.ChildSupportLowIncomeRange[0]));
                    w.WriteProperty("threshold", normalizeNumber(results.LirThreshold));
                    w.WriteObjectEnd();

                    w.WriteProperty("effective", results.EffectiveCsLowIncomeRange.ToString().ToLower());

                    w.WriteObjectEnd();
            }

            /* Children */
            w.WritePropertyName("allocation");
            w.WriteArrayStart();

            // Children are copied into a list and sorted with their own ordering, so the
            // allocation order does not depend on dictionary enumeration order.
            List<Child> lChildList = new List<Child>();
            lChildList.AddRange(suppCase.PrimaryRelationship.Children.Values);
            lChildList.Sort();

            foreach (Child c in lChildList) {
                    // Each child must have an entry in the final child finances; its child support
                    // amount and payor come from there, while presumed support and add-ons come
                    // from the results methods.
                    ChildFinances cf = results.Finances.ChildFinances[c.Id];

                    w.WriteObjectStart();

                    w.WriteProperty("name", c.Name);
                    w.WriteProperty("dob", XmlConvert.ToString(c.DateOfBirth, XmlDateTimeSerializationMode.Local));
                    // The relative presumed figure can be negative; its absolute value is written
                    // and the payor is reported separately below.
                    w.WriteProperty("presumedsupport", normalizeNumber(Math.Abs(results.GetRelativePresumedChildSupportForChild(c))));
                    w.WriteProperty("childsupport", normalizeNumber(cf.ChildSupportDue));
                    w.WriteProperty("addons", normalizeNumber(results.GetNetAddonForChild(c)));
                    // Every child repeats the case-wide child support status.
                    w.WriteProperty("csstatus", results.ChildSupportStatus.ToString());

                    Partner presPayor = results.GetPresumedChildSupportPayorForChild(c);
                    w.WritePropertyName("presumedPayor");
                    if (presPayor != null)
                            w.Write(getPartnerIndex(suppCase, presPayor));
                    else
                            w.Write(null);

                    Partner addonPayor = results.GetAddonPayorForChild(c);
                    w.WritePropertyName("addonPayor");
                    if (addonPayor != null)
                            w.Write(getPartnerIndex(suppCase, addonPayor));
                    else
                            w.Write(null);

                    w.WritePropertyName("csPayor");
                    if (cf.ChildSupportPayor != null)
                            w.Write(getPartnerIndex(suppCase, cf.ChildSupportPayor));
                    else
                            w.Write(null);

                    w.WriteObjectEnd();
            }
            w.WriteArrayEnd();

            /* Family Supports */
            if (results is OptimizedGuidelineResults) {
                    // Optimized guideline results add the combined savings and three two-element
                    // arrays, one entry per partner.
                    OptimizedGuidelineResults oresults = (OptimizedGuidelineResults)results;
                    w.WriteProperty("combinedNsiSavings", normalizeNumber(oresults.CombinedNsiSavings));

                    w.WritePropertyName("partnerNsiSavings");
                    w.WriteArrayStart();
                    for (int i = 0; i <= 1; i++)
                            w.Write(normalizeNumber(oresults.PartnerNsiSavings[oresults.BestCase.PrimaryRelationship.Partners[i]]));
                    w.WriteArrayEnd();

                    Dictionary<Partner, decimal> percentSavedByPartner = oresults.PercentSavedNsiOverGuideline;
                    w.WritePropertyName("percentSavedNsiOverGuideline");
                    w.WriteArrayStart();
                    for (int i = 0; i <= 1; i++)
                            w.Write(Math.Round(100 * percentSavedByPartner[oresults.BestCase.PrimaryRelationship.Partners[i]], 1));
                    w.WriteArrayEnd();

                    w.WritePropertyName("partnerDeValue");
                    w.WriteArrayStart();
                    for (int i = 0; i <= 1; i++)
                            w.Write(normalizeNumber(oresults.PartnerDependentExemptionValue[oresults.BestCase.PrimaryRelationship.Partners[i]]));
                    w.WriteArrayEnd();

                    // releasingPartner and acceptingPartner are numbered 1 and 2, unlike the 0 and
                    // 1 payor indexes in this object. Both are null when no partner releases, and
                    // when releases are turned off exemptionReleases is the string blocked instead
                    // of the release data.
                    if (suppCase.FamilySupportSettings.ReleaseDependentExemptions) {
                            ExemptionReleases er = oresults.ExemptionReleases;
                            w.WriteProperty("exemptionReleases", er.Releases);
                            if (er.Partner != null) {
                                    if (er.Partner.Id == suppCase.PrimaryRelationship.Partner1.Id) {
                                            w.WriteProperty("releasingPartner", 1);
                                            w.WriteProperty("acceptingPartner", 2);
                                    } else {
                                            w.WriteProperty("releasingPartner", 2);
                                            w.WriteProperty("acceptingPartner", 1);
                                    }
                            } else {
                                    w.WriteProperty("releasingPartner", null);
                                    w.WriteProperty("acceptingPartner", null);
                            }
                    } else
                            w.WriteProperty("exemptionReleases", "blocked");
            }
            


            w.WriteObjectEnd();
        }

        /// <summary>
        /// Builds a standalone JSON object with each partner's custodial child count, every child
        /// of the case model written by childToJson, and hsChildren, keyed p1 and p2, holding the
        /// children of each partner's new relationship. gdlResults may be null, in which case the
        /// result fields are left out of every child.
        /// </summary>
        public string childrenToJson(SupportCaseComposite cm, IGdlSupportResults gdlResults) {
            JsonWriter w = new JsonWriter();
            w.WriteObjectStart();

            w.WritePropertyName("custodialCount");
            w.WriteArrayStart();
            foreach (PartnerComposite pc in cm.Partners)
                    w.Write(pc.CustodialChildrenCount);
            w.WriteArrayEnd();

            w.WritePropertyName("children");
            w.WriteArrayStart();
            foreach (ChildComposite child in cm.Children.Values) {
                    w.WriteObjectStart();
                    childToJson(cm, child, gdlResults, w);
                    w.WriteObjectEnd();
            }
            w.WriteArrayEnd();

            w.WritePropertyName("hsChildren");
            w.WriteObjectStart();
            foreach (Partner p in cm.SupportCase.PrimaryRelationship.Partners) {
                    // Any partner that is not Partner1 is labelled p2.
                    string pid = p.Id == cm.SupportCase.PrimaryRelationship.Partner1.Id ? "p1" : "p2";
                    w.WritePropertyName(pid);
                    w.WriteArrayStart();
                    foreach (Child child in p.NewRelationship.ChildArray) {
                            w.WriteObjectStart();
                            // A child of a new relationship is wrapped in a fresh ChildComposite
                            // tied to the same case model before serializing.
                            childToJson(cm, new ChildComposite(child, cm), gdlResults, w);
                            w.WriteObjectEnd();
                    }
                    w.WriteArrayEnd();
            }
            w.WriteObjectEnd();
            
            w.WriteObjectEnd();
            return w.ToString();
        }

        /// <summary>
        /// Serializes a single child into its own JSON object and returns the text.
        /// </summary>
        public string childToJson(SupportCaseComposite cm, ChildComposite kid, IGdlSupportResults gdlResults) {
            JsonWriter w = new JsonWriter();
            w.WriteObjectStart();
            childToJson(cm, kid, gdlResults, w);
            w.WriteObjectEnd();
            return w.ToString();
        }

        /// <summary>
        /// Writes one child's properties into an object the caller has already opened. Time with
        /// the noncustodial parent is a percentage, so custodialTime is its complement: 30 gives
        /// 70. Partner references become p1 when they match cm.p1 and p2 otherwise.
        /// </summary>
        public void childToJson(SupportCaseComposite cm, ChildComposite kid, IGdlSupportResults gdlResults, JsonWriter jw) {
            PartnerComposite p1 = cm.p1; // used to determine which partner is p1, p2, etc.
            jw.WriteProperty("name", kid.Name);
            jw.WriteProperty("id", kid.Child.Id);
            jw.WriteProperty("custodialTime", 100 - kid.TimeWithNcp);
            jw.WriteProperty("ncpTime", kid.TimeWithNcp);
            jw.WriteProperty("userNcpTime", kid.UserTimeWithNcp);
            jw.WriteProperty("ncpDperY", kid.DaysPerYearWithNcp);
            jw.WriteProperty("ncpDperM", kid.DaysPerMonthWithNcp);
            jw.WriteProperty("ncpTimeMode", StringEnumerator<TimeWithNcpMode>.ToString(kid.TimeWithNcpMode));
            jw.WriteProperty("ncpTimeUnit", StringEnumerator<TimeUnit>.ToString(kid.NcpTimeUnit));
            jw.WriteProperty("ncpPeriodUnit", StringEnumerator<TimeUnit>.ToString(kid.NcpPeriodUnit));

            // tsSched is written only when a timeshare schedule is attached to the child.
            TimeshareSchedule sched = kid.TimeshareSchedule;
            if (sched != null) {
                    jw.WritePropertyName("tsSched");
                    jw.WriteObjectStart();
                    jw.WriteProperty("id", sched.Id);
                    jw.WriteProperty("name", sched.Name);
                    jw.WriteObjectEnd();
            }

            jw.WriteProperty("cp", kid.Custodian);
            jw.WriteProperty("cpName", kid.CustodianName);
            jw.WriteProperty("enableCtc", StringEnumerator<CreditQualificationMode>.ToString(kid.EnableChildTaxCredit));
            jw.WriteProperty("enableCcc", StringEnumerator<CreditQualificationMode>.ToString(kid.EnableChildCareCredit));
            jw.WriteProperty("enableEic", StringEnumerator<CreditQualificationMode>.ToString(kid.EnableEarnedIncomeCredit));
            // The release flag is written as the strings Yes or No, not as a JSON boolean.
            jw.WriteProperty("user8332Release", kid.User8332Release ? "Yes" : "No");
            jw.WriteProperty("dob", kid.IsoDateOfBirth);
            jw.WriteProperty("hsValue", kid.HardshipValue);
            jw.WritePropertyName("perPartnerAddons");
            jw.WriteObjectStart();
            jw.WritePropertyName("childcare");
            jw.WriteArrayStart();
            // Each per-partner expense array follows cm.Partners order; a partner with no entry
            // for this child gets 0 in its slot instead of a failed lookup.
            foreach (PartnerComposite p in cm.Partners) {
                    if (p.PerChildExpenses.ContainsKey(kid.Id))
                            jw.Write(p.PerChildExpenses[kid.Id].ChildCareExpenses);
                    else
                            jw.Write(0);
            }
            jw.WriteArrayEnd();
            jw.WritePropertyName("travel");
            jw.WriteArrayStart();
            foreach (PartnerComposite p in cm.Partners) {
                    if (p.PerChildExpenses.ContainsKey(kid.Id))
                            jw.Write(p.PerChildExpenses[kid.Id].TravelExpenses);
                    else
                            jw.Write(0);
            }
            jw.WriteArrayEnd();
            jw.WritePropertyName("uninsuredHealth");
            jw.WriteArrayStart();
            foreach (PartnerComposite p in cm.Partners) {
                    if (p.PerChildExpenses.ContainsKey(kid.Id))
                            jw.Write(p.PerChildExpenses[kid.Id].UninsHealthExpenses);
                    else
                            jw.Write(0);
            }
            jw.WriteArrayEnd();
            jw.WriteObjectEnd();

            // Result fields appear only when results were passed and contain this child, so a
            // child missing from the results gets none of them.
            if (gdlResults != null && gdlResults.Finances.ChildFinances.ContainsKey(kid.Child.Id)) {
                    ChildFinances cf = gdlResults.Finances.ChildFinances[kid.Child.Id];
                    jw.WriteProperty("childsupport", normalizeNumber(cf.ChildSupportDue));
                    // A missing payor becomes an empty string here, whereas the results writers
                    // use JSON null.
                    string csPayer = cf.ChildSupportPayor == null ? "" : cf.ChildSupportPayor.Id == p1.Id ? "p1" : "p2";
                    jw.WriteProperty("csPayer", csPayer);
                    jw.WriteProperty("csstatus", gdlResults.ChildSupportStatus.ToString());
                    jw.WriteProperty("addons", normalizeNumber(gdlResults.GetNetAddonForChild(kid.Child)));
                    string addonsPayer = cf.AddonsPayor == null ? "" : cf.AddonsPayor.Id == p1.Id ? "p1" : "p2";
                    jw.WriteProperty("addonPayor", addonsPayer);
                    jw.WriteProperty("presumedsupport", normalizeNumber(Math.Abs(gdlResults.GetRelativePresumedChildSupportForChild(kid.Child))));
                    Partner presPayor = gdlResults.GetPresumedChildSupportPayorForChild(kid.Child);
                    string presPayerStr = presPayor == null ? "" : presPayor.Id == p1.Id ? "p1" : "p2";
                    jw.WriteProperty("presumedPayor", presPayerStr);
            }
            // Hardship parent, child care and exemption are written only when a hardship parent is
            // set; any parent other than p1 is written as p2.
            if (kid.HsParent != null) {
                    if (kid.HsParent.Id == p1.Id)
                            jw.WriteProperty("hsParent", "p1");
                    else
                            jw.WriteProperty("hsParent", "p2");
                    jw.WriteProperty("hsChildCare", kid.HsChildCareExpenses);
                    jw.WriteProperty("hsExemption", kid.HardshipExemption);
            }
        }

        /// <summary>
        /// Writes a JSON array with one object per schedule: name, id, local start date and the
        /// daily time regrouped by year, then month, then day. Each stored daily value is divided
        /// by 60, so 90 becomes 1.5. Year, month and day numbers become JSON property names as
        /// strings.
        /// </summary>
        public string timeshareSchedulesToJson(ICollection<TimeshareSchedule> schedules) {
            JsonWriter w = new JsonWriter();
            w.WriteArrayStart();
            foreach (TimeshareSchedule sched in schedules) {
                    w.WriteObjectStart();
                    w.WriteProperty("name", sched.Name);
                    w.WriteProperty("id", sched.Id);
                    w.WriteProperty("startDate", XmlConvert.ToString(sched.StartDate, XmlDateTimeSerializationMode.Local));

                    // write daily time in year -> month -> day -> hours format
                    w.WritePropertyName("dailytime");
                    w.WriteObjectStart();
                    // The nested dictionaries are filled first so each year and month object can
                    // then be written in one pass.
                    Dictionary<int, Dictionary<int, Dictionary<int, double>>> daily = new Dictionary<int, Dictionary<int, Dictionary<int, double>>>();
                    foreach (DateTime d in sched.DailyTime.Keys) {
                            if (!daily.ContainsKey(d.Year)) daily[d.Year] = new Dictionary<int, Dictionary<int, double>>();
                            var yearMap = daily[d.Year]; // used twice below
                            if (!yearMap.ContainsKey(d.Month)) yearMap[d.Month] = new Dictionary<int, double>();
                            var monthMap = yearMap[d.Month];
                            // Entries are keyed by day number only, so two DateTime keys on the
                            // same calendar day leave only the later value.
                            monthMap[d.Day] = ((double)sched.DailyTime[d]) / 60.0;
                    }
                    foreach (int year in daily.Keys) {
                        w.WritePropertyName(year.ToString());
                        w.WriteObjectStart();
                        foreach (int month in daily[year].Keys) {
                                    w.WritePropertyName(month.ToString());
                                    w.WriteObjectStart();
                                    foreach (int day in daily[year][month].Keys) {
                                            w.WriteProperty(day.ToString(), daily[year][month][day]);
                                    }
                                    w.WriteObjectEnd();
                        }
                        w.WriteObjectEnd();
                    }
                    w.WriteObjectEnd();
                    w.WriteObjectEnd();
            }
            w.WriteArrayEnd();
            return w.ToString();
        }
        

        /// <summary>
        /// Given a Partner instance, returns the index of the partner
        /// in the couple relationship inside the support case.
        /// </summary>
        protected int getPartnerIndex(SupportCase suppCase, Partner p) {
            // Null maps to -1, though every caller here checks for null first and writes JSON
            // null. Any partner whose Id differs from Partner1's maps to 1.
            if (p == null)
                    return -1;
            return p.Id == suppCase.PrimaryRelationship.Partner1.Id ? 0 : 1;
        }

        /// <summary>
        /// Converts the given number to a one that matches the settings configured in this
        /// toolkit.  By default, numbers are returned in the same form as it was provided in.
        /// </summary>
        protected decimal normalizeNumber(decimal n) {
            // Yearly figures pass through unchanged unless Round is set. Monthly divides by 12
            // first, then Round applies Math.Round, which rounds halves to even: 30,000 yearly
            // gives 2,500, and 150 yearly gives 12.5, which rounds to 12.
            decimal en = n;
            if (this.TimePeriod == TimePeriod.Monthly)
                en = en / 12;
            if (this.Round)
                en = Math.Round(en);
            return en;
        }

        /// <summary>
        /// Writes the family support results object: period and rounding flags, deductible,
        /// nondeductible and total support with payor indexes, exemption releases and per-partner
        /// savings. The per-partner arrays follow the partner order of OptimizedSupportCase, whose
        /// partner objects key the savings dictionaries.
        /// </summary>
        protected void writeFamilySupportResultsJson(JsonWriter w, SupportCase suppCase, FamilySupportResults results) {

            w.WriteObjectStart();

            /* General information about the results delivered */
            w.WriteProperty("period", this.mTimePeriod.ToString());
            w.WriteProperty("rounded", this.mRound);

            /* Results */
            w.WriteProperty("deductible", normalizeNumber(results.NetDeductibleSupport));
            w.WriteProperty("nondeductible", normalizeNumber(results.NetNondeductibleSupport));
            w.WriteProperty("total", normalizeNumber(results.NetTotalSupport));

            w.WritePropertyName("deductiblePayor");
            if (results.DeductiblePayor != null)
                    w.Write(getPartnerIndex(suppCase, results.DeductiblePayor));
            else
                    w.Write(null);
            w.WritePropertyName("nondeductiblePayor");
            if (results.NondeductiblePayor != null)
                    w.Write(getPartnerIndex(suppCase, results.NondeductiblePayor));
            else
                    w.Write(null);
            w.WritePropertyName("totalPayor");
            if (results.TotalSupportPayor != null)
                    w.Write(getPartnerIndex(suppCase, results.TotalSupportPayor));
            else
                    w.Write(null);

            // Release numbering here is 1 and 2, the same as in the guideline writer's optimized
            // section.
            if (suppCase.FamilySupportSettings.ReleaseDependentExemptions) {
                    ExemptionReleases er = results.OptimalExemptionReleases;
                    w.WriteProperty("exemptionReleases", er.Releases);
                    if (er.Partner != null) {
                            if (er.Partner.Id == suppCase.PrimaryRelationship.Partner1.Id) {
                                    w.WriteProperty("releasingPartner", 1);
                                    w.WriteProperty("acceptingPartner", 2);
                            } else {
                                    w.WriteProperty("releasingPartner", 2);
                                    w.WriteProperty("acceptingPartner", 1);
                            }
                    } else {
                            w.WriteProperty("releasingPartner", null);
                            w.WriteProperty("acceptingPartner", null);
                    }
            } else
                    w.WriteProperty("exemptionReleases", "blocked");

            w.WriteProperty("combinedNsiSavings", normalizeNumber(results.CombinedNsiSavings));

            w.WritePropertyName("partnerNsiSavings");
            w.WriteArrayStart();
            for (int i = 0; i <= 1; i++)
                    w.Write(normalizeNumber(results.PartnerNsiSavings[results.OptimizedSupportCase.PrimaryRelationship.Partners[i]]));
            w.WriteArrayEnd();

            w.WritePropertyName("percentSavedNsiOverGuideline");
            w.WriteArrayStart();
            for (int i = 0; i <= 1; i++)
                    w.Write(Math.Round(100 * results.GetPercentSavedNsiOverGuideline(results.OptimizedSupportCase.PrimaryRelationship.Partners[i]), 1));
            w.WriteArrayEnd();

            w.WritePropertyName("partnerDeValue");
            w.WriteArrayStart();
            for (int i = 0; i <= 1; i++)
                    w.Write(normalizeNumber(results.PartnerDependentExemptionValue[results.OptimizedSupportCase.PrimaryRelationship.Partners[i]]));
            w.WriteArrayEnd();

            w.WriteObjectEnd();

        }

        /// <summary>
        /// Writes partners from the base case, each with intermediate results, paycheck details and
        /// a single taxDetails section built from the final finance set.
        /// </summary>
        protected void writeFamilySupportFinancesJson(JsonWriter w, FamilySupportResults results) {
                w.WriteObjectStart();
                w.WritePropertyName("partners");
                w.WriteArrayStart();

                // one entry per partner
                foreach (Partner p in results.BaseCase.PrimaryRelationship.Partners) {
                        w.WriteObjectStart();

                        // param p is the "current" partner
                        FsPartnerFinances psf = results.Finances.PartnerFinances[p.Id];

                        // Paycheck amounts

                        w.WritePropertyName("intResults");
                        w.WriteObjectStart();
                        w.WriteProperty("nsi", normalizeNumber(results.GetNsi(p)));
                        w.WriteProperty("paymentCost", normalizeNumber(results.GetPaymentCost(p)));
                        w.WriteProperty("percentOfCombinedNsi", Math.Round(100 * results.GetPercentOfCombinedSpendable(p), 1));
                        w.WriteProperty("percentSavedNsiOverGuideline", Math.Round(100 * results.GetPercentSavedNsiOverGuideline(p), 1));
                        writePaycheckDetails(w, psf);
                        w.WriteObjectEnd();

                        w.WritePropertyName("taxDetails");
                        // Tax details are written against the base case, so any not-calculated
                        // stub carries the base case's year.
                        writeTaxDetails(w, results.BaseCase, psf, new ComputationDetailOptions(DefSerialOpts.ComputationDetails));

                        w.WriteObjectEnd();
                }

                w.WriteArrayEnd(); // end of partners iteration

                w.WriteObjectEnd();
        }


        /// <summary>
        /// Writes a paycheck object; the federal and state withholding blocks appear only when
        /// their details exist. Only the federal allowance passes through normalizeNumber; the
        /// other paycheck figures are written as stored, so TimePeriod does not rescale them.
        /// </summary>
        protected void writePaycheckDetails(JsonWriter w, IPartnerFinances psf) {
            w.WritePropertyName("paycheck");
            w.WriteObjectStart();
            Paycheck pc = psf.Paycheck;

            if (pc.FedWhDetails != null) {
                w.WritePropertyName("fedWithholding");
                w.WriteObjectStart();
                w.WriteProperty("allowances", pc.FedWhDetails.WithholdingAllowanceCount);
                w.WriteProperty("allowance", normalizeNumber(pc.FedWhDetails.WithholdingAllowance));
                w.WriteProperty("withholding", pc.FedWhDetails.Withholding);
                w.WriteProperty("aeic", pc.FedWhDetails.Aeic);
                w.WriteProperty("estTaxes", pc.FedWhDetails.EstimatedTaxes);
                w.WriteObjectEnd();
            }
            if (pc.StateWhDetails != null) {
                w.WritePropertyName("stateWithholding");
                w.WriteObjectStart();
                w.WriteProperty("allowances", pc.StateWhDetails.WithholdingAllowanceCount);
                w.WriteProperty("allowance", pc.StateWhDetails.WithholdingAllowance);
                w.WriteProperty("withholding", pc.StateWhDetails.Withholding);
                w.WriteProperty("estTaxes", pc.StateWhDetails.EstimatedTaxes);
                w.WriteObjectEnd();
            }
            w.WriteProperty("casdi", pc.Casdi);
            w.WriteProperty("fica", pc.Fica);
            w.WriteProperty("medicare", pc.Medicare);
            w.WriteProperty("monthlyWages", pc.MonthlyWages);
            w.WriteProperty("netPay", pc.NetPay);

            w.WriteObjectEnd();
        }

        /// <summary>
        /// Writes exactly two partners in the primary relationship's order, each with a display
        /// name from NameOrRole and a caseRole. The role compares by reference with the petitioner,
        /// so any partner object other than that instance is called respondent.
        /// </summary>
        protected void writeRelationshipDetails(JsonWriter w, SupportCase suppCase) {
            w.WriteObjectStart();
            w.WritePropertyName("partners");
            w.WriteArrayStart();
            for (int i = 0; i <= 1; i++) {
                    Partner p = suppCase.PrimaryRelationship.Partners[i];

                    w.WriteObjectStart();

                    w.WriteProperty("name", suppCase.NameOrRole(p));
                    w.WriteProperty("caseRole", (p == suppCase.Petitioner) ? "petitioner" : "respondent");

                    w.WriteObjectEnd();
            }
            w.WriteArrayEnd();
            w.WriteObjectEnd();
        }

        /// <summary>
        /// Writes a tax details object: the combined bracket when a package exists, the normalized
        /// prorated total, then a US object and a CA object. Each jurisdiction gets prorated and
        /// full sections when its package exists and otherwise only a full stub marked not
        /// calculated. TaxLiability is read even without a package, so it must be set.
        /// </summary>
        protected void writeTaxDetails(JsonWriter w, SupportCase suppCase, IPartnerFinances pf, ComputationDetailOptions options) {

            w.WriteObjectStart(); // container object

            if (pf.TaxPackage != null)
                w.WriteProperty("CombinedBracket", pf.TaxPackage.CombinedTaxBracket);   

            w.WriteProperty("totalTaxes", (normalizeNumber(pf.TaxLiability.ProratedTotal)));

            // US tax results
            w.WritePropertyName(Jurisdiction.US.ToString());
            w.WriteObjectStart();
            if (pf.TaxPackage != null && pf.TaxPackage.UsTaxPackage != null) {

                    // Prorated
                    w.WritePropertyName("prorated");
                    w.WriteObjectStart();
                    w.WriteProperty("incomeTax", normalizeNumber(pf.TaxLiability.ProratedFedIncomeTax));
                    w.WriteProperty("socialSecurity", normalizeNumber(pf.TaxLiability.SocialSecurity));
                    w.WriteProperty("medicare", normalizeNumber(pf.TaxLiability.Medicare));
                    w.WriteProperty("totalMedicare", normalizeNumber(pf.TaxLiability.TotalMediare));
                    w.WriteProperty("totalSocialSecurity", normalizeNumber(pf.TaxLiability.TotalSocialSecurity));
                    w.WriteProperty("Fica", normalizeNumber(pf.TaxLiability.Fica));
                    w.WriteProperty("additionalMedicare", normalizeNumber(pf.TaxLiability.AdditionalMedicare));
                    w.WriteProperty("medicareFromNetInvestmentIncome", normalizeNumber(pf.TaxLiability.MedicareFromNetInvestmentIncome));
                    w.WriteProperty("selfEmploymentTax", normalizeNumber(pf.TaxLiability.SelfEmploymentTax));
                    w.WriteProperty("medicareFromSe", normalizeNumber(pf.TaxLiability.MedicareFromSe));
                    w.WriteProperty("eic", normalizeNumber(pf.TaxPackage.UsTaxPackage.GetCredit("eic")));
                    w.WriteProperty("ctc", normalizeNumber(pf.TaxPackage.UsTaxPackage.GetCredit("ctc")));
                    w.WriteProperty("ccc", normalizeNumber(pf.TaxPackage.UsTaxPackage.GetCredit("ccc")));
                    w.WriteProperty("aeic", normalizeNumber(pf.TaxPackage.UsTaxPackage.GetCredit("aeic")));
                    w.WriteObjectEnd();

                    w.WritePropertyName("full");
                    w.WriteObjectStart();
                    // Medical/Misc deductions
                    if (pf.TaxPackage.UsTaxPackage.FormNames.Contains("Itemized Deductions")) {
                            w.WriteProperty("medicalDeduction",
                                    normalizeNumber((decimal)pf.TaxPackage.UsTaxPackage.Forms["Itemized Deductions"].Lines[3].Value));
                            w.WriteProperty("miscDeduction",
                                    normalizeNumber((decimal)pf.TaxPackage.UsTaxPackage.Forms["Itemized Deductions"].Lines[28].Value));
                    } else {
                            w.WriteProperty("medicalDeduction", 0m);
                            w.WriteProperty("miscDeduction", 0m);
                    }

                    // Computation Details
                    pf.TaxPackage.UsTaxPackage.getComputationDetails(w, options);

                    w.WriteObjectEnd();

            } else { // for the case of tax calc excluded
                    // The stub keeps the same full key, with calculated false, so readers find the
                    // section in the same place as for computed taxes.
                    writeTaxDetailsExcludedJson(w, suppCase.Year, Jurisdiction.US);
            }

            w.WriteObjectEnd();

            // CA Tax results
            w.WritePropertyName(Jurisdiction.CA.ToString());
            w.WriteObjectStart();
            if (pf.TaxPackage != null && pf.TaxPackage.StateTaxPackage != null) {
                    // Prorated
                    w.WritePropertyName("prorated");
                    w.WriteObjectStart();
                    w.WriteProperty("incomeTax", normalizeNumber(pf.TaxLiability.ProratedStateIncomeTax));
                    w.WriteProperty("casdi", normalizeNumber(pf.TaxLiability.Casdi));
                    w.WriteObjectEnd();

                    // Computation Details
                    w.WritePropertyName("full");
                    w.WriteObjectStart();
                    // The state multiplier is written as stored, outside normalizeNumber.
                    w.WriteProperty("adjustmentFactor", pf.TaxPackage.StateTaxPackage.Multiplier);
                    pf.TaxPackage.StateTaxPackage.getComputationDetails(w, options);

                    w.WriteObjectEnd();
            } else { // for the case of tax calc excluded
                writeTaxDetailsExcludedJson(w, suppCase.Year, Jurisdiction.CA);
            }

            w.WriteObjectEnd();

            w.WriteObjectEnd(); // container object
        }

        /// <summary>
        /// Writes the full stub for a jurisdiction whose taxes were not computed; the year goes out
        /// as a string, not a number.
        /// </summary>
        protected void writeTaxDetailsExcludedJson(JsonWriter w, int year, Jurisdiction juris) {
            w.WritePropertyName("full");
            w.WriteObjectStart();
            w.WriteProperty("juris", juris.ToString());
            w.WriteProperty("year", string.Format("{0}", year));
            w.WriteProperty("calculated", false);
            w.WriteObjectEnd();
        }

        /// <summary>
        /// Collates every form found in the packages, used or not.
        /// </summary>
        public static Dictionary<string, CollatedFormData> collateAllTaxFormData(params TaxPackage[] pkgs) {
                return collateTaxFormData(false, pkgs);
        }
        /// <summary>
        /// Collates only forms whose Used flag is set in at least one of the packages.
        /// </summary>
        public static Dictionary<string, CollatedFormData> collateUsedTaxFormData(params TaxPackage[] pkgs) {
                return collateTaxFormData(true, pkgs);
        }

        /// <summary>
        /// Collates forms across packages into one entry per form, keyed by form Id, where each
        /// line holds one value per package in argument order. The first non-null package supplies
        /// the form names; a null package or a missing form contributes a null value so positions
        /// stay aligned. With no non-null package or no qualifying form the result is empty.
        /// </summary>
        public static Dictionary<string, CollatedFormData> collateTaxFormData(bool usedOnly, params TaxPackage[] pkgs) {
                Dictionary<string, CollatedFormData> collatedData = new Dictionary<string, CollatedFormData>();
                TaxPackage nonNullPackage = null;
                foreach (var tp in pkgs) {
                        if (tp != null) {
                                nonNullPackage = tp;
                                break;
                        }
                }
                if (nonNullPackage != null) {
                        foreach(string name in nonNullPackage.FormNames) {
                                List<FormPackageCouple> packageFormPairs = new List<FormPackageCouple>();
                                CTaxForm repForm = null;
                                foreach(var tp in pkgs) {
                                        if (tp != null) {
                                                CTaxForm form = tp.Forms[name];
                                                packageFormPairs.Add(new FormPackageCouple(form, tp));
                                                // The representative form is the first non-null one,
                                                // or with usedOnly the first whose Used flag is set;
                                                // it supplies the Id, the name and the lines.
                                                if (repForm == null && form != null && (usedOnly && form.Used || !usedOnly))
                                                        repForm = form;
                                        } else {
                                                packageFormPairs.Add(null);
                                        }
                                }
                                if (repForm != null) {
                                        CollatedFormData cfd = new CollatedFormData();
                                        cfd.ID = repForm.Id;

                                        // Forms exposing a Parent property get a name built by
                                        // reflection from Type, Number and Parent, which must all
                                        // exist and be non-null: type form with number 12 and name
                                        // Wages gives Form 12 - Wages, schedule gives Schedule 12
                                        // (Form parent) - Wages, and worksheet puts number and
                                        // parent after the name. Any other type leaves Name unset.
                                        if (repForm.GetType().GetProperty("Parent") != null) {
                                                string description = repForm.GetType().GetProperty("Description").GetValue(repForm, null).ToString();
                                                string formType = repForm.GetType().GetProperty("Type").GetValue(repForm, null).ToString();
                                                string formNumber = repForm.GetType().GetProperty("Number").GetValue(repForm, null).ToString();
                                                string formParent = repForm.GetType().GetProperty("Parent").GetValue(repForm, null).ToString();
                                                switch(formType) {
                                                case "form":
                                                        cfd.Name = $"Form {formNumber} - {name}";
                                                        break;
                                                case "schedule":
                                                        cfd.Name = $"Schedule {formNumber} (Form {formParent}) - {name}";
                                                        break;
                                                case "worksheet":
                                                        cfd.Name = $"{name}(Form {formNumber}{formParent})";
                                                        break;
                                                }
                                        } else {
                                                cfd.Name = name;
                                        }
                                        // Lines are matched by position, so each package's form
                                        // must have at least as many lines as the representative
                                        // form.
                                        for(int l = 0; l < repForm.Lines.Length; l++) {
                                                FormLine line = repForm.Lines[l];
                                                CollatedFormLine cfl = new CollatedFormLine(line.Label, line.Description);
                                                foreach(FormPackageCouple pair in packageFormPairs) {
                                                        if (pair != null && pair.Form != null) {
                                                                FormLine l2 = pair.Form.Lines[l];
                                                                object val = l2.Value;
                                                                cfl.Values.Add(val);
                                                                // Annotations are keyed by the line's value, so two
                                                                // packages with the same value on a line share one
                                                                // annotation slot and the later one wins.
                                                                if (pair.Package.Annotations.ContainsKey(l2))
                                                                        cfl.Annotations[val] = pair.Package.Annotations[l2];
                                                        } else {
                                                                cfl.Values.Add(null);
                                                        }
                                                }
                                                cfd.Data.Add(cfl);
                                        }
                                        // A later form with the same Id replaces an earlier entry.
                                        collatedData[cfd.ID] = cfd;
                                }
                        }
                }
                return collatedData;
        }

        /// <summary>
        /// Keeps each form with the package it came from, because annotations live on the package
        /// and are looked up by that package's own form lines.
        /// </summary>
        protected class FormPackageCouple {
                public CTaxForm Form;
                public TaxPackage Package;
                public FormPackageCouple(CTaxForm f, TaxPackage p) {
                        this.Form = f;
                        this.Package = p;
                }
        }

        /// <summary>Serializes all changed settings (up to the default) to a JSON array.</summary>
        /// <param name="caseModel">The case model to extract changed settings from.</param>
        /// <returns>JSON array of changed settings.</returns>
        public static string getChangedSettingsJson(CaseModel caseModel) {
                JsonWriter w = new JsonWriter();
                w.WriteArrayStart();
                // Changes are computed against CaseModel.DefaultCase; each default and value is
                // converted with ToString, so neither may be null.
                List<TrackedSettingChange> changes = caseModel.getChangedSettings(CaseModel.DefaultCase);
                foreach(TrackedSettingChange tsc in changes) {
                        w.WriteObjectStart();
                        w.WriteProperty("role", tsc.Role);
                        w.WriteProperty("context", tsc.Context);
                        w.WriteProperty("property", tsc.PropertyName);
                        w.WriteProperty("description", tsc.Description);
                        w.WriteProperty("default", tsc.Default.ToString());
                        w.WriteProperty("value", tsc.Value.ToString());
                        w.WriteObjectEnd();
                }
                w.WriteArrayEnd();
                return w.ToString();
        }
    }
}

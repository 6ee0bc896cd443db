/*
 * Builds a PDF of the collated federal and state tax forms for a case's two partners, and can also
 * write a JSON tree that lists those forms. Generate reads the collated forms from the proposed
 * results or the guideline results, depending on the proposed flag. It then writes one of three
 * things: a notice page when both sets are empty, a single chosen form, or every included set
 * under its own outline. Each form becomes a centred title above a four-column table, and rows
 * that don't fit continue on added pages. The JSON path reuses the same collation and starts every
 * id with "prop" or "gdl".
 */
using System;
using System.Collections.Generic;
using west.util;
using west.tax;
using west.support;
using dissomaster;
using ceTe.DynamicPDF;
using ceTe.DynamicPDF.PageElements;
using LitJson;
using NLog;
namespace west.reports
{
    /// <summary>
    /// FormToSelect, IncludeFed and IncludeState are read only inside Generate, so set them after
    /// construction and before Generate runs; init turns both include flags on.
    /// </summary>
    internal class TaxFormsReport : DissomasterReportBase
    {
        /// <summary>
        /// Chooses OptResults over GdlResults, the "Proposed"/"Guideline" labels and the JSON
        /// prefix; only the four-argument constructor can set it to true.
        /// </summary>
        private bool mProposed = false;
        internal string Prefix
        {
            // Keeps guideline and proposed JSON ids apart, e.g. "gdl-FedForms" versus
            // "prop-FedForms".
            get { return (mProposed) ? "prop" : "gdl"; }
        }
        internal string FormToSelect { get; set; }
        internal bool IncludeFed { get; set; }
        internal bool IncludeState { get; set; }

        /// <summary>
        /// Found or created by title, so repeated reads return the same outline instead of adding a
        /// new one each time.
        /// </summary>
        internal Outline StateTaxOutline
        {
            get { return getOrCreateOutlineUsingTitle("State Tax Forms"); }
        }

        internal Outline FedTaxOutline
        {
            get { return getOrCreateOutlineUsingTitle("Federal Tax Forms"); }
        }

        /// <summary>
        /// Searches the top-level outlines for an exact text match and returns the first one found;
        /// it adds a new outline only when none matches.
        /// </summary>
        private Outline getOrCreateOutlineUsingTitle(String title)
        {
            foreach (Outline o in this.mDocumentOutline.ChildOutlines)
            {
                if (o.Text == title)
                {
                    return o;
                }
            }
            return this.mDocumentOutline.ChildOutlines.Add(title);
        }

        /// <summary>
        /// Leaves mProposed false, so this report uses the guideline results.
        /// </summary>
        public TaxFormsReport(CaseReportComposite data, string dmver, string caseFilepath)
            : base(data, dmver, caseFilepath)
        {
            this.init();
        }

        public TaxFormsReport(CaseReportComposite data, string dmver, string caseFilepath, bool proposed)
            : base(data, dmver, caseFilepath)
        {
            this.mProposed = proposed;
            this.init();
        }

        /// <summary>
        /// For case years up to and including 2008, mUsedFormsOnly is cleared, so
        /// collateTaxFormData receives false. The three default column widths pair with the three
        /// default column colours.
        /// </summary>
        private void init()
        {
            if (mCaseData.Year <= 2008)
                this.mUsedFormsOnly = false;
            this.mDefaultVSpacing = 7F;
            this.mDefaultColWidths = new float[] { 351.36F, 94.32F, 94.32F };
            this.mDefaultColColors = new string[] { null, mDefaultP1Color, mDefaultP2Color };
            this.mHeaderSectionFontSize = 9;
            this.IncludeState = true;
            this.IncludeFed = true;
        }

        /// <summary>
        /// The field initializer runs before any constructor body, so init's change to false for
        /// early years is not overwritten.
        /// </summary>
        private bool mUsedFormsOnly = true;
 
        public override void Generate(Document doc)
        {
            // base.Generate runs before any section or page is added here.
            base.Generate(doc);

            string proposedOrNot = (this.mProposed) ? "Proposed" : "Guideline";

            Template tmpl = createFormTemplate(String.Format("DissoMaster Tax Forms ({0})", proposedOrNot));
            doc.Sections.Begin(tmpl);

            //if we're not calculating proposed, we can just use the guideline results
            Dictionary<string, CollatedFormData> fedForms = getCollatedFedForms(CalcStage.Final);
            Dictionary<string, CollatedFormData> stateForms = getCollatedStateForms(CalcStage.Final);
            
            //  a) if no state or fed forms, add a warning page and jump out
            if (fedForms.Count == 0 && stateForms.Count == 0)
            {
                Table tempTable;
                Page pg = this.addFirstPage(doc, "DISSOMASTER TAX FORMS",
                    this.mCaseData.Year.ToString() + " " + proposedOrNot + " (Yearly)",
                    false, out tempTable);
                // The note is placed one default spacing below the bottom of the first-page header
                // table.
                FormattedTextArea fta = new FormattedTextArea(
                    "<p>NOTE: All taxes are disabled. There are no forms to display.</p>",
                        0f,
                        //base this on the page it got added to
                        tempTable.Y + tempTable.Height + this.mDefaultVSpacing,
                        540f,
                        0,
                        new FormattedTextAreaStyle(this.mDefaultFontFamily, this.mDataFontSize, true));
                pg.Elements.Add(fta);
                return;
            }

            // string to condtionally append "proposed" to
            string proposedOrGuidelineLabel = "";
            if (DmApp.Global.Debug){
                proposedOrGuidelineLabel = (this.mProposed)? "Proposed " : "Guideline ";
            }

            // A selected form is looked up in the federal set first and falls back to the state
            // set, with the matching outline. The include flags are ignored on this path, and only
            // this one form is written.
            if (!string.IsNullOrEmpty(this.FormToSelect))
            {
                Table temp = null;
                // The anonymous pair keeps the dictionary and its outline together, so one call
                // serves both kinds of form.
                var TypeAndOutline = (fedForms.ContainsKey(FormToSelect)) ? 
                    new { forms = fedForms, outline = this.FedTaxOutline } :
                    new { forms = stateForms, outline = this.StateTaxOutline };
                
                // This path always uses addPage, even when the report has no pages yet.
                Page pg = this.addPage(doc, out temp);
                float top = temp.Y + temp.Height + this.mDefaultVSpacing;
                try
                {
                    this.addFormToDoc(doc, pg, TypeAndOutline.outline, top, TypeAndOutline.forms[FormToSelect]);
                }
                catch (KeyNotFoundException)
                {
                    NLog.LogManager.GetCurrentClassLogger().Debug(
                        String.Format("{0} Tax Form not recognized", FormToSelect));
                }
                return;
            }

            // Federal forms are added before state forms, so they come first in the PDF and its
            // outline.
            if (IncludeFed)
                this.addFormsToDoc(doc, proposedOrGuidelineLabel + "Federal Tax Forms", fedForms);
            if (IncludeState)
                this.addFormsToDoc(doc, proposedOrGuidelineLabel + "State Tax Forms", stateForms);
        }
        /// <summary>
        /// Used for both federal and state forms; each form starts on its own page under a new
        /// collapsed outline.
        /// </summary>
        private void addFormsToDoc(Document doc, string outlineTitle, Dictionary<string, CollatedFormData> collatedForms)
        {
            Page pg = null;
            Table tbl = null;

            //create a top-level outline in the PDF with the argument's title
            Outline outline = this.mDocumentOutline.ChildOutlines.Add(outlineTitle);
            outline.Expanded = false;

            //  go thru eache form and add it
            foreach (string formName in collatedForms.Keys)
            {
                // Only the very first page of the whole report gets the titled first-page header.
                // Once the federal forms have added pages, the first state form uses the regular
                // page header.
                if (this.ReportPageCount == 0)
                    pg = this.addFirstPage(doc, "DISSOMASTER TAX FORMS",
                        this.mCaseData.Year.ToString() + " " + ((this.mProposed) ? "Proposed" : "Guideline") + " (Yearly)", false, out tbl);
                else
                    pg = this.addPage(doc, out tbl);

                CollatedFormData form = collatedForms[formName];
                //        write to Doc, top of which is stored in the tbl var
                float top = tbl.Y + tbl.Height + this.mDefaultVSpacing;
                this.addFormToDoc(doc, pg, outline, top, form);
            }
        }

        private string createTaxFormTitle(CollatedFormData form)
        {
            return "";
        }

        /// <summary>
        /// Writes one form starting at top on pg: a centred title, then a table sized to reach down
        /// to mFooterTop. Rows that don't fit are carried onto new pages until none remain.
        /// </summary>
        private void addFormToDoc(Document doc, Page pg, Outline outline, float top, CollatedFormData form)
        {
            // Spacing is added again, so the title sits two default spacings below the page
            // header.
            float curY = top + this.mDefaultVSpacing;
            //  write title
            TextArea formTitle = new TextArea(form.Name, pg.Dimensions.LeftMargin, curY, pg.Dimensions.Body.Width, 10f, Font.TimesBold);
            formTitle.Align = TextAlign.Center;
            pg.Elements.Add(formTitle);


            curY = formTitle.Y + formTitle.Height + this.mDefaultVSpacing;
            // The table fills the space from the title down to the footer. If mFooterTop were 700,
            // curY 120 and the spacing 7, the height would be 573.
            float height = this.mFooterTop - curY - this.mDefaultVSpacing;
            //prepare table
            Table tbl = new Table(0F, curY, pg.Dimensions.Body.Width, height);
            
            
            // text column width
            float descCol = 324F;
            // The widths are fixed here and ignore mDefaultColWidths: 54 + 324 + 72 + 72 gives 522
            // points in total.
            tbl.Columns.Add(54F);
            tbl.Columns.Add(descCol);
            tbl.Columns.Add(72F);
            tbl.Columns.Add(72F);

            // tableHaeder 
            Row r = tbl.Rows.Add();
            r.Cells.Add("#", Font.TimesBold, 12f);
            r.Cells.Add("Description", Font.TimesBold, 12f);
            // Partners[0] and Partners[1] must both exist; their NameOrRole values become the
            // headings of the two value columns.
            r.Cells.Add(this.mCaseData.Partners[0].NameOrRole, Font.TimesBold, 12f)
                .Align = CellAlign.Center;
            r.Cells.Add(this.mCaseData.Partners[1].NameOrRole, Font.TimesBold, 12f)
                .Align = CellAlign.Center;



            foreach (CollatedFormLine line in form.Data)
            {
                r = tbl.Rows.Add();
                r.Cells.Add(line.Label);
                // The description is wrapped in formatted-text markup at 11 points so that
                // annotations can follow it in the same cell.
                string cellText = String.Format("<P><FONT PointSize='{0}'>{1}</FONT></P>",
                    11,
                    line.Description);
                
                // For partner index 0 and then 1, each annotation is appended as an indented
                // italic paragraph that starts with that partner's name. A null list adds nothing.
                for (int i = 0; i <= 1; i++)
                {
                    
                    List<string> annotations = line.GetAnnotation(i);
                    if  (annotations != null)
                    {
                        foreach (string notes in annotations)
                        {
                            cellText += String.Format("<P Indent='18'><FONT PointSize='9.5'><I>{0}: {1}</I></FONT></P>",
                            (this.mCaseData.Partners[i].NameOrRole),
                            (notes));
                        }
                    }
                    
                }
                //create the larget column for the text
                FormattedTextArea fta = new FormattedTextArea(cellText,0f, 0f, descCol, 18f,
                            new FormattedTextAreaStyle(this.mDefaultFontFamily, this.mDataFontSize, false));
                //get its actual height
                fta.Height = fta.GetRequiredHeight();
                //add it
                r.Cells.Add(fta);
                //do the same for tax payer columns, because they can have more than one line
                for (int i = 0; i <= 1; i++)
                {
                    // Values[0] and Values[1] line up with the Partners[0] and Partners[1] header
                    // columns.
                    Cell c = r.Cells.Add(SupportResultsToolkit.formatTaxVal(line.Values[i]));
                    c.Align = CellAlign.Center;
                }
            }
            // The bookmark points to the top of the form's first page; a null outline skips
            // bookmarking.
            if (outline != null)
                pg.Elements.Add(new Bookmark(form.Name, 0F, 0F, outline));
            pg.Elements.Add(tbl);
            
            // GetOverflowRows returns the rows that didn't fit, or null once everything fits,
            // which ends the loop below.
            tbl = tbl.GetOverflowRows();

            while (tbl != null)
            {
                Table hdr = null;
                Page overflowPg = addPage(doc, out hdr);
                curY = hdr.Y + hdr.Height + this.mDefaultVSpacing;

                //  write title header
                TextArea formTitleHeader = new TextArea(form.Name + ", cont'd", pg.Dimensions.LeftMargin, curY, pg.Dimensions.Body.Width, 10f, Font.TimesBold);
                formTitleHeader.Align = TextAlign.Center;
                overflowPg.Elements.Add(formTitleHeader);

                // The leftover table is moved below the continuation title and resized to end at
                // the footer again.
                tbl.Y = formTitleHeader.Y + formTitleHeader.Height + this.mDefaultVSpacing;
                tbl.Height = this.mFooterTop - tbl.Y - this.mDefaultVSpacing;

                overflowPg.Elements.Add(tbl);
                tbl = tbl.GetOverflowRows();
            }
        }

        /// <summary>
        /// Get the appropriate collated fed forms, indicated by the user in the UI
        /// </summary>
        private Dictionary<string, CollatedFormData> getCollatedFedForms(TaxFormsReport.CalcStage stage)
        {
            // A partner whose federal taxes are turned off gets a null package, so collation sees
            // that partner as having no forms.
            bool p1FedTaxes = mCaseData.P1Composite.IncludeFederalTaxes;
            bool p2FedTaxes = mCaseData.P2Composite.IncludeFederalTaxes;
            TaxPackage p1Pkg = null;
            TaxPackage p2Pkg = null;

            // The same results source as Generate's label, so the forms match the heading.
            ISupportResults results = (this.mProposed) ? this.mCaseData.OptResults : this.mCaseData.GdlResults;
            // FamilySupportResults exposes Finances directly, so the stage argument has no effect
            // on this branch.
            if (results is west.familysupport.FamilySupportResults)
            {
                p1Pkg = (p1FedTaxes) ? ((west.familysupport.FamilySupportResults)results).Finances.P1Finances.TaxPackage.UsTaxPackage : null;
                p2Pkg = (p2FedTaxes) ? ((west.familysupport.FamilySupportResults)results).Finances.P2Finances.TaxPackage.UsTaxPackage : null;
            }
            else
            {
                west.support.IGdlSupportFinances finances = null;

                // this should be fine in the context of Gdl.
                // Gdl has ComposedGdlSupportResults, MultiGdlSupportResults, SimpleGdlSupportResults
                if (stage == TaxFormsReport.CalcStage.Final)
                {
                    finances = ((west.support.IGdlSupportResults)results).Finances;
                }
                else if (stage == CalcStage.Presupport)
                {
                    finances = ((IGdlSupportResults)results).PresupportFinances;
                }

                p1Pkg = (p1FedTaxes) ? finances.P1Finances.TaxPackage.UsTaxPackage : null;
                p2Pkg = (p2FedTaxes) ? finances.P2Finances.TaxPackage.UsTaxPackage : null;
            }
            // Merges the two partners' packages into a dictionary keyed by form name, which
            // Generate and the JSON writers both read.
            return SupportResultsToolkit.collateTaxFormData(this.mUsedFormsOnly, p1Pkg, p2Pkg);
        }

        /// <summary>
        /// Get the appropriate STATE collated forms, indicated by the user in the UI
        /// </summary>
        private Dictionary<string, CollatedFormData> getCollatedStateForms(TaxFormsReport.CalcStage stage)
        {
            // Mirrors getCollatedFedForms, but reads the state include flags and StateTaxPackage.
            bool p1StateTaxes = mCaseData.P1Composite.IncludeStateTaxes;
            bool p2StateTaxes = mCaseData.P2Composite.IncludeStateTaxes;
            TaxPackage p1Pkg = null;
            TaxPackage p2Pkg = null;

            ISupportResults results = (this.mProposed) ? mCaseData.OptResults : mCaseData.GdlResults;
            if (results is west.familysupport.FamilySupportResults)
            {
                p1Pkg = (p1StateTaxes) ? ((west.familysupport.FamilySupportResults)results).Finances.P1Finances.TaxPackage.StateTaxPackage : null;
                p2Pkg = (p2StateTaxes) ? ((west.familysupport.FamilySupportResults)results).Finances.P2Finances.TaxPackage.StateTaxPackage : null;
            }
            else
            {
                west.support.IGdlSupportFinances finances = null;

                // this should be fine in the context of Gdl because there are guards on the implimentation
                // Gdl has ComposedGdlSupportResults, MultiGdlSupportResults, SimpleGdlSupportResults
                if (stage == TaxFormsReport.CalcStage.Final)
                {
                    finances = ((IGdlSupportResults)results).Finances;
                }
                else if (stage == TaxFormsReport.CalcStage.Presupport)
                {
                    finances = ((IGdlSupportResults)results).PresupportFinances;
                }

                p1Pkg = (p1StateTaxes) ? finances.P1Finances.TaxPackage.StateTaxPackage : null;
                p2Pkg = (p2StateTaxes) ? finances.P2Finances.TaxPackage.StateTaxPackage : null;
            }
            return SupportResultsToolkit.collateTaxFormData(this.mUsedFormsOnly, p1Pkg, p2Pkg);
        }
        /// <summary>
        /// for writing stateTaxForm to jsonWriter 
        /// </summary>
        /// <param name="w"> writer to wrtie to </param>
        /// <param name="k"> key of the property as string to write </param>
        /// <param name="v">value associated with the key to write</param>
        internal LitJson.JsonWriter WriteProperty(LitJson.JsonWriter w, string k, string v)
        {
            w.WritePropertyName(k);
            w.Write(v);
            return w;
        }
        /// <summary>
        /// Produces an array of two group objects, federal then state, each shaped like
        /// {"id":"gdl-FedForms","text":"Federal","children":[...]}. FormToSelect and the include
        /// flags do not affect this output.
        /// </summary>
        internal LitJson.JsonWriter WriteFedAndStateTaxFormJSON(LitJson.JsonWriter jw)
        {

            // have the support results figured out do the collations of feds slash and states;
            var federalForms = getCollatedFedForms(CalcStage.Final).Values;
            var stateForms = getCollatedStateForms(CalcStage.Final).Values;

            jw.WriteArrayStart();
            WriteCollatedTaxForms(jw,federalForms,"FedForms","Federal");
            WriteCollatedTaxForms(jw,stateForms,"StateForms","State");
            jw.WriteArrayEnd();

            return jw;
        }
        /// <summary>
        /// The id argument also becomes part of each child's id, tying every form node to its
        /// group.
        /// </summary>
        private void WriteCollatedTaxForms(LitJson.JsonWriter jw, Dictionary<string, CollatedFormData>.ValueCollection forms, string id,string text)
        {
            jw.WriteObjectStart();
            this.WriteProperty(jw, "id",this.Prefix+"-" + id);
            this.WriteProperty(jw,"text",text);
            jw.WritePropertyName("children");
            jw.WriteArrayStart();
            foreach (CollatedFormData item in forms)
            {
                this.WriteNode(jw,item, id);
            }

            jw.WriteArrayEnd();
            jw.WriteObjectEnd();
        }
        private void WriteNode(LitJson.JsonWriter jw, CollatedFormData item, string fedOrState)
        {
            jw.WriteObjectStart();
            // Joins the prefix, the group id and the form's ID with hyphens, e.g.
            // "gdl-StateForms-" followed by item.ID. Nodes carry no children array.
            this.WriteProperty(jw,"id", string.Format("{0}-{1}-{2}",this.Prefix,fedOrState,item.ID));
            this.WriteProperty(jw, "text",item.Name);

            jw.WriteObjectEnd();
        }
        /// <summary>
        /// Selects which finances the guideline branch of the collation methods reads.
        /// </summary>
        private enum CalcStage
        {
            Presupport,
            Final
        }
    }
}

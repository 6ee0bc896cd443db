/*
 * Connects the Windows Forms host to HTML pages shown in browser-hosted views. The controller is
 * set as each browser's ObjectForScripting, so page script can call its public methods to read
 * values, edit children, custom properties and timeshare schedules, and start a calculation; most
 * of these return JSON strings. In the other direction it pushes case data into the DOM through
 * elements that carry a dmid attribute. It calls page script through the page's $D2Dispatch
 * function, either with {"msg": ...} notifications for handleMessage or with callback objects for
 * d2.execCallback. Model events for a new case, a new jurisdiction, a finished calculation and
 * changed data drive title refreshes, DOM updates and these messages. Most operations that span
 * all views go through eachView, which visits only views whose browser has finished loading.
 */
using System;
using System.Reflection;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using System.Web;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using LitJson;
using System.IO;
using west.util;
using west.tax;
using west.support;
using west.support.timeshare;

using west.familysupport;

namespace west.forms
{
	/// <summary>
	/// ComVisible is required because the instance is handed to WebBrowser.ObjectForScripting in
	/// htmlView_DocumentLoaded; its public methods are then reachable from page script as
	/// window.external.
	/// </summary>
	[ComVisible(true)]
	public class DmHtmlViewController : DmControllerBase
	{
        /// <summary>
        /// Callback that eachView applies to each view whose browser has finished loading.
        /// </summary>
        protected delegate void ViewVisitor(IHtmlView v);
        /// <summary>
        /// Message names that sendMessage wraps as {"msg": name} and passes to the page's
        /// handleMessage function through $D2Dispatch.
        /// </summary>
        private static readonly string MsgBeforeChildrenChanged = "beforeChildrenChanged";
        private static readonly string MsgAfterChildrenChanged = "afterChildrenChanged";
        private static readonly string MsgBeforeUpdateDom = "beforeUpdateDom";
        private static readonly string MsgAfterUpdateDom = "afterUpdateDom";
        private static readonly string MsgCalculationStarting = "calculationStarting";
        private static readonly string MsgCaseCalculated = "caseCalculated";
        private static readonly string MsgLostFocus = "lostFocus";
        
		/// <summary>
		/// The primary view must implement IHtmlView, because the cast in the body is unchecked.
		/// Model handlers are subscribed here before any view is added.
		/// </summary>
		public DmHtmlViewController(CaseModel model, Form primaryView, Form mainForm)
            : base(model, primaryView, mainForm)
		{
            registerEventHandlers();
            ((IHtmlView)PrimaryView).LoseFocus += new HtmlViewTypes.HtmlViewEvent(mPrimaryView_LoseFocus);
		}

        /// <summary>
        /// When the primary view loses focus, the page is told so it can react to leaving the field
        /// being edited.
        /// </summary>
        void mPrimaryView_LoseFocus(IHtmlView view)
        {
            commitActiveInputElement();
        }

        /// <summary>
        /// The base commit runs first, and then the page receives lostFocus for its active input.
        /// </summary>
        public override void commit()
        {
            base.commit();
            commitActiveInputElement();
        }

        /// <summary>
        /// The message is sent only when the primary view has a document and its browser reports
        /// Complete; otherwise the call does nothing.
        /// </summary>
        public void commitActiveInputElement()
        {
            if( PrimaryHtmlView.Document != null && PrimaryHtmlView.Browser.ReadyState == WebBrowserReadyState.Complete)
                sendMessage(PrimaryHtmlView.Document, MsgLostFocus);
        }

        /// <summary>
        /// Always reports false to any script that asks.
        /// </summary>
        public bool debugMode()
        {
            return false;
        }

		/// <summary>
		/// Returns null when the primary view is not an IHtmlView.
		/// </summary>
		public IHtmlView PrimaryHtmlView {
			get { return PrimaryView as IHtmlView; }
		}

		/// <summary>
		/// The control must implement IHtmlView, because the result of the "as" cast is used
		/// without a null check. DisplayUrl is set to the skin URL for the current theme and page
		/// name, and htmlView_DocumentLoaded later compares loaded documents against it.
		/// </summary>
		public override void AddView(Control formView, string viewName, string htmlPageName)
		{
            base.AddView(formView, viewName, htmlPageName);
			IHtmlView view = formView as IHtmlView;
            view.ViewClosing += new HtmlViewTypes.HtmlViewEvent(webView_ViewClosing);
            view.DocumentLoaded += new HtmlViewTypes.HtmlDocEvent(htmlView_DocumentLoaded);
            setViewUrl(view, mModel.ActiveModule.GetSkinUrl(CurrentTheme, htmlPageName) );
            UpdateViewTitles();
		}

		/// <summary>
		/// Removing a handler with a new delegate instance works because delegates with the same
		/// target and method compare equal. Clearing ObjectForScripting cuts the page script off
		/// from this controller.
		/// </summary>
		public override void RemoveView(Control view)
		{
            base.RemoveView(view);
			IHtmlView htmlView = view as IHtmlView;
            htmlView.ViewClosing -= new HtmlViewTypes.HtmlViewEvent(webView_ViewClosing);
            htmlView.DocumentLoaded -= new HtmlViewTypes.HtmlDocEvent(htmlView_DocumentLoaded);
            htmlView.Browser.ObjectForScripting = null;
		}

        /// <summary>
        /// Script access is granted only when a document exists. Of the loaded documents, only the
        /// one whose URL matches the view's DisplayUrl gets its DOM filled. File URLs are compared
        /// by PathAndQuery and other URLs by AbsoluteUri, so a document with any other URL loaded
        /// in the view is skipped.
        /// </summary>
        private void htmlView_DocumentLoaded(IHtmlView view, HtmlDocument doc, Uri url)
        {
            if (doc != null)
                view.Browser.ObjectForScripting = this;

            if( ( url.IsFile && url.PathAndQuery == view.DisplayUrl ) ||
                (!url.IsFile && url.AbsoluteUri == view.DisplayUrl ) )
                UpdateView(view);

        }

		/// <summary>
		/// The views registered in mViews, which is keyed by the view controls.
		/// </summary>
		public ICollection HtmlViews
		{
			get { return mViews.Keys; }
		}

        #region AlabamaController Interface Methods

        /// <summary>
        /// Each of these bridge calls is forwarded to the main form only when it implements
        /// ICaseControl; otherwise the call does nothing.
        /// </summary>
        public void newCase(){
            if (mMainForm is ICaseControl)
                ((ICaseControl)mMainForm).NewCase();
        }

        public void saveCase(){
            if (mMainForm is ICaseControl)
                ((ICaseControl)mMainForm).SaveCase();
        }

        public void openCase(){
            if (mMainForm is ICaseControl)
                ((ICaseControl)mMainForm).OpenCase();
        }

        public void printCase(){
            if (mMainForm is ICaseControl)
                ((ICaseControl)mMainForm).PrintCase();
        }

        public void showReports(string initReportKey){
            if (mMainForm is ICaseControl)
                ((ICaseControl)mMainForm).ShowReports(initReportKey);
        }

        #endregion

        /// <summary>
        /// Returns the file name without directory or extension, or null when no path is set, so
        /// callers fall back to UNNAMED_CASE_NAME.
        /// </summary>
        public override string CaseName
        {
            get
            {
                if (this.mCaseFilePath != null && this.mCaseFilePath != "")
                    return Path.GetFileNameWithoutExtension(this.mCaseFilePath);
                else
                    return null;
            }
            // Keeps the current directory and replaces only the name. With no path yet, dir is "",
            // so the value "Smith" becomes "Smith" plus DM_FILE_EXTENSION. The ?? guards against
            // GetDirectoryName returning null for a root path.
            set
            {
                string dir = String.IsNullOrEmpty(this.mCaseFilePath) ? "" : Path.GetDirectoryName(this.mCaseFilePath);
                this.mCaseFilePath = Path.Combine(dir ?? "", value) + DM_FILE_EXTENSION;
                UpdateViewTitles();
            }
        }

        /// <summary>
        /// Builds one title base and applies it to every registered view. Each pending state adds a
        /// leading asterisk: a case named Smith that is modified since both calculation and save
        /// gives "**Smith". The report view gets the same base plus " reports".
        /// </summary>
        public override void UpdateViewTitles()
        {
            string caseName = this.CaseName;
            if (caseName == null)
                caseName = UNNAMED_CASE_NAME;

            // Case name plus properties
            StringBuilder sb = new StringBuilder();
            if (mModel.ModifiedSinceCalculation)
                sb.Append("*");
            if (mModel.ModifiedSinceSave)
                sb.Append("*");

            sb.Append(caseName);
            string titleBase = sb.ToString();

            ViewMeta viewMeta;
            foreach (IHtmlView htmlView in mViews.Keys)
            {
                viewMeta = mViews[(Control)htmlView];

                if (viewMeta.ViewName != null && viewMeta.ViewName != "")
                    sb.AppendFormat(" - {0}", viewMeta.ViewName);

                htmlView.SetViewTitle(titleBase);

            }

            if (this.mReportView != null)
                mReportView.SetViewTitle(titleBase + " reports");
        }

        private void setViewUrl(IHtmlView view, string url)
        {
            view.DisplayUrl = url;
        }

        /// <summary>
        /// Recomputes DisplayUrl for each loaded view from its stored page file name and the active
        /// module's skin for the current theme.
        /// </summary>
        protected override void updateJurisdictionUrl()
        {
            this.eachView(delegate(IHtmlView view)
            {
                ViewMeta viewMeta = mViews[(Control)view];
                setViewUrl(view, mModel.ActiveModule.GetSkinUrl(CurrentTheme, viewMeta.PageFileName));
            });
        }

        /// <summary>
        /// Views are visited in mViews key order. If a view's browser reports InvokeRequired,
        /// iteration stops there and no later view is visited. Views still loading are skipped.
        /// </summary>
        protected void eachView(ViewVisitor visitorFunc)
        {
            foreach (IHtmlView htmlView in mViews.Keys)
            {
                if (htmlView.Browser.InvokeRequired)
                    return;

                    if (htmlView.Browser.ReadyState == WebBrowserReadyState.Complete)
                        visitorFunc(htmlView);
            }
        }

        /// <summary>
        /// Returns the registered view whose Document equals doc, or null when no view holds that
        /// document.
        /// </summary>
        protected IHtmlView GetViewForDoc(HtmlDocument doc)
        {
            foreach (IHtmlView view in this.mViews.Keys)
            {
                if (view.Document == doc)
                    return view;
            }
            return null;
        }

        /// <summary>
        /// Runs when the model reports a new jurisdiction: view URLs are re-pointed first, then the
        /// calculation handler is subscribed.
        /// </summary>
        private void updateJurisdiction()
        {
            updateJurisdictionUrl();
            registerJurisdictionalHandlers();
        }

		/// <summary>
		/// Case-level handlers are subscribed last, because they attach to the SupportCase the
		/// model currently holds.
		/// </summary>
		protected void registerEventHandlers()
		{
            mModel.NewCase += new CaseModel.ModelEvent(mModel_NewCase);
            mModel.NewJurisdiction += new CaseModel.ModelEvent(mModel_NewJurisdiction);
            registerJurisdictionalHandlers();   // Register the jurisdictional handlers now
            registerCaseEventHandlers();
		}

        void mModel_NewSkin()
        {
            updateJurisdictionUrl();
        }

        protected void registerJurisdictionalHandlers()
        {
            mModel.Calculated += new CaseModel.ModelEvent(mModel_Calculated);
        }

        /// <summary>
        /// Attaches to the current SupportCase only, so a replacement case needs this called again,
        /// as mModel_NewCase does.
        /// </summary>
        protected void registerCaseEventHandlers()
        {
            mModel.SupportCase.DataChanged += new SupportCase.SupportCaseEvent(SupportCase_DataChanged);
        }

        #region UpdateViews

        /// <summary>
        /// UpdateViews, UpdateInputViews and refreshCaseData all end in the parameterless
        /// UpdateDomInputElements.
        /// </summary>
        public void UpdateViews()
        {
            UpdateInputViews();
        }

        public void UpdateInputViews()
        {
            UpdateDomInputElements();
        }

        public void refreshCaseData()
        {
            UpdateInputViews();
        }

        #endregion // UpdateViews

        /// <summary>
        /// Fills only this view's top document, and does nothing when it has none.
        /// </summary>
        public void UpdateView(IHtmlView view)
        {
            HtmlDocument doc = view.Document;

            if (doc != null)
                UpdateDomInputElements(doc);
        }

        /// <summary>
        /// The (document, parameter) shape lets this overload be passed to VisitDocuments; param is
        /// ignored.
        /// </summary>
        public void UpdateDomInputElements(HtmlDocument doc, object param)
        {
            UpdateDomInputElements(doc);
        }

        /// <summary>
        /// Writes model values into the DOM between beforeUpdateDom and afterUpdateDom messages.
        /// For input, span, a and textarea elements with a parsable dmid, the DMID is resolved to
        /// an object property and its string value is written, including the property index.
        /// Unresolvable DMIDs, or those whose value comes back null, are logged as warnings and the
        /// element is left unchanged.
        /// </summary>
        public void UpdateDomInputElements(HtmlDocument doc)
        {
            mLogger.Debug("UpdateDomInputElements invoked for {0}", doc.Url.AbsolutePath);

            sendMessage(doc, MsgBeforeUpdateDom);

            string[] inputTags = new string[] { "input", "span", "a", "textarea" };
            ObjectProperty op;

            string inputTagVal;
            foreach (string tag in inputTags)
            {
                foreach (FormElementInfo el in getElements(doc, tag))
                {
                    op = getObjectProperty(el.Dmid);
                    if (op != null)
                    {
                        inputTagVal = getPropertyValueStr(op.TargetObject, el.Dmid.Property.Name, el.Dmid.Property.Index);
                        if (inputTagVal != null)
                        {
                            el.SetValue(inputTagVal);
                        }
                        else
                        {
                            mLogger.Warn("UpdateDomInputElements cannot resolve the DMID '{0}'", el.Dmid);
                        }

                    }
                    else
                    {
                        mLogger.Warn("UpdateDomInputElements cannot resolve the DMID '{0}'", el.Dmid);
                    }
                }
            }

            // Do similar for select tags with enum properties
            string selectTagVal;
            // Select elements use the property name without an index, and their options are
            // rebuilt from the property's enum type with the current value selected.
            foreach (FormElementInfo fei in getElements(doc, "select"))
            {
                op = getObjectProperty(fei.Dmid);
                if (op != null)
                {
                    selectTagVal = getPropertyValueStr(op.TargetObject, fei.Dmid.Property.Name);
                    fei.SetOptionsFromEnum(op.Property, selectTagVal, mModel);
                }
                else
                {
                    mLogger.Warn("UpdateDomInputElements cannot resolve the DMID '{0}'", fei.Dmid);
                }
            }

            sendMessage(doc, MsgAfterUpdateDom);
        }

        /// <summary>
        /// Runs on every document of every loaded view through VisitDocuments.
        /// </summary>
        public void UpdateDomInputElements()
        {
            eachView(delegate(IHtmlView v)
            {
                v.VisitDocuments(this.UpdateDomInputElements, null);
            });
        }


        /// <summary>
        /// One row per FsTaxRecord. The two total columns are computed here: a deductible payment
        /// of 300 and a nondeductible payment of -120 print as 300, (120) and 180. The "#0" format
        /// rounds to whole numbers. The container's existing content is replaced.
        /// </summary>
        protected void renderSettlementPossibilitesTable(HtmlDocument doc, HtmlElement containerElement, FamilySupportResults results)
        {
            StringBuilder sb = new StringBuilder(1024);

            sb.Append("<table class='sptable'><thead>");
            sb.Append("<tr><td colspan='3'>Support</td><td colspan='3'>Net Spendable Income</td><td>Total</td></tr>");
            sb.Append("<tr><td>Deductible</td><td>Nondeductible</td><td>Total</td><td>Petitioner</td><td>Respondent</td><td>Total</td><td>Taxes</td></tr>");
            sb.Append("</thead><tbody>");

            foreach (FsTaxRecord rec in results.FsTaxTable)
            {
                // Each cell shows its own value; the format shows negatives in parentheses with no
                // decimals, e.g. -120 as (120).
                sb.AppendFormat("<tr><td>{0:#0;(#0)}</td><td>{1:#0;(#0)}</td><td>{2:#0;(#0)}</td><td>{3:#0;(#0)}</td><td>{4:#0;(#0)}</td><td>{5:#0;(#0)}</td><td>{6:#0;(#0)}</td></tr>",
                    rec.DeductiblePayment, rec.NondeductiblePayment, rec.DeductiblePayment + rec.NondeductiblePayment,
                    rec.NetSpendable[0], rec.NetSpendable[1], rec.NetSpendable[0] + rec.NetSpendable[1],
                    rec.TotalTax);
            }

            sb.Append("</tbody></table>");
            containerElement.InnerHtml = sb.ToString();
        }

        /// <summary>
        /// Each call appends a new div to the container rather than replacing its content. Forms
        /// are listed in the key order of the petitioner's package, and each key is looked up in
        /// the respondent's package.
        /// </summary>
        protected void renderTaxFormsTable(HtmlDocument doc, HtmlElement containerElement, string caption, TaxPackage p1Taxes, TaxPackage p2Taxes)
        {
            StringBuilder sb = new StringBuilder(1024);

            HtmlElement taxFormDiv = doc.CreateElement("div");

            sb.AppendFormat("<table class='taxFormTable'><caption>{0}</caption><thead>", caption);
            sb.Append("<tr><td>Form/Line</td><td>Petitioner</td><td>Respondent</td><tr>");
            sb.Append("</thead><tbody>");

            CTaxForm p1Form;
            CTaxForm p2Form;

            foreach (string key in p1Taxes.Forms.Keys)
            {
                sb.AppendFormat("<tr class='section L0 collapsed'><th colspan='3'>{0}</th></tr>", key);

                p1Form = p1Taxes.Forms[key];
                p2Form = p2Taxes.Forms[key];
                if (p1Form == null && p2Form == null)
                {
                    sb.AppendFormat("<tr class='L1'><th colspan='3'>This form was not used.</th></tr>");
                    continue;
                }

                // Now render each line
                int nLines = (p1Form != null ? p1Form.Lines.Length : p2Form.Lines.Length);
                for (int i = 0; i < nLines; i++)
                {
                    sb.AppendFormat("<tr class='L1'><th>{0}</th>", (p1Form != null ? p1Form.Lines[i].Label : p2Form.Lines[i].Label));

                    foreach (CTaxForm form in new CTaxForm[]{p1Form, p2Form})
                    {
                        // A side with no form shows "-" and gets the f_na class; otherwise the
                        // line value is shown unformatted through ToString.
                        string val = "";
                        if (form != null)
                        {
                            val = form.Lines[i].Value.ToString();
                        }
                        else
                            val = "-";

                        sb.AppendFormat("<td {0}>{1}</td>", form == null ? "class='f_na'" : "", val);
                    }
                    sb.Append("</tr>");
                }
            }

            sb.Append("</tbody></table>");
            taxFormDiv.InnerHtml = sb.ToString();

            // Now, we create a div, set the inner HTML, and append it to the container element
            containerElement.AppendChild(taxFormDiv);
        }

        /// <summary>
        /// The container is cleared once, so the federal table and then the state table are
        /// appended to an empty container. Partner finances are looked up by the petitioner and
        /// respondent ids.
        /// </summary>
        protected void renderTaxDetails(HtmlDocument doc, HtmlElement containerElement, IGdlSupportResults results)
        {
            containerElement.InnerHtml = "";

            PartnerSupportFinances p1Finances = results.GuidelineFinances.PartnerFinances[mModel.SupportCase.Petitioner.Id];
            PartnerSupportFinances p2Finances = results.GuidelineFinances.PartnerFinances[mModel.SupportCase.Respondent.Id];

            this.renderTaxFormsTable(doc, containerElement, "Federal Tax Forms", p1Finances.TaxPackage.UsTaxPackage, p2Finances.TaxPackage.UsTaxPackage);
            this.renderTaxFormsTable(doc, containerElement, "State Tax Forms", p1Finances.TaxPackage.StateTaxPackage, p2Finances.TaxPackage.StateTaxPackage);
        }

        #region JSON
        #region Helpers

        /// <summary>
        /// Every loaded view writes to the same stream in turn.
        /// </summary>
        public void WriteResultsHtml(Stream xmlOutStrm)
        {
            this.eachView(delegate(IHtmlView v)
            {
                v.WriteHtml(xmlOutStrm);
            });
        }

        /// <summary>
        /// Sets the element with id _results in doc through each loaded view.
        /// </summary>
        private void setResultsHtml(HtmlDocument doc, string resultsHtml)
        {
            this.eachView(delegate(IHtmlView v)
            {
                v.SetInnerHtml(doc, "_results", resultsHtml);
            });
        }

        /// <summary>
        /// Produces {"callback": name, "params": ...}. A non-null jsonParams is written by LitJson
        /// as a quoted JSON string, not as a nested object, so the page must parse it itself; null
        /// gives an empty object, as in {"callback":"onReconnectEvents","params":{}}.
        /// </summary>
        protected string makeCallbackParam(string callback, string jsonParams)
        {
            JsonWriter jw = new JsonWriter();
            jw.WriteObjectStart();
            jw.WriteProperty("callback", callback);
            jw.WritePropertyName("params");
            if(jsonParams != null)
                jw.Write(jsonParams);
            else
            {
                jw.WriteObjectStart();
                jw.WriteObjectEnd();
            }
            jw.WriteObjectEnd();
            return jw.ToString();
        }
        /// <summary>
        /// The results JSON reaches the page's onRenderResults callback through d2.execCallback.
        /// </summary>
        protected void renderResults(HtmlDocument doc, string jsonStr)
        {
            InvokeScript(doc, "d2.execCallback", makeCallbackParam("onRenderResults", jsonStr));
        }

        /// <summary>
        /// Broadcasts msg to the top document of every loaded view.
        /// </summary>
        protected void sendMessage(string msg)
        {
            eachView(delegate(IHtmlView v)
            {
                if (v.Browser.ReadyState == WebBrowserReadyState.Complete)
                    sendMessage(v.Browser.Document, msg);
            });
        }

        /// <summary>
        /// Same (document, parameter) shape as the visitor overloads; msg must be a string, or the
        /// cast throws.
        /// </summary>
        protected void sendMessage(HtmlDocument doc, object msg)
        {
            sendMessage(doc, (string)msg);
        }

        /// <summary>
        /// The page's handleMessage function receives a single argument, for example
        /// {"msg":"caseCalculated"}.
        /// </summary>
        protected void sendMessage(HtmlDocument doc, string msg)
        {
            JsonWriter jw = new JsonWriter();
            jw.WriteObjectStart();
            jw.WriteProperty("msg", msg);
            jw.WriteObjectEnd();

            InvokeScript(doc, "handleMessage", jw.ToString());
        }

        /// <summary>
        /// Matches the argument pack built by eachWindowExecScript: args[0] is the script name and
        /// args[1] an object[] of arguments, each converted with ToString. An empty or null args[1]
        /// dispatches the name alone.
        /// </summary>
        protected void InvokeScript(HtmlWindow win, object[] args)
        {
            List<string> strArgs = new List<string>();
            if (args.Length > 1 && args[1] != null)
                foreach (object param in (object[])args[1])
                        strArgs.Add(param.ToString());

            this.InvokeScript(win.Document, (string)args[0], strArgs.ToArray());
        }
        /// <summary>
        /// Lets callers pass one or more string arguments inline; all of them are sent in order
        /// after the method name.
        /// </summary>
        protected void InvokeScript(HtmlDocument doc, string method, string arg1, params string[] moreArgs)
        {
            List<string> args = new List<string>();
            args.Add(arg1);
            args.AddRange(moreArgs);
            InvokeScript(doc, method, args.ToArray());
        }

        /// <summary>
        /// Every call goes through the page's $D2Dispatch function, with the method name first and
        /// the arguments after it. Script errors are logged and not rethrown, so a page without the
        /// dispatcher does not break the caller.
        /// </summary>
        protected void InvokeScript(HtmlDocument doc, string method, string[] args)
        {
            try
            {
                mLogger.Debug("Calling script for window {0}: \"{1}\"", doc.Url.AbsolutePath, method);

                List<string> allArgs = new List<string>();
                allArgs.Add(method);
                allArgs.AddRange(args);

                doc.InvokeScript("$D2Dispatch", allArgs.ToArray());
            }
            catch (Exception e)
            {
                // Never ever ever silently fail.
                mLogger.Error("Exception during execution of {0}: {1} {2}", method, e.Message, e.StackTrace);
            }
        }

        #endregion

        #endregion // JSON

        /// <summary>
        /// Collects elements of one tag whose dmid attribute is non-empty and parses into a
        /// descriptor. Any exception for an element drops that element and scanning continues.
        /// </summary>
        protected virtual IList getElements(HtmlDocument doc, string tagName)
        {
            ArrayList dmInputs = new ArrayList();
            string dmId;
            DmidDesciptor desc;

            foreach (HtmlElement el in doc.GetElementsByTagName(tagName))
            {
                try
                {
                    dmId = el.GetAttribute("dmid");
                    if (dmId != null && dmId != "")
                    {
                        desc = DmidDesciptor.Parse(dmId);
                        if (desc != null)
                            dmInputs.Add(new FormElementInfo(el, desc));
                    }
                }
                catch (Exception)
                {
                }
            }

            return dmInputs;
        }

        private void setInnerText(HtmlDocument doc, string id, string val)
        {
            this.eachView(delegate(IHtmlView v)
            {
                v.SetInnerText(doc, id, val);
            });
        }

        /// <summary>
        /// Formats with two decimals in the current culture; for example 1234.5 becomes "1234.50".
        /// </summary>
        private void setInnerCurrency(HtmlDocument doc, string id, decimal val)
        {
            setInnerText(doc, id, String.Format("{0:0.00}", val));
        }

        /// <summary>
        /// propName names a property on the primary relationship, found by reflection. Only a
        /// property whose type is exactly CustomPropertyManager&lt;decimal&gt; gets a new entry,
        /// keyed by both partner ids, and the case is marked modified. Otherwise null is returned.
        /// </summary>
        protected CustomProperty<decimal> addSupportRelationshipCustomProperty(string propName)
        {
            PersonalRelationship rel = mModel.SupportCase.PrimaryRelationship;
            PropertyInfo propInfo = rel.GetType().GetProperty(propName);
            CustomProperty<decimal> prop = null;
            if (propInfo.PropertyType == typeof(CustomPropertyManager<decimal>))
            {
                CustomPropertyManager<decimal> cpm = (CustomPropertyManager<decimal>)propInfo.GetValue(rel, null);
                prop = cpm.Add(propName, new string[] { rel.Partner1.Id, rel.Partner2.Id });
                mModel.NotifyCaseModified(true);
            }
            return prop;
        }

        /// <summary>
        /// The DMID's property name selects the manager and its index is parsed as the Guid of the
        /// entry to remove. A non-Guid index throws FormatException.
        /// </summary>
        protected string removeSupportRelationshipCustomProperty(string id)
        {
            PersonalRelationship rel = mModel.SupportCase.PrimaryRelationship;
            DmidDesciptor desc = DmidDesciptor.Parse(id);
            PropertyInfo propInfo = rel.GetType().GetProperty(desc.Property.Name);
            if (propInfo.PropertyType == typeof(CustomPropertyManager<decimal>))
            {
                CustomPropertyManager<decimal> cpm = (CustomPropertyManager<decimal>)propInfo.GetValue(rel, null);
                cpm.Remove(new Guid(desc.Property.Index));
                mModel.NotifyCaseModified(true);
            }

            return createInputSideEffectJson(desc, true, true);
        }

        /// <summary>
        /// Empties the named manager when its type matches. The side-effect JSON is built from
        /// propName parsed as a DMID.
        /// </summary>
        protected string clearSupportRelationshipCustomProperties(string propName)
        {
            PersonalRelationship rel = mModel.SupportCase.PrimaryRelationship;

            PropertyInfo propInfo = rel.GetType().GetProperty(propName);
            if (propInfo.PropertyType == typeof(CustomPropertyManager<decimal>))
            {
                CustomPropertyManager<decimal> cpm = (CustomPropertyManager<decimal>)propInfo.GetValue(rel, null);
                cpm.Clear();
                mModel.NotifyCaseModified(true);
            }

            return createInputSideEffectJson(DmidDesciptor.Parse(propName), true, true);
        }

        /// <summary>
        /// Returns an array with one object per manager, in this order: NonTaxableIncomeManager,
        /// then OtherTaxableIncomeManager.
        /// </summary>
        public string getSupportRelationshipCustomProperties()
        {
            JsonWriter jw = new JsonWriter();
            jw.WriteArrayStart();
            writeSupportRelationshipCustomPropertyJson("NonTaxableIncomeManager", mModel.SupportCase.PrimaryRelationship.NonTaxableIncomeManager, jw);
            writeSupportRelationshipCustomPropertyJson("OtherTaxableIncomeManager", mModel.SupportCase.PrimaryRelationship.OtherTaxableIncomeManager, jw);
            jw.WriteArrayEnd();
            return jw.ToString();
        }

        public string getCustomProperties()
        {
            return getSupportRelationshipCustomProperties();
        }

        /// <summary>
        /// Writes {"name": ..., "properties": [{"description", "id", "values": [partner1,
        /// partner2]}]}, with values passed through display.
        /// </summary>
        protected void writeSupportRelationshipCustomPropertyJson(string name, CustomPropertyManager<decimal> cpm, JsonWriter jw)
        {
            PersonalRelationship rel = mModel.SupportCase.PrimaryRelationship;

            jw.WriteObjectStart();
            jw.WriteProperty("name", name);
            jw.WritePropertyName("properties");
            jw.WriteArrayStart();
            foreach (CustomProperty<decimal> prop in cpm.Properties)
            {
                jw.WriteObjectStart();
                jw.WriteProperty("description", prop.Description);
                jw.WriteProperty("id", prop.Id.ToString());
                jw.WritePropertyName("values"); jw.WriteArrayStart();
                jw.Write(display(prop[rel.Partner1.Id])); // values for two partner
                jw.Write(display(prop[rel.Partner2.Id]));
                jw.WriteArrayEnd();
                jw.WriteObjectEnd();
            }

            jw.WriteArrayEnd();
            jw.WriteObjectEnd();
        }


        /// <summary>
        /// Sends msg to the log at debug level.
        /// </summary>
        public void test(string msg)
        {
            logMessage(msg, "debug");
        }

        public bool CalculateOnChange
        {
            get { return mCalculateOnChange; }
            set { mCalculateOnChange = value; }
        }
        /// <summary>
        ///  Set the CalculateOnChange property. Need to be able to bind into Javascript, which does not support
        ///  properties, so we wrap it like this.
        /// </summary>
        /// <param name="val"></param>
        public void setCalculateOnChange(bool val)
        {
            CalculateOnChange = val;
        }
        /// <summary>
        /// Get the CalculateOnChange property. Need to be able to bind into Javascript, which does not support
        ///  properties, so we wrap it like this.
        /// </summary>
        /// <returns></returns>
        public bool getCalculateOnChange()
        {
            return CalculateOnChange;
        }

        public void onFocus(string id)
        {
        }

        public void onBlur(string id)
        {
        }

        /// <summary>
        /// Returns an array of {"code", "lvl", "msg"} objects, where lvl is the level enum name in
        /// lower case.
        /// </summary>
        public string getCaseMessages()
        {
            JsonWriter jw = new JsonWriter();
            jw.WriteArrayStart();
            foreach (SupportCaseMessage msg in mModel.SupportCase.Messages)
            {
                jw.WriteObjectStart();
                jw.WriteProperty("code", msg.Code);
                jw.WriteProperty("lvl", msg.Level.ToString().ToLower());
                jw.WriteProperty("msg", msg.Message);
                jw.WriteObjectEnd();
            }
            jw.WriteArrayEnd();
            return jw.ToString();
        }

        /// <summary>
        /// Results are rounded and expressed in the case's display period before being serialized,
        /// along with the optimized results.
        /// </summary>
        public string getResults()
        {
            SupportResultsToolkit srt = new SupportResultsToolkit();
            srt.Round = true;
            srt.TimePeriod = mModel.SupportCase.DisplayPeriod;
            return srt.toJson(mModel.SupportCase, mModel.Results, mModel.OptimizedResults);
        }

        public string getChangedSettings()
        {
            return SupportResultsToolkit.getChangedSettingsJson(mModel);
        }

        /// <summary>
        /// Sends fresh children JSON to the onUpdateChildren callback of every document in every
        /// loaded view.
        /// </summary>
        public void UpdateChildren()
        {
            this.eachView(delegate(IHtmlView v)
            {
                v.VisitDocuments(this.UpdateChildren, null);
            });
        }

        public void UpdateChildren(HtmlDocument doc, object param)
        {
            UpdateChildren(doc);
        }

        public void UpdateChildren(HtmlDocument doc)
        {
            mLogger.Debug("UpdateChildren invoked for {0}", doc.Url.AbsolutePath);
            InvokeScript(doc, "d2.execCallback", makeCallbackParam("onUpdateChildren", createChildrenJson()));
        }

        private void ChildManager_OnChangingChildren(SupportRelationshipEventArgs args)
        {
            sendMessage(MsgBeforeChildrenChanged);
        }

        private void ChildManager_OnChangedChildren(SupportRelationshipEventArgs args)
        {
            sendMessage(MsgAfterChildrenChanged);
        }

        /// <summary>
        /// Only op "get" returns data. Any other op returns a success value without doing anything,
        /// and a parse failure returns exception JSON with context childManager.
        /// </summary>
        public string childManager(string jsonConfig)
        {
            try
            {
                JsonData jd = JsonMapper.ToObject(jsonConfig);
                string op = (string)jd["op"];
                if (op == "get")
                    return createChildrenJson();
            }
            catch (Exception e)
            {
                return createExceptionJson("childManager", e);
            }
            return new JsonReturnValue(true).Complete();
        }

        /// <summary>
        /// A failed lookup or serialization of the child is returned as exception JSON instead of
        /// being thrown.
        /// </summary>
        public string getChild(string kidId)
        {
            try
            {
                SupportResultsToolkit srt = new SupportResultsToolkit();
                srt.Round = true;
                srt.TimePeriod = mModel.SupportCase.DisplayPeriod;

                return srt.childToJson(CaseComposite, CaseComposite[kidId], mModel.Results);
            }
            catch (Exception e)
            {
                return createExceptionJson("getChild", e);
            }
        }

        /// <summary>
        /// Children are serialized with rounding and the case's display period, like getResults.
        /// </summary>
        public string createChildrenJson()
        {
            SupportResultsToolkit srt = new SupportResultsToolkit();
            srt.Round = true;
            srt.TimePeriod = mModel.SupportCase.DisplayPeriod;

            return srt.childrenToJson(CaseComposite, mModel.Results);
        }

        #region TimeshareScheduleManager
        /// <summary>
        /// Dispatches on op: get, add, delete (params.id) or commit (params.schedules). An unknown
        /// op returns a plain success value. Any exception, including bad dates in a commit, comes
        /// back as exception JSON with context timeshareScheduleManager.
        /// </summary>
        public string timeshareScheduleManager(string jsonConfig)
        {
            try
            {
                JsonData jd = JsonMapper.ToObject(jsonConfig);
                string op = (string)jd["op"];
                if (op == "get")
                    return createTimeshareScheduleJson();
                else if (op == "add")
                    return addTimeshareSchedule();
                else if (op == "delete")
                    return deleteTimeshareSchedule((string)jd["params"]["id"]);
                else if (op == "commit")
                    return commitTimeshareSchedules(jd["params"]["schedules"]);
            }
            catch (Exception e)
            {
                return createExceptionJson("timeshareScheduleManager", e);
            }
            return new JsonReturnValue(true).Complete();
        }

        public string createTimeshareScheduleJson()
        {
            SupportResultsToolkit srt = new SupportResultsToolkit();
            srt.Round = true;
            srt.TimePeriod = mModel.SupportCase.DisplayPeriod;
            return srt.timeshareSchedulesToJson(mModel.SupportCase.TimeshareSchedules.Values);
        }

        /// <summary>
        /// Notifies the model of changed data, then returns side-effect JSON for the ::TimeWithNcp
        /// DMID.
        /// </summary>
        public string deleteTimeshareSchedule(string id)
        {
            mModel.SupportCase.RemoveTimeshareSchedule(id);
            mModel.NotifyCaseDataChanged();
            return createInputSideEffectJson("::TimeWithNcp", true, true);
        }
        /// <summary>
        /// Creates a new timeshare schedule and returns its id as JSON.
        /// </summary>
        public string addTimeshareSchedule()
        {
            // The model is notified before the id is serialized, so handlers see the new schedule
            // already added.
            TimeshareSchedule ts = mModel.SupportCase.AddTimeshareSchedule();
            mModel.NotifyCaseDataChanged();
            JsonWriter jw = new JsonWriter();
            jw.Write(ts.Id);
            return jw.ToString();
        }
        /// <summary>
        /// Takes a structure like:
        /// { "df1b24440":
        ///  { "dailytime":
        ///      {"2010": {"10": {"1":24, "2":24, "3":24, "4":24, "5":20.5, "6":20.5, "7":20.5}, "11": {"1":20.5, "2":20.5}}, "2011": {}},
        ///    "startDate": "2010-06-06",
        ///    "endDate":"2012-01-07"
        ///  }
        ///}
        /// </summary>
        public string commitTimeshareSchedules(JsonData schedules)
        {
            // Only days present in the JSON are overwritten; other days keep their values. Key
            // parsing or an impossible date such as month 13 throws, and the entries already
            // written before that point stay written.
            foreach (KeyValuePair<string, JsonData> kvSchedule in schedules)
            {
                TimeshareSchedule ts = CaseComposite.TimeshareSchedules[kvSchedule.Key];
                JsonData jdSchedule = kvSchedule.Value;
                JsonData jdDates = jdSchedule["dailytime"];

                // len(yyyy) = 4
                foreach (KeyValuePair<string, JsonData> kvYears in jdDates)
                {
                    int year = int.Parse(kvYears.Key);

                    // len(mm) = 1 or 2
                    foreach (KeyValuePair<string, JsonData> kvMonths in kvYears.Value)
                    {
                        int month = int.Parse(kvMonths.Key);
                        // len(dd) = 1 or 2
                        foreach (KeyValuePair<string, JsonData> kvDays in kvMonths.Value)
                        {
                            int day = int.Parse(kvDays.Key);
                            // Could possibly come back as either a double or an int with a decimal
                            DateTime dt = new DateTime(year, month, day);
                            // Hours are capped at 24 and stored as minutes: 20.5 becomes 1230 and
                            // 30 becomes 1440. The double path keeps fractional hours; the int
                            // path multiplies whole hours.
                            int minutes = 0;
                            if (kvDays.Value.IsDouble)
                                minutes = (int)(Math.Min(24.0d, (double)kvDays.Value) * 60);
                            else
                                minutes = Math.Min(24, (int)kvDays.Value) * 60;

                            ts.DailyTime[dt] = (decimal)minutes;
                        }
                    }
                }
            }
            mModel.NotifyCaseDataChanged();
            return createInputSideEffectJson("::TimeWithNcp", true, true);
        }
        #endregion
        /// <summary>
        /// Wraps a failure as a JsonReturnValue with success false and an exception object carrying
        /// the context and the message.
        /// </summary>
        public string createExceptionJson(string context, Exception e)
        {
            JsonReturnValue jrv = new JsonReturnValue(false);
            jrv.WritePropertyName("exception");
            jrv.WriteObjectStart();
            jrv.WriteProperty("context", context);
            jrv.WriteProperty("msg", e.Message);
            jrv.WriteObjectEnd();

            return jrv.Complete();
        }

        /// <summary>
        /// idList is comma separated; blank entries are dropped and each id is trimmed, so "a,
        /// b,,c" queries a, b and c. Ids whose value is null are left out. The finally block closes
        /// the object, so the writer is balanced even when the error is rethrown.
        /// </summary>
        public string getValues(string idList)
        {
            // This has to return as a JSON entity
            StringBuilder sb = new StringBuilder();
            JsonWriter jw = new JsonWriter(sb);
            jw.PrettyPrint = true;
            jw.WriteObjectStart();
            try
            {
                if (idList != null && idList.Length > 0)
                {
                    string[] ids = idList.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string id in ids)
                    {
                        string cId = id.Trim();
                        string val = getDmidValueStr(cId);
                        if (val != null)
                        jw.WriteProperty(cId, val);
                    }
                }
            }
            catch (Exception e)
            {
                mLogger.Error("Error getting value for {0}: {1}: {2}", idList, e.Message, e.StackTrace);
                throw;
            }
            finally
            {
                jw.WriteObjectEnd();
            }
            return sb.ToString();
        }

        #region Custom Properties

        /// <summary>
        /// A parent of "p1" or "p" selects Partner1; any other value selects Partner2. The before
        /// and after children messages bracket the addition, and the model is notified after that.
        /// </summary>
        public string addChild(string optionsJsonStr)
        {
            JsonData jd = JsonMapper.ToObject(optionsJsonStr);
            sendMessage(MsgBeforeChildrenChanged);

            string parent = (string)jd["parent"];
            bool hardship = (bool)jd["hardship"];

            Child newKid = null;

            Partner partner = parent == "p1" || parent == "p" ? mModel.SupportCase.PrimaryRelationship.Partner1 : mModel.SupportCase.PrimaryRelationship.Partner2;

            if (hardship)
                newKid = CaseComposite.AddHardshipChild(partner);
            else
                newKid = CaseComposite.AddGuidelineChild(partner);

            sendMessage(MsgAfterChildrenChanged);
            mModel.NotifyCaseDataChanged();
            return newKid.Id;
        }

        /// <summary>
        /// From JS, to remove a child from a support relationship. Strings
        /// are sent from controls because JSON is the lingua franca of both HtmlField and CustomProperty<decimal>.
        /// </summary>
        /// <param name="optionsJsonStr">JSON object {"id": childId, ... }</param>
        public void removeChild(string optionsJsonStr)
        {
            // The child is removed from its own parents' relationship, which may differ from the
            // primary one.
            JsonData jd = JsonMapper.ToObject(optionsJsonStr);
            string kidId = jd["id"].ToString();

            Child kid = mModel.SupportCase.AllChildren[kidId];
            PersonalRelationship rel = kid.Parents;
            rel.RemoveChild(kid);
            if (rel != mModel.SupportCase.PrimaryRelationship)
                sendMessage(MsgAfterChildrenChanged);

            mModel.NotifyCaseDataChanged();
        }

        #endregion // Custom Properties

        #region Case Properties

        /// <summary>
        /// Flips Monthly to Yearly and every other period to Monthly, then returns side-effect JSON
        /// for the case:DisplayPeriod DMID.
        /// </summary>
        public string toggleDisplayPeriod()
        {
            CaseComposite.DisplayPeriod = CaseComposite.DisplayPeriod == TimePeriod.Monthly ? TimePeriod.Yearly : TimePeriod.Monthly;
            mModel.NotifyCaseDataChanged();
            return createInputSideEffectJson(DmidDesciptor.Parse("case:DisplayPeriod"), true, true);
        }

        #endregion // Case Properties

        #region Logging

        /// <summary>
        /// Matching ignores case. A null or empty level logs as info, and an unrecognized level is
        /// dropped without logging.
        /// </summary>
        public void logMessage(string msg, string level)
        {
            if (level == null || level == "")
                mLogger.Info(msg);
            else if (level.ToLower().CompareTo("debug") == 0)
                mLogger.Debug(msg);
            else if (level.ToLower().CompareTo("info") == 0)
                mLogger.Info(msg);
            else if (level.ToLower().CompareTo("warn") == 0)
                mLogger.Warn(msg);
            else if (level.ToLower().CompareTo("error") == 0)
                mLogger.Error(msg);
            else if (level.ToLower().CompareTo("fatal") == 0)
                mLogger.Fatal(msg);
        }

        #endregion // Logging

        /// <summary>
        /// From JS, to add a new CustomProperty<decimal> to a specified manager on the current Alabama Support Relationship. Strings
        /// are sent from controls because JSON is the lingua franca of both HtmlField and CustomProperty<decimal>.
        /// </summary>
        /// <param name="propMgrName">Name of the custom property manager</param>
        /// <returns>The new property (an Id)</returns>
        public string addCustomProperty(string propMgrName)
        {
            // Assumes the manager exists: a null result from the helper throws at prop.Id.
            PersonalRelationship rel = mModel.SupportCase.PrimaryRelationship;
            CustomProperty<decimal> prop = addSupportRelationshipCustomProperty(propMgrName);

            // Set up the JSON to return
            JsonWriter jw = new JsonWriter();
            jw.WriteObjectStart();
            jw.WriteProperty("id", prop.Id.ToString());
            jw.WriteProperty("description", prop.Description);
            jw.WritePropertyName("values"); jw.WriteArrayStart();
            jw.Write(display(prop[rel.Partner1.Id]));
            jw.Write(display(prop[rel.Partner2.Id]));
            jw.WriteArrayEnd();
            jw.WriteObjectEnd();

            return jw.ToString();
        }

        /// <summary>
        /// From JS, to remove a CustomProperty<decimal> from a specified manager on the current Alabama Support Relationship. Strings
        /// are sent from controls because JSON is the lingua franca of both HtmlField and CustomProperty<decimal>.
        /// </summary>
        /// <param name="propDmid">DMID of the property to remove</param>
        /// <returns>The deleted property in a JSON object</returns>
        public string removeCustomProperty(string propDmid)
        {
            return removeSupportRelationshipCustomProperty(propDmid);
        }

        /// <summary>
        /// From JS, to clear all CustomProperty<decimal>s from a specified manager on the current Alabama Support Relationship. Strings
        /// are sent from controls because JSON is the lingua franca of both HtmlField and CustomProperty<decimal>.
        /// </summary>
        /// <param name="propMgrName">Name of the custom property manager</param>
        /// <returns>The deleted property in a JSON object</returns>    
        public string clearCustomProperties(string propMgrName)
        {
            return clearSupportRelationshipCustomProperties(propMgrName);
        }

        /// <summary>
        /// Gets the short descriptiom of an object property. Returns an empty string if it cannot.
        /// </summary>
        /// <param name="srcId">A String representing a DMID</param>
        /// <returns>The short description</returns>   
        public string getShortDescription(string srcId)
        {
            // Uses the first PropertyMetaAttrib found, including inherited ones, and falls back to
            // "" when the DMID does not resolve or has no such attribute.
            ObjectProperty op = getObjectProperty(srcId);
            if (op != null)
            {
                object[] attribs = op.Property.GetCustomAttributes(typeof(PropertyMetaAttrib), true);
                if (attribs != null && attribs.Length > 0)
                    return ((PropertyMetaAttrib)attribs[0]).ShortDescription;
            }
            return "";
        }

        #region case data change events

        /// <summary>
        /// A new case replaces the SupportCase, so case handlers are attached again before the DOM
        /// is refilled.
        /// </summary>
        void mModel_NewCase()
        {
            initSupportCase();
            registerCaseEventHandlers();
            UpdateDomInputElements();
        }

        void mModel_NewJurisdiction()
        {
            updateJurisdiction();
        }

        /// <summary>
        /// Refreshes the titles so the asterisk markers follow the model, then tells every loaded
        /// page that the case was calculated.
        /// </summary>
        private void mModel_Calculated()
        {
            UpdateViewTitles();
            sendMessage(MsgCaseCalculated);
        }

        /// <summary>
        /// Delegate invoked when asynchronous calculation completion
        /// </summary>
        public override void onAsyncCalcComplete()
        {
            // Completion can arrive off the UI thread. It is then passed to mAsyncCalcCompleted
            // through Invoke; otherwise the calculation flag is cleared before the titles are
            // rebuilt, so the calculation asterisk disappears.
            if (mMainForm.InvokeRequired)
                mMainForm.Invoke(mAsyncCalcCompleted);
            else
            {
                mModel.ModifiedSinceCalculation = false;
                UpdateViewTitles();
                sendMessage(MsgCaseCalculated);
            }
        }

        #endregion // case data change events

        #region AlabamaControllerInterface, "the bridge" 
        /// <summary>
        /// Pages get calculationStarting before the asynchronous calculation begins. The empty
        /// string returns at once, before the calculation finishes; completion arrives through
        /// onAsyncCalcComplete.
        /// </summary>
        public override string calculate()
        {
            sendMessage(MsgCalculationStarting);

            mModel.AsyncCalculate(new CaseModel.AsynCalcCompleted(onAsyncCalcComplete));
            return "";
        }

        #endregion // AlabamaControllerInterface

        #region Events
        /// <summary>
        /// Any data change can alter the modified markers, so the titles are rebuilt.
        /// </summary>
        private void SupportCase_DataChanged(object sender, SupportCaseEventArgs args)
        {
            UpdateViewTitles();
        }

        #endregion // Events

        #region WebView Events

        private void webView_ViewClosing(IHtmlView view)
        {
        }
        #endregion // WebView Events

        #region HTML Interactions
        /// <summary>
        /// With no extra arguments the pack holds an empty array, so each window receives
        /// $D2Dispatch("d2.startDebug").
        /// </summary>
        public void DebugJavascript()
        {
            eachWindowExecScript("d2.startDebug");
        }

        public void ReconnectJsEvents()
        {
            // Each window receives d2.execCallback with
            // {"callback":"onReconnectEvents","params":{}}.
            eachWindowExecScript("d2.execCallback", makeCallbackParam("onReconnectEvents", null));
        }

        public void ReconnectJsEvents(IHtmlView htmlView)
        {
            eachWindowExecScript(htmlView, "d2.execCallback", makeCallbackParam("onReconnectEvents", null));
        }

        protected void eachWindow(IHtmlView htmlView, WindowVisitor func, object[] parms)
        {
            htmlView.VisitWindows(func, parms);
        }

        protected void eachWindow(WindowVisitor func, object[] parms)
        {
            this.eachView(delegate(IHtmlView v)
            {
                v.VisitWindows(func, parms);
            });
        }

        /// <summary>
        /// Packs the script name and its arguments into one object[], which
        /// InvokeScript(HtmlWindow, object[]) unpacks for each window of this view. Any exception
        /// is logged instead of thrown.
        /// </summary>
        protected void eachWindowExecScript(IHtmlView htmlView, string script, params object[] args)
        {
            try
            {
                eachWindow(htmlView, this.InvokeScript, new object[] { script, args });
            }
            catch (Exception e)
            {
                // Never ever ever silently fail.
                mLogger.Error("Exception during call to eachWindowExecScript: {0} {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Same as the single-view overload, but across every window of every loaded view.
        /// </summary>
        protected void eachWindowExecScript(string script, params object[] args)
        {
            try
            {
                eachWindow(this.InvokeScript, new object[] { script, args });
            }
            catch (Exception e)
            {
                // Never ever ever silently fail.
                mLogger.Error("Exception during call to eachWindowExecScript: {0} {1}", e.Message, e.StackTrace);
            }
        }
        #endregion // HTML Interactions
    }
}

/*
 * Abstract base for one jurisdiction's tax computation for one year, with the actual tax figures
 * left to subclasses. It keeps tax forms by name, notes attached to individual form lines, payer
 * liabilities, a filing status, a bracket and a multiplier. Subclasses fill mForms and compute
 * results, and Annotate records explanations against lines. Clear resets forms and notes between
 * runs, and the getComputationDetails methods write forms, lines and notes out as XML or JSON.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using west.tax.us;



using west.tax.state;

using LitJson;
using west.util;

namespace west.tax {
    [Serializable]
    public abstract class TaxPackage {
        protected int mYear;
        /// <summary>
        /// Differs from mYear only through the three-argument constructor; the two-argument one
        /// sets both to the same year.
        /// </summary>
        protected int mBaseYear;
        private Jurisdiction mJuris;

        /// <summary>
        /// Maps a figure name to a delegate; getTaxFigure invokes it on each call, so the value
        /// reflects the forms' state at that moment.
        /// </summary>
        protected Dictionary<String, west.util.Func<decimal>> mFormLineMap;

        private FilingStatus mFilingStatus;

        protected Dictionary<String, CTaxForm> mForms = new Dictionary<string, CTaxForm>();

        /// <summary>
        /// Liability amounts keyed by string, exposed directly through PayerLiability and not reset
        /// by Clear.
        /// </summary>
        protected Dictionary<String, decimal> mPayerLiability = new Dictionary<string, decimal>();

        public abstract decimal TaxLiability { get; }
        public abstract decimal IncomeTaxDue { get; }

        public abstract decimal IncomeTax { get; }
        public abstract decimal WageTaxes { get; }
        public abstract decimal PrimaryWageTaxes { get; }
        public abstract decimal SpouseWageTaxes { get; }
        public abstract decimal GetCredit(String creditName);


        protected Dictionary<FormLine, List<string>> mAnnotations = new Dictionary<FormLine,List<string>>();
        protected Bracket mIncomeTaxBracket;

        private double mMultiplier = 1.0;

        public TaxPackage(Jurisdiction juris, int year) {
            mBaseYear = mYear = year;
            mJuris = juris;
        }

        public TaxPackage(Jurisdiction juris, int year, int baseyear) {
            mYear = year;
            mBaseYear = baseyear;
            mJuris = juris;
        }

        public int Year {
            get {
                return mYear;
            }
        }

        public Jurisdiction Juris {
            get {
                return mJuris;
            }
        }

        public virtual bool UsingAmt {
            get { return false; }
        }


        public virtual Dictionary<string, CTaxForm> Forms {
            get {
                return mForms;
            }
        }

        public Dictionary<FormLine, List<string>> Annotations {
            get { return mAnnotations; }
        }

        /// <summary>
        /// Creates the list for a line on its first note, so a line can carry several messages in
        /// the order they were added.
        /// </summary>
        public void Annotate(FormLine l, String message) {
            List<string> myAnn = null;
            if (mAnnotations.ContainsKey(l)) {
                myAnn = mAnnotations[l];
            } else {
                mAnnotations[l] = myAnn = new List<String>();
            }
            myAnn.Add(message);
        }

        public virtual List<String> FormNames {
            get {
                // Returns a copy of the keys, so changing the list does not add or remove forms.
                return new List<String>(mForms.Keys);
            }
        }

        public virtual CTaxForm this[String name] {
            get {
                // An unknown name makes the dictionary throw KeyNotFoundException.
                return mForms[name];
            }
        }

        public virtual object TaxData {
            get;
            set;
        }

        /// <summary>
        /// Resets every form and drops all annotations; year, filing status, payer liabilities,
        /// bracket and multiplier keep their values.
        /// </summary>
        public virtual void Clear() {
            foreach (CTaxForm f in mForms.Values) {
                f.Clear();
            }
            mAnnotations.Clear();
        }

        public FilingStatus FilingStatus {
            set { mFilingStatus = value; }
            get { return mFilingStatus; }
        }

        public Dictionary<string, decimal> PayerLiability {
            get {
                return mPayerLiability;
            }
        }

        public virtual decimal EffectiveTaxRate {
            get {
                // Fixed 10% default for packages that do not override it.
                return .1M;
            }
        }

        public virtual Bracket IncomeTaxBracket {
            get { return mIncomeTaxBracket; }
            set { mIncomeTaxBracket = value; }
        }

        public double Multiplier {
            get { return mMultiplier; }
            set { mMultiplier = value; }
        }

        /// <summary>
        /// Writes one taxDetails element with juris, year and baseyear attributes. For every form
        /// it adds the name, the used flag and one l element per line, holding the value's text and
        /// its runtime type name; annotations are not included.
        /// </summary>
        public virtual void getComputationDetails(XmlWriter xw) {
            xw.WriteStartElement("taxDetails");
            xw.WriteAttributeString("juris", Juris.ToString());
            xw.WriteAttributeString("year", String.Format("{0}", mYear));
            xw.WriteAttributeString("baseyear", String.Format("{0}", mBaseYear));
            xw.WriteStartElement("forms");
            foreach (CTaxForm form in mForms.Values) {
                xw.WriteStartElement("form");
                xw.WriteAttributeString("name", form.Name);
                xw.WriteAttributeString("used", form.Used.ToString());
                xw.WriteStartElement("lines");
                foreach (FormLine l in form.Lines) {
                    xw.WriteStartElement("l");
                    xw.WriteAttributeString("label", l.Label);
                    xw.WriteAttributeString("type", l.Value.GetType().Name);
                    xw.WriteString(l.Value.ToString());
                    xw.WriteEndElement();
                }
                xw.WriteEndElement();
                xw.WriteEndElement();
            }
            xw.WriteEndElement();
            xw.WriteEndElement();
        }


        public virtual void getCustomComputationDetails(JsonWriter w) {

        }

        /// <summary>
        /// Writes flat properties straight into the JSON object the caller has already opened.
        /// Subclasses then add their own through getCustomComputationDetails before the forms
        /// object is written.
        /// </summary>
        public virtual void getComputationDetails(JsonWriter w, ComputationDetailOptions options) {
            w.WriteProperty("juris", Juris.ToString());
            w.WriteProperty("year", String.Format("{0}", mYear));
            w.WriteProperty("baseyear", String.Format("{0}", mBaseYear));
            w.WriteProperty("calculated", true);
            w.WriteProperty("usedAmt", UsingAmt);
            // IncomeTaxBracket must be set before this call, since its Rate is read here.
            w.WriteProperty("bracket", IncomeTaxBracket.Rate);

            getCustomComputationDetails(w);

            // filter on forms used, if not options.GetForms
            List<String> formsUsed = new List<string>() { "Form1040", "Form540", "Form8959", "Form8960" };

            // Because the list above holds four ids, this test always passes and a forms object is
            // always written. With GetForms false, only forms whose Id is in the list appear
            // inside it.
            if (options.GetForms || formsUsed.Count > 0) {
                w.WritePropertyName("forms");
                w.WriteObjectStart();
                foreach (CTaxForm form in mForms.Values) {
                    if(form == null)
                        continue;
                    if (formsUsed.Contains(form.Id) || options.GetForms) {
                        w.WritePropertyName(form.Id);
                        w.WriteObjectStart();
                        w.WriteProperty("name", form.Name);
                        w.WriteProperty("used", form.Used);
                        w.WritePropertyName("lines");
                        w.WriteObjectStart();
                        foreach (FormLine l in form.Lines) {
                            w.WritePropertyName(l.Label);
                            w.WriteObjectStart();
                            w.WriteProperty("type", l.Value.GetType().Name);
                            w.WritePropertyName("value");
                            Type t = l.Value.GetType();
                            // Decimal, float and int values go out as JSON numbers; any other type
                            // is written as its ToString text.
                            if (t == typeof(decimal)) {
                                w.Write((decimal)l.Value);
                            } else if (t == typeof(float)) {
                                w.Write((float)l.Value);
                            } else if (t == typeof(int)) {
                                w.Write((int)l.Value);
                            } else {
                                w.Write(l.Value.ToString());
                            }
                            // The line's notes appear as an "anno" array of strings only when at
                            // least one was recorded.
                            if(mAnnotations.ContainsKey(l)) {
                                w.WritePropertyName("anno");
                                w.WriteArrayStart();
                                foreach(string s in mAnnotations[l]) {
                                    w.Write(s);
                                }
                                w.WriteArrayEnd();
                            }
                            w.WriteObjectEnd();
                        }
                        w.WriteObjectEnd();
                        w.WriteObjectEnd();
                    }
                }
                w.WriteObjectEnd();
            }
        }

        /// <summary>
        /// Applies the state rate to the share the federal rate leaves: a federal 0.25 and state
        /// 0.093 give 0.75 × 0.093 + 0.25 = 0.31975.
        /// </summary>
        public static decimal CombinedMarginalTaxBracket(Bracket state, Bracket federal) {
            return (1 - federal.Rate) * state.Rate + federal.Rate;
        }

        public decimal getTaxFigure(string s) {
            // Throws KeyNotFoundException when no delegate is registered under s.
            return mFormLineMap[s]();
        }

    }
}

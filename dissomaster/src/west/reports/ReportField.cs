/*
 * Wraps a DynamicPDF form field and gives it a readable type name by testing it against the
 * library's field classes.
 */
using ceTe.DynamicPDF.Forms;



namespace west.reports

{
    class ReportField

    {

        #region member variables

        private FormField mField;

        #endregion



        #region constructors

        public ReportField(FormField f)
        {
            this.mField = f;
        }

        #endregion

        #region properties

        public FormField Field
        {
            get { return mField; }
        }
        #endregion
        #region functions
        /// <summary>
        /// The checks run in order and the first match wins. Any field that is not a text, button,
        /// choice or signature field falls through to Container Field, and so does a null field,
        /// since the is tests are false for null.
        /// </summary>
        public string GetFieldType()
        {
            //just tells us what kind of field we are dealing with.

            if (mField is TextField)
                return "Text Field";
            else if (mField is ButtonField)
            {
                return "Button Field";
            }
            else if (mField is ChoiceField)
            {
                return "Choice Field";
            }
            else if (mField is SignatureField)
            {
                return "Signature Field";
            }
           



            return "Container Field";

        }
        #endregion
    }
}

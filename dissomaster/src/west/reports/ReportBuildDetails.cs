/*
 * Holds a template file path fixed at construction and a flag that callers can set and read to
 * mark whether generation should happen.
 */
namespace west.reports
{
    class ReportBuildDetails
    {
        #region member variables
        /// <summary>
        /// Defaults to false, so a new instance is not marked for generation until DoGenerate is
        /// set.
        /// </summary>
        private bool mGenerate;
        private string mTemplateFile = "";
        #endregion

        #region constructors
        public ReportBuildDetails(string templateFile)
        {
            mTemplateFile = templateFile;
        }
        #endregion

        #region properties
        public bool DoGenerate
        {
            get { return mGenerate; }
            set { mGenerate = value; }
        }

        /// <summary>
        /// Read-only, so the path can only be supplied through the constructor.
        /// </summary>
        public string TemplateFile
        {
            get { return mTemplateFile; }
        }
        #endregion
    }
}

namespace west.reports
{
    /// <summary>
    /// Holds the template path for one report and whether that report should be generated.
    /// </summary>
    class ReportBuildDetails
    {
        #region member variables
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
            // mGenerate is never assigned in this class, so this always returns false.
            get { return mGenerate; }
        }

        public string TemplateFile
        {
            get { return mTemplateFile; }
        }
        #endregion
    }
}

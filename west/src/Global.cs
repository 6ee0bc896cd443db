namespace west
{
	/// <summary>
	/// Keeps track of global data such as DebugMode flag.
	/// </summary>
	public class Global
	{
		/// <summary>
		/// If true, enable debug reports and code in WSE and Forms.
		/// </summary>
		public static bool DebugMode;
		
        /// <summary>
        /// If true, this version is for experimental devt rather than qa.
        /// </summary>
		public static bool ExperimentalMode;

        /// <summary>
        /// If true, and DebugMode is false, enable debug reports and code in WSE and Forms.
        /// </summary>
        public static bool QaMode;

        /// <summary>
        /// Debug mode = debug or qa modes.
        /// </summary>
        public static bool QaDebugMode
        {
			// True when either flag is set.
			get { return QaMode || DebugMode; }
		}
	}
}

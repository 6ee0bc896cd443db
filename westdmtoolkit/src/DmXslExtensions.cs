using System;
using System.Collections.Generic;

namespace west.dm.toolkit
{
    /// <summary>
    /// dm custom functions to support converting DissoMaster12 EntityStream to CaseV3
    /// </summary>
    public class DmXslExtensions
    {
        /// <summary>
        /// Returns a fresh guid on every call, with no link to earlier calls.
        /// </summary>
        public string guid() { return Guid.NewGuid().ToString(); }

        /// <summary>
        /// Returns the same guid for the same index within one instance, so repeated references to
        /// a key in the stylesheet resolve to one identifier.
        /// </summary>
        public string guid(string index)
        {
            if (!mGuids.ContainsKey(index))
            {
                mGuids[index] = Guid.NewGuid().ToString();
            }
            return mGuids[index];
        }
        
        /// <summary>
        /// Age is the difference of calendar years only, so a birthday later in the target year
        /// still counts, e.g. 1990-12-31 to 2020-01-01 gives 30.
        /// </summary>
        public int getAge(string dobStr, string tgtDateStr)
        {
            DateTime tgtDate = DateTime.Parse(tgtDateStr);
            DateTime dob = DateTime.Parse(dobStr);
            return tgtDate.Year - dob.Year;
        }

        /// <summary>
        /// for every document we remember the assigned guids to maintain consistency. You need to create new instance of this class for every document you need to process.
        /// </summary>
        private Dictionary<string, string> mGuids = new Dictionary<string,string>();
    }
}

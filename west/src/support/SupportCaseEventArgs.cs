/*
 * Event data carrying one flag, Recalculate, set at construction and read-only afterwards.
 */
using System;


namespace west.support {
    public class SupportCaseEventArgs : EventArgs {
        private bool mRecalculate = true;

        public SupportCaseEventArgs(bool recalc) {
            mRecalculate = recalc;
        }

        public bool Recalculate { get { return mRecalculate; } }
    }
}

/*
 * Adds to the tax package a CASDI amount owed and a separate spouse CASDI amount, plain values
 * that callers set and read. Year, base year and jurisdiction all go to the base constructor.
 */
using System;

using west.util;

namespace west.tax.state {
    [Serializable]
    public abstract class StateTaxPackage : TaxPackage {
        protected decimal mCasdiOwed;
        private decimal mSpouseCasdiOwed;

        public StateTaxPackage(Jurisdiction j, int y, int baseY)
            : base(j, y, baseY) {
        }

        public decimal CasdiOwed {
            set { mCasdiOwed = value; }
            get { return mCasdiOwed; }
        }

        public decimal SpouseCasdiOwed {
            set { mSpouseCasdiOwed = value; }
            get { return mSpouseCasdiOwed; }
        }
    }
}

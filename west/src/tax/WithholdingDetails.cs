/*
 * Mutable holder of five withholding amounts; each property reads and writes its own backing field
 * with no checks, so any value given is kept as is.
 */
namespace west.tax
{
    public class WithholdingDetails
    {
        decimal mWithholdingAllowance;
        public decimal WithholdingAllowance { get { return mWithholdingAllowance; } set { mWithholdingAllowance = value; } }

        /// <summary>
        /// The count is stored separately from WithholdingAllowance; this class never derives one
        /// from the other.
        /// </summary>
        int mWithholdingAllowanceCount;
        public int WithholdingAllowanceCount { get { return mWithholdingAllowanceCount; } set { mWithholdingAllowanceCount = value; } }

        decimal mWithholding;
        public decimal Withholding { get { return mWithholding; } set { mWithholding = value; } }

        decimal mEstimatedTaxes;
        public decimal EstimatedTaxes { get { return mEstimatedTaxes; } set { mEstimatedTaxes = value; } }

        decimal mAeic;
        public decimal Aeic { get { return mAeic; } set { mAeic = value; } }
    }

}

/*
 * Holds a partner's results as up to three tax packages: federal, pro forma federal and state.
 * Liability and bracket totals count a missing package as zero. Clone makes either a shallow copy
 * that shares the packages or a deep copy through binary serialization.
 */
using System;
using System.Runtime;

namespace west.tax
{
    [Serializable]
    public class MasterTaxPackage:ICloneable
    {
        protected TaxPackage mUsTaxPackage;
        protected TaxPackage mRdpProFormaFedTaxPackage;
        protected TaxPackage mStateTaxPackage;

        public MasterTaxPackage()
        {
        }

        public TaxPackage UsTaxPackage
        {
            get
            {
                return mUsTaxPackage;
            }
            set
            {
                mUsTaxPackage = value;
            }
        }

        public TaxPackage RdpProFormaFedTaxPackage
        {
            get
            {
                return mRdpProFormaFedTaxPackage;
            }
            set
            {
                mRdpProFormaFedTaxPackage = value;
            }
        }

        public TaxPackage StateTaxPackage
        {
            get
            {
                return mStateTaxPackage;
            }
            set
            {
                mStateTaxPackage = value;
            }
        }

        /// <summary>
        /// Moves rather than copies: afterwards UsTaxPackage is null, so TaxLiability and
        /// CombinedTaxBracket leave out the federal figures until a new federal package is set.
        /// </summary>
        public void FedTaxPackageToRdpProForma()
        {
            this.RdpProFormaFedTaxPackage = this.UsTaxPackage;
            this.UsTaxPackage = null;
        }

        public decimal TaxLiability
        {
            get
            {
                return (this.UsTaxPackage!=null?this.UsTaxPackage.TaxLiability:0M) +
                    (this.StateTaxPackage!=null?this.StateTaxPackage.TaxLiability:0M);
            }
        }

        public decimal CombinedTaxBracket
        {
            get
            {
                Bracket stateBracket = this.StateTaxPackage == null ? new Bracket(0.0M,0.0M) : this.StateTaxPackage.IncomeTaxBracket;
                Bracket usBracket = this.UsTaxPackage == null ? new Bracket(0.0M,0.0M) : this.UsTaxPackage.IncomeTaxBracket;
                return TaxPackage.CombinedMarginalTaxBracket(stateBracket, usBracket);
            }
        }

        /// <summary>
        /// Only income taxes scale by ratio, and wage taxes are added in full: federal income tax
        /// 10,000, wage taxes 2,000 and ratio 0.5 give 7,000.
        /// </summary>
        public decimal GetPartialTaxLiability(decimal ratio)
        {
            return (this.UsTaxPackage != null ? UsTaxPackage.IncomeTax * ratio + this.UsTaxPackage.WageTaxes : 0M) +
                   (this.StateTaxPackage != null ? this.StateTaxPackage.IncomeTax * ratio + this.StateTaxPackage.WageTaxes : 0M);
        }

        /// <summary>
        /// returns a clone of this
        /// </summary>
        /// <param name="doDeepCopy"> indicates whether (true) deep clone
        /// or (false) shallow clone</param>
        /// <returns></returns>
        public Object Clone(bool doDeepCopy)
        {
            object clone;
            if (doDeepCopy)
            {
                // The deep copy writes the whole object graph to memory and reads it back, so
                // every object reachable from this package must be serializable. The stream is
                // rewound before reading.
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                bf.Serialize(ms, this);
                ms.Flush();
                ms.Position = 0;
                clone = bf.Deserialize(ms);
            }
            else
                clone = this.MemberwiseClone();
            return clone;            
        }


        #region ICloneable Members

        /// <summary>
        /// Defaults to the shallow copy, whose clone shares the same three package objects.
        /// </summary>
        public Object Clone()
        {
            return Clone(false);
        }

        #endregion
    }
}

namespace Propertizer.Domain {
    using System;

    /// <summary>
    /// Worksheet that splits one property, bought by a spouse before marriage and paid down during
    /// it, into its community and separate parts (the Moore/Marsden apportionment). From the fair
    /// market value and loan at acquisition, at marriage and at separation: the community's interest
    /// is the loan principal it paid plus the same share of the appreciation during marriage, where
    /// that share is the principal paid over the purchase price; the separate estate holds the rest
    /// of the equity. Only the six inputs are saved.
    /// </summary>
    [Serializable]
    public class Meldetor {

        #region Inputs

        /// <summary>
        /// Value at acquisition, which is the purchase price.
        /// </summary>
        public decimal initialFMV { get; set; }

        public decimal initialLoan { get; set; }

        public decimal marriageFMV { get; set; }

        public decimal marriageLoan { get; set; }

        public decimal separationFMV { get; set; }

        public decimal separationLoan { get; set; }

        #endregion

        #region Worksheet

        public decimal PreMaritalAppreciation {
            get { return marriageFMV - initialFMV; }
        }

        public decimal PreMaritalLoanPayDown {
            get { return initialLoan - marriageLoan; }
        }

        public decimal MaritalAppreciation {
            get { return separationFMV - marriageFMV; }
        }

        public decimal MaritalLoanPayDown {
            get { return marriageLoan - separationLoan; }
        }

        public decimal TotalAppreciation {
            get { return separationFMV - initialFMV; }
        }

        public decimal TotalLoanPayDown {
            get { return initialLoan - separationLoan; }
        }

        /// <summary>
        /// The separate estate's part of the purchase price: the down payment, the principal paid
        /// before marriage and the loan still owed at separation.
        /// </summary>
        public decimal SeparateOriginalInterest {
            get { return initialFMV - MaritalOriginalInterest; }
        }

        /// <summary>
        /// The community's part of the purchase price: the principal it paid during marriage.
        /// </summary>
        public decimal MaritalOriginalInterest {
            get { return MaritalLoanPayDown; }
        }

        /// <summary>
        /// The community's share of the appreciation during marriage, as a fraction: its part of the
        /// purchase price over that price.
        /// </summary>
        public decimal MaritalAppreciationPercentShare {
            get { return initialFMV == 0 ? 0 : MaritalOriginalInterest / initialFMV; }
        }

        public decimal MaritalAppreciationShare {
            get { return MaritalAppreciation * MaritalAppreciationPercentShare; }
        }

        /// <summary>
        /// The principal the community paid, which it gets back.
        /// </summary>
        public decimal MaritalRecapitalization {
            get { return MaritalLoanPayDown; }
        }

        /// <summary>
        /// Equity at separation.
        /// </summary>
        public decimal TotalEquity {
            get { return separationFMV - separationLoan; }
        }

        public decimal TotalEquityPct {
            get { return ShareOfEquity(TotalEquity); }
        }

        public decimal MaritalEquity {
            get { return MaritalRecapitalization + MaritalAppreciationShare; }
        }

        public decimal MaritalEquityPct {
            get { return ShareOfEquity(MaritalEquity); }
        }

        public decimal SeparateEquity {
            get { return TotalEquity - MaritalEquity; }
        }

        public decimal SeparateEquityPct {
            get { return ShareOfEquity(SeparateEquity); }
        }

        #endregion

        #region Court form rows

        /// <summary>
        /// The community row carries the community's equity and no debt; the loan at separation stays
        /// with the separate row, so each row's value less its debt is that part's equity.
        /// </summary>
        public decimal CommunityFMV {
            get { return MaritalEquity; }
        }

        public decimal CommunityDebt {
            get { return 0; }
        }

        public decimal SeparateFMV {
            get { return separationFMV - MaritalEquity; }
        }

        public decimal SeparateDebt {
            get { return separationLoan; }
        }

        #endregion

        private decimal ShareOfEquity(decimal amount) {
            return TotalEquity == 0 ? 0 : amount / TotalEquity;
        }
    }
}

/*
 * Wraps one child's PerChildExpenses record for a support case composite. Amounts are read through
 * display and written through normalize, both inherited from CompositeBase. The time period comes
 * from the owning case composite, so every per-child wrapper of that case uses the same one. Child
 * passes through with no conversion.
 */
using west.support;
namespace west.util
{
    public class PerChildExpensesComposite : CompositeBase
    {
        protected SupportCaseComposite mCase;
        protected PerChildExpenses mPerChildExpenses;

        public PerChildExpensesComposite(SupportCaseComposite suppCase, PerChildExpenses pce)
        {
            mCase = suppCase;
            mPerChildExpenses = pce;
        }

        /// <summary>
        /// This property is delegated rather than stored, so a change to the case's period is seen
        /// here at once.
        /// </summary>
        override public TimePeriod TargetPeriod
        {
            get
            {
                return mCase.TargetPeriod;
            }
        }

        public Child Child
        {
            get
            {
                return mPerChildExpenses.Child;
            }
            set
            {
                mPerChildExpenses.Child = value;
            }
        }

        public decimal ChildCareExpenses
        {
            get
            {
                return display(mPerChildExpenses.ChildCareExpenses);

            }
            set
            {
                mPerChildExpenses.ChildCareExpenses = normalize(value);
            }
        }

        public decimal TravelExpenses
        {
            get
            {
                return display(mPerChildExpenses.TravelExpenses);

            }
            set
            {
                mPerChildExpenses.TravelExpenses = normalize(value);
            }
        }

        public decimal UninsHealthExpenses
        {
            get
            {
                return display(mPerChildExpenses.UninsHealthExpenses);

            }
            set
            {
                mPerChildExpenses.UninsHealthExpenses = normalize(value);
            }
        }

        /// <summary>
        /// Sums the three displayed amounts, not the stored ones, so the total is in the same terms
        /// as the getters show.
        /// </summary>
        public decimal TotalExpeses
        {
             get
             {
                return ChildCareExpenses + TravelExpenses + UninsHealthExpenses;
             }
        }

    }
}

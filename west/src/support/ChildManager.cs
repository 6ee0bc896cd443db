using System.Collections.Generic;

namespace west.support
{
    /// <summary>
    /// Facade to provided access to specific child collections within a support
    /// relation.  Provides interface around logical grouping of children within
    /// a relation.  Primarily of use in Florida though other jurisdictions have
    /// these types of groups of children.
    /// </summary>
    public class ChildManager
    {
        public delegate void ChildManagerEvent(SupportRelationshipEventArgs args);
        #region EVENTS
        public event ChildManagerEvent OnChangingChildren = null;
        public event ChildManagerEvent OnChangedChildren = null;
        #endregion EVENTS

        #region PROTECTED_FIELDS
        protected internal SupportCase mSuppCase = null;
        protected List<ChildManagerParent> mPartnerCms = new List<ChildManagerParent>();
        #endregion PROTECTED_FIELDS

        #region CONSTRUCTORS
        /// <summary>
        /// Builds exactly two parent groups, petitioner first and respondent second; the Petitioner
        /// and Respondent properties rely on this order for indexes 0 and 1.
        /// </summary>
        public ChildManager(SupportCase suppCase)
        {
            this.mSuppCase = suppCase;
            this.mPartnerCms.Add(new ChildManagerParent(suppCase.Petitioner, this));
            this.mPartnerCms.Add(new ChildManagerParent(suppCase.Respondent, this));
        }
        #endregion CONSTRUCTORS

        #region INDEXERS
        [System.Runtime.CompilerServices.IndexerName("Kids")]
        public ChildManagerKid this[string kidId]
        {
            get
            {
                return new ChildManagerKid(mSuppCase.AllChildren[kidId], this);
            }
        }
        #endregion INDEXERS

        #region PROPERTIES
        public SupportCase SupportCase { get { return mSuppCase; } }
        /// <summary>
        /// Always read through the case, so a change of the primary relationship is seen at once.
        /// </summary>
        protected internal PersonalRelationship cpl { get { return mSuppCase.PrimaryRelationship; } }

        /// <summary>
        /// Access the "parent one" group.
        /// </summary>
        public ChildManagerParent Petitioner { get { return mPartnerCms[0]; } }
        /// <summary>
        /// Access the "parent two" group.
        /// </summary>
        public ChildManagerParent Respondent { get { return mPartnerCms[1]; } }
        /// <summary>
        /// Acess the "parent one" group (same Petitioner).
        /// </summary>
        public ChildManagerParent P { get { return Petitioner; } }
        /// <summary>
        /// Access the "parent two" group (same as Respondent).
        /// </summary>
        public ChildManagerParent R { get { return Respondent; } }
        /// <summary>
        /// Share parent one (aka. Petitioner) with any other children cases in combination.
        /// </summary>
        public ChildManagerParent p1 { get { return Petitioner; } }
        /// <summary>
        /// Share parent two (aka. Respondent) with any other children cases (or this) in combination.
        /// </summary>
        public ChildManagerParent p2 { get { return Respondent; } }

        public List<ChildManagerParent> Parents { get { return mPartnerCms; } }
        /// <summary>
        /// Rebuilt on every read from the primary relationship's children; adding to the returned
        /// list has no effect on the case.
        /// </summary>
        public List<ChildManagerKid> Children
        {
            get
            {
                List<ChildManagerKid> childList = new List<ChildManagerKid>();
                foreach(Child k in mSuppCase.PrimaryRelationship.ChildArray)
                {
                    childList.Add(new ChildManagerKid(k, this));
                }
                return childList;
            }
        }
        #endregion PROPERTIES

        #region PROTECTED_METHODS
        protected internal void fireChildrenChangingEvent()
        {
            fireEvent( this.OnChangingChildren );
        }

        protected internal void fireChildrenChangedEvent()
        {
            fireEvent( this.OnChangedChildren );
        }

        /// <summary>
        /// Handlers receive the primary relationship as it is at firing time; with no subscribers
        /// nothing is created.
        /// </summary>
        protected internal void fireEvent(ChildManagerEvent e)
        {
            if(e!=null)
                e(new SupportRelationshipEventArgs(cpl));
        }
        #endregion PROTECTED_METHODS
    }
}

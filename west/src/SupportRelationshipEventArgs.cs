using System;
using System.Reflection;

namespace west
{
	/// <summary>
	/// Summary description for SupportRelationshipEventArgs.
	/// </summary>
	public class SupportRelationshipEventArgs : EventArgs
	{
		/// <summary>
		/// Holds the relationship that raised the event.
		/// </summary>
		private PersonalRelationship mCpl;

		public SupportRelationshipEventArgs(PersonalRelationship cpl)
		{
			mCpl = cpl;
		}

		public PersonalRelationship Couple
		{
			get { return mCpl; }
		}
	}

	public class SupportRelationshipCustomPropertyEventArgs<T> :
		SupportRelationshipEventArgs
	{
		protected PropertyInfo mProperty; /* the property that was updated */
		protected CustomProperty<T> mCp; /* the CustomProperty that was updated */
		/// <summary>
		/// Position of the changed property in its manager, as passed by the manager's own event.
		/// </summary>
		protected int	mIndex; /* the index in the TheyList of the property */

		public SupportRelationshipCustomPropertyEventArgs(
			PersonalRelationship cpl, PropertyInfo field,
			CustomProperty<T> cp, int index) : base(cpl)
		{
			mProperty = field;
			mCp = cp;
			mIndex = index;
		}

		public PropertyInfo PropertyInfo
		{
			get { return mProperty; }
		}

		public CustomProperty<T> Property
		{
			get { return mCp; }
		}

		public int Index
		{
			get { return mIndex; }
		}
	}
}

using System;

namespace west
{
	/// <summary>
	/// Anotates that a property should not be included in a persistence 
	/// container. The StorableProperty attribute was formerly used
	/// for this purpose but unfortunatley this mechanism overloads
	/// attribute specification and is not as robust. StorableProperties
	/// are white listed unless explicitly specifed to be nonstorable. 
	/// </summary>
	public class DmIgnoreAttribute : System.Attribute
	{
		/// <summary> 
		/// Default Constructor. 
		/// </summary> 
		public DmIgnoreAttribute() { }
	}

	/// <summary>
	/// A succinct mechanism for annotating a class and and indicate the DataModelBase instance
	/// is capable of computing all of its members with all available information. For example,
	/// a class may have NSI, GDL and PercentToParty members that may be computed using the information
	/// available in the class. 
	/// 
	/// ComputeAllAttribute (or ATI, succinctly), may be used when the computation is not expensive and can
	/// be performed during object serialization and can provide all information lazilly required to maintain
	/// the GUI model without user intervention.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)] 
	public class ATI : System.Attribute
	{
		/// <summary> 
		/// Default Constructor. 
		/// </summary> 
		public ATI() {}
	}

	/// <summary>
	/// Specifies a description or that if a property is compared to false
	/// it may be tracked. That is to say it is tracked if its value is
	/// not equal to false.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)] 
	public class DmTrackSettingAttribute : System.Attribute
	{
		/// <summary>
		/// Description of property.
		/// </summary>
		public string Description = "";
		/// <summary>
		/// By default, a property is tracked if its value is cast as a boolean and evaluates
		/// to true. If this value is true, then compare that value to false. Otherwise a 
		/// property should only be tracked if its value is explicitly true or not true.
		/// </summary>
		public bool CompareToFalse = false;

		/// <summary>
		/// Without a description, CompareToFalse stays false so the property is tracked only when
		/// it evaluates to true.
		/// </summary>
		public DmTrackSettingAttribute()
		{}

		/// <summary>
		/// Create with a description value.
		/// </summary>
		/// <param name="description"></param>
		public DmTrackSettingAttribute(string description) 
		{
			Description = description;
		}
		
		/// <summary>
		/// Chains to the description constructor first, so Description is set before
		/// CompareToFalse.
		/// </summary>
		public DmTrackSettingAttribute(string description, bool compareToFalse) : this(description) {
			CompareToFalse = compareToFalse;
		}
	}
}

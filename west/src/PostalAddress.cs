/*
 * Holds a mailing address as five strings, each starting empty rather than null and exposed
 * through DMSerialization-marked properties. PropertyMetaAttrib can be placed on properties to
 * carry a short description and notes, plus a Calculate flag that defaults to true.
 */
using System;

namespace west
{
	//-----------------------------------------------------------------------
	/// <summary>
	/// Summary description for PostalAddress.
	/// </summary>

	[Serializable]
	[DMSerialization(NamePrefix="address")]
	public class PostalAddress
	{
		/// <summary>
		/// Each field starts as an empty string, so an unset part reads as "" until a caller
		/// assigns null.
		/// </summary>
		private string mStreet = "";
		
		private string mStreet2 = "";
		
		private string mCity = "";
		
		private string mState = "";

		private string mZip = "";

		//-----------------------------------------------------------------------
		// constructors
		public PostalAddress()
		{
		}
		
		[DMSerialization]
		public string Street
		{
			get { return mStreet; }
			set { mStreet = value; }
		}
		
		[DMSerialization]
		public string Street2
		{
			get { return mStreet2; }
			set { mStreet2 = value; }
		}
		
		[DMSerialization]
		public string City
		{
			get { return mCity; }
			set { mCity = value; }
		}

		[DMSerialization]
		public string State
		{
			get { return mState; }
			set { mState = value; }
		}

		[DMSerialization]
		public string Zip
		{
			get { return mZip; }
			set { mZip = value; }
		}
	}

	//-----------------------------------------------------------------------
	// some things really need to be attributes
	[AttributeUsage(System.AttributeTargets.Property)]
	public class PropertyMetaAttrib : System.Attribute
	{
		public string ShortDescription = "";
		public string Notes = "";
		public bool Calculate = true;
	}
}

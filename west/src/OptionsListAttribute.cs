/*
 * Property-only attribute that stores one string, given to its constructor, in the public field
 * mOptionsListProp.
 */
using System;


namespace west
{
    
	[AttributeUsage(AttributeTargets.Property)]
	public class OptionsListAttribute : System.Attribute
	{
		public String mOptionsListProp;
		
		public OptionsListAttribute(String optionsListProp)
		{
			this.mOptionsListProp = optionsListProp;
		}
	}
}

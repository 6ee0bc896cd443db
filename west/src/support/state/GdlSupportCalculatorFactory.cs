/*
 * Maps jurisdictions to calculator types at runtime. Each Create call builds a new instance
 * through the type's parameterless constructor.
 */
using System;
using System.Collections;
using west.tax;

namespace west.support.state
{
	public class GdlSupportCalculatorFactory
	{
		protected static Hashtable mCalcTypes = new Hashtable();
        
		public static void Register( Jurisdiction state, Type calcType)
		{
			// Registering a jurisdiction again replaces its earlier type.
			mCalcTypes[state] = calcType;
		}

		public static IGdlSupportCalculator Create( Jurisdiction state)
		{
			if (mCalcTypes.ContainsKey(state))
			{
				Type calcType = (Type) mCalcTypes[state];
				return (IGdlSupportCalculator) Activator.CreateInstance(calcType);
			}
			else
				return null;
		}
	}
}

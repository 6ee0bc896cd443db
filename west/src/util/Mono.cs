using System;

namespace west.util
{
	/// <summary>
	/// Basic wrapper class for determining whether or not we are running
	/// on the Mono platform.
	/// </summary>
	public class Mono
	{
		public static bool IsRunningOnMono()
		{
			// Mono defines a Runtime type. Check for it.
			Type type = Type.GetType("Mono.Runtime");
			return (type != null);
		}
	}
}

using System;
using System.Collections;

namespace west.util
{
	/// <summary>
	/// A stack based on an ArrayList.  The reason this is in the util
	/// namespace is because the old pocket pc, now called Windows CE, does
	/// not have a stack class.  Hence to get a stack I use this code. 
	/// </summary>
	public class StackArray : ArrayList
	{
		public StackArray() : base() { }
		public StackArray(ICollection coll) : base(coll) {}
		public StackArray(int capacity) : base(capacity) {}

		public void Push(object obj)
		{
			// The end of the list is the top of the stack, so Push and Pop are constant time apart
			// from list growth.
			Add(obj);
		}

		public object Pop()
		{
			return getTop(true);
		}

		public object Peek()
		{
			return getTop(false);
		}

		protected object getTop(bool remove)
		{
			object val = null;
			
			// Empty stack throws rather than returning null, so a stored null can still be told
			// apart from an empty stack.
			if (Count > 0)
			{
				val = this[Count-1];
				
				if (remove)
					RemoveAt(Count-1);
			}
			else
				throw new InvalidOperationException("The stack is empty.");

			return val;
		}
	}
}

/*
 * A nestable suspension counter: each Suspend must be matched by a Resume before Active is true
 * again.
 */
namespace west.util
{
	public class Flag
	{
    protected int mStatus = 0;
		public Flag()
		{
		}
    public bool Suspended
    {
      get
      {
        return mStatus > 0;
      }
    }
    public bool Active
    {
      get
      {
        return !Suspended;
      }
    }
    public void Suspend()
    {
      mStatus += 1;
    }
    public void Resume()
    {
      // Extra Resume calls stop at zero instead of building up credit.
      mStatus -= 1;
      if (mStatus < 0) mStatus = 0;
    }
    public void Reset()
    {
      mStatus = 0;
    }
	}
}

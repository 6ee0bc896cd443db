/*
 * Holds the yes/no tax qualifications recorded for one child, identified by a string id, as plain
 * settable flags that all start false.
 */
using System;
using west.support;


namespace west.tax.us
{
  [Serializable()]
  public class DependentQualifications
  {
    private string mChildId;
    private bool mExemptionRelease = false;
    private bool mCtc = false;
    private bool mCcdc = false;    //Child and Dependent Care Expenses
    private bool mEic = false;     //Earned Income Credit
    private bool mDependent = false;

    /// <summary>
    /// The id is fixed here because ChildId has no setter, so an instance stays tied to one child.
    /// </summary>
    public DependentQualifications(string k)
    {
      mChildId = k;
    }

    public string ChildId { get { return mChildId; } }

    public bool ExemptionRelease
    {
      get
      {
        return mExemptionRelease;
      }
      set
      {
        mExemptionRelease = value;
      }
    }

    /// <summary>
    /// Each flag is a plain store, and nothing in this class links one flag to another, so setting
    /// Ctc leaves Dependent unchanged.
    /// </summary>
    public bool Ctc //Child Tax Credit - affects deps
    {
      get
      {
        return mCtc;
      }
      set
      {
        mCtc = value;
      }
    }

    public bool Ccdc //Child and Dependent Care - affects deps
    {
      get
      {
        return mCcdc;
      }
      set
      {
        mCcdc = value;
      }
    }

    public bool Eic  //Earned Income Credit - affects deps
    {
      get
      {
        return mEic;
      }
      set
      {
        mEic = value;
      }
    }

    public bool Dependent
    {
      get
      {
        return mDependent;
      }
      set
      {
        mDependent = value;
      }
    }
  }
}

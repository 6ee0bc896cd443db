/*
 * Holds US return state: payroll and self-employment tax objects for the filer and spouse,
 * exemption counts, a deductions total and a list of per-child qualification records. Counts of
 * children who qualify for Ctc, Eic and Ccdc are recomputed from that list on each read. Each
 * Effective property returns its override field when it is 0 or more and the scanned count
 * otherwise. Dependents enter the list through AddDependent and are found again by a linear search
 * on id. getForm creates forms lazily in the inherited form table, keyed by name.
 */
using System;
using System.Collections.Generic;
using west.tax;

namespace west.tax.us
{
  [Serializable()]
  public abstract class UsTaxPackage : TaxPackage 
  {

    /// <summary>
    /// The getters return these same instances, so callers fill them in place and their changes
    /// stay in the package.
    /// </summary>
    protected PayrollAndSETaxes mPayrollSeTaxes = new PayrollAndSETaxes();
    protected PayrollAndSETaxes mSpousePayrollSeTaxes = new PayrollAndSETaxes();
    private decimal mHardshipDependents;
    private int mDependentExemptions = 0;
    private int mSpecialExemptions = 0;
    private int mPersonalExemptions = 0;
    private int mSpouseExemptions;
    private decimal mDeductionsTotal = 0;
    /// <summary>
    /// Dependents exposes this live list, so records added or removed through it bypass
    /// AddDependent but still feed every Qualified count.
    /// </summary>
    private List<DependentQualifications> mDependentQuals = new List<DependentQualifications>();
    /// <summary>
    /// Override counts use -1 to mean unset; any value from 0 up replaces the count derived from
    /// dependent flags.
    /// </summary>
    private int mCtcCountOverride = -1;
    private int mEicCountOverride = -1;
    private int mCccCountOverride = -1;
    private int mDependentCountOverride = -1;

    /// <summary>
    /// This constructor is called by serialization.
    /// </summary>
    public UsTaxPackage(int year) : base (Jurisdiction.US, year)
    {
    }

    public UsTaxPackage(int year, int baseyear) : base(Jurisdiction.US, year, baseyear)
    {
    }

    public UsTaxPackage(Jurisdiction juris, int year) : base(juris, year)
    {
    }

    public UsTaxPackage(Jurisdiction juris, int year, int baseyear) : base(juris, year, baseyear)
    {
    }


    #region Accessors

    public PayrollAndSETaxes PayrollSeTaxes
    {
      get
      {
        return mPayrollSeTaxes;
      }
    }

    public PayrollAndSETaxes SpousePayrollSeTaxes
    {
      get
      {
        return mSpousePayrollSeTaxes;
      }
    }

    public List<DependentQualifications> Dependents { get { return mDependentQuals; } }

    public decimal HardshipDependents
    {
      get
      {
        return mHardshipDependents;
      }
      set
      {
        mHardshipDependents = value;
      }
    }
    
    public int DependentExemptions
    {
      get
      {
        return mDependentExemptions;
      }
      set
      {
        mDependentExemptions = value;
      }
    }

    public int SpecialExemptions
    {
      get
      {
        return mSpecialExemptions;
      }
      set
      {
        mSpecialExemptions = value;
      }
    }

    public int PersonalExemptions
    {
      get
      {
        return mPersonalExemptions;
      }
      set
      {
        mPersonalExemptions = value;
      }
    }

    public int SpouseExemptions
    {
      get
      {
        return mSpouseExemptions;
      }
      set
      {
        mSpouseExemptions = value;
      }
    }
    

    #region credit calculations

    public virtual decimal EIC
    {
      get { return 0M; } //defined in derived
    }

    #endregion

    #region dependent inclusion in tax-free status

    public int CtcCountOverride
    {
          get { return mCtcCountOverride; }
          set { mCtcCountOverride = value; }
    }

    public int EicCountOverride
    {
          get { return mEicCountOverride; }
          set { mEicCountOverride = value; }
    }

    public int CccCountOverride
    {
          get { return mCccCountOverride; }
          set { mCccCountOverride = value; }
    }

    /// <summary>
    /// True for any override from 0 up, so an override of 0 still counts as overriding.
    /// </summary>
    public bool OverridingCtcCount
    {
      get { return mCtcCountOverride >= 0; }
    }

    public bool OverridingEicCount
    {
      get { return mEicCountOverride >= 0; }
    }

    public bool OverridingCccCount
    {
      get { return mCccCountOverride >= 0; }
    }

    public int EffectiveCtcCount
    {
      // An override of 0 is honored and forces the count to zero.
      get { return mCtcCountOverride >= 0 ? mCtcCountOverride : QualifiedCtcCount; }
    }

    public int EffectiveEicCount
    {
      get { return mEicCountOverride >= 0 ? mEicCountOverride : QualifiedEicCount; }
    }

    /// <summary>
    /// Falls back to QualifiedCcdcCount. With two records flagged Ccdc and the override at -1 this
    /// gives 2; with the override at 0 it gives 0.
    /// </summary>
    public int EffectiveCccCount
    {
      get { return mCccCountOverride >= 0 ? mCccCountOverride : QualifiedCcdcCount; }
    }

    public int DependentCountOverride
    {
      get { return mDependentCountOverride; }
      set { mDependentCountOverride = value; }
    }

    /// <summary>
    /// With three records where only two have Dependent set and the override at -1, this gives 2.
    /// </summary>
    public int EffectiveDependentCount
    {
      get { return mDependentCountOverride >= 0 ? mDependentCountOverride : QualifiedDependentCount; }
    }

    #endregion

    public decimal DeductionsTotal
    {
      get
      {
        return mDeductionsTotal;
      }
      set
      {
        mDeductionsTotal = value;
      }
    }

    #endregion

    /// <summary>
    /// Returns the new record so the caller can set its qualification flags. Until then it adds
    /// nothing to any Qualified count.
    /// </summary>
    public virtual DependentQualifications AddDependent(string childId)
    {
      DependentQualifications d = new DependentQualifications(childId);
      // Duplicate child ids are not checked; GetDependentQuals returns the first match.
      mDependentQuals.Add(d);
      return d;
    }

    public DependentQualifications GetDependentQuals(string childId)
    {
      foreach (DependentQualifications d in mDependentQuals)
      {
        if (d.ChildId == childId)
          return d;
      }
      // Returns null when no dependent has this id.
      return null;
    }

    #region TCC

    /// <summary>
    /// Each Qualified property rescans the whole list on every read. The flags are checked
    /// independently, so one child can count toward several totals.
    /// </summary>
    public int QualifiedDependentCount
    {
      get
      {
        int count = 0;
        foreach (DependentQualifications dq in mDependentQuals)
        {
          if (dq.Dependent)
            count++;
        }
        return count;
      }
    }


    public int QualifiedCtcCount
    {
      get
      {
        int count = 0;
        foreach (DependentQualifications dq in mDependentQuals)
        {
          if (dq.Ctc)
            count++;
        }
        return count;
      }
    }

    public int QualifiedCcdcCount
    {
      get
      {
        int count = 0;
        foreach (DependentQualifications dq in mDependentQuals)
        {
          if (dq.Ccdc)
            count++;
        }
        return count;
      }
    }

    /// <summary>
    /// Builds a new list on each call in dependent order. Changing it does not affect the package,
    /// and a duplicated child id appears once per record.
    /// </summary>
    public List<string> QualifiedCcdcChildIds
    {
      get
      {
        List<string> ids = new List<string>();
        foreach (DependentQualifications dq in mDependentQuals)
        {
          if (dq.Ccdc)
          {
            ids.Add(dq.ChildId);
          }
        }
        return ids;
      }
    }

    public int QualifiedEicCount
    {
      get
      {
        int count = 0;
        foreach (DependentQualifications dq in mDependentQuals)
        {
          if (dq.Eic)
            count++;
        }
        return count;
      }
    }

    #endregion

    /// <summary>
    /// T must derive from CTaxForm and have a parameterless constructor so a missing form can be
    /// created. A stored object of an unrelated form type under the same name makes the cast throw
    /// InvalidCastException.
    /// </summary>
    protected T getForm<T>(string name) where T : west.tax.CTaxForm, new()
    {
      T form = (T) mForms[name];
      // Creates and stores the form on first use so later calls return the same instance.
      if (form == null)
      {
        mForms[name] = form = new T();
      }
      return form;
    }
  }

}

// Stand-in for the suite's licence component, which is not available: only the members that the
// programs call. No key ever validates. The evaluation runs for EvalPeriod days from the first-use
// date kept on disk; after that the copy is expired.
using System;
using System.Globalization;
using System.IO;

namespace calnera.license
{
  /// <summary>The programs of the suite that carry a licence.</summary>
  public enum CalneraSuiteApps { Dissomaster, Propertizer, Executioner }

  /// <summary>Where a licence or evaluation stands against its end date.</summary>
  public enum ExpiryStatuses { Valid, Expiring, Expired }

  /// <summary>The personal data a licence key is issued for.</summary>
  public class LicenseData
  {
    public string Name = "";
    public string Agency = "";
    public string Street = "";
    public string Street2 = "";
    public string City = "";
    public string State = "";
    public string Zip = "";
    public string Phone = "";
    public string CaseNumber = "";
    public string Key = "";

    public override string ToString()
    {
      return string.Join(", ", new[] { Name, Agency, Street, Street2, City, State, Zip, Phone, CaseNumber });
    }
  }

  /// <summary>Licence and evaluation state of one program.</summary>
  public class LicenseManager
  {
    /// <summary>Length of the evaluation in days.</summary>
    public const int EvalDays = 30;
    /// <summary>Days before an end date from which it counts as expiring.</summary>
    const int ExpiringDays = 7;

    CalneraSuiteApps mApp;
    DateTime mFirstUseDate = DateTime.Today;
    LicenseData mLicenseData = new LicenseData();

    public CalneraSuiteApps App { get { return mApp; } }

    /// <summary>
    /// Reads the first-use date of the program from disk; a first start records today. A date later than
    /// today, or a file that cannot be read, ends the evaluation.
    /// </summary>
    public void Init(CalneraSuiteApps app, int year)
    {
      mApp = app;
      if (File.Exists(UseDateFile))
      {
        DateTime stored;
        string text = null;
        try { text = File.ReadAllText(UseDateFile).Trim(); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        bool readable = DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out stored);
        mFirstUseDate = readable && stored <= DateTime.Today ? stored : DateTime.MinValue;
      }
      else
      {
        mFirstUseDate = DateTime.Today;
        SaveUseDate();
      }
    }

    static string Folder
    {
      get
      {
        return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Calnera"), "license");
      }
    }

    string UseDateFile { get { return Path.Combine(Folder, mApp + ".firstuse"); } }

    /// <summary>True when the copy may be used: never for a licence here, only inside the evaluation.</summary>
    public bool CheckLicense() { return Licensed || Evaluating; }

    /// <summary>No key validates.</summary>
    public bool ValidateAndSetLicense(string key, LicenseData data) { return false; }

    /// <summary>There is no valid licence to save.</summary>
    public void SaveLicenseData() { }

    /// <summary>Keeps the first-use date on disk.</summary>
    public void SaveUseDate()
    {
      Directory.CreateDirectory(Folder);
      File.WriteAllText(UseDateFile, mFirstUseDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
    }

    /// <summary>Forgets any licence data; the evaluation date stays.</summary>
    public void RemoveAllLicenses() { mLicenseData = new LicenseData(); }

    public LicenseData GetLicenseData() { return mLicenseData; }

    /// <summary>Loads the licensee's name and agency: empty without a licence.</summary>
    public void GetPersonalization()
    {
      Personal1 = mLicenseData.Name;
      Personal2 = mLicenseData.Agency;
    }

    public string Personal1 { get; private set; }
    public string Personal2 { get; private set; }

    public bool Bypass { get { return false; } }
    public bool Licensed { get { return false; } }

    public DateTime FirstUseDate { get { return mFirstUseDate; } }
    public DateTime EffectiveEvalDate { get { return mFirstUseDate; } }
    public int EvalPeriod { get { return EvalDays; } }
    public DateTime EvalExpirationDate { get { return mFirstUseDate.AddDays(EvalDays); } }
    public int DaysTilEvalExpiration { get { return Math.Max(0, (EvalExpirationDate - DateTime.Today).Days); } }
    public bool Evaluating { get { return DaysTilEvalExpiration > 0; } }
    public bool Evaluated { get { return !Evaluating; } }
    public ExpiryStatuses EvalExpiryStatus { get { return StatusOf(DaysTilEvalExpiration); } }

    /// <summary>Without a licence the copy ends with its evaluation.</summary>
    public DateTime ExpiryDate { get { return EvalExpirationDate; } }
    public int DaysTilExpiration { get { return DaysTilEvalExpiration; } }
    public ExpiryStatuses ExpiryStatus { get { return EvalExpiryStatus; } }
    public bool Expired { get { return ExpiryStatus == ExpiryStatuses.Expired; } }
    public bool Expiring { get { return ExpiryStatus == ExpiryStatuses.Expiring; } }

    static ExpiryStatuses StatusOf(int daysLeft)
    {
      if (daysLeft <= 0) return ExpiryStatuses.Expired;
      return daysLeft <= ExpiringDays ? ExpiryStatuses.Expiring : ExpiryStatuses.Valid;
    }
  }
}

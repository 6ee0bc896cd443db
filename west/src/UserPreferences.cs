using System;
using System.Collections.Generic;

namespace west
{
	/// <summary>
	/// A simple class to hold WEST user setting preferences.  An upgrade
	/// to the ApplicationSettings system provided by Microsoft.
	/// </summary>
	[Serializable()]
  public class UserPreferences
	{
    /// <summary>
    /// Settings dictionary; holds all the key/value preference settings for the user.
    /// </summary>
    private Dictionary<string,object> mPrefs = new Dictionary<string,object>();

    /// <summary>
    /// The handler list is not serialized, so subscribers must attach again after deserialization.
    /// </summary>
    [NonSerialized()]
    private UserPreferencesChangedHandler mUserPreferenceChanged;
    
    public event UserPreferencesChangedHandler UserPreferenceChanged
    {
      add
      {
        mUserPreferenceChanged += value;
      }
      remove
      {
        mUserPreferenceChanged -= value;
      }
    }

    /// <summary>
    /// This construcor is used by serialization.
    /// </summary>
    public UserPreferences()
    {
      
    }

    /// <summary>
    /// This is an accessor method to the actual key/value pairs 
    /// that the class holds.
    /// </summary>
    public Dictionary<string,object> Preferneces { get{ return mPrefs; } }
    
    /// <summary>
    /// A special dictionary entry that allows the User Preferences settings to be nested by department, etc.
    /// </summary>
    /// <param name="key">
    /// The section name or object identifier of the given section.
    /// </param>
    public UserPreferences CreateSection (string key)
    {
      UserPreferences section = new UserPreferences();
      // Replaces any existing value under the key, discarding an earlier section.
      mPrefs[key] = section;
      return section;
    }
    
    /// <summary>
    /// Identifies a given preference section of the user's settings.
    /// Implented as a syntatic sugar method to the dictionary data import.
    /// </summary>
    /// <param name="key">
    /// Section identifier whose value you seek.
    /// </param>
    public UserPreferences Section (string key)
    {
      if (!mPrefs.ContainsKey(key))
      {
        CreateSection(key);
      }
      // Throws an InvalidCastException if the key already holds a non-section value.
      return (UserPreferences) mPrefs[key];
    }

    /// <summary>
    /// Returns true if the keyName identifier exists with a value.
    /// </summary>
    public bool Contains(string keyName)
    {
      return mPrefs.ContainsKey(keyName);
    }

    /// <summary>
    /// Returns the value supplied by the 'Value' side of the 
    ///  setting.  If the key does not exist, the default value is returned.
    /// </summary>
    public T Get<T>(string keyName, T defValue)
    {
      if (mPrefs.ContainsKey(keyName))
      {
        // The cast throws if the stored type differs from T; the default is used only when the key
        // is missing.
        return (T) mPrefs[keyName];
      }

      return defValue;
    }
    
    /// <summary>
    /// Syntatic sugar for the Get() and Set() calls on a User Preference instance.
    /// </summary>
    public Object this[string key]
    {
      get
      {
        return mPrefs[key];
      }
      set
      {
        // Only this indexer raises the change event. Writes through Preferneces or through nested
        // sections do not notify listeners.
        mPrefs[key] = value;
        raiseChanged(key);
      }
    }
    
    protected virtual void raiseChanged (string key)
    {
      if (mUserPreferenceChanged != null)
      {
        mUserPreferenceChanged(this, key);
      }
    }
  }
}

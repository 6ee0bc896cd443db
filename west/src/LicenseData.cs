/*
 * Builds and checks license keys. A key is made by hashing the cleaned organization, cleaned name,
 * version and type with SHA-1, mapping the first nine hash bytes onto a restricted alphabet and
 * appending the version. IsValidKey regenerates the key from the current fields and compares it
 * with the stored one, so every field GenerateKey reads must be set before the check. The private
 * Parse helpers read "field: value" lines into a new instance and validate version and type as
 * they go.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace west
{
    #region LicenseData

    [Serializable]
    public class LicenseData
    {
        #region static varibles

        /// <summary>
        /// Matches whitespace and any non-word character, so cleaning "Ab Cd-Ef" yields "ABCDEF"
        /// once upper-cased; digits and underscores survive.
        /// </summary>
        private static Regex CleanRe = new Regex(@"[\s\W]");
        /// <summary>
        /// 31 symbols: the letters without I, O and Q, plus the digits 2 to 9.
        /// </summary>
        private static readonly string LicenseKeyChars = "ABCDEFGHJKLMNPRSTUVWXYZ23456789";

        #endregion

        #region ctor

        public LicenseData() { }
        public LicenseData(string name, string org, string version, string type, string key)
        {
            Name = name;
            Organization = org;
            Version = version;
            Type = type;
            Key = key;
        }

        #endregion

        #region public varibles

        public string Name;
        public string Organization;
        public string Version;
        public string Type;

        private string mKey;

        #endregion

        #region public properties

        /// <summary>
        /// Upper-cased on set and again on get, so the comparison in IsValidKey ignores the case
        /// the key was typed in; null passes through unchanged.
        /// </summary>
        public string Key
        {
            get
            {
                if (mKey == null)
                    return null;
                return mKey.ToUpper();
            }
            set
            {
                mKey = value != null ? value.ToUpper() : null;
            }
        }

        /// <summary>
        /// A null Name makes Regex.Replace throw, while CleanOrganization maps a null organization
        /// to an empty string.
        /// </summary>
        public string CleanName { get { return CleanRe.Replace(Name, "").ToUpper(); } }
        public string CleanOrganization { get { if (Organization == null) return ""; return CleanRe.Replace(Organization, "").ToUpper(); } }

        public bool IsValidKey
        {
            get
            {
                return Key == GenerateKey(this);
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// The hash input ends with the first four characters of the cleaned name, so a cleaned
        /// name shorter than four characters makes Substring throw ArgumentOutOfRangeException,
        /// which the catch below does not handle. The output has three groups of three characters,
        /// each followed by a dash, and then the version.
        /// </summary>
        public static string GenerateKey(LicenseData licData)
        {
            //http://msdn.microsoft.com/en-us/library/7bff8kf1(VS.71).aspx
            StringBuilder sb = new StringBuilder();
            try
            {
                // Create a string using various license values
                //to be used as a basis for license key creation.
                string clearString = licData.CleanOrganization + licData.CleanName + licData.Version + licData.Type + licData.CleanName.Substring(0,4);
                // Declare an object to store the hashed
                // data in a byte array.
                byte[] encryptedBytes = new byte[clearString.Length];
                // Declare a SHA1 object to perform the  
                // secure hash transformation.
                SHA1 sha1 = new SHA1CryptoServiceProvider();
                // Hash the string and put the
                // resulting bytes in a byte array.
                encryptedBytes = sha1.ComputeHash(Encoding.UTF8.GetBytes(clearString));
                // Use the bytes to make a key that looks something like: 
                // XXX-XXX-XXX-version.
                for (int C = 0; C < 9  && C < encryptedBytes.Length; C++)
                {
                    byte b = encryptedBytes[C];
                    // A byte of 200 gives 200 % 31 = 14, which selects 'R'; nine bytes are used
                    // out of SHA-1's 20.
                    char d = LicenseKeyChars[b % LicenseKeyChars.Length];
                    sb.Append(d);
                    // Add a dash every 3 characters.
                    if ((C + 1) % 3 == 0) { sb.Append('-'); }
                }
                sb.AppendFormat("{0}", licData.Version);
            }
            catch (CryptographicException e)
            {
                // Only a hashing failure is caught: the message goes to the console and the
                // possibly empty text built so far is returned.
                Console.WriteLine("Error: " + e.Message);
            }

            return sb.ToString();
        }

        #endregion

        #region helpers

        private static LicenseData Parse(string licenseFile)
        {
            using (StreamReader licRdr = new StreamReader(licenseFile))
            {
                return Parse(licRdr);
            }
        }

        /// <summary>
        /// Field names and values are lower-cased and unknown names are ignored. A line that does
        /// not match yields empty groups, matches no field name and is skipped. Version must
        /// contain a four-digit run starting with 2 anywhere in the value, and type must be "full"
        /// or "ce"; anything else throws.
        /// </summary>
        private static LicenseData Parse(StreamReader licRdr)
        {
            Regex r = new Regex("^\\s*(?<name>\\w+)\\s*:\\s*(?<value>.*)\\s*$", RegexOptions.IgnoreCase);
            LicenseData data = new LicenseData();
            String line = null;
            while ((line = licRdr.ReadLine()) != null)
            {
                Match m = r.Match(line);
                if (m != null)
                {
                    String nameFld = m.Groups["name"].Value.ToLower();
                    String valFld = m.Groups["value"].Value.ToLower();
                    if (nameFld == "name")
                        data.Name = valFld;
                    else if (nameFld == "organization" || nameFld == "org")
                        data.Organization = valFld;
                    else if (nameFld == "version")
                    {
                        Regex vFmt = new Regex("2\\d\\d\\d");
                        if (vFmt.IsMatch(valFld))
                            data.Version = valFld;
                        else
                            throw new Exception(String.Format("Incorrect version format: {0}", valFld));
                    }
                    else if (nameFld == "type")
                    {
                        if (valFld == "full" || valFld == "ce")
                            data.Type = valFld;
                        else
                            throw new Exception(String.Format("Incorrect type : {0}", valFld));
                    }
                }
                else
                    throw new Exception(String.Format("Syntax error in file in line: \"{0}\"", line));
            }
            return data;
        }

        #endregion
    }

    #endregion

}

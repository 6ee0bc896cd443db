using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;

namespace west
{
    public class StringValue : System.Attribute {

        private string mValue;

        public StringValue(string value) {
            mValue = value;
        }

        public string Value {
            get { return mValue; }
        }
    }

    public class EnumHelper {

        private static Dictionary<string, object> mCache = new Dictionary<string, object>();

        /// <summary>
        /// A StringValue attribute takes priority over a Description; with neither this returns
        /// null, and a value with no named field makes GetField return null and then throws.
        /// </summary>
        public static string GetStringValue(Enum value) {
            string sValue = null;
            Type t = value.GetType();

            FieldInfo fi = t.GetField(value.ToString());
            StringValue[] attrs = fi.GetCustomAttributes(typeof(StringValue), false) as StringValue[];

            DescriptionAttribute[] dec = fi.GetCustomAttributes(typeof(DescriptionAttribute), true) as DescriptionAttribute[];

            if (attrs.Length > 0) {
                sValue = attrs[0].Value;
            }else if(dec.Length > 0) {
                sValue = dec[0].Description;
            }
            return sValue;
        }


        /// <summary>
        /// The cache is shared across all enum types keyed only by string, so the same string in
        /// two enums returns whichever was cached first and the cast can fail; an unknown string
        /// throws KeyNotFoundException. The static dictionary is also unlocked.
        /// </summary>
        public static T GetEnumValue<T>(string s) {
            if (!mCache.ContainsKey(s)) {
				foreach (T enumValue in Enum.GetValues(typeof(T)))
                {
					T srcEnumVal = (T)enumValue;        
                    Type t = srcEnumVal.GetType();
                    FieldInfo fi = typeof(T).GetField(srcEnumVal.ToString());
                    StringValue[] attrs = fi.GetCustomAttributes(typeof(StringValue), false) as StringValue[];
                    if (attrs.Length > 0) {
                        string sValue = attrs[0].Value.ToString();
                        mCache[sValue] = srcEnumVal;
                    } else {
                        mCache[srcEnumVal.ToString()] = srcEnumVal;
                    }
                }
            }
            return (T)mCache[s];
        }
    }

}

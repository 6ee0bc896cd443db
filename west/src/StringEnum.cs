/*
 * Maps enum members to display strings and back, using the StringValue attribute on each member's
 * field. GetStringValue reads the attributes by reflection on every call and falls back to
 * DescriptionAttribute. GetEnumValue goes the other way through a static cache, which it fills for
 * a whole enum type whenever a lookup misses.
 */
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
        /// The field is found by the member's name from ToString. A StringValue attribute wins over
        /// a DescriptionAttribute, and null is returned when the field has neither.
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
        /// The cache is shared across all enum types, keyed by the enum type name and the string;
        /// an unknown string throws KeyNotFoundException. The static dictionary is also unlocked.
        /// </summary>
        public static T GetEnumValue<T>(string s) {
            // The type's full name is prefixed to every key, so the same string used by two enum
            // types maps to separate entries. For example, the key is "NsName.Color|Red" rather
            // than "Red".
            string prefix = typeof(T).FullName + "|";
            // On a miss, every member of the enum is registered, either under its StringValue or,
            // lacking one, under its member name. A member carrying a StringValue is therefore not
            // found by its plain name. A string that never matches causes a full rescan on each
            // call.
            if (!mCache.ContainsKey(prefix + s)) {
				foreach (T enumValue in Enum.GetValues(typeof(T)))
                {
                    FieldInfo fi = typeof(T).GetField(enumValue.ToString());
                    StringValue[] attrs = fi.GetCustomAttributes(typeof(StringValue), false) as StringValue[];
                    if (attrs.Length > 0) {
                        string sValue = attrs[0].Value;
                        mCache[prefix + sValue] = enumValue;
                    } else {
                        mCache[prefix + enumValue.ToString()] = enumValue;
                    }
                }
            }
            return (T)mCache[prefix + s];
        }
    }

}

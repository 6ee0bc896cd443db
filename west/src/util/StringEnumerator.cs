/*
 * Converts between enum values of T and display text using the field name, DescriptionAttribute,
 * ShortDescriptionAttribute and EnumAliasAttribute, all found by reflection over T's public
 * fields. Parse and TryParse go from text to value, and ToString and ToShortString go from value
 * to text. ToList, ToArray, ToDictionary and GetKeys enumerate the fields not marked DmIgnore, in
 * the order GetFields returns them. EnumUtil reaches these static methods through reflection for
 * enum types known only at run time.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Reflection;

namespace west.util {
    public class StringEnumerator<T> {
        /// <summary>
        /// Matching is case-insensitive and tried field by field in field order: name first, then
        /// Description, then alias, so the first field with any matching text wins. No match throws
        /// InvalidCastException. Example: a field Alpha with Description "First one" matches both
        /// "alpha" and "FIRST ONE".
        /// </summary>
        public static T Parse(String enumString) {
            Type enumType = typeof(T);
            foreach (FieldInfo fi in enumType.GetFields()) {
                if (fi.Name.ToLower() == enumString.ToLower()) {
                    return (T)fi.GetValue(null);
                }
                object[] attr = fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                foreach (object o in attr) {
                    DescriptionAttribute descrip = o as DescriptionAttribute;
                    if (descrip != null && descrip.Description.ToLower() == enumString.ToLower()) {
                        return (T)fi.GetValue(null);
                    }
                }
                attr = fi.GetCustomAttributes(typeof(EnumAliasAttribute), false);
                foreach (object o in attr) {
                    EnumAliasAttribute descrip = o as EnumAliasAttribute;
                    if (descrip != null && descrip.Alias.ToLower() == enumString.ToLower()) {
                        return (T)fi.GetValue(null);
                    }
                }
            }
            throw new InvalidCastException(String.Format("Can't convert {0} to {1}", enumString, enumType.ToString()));
        }

        /// <summary>
        /// Same name and Description checks as Parse, but without aliases. On no match it returns
        /// false and leaves enumerator unchanged, so a value preset by the caller survives.
        /// </summary>
        public static bool TryParse(String enumString, ref T enumerator) {
            Type enumType = typeof(T);
            foreach (FieldInfo fi in enumType.GetFields()) {
                if (fi.Name.ToLower() == enumString.ToLower()) {
                    enumerator = (T)fi.GetValue(null);
                    return true;
                }
                object[] attr = fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                foreach (object o in attr) {
                    DescriptionAttribute descrip = o as DescriptionAttribute;
                    if (descrip != null && descrip.Description.ToLower() == enumString.ToLower()) {
                        enumerator = (T)fi.GetValue(null);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// If enums have the ShortDescriptionAttribute, then returns that short description rather than long
        /// If it's not there, returns normal description
        /// </summary>
        /// <param name="enumValue"></param>
        /// <returns></returns>
        public static String ToShortString(T enumValue) {
            Type enumType = typeof(T);
            // The field is found by the value's name, so the value must correspond to a single
            // named field.
            FieldInfo fi = enumType.GetField(enumValue.ToString());
            Object[] attr = fi.GetCustomAttributes(typeof(ShortDescriptionAttribute), false);
            if (attr.Length > 0) {
                // Get the attribute
                ShortDescriptionAttribute descrip = attr[0] as ShortDescriptionAttribute;
                if (descrip != null)
                    return descrip.Description;
            }
            // Not found, so return the description!
            return StringEnumerator<T>.ToString(enumValue);
        }

        /// <summary>
        /// Inverse of Parse for names and descriptions: a value whose field has a Description gives
        /// that text, which Parse turns back into the same value.
        /// </summary>
        public static String ToString(T enumValue) {
            Type enumType = typeof(T);
            FieldInfo fi = enumType.GetField(enumValue.ToString());
            Object[] attr = fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attr.Length > 0) {
                // Get the attribute
                DescriptionAttribute descrip = attr[0] as DescriptionAttribute;
                if (descrip != null)
                    return descrip.Description;
            }
            // Not found, so return the name!
            return enumValue.ToString();

        }

        /// <summary>
        /// Same strings as ToList, as an array.
        /// </summary>
        public static String[] ToArray() {
            return ToList().ToArray();
        }

        public static List<string> ToList() {
            List<String> ret = new List<String>();
            Type enumType = typeof(T);
            foreach (FieldInfo fi in enumType.GetFields()) {
                // Fields marked DmIgnore are left out, as is the special-named instance field
                // every enum has.
                object[] attrIgn = fi.GetCustomAttributes(typeof(DmIgnoreAttribute), true);
                if (attrIgn.Length == 0 && !fi.IsSpecialName) {
                    object[] attr = fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                    // A Description replaces the name, so the list mixes descriptions and names
                    // field by field.
                    if (attr.Length > 0) {
                        DescriptionAttribute descrip = attr[0] as DescriptionAttribute;
                        if (descrip != null) {
                            ret.Add(descrip.Description);
                        }
                    } else {
                        T val = (T)fi.GetValue(null);
                        ret.Add(val.ToString());
                    }
                }
            }
            return ret;
        }

        public static Dictionary<T, String> ToDictionary() {
            Dictionary<T, String> ret = new Dictionary<T, String>();
            Type enumType = typeof(T);
            // Keys are the values themselves; two fields sharing one numeric value would make Add
            // throw ArgumentException.
            foreach (FieldInfo fi in enumType.GetFields()) {
                object[] attrIgn = fi.GetCustomAttributes(typeof(DmIgnoreAttribute), true);
                if (attrIgn.Length == 0 && !fi.IsSpecialName) {
                    T val = (T)fi.GetValue(null);
                    object[] attr = fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                    if (attr.Length > 0) {
                        DescriptionAttribute descrip = attr[0] as DescriptionAttribute;
                        if (descrip != null) {
                            ret.Add(val, descrip.Description);
                        }
                    } else {
                        ret.Add(val, val.ToString());
                    }
                }
            }
            return ret;

        }

        /// <summary>
        /// Values come in field order, excluding DmIgnore fields, so index i here lines up with
        /// index i of ToList.
        /// </summary>
        public static T[] GetKeys() {
            List<T> gen = new List<T>();
            Type enumType = typeof(T);
            foreach (FieldInfo fi in enumType.GetFields()) {
                object[] attrIgn = fi.GetCustomAttributes(typeof(DmIgnoreAttribute), true);
                if (attrIgn.Length == 0 && !fi.IsSpecialName) {
                    T val = (T)fi.GetValue(null);
                    gen.Add(val);
                }
            }
            return gen.ToArray();

        }
    }
}

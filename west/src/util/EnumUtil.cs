/*
 * Defines two attributes that enum fields can carry, a short description and an alias. It also
 * provides a helper that reaches StringEnumerator<T>'s static methods for enum types known only at
 * run time. Each helper closes the generic type over the given enum with MakeGenericType, finds
 * the static method by name and invokes it, so StringEnumerator's text rules apply. NextValue
 * steps through an enum's values cyclically.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace west.util {
    [AttributeUsage(AttributeTargets.All)]
    public class ShortDescriptionAttribute : Attribute {
        public static readonly ShortDescriptionAttribute Default;
        private string mDescription = "";

        public ShortDescriptionAttribute() {}

        public ShortDescriptionAttribute(string description) {
            this.mDescription = description;
        }

        public virtual string Description { get { return mDescription; } }
    }

    /// <summary>
    /// Read by StringEnumerator.Parse as an extra case-insensitive name that maps to the field it
    /// marks.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumAliasAttribute : Attribute {

        public static readonly EnumAliasAttribute Default;
        private string mAlias = "";

        public EnumAliasAttribute() { }

        public EnumAliasAttribute(string alias) {
            this.mAlias = alias;
        }

        public virtual string Alias { get { return mAlias; } }
    }

    public class EnumUtil {
        protected static Type CreateStringEnumerator(Type enumType) {
            Type t = typeof(StringEnumerator<>);
            return t.MakeGenericType(enumType);
        }

        public static String ToString(object enumVal) {
            String ret = null;
            // Non-enum values give null instead of throwing.
            if(enumVal.GetType().IsEnum) {
                Type t = CreateStringEnumerator(enumVal.GetType());
                MethodInfo mi = t.GetMethod("ToString", BindingFlags.Static | BindingFlags.Public);
                ret = (String)mi.Invoke(null, new object[] { enumVal });
            }
            return ret;
        }

        public static String ToString(PropertyInfo pi, object obj) {
            return ToString(pi.GetValue(obj, null));
        }

        public static object Parse(Type enumValType, String valStr) {
            object ret = null;
            if(enumValType.IsEnum) {
                Type t = CreateStringEnumerator(enumValType);
                MethodInfo mi = t.GetMethod("Parse", BindingFlags.Static | BindingFlags.Public);
                // A failed parse inside Parse reaches the caller wrapped in a
                // TargetInvocationException, since MethodInfo.Invoke wraps exceptions thrown by
                // the invoked method.
                ret = mi.Invoke(null, new object[] { valStr });
            }
            return ret;
        }

        public static object Parse(PropertyInfo pi, String valStr) {
            object ret = null;
            if (pi.PropertyType.IsEnum) {
                Type t = CreateStringEnumerator(pi.PropertyType);
                MethodInfo mi = t.GetMethod("Parse", BindingFlags.Static | BindingFlags.Public);
                ret = mi.Invoke(null, new object[] { valStr });
            }
            return ret;
        }

        public static object NextValue(PropertyInfo pi, object val) {
            object ret = null;
            if (pi.PropertyType.IsEnum) {
                // GetFields also returns the enum's special-named instance field value__. Testing
                // IsSpecialName before GetValue(null) keeps that instance field from being read
                // without an object.
                FieldInfo[] fields = pi.PropertyType.GetFields();
                for (int i = 0; i < fields.Length; i++) {
                    FieldInfo fi = fields[i];
                    if (!fi.IsSpecialName && val.Equals(fi.GetValue(null))) {
                        // Scans forward from the matched field, wrapping to index 0 at the end,
                        // until it finds a field that is neither special-named nor marked
                        // DmIgnore. With fields A, B (ignored) and C, val A gives C, and from C
                        // the scan wraps to A. Returns null when val matches no field.
                        int x = i + 1;
                        while (ret == null) {
                            if (x >= fields.Length) {
                                x = 0;
                            }
                            FieldInfo fiTemp = fields[x];
                            object[] attrIgn = fiTemp.GetCustomAttributes(typeof(DmIgnoreAttribute), true);
                            if (!fiTemp.IsSpecialName && attrIgn.Length==0) {
                                ret = fiTemp.GetValue(null);
                            }
                            x++;
                        }
                        break;
                    }
                }
            }
            return ret;
        }

        public static string NextValue(PropertyInfo pi, string valStr) {
            // simple case
            string ret = null;
            if (pi.PropertyType.IsEnum) {
                Type t = CreateStringEnumerator(pi.PropertyType);
                MethodInfo mi = t.GetMethod("ToList", BindingFlags.Static | BindingFlags.Public);
                List<String> enumList =(List<String>) mi.Invoke(null, null);
                // Works on display strings from ToList, so valStr must be a Description, or the
                // field name when there is none. From the last entry it wraps to the first, and an
                // unknown string gives null.
                int i = enumList.IndexOf(valStr);

                if (i >= 0) {
                    i++;
                    if (i >= enumList.Count) {
                        i = 0;
                    }
                    ret = enumList[i];
                }
            }
            return ret;
        }

        public static string[] GetNames(PropertyInfo pi) {
            // Returns the same display strings as ToList, in field order, skipping DmIgnore
            // fields.
            Type t = CreateStringEnumerator(pi.PropertyType);
            MethodInfo mi = t.GetMethod("ToArray", BindingFlags.Static | BindingFlags.Public);
            return (string[])mi.Invoke(null, new object[] { });
        }
    }
}

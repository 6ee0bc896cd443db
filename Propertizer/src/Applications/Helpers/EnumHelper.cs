/*
 * Maps enum values to and from the text of their DescriptionAttribute, so a display string can
 * stand in for the member name. GetString reads the attribute off the member's field, and
 * FromDescription searches T's fields for a matching description, falling back to parsing the
 * name. T is meant to be the enum type that FromDescription converts back to.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Propertizer.Applications.Helpers
{
    /// <summary>
    /// Uses the enumeration's description for display purposes instead of value.
    /// In XAML use:
    ///     <ComboBox.Resources>
    ///        <ObjectDataProvider x:Key="enumValues" MethodName="GetValues" ObjectType="{x:Type sys:Enum}">
    ///            <ObjectDataProvider.MethodParameters>
    ///                <x:Type TypeName="local:YourEnum" />
    ///            </ObjectDataProvider.MethodParameters>
    ///        </ObjectDataProvider>
    ///     </ComboBox.Resources>
    ///     <ComboBox Name="cmbYourEnum" ItemsSource="{Binding Source={StaticResource enumValues}}">
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class EnumHelper<T>
    {
        #region GetString
        public static string GetString(Enum value)
        {
            // The value must be a declared member. An undefined numeric value's ToString gives
            // digits, which name no field.
            FieldInfo fieldInfo = value.GetType().GetField(value.ToString());

            DescriptionAttribute[] attribs = (DescriptionAttribute[])fieldInfo.
                GetCustomAttributes(typeof(DescriptionAttribute), false);

            // A member without a description shows its own name, so undecorated members still
            // display.
            return (attribs != null && attribs.Length > 0) ? attribs[0].Description : value.ToString();
        }
        #endregion

        #region FromDescription
        /// <summary>
        /// For example, if Married has the description "Married couple", then "Married couple"
        /// returns Married, and "Married" also returns Married through the Enum.Parse fallback.
        /// </summary>
        public static T FromDescription(string description)
        {
            Type type = typeof(T);
            foreach (var field in type.GetFields())
            {
                var attribs = field.GetCustomAttributes(typeof(DescriptionAttribute), true);
                if (attribs != null && attribs.Length > 0)
                {
                    foreach (DescriptionAttribute attribute in attribs)
                    {
                        // The comparison is exact and case-sensitive. The first field carrying a
                        // matching description wins.
                        if (attribute.Description.Equals(description))
                            return (T)field.GetValue(null);
                    }
                }
            }

            // No description matched, so the text is parsed as a member name. Enum.Parse throws if
            // that fails too.
            return (T)Enum.Parse(typeof(T), description);
        }
        #endregion
    }
}

/*
 * WPF converter that makes a radio button checked when a bool source equals the parameter "True"
 * or "False". It computes this as the negated XOR, which is true exactly when the two values are
 * equal.
 */
using System;
using System.Windows.Data;
 
namespace Propertizer.Presentation.Converters
{
    [ValueConversion(typeof(Nullable<Boolean>), typeof(Boolean))]
    public class RadioButtonConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            Boolean parameterValue = Boolean.Parse(parameter.ToString());
 
            // A null source leaves every button unchecked instead of failing the cast.
            if (value == null)
            {
                return false;
            }
           
            return !((Boolean)value ^ parameterValue);
        }
 
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            Boolean parameterValue = Boolean.Parse(parameter.ToString());
            // This uses the same equality test: a checked button with parameter "False" writes
            // false. An unchecked one writes the opposite of its parameter.
            return !((Boolean)value ^ parameterValue);
        }
    }
}

/*
 * WPF converter that links an integer source to a set of radio buttons. Each button passes its own
 * number as the parameter string.
 */
using System;
using System.Windows.Data;
namespace Propertizer.Presentation.Converters
{
    public class IntegerToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-numeric parameter makes int.Parse throw.
            var target = int.Parse(parameter as string);
            var val = (int)value;
            return val == target;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a checked button writes its number back. An unchecked one returns DoNothing, so
            // the source keeps the selected button's value.
            if (value is bool && (bool)value)
                return int.Parse(parameter as string);
            return Binding.DoNothing;
        }
    }
}

/*
 * Passes values through unchanged in both directions, except that an empty string coming back from
 * the target becomes the integer 0.
 */
using System.Windows.Data;
using System.Globalization;

namespace Propertizer.Presentation.Converters
{
    public class DecimalValueConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, 
            object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, System.Type targetType, 
            object parameter, CultureInfo culture)
        {
            if (value is string && (string)value == "")
                return 0;

            return value;
        }
    }
}

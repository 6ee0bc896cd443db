/*
 * Turns a bound numeric value into a rectangle anchored at the origin, with width 1 and height
 * twice that value; conversion runs one way only.
 */
using System.Windows.Data;
using System;
using System.Windows;

namespace Propertizer.Presentation.Converters
{
    public class ColumnViewportConverter : IValueConverter
    {
        #region IValueConverter members
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double height = System.Convert.ToDouble(value);
            // For example, a value of 0.25 becomes Rect(0, 0, 1, 0.5).
            return new Rect(0.0, 0.0, 1.0, height * 2.0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Source shouldn't be updated");
        }
        #endregion IValueConverter members
    }
}

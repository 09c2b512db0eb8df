/*
 * Converts a DateTime to text using the format string passed as the binding's converter parameter,
 * and parses text back into a DateTime. Both directions use invariant culture and ignore the
 * culture argument.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace MelviNor.Client.Desktop.Application.Converter
{
    [ValueConversion(typeof(DateTime), typeof(string))]
    public class StringToDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value or a missing format yields null, so the bound target shows nothing.
            if (value == null || parameter == null) return null;

            DateTime date_todisplay = (DateTime)value;
            // For example, the parameter "yyyy-MM-dd" gives a four-digit year, month and day
            // separated by hyphens.
            return date_todisplay.ToString(parameter.ToString(), DateTimeFormatInfo.InvariantInfo);
        }
        public object ConvertBack(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Parsing ignores the format parameter and accepts any invariant-parseable text. A
            // non-string value becomes null and fails the parse.
            if (DateTime.TryParse(value as string, DateTimeFormatInfo.InvariantInfo,
                                                     DateTimeStyles.None, out DateTime result))
            {
                return result;
            }
            else
            {
                // UnsetValue tells the binding that no value was produced, so the source is left
                // unchanged.
                return System.Windows.DependencyProperty.UnsetValue;
            }
        }
    }
}

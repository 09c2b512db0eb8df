/*
 * Subtracts a number, written as the binding's string parameter, from a double source and returns
 * a double. The target type, the source and the parameter are each checked, and a mismatch throws
 * InvalidOperationException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace MelviNor.Client.Desktop.Application.Converter
{
    [ValueConversion(typeof(double), typeof(double))]
    class DimensionSubtractionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result = 0;
            // An exact type match is required, so a target property typed as object is rejected.
            if (targetType != typeof(double))
            {
                throw new InvalidOperationException("The target must be a double");
            }
            if ((value is double) == false)
                throw new InvalidOperationException("The input must be a double");
            var toSubtract = (double)value;
            #region 直接减去第一个数

            // A non-string parameter fails the cast with InvalidCastException, and a null one
            // fails TryParse; parsing uses the current culture. With a value of 300 and parameter
            // "20" the result is 280.
            if (!double.TryParse((string)parameter, out result))
            {
                throw new InvalidOperationException("The parameter must be a double");
            }
            return toSubtract - result;
            #endregion
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

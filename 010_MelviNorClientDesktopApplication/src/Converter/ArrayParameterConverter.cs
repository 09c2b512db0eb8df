using System;
using System.Globalization;
using System.Windows.Data;

namespace MelviNor.Client.Desktop.Application.Converter
{
    /// <summary>
    /// Gathers the bound values, in order, into one object[]: the form of command parameter that
    /// commands taking several arguments (an item, the element that shows it, ...) unpack.
    /// </summary>
    public class ArrayParameterConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A copy, since WPF may reuse the values array.
            return values.Clone();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

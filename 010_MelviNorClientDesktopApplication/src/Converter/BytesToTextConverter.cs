using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace MelviNor.Client.Desktop.Application.Converter
{
    /// <summary>
    /// Shows bytes the server sent as text (UTF-8), such as the maintenance notice of
    /// ServerMaintenanceViewModel; no bytes give no text.
    /// </summary>
    public class BytesToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var bytes = value as byte[];
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

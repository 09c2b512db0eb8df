using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace MelviNor.Client.Desktop.Application.Converter
{
    /// <summary>
    /// The paths of the files dropped (a Drop event's args to string[]), the parameter the file
    /// drop commands take; null when no files were dropped.
    /// </summary>
    public class DropFilePathsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DragEventArgs args = value as DragEventArgs;
            if (args == null || !args.Data.GetDataPresent(DataFormats.FileDrop))
            {
                return null;
            }

            return args.Data.GetData(DataFormats.FileDrop) as string[];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

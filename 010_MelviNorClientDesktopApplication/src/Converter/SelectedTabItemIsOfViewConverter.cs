/*
 * Checks whether the bound value, or the content nested two levels inside it, has exactly the Type
 * given as parameter. It is meant for a selected tab item whose content wraps a view. Conversion
 * back is not supported.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace MelviNor.Client.Desktop.Application.Converter
{
    public class SelectedTabItemIsOfViewConverter : IValueConverter
    { 
        #region IValueConverter Members

        public object Convert(object value, Type t, object parameter, System.Globalization.CultureInfo c)
        {
            if (value is ContentControl)
            {
                // For a ContentControl only the content of its inner ContentControl is tested; if
                // the inner content is not a ContentControl, or is empty, the result is false.
                ContentControl Content = (value as ContentControl).Content as ContentControl;
                if (Content != null && Content.Content != null)
                    return Content.Content.GetType() == (Type)parameter;
            }
            else
            {
                // Any other non-null value is compared by its own runtime type.
                if (null != value)
                    return value.GetType() == (Type)parameter;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}

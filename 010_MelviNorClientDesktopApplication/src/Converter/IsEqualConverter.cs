/*
 * Reports whether the bound value equals the converter parameter, with two nulls counted as equal.
 * On the way back, a true target writes the parameter into the source.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace MelviNor.Client.Desktop.Application.Converter
{
    [ValueConversion(typeof(object), typeof(bool), ParameterType = typeof(object))]
    public class IsEqualConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type t, object parameter, CultureInfo c)
        {
            // Uses the value's own Equals, so a boxed number compared with a string parameter from
            // XAML is false.
            if(value!=null)
                return value.Equals(parameter);
            else if(parameter==null)
                return true;
            return false;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Checked gives back the parameter, unchecked leaves the source as it is; anything
            // else becomes false.
            if(value != null && value.GetType() == typeof(bool))
                return (bool)value ? parameter : Binding.DoNothing;
            return false;
        }

        #endregion
    }
}

/*
 * Reports whether the bound value's runtime type is exactly the Type given as parameter. Derived
 * types don't match, a null value gives false, and conversion back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace MelviNor.Client.Desktop.Application.Converter
{
    [ValueConversion(typeof(object), typeof(bool), ParameterType = typeof(System.Type))]
    public class IsEqualTypeConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type t, object parameter, CultureInfo c)
        {
            // A parameter that is not a Type makes the cast throw; a null parameter compares
            // unequal.
            if(value != null)
                return (value.GetType() == (Type)parameter);
            return false;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}

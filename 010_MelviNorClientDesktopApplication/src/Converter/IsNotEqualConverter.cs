/*
 * Reports whether the bound value differs from the converter parameter; a null value differs from
 * any non-null parameter. Unlike IsEqualConverter, converting back never writes the parameter.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace MelviNor.Client.Desktop.Application.Converter
{
    [ValueConversion(typeof(object), typeof(bool), ParameterType = typeof(object))]
    public class IsNotEqualConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// The plain negation of IsEqualConverter: both null gives false.
        /// </summary>
        public object Convert(object value, Type t, object parameter, CultureInfo c)
        {
            // Uses the value's own Equals, so a boxed number and a string parameter always count
            // as different.
            if(value!=null)
                return !value.Equals(parameter);
            else if(parameter==null)
                return false;
            return true;
        }

        /// <summary>
        /// A bool goes back to the source unchanged and anything else becomes false; the parameter
        /// is ignored.
        /// </summary>
        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value != null && value.GetType() == typeof(bool))
                return (bool)value;
            return false;
        }

        #endregion
    }
}

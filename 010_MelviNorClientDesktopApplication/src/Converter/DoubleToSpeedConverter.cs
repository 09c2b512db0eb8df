/*
 * Formats a double count of bytes per second as a speed string ending in the localized second
 * unit. The size picks bytes, kilobytes or megabytes. Conversion back is not supported.
 */
using System;
using System.Windows.Data;
using MelviNor.Client.Desktop.Application.Resources;

namespace MelviNor.Client.Desktop.Application.Converter
{
    /// <summary>
    /// 值：Byte,转为：Bytes/S
    /// 数据类型必须是Double
    /// </summary>
    [ValueConversion(typeof(DateTime), typeof(String))]
    public class DoubleToSpeedConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value,
                                Type targetType,
                                    object parameter,
                                        System.Globalization.CultureInfo culture)
        {
            // Unboxing needs a boxed double; a boxed int or other numeric type throws.
            var byteSpeed = (Double)value;
            // Below 1024 the value is truncated to whole bytes, so 1023.9 shows 1023.
            if (byteSpeed < 1024)
            {
                return $"{(int)byteSpeed} Bytes/{Strings.SECOND}";
            }
            else if (byteSpeed < 1024 * 128)
            {
                // Up to 131072 (128 × 1024) it shows truncated kilobytes, so 5000 gives 4K.
                return $"{(int)(byteSpeed / 1024)}K Bytes/{Strings.SECOND}";
            }
            else
            {
                // From 131072 up it shows megabytes with two decimals, so 262144 gives 0.25M.
                return $"{(byteSpeed / (1024 * 1024)):f2}M Bytes/{Strings.SECOND}";
            }
        }

        public object ConvertBack(object value,
                                    Type targetType,
                                        object parameter,
                                            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}

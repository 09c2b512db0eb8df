/*
 * Turns a bound DateTime into a day label for display. It gives the localized Today, Tomorrow or
 * Yesterday string when the date is within one day of the current local date, and the short date
 * string otherwise. The minimum DateTime gives an empty string. Only the date part is compared, so
 * the time of day never changes the result, and conversion back is not supported.
 */
using System;
using System.Windows.Data;
using MelviNor.Client.Desktop.Application.Resources;

namespace MelviNor.Client.Desktop.Application.Converter
{
    /// <summary>
    /// 值：DateTime，转为：今天/明天/昨天/yyyy/MM/dd
    /// 数据类型必须是DateTime
    /// </summary>
    [ValueConversion(typeof(DateTime), typeof(String))]
    public class DateTimeToDayConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            #region now转换
            // Unboxing needs a boxed DateTime, so a null or non-DateTime value makes this cast
            // throw.
            var date = ((DateTime)value).Date;
            // 如果时间为空，返回空
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }
            var today = DateTime.Now.Date;
            // Both sides are at midnight, so the difference is a whole number of days; a date two
            // days ahead gives 2.00:00:00, matches no branch and falls through to the short date.
            var timeSpan = date - today;
            // 隔天时间间隔
            var interval = new TimeSpan(1, 0, 0, 0);

            // 今天，即刻
            if (timeSpan == TimeSpan.Zero)
            {
                return Strings.Today;
            }
            else if (timeSpan == interval)
            {
                return Strings.Tomorrow;
            }
            else if (timeSpan == -interval)
            {
                return Strings.Yesterday;
            }
            else
            {
                 // Formatted with the current thread culture, not the culture passed to Convert.
                 return date.ToShortDateString();
            }
            #endregion
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; a TwoWay binding would throw here.
            throw new NotImplementedException();
        }
        #endregion
    }
}

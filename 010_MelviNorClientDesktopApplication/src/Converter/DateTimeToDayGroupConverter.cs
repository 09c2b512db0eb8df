/*
 * Produces a group label for a DateTime so that items can be grouped by day near today and by
 * month further away. The days next to the current local date get Today, Tomorrow or Yesterday,
 * other days in the current month get their short date, and dates in any other month get a
 * year-month string. The minimum DateTime gives an empty string. The one-day checks come before
 * the month check, so yesterday on the last day of the previous month still reads Yesterday.
 */
using System;
using System.Windows.Data;
using MelviNor.Client.Desktop.Application.Resources;

namespace MelviNor.Client.Desktop.Application.Converter
{
    /// <summary>
    /// 值：DateTime，可用于分组的前缀
    /// 数据类型必须是DateTime
    /// </summary>
    [ValueConversion(typeof(DateTime), typeof(String))]
    public class DateTimeToDayGroupConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            #region now转换
            var date = ((DateTime)value).Date;
            // 如果时间为空，返回空
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }
            var today = DateTime.Now.Date;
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
                // 这样当跨月时
                var firstDayOfNextMonth = today.AddMonths(1);
                // AddMonths clamps the day to the target month's length, so only its year and
                // month are used; from the 31st of a month this still lands in the next month, and
                // day 1 gives its start.
                var firstDayOfNextMonth2 = new DateTime(firstDayOfNextMonth.Year, firstDayOfNextMonth.Month, 1);
                var firstDayOfMonth = new DateTime(today.Year, today.Month, 1);
                // 本月，不显示月份
                if (date < firstDayOfMonth || date >= firstDayOfNextMonth2)
                {
                    // Every day of a month outside the current one maps to day 1 of that month, so
                    // they all share one label; "Y" is the culture's year-month pattern.
                    return new DateTime(date.Year, date.Month, 1).ToString("Y");
                }
                // Reached for days in the current month that are more than one day from today.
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

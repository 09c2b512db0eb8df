/*
 * Formats a DateTime as a clock time or as month-day plus time, keeping the time part that the
 * other day converters drop. Today, tomorrow, yesterday and any other day in the current month
 * show only the time. Dates in other months show the culture's month-day pattern followed by the
 * time. The minimum date gives an empty string.
 */
using System;
using System.Windows.Data;

namespace MelviNor.Client.Desktop.Application.Converter
{
    /// <summary>
    /// 值：DateTime，转为：今天HH:mm/12-15 HH:mm
    /// 数据类型必须是DateTime
    /// </summary>
    [ValueConversion(typeof(DateTime), typeof(String))]
    public class DateTimeToDayTimeGroupOmittableConverter : IValueConverter
    {
        #region IValueConverter 成员
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The full value is kept because the time is printed; only its date part is used in
            // the comparisons.
            var dateTime = (DateTime)value;
            var date = dateTime.Date;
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
            if (timeSpan == TimeSpan.Zero || timeSpan == interval || timeSpan == -interval)
            {
                // All three neighbouring days print the same way, so today and tomorrow at the
                // same hour look identical.
                return dateTime.ToShortTimeString();
            }
            else
            {
                // 这样当跨月时
                var firstDayOfNextMonth = today.AddMonths(1);
                // Start of next month, found as in the group converter: AddMonths can clamp the
                // day, so only year and month are kept.
                var firstDayOfNextMonth2 = new DateTime(firstDayOfNextMonth.Year, firstDayOfNextMonth.Month, 1);
                var firstDayOfMonth = new DateTime(today.Year, today.Month, 1);
                // 本月，不显示月份
                if (dateTime < firstDayOfNextMonth2 && dateTime >= firstDayOfMonth)
                {
                    // The time of day can't move a value across these midnight bounds, so this
                    // matches a date-only check.
                    return dateTime.ToShortTimeString();
                }
                // "m" has no year, so the same month and day in different years print the same.
                return string.Format("{0} {1}", dateTime.ToString("m"), dateTime.ToShortTimeString());
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; a TwoWay binding would throw here.
            throw new NotImplementedException();
        }
        #endregion
    }
}

/*
 * Shows one calendar date as three text parts (a weekday, a day number and a year-month line)
 * taken from named template TextBlocks. Changes to Date (raised in the base class) and to the
 * format or holiday-brush properties all lead to FormatTexts, which writes each part that was
 * found and colours it by weekday. When DisplayCurrentDate is true, UpdateCurrentDate writes
 * today's day and weekday instead, and it runs again each time ToUpdateCurrentDateValue changes
 * from false to true. The template parts are looked up only in OnApplyTemplate, so formatting
 * requested before then changes nothing on screen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MelviNor.Client.UIFramework.View.Controls
{
    [TemplatePart(Name = PART_DAYOFWEEK, Type = typeof(TextBlock))]
    [TemplatePart(Name = PART_DAY, Type = typeof(TextBlock))]
    [TemplatePart(Name = PART_YEARMONTH, Type = typeof(TextBlock))]
    public class CalendarDayLabel : CalendarLabel
    {
        private const string PART_DAYOFWEEK = "PART_DAYOFWEEK";
        private const string PART_DAY = "PART_DAY";
        private const string PART_YEARMONTH = "PART_YEARMONTH";

        /// <summary>
        /// Brush for all three parts when Date falls on a Sunday. Changing it reformats, so the new
        /// brush shows at once. The default is a single brush instance, shared by every label that
        /// doesn't set its own.
        /// </summary>
        public static readonly DependencyProperty HolidayForegroundProperty =
            DependencyProperty.Register("HolidayForeground", typeof(Brush), typeof(CalendarDayLabel),
                new PropertyMetadata(new SolidColorBrush(Colors.Tomato), FormatChanged));

        /// <summary>
        /// Both format strings are spliced into a composite format, so "MMM yyyy" becomes "{0:MMM
        /// yyyy}". A value containing a brace changes that pattern and can make string.Format throw
        /// a FormatException.
        /// </summary>
        public static readonly DependencyProperty YearMonthFormatProperty = DependencyProperty.Register("YearMonthFormat", typeof(string),
            typeof(CalendarDayLabel), new PropertyMetadata("MMM yyyy", FormatChanged));
        public static readonly DependencyProperty DayOfWeekFormatProperty = DependencyProperty.Register("DayOfWeekFormat", typeof(string),
            typeof(CalendarDayLabel), new PropertyMetadata("ddd", FormatChanged));

        public static readonly DependencyProperty IsYearMonthVisibleProperty =
            DependencyProperty.Register("IsYearMonthVisible", typeof(bool), typeof(CalendarDayLabel), new PropertyMetadata(true));

        /// <summary>
        /// Turning this on calls UpdateCurrentDate. Turning it off calls it too, but
        /// UpdateCurrentDate returns at once, so the current-date texts stay until Date or a format
        /// changes.
        /// </summary>
        public static readonly DependencyProperty DisplayCurrentDateProperty = DependencyProperty.Register("DisplayCurrentDate", typeof(bool),
            typeof(CalendarDayLabel), new PropertyMetadata(false, DisplayCurrentDateChanged));

        public static readonly DependencyProperty ForegroundDayOfWeekProperty =
            DependencyProperty.Register("ForegroundDayOfWeek", typeof(Brush), typeof(CalendarDayLabel),
                new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public static readonly DependencyProperty ForegroundDayProperty =
            DependencyProperty.Register("ForegroundDay", typeof(Brush), typeof(CalendarDayLabel), 
                new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        /// <summary>
        /// Works as a trigger: only a change to true refreshes the current date. WPF raises no
        /// change when true is set over true, so a caller must reset it to false before the next
        /// refresh.
        /// </summary>
        public static readonly DependencyProperty ToUpdateCurrentDateValueProperty = DependencyProperty.Register("ToUpdateCurrentDateValue",
            typeof(bool), typeof(CalendarDayLabel), new PropertyMetadata(false, ToUpdateCurrentDateValueChanged));

        /// <summary>
        /// Template parts. Each stays null when the template lacks it, and every method that writes
        /// to them checks for null first.
        /// </summary>
        private TextBlock dayOfWeek;
        private TextBlock day;
        private TextBlock yearMonth;

        static CalendarDayLabel()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CalendarDayLabel),
                new FrameworkPropertyMetadata(typeof(CalendarDayLabel)));
        }

        public Brush HolidayForeground
        {
            get => (Brush)GetValue(HolidayForegroundProperty);
            set => SetValue(HolidayForegroundProperty, value);
        }

        public string YearMonthFormat
        {
            get => (string)GetValue(YearMonthFormatProperty);
            set => SetValue(YearMonthFormatProperty, value);
        }

        public string DayOfWeekFormat
        {
            get => (string)GetValue(DayOfWeekFormatProperty);
            set => SetValue(DayOfWeekFormatProperty, value);
        }

        public bool IsYearMonthVisible
        {
            get => (bool)GetValue(IsYearMonthVisibleProperty);
            set => SetValue(IsYearMonthVisibleProperty, value);
        }

        public bool DisplayCurrentDate
        {
            get => (bool)GetValue(DisplayCurrentDateProperty);
            set => SetValue(DisplayCurrentDateProperty, value);
        }

        public Brush ForegroundDayOfWeek
        {
            get => (Brush)GetValue(ForegroundDayOfWeekProperty);
            set => SetValue(ForegroundDayOfWeekProperty, value);
        }

        public Brush ForegroundDay
        {
            get => (Brush)GetValue(ForegroundDayProperty);
            set => SetValue(ForegroundDayProperty, value);
        }

        public bool ToUpdateCurrentDateValue
        {
            get => (bool)GetValue(ToUpdateCurrentDateValueProperty);
            set => SetValue(ToUpdateCurrentDateValueProperty, value);
        }

        public override void OnApplyTemplate()
        {
            // A part that exists but is not a TextBlock makes these casts throw.
            dayOfWeek = (TextBlock)GetTemplateChild(PART_DAYOFWEEK);
            day = (TextBlock)GetTemplateChild(PART_DAY);
            yearMonth = (TextBlock)GetTemplateChild(PART_YEARMONTH);

            // In current-date mode the parts are filled at once. Otherwise Loaded records
            // CurrentDate and the parts show Date.
            if (DisplayCurrentDate)
            {
                UpdateCurrentDate();
            }
            else
            {
                // Removing the handlers before adding them keeps a single subscription each when
                // the template is applied more than once.
                Loaded -= CalendarDayLabel_Loaded;
                Unloaded -= CalendarDayLabel_Unloaded;

                Loaded += CalendarDayLabel_Loaded;
                Unloaded += CalendarDayLabel_Unloaded;

                FormatTexts();
            }
        }

        private void CalendarDayLabel_Loaded(object sender, RoutedEventArgs e)
        {
            // Only records the moment in CurrentDate; the texts shown still come from Date.
            CurrentDate = DateTime.Now;
        }

        private void CalendarDayLabel_Unloaded(object sender, RoutedEventArgs e)
        {
            // After an unload both handlers are gone, so a later Loaded does not refresh
            // CurrentDate unless the template is applied again.
            Loaded -= CalendarDayLabel_Loaded;
            Unloaded -= CalendarDayLabel_Unloaded;
        }

        /// <summary>
        /// Every part is coloured by Date's weekday, so on a Sunday all three take
        /// HolidayForeground.
        /// </summary>
        protected override void FormatTexts()
        {
            if (dayOfWeek != null)
            {
                // Example: DayOfWeekFormat "ddd" with a Monday date gives "{0:ddd}", which formats
                // as "Mon" in an English culture and is upper-cased to "MON".
                FormatText(dayOfWeek,
                    string.Format("{0:" + DayOfWeekFormat + "}", Date).ToUpper(),
                    Date.DayOfWeek);
            }

            if (day != null)
            {
                // The % makes the lone d a custom specifier, giving the day of month without a
                // leading zero (5, not 05) instead of the short-date standard format.
                FormatText(day,
                    string.Format("{0:%d}", Date),
                    Date.DayOfWeek);
            }

            if (yearMonth != null)
            {
                FormatText(yearMonth,
                    string.Format("{0:" + YearMonthFormat + "}", Date).ToUpper(),
                    Date.DayOfWeek);
            }
        }

        private void FormatText(TextBlock control, string text, DayOfWeek dayOfWeek)
        {
            // Only Sunday sets the brush. Other days clear it back to the template's foreground.
            if (dayOfWeek == DayOfWeek.Sunday)
            {
                control.Foreground = HolidayForeground;
            }
            else
            {
                // Clearing the value, rather than assigning a brush, lets the style or inherited
                // foreground apply again, for example when Date moves from a Sunday to a Monday.
                control.ClearValue(TextBlock.ForegroundProperty);
            }

            control.Text = text;
        }

        private static void FormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var label = d as CalendarDayLabel;

            if (label != null)
            {
                label.FormatTexts();
            }
        }

        private static void DisplayCurrentDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var label = d as CalendarDayLabel;

            if (label != null)
            {
                label.UpdateCurrentDate();
            }
        }

        private static void ToUpdateCurrentDateValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Ignores the change back to false, which only rearms the trigger.
            if (!((bool)e.NewValue))
            {
                return;
            }

            var label = d as CalendarDayLabel;
            if (label != null)
            {
                label.UpdateCurrentDate();
            }
        }

        private void UpdateCurrentDate()
        {
            if (!DisplayCurrentDate)
            {
                return;
            }

            // Writes straight into the parts instead of going through FormatText. So the weekday
            // text is not upper-cased, no Sunday brush is applied, and the year-month part keeps
            // what it last showed.
            CurrentDate = DateTime.Now;

            if (day != null)
            {
                day.Text = string.Format("{0:%d}", CurrentDate);
            }

            if (dayOfWeek != null)
            {
                dayOfWeek.Text = string.Format("{0:" + DayOfWeekFormat + "}", CurrentDate);
            }
        }
    }
}

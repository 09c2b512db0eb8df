/*
 * Scrolling month-by-month date picker whose template must supply a CalendarItemsControl named
 * PART_Calendar. OnApplyTemplate fills that part with an asynchronously virtualized run of months
 * from StartDate's month to EndDate's month, builds the weekday header list, and queues a scroll
 * to SelectedDate. Template bindings use the exposed commands. Picking a day writes SelectedDate,
 * which is coerced to midnight, and a real change of value scrolls the calendar so that date's
 * week comes into view. StartDate, EndDate and StartOfWeek feed the month provider only when the
 * template is applied. A later StartOfWeek change rebuilds only the DayOfWeeks headers.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.ViewModel.Calendars;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// 平滑滚动的日期选择控件
    /// </summary>
    [TemplatePart(Name = PART_Calendar, Type = typeof(ItemsControl))]
    public class ScrollDatePicker : Control
    {
        #region 依赖项

        /// <summary>
        /// 一周的第一天依赖项
        /// </summary>
        public static readonly DependencyProperty StartOfWeekProperty = DependencyProperty.Register(nameof(StartOfWeek), typeof(DayOfWeek), typeof(ScrollDatePicker),
            new FrameworkPropertyMetadata(DayOfWeek.Sunday, StartOfWeekPropertyChanged));

        /// <summary>
        /// 选择日期的依赖项
        /// </summary>
        public static readonly DependencyProperty SelectedDateProperty = DependencyProperty.Register(nameof(SelectedDate), typeof(DateTime?), typeof(ScrollDatePicker),
            new FrameworkPropertyMetadata(default(DateTime?), SelectedDateChangedCallback, SelectedDateCoerceValueCallback));

        /// <summary>
        /// 开始日期
        /// </summary>
        public static readonly DependencyProperty StartDateProperty = DependencyProperty.Register(nameof(StartDate), typeof(DateTime), typeof(ScrollDatePicker),
            new FrameworkPropertyMetadata(new DateTime(2014, 1, 1)));

        /// <summary>
        /// 结束日期
        /// </summary>
        public static readonly DependencyProperty EndDateProperty = DependencyProperty.Register(nameof(EndDate), typeof(DateTime), typeof(ScrollDatePicker),
            new FrameworkPropertyMetadata(DateTime.Today.AddYears(1)));

        /// <summary>
        /// 今日的文本颜色
        /// </summary>
        public static readonly DependencyProperty TodayForegroundColorProperty = DependencyProperty.Register(nameof(TodayForegroundColor), typeof(Color), typeof(ScrollDatePicker),
            new FrameworkPropertyMetadata(Colors.Red));

        /// <summary>
        /// 今日选中的文本颜色
        /// </summary>
        public static readonly DependencyProperty TodaySelectedForegroundColorProperty = DependencyProperty.Register(nameof(TodaySelectedForegroundColor), typeof(Color), typeof(ScrollDatePicker),
            new FrameworkPropertyMetadata(Colors.White));

        /// <summary>
        /// 今日选中的背景颜色
        /// </summary>
        public static readonly DependencyProperty TodaySelectedBackgroundColorProperty = DependencyProperty.Register(nameof(TodaySelectedBackgroundColor), typeof(Color), typeof(ScrollDatePicker),
            new FrameworkPropertyMetadata(Colors.Red));

        /// <summary>
        /// 选中时的文本颜色
        /// </summary>
        public static readonly DependencyProperty SelectedForegroundColorProperty = DependencyProperty.Register(nameof(SelectedForegroundColor), typeof(Color), typeof(ScrollDatePicker),
            new FrameworkPropertyMetadata(Colors.Black));

        /// <summary>
        /// 选中颜色
        /// </summary>
        public static readonly DependencyProperty SelectedBackgroundColorProperty = DependencyProperty.Register(nameof(SelectedBackgroundColor), typeof(Color), typeof(ScrollDatePicker),
            new FrameworkPropertyMetadata(Colors.LightBlue));

        /// <summary>
        /// 能否选择历史日期
        /// </summary>
        public static readonly DependencyProperty AllowPastDateSelectionProperty = DependencyProperty.Register(nameof(AllowPastDateSelection), typeof(bool), typeof(ScrollDatePicker),
            new FrameworkPropertyMetadata(true));

        #endregion 依赖项

        /// <summary>
        /// Must match the name in the TemplatePart attribute and the x:Name inside the control
        /// template.
        /// </summary>
        private const string PART_Calendar = "PART_Calendar";
        /// <summary>
        /// Set only once, in the constructor, from the clock at that moment. The past-date check
        /// compares against its date part, so the cutoff does not move while the control stays
        /// alive.
        /// </summary>
        private DateTime currentDate;
        /// <summary>
        /// 点击命令
        /// </summary>
        private ICommand selectDateCommand;

        /// <summary>
        /// 今日命令
        /// </summary>
        private ICommand selectTodayCommand;

        /// <summary>
        /// 上窗口命令
        /// </summary>
        private ICommand selectPreviousCommand;

        /// <summary>
        /// 下窗口命令
        /// </summary>
        private ICommand selectNextCommand;

        /// <summary>
        /// 日历 控件
        /// </summary>
        private CalendarItemsControl calendar;

        /// <summary>
        /// 一周中的一天的集合
        /// </summary>
        private ObservableCollection<DayOfWeek> dayOfWeeks = new ObservableCollection<DayOfWeek>();

        /// <summary>
        /// 开始一周的第一天
        /// </summary>
        public DayOfWeek StartOfWeek
        {
            get
            {
                return (DayOfWeek)GetValue(StartOfWeekProperty);
            }
            set
            {
                SetValue(StartOfWeekProperty, value);
            }
        }

        /// <summary>
        /// 选择的日期
        /// </summary>
        public DateTime? SelectedDate
        {
            get
            {
                return (DateTime?)GetValue(SelectedDateProperty);
            }
            set
            {
                SetValue(SelectedDateProperty, value);
            }
        }

        /// <summary>
        /// 开始的日期
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                return (DateTime)GetValue(StartDateProperty);
            }
            set
            {
                SetValue(StartDateProperty, value);
            }
        }

        /// <summary>
        /// 结束的日期
        /// </summary>
        public DateTime EndDate
        {
            get
            {
                return (DateTime)GetValue(EndDateProperty);
            }
            set
            {
                SetValue(EndDateProperty, value);
            }
        }

        /// <summary>
        /// 今日文本的颜色
        /// </summary>
        public Color TodayForegroundColor
        {
            get
            {
                return (Color)GetValue(TodayForegroundColorProperty);
            }
            set
            {
                SetValue(TodayForegroundColorProperty, value);
            }
        }

        /// <summary>
        /// 今日选中时的文本颜色
        /// </summary>
        public Color TodaySelectedForegroundColor
        {
            get
            {
                return (Color)GetValue(TodaySelectedForegroundColorProperty);
            }
            set
            {
                SetValue(TodaySelectedForegroundColorProperty, value);
            }
        }

        /// <summary>
        /// 今日选中的背景颜色
        /// </summary>
        public Color TodaySelectedBackgroundColor
        {
            get
            {
                return (Color)GetValue(TodaySelectedBackgroundColorProperty);
            }
            set
            {
                SetValue(TodaySelectedBackgroundColorProperty, value);
            }
        }

        /// <summary>
        /// 选中时的文本颜色
        /// </summary>
        public Color SelectedForegroundColor
        {
            get
            {
                return (Color)GetValue(SelectedForegroundColorProperty);
            }
            set
            {
                SetValue(SelectedForegroundColorProperty, value);
            }
        }

        /// <summary>
        /// 选中时的背景颜色
        /// </summary>
        public Color SelectedBackgroundColor
        {
            get
            {
                return (Color)GetValue(SelectedBackgroundColorProperty);
            }
            set
            {
                SetValue(SelectedBackgroundColorProperty, value);
            }
        }

        /// <summary>
        /// 能否选择历史日期
        /// </summary>
        public bool AllowPastDateSelection
        {
            get
            {
                return (bool)GetValue(AllowPastDateSelectionProperty);
            }
            set
            {
                SetValue(AllowPastDateSelectionProperty, value);
            }
        }

        /// <summary>
        /// 点击命令
        /// </summary>
        public ICommand SelectDateCommand
        {
            get
            {
                if (selectDateCommand == null)
                {
                    selectDateCommand = new RelayCommand(p =>
                    {
                        // The command parameter must be a Day, or this cast throws.
                        Day day = (Day)p;
                        // The comparison is strictly earlier than today, so today can still be
                        // selected when past dates are blocked.
                        if (!AllowPastDateSelection && day.Date < currentDate.Date)
                        {
                            return;
                        }

                        // Setting SelectedDate runs the coercion and, if the value really changes,
                        // the scroll callback. The Day item is then marked as selected.
                        SelectedDate = day.Date;
                        day.IsSelected = true;
                    });
                }
                return selectDateCommand;
            }
        }

        /// <summary>
        /// 今日命令
        /// </summary>
        public ICommand SelectTodayCommand
        {
            get
            {
                if (selectTodayCommand == null)
                {
                    selectTodayCommand = new RelayCommand(p =>
                    {
                        // If SelectedDate already holds today, the property system reports no
                        // change and raises no callback.
                        SelectedDate = DateTime.Today;
                        // The scroll is therefore called directly, so "today" still brings the
                        // calendar back to today after the user has scrolled away.
                        SelectedDateChangedCallback(SelectedDate);
                    });
                }
                return selectTodayCommand;
            }
        }

        /// <summary>
        /// 滚动上一个月
        /// </summary>
        public ICommand SelectPreviousCommand
        {
            get
            {
                if (selectPreviousCommand == null)
                {
                    selectPreviousCommand = new RelayCommand(p =>
                    {
                        // Does nothing before the template is applied, because calendar is still
                        // null then.
                        SelectPrevious();
                    });
                }
                return selectPreviousCommand;
            }
        }

        /// <summary>
        /// 滚动下一个月
        /// </summary>
        public ICommand SelectNextCommand
        {
            get
            {
                if (selectNextCommand == null)
                {
                    selectNextCommand = new RelayCommand(p =>
                    {
                        SelectNext();
                    });
                }
                return selectNextCommand;
            }
        }

        /// <summary>
        /// 一周中的一天的集合
        /// </summary>
        public ObservableCollection<DayOfWeek> DayOfWeeks
        {
            get
            {
                return dayOfWeeks;
            }
        }

        /// <summary>
        /// 静态构造函数
        /// </summary>
        static ScrollDatePicker()
        {
            // Makes WPF look up the default style keyed by ScrollDatePicker rather than the one
            // for Control.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ScrollDatePicker), new FrameworkPropertyMetadata(typeof(ScrollDatePicker)));
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ScrollDatePicker()
        {
            // This is set as a local value, so it outranks any Foreground setter in a style. Only
            // an explicit assignment or a binding on the instance replaces it.
            Foreground = Brushes.DarkGray;
            currentDate = DateTime.Now;
        }

        /// <summary>
        /// 一周的第一天改变
        /// </summary>
        /// <param name="d">依赖项</param>
        /// <param name="e">参数</param>
        private static void StartOfWeekPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ScrollDatePicker)d).StartOfWeekPropertyChanged((DayOfWeek)e.NewValue);
        }

        /// <summary>
        /// 一周的第一天改变
        /// </summary>
        /// <param name="startOfWeek">一周的第一天</param>
        private void StartOfWeekPropertyChanged(DayOfWeek startOfWeek)
        {
            // The list is cleared first so it stays at seven entries when this runs more than
            // once, from the property callback and again from OnApplyTemplate.
            DayOfWeeks.Clear();
            for (int i = 0; i < 7; i++)
            {
                // Rotates the week to begin at startOfWeek. With Monday (1), i=0 gives Monday, and
                // i=6 gives (6+1)%7=0, which is Sunday.
                DayOfWeeks.Add((DayOfWeek)((i + (int)startOfWeek) % 7));
            }
        }

        /// <summary>
        /// 选择日期改变回调
        /// </summary>
        /// <param name="d">依赖项</param>
        /// <param name="e">参数</param>
        private static void SelectedDateChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollDatePicker scrollDatePicker = d as ScrollDatePicker;
            DateTime? value = (DateTime?)e.NewValue;
            scrollDatePicker.SelectedDateChangedCallback(value);
        }

        /// <summary>
        /// 选择日期属性强制转换
        /// </summary>
        /// <param name="d">依赖项</param>
        /// <param name="baseValue">基础值</param>
        /// <returns>值</returns>
        private static object SelectedDateCoerceValueCallback(DependencyObject d, object baseValue)
        {
            // Coercion drops the time of day, so a value at 15:30 is stored as midnight of that
            // same day. Two times on the same day then count as the same value and raise no
            // change. A null value stays null.
            DateTime? value = (DateTime?)baseValue;
            if (value.HasValue)
            {
                return value.Value.Date;
            }

            return value;
        }

        /// <summary>
        /// 选择下一个
        /// </summary>
        private void SelectNext()
        {
            // The call is skipped until OnApplyTemplate has set the calendar part.
            if (calendar != null)
            {
                calendar.ScrollToNext();
            }
        }

        /// <summary>
        /// 选择上一个
        /// </summary>
        private void SelectPrevious()
        {
            if (calendar != null)
            {
                calendar.ScrollToPrevious();
            }
        }

        /// <summary>
        /// 选择日期改变回调
        /// </summary>
        /// <param name="newDate">新选择的日期</param>
        private void SelectedDateChangedCallback(DateTime? newDate)
        {
            // Nothing scrolls before the template is applied or when the selection is cleared to
            // null.
            if (calendar != null && newDate.HasValue)
            {
                // Counts the months from StartDate's month to the new date's month. With StartDate
                // in January of year Y and a date in March of year Y+1, the result is 12 + 3 - 1 =
                // 14.
                int monthOffset = (newDate.Value.Year - this.StartDate.Year) * 12 + newDate.Value.Month - this.StartDate.Month;
                // The week index comes from the GetWeekOfMonth extension and depends on the
                // current StartOfWeek.
                int number = newDate.Value.GetWeekOfMonth(this.StartOfWeek);
                // Uses integer arithmetic. For monthOffset 14 and week 3, the result is 2800 +
                // 600/7 = 2800 + 85 = 2885.
                int verticalOffset = 200 * monthOffset + number * 200 / 7;
                // Continuing the example, the upper bound is 2885 + 28 = 2913.
                int maxVerticalOffset = verticalOffset + 28;
                // Continuing the example, the lower bound is 2885 - 86 = 2799.
                int minVerticalOffset = verticalOffset - 100 + 14;
                // The control passes the lower bound, the target offset and the upper bound to the
                // calendar part's ScrollToVerticalOffsetIfOutOfScope.
                this.calendar.ScrollToVerticalOffsetIfOutOfScope(minVerticalOffset, verticalOffset, maxVerticalOffset);
            }
        }

        /// <summary>
        /// 重写应用模板方法
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must contain PART_Calendar as a CalendarItemsControl. The cast throws
            // if the element has another type, and a missing part makes the next lines fail.
            calendar = (CalendarItemsControl)GetTemplateChild(PART_Calendar);
            // StartDate, EndDate and StartOfWeek are read only here, so changing them later does
            // not rebuild the months already supplied. The provider receives the years and months
            // of both bounds.
            AsyncVirtualizingCollection<MonthCalendar> monthCalendarProvider = new AsyncVirtualizingCollection<MonthCalendar>(new MonthCalendarProvider(this.StartDate.Year, this.StartDate.Month, this.EndDate.Year, this.EndDate.Month, this.StartOfWeek), 12);
            calendar.ItemsSource = monthCalendarProvider;

            // The initial scroll is queued on the dispatcher instead of running at once, so it
            // happens after this method returns and after the calendar has just been given its
            // ItemsSource.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                SelectedDateChangedCallback(SelectedDate);
            }));

            // A StartOfWeek left at its Sunday default never raises the change callback, so
            // without this call DayOfWeeks would stay empty.
            this.StartOfWeekPropertyChanged(StartOfWeek);
        }
    }
}

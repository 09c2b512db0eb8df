/*
 * Horizontally scrolling calendar of month pages, each CalendarWidth wide, with drag-to-pan and
 * commands for selecting a day and paging. OnApplyTemplate wires the same drag handling as the
 * vertical control. PrepareView then builds a virtualized month source from StartDate, EndDate and
 * StartOfWeek, fills the weekday header list and schedules a scroll to the selected date. Setting
 * SelectedDate strips the time, works out where that day's week column lies and animates it into
 * view when it is outside the viewport. Scrolls go through ScrollViewerBehavior.AnimateScroll on
 * the horizontal axis and are skipped until the ScrollViewer exists.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using MelviNor.Client.UIFramework.Behaviors;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.ViewModel.Calendars;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// Control for displaying calendar grid with weeks... with MVVM commands to navigate using mouse.
    /// </summary>
    public class CalendarItemsControlHorizontal : ItemsControl
    {
        #region Static
        static CalendarItemsControlHorizontal()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CalendarItemsControlHorizontal),
                new FrameworkPropertyMetadata(typeof(CalendarItemsControlHorizontal)));
        }
        #endregion

        #region Parts
        private const string PART_ScrollViewer = "PART_ScrollViewer";
        #endregion
        #region Private variables
        private ScrollViewer scrollViewer;
        private Point? lastDragPoint;
        private Point? lastDragControlPoint;
        /// <summary>
        /// Width of one month page. Scroll positions and week columns are computed from it, with
        /// one week taking CalendarWidth / 7, about 57.14.
        /// </summary>
        private const double CalendarWidth = 400;
        #endregion

        #region Public properties
        public DateTime StartDate
        {
            get { return (DateTime)GetValue(StartDateProperty); }
            set { SetValue(StartDateProperty, value); }
        }
        public DateTime EndDate
        {
            get { return (DateTime)GetValue(EndDateProperty); }
            set { SetValue(EndDateProperty, value); }
        }
        public DayOfWeek StartOfWeek
        {
            get { return (DayOfWeek)GetValue(StartOfWeekProperty); }
            set { SetValue(StartOfWeekProperty, value); }
        }
        public DateTime? SelectedDate
        {
            get { return (DateTime?)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }
        public Color SelectedBackgroundColor
        {
            get { return (Color)GetValue(SelectedBackgroundColorProperty); }
            set { SetValue(SelectedBackgroundColorProperty, value); }
        }
        public Color TodaySelectedForegroundColor
        {
            get { return (Color)GetValue(TodaySelectedForegroundColorProperty); }
            set { SetValue(TodaySelectedForegroundColorProperty, value); }
        }
        public Color TodaySelectedBackgroundColor
        {
            get { return (Color)GetValue(TodaySelectedBackgroundColorProperty); }
            set { SetValue(TodaySelectedBackgroundColorProperty, value); }
        }
        public Color SelectedForegroundColor
        {
            get { return (Color)GetValue(SelectedForegroundColorProperty); }
            set { SetValue(SelectedForegroundColorProperty, value); }
        }

        /// <summary>
        /// Weekday header order, rebuilt on each StartOfWeek change. The shown code only clears and
        /// refills this instance, so bindings to it keep working.
        /// </summary>
        private ObservableCollection<DayOfWeek> dayOfWeeks = new ObservableCollection<DayOfWeek>();
        public ObservableCollection<DayOfWeek> DayOfWeeks
        {
            get { return dayOfWeeks; }
        }

        /// <summary>
        /// Each command is created on first read and reused after that.
        /// </summary>
        private ICommand selectDateCommand;
        private ICommand selectPreviousCommand;
        private ICommand selectNextCommand;
        #endregion

        #region Dependency registration
        public static readonly DependencyProperty StartDateProperty = DependencyProperty.Register("StartDate", typeof(DateTime),
                typeof(CalendarItemsControlHorizontal), new FrameworkPropertyMetadata(new DateTime(2014, 1, 1)));
        /// <summary>
        /// This default is computed once, when the type is initialized, not once per instance.
        /// </summary>
        public static readonly DependencyProperty EndDateProperty = DependencyProperty.Register("EndDate", typeof(DateTime), typeof(CalendarItemsControlHorizontal),
                new FrameworkPropertyMetadata(DateTime.Today.AddYears(1)));

        public static readonly DependencyProperty StartOfWeekProperty = DependencyProperty.Register("StartOfWeek", typeof(DayOfWeek), typeof(CalendarItemsControlHorizontal),
                new FrameworkPropertyMetadata(DayOfWeek.Sunday, StartOfWeekPropertyChanged));

        /// <summary>
        /// The coerce callback runs before the change callback, so both the stored value and the
        /// one passed on have no time part.
        /// </summary>
        public static readonly DependencyProperty SelectedDateProperty =
            DependencyProperty.Register("SelectedDate", typeof(DateTime?), typeof(CalendarItemsControlHorizontal),
                new FrameworkPropertyMetadata(null, SelectedDateChangedCallback, SelectedDateCoerceValueCallback));

        public static readonly DependencyProperty SelectedBackgroundColorProperty =
            DependencyProperty.Register("SelectedBackgroundColor", typeof(Color),
            typeof(CalendarItemsControlHorizontal), new FrameworkPropertyMetadata(Colors.LightBlue));

        public static readonly DependencyProperty TodaySelectedForegroundColorProperty = DependencyProperty.Register("TodaySelectedForegroundColor",
            typeof(Color), typeof(CalendarItemsControlHorizontal), new FrameworkPropertyMetadata(Colors.White));

        public static readonly DependencyProperty TodaySelectedBackgroundColorProperty = DependencyProperty.Register("TodaySelectedBackgroundColor",
            typeof(Color), typeof(CalendarItemsControlHorizontal), new FrameworkPropertyMetadata(Colors.Red));

        public static readonly DependencyProperty SelectedForegroundColorProperty = DependencyProperty.Register("SelectedForegroundColor",
            typeof(Color), typeof(CalendarItemsControlHorizontal), new FrameworkPropertyMetadata(Colors.Black));
        #endregion

        #region Methods

        #region Overridden methods
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // As in the vertical control, a template without PART_ScrollViewer leaves this null
            // and the subscriptions below throw.
            scrollViewer = GetTemplateChild(PART_ScrollViewer) as ScrollViewer;
            scrollViewer.MouseLeftButtonUp += OnMouseLeftButtonUp;
            // Release is handled on both routes. The first call clears lastDragPoint, so the
            // second does nothing.
            scrollViewer.PreviewMouseLeftButtonUp += OnMouseLeftButtonUp;
            scrollViewer.PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
            scrollViewer.MouseMove += OnMouseMove;

            PrepareView();
        }
        #endregion
        #region Mouse behavior
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (lastDragPoint.HasValue)
            {
                Point posNow = e.GetPosition(scrollViewer);

                double dX = posNow.X - lastDragPoint.Value.X;
                double dY = posNow.Y - lastDragPoint.Value.Y;

                lastDragPoint = posNow;

                // Moving the pointer left by 40 raises HorizontalOffset by 40, so the content
                // follows the pointer.
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - dX);
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - dY);
            }
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point mousePos = e.GetPosition(scrollViewer);
            Point mousePosControl = e.GetPosition(this);

            if (mousePos.X <= scrollViewer.ViewportWidth && mousePos.Y < scrollViewer.ViewportHeight) //make sure we still can use the scrollbars
            {
                lastDragPoint = mousePos;
                lastDragControlPoint = mousePosControl;
                Mouse.Capture(scrollViewer);
            }
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (lastDragPoint.HasValue)
            {
                //Fix for not impacting clicks
                if (lastDragControlPoint.HasValue)
                {
                    var newPos = e.GetPosition(this);
                    // Movement beyond 10 units on either axis marks the release handled, so an
                    // item under the pointer doesn't take it as a click.
                    if (Math.Abs(lastDragControlPoint.Value.X - newPos.X) > 10 ||
                        Math.Abs(lastDragControlPoint.Value.Y - newPos.Y) > 10)
                    {
                        e.Handled = true;
                    }

                    lastDragControlPoint = null;
                }

                scrollViewer.ReleaseMouseCapture();
                lastDragPoint = null;
            }
        }
        #endregion

        public void ScrollToHorizontalOffsetIfOutOfScope(double offset, double scopeFrom, double scopeTo)
        {
            if (scrollViewer != null)
            {
                // Scrolls only when the scope starts left of the current offset or ends past
                // HorizontalOffset + ViewportWidth. The animation starts 100 units short of offset on the
                // side it comes from.
                if (scopeFrom < scrollViewer.HorizontalOffset ||
                    scopeTo > scrollViewer.HorizontalOffset + scrollViewer.ViewportWidth)
                {
                    if (scopeFrom < scrollViewer.HorizontalOffset)
                    {
                        AnimateScroll(offset + 100, offset, TimeSpan.FromSeconds(2));
                    }
                    else
                    {
                        AnimateScroll(offset - 100, offset, TimeSpan.FromSeconds(2));
                    }
                }
            }
        }

        /// <summary>
        /// The callers here ignore the returned TimeSpan.
        /// </summary>
        private TimeSpan AnimateScroll(double from, double to, TimeSpan duration)
        {
            return ScrollViewerBehavior.AnimateScroll(scrollViewer,
                from,
                to,
                duration,
                new PowerEase { EasingMode = EasingMode.EaseInOut },
                ScrollViewerBehavior.Direction.Horizontal);
        }

        public void ScrollToNext()
        {
            if (scrollViewer != null)
            {
                // Snaps forward to the next page boundary. From 1000: 1000 % 400 = 200, so it
                // moves 200 to 1200. From 800 it moves a full 400 to 1200.
                double ost = CalendarWidth - scrollViewer.HorizontalOffset % CalendarWidth;
                AnimateScroll(scrollViewer.HorizontalOffset, scrollViewer.HorizontalOffset + ost, TimeSpan.FromSeconds(1));
            }
        }

        public void ScrollToPrevious()
        {
            if (scrollViewer != null)
            {
                // Snaps back to the previous page boundary. From 1000 it moves back 200 to 800.
                // From 800 the remainder is 0, so it moves a full 400 to 400.
                double ost = scrollViewer.HorizontalOffset % CalendarWidth;
                ost = ost == 0 ? CalendarWidth : ost;
                AnimateScroll(scrollViewer.HorizontalOffset, scrollViewer.HorizontalOffset - ost, TimeSpan.FromSeconds(1));
            }
        }

        private void PrepareView()
        {
            // The provider receives the year and month of StartDate and EndDate and the
            // StartOfWeek value as they are at this point. Later changes to these properties do
            // not rebuild ItemsSource.
            var items = new AsyncVirtualizingCollection<MonthCalendar>(new MonthCalendarProvider(StartDate.Year, StartDate.Month, EndDate.Year, EndDate.Month, StartOfWeek), 12);
            ItemsSource = items;

            // Sent through the dispatcher so it runs after work already queued, not immediately
            // during template application.
            this.Dispatcher.BeginInvoke(new Action(() => SelectedDateChangedCallback(SelectedDate)));
            StartOfWeekPropertyChanged(StartOfWeek);

            // These assignments replace any values set before the template was applied. EndDate
            // becomes 20 years after StartDate only after the provider above was built with the
            // earlier EndDate.
            SelectedBackgroundColor = Color.FromRgb(3, 117, 178);
            SelectedForegroundColor = Colors.White;
            EndDate = StartDate.AddYears(20);
        }

        private static void StartOfWeekPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CalendarItemsControlHorizontal)d).StartOfWeekPropertyChanged((DayOfWeek)e.NewValue);
        }

        /// <summary>
        /// Rotates the week so it begins at startOfWeek. Monday (1) gives Monday through Saturday
        /// for i = 0 to 5, and Sunday for i = 6, since (6 + 1) % 7 = 0.
        /// </summary>
        private void StartOfWeekPropertyChanged(DayOfWeek startOfWeek)
        {
            DayOfWeeks.Clear();
            for (int i = 0; i < 7; i++)
            {
                DayOfWeeks.Add((DayOfWeek)((i + (int)startOfWeek) % 7));
            }
        }

        /// <summary>
        /// Same computation as SelectedDateChanged; PrepareView uses it for the initial selection.
        /// </summary>
        private void SelectedDateChangedCallback(DateTime? newDate)
        {
            if (newDate.HasValue)
            {
                int i = (newDate.Value.Year - StartDate.Year) * 12 + (newDate.Value.Month - StartDate.Month);
                int weeks = newDate.Value.GetWeekOfMonth(StartOfWeek);
                double calendarStart = CalendarWidth * i + weeks * CalendarWidth / 7;
                double calendarEnd = calendarStart + CalendarWidth / 7;
                double scrollOffset = calendarStart - 100 + CalendarWidth / 14;
                ScrollToHorizontalOffsetIfOutOfScope(scrollOffset, calendarStart, calendarEnd);
            }
        }

        #region Dependency methods
        /// <summary>
        /// Passes the already coerced date on to SelectedDateChanged.
        /// </summary>
        private static void SelectedDateChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CalendarItemsControlHorizontal control = d as CalendarItemsControlHorizontal;
            DateTime? date = (DateTime?)e.NewValue;
            control.SelectedDateChanged(date);
        }

        private static object SelectedDateCoerceValueCallback(DependencyObject d, object baseValue)
        {
            // Drops the time of day, so a selection at 14:30 is stored as midnight of the same
            // day; null stays null.
            DateTime? date = (DateTime?)baseValue;
            return date?.Date;
        }
        #endregion

        private void SelectedDateChanged(DateTime? newDate)
        {
            if (newDate.HasValue)
            {
                // Month index counted from StartDate: with StartDate in January of some year and a
                // date in March of the next, i = 1 * 12 + (3 - 1) = 14.
                int i = (newDate.Value.Year - StartDate.Year) * 12 + (newDate.Value.Month - StartDate.Month);
                int weeks = newDate.Value.GetWeekOfMonth(StartOfWeek);
                // Continuing, if GetWeekOfMonth returns 2: calendarStart = 400 * 14 + 2 * 400 / 7
                // ≈ 5714.29, calendarEnd ≈ 5771.43 and scrollOffset ≈ 5714.29 - 100 + 28.57 =
                // 5642.86. That puts the middle of the week 100 units from the viewport's left
                // edge.
                double calendarStart = CalendarWidth * i + weeks * CalendarWidth / 7;
                double calendarEnd = calendarStart + CalendarWidth / 7;
                double scrollOffset = calendarStart - 100 + CalendarWidth / 14;
                ScrollToHorizontalOffsetIfOutOfScope(scrollOffset, calendarStart, calendarEnd);
            }
        }

        #endregion

        #region Properties
        public ICommand SelectDateCommand
        {
            get
            {
                // The parameter must be a Day, or the cast throws. Dates before today are ignored,
                // so past days cannot be selected.
                return selectDateCommand ?? (selectDateCommand = new RelayCommand(p =>
                {
                    Day day = (Day)p;
                    if (day.Date < DateTime.Now.Date)
                    {
                        return;
                    }

                    // SelectedDate is set first, so its coercion and scroll-into-view run before
                    // the Day is marked selected.
                    SelectedDate = day.Date;
                    day.IsSelected = true;
                }));
            }
        }

        public ICommand SelectPreviousCommand
        {
            get
            {
                return selectPreviousCommand ?? (selectPreviousCommand = new RelayCommand(p =>
                {
                    // Paging moves the view only; SelectedDate stays as it is.
                    this.ScrollToPrevious();
                }));
            }
        }

        public ICommand SelectNextCommand
        {
            get
            {
                return selectNextCommand ?? (selectNextCommand = new RelayCommand(p =>
                {
                    this.ScrollToNext();
                }));
            }
        }
        #endregion
    }
}

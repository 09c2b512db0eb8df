namespace MelviNor.Client.UIFramework.View.Controls.Dialogs
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for DateTimePickerDialog.xaml
    /// </summary>
    public partial class DateTimePickerDialog : BaseDateTimePickerDialog
    {
        /// <summary>
        /// Identifies the <see cref="Title"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(DateTimePickerDialog), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Identifies the <see cref="Value"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(DateTime), typeof(DateTimePickerDialog), new PropertyMetadata(default(DateTime), ValueChangedCallback));

        /// <summary>
        /// Identifies the <see cref="StartDate"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty StartDateProperty =
            DependencyProperty.Register("StartDate", typeof(DateTime), typeof(DateTimePickerDialog), new FrameworkPropertyMetadata(new DateTime(2014, 1, 1)));

        /// <summary>
        /// Identifies the <see cref="EndDate"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty EndDateProperty =
            DependencyProperty.Register("EndDate", typeof(DateTime), typeof(DateTimePickerDialog), new FrameworkPropertyMetadata(DateTime.Today.AddYears(1)));

        /// <summary>
        /// Identifies the <see cref="AffirmativeButtonText"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty AffirmativeButtonTextProperty =
            DependencyProperty.Register("AffirmativeButtonText", typeof(string), typeof(DateTimePickerDialog), new PropertyMetadata("OK"));

        /// <summary>
        /// Identifies the <see cref="NegativeButtonText"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty NegativeButtonTextProperty =
            DependencyProperty.Register("NegativeButtonText", typeof(string), typeof(DateTimePickerDialog), new PropertyMetadata("Cancel"));

        /// <summary>
        /// Identifies the <see cref="TodayForegroundColor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TodayForegroundColorProperty =
            DependencyProperty.Register("TodayForegroundColor", typeof(Color), typeof(DateTimePickerDialog), new FrameworkPropertyMetadata(Colors.Red));

        /// <summary>
        /// Identifies the <see cref="TodaySelectedForegroundColor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TodaySelectedForegroundColorProperty =
            DependencyProperty.Register("TodaySelectedForegroundColor", typeof(Color), typeof(DateTimePickerDialog), new FrameworkPropertyMetadata(Colors.White));

        /// <summary>
        /// Identifies the <see cref="TodaySelectedBackgroundColor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TodaySelectedBackgroundColorProperty =
            DependencyProperty.Register("TodaySelectedBackgroundColor", typeof(Color), typeof(DateTimePickerDialog), new FrameworkPropertyMetadata(Colors.Red));

        /// <summary>
        /// Identifies the <see cref="SelectedForegroundColor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedForegroundColorProperty =
            DependencyProperty.Register("SelectedForegroundColor", typeof(Color), typeof(DateTimePickerDialog), new FrameworkPropertyMetadata(Colors.Black));

        /// <summary>
        /// Identifies the <see cref="SelectedBackgroundColor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedBackgroundColorProperty =
            DependencyProperty.Register("SelectedBackgroundColor", typeof(Color), typeof(DateTimePickerDialog), new FrameworkPropertyMetadata(Colors.LightBlue));

        /// <summary>
        /// Identifies the <see cref="PickerForegroundColor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PickerForegroundColorProperty =
            DependencyProperty.Register("PickerForegroundColor", typeof(Color), typeof(DateTimePickerDialog), new FrameworkPropertyMetadata(Colors.DarkGray));

        /// <summary>
        /// Identifies the <see cref="HighlightHourStart"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty HighlightHourStartProperty =
            DependencyProperty.Register("HighlightHourStart", typeof(int), typeof(DateTimePickerDialog), new FrameworkPropertyMetadata(9));

        /// <summary>
        /// Identifies the <see cref="HighlightHourEnd"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty HighlightHourEndProperty =
            DependencyProperty.Register("HighlightHourEnd", typeof(int), typeof(DateTimePickerDialog), new FrameworkPropertyMetadata(18));

        /// <summary>
        /// Identifies the <see cref="LowlightForegroundColor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LowlightForegroundColorProperty =
            DependencyProperty.Register("LowlightForegroundColor", typeof(Color), typeof(DateTimePickerDialog), new FrameworkPropertyMetadata(Colors.LightGray));

        /// <summary>
        /// Gets or sets the title shown above the pickers.
        /// </summary>
        public string Title
        {
            get { return (string)this.GetValue(TitleProperty); }
            set { this.SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the selected date and time.
        /// </summary>
        public DateTime Value
        {
            // Reads and writes go through the dependency property, so bindings and
            // ValueChangedCallback see every change made here.
            get { return (DateTime)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets the first date selectable.
        /// </summary>
        public DateTime StartDate
        {
            get { return (DateTime)this.GetValue(StartDateProperty); }
            set { this.SetValue(StartDateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the last date selectable.
        /// </summary>
        public DateTime EndDate
        {
            // The default is one year after the day this type was first used, not after the
            // current day.
            get { return (DateTime)this.GetValue(EndDateProperty); }
            set { this.SetValue(EndDateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the displayed content of the affirmative button.
        /// </summary>
        public string AffirmativeButtonText
        {
            get { return (string)this.GetValue(AffirmativeButtonTextProperty); }
            set { this.SetValue(AffirmativeButtonTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the displayed content of the negative button.
        /// </summary>
        public string NegativeButtonText
        {
            get { return (string)this.GetValue(NegativeButtonTextProperty); }
            set { this.SetValue(NegativeButtonTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the foreground color of today.
        /// </summary>
        public Color TodayForegroundColor
        {
            get { return (Color)this.GetValue(TodayForegroundColorProperty); }
            set { this.SetValue(TodayForegroundColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the foreground color of a selected today.
        /// </summary>
        public Color TodaySelectedForegroundColor
        {
            get { return (Color)this.GetValue(TodaySelectedForegroundColorProperty); }
            set { this.SetValue(TodaySelectedForegroundColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background color of a selected today.
        /// </summary>
        public Color TodaySelectedBackgroundColor
        {
            get { return (Color)this.GetValue(TodaySelectedBackgroundColorProperty); }
            set { this.SetValue(TodaySelectedBackgroundColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the foreground color of a selected date.
        /// </summary>
        public Color SelectedForegroundColor
        {
            get { return (Color)this.GetValue(SelectedForegroundColorProperty); }
            set { this.SetValue(SelectedForegroundColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background color of a selected date.
        /// </summary>
        public Color SelectedBackgroundColor
        {
            get { return (Color)this.GetValue(SelectedBackgroundColorProperty); }
            set { this.SetValue(SelectedBackgroundColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the foreground color of the time picker lines.
        /// </summary>
        public Color PickerForegroundColor
        {
            get { return (Color)this.GetValue(PickerForegroundColorProperty); }
            set { this.SetValue(PickerForegroundColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the start value of higlighted radial positions.
        /// </summary>
        public int HighlightHourStart
        {
            get { return (int)this.GetValue(HighlightHourStartProperty); }
            set { this.SetValue(HighlightHourStartProperty, value); }
        }

        /// <summary>
        /// Gets or sets the end value of higlighted radial positions.
        /// </summary>
        public int HighlightHourEnd
        {
            get { return (int)this.GetValue(HighlightHourEndProperty); }
            set { this.SetValue(HighlightHourEndProperty, value); }
        }

        /// <summary>
        /// Gets or sets the foreground color of lowlighted radial positions.
        /// </summary>
        public Color LowlightForegroundColor
        {
            get { return (Color)this.GetValue(LowlightForegroundColorProperty); }
            set { this.SetValue(LowlightForegroundColorProperty, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimePickerDialog"/> class.
        /// </summary>
        /// <param name="owningWindow">
        /// The <see cref="TOWindow"/> that owns this dialog.
        /// </param>
        /// <param name="settings">
        /// The <see cref="MetroDialogSettings"/> for this dialog.
        /// </param>
        public DateTimePickerDialog(TOWindow owningWindow, MetroDialogSettings settings)
                : base(owningWindow, settings)
        {
            // Must run first: the PART_ fields are null until the XAML has been loaded.
            this.InitializeComponent();
            // Weeks start on the current UI culture's first day, for example Sunday for en-US and
            // Monday for de-DE.
            this.PART_DatePicker.StartOfWeek = System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.FirstDayOfWeek;
        }

        /// <summary>
        /// WPF calls this only when Value actually changes. Assigning the default DateTime while
        /// Value still holds it leaves the pickers untouched.
        /// </summary>
        private static void ValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dialog = d as DateTimePickerDialog;
            var value = (DateTime)e.NewValue;
            dialog.SetValue(value);
        }

        private void SetValue(DateTime value)
        {
            // Both pickers get the full value. GetResult later takes only the date from the date
            // picker and only the time of day from the time picker.
            this.PART_DatePicker.SelectedDate = value;
            this.PART_TimePicker.SelectedTime = value;
        }

        /// <summary>
        /// Waits for one of the dialog buttons to be pressed.
        /// </summary>
        public override Task<DateTime?> WaitForButtonPressAsync()
        {
            #pragma warning disable 4014

            // Queued on the dispatcher, so focus moves after this method returns. Focusing the
            // negative button means Return pressed straight away cancels rather than accepts.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Focus();
                this.PART_NegativeButton.Focus();
            }));

            #pragma warning restore 4014

            // Completes once, from whichever handler runs first. TrySetResult ignores any later
            // attempt instead of throwing.
            var tcs = new TaskCompletionSource<DateTime?>();

            // Declared before being assigned so that cleanUpHandlers can refer to them. The
            // lambdas capture the variables, which hold the handlers by the time cleanup runs.
            RoutedEventHandler cancelHandler = null;
            KeyEventHandler cancelKeyHandler = null;
            RoutedEventHandler okHandler = null;
            KeyEventHandler okKeyHandler = null;

            // Detaches all four handlers, so that a later call on the same dialog does not stack
            // handlers or complete an earlier task.
            Action cleanUpHandlers = () =>
            {
                this.PART_NegativeButton.Click -= cancelHandler;
                this.PART_AffirmativeButton.Click -= okHandler;
                this.PART_NegativeButton.KeyDown -= cancelKeyHandler;
                this.PART_AffirmativeButton.KeyDown -= okKeyHandler;
            };

            // Return on the focused cancel button gives null, the same as clicking it. Other keys
            // are ignored.
            cancelKeyHandler = (sender, e) =>
                {
                    if (e.Key == Key.Return)
                    {
                        cleanUpHandlers();
                        tcs.TrySetResult(null);
                    }
                };
            // Return on the focused OK button gives the same result as clicking it.
            okKeyHandler = (sender, e) =>
                {
                    if (e.Key == Key.Return)
                    {
                        cleanUpHandlers();
                        // If one key press raises both KeyDown and Click, the first handler to run
                        // completes the task and detaches the other. TrySetResult ignores any
                        // repeat.
                        tcs.TrySetResult(this.GetResult());
                    }
                };
            // The click is marked handled, so it does not bubble past the dialog.
            cancelHandler = (sender, e) =>
                {
                    cleanUpHandlers();
                    tcs.TrySetResult(null);
                    e.Handled = true;
                };
            okHandler = (sender, e) =>
                {
                    cleanUpHandlers();
                    tcs.TrySetResult(this.GetResult());
                    e.Handled = true;
                };

            // Input before these lines is not observed, so a press that comes before this call
            // never completes the task.
            this.PART_NegativeButton.KeyDown += cancelKeyHandler;
            this.PART_AffirmativeButton.KeyDown += okKeyHandler;
            this.PART_NegativeButton.Click += cancelHandler;
            this.PART_AffirmativeButton.Click += okHandler;

            // Only these four handlers complete the task. It stays pending until one of the
            // buttons is clicked or receives Return.
            return tcs.Task;
        }

        /// <summary>
        /// Always returns a value, so null only ever comes from cancel. A picker with no selection
        /// falls back to new DateTime(), that is year 1, month 1, day 1, 00:00:00.000.
        /// </summary>
        private DateTime? GetResult()
        {
            var date = this.PART_DatePicker.SelectedDate ?? new DateTime();
            var time = this.PART_TimePicker.SelectedTime ?? new DateTime();

            // The date picker's time of day is dropped. A date picker on the 5th at 23:59 and a
            // time picker at 09:30:15.250 give the 5th at 09:30:15.250. The Kind is Unspecified.
            return new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second, time.Millisecond);
        }

        /// <summary>
        /// Copies the button captions from DialogSettings into the bound properties, replacing the
        /// "OK" and "Cancel" defaults.
        /// </summary>
        private static void SetButtonState(DateTimePickerDialog md)
        {
            // Without the template parts there are no buttons to label yet, so nothing is changed.
            if (md.PART_AffirmativeButton == null)
            {
                return;
            }

            md.AffirmativeButtonText = md.DialogSettings.AffirmativeButtonText;
            md.NegativeButtonText = md.DialogSettings.NegativeButtonText;
        }

        /// <summary>
        /// Applies the captions from the settings once the dialog has loaded.
        /// </summary>
        private void Dialog_Loaded(object sender, RoutedEventArgs e)
        {
            SetButtonState(this);
        }
    }
}

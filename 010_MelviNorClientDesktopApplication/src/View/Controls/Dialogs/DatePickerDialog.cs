using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace MelviNor.Client.UIFramework.View.Controls.Dialogs
{
    /// <summary>
    /// Message dialog that asks for a date, and for a time of day as well when built with
    /// hasSelectableTime. The result is the date picked (with the time picked, or else the time
    /// of Value), or null when cancelled.
    /// </summary>
    public class DatePickerDialog : BaseDateTimePickerDialog
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(DatePickerDialog), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(DateTime), typeof(DatePickerDialog), new PropertyMetadata(default(DateTime), ValueChangedCallback));

        public static readonly DependencyProperty StartDateProperty =
            DependencyProperty.Register(nameof(StartDate), typeof(DateTime), typeof(DatePickerDialog), new FrameworkPropertyMetadata(new DateTime(2014, 1, 1)));

        public static readonly DependencyProperty EndDateProperty =
            DependencyProperty.Register(nameof(EndDate), typeof(DateTime), typeof(DatePickerDialog), new FrameworkPropertyMetadata(DateTime.Today.AddYears(1)));

        public static readonly DependencyProperty SelectedForegroundColorProperty =
            DependencyProperty.Register(nameof(SelectedForegroundColor), typeof(Color), typeof(DatePickerDialog), new FrameworkPropertyMetadata(Colors.Black));

        public static readonly DependencyProperty SelectedBackgroundColorProperty =
            DependencyProperty.Register(nameof(SelectedBackgroundColor), typeof(Color), typeof(DatePickerDialog), new FrameworkPropertyMetadata(Colors.LightBlue));

        public static readonly DependencyProperty PickerForegroundColorProperty =
            DependencyProperty.Register(nameof(PickerForegroundColor), typeof(Color), typeof(DatePickerDialog), new FrameworkPropertyMetadata(Colors.DarkGray));

        public static readonly DependencyProperty LowlightForegroundColorProperty =
            DependencyProperty.Register(nameof(LowlightForegroundColor), typeof(Color), typeof(DatePickerDialog), new FrameworkPropertyMetadata(Colors.LightGray));

        private readonly ScrollDatePicker datePicker = new ScrollDatePicker();
        private readonly DialTimePicker timePicker;
        private readonly Button affirmativeButton = new Button() { IsDefault = true };
        private readonly Button negativeButton = new Button() { IsCancel = true };

        public DatePickerDialog(TOWindow owningWindow, MetroDialogSettings settings, bool hasSelectableTime)
            : base(owningWindow, settings)
        {
            var title = new TextBlock();
            title.SetBinding(TextBlock.TextProperty, new Binding(nameof(Title)) { Source = this });

            datePicker.StartOfWeek = System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.FirstDayOfWeek;
            datePicker.SetBinding(ScrollDatePicker.StartDateProperty, new Binding(nameof(StartDate)) { Source = this });
            datePicker.SetBinding(ScrollDatePicker.EndDateProperty, new Binding(nameof(EndDate)) { Source = this });
            datePicker.SetBinding(ScrollDatePicker.SelectedForegroundColorProperty, new Binding(nameof(SelectedForegroundColor)) { Source = this });
            datePicker.SetBinding(ScrollDatePicker.SelectedBackgroundColorProperty, new Binding(nameof(SelectedBackgroundColor)) { Source = this });

            var pickers = new StackPanel() { Orientation = Orientation.Horizontal };
            pickers.Children.Add(datePicker);
            if (hasSelectableTime)
            {
                timePicker = new DialTimePicker();
                pickers.Children.Add(timePicker);
            }

            affirmativeButton.Content = settings.AffirmativeButtonText;
            negativeButton.Content = settings.NegativeButtonText;
            var buttons = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(affirmativeButton);
            buttons.Children.Add(negativeButton);

            var body = new StackPanel();
            body.Children.Add(title);
            body.Children.Add(pickers);
            body.Children.Add(buttons);
            Content = body;
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public DateTime Value
        {
            get { return (DateTime)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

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

        public Color SelectedForegroundColor
        {
            get { return (Color)GetValue(SelectedForegroundColorProperty); }
            set { SetValue(SelectedForegroundColorProperty, value); }
        }

        public Color SelectedBackgroundColor
        {
            get { return (Color)GetValue(SelectedBackgroundColorProperty); }
            set { SetValue(SelectedBackgroundColorProperty, value); }
        }

        public Color PickerForegroundColor
        {
            get { return (Color)GetValue(PickerForegroundColorProperty); }
            set { SetValue(PickerForegroundColorProperty, value); }
        }

        public Color LowlightForegroundColor
        {
            get { return (Color)GetValue(LowlightForegroundColorProperty); }
            set { SetValue(LowlightForegroundColorProperty, value); }
        }

        private static void ValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dialog = (DatePickerDialog)d;
            var value = (DateTime)e.NewValue;
            dialog.datePicker.SelectedDate = value;
            if (dialog.timePicker != null)
            {
                dialog.timePicker.SelectedTime = value;
            }
        }

        public override Task<DateTime?> WaitForButtonPressAsync()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Focus();
                negativeButton.Focus();
            }));

            var tcs = new TaskCompletionSource<DateTime?>();
            RoutedEventHandler okHandler = null;
            RoutedEventHandler cancelHandler = null;
            Action cleanUpHandlers = () =>
            {
                affirmativeButton.Click -= okHandler;
                negativeButton.Click -= cancelHandler;
            };
            okHandler = (sender, e) =>
            {
                cleanUpHandlers();
                tcs.TrySetResult(GetResult());
                e.Handled = true;
            };
            cancelHandler = (sender, e) =>
            {
                cleanUpHandlers();
                tcs.TrySetResult(null);
                e.Handled = true;
            };
            affirmativeButton.Click += okHandler;
            negativeButton.Click += cancelHandler;
            return tcs.Task;
        }

        /// <summary>
        /// The day comes from the date picker; the time of day from the time picker when there is
        /// one, else from Value.
        /// </summary>
        private DateTime? GetResult()
        {
            var date = datePicker.SelectedDate ?? Value;
            var time = timePicker != null ? (timePicker.SelectedTime ?? Value) : Value;
            return new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
        }
    }
}

/*
 * Shows a modal time picker and hands back the chosen time as an awaitable result. Dependency
 * properties hold the value, the button captions and the colours, so XAML and callers can bind to
 * them. Setting Value pushes the time into the inner picker through a change callback.
 * WaitForButtonPressAsync wires click and Return-key handlers to both buttons. The first of these
 * to fire removes all four handlers and completes the returned task, with the picked time on
 * affirm or null on cancel.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace MelviNor.Client.UIFramework.View.Controls.Dialogs
{
    /// <summary>
    /// Interaction logic for TimePickerDialog.xaml
    /// </summary>
    public partial class TimePickerDialog : BaseDateTimePickerDialog
    {
        /// <summary>
        /// Only a change to Value reaches the inner picker, through ValueChangedCallback; reading
        /// Value later does not reflect edits made in the picker.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value),
            typeof(DateTime), typeof(TimePickerDialog),
            new PropertyMetadata(default(DateTime), ValueChangedCallback));

        public static readonly DependencyProperty TimeProperty = DependencyProperty.Register(nameof(Time),
            typeof(DateTime), typeof(TimePickerDialog),
            new FrameworkPropertyMetadata(default(DateTime)));

        /// <summary>
        /// Default captions apply until SetButtonState copies the dialog settings' captions over
        /// them.
        /// </summary>
        public static readonly DependencyProperty AffirmativeButtonTextProperty =
            DependencyProperty.Register("AffirmativeButtonText", typeof(string), typeof(TimePickerDialog),
                new PropertyMetadata("OK"));

        public static readonly DependencyProperty NegativeButtonTextProperty =
            DependencyProperty.Register("NegativeButtonText", typeof(string), typeof(TimePickerDialog),
                new PropertyMetadata("Cancel"));

        /// <summary>
        /// These four colours have defaults only here; how they are painted is left to the XAML
        /// bindings.
        /// </summary>
        public static readonly DependencyProperty SelectedForegroundColorProperty =
            DependencyProperty.Register(nameof(SelectedForegroundColor), typeof(Color), typeof(TimePickerDialog),
                new FrameworkPropertyMetadata(Colors.Black));

        public static readonly DependencyProperty SelectedBackgroundColorProperty =
            DependencyProperty.Register(nameof(SelectedBackgroundColor), typeof(Color), typeof(TimePickerDialog),
                new FrameworkPropertyMetadata(Colors.LightBlue));

        public static readonly DependencyProperty PickerForegroundColorProperty =
            DependencyProperty.Register(nameof(PickerForegroundColor), typeof(Color), typeof(TimePickerDialog),
                new FrameworkPropertyMetadata(Colors.DarkGray));

        public static readonly DependencyProperty LowlightForegroundColorProperty =
            DependencyProperty.Register(nameof(LowlightForegroundColor), typeof(Color), typeof(TimePickerDialog),
                new FrameworkPropertyMetadata(Colors.LightGray));

        /// <summary>
        /// InitializeComponent creates the PART_ elements that every later method touches, so it
        /// must run before any of them.
        /// </summary>
        public TimePickerDialog(TOWindow owningWindow, MetroDialogSettings settings, bool showTime = false)
            : base(owningWindow, settings)
        {
            InitializeComponent();
        }

        public DateTime Value
        {
            get { return (DateTime) GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }


        public DateTime Time
        {
            get { return (DateTime) GetValue(TimeProperty); }
            set { SetValue(TimeProperty, value); }
        }
        
        public string AffirmativeButtonText
        {
            get { return (string) GetValue(AffirmativeButtonTextProperty); }
            set { SetValue(AffirmativeButtonTextProperty, value); }
        }

        public string NegativeButtonText
        {
            get { return (string) GetValue(NegativeButtonTextProperty); }
            set { SetValue(NegativeButtonTextProperty, value); }
        }

        public Color SelectedForegroundColor
        {
            get { return (Color) GetValue(SelectedForegroundColorProperty); }
            set { SetValue(SelectedForegroundColorProperty, value); }
        }

        public Color SelectedBackgroundColor
        {
            get { return (Color) GetValue(SelectedBackgroundColorProperty); }
            set { SetValue(SelectedBackgroundColorProperty, value); }
        }

        public Color PickerForegroundColor
        {
            get { return (Color) GetValue(PickerForegroundColorProperty); }
            set { SetValue(PickerForegroundColorProperty, value); }
        }

        public Color LowlightForegroundColor
        {
            get { return (Color) GetValue(LowlightForegroundColorProperty); }
            set { SetValue(LowlightForegroundColorProperty, value); }
        }

        /// <summary>
        /// WPF calls this only when the new value differs from the old one, so assigning the same
        /// time twice does not reach the picker again.
        /// </summary>
        private static void ValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var md = d as TimePickerDialog;
            var value = (DateTime) e.NewValue;

            md.SetValue(value);
        }

        /// <summary>
        /// Overloads the inherited SetValue by signature, so a one-argument call with a DateTime
        /// lands here rather than on the dependency-property setter.
        /// </summary>
        private void SetValue(DateTime value)
        {
            PART_TimePicker.SelectedTime = value;
        }

        /// <summary>
        /// Call this once per showing; each call attaches a fresh set of handlers that live until
        /// one button is used.
        /// </summary>
        public override Task<DateTime?> WaitForButtonPressAsync()
        {
            // Deferred through the dispatcher so focus is moved after pending layout work, leaving
            // the negative button focused, which makes Return cancel by default.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Focus();
                PART_NegativeButton.Focus();
            }));
            var tcs = new TaskCompletionSource<DateTime?>();
            
            // Declared as null first so the cleanup lambda can capture the variables before the
            // handlers are assigned to them.
            RoutedEventHandler cancelHandler = null;
            KeyEventHandler cancelKeyHandler = null;
            
            RoutedEventHandler okHandler = null;
            KeyEventHandler okKeyHandler = null;

            var cleanUpHandlers = new Action(() =>
            {
                PART_NegativeButton.Click -= cancelHandler;
                PART_AffirmativeButton.Click -= okHandler;
                PART_NegativeButton.KeyDown -= cancelKeyHandler;
                PART_AffirmativeButton.KeyDown -= okKeyHandler;
            });

            // Only the Return key counts; other keys leave the dialog waiting.
            cancelKeyHandler = (sender, e) =>
            {
                if (e.Key == Key.Return)
                {
                    cleanUpHandlers();
                    tcs.TrySetResult(null);
                }
            };

            okKeyHandler = (sender, e) =>
            {
                if (e.Key == Key.Return)
                {
                    cleanUpHandlers();
                    tcs.TrySetResult(GetResult());
                }
            };

            // Marking the click handled keeps it from bubbling further up the element tree.
            cancelHandler = (sender, e) =>
            {
                cleanUpHandlers();
                tcs.TrySetResult(null);
                e.Handled = true;
            };
            okHandler = (sender, e) =>
            {
                cleanUpHandlers();
                tcs.TrySetResult(GetResult());
                e.Handled = true;
            };

            // Subscribed last, after every handler and the cleanup exist, so no event can fire
            // against an unassigned handler.
            PART_NegativeButton.KeyDown += cancelKeyHandler;
            PART_AffirmativeButton.KeyDown += okKeyHandler;

            PART_NegativeButton.Click += cancelHandler;
            PART_AffirmativeButton.Click += okHandler;

            // The task completes only on a button action; there is no timeout or close path here.
            return tcs.Task;
        }
        
        /// <summary>
        /// An empty picker yields 1 January of year 1 rather than null, so null from the task
        /// always means cancel.
        /// </summary>
        private DateTime? GetResult()
        {
            return PART_TimePicker.SelectedTime ?? new DateTime(1, 1, 1);
        }

        /// <summary>
        /// Returns early if the template parts are not yet created; otherwise the settings'
        /// captions replace the defaults.
        /// </summary>
        private static void SetButtonState(TimePickerDialog md)
        {
            if (md.PART_AffirmativeButton == null)
            {
                return;
            }
            md.AffirmativeButtonText = md.DialogSettings.AffirmativeButtonText;
            md.NegativeButtonText = md.DialogSettings.NegativeButtonText;
        }

        /// <summary>
        /// Applies the settings' button captions through SetButtonState when this handler runs.
        /// </summary>
        private void Dialog_Loaded(object sender, RoutedEventArgs e)
        {
            SetButtonState(this);
        }
    }
}

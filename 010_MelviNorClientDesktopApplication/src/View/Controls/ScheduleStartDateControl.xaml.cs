namespace MelviNor.Client.Desktop.Application.View.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Controls;
    using MelviNor.Client.UIFramework;

    using UIFramework.View.Controls;
    using UIFramework.View.Controls.Dialogs;

    /// <summary>
    /// ScheduleStartDateControl.
    /// </summary>
    /// <seealso cref="System.Windows.Controls.UserControl" />
    public class ScheduleStartDateControl : UserControl
    {
        /// <summary>
        /// The start date dependency property.
        /// </summary>
        public static readonly DependencyProperty StartDateProperty = 
            DependencyProperty.Register(
                "StartDate", 
                typeof(DateTime),
                typeof(ScheduleStartDateControl),
                new PropertyMetadata(default(DateTime), MeetingStartDateChangedCallback));

        /// <summary>
        /// The start date text reference dependency property.
        /// </summary>
        public static readonly DependencyProperty StartDateTextRefProperty =
            DependencyProperty.Register(
                "StartDateTextRef",
                typeof(DateTime),
                typeof(ScheduleStartDateControl),
                new PropertyMetadata(default(DateTime), MeetingStartDateTextRefChangedCallback));

        /// <summary>
        /// The pick start date command.
        /// </summary>
        private RelayCommand pickStartDateCommand;

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        /// <value>
        /// The start date.
        /// </value>
        public DateTime StartDate
        {
            get
            {
                return (DateTime)this.GetValue(StartDateProperty);
            }

            set
            {
                // Days before today (local clock) are dropped without any error. Only the date
                // part is compared, so an earlier time today is still accepted. Bindings and
                // direct SetValue calls bypass this wrapper check.
                if (value.Date < DateTime.Now.Date)
                {
                    return;
                }

                this.SetValue(StartDateProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the start date TextRef.
        /// </summary>
        /// <value>
        /// The start date.
        /// </value>
        public DateTime StartDateTextRef
        {
            get
            {
                return (DateTime)this.GetValue(StartDateTextRefProperty);
            }

            set
            {
                // This uses the same rule as StartDate: a day before today is ignored and nothing
                // is stored.
                if (value.Date < DateTime.Now.Date)
                {
                    return;
                }

                SetValue(StartDateTextRefProperty, value);
                
                // The new day keeps the current time of day, and seconds are set to zero. For
                // example, picking a day while StartDate is 14:30:45 gives that day at 14:30:00.
                StartDate = new DateTime(value.Year, value.Month, value.Day, StartDate.Hour, StartDate.Minute, 0);
            }
        }

        /// <summary>
        /// Gets the start date settings.
        /// </summary>
        /// <value>
        /// The start date settings.
        /// </value>
        private static MetroDialogSettings DateTimeDialogSettings
        {
            get
            {
                // A new settings instance is built on every read, so no dialog shares one with
                // another.
                return new MetroDialogSettings
                {
                    AffirmativeButtonText = MelviNor.Client.Desktop.Application.Resources.Strings.OKButtonText,
                    NegativeButtonText = MelviNor.Client.Desktop.Application.Resources.Strings.CancelButtonText
                };
            }
        }

        /// <summary>
        /// Gets the pick StartDateCommand command.
        /// </summary>
        /// <value>
        /// The pick start date command.
        /// </value>
        public ICommand PickStartDateCommand
        {
            get
            {
                // The command is created on first use and then cached, so the same instance is
                // returned each time.
                return this.pickStartDateCommand ?? (this.pickStartDateCommand = new RelayCommand(
                    async p =>
                    {
                        var window = Application.Current.MainWindow as TOWindow;
                        DatePickerDialog dialog = new DatePickerDialog(window, DateTimeDialogSettings, false)
                        {
                            Title = MelviNor.Client.Desktop.Application.Resources.Strings.SearchPanel_Label_StartDate,
                            SelectedBackgroundColor = Color.FromRgb(3, 117, 178),
                            SelectedForegroundColor = Colors.White,
                            PickerForegroundColor = Colors.Black,
                            LowlightForegroundColor = Colors.DarkGray,
                            StartDate = DateTime.Now,
                            Value = StartDate
                        };

                        // The dialog starts at the current StartDate and is given the current
                        // moment as its StartDate.
                        DateTime? result = await DialogManager.ShowMessageAsync(window, dialog);

                        // A null result leaves StartDate unchanged.
                        if (result != null)
                        {
                            // The date is set through the setter, so a past day is still rejected
                            // here. The hour and minute are kept, and seconds are set to zero.
                            StartDate = new DateTime(result.Value.Year, result.Value.Month, result.Value.Day, StartDate.Hour, StartDate.Minute, 0);
                        }
                    }));
            }
        }

        /// <summary>
        /// Handles a change of the start date.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void MeetingStartDateChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // This mirrors the new value into StartDateTextRef, whose callback writes StartDate
            // back. WPF raises no callback when a value is set to the same value, so the loop
            // stops once both properties hold a time with zero seconds.
            if (e.NewValue == null)
            {
                return;
            }

            (d as ScheduleStartDateControl).StartDate = (DateTime)e.NewValue;
            (d as ScheduleStartDateControl).StartDateTextRef = (DateTime)e.NewValue;
        }

        /// <summary>
        /// Handles a change of the start date text reference.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void MeetingStartDateTextRefChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }

            var control = d as ScheduleStartDateControl;

            var value = (DateTime)e.NewValue;

            // Only the day comes from the text reference. The hour and minute come from the
            // current StartDate.
            control.StartDate = new DateTime(value.Year, value.Month, value.Day, control.StartDate.Hour, control.StartDate.Minute, 0);
        }
    }
}

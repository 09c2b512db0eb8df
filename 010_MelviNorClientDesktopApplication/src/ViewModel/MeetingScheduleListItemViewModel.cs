/*
 * A schedule slot whose start, end and minute duration stay linked. Its update and cancel commands
 * only raise ScheduleItemUpdated, so the owner decides whether to keep or drop the clone's values.
 * The owner supplies StartDateExist to check other slots' starts, and MaxMeetingDuration to cap
 * the length.
 */
using System;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// One meeting slot of a multiple-meeting schedule. Its duration is the time between start and
    /// end: moving the start keeps the duration, changing the duration moves the end. An edit is
    /// made on a clone, which reports the end of the edit through ScheduleItemUpdated (true to
    /// keep the changes, false to drop them).
    /// </summary>
    public class MeetingScheduleListItemViewModel : ModelBase, ICloneable
    {
        private DateTime startDateTime;
        private DateTime endDateTime;
        private int maxMeetingDuration;
        private Visibility editPanelVisibility = Visibility.Collapsed;
        private string errorMessage;
        private RelayCommand updateCommand;
        private RelayCommand cancelCommand;

        public event EventHandler<bool> ScheduleItemUpdated;

        public DateTime StartDateTime
        {
            get => startDateTime;
            set
            {
                // The duration is read before the start is overwritten, so it still measures the
                // old slot: 10:00–11:00 with the start moved to 13:30 keeps 60 minutes and ends at
                // 14:30.
                var duration = endDateTime - startDateTime;
                if (SetProperty(ref startDateTime, value))
                {
                    EndDateTime = value + duration;
                    // A moved start clears the last error, so HasError turns false.
                    ErrorMessage = null;
                }
            }
        }

        public DateTime EndDateTime
        {
            get => endDateTime;
            set
            {
                if (SetProperty(ref endDateTime, value))
                {
                    // MeetingDuration has no field, so this notification is how bindings learn
                    // that it changed.
                    OnPropertyChanged(nameof(MeetingDuration));
                }
            }
        }

        /// <summary>
        /// In minutes.
        /// </summary>
        public int MeetingDuration
        {
            // The cast drops part minutes, so 90.67 minutes shows as 90. An end before the start
            // gives a negative value.
            get => (int)(EndDateTime - StartDateTime).TotalMinutes;
            // With a start of 10:00, setting 45 moves the end to 10:45; the start stays.
            set => EndDateTime = StartDateTime.AddMinutes(value);
        }

        public int MaxMeetingDuration
        {
            get => maxMeetingDuration;
            set => SetProperty(ref maxMeetingDuration, value);
        }

        public Visibility EditPanelVisibility
        {
            get => editPanelVisibility;
            set => SetProperty(ref editPanelVisibility, value);
        }

        /// <summary>
        /// Tells whether another slot of the schedule already starts at a time.
        /// </summary>
        public Func<DateTime, bool> StartDateExist { get; set; }

        /// <summary>
        /// False when no checker is supplied.
        /// </summary>
        public bool IsDateExist => StartDateExist != null && StartDateExist(StartDateTime);

        public string ErrorMessage
        {
            get => errorMessage;
            set
            {
                if (SetProperty(ref errorMessage, value))
                {
                    OnPropertyChanged(nameof(HasError));
                }
            }
        }

        public bool HasError => !string.IsNullOrEmpty(ErrorMessage);

        public ICommand UpdateScheduleItemCommand
        {
            get
            {
                // Update is allowed only for a positive duration within the cap, and a cap of zero
                // or less means no cap. With a cap of 120, a duration of 150 or 0 disables it.
                return updateCommand ?? (updateCommand = new RelayCommand(
                    p => EventHandlerHelper.RaiseEvent(ScheduleItemUpdated, this, true),
                    p => MeetingDuration > 0 && (MaxMeetingDuration <= 0 || MeetingDuration <= MaxMeetingDuration)));
            }
        }

        public ICommand CancelEditCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(
                    p => EventHandlerHelper.RaiseEvent(ScheduleItemUpdated, this, false)));
            }
        }

        public object Clone()
        {
            // Fields are set directly, so the clone raises no change events. The event, checker
            // and panel visibility are not copied.
            return new MeetingScheduleListItemViewModel()
            {
                startDateTime = this.StartDateTime,
                endDateTime = this.EndDateTime,
                maxMeetingDuration = this.MaxMeetingDuration,
                errorMessage = this.ErrorMessage
            };
        }

        protected override void OnDispose()
        {
            // Drops the references to the owner's handler and checker.
            ScheduleItemUpdated = null;
            StartDateExist = null;
            base.OnDispose();
        }
    }
}

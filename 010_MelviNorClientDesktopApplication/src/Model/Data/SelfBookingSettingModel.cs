using System;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// The self-booking setting of a meeting: how many guests may book, from when until when,
    /// until when a booking may be cancelled, and who is mailed about bookings. Setting a date
    /// checks it against the others and the meeting's start, and flags the error to show.
    /// </summary>
    public class SelfBookingSettingModel : ModelBase, ICloneable
    {
        /// <summary>
        /// This is set only by FromMeta. While it is null, the checks against the meeting start are
        /// skipped.
        /// </summary>
        private DateTime? meetingStartTime;
        private int? guestCapacity;
        private DateTime? bookingStartDateTime;
        private DateTime? bookingEndDateTime;
        private DateTime? cancellationDueDateTime;
        private bool cancellationDueDateSameWithEndDate;
        private BookedMailNotificationRecipient? bookedMailNotificationRecipient;
        private string bookingURL;
        private bool toOpenStartEndDateErrorPopupMessage;
        private bool toOpenCancelDueDateErrorPopupMessage;
        private string startEndDateErrorMessage;
        private string cancelDueDateErrorMessage;

        public int? GuestCapacity
        {
            get => guestCapacity;
            set => SetProperty(ref guestCapacity, value);
        }

        public DateTime? BookingStartDateTime
        {
            get => bookingStartDateTime;
            set
            {
                if (SetProperty(ref bookingStartDateTime, value))
                {
                    // Only the start and end check depends on the start. The cancellation deadline
                    // is checked against the end alone.
                    ValidateStartEndDates();
                }
            }
        }

        /// <summary>
        /// While the cancellation deadline follows the end, setting the end moves it too.
        /// </summary>
        public DateTime? BookingEndDateTime
        {
            get => bookingEndDateTime;
            set
            {
                if (SetProperty(ref bookingEndDateTime, value))
                {
                    // The deadline follows first, so the check below sees the moved deadline and
                    // not the old one.
                    if (CancellationDueDateSameWithEndDate)
                    {
                        CancellationDueDateTime = value;
                    }
                    // The end takes part in both rules, so both are checked again.
                    ValidateStartEndDates();
                    ValidateCancellationDueDate();
                }
            }
        }

        public DateTime? CancellationDueDateTime
        {
            get => cancellationDueDateTime;
            set
            {
                if (SetProperty(ref cancellationDueDateTime, value))
                {
                    ValidateCancellationDueDate();
                }
            }
        }

        public bool CancellationDueDateSameWithEndDate
        {
            get => cancellationDueDateSameWithEndDate;
            set
            {
                // Only turning the link on copies the end. Turning it off keeps the current
                // deadline.
                if (SetProperty(ref cancellationDueDateSameWithEndDate, value) && value)
                {
                    CancellationDueDateTime = BookingEndDateTime;
                }
            }
        }

        public BookedMailNotificationRecipient? BookedMailNotificationRecipient
        {
            get => bookedMailNotificationRecipient;
            set => SetProperty(ref bookedMailNotificationRecipient, value);
        }

        public string BookingURL
        {
            get => bookingURL;
            set => SetProperty(ref bookingURL, value);
        }

        public bool ToOpenStartEndDateErrorPopupMessage
        {
            get => toOpenStartEndDateErrorPopupMessage;
            set => SetProperty(ref toOpenStartEndDateErrorPopupMessage, value);
        }

        public bool ToOpenCancelDueDateErrorPopupMessage
        {
            get => toOpenCancelDueDateErrorPopupMessage;
            set => SetProperty(ref toOpenCancelDueDateErrorPopupMessage, value);
        }

        public string StartEndDateErrorMessage
        {
            get => startEndDateErrorMessage;
            private set => SetProperty(ref startEndDateErrorMessage, value);
        }

        public string CancelDueDateErrorMessage
        {
            get => cancelDueDateErrorMessage;
            private set => SetProperty(ref cancelDueDateErrorMessage, value);
        }

        /// <summary>
        /// True when the meeting has no self-booking setting.
        /// </summary>
        public bool IsEmptyValues => (GuestCapacity ?? 0) == 0 && !BookingStartDateTime.HasValue && !BookingEndDateTime.HasValue && !CancellationDueDateTime.HasValue;

        /// <summary>
        /// Sets the dates as they are, without the checks and links of their setters.
        /// </summary>
        public void UpdateDatesWithoutTriggeringSetter(DateTime? startDate, DateTime? endDate, DateTime? cancellationDueDate)
        {
            // The fields are written directly: nothing is checked, the cancellation link is not
            // followed, and the error flags keep their state.
            bookingStartDateTime = startDate;
            bookingEndDateTime = endDate;
            cancellationDueDateTime = cancellationDueDate;
            OnPropertyChanged(nameof(BookingStartDateTime));
            OnPropertyChanged(nameof(BookingEndDateTime));
            OnPropertyChanged(nameof(CancellationDueDateTime));
        }

        public void UpdateCancellationDueDateSameWithEndDateWithoutTriggeringSetter(bool value)
        {
            cancellationDueDateSameWithEndDate = value;
            OnPropertyChanged(nameof(CancellationDueDateSameWithEndDate));
        }

        public void ClearData()
        {
            // Capacity goes through its setter, but the dates and link bypass theirs, so clearing
            // raises no date errors.
            GuestCapacity = 0;
            UpdateDatesWithoutTriggeringSetter(null, null, null);
            UpdateCancellationDueDateSameWithEndDateWithoutTriggeringSetter(false);
            BookedMailNotificationRecipient = Data.BookedMailNotificationRecipient.None;
            ToOpenStartEndDateErrorPopupMessage = false;
            ToOpenCancelDueDateErrorPopupMessage = false;
        }

        /// <summary>
        /// The booking must open before it closes, and both, like the cancellation deadline, lie
        /// before the meeting starts.
        /// </summary>
        private void ValidateStartEndDates()
        {
            string message = null;
            // A comparison with an unset date is false, so missing dates always pass. The first
            // broken rule wins. E.g. meeting 10:00, start 09:00, end 11:00 gives the
            // end-after-meeting message.
            if (meetingStartTime.HasValue && BookingStartDateTime > meetingStartTime)
            {
                message = Strings.SelfBooking_Err_StartLaterThanMeetingStart;
            }
            else if (meetingStartTime.HasValue && BookingEndDateTime > meetingStartTime)
            {
                message = Strings.SelfBooking_Err_EndLaterThanMeetingStart;
            }
            else if (BookingEndDateTime < BookingStartDateTime)
            {
                message = Strings.SelfBooking_Err_EndLessThanStart;
            }
            // When every rule passes, the message is cleared and the popup flag follows it.
            StartEndDateErrorMessage = message;
            ToOpenStartEndDateErrorPopupMessage = message != null;
        }

        private void ValidateCancellationDueDate()
        {
            string message = null;
            // A deadline equal to the end passes, but one before the end does not.
            if (meetingStartTime.HasValue && CancellationDueDateTime > meetingStartTime)
            {
                message = Strings.SelfBooking_Err_CancelDateLaterThanMeetingStart;
            }
            else if (CancellationDueDateTime < BookingEndDateTime)
            {
                message = Strings.SelfBooking_Err_CancelDateLessThanEnd;
            }
            CancelDueDateErrorMessage = message;
            ToOpenCancelDueDateErrorPopupMessage = message != null;
        }

        public static SelfBookingSettingModel FromMeta(SelfBookingSettingMeta meta, DateTime meetingStartTime)
        {
            // A null meta gives an empty model that still knows the meeting start for later
            // checks.
            var model = new SelfBookingSettingModel { meetingStartTime = meetingStartTime };
            if (meta == null)
            {
                return model;
            }
            model.GuestCapacity = meta.GuestCapacity;
            // Server dates bypass the setters, so loading never raises error popups.
            model.UpdateDatesWithoutTriggeringSetter(meta.BookingStartDate?.ToLocalTime(), meta.BookingEndDate?.ToLocalTime(), meta.CancelDueDate?.ToLocalTime());
            // The link is inferred: it is on only when an end is set and the deadline equals it.
            model.UpdateCancellationDueDateSameWithEndDateWithoutTriggeringSetter(model.BookingEndDateTime.HasValue && model.BookingEndDateTime == model.CancellationDueDateTime);
            // A missing or unknown recipient stays null.
            if (Enum.TryParse(meta.BookedMailNotificationRecipient, true, out BookedMailNotificationRecipient recipient))
            {
                model.BookedMailNotificationRecipient = recipient;
            }
            return model;
        }

        public SelfBookingSettingMeta ToMeta()
        {
            // The dates go out in UTC. A null recipient stays null. The meeting start and booking
            // URL are not sent.
            return new SelfBookingSettingMeta
            {
                GuestCapacity = GuestCapacity,
                BookingStartDate = BookingStartDateTime?.ToUniversalTime(),
                BookingEndDate = BookingEndDateTime?.ToUniversalTime(),
                CancelDueDate = CancellationDueDateTime?.ToUniversalTime(),
                BookedMailNotificationRecipient = BookedMailNotificationRecipient?.ToString()
            };
        }

        public object Clone()
        {
            // This is a shallow copy; this class's own fields are all values or strings.
            return MemberwiseClone();
        }
    }
}

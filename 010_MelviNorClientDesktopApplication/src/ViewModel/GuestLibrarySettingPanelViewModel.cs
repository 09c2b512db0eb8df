/*
 * Drives a panel that switches a guest library expiry on or off. When on, the panel holds an end
 * date and, for meetings created in bulk, a day count from 1 to 31. DoSetValue must run first: it
 * stores the meeting start, loads the saved expiry, and snapshots the values that CancelCommand
 * restores. Every picked date, and every date set while IsEditingDate is true, passes through
 * CheckExpirationDate, which clamps it against the meeting start, the current time and the room
 * time. OkCommand and an actual reset in AdjustEndDateBaseOnMeetingStartTime both end by raising
 * Closed.
 */
using System;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class GuestLibrarySettingPanelViewModel : ModelBase
    {
        /// <summary>
        /// Largest span in days. It bounds the Days counter and how far an end date may lie past
        /// the meeting start. DefaultDays is the fallback span and the starting count.
        /// </summary>
        const int MaxDays = 31;
        const int DefaultDays = 7;
        /// <summary>
        /// Reference point for every date rule here. It keeps its default value until DoSetValue or
        /// AdjustEndDateBaseOnMeetingStartTime sets it.
        /// </summary>
        DateTime MeetingStartDateTime;
        /// <summary>
        /// Optional room time. When set, CheckExpirationDate also caps end dates at 31 days after
        /// it, then replaces it with the current time.
        /// </summary>
        DateTime? RoomCreatedEditedTime;
        bool isMultipleCreateMeeting;
        public event EventHandler Closed;

        public GuestLibrarySettingPanelViewModel(DateTime? roomCreatedEditedTime = null,bool isMultiple = false)
        {
            RoomCreatedEditedTime = roomCreatedEditedTime;
            // Goes through the property setter, so passing isMultiple as true already sets Days to
            // "7" at construction.
            IsMultipleCreateMeeting = isMultiple;
        }

        public bool IsMultipleCreateMeeting
        {
            get => isMultipleCreateMeeting;
            set
            {
                // Continues only on a real change. Switching to bulk resets Days to 7; switching
                // back leaves Days as it was.
                if (!SetProperty(ref isMultipleCreateMeeting, value)) return;
                if (isMultipleCreateMeeting)
                {
                    Days = DefaultDays.ToString();
                }
            }
        }
        public int MaxDaysAllowed => MaxDays;

        bool isVisible;
        public bool IsVisible
        {
            get => isVisible;
            set => SetProperty(ref isVisible, value);
        }

        /// <summary>
        /// Snapshot taken at the end of DoSetValue and written back by CancelCommand.
        /// </summary>
        bool InitialIsGuestLibrarySettingOnValue = false;
        bool isGuestLibrarySettingOn = false;
        public bool IsGuestLibrarySettingOn
        {
            get => isGuestLibrarySettingOn;
            set
            {
                // Turning the setting off clears the end date. Turning it on uses the expiry saved
                // by DoSetValue if there was one, else meeting start plus 7 days. It uses the
                // saved Days only for a bulk meeting that had a saved count; otherwise Days
                // becomes 7.
                if (!SetProperty(ref isGuestLibrarySettingOn, value)) return;

                if (!isGuestLibrarySettingOn)
                {
                    IsEnableGuestLibraryEndDate = false;
                    EndDate = null;
                }
                else
                {
                    // Guestライブラリ、配置有効期限を利用する場合
                    IsEnableGuestLibraryEndDate = true;
                    if (InitialIsEnableGuestLibraryEndDateValue.HasValue)
                    {
                        EndDate = InitialIsEnableGuestLibraryEndDateValue;
                    }
                    else
                    {
                        // The EndDate setter may still clamp this value when IsEditingDate is
                        // true.
                        EndDate = MeetingStartDateTime.AddDays(DefaultDays);
                    }
                    if (!string.IsNullOrEmpty(initialDaysValue) && IsMultipleCreateMeeting)
                    {
                        Days = initialDaysValue;
                    }
                    else
                    {
                        Days = DefaultDays.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Expiry date passed to DoSetValue, or null when none was saved. It is reused each time
        /// the setting is switched back on.
        /// </summary>
        DateTime? InitialIsEnableGuestLibraryEndDateValue = null;
        bool isEnableGuestLibraryEndDate = false;
        public bool IsEnableGuestLibraryEndDate
        {
            get => isEnableGuestLibraryEndDate;
            set
            {
                SetProperty(ref isEnableGuestLibraryEndDate, value);
            }
        }

        bool hasEndTimeError;
        public bool HasEndTimeError
        {
            get => hasEndTimeError;
            set
            {
                SetProperty(ref hasEndTimeError, value);
            }
        }

        DateTime? endDate;
        public DateTime? EndDate
        {
            get => endDate;
            set
            {
                // Clamping happens only while IsEditingDate is true. Values set with editing off,
                // including those from DoSetValue, are stored as given, and null is never clamped.
                if (value != null && IsEditingDate)
                {
                    value = CheckExpirationDate(value.Value);
                }
                SetProperty(ref endDate, value);
            }
        }

        bool isEditingDate = false;
        public bool IsEditingDate
        {
            get => isEditingDate;
            set => SetProperty(ref isEditingDate, value);
        }

        /// <summary>
        /// Days as it stood when DoSetValue ran for a bulk meeting. It stays null until then, and
        /// while null, CancelCommand and the switch-on branch do not reuse it.
        /// </summary>
        string initialDaysValue = null;
        string days;
        public string Days
        {
            get => days;
            set => SetProperty(ref days, value);
        }

        #region Commands
        RelayCommand okCommand;
        public System.Windows.Input.ICommand OkCommand
        {
            get
            {
                return okCommand ?? (okCommand = new RelayCommand(p =>
                {
                    IsVisible = false;
                    Close();
                },
               (p) =>
               {
                   // OK is disabled while HasEndTimeError is true. Otherwise it hides the panel
                   // and raises Closed, keeping the edited values.
                   if (HasEndTimeError == true)
                   {
                       return false;
                   }
                   return true;
               }
                ));
            }
        }

        RelayCommand cancelCommand;
        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(p =>
                {
                    // CancelやXボタンを押すと、再度クリックするとき元の値に戻さないとエラーが発生する可能性が
                    if (IsGuestLibrarySettingOn != InitialIsGuestLibrarySettingOnValue)
                    {
                        // Assigning through the property runs its setter. Restoring to off
                        // therefore also clears EndDate, and restoring to on reloads the saved
                        // expiry and Days.
                        IsGuestLibrarySettingOn = InitialIsGuestLibrarySettingOnValue;
                    }

                    if (!string.IsNullOrEmpty(initialDaysValue) && IsMultipleCreateMeeting)
                    {
                        Days = initialDaysValue;
                    }

                    // Unlike OkCommand, this only hides the panel and does not raise Closed.
                    IsVisible = false;
                }
                ));
            }
        }

        RelayCommand pickStartDateTimeCommand = null;
        public System.Windows.Input.ICommand PickStartDateTimeCommand
        {
            get
            {
                return pickStartDateTimeCommand ?? (pickStartDateTimeCommand = new RelayCommand(async (p) =>
                 {
                     // Opens the end date picker.
                     await PickEndDateTime();
                 }
                 ));
            }
        }

        RelayCommand decreaseDaysCommand = null;
        public System.Windows.Input.ICommand DecreaseDaysCommand
        {
            get
            {
                return decreaseDaysCommand ?? (decreaseDaysCommand = new RelayCommand(p =>
                {
                    // A Days text that does not parse as an integer is left unchanged. Otherwise
                    // it steps down but not below 1: 5 becomes 4, and 1 stays 1.
                    if (int.TryParse(Days, out int result))
                    {
                        if (result > 1)
                        {
                            result--;
                            Days = result.ToString();
                        }
                    }
                }
                ));
            }
        }

        RelayCommand increaseDaysCommand = null;
        public System.Windows.Input.ICommand IncreaseDaysCommand
        {
            get
            {
                return increaseDaysCommand ?? (increaseDaysCommand = new RelayCommand(p =>
                {
                    if (int.TryParse(Days, out int result))
                    {
                        // Steps up to at most 31: 30 becomes 31, and 31 stays. This command is
                        // where the upper bound is applied; the Days setter accepts any text.
                        if (result < MaxDays)
                        {
                            result++;
                            Days = result.ToString();
                        }
                    }
                }
                ));
            }
        }
        #endregion
        private async Task PickEndDateTime()
        {
            // The main window owns the dialog. The dialog is seeded with EndDate, which the
            // switch-on branch of IsGuestLibrarySettingOn always fills.
            var toWindow = System.Windows.Application.Current.MainWindow as TOWindow;
            var dialog = CreateDateTimePickerDialog(toWindow, Strings.MeetingEndTimeLabelText, MeetingStartDateTime);
            dialog.Value = EndDate.Value;

            var end = await DialogManager.ShowMessageAsync(toWindow, dialog);

            // A null result means the dialog returned no value, so EndDate keeps its current
            // value.
            if (!end.HasValue) return;
            // Clamped here directly, so picked dates are checked whether or not IsEditingDate is
            // set.
            EndDate = CheckExpirationDate(end.Value);
        }

        static DateTimePickerDialog CreateDateTimePickerDialog(TOWindow toWindow, string title, DateTime meetingStartDateTime)
        {
            // Builds the picker with OK and Cancel labels and fixed colours. Its selectable range
            // runs from meetingStartDateTime to 31 days after it.
            return new DateTimePickerDialog(toWindow, new MetroDialogSettings
            {
                AffirmativeButtonText = Strings.OKButtonText,
                NegativeButtonText = Strings.CancelButtonText
            })
            {
                Title = title,
                SelectedBackgroundColor = System.Windows.Media.Color.FromRgb(3, 117, 178),
                SelectedForegroundColor = System.Windows.Media.Colors.White,
                PickerForegroundColor = System.Windows.Media.Colors.Black,
                LowlightForegroundColor = System.Windows.Media.Colors.DarkGray,
                StartDate = meetingStartDateTime,
                EndDate = meetingStartDateTime.AddDays(MaxDays)
            };
        }

        /// <summary>
        /// Close窗口
        /// </summary>
        private void Close()
        {
            Closed(this, null);
        }

        /// <summary>
        /// 设置表示值
        /// </summary>
        /// <param name="meetingStartTime">仮会議の開始時刻</param>
        /// <param name="guestLibraryEndDateTime">Guestライブラリ、配置の有効期限</param>
        public void DoSetValue(DateTime meetingStartTime, DateTime? guestLibraryEndDateTime)
        {
            MeetingStartDateTime = meetingStartTime;
            // Stored before IsGuestLibrarySettingOn is set, so that setter's switch-on branch
            // picks up the saved date rather than start plus 7.
            InitialIsEnableGuestLibraryEndDateValue = guestLibraryEndDateTime;
            // GuestライブラリもGuestライブラリを配置の有効期限も登録されているときは利用中
            if (guestLibraryEndDateTime == null)
            {
                IsGuestLibrarySettingOn = false;
                IsEnableGuestLibraryEndDate = false;
                EndDate = null;
            }
            else
            {
                // If this switches the flag on, the setter has already assigned EndDate and Days,
                // and EndDate is then set again explicitly. If the flag was already on, the setter
                // returns early and only the next line updates EndDate.
                IsGuestLibrarySettingOn = true;
                EndDate = guestLibraryEndDateTime;
            }

            if (IsMultipleCreateMeeting)
            {
                // Read after the setters above have run, so for a meeting just switched on this
                // may already be "7".
                initialDaysValue = Days;
            }
            InitialIsGuestLibrarySettingOnValue = IsGuestLibrarySettingOn;
        }

        /// <summary>
        /// 会議の開始日時に従って、有効期限日を修正
        /// </summary>
        public void AdjustEndDateBaseOnMeetingStartTime(DateTime meetingStartTime, bool IsCopiedChangedMeetingStartDateTime)
        {
            // With no expiry there is nothing to adjust, and MeetingStartDateTime is not updated
            // either.
            if (EndDate == null) return;
            MeetingStartDateTime = meetingStartTime;
            var ts = EndDate - MeetingStartDateTime;
            // Without a copy, an expiry at most 31 days after the new start is kept, including one
            // before the start, whose gap is negative, and Closed is not raised. Example: start on
            // day 10 with expiry on day 35 gives 25, so nothing changes. Expiry on day 45 gives
            // 35, so it is reset to day 41.
            if (!IsCopiedChangedMeetingStartDateTime && ts.Value.TotalDays <= MaxDays) return;
            if (IsCopiedChangedMeetingStartDateTime)
            {
                //配置説明書をコピーする場合、会議の開始日付を変更した時に、有効期限日以外の開始の日付を変更した場合、有効期限日を自動的に「開始日付 ＋７日」に設定される 
                EndDate = meetingStartTime.AddDays(DefaultDays);
            }
            else
            {
                EndDate = meetingStartTime.AddDays(MaxDays);
            }
            // Reached only when EndDate was reset above.
            Close();
        }

        /// <summary>
        /// Guest配置の有効期限チェック
        /// </summary>
        /// <returns></returns>
        private DateTime CheckExpirationDate(DateTime endDate)
        {
            // Rules run in order and the first match wins. A meeting that started over 31 days ago
            // gives start plus 31. An expiry already past gives start plus 7 for a future meeting,
            // or now for one already started. Otherwise the expiry is capped by the room time or
            // by the meeting start.
            DateTime currentDateTime = DateTime.Now;
            DateTime v31DaysLater = MeetingStartDateTime.AddDays(MaxDays);
            var dataDiff = currentDateTime - MeetingStartDateTime;
            // Example: the meeting started 40 days ago, so dataDiff is 40 and the result is start
            // plus 31, whatever endDate was.
            if (dataDiff.TotalDays > MaxDays)
            {
                return MeetingStartDateTime.AddDays(MaxDays);
            }
            if (endDate < DateTime.Now && MeetingStartDateTime > currentDateTime)
            {
                return MeetingStartDateTime.AddDays(DefaultDays);
            }
            if (endDate < DateTime.Now && MeetingStartDateTime < currentDateTime)
            {
                return currentDateTime;
            }
            //コピー配置において、課題、p以下は説明書の作成日時（初期表示に含む）から31日を超えた場合、ＧＵＩは無効化と作成日時を再設定し、31日以下は作成日時は変更しない
            if (RoomCreatedEditedTime != null && endDate > RoomCreatedEditedTime.Value.AddDays(MaxDays))
            {
                var maxLimintDateTime = RoomCreatedEditedTime.Value.AddDays(MaxDays);
                // TotalMinutes covers the whole difference, so whole-day or whole-hour gaps
                // count here.
                if ((v31DaysLater - maxLimintDateTime).TotalMinutes > 0)
                {
                    // Applies only when room time plus 31 is earlier than meeting start plus 31;
                    // otherwise endDate is kept as passed.
                    endDate = maxLimintDateTime;
                }
                // After this branch runs, later checks measure the 31 days from the current time.
                RoomCreatedEditedTime = System.DateTime.Now;
            }
            else
            {
                //現在会議の開始日時を基点に、31日を超えた日時は無効にする
                if (endDate > MeetingStartDateTime.AddDays(MaxDays))
                {
                    // Example: start on day 0 and a requested end on day 40 gives day 31.
                    endDate = MeetingStartDateTime.AddDays(MaxDays);
                }
            }

            return endDate;
        }

    }
}

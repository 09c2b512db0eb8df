/*
 * Builds a list of up to 50 meeting start times for creating several meetings at once. Dates come
 * either from chosen weekdays, repeated weekly or every two weeks between a start and an end date,
 * or from single picked dates. PrepareMultipleMeetingCreateView opens the panel and seeds the
 * start, the end and the duration limit. Every insertion then passes through AddScheduleInList,
 * which rejects a start time already present. Items can be deleted, or edited through a clone
 * whose ScheduleItemUpdated event decides whether the change is copied back. After creation,
 * DisplayErrorScheduleList narrows the list to the failed items and remembers the completed ones,
 * so those cannot be added again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    public class MultipleMeetingCreateScheduleViewModel : ModelBase
    {
        #region Constant
        /// <summary>
        /// Cap on the list size, checked by the add command's CanExecute, by
        /// CreateRecurringScheduleList after every insertion and by InsertSelectedDate.
        /// </summary>
        private const int MaxMeetingScheduleListCount = 50;
        #endregion Constant

        #region Fields
        private Visibility panelVisibility = Visibility.Collapsed;
        /// <summary>
        /// Mirror of MeetingScheduleList.Count, refreshed by AddScheduleInList and by the delete
        /// command; the add command's CanExecute and the recurring generator read this field
        /// instead of the collection.
        /// </summary>
        private int scheduleListCount;
        private int meetingDuration = Settings.Default.DefaultMeetingDuration;
        /// <summary>
        /// Upper limit handed to each edited item; only PrepareMultipleMeetingCreateView writes it.
        /// </summary>
        private int _maxMeetingDuration;
        private DateTime startDateTime;
        private DateTime endDate;
        private bool isRecurring = true;

        private ObservableCollection<MeetingScheduleListItemViewModel> meetingScheduleList;
        private ObservableCollection<DayOfWeekListItemViewModel> dayOfWeekListItem;

        private bool isSelectDate;
        private bool isWeekly = true;
        private bool isBiweekly;
        private DateTime selectedDate;
        private MeetingScheduleListItemViewModel toEditScheduleListItemVM;
        private bool isCreationWithError;
        private bool isExpandedList;
        /// <summary>
        /// Items already created successfully; once it holds any, DateExist checks it too, so a
        /// retried list cannot gain their start times again.
        /// </summary>
        private ObservableCollection<MeetingScheduleListItemViewModel> completedSchedItems =new ObservableCollection<MeetingScheduleListItemViewModel>();
      
        #endregion Fields

        #region Commands
        private RelayCommand pickEndDateCommand;
        private RelayCommand addRecurringScheduleCommand;
        private RelayCommand closePanelCommand;
        private RelayCommand deleteScheduleItemCommand;
        private RelayCommand editScheduleItemCommand;
        private RelayCommand showErrorListCommand;
        #endregion Commands

        #region Constructor
        /// <summary>
        /// The day collection must exist before CreateDayOfWeekList fills it. Enabling collection
        /// synchronization with a private lock object lets the bound MeetingScheduleList be changed
        /// from threads other than the UI thread.
        /// </summary>
        public MultipleMeetingCreateScheduleViewModel()
        {
            DayOfWeekListItem = new ObservableCollection<DayOfWeekListItemViewModel>();
            CreateDayOfWeekList();
            MeetingScheduleList = new ObservableCollection<MeetingScheduleListItemViewModel>();
            BindingOperations.EnableCollectionSynchronization(MeetingScheduleList, new object());
        }
        #endregion Constructor

        #region Properties

        private bool AnySelectedDay => DayOfWeekListItem.Any(day => day.IsSelected);


        public int MaxMeetingDuration => _maxMeetingDuration;

        public Visibility PanelVisibility
        {
            get => panelVisibility;
            set
            {
                // Re-raising the count when the panel opens or closes refreshes the bound counter,
                // which otherwise changes only when the list is replaced or an item is deleted.
                if (SetProperty(ref panelVisibility, value))
                {
                    OnPropertyChanged(nameof(CurrentScheduleCount));
                }
            }
        }

        public DateTime StartDateTime
        {
            get => startDateTime;
            set
            {
                // A start moved past the current end pushes the end to three months after the new
                // start; this happens before the past-date check below.
                if (value.Date > EndDate.Date)
                {
                    EndDate = value.AddMonths(3);
                }

                // A start earlier than today is dropped without notification, and the previous
                // start stays.
                if (value.Date < DateTime.Now.Date)
                {
                    return;
                }

                SetProperty(ref startDateTime, value);
            }
        }

        public DateTime EndDate
        {
            get => endDate;
            set
            {
                // An end whose date falls before the start's date is dropped, so the end never
                // precedes the start; time of day is not compared.
                if (value.Date < StartDateTime.Date)
                {
                    return;
                }

                SetProperty(ref endDate, value);
            }
        }

        public int MeetingDuration
        {
            get => meetingDuration;
            set => SetProperty(ref meetingDuration, value);
        }

        public ObservableCollection<MeetingScheduleListItemViewModel> MeetingScheduleList
        {
            get => meetingScheduleList;
            set
            {
                if (SetProperty(ref meetingScheduleList, value))
                {
                    OnPropertyChanged(nameof(CurrentScheduleCount));
                }
            }
        }

        public ObservableCollection<DayOfWeekListItemViewModel> DayOfWeekListItem
        {
            get => dayOfWeekListItem;
            set => SetProperty(ref dayOfWeekListItem, value);
        }

        public bool IsRecurring
        {
            get => isRecurring;
            set
            {
                // Setting either of IsRecurring and IsSelectDate to true clears the other; setting
                // one to false leaves the other untouched, so both can be false.
                if (SetProperty(ref isRecurring, value) && isRecurring)
                {
                    IsSelectDate = false;
                }
            }
        }

        public bool IsSelectDate
        {
            get => isSelectDate;

            set
            {
                if (SetProperty(ref isSelectDate, value) && isSelectDate)
                {
                    IsRecurring = false;
                }
            }
        }

        public bool IsWeekly
        {
            get => isWeekly;
            set => SetProperty(ref isWeekly, value);
        }

        public bool IsBiweekly
        {
            get => isBiweekly;
            set => SetProperty(ref isBiweekly, value);
        }

        public DateTime SelectedDate
        {
            get => selectedDate;
            set
            {
                // The picked day takes the hour and minute of StartDateTime with seconds zeroed,
                // so single dates share the recurring meetings' time. SetProperty returns false
                // for an unchanged value, so picking the same day twice in a row does not insert
                // it again.
                value = new DateTime(value.Year, value.Month, value.Day, StartDateTime.Hour, StartDateTime.Minute, 0);
                if (SetProperty(ref selectedDate, value))
                {
                    InsertSelectedDate(selectedDate);
                }
            }
        }
        public MeetingScheduleListItemViewModel ToEditScheduleListItemVM
        {
            get => toEditScheduleListItemVM; 
            set => SetProperty(ref toEditScheduleListItemVM, value);
        }
        public bool IsCreationWithError
        {
            get => isCreationWithError;
            set=> SetProperty(ref isCreationWithError, value);
        }
        public bool IsExpandedList
        {
            get => isExpandedList;
            set => SetProperty(ref isExpandedList, value);
        }

        public int MaxMeetingCount => MaxMeetingScheduleListCount;

        /// <summary>
        /// No notification follows Add or Clear on the collection itself; the setters and commands
        /// that change the list raise this property themselves.
        /// </summary>
        public int CurrentScheduleCount => MeetingScheduleList.Count;
        #endregion Properties

        #region Command Properties

        public ICommand PickEndDateCommand
        {
            get
            {
                return pickEndDateCommand ??
                       (pickEndDateCommand = new RelayCommand(async (object p) => await PickEndDate()));
            }
        }

        public ICommand AddRecurringScheduleCommand
        {
            get
            {
                // CanExecute needs at least one ticked weekday and fewer than 50 items. The result
                // is sorted by start time into a new collection, and assigning it raises the count
                // change.
                return addRecurringScheduleCommand ?? (addRecurringScheduleCommand = new RelayCommand(
                           (object p) =>
                           {
                               CreateRecurringScheduleList();
                               MeetingScheduleList= new ObservableCollection<MeetingScheduleListItemViewModel>(
                                   MeetingScheduleList.OrderBy(
                                       ms => ms.StartDateTime));
                           }, (object p) => AnySelectedDay && scheduleListCount < MaxMeetingScheduleListCount));
            }
        }

        public ICommand ClosePanelCommand
        {
            get
            {
                return closePanelCommand ?? (closePanelCommand = new RelayCommand((object p) =>
                {
                    PanelVisibility = Visibility.Collapsed;
                }));
            }
        }

        public ICommand DeleteScheduleItemCommand
        {
            get
            {
                return deleteScheduleItemCommand ?? (deleteScheduleItemCommand =
                           new RelayCommand((object p) =>
                           {
                               // Only schedule items are removed; any other parameter is ignored.
                               // Remove keeps the same collection reference, so the counter is
                               // resynced and the count raised by hand, and an emptied list also
                               // clears the creation-error state.
                               if (p == null)
                               {
                                   return;
                               }

                               if (!(p is MeetingScheduleListItemViewModel vm))
                               {
                                   return;
                               }

                               MeetingScheduleList.Remove(vm);
                               scheduleListCount = MeetingScheduleList.Count;
                               OnPropertyChanged(nameof(CurrentScheduleCount));

                               if (scheduleListCount == 0)
                               {
                                   IsCreationWithError = false;
                               }
                           }));
            }
        }

        public ICommand EditScheduleItemCommand
        {
            get
            {
                return editScheduleItemCommand ?? (editScheduleItemCommand = new RelayCommand((object p) =>
                {
                    if (p == null)
                    {
                        return;
                    }

                    if (!(p is MeetingScheduleListItemViewModel vm))
                    {
                        return;
                    }

                    // Edits go to a clone, so the listed item stays unchanged until the edit is
                    // confirmed; the clone checks for duplicates through DateExist, which still
                    // sees the original item's start in the list.
                    ToEditScheduleListItemVM = (MeetingScheduleListItemViewModel)vm.Clone();
                    ToEditScheduleListItemVM.MaxMeetingDuration = MaxMeetingDuration;
                    ToEditScheduleListItemVM.EditPanelVisibility=Visibility.Visible;
                    ToEditScheduleListItemVM.StartDateExist =DateExist;
                    // The handler receives false on cancel, which discards the clone. On confirm
                    // with a duplicate start, the clone keeps its panel open and shows an error.
                    // Otherwise its duration and start are copied to the listed item, the clone is
                    // disposed, and the list is re-sorted because the start may have moved.
                    ToEditScheduleListItemVM.ScheduleItemUpdated += (s, editDone) =>
                    {
                        if (!editDone)
                        {
                            ToEditScheduleListItemVM.Dispose();
                            ToEditScheduleListItemVM = null;
                            return;
                        }
                        if (ToEditScheduleListItemVM.IsDateExist)
                        {
                            ToEditScheduleListItemVM.ErrorMessage =
                                Resources.Strings.MultipleMeetingCreateSchedule_Err_SchedExist;
                            return;
                        }
                        //update model values
                        ToEditScheduleListItemVM.EditPanelVisibility = Visibility.Collapsed;
                        vm.MeetingDuration = ToEditScheduleListItemVM.MeetingDuration;
                        vm.StartDateTime = ToEditScheduleListItemVM.StartDateTime;
                        vm.MeetingDuration = ToEditScheduleListItemVM.MeetingDuration;

                        ToEditScheduleListItemVM.Dispose();
                        ToEditScheduleListItemVM = null;

                        MeetingScheduleList = new ObservableCollection<MeetingScheduleListItemViewModel>(
                            MeetingScheduleList.OrderBy(
                                    ms => ms.StartDateTime));
                    };
                }));
            }
        }

        public ICommand ShowErrorListCommand
        {
            get
            {
                return showErrorListCommand ?? (showErrorListCommand = new RelayCommand((p) =>
                {
                    IsExpandedList = !IsExpandedList;
                }));
            }
        }
        #endregion Command Properties

        #region Method
        private void CreateDayOfWeekList()
        {
            // Casting 0 to 6 yields Sunday through Saturday, so this list, and every selected-day
            // list taken from it, runs Sunday first; CreateRecurringScheduleList relies on that
            // ascending order.
            for (int i = 0; i < 7; i++)
            {
                DayOfWeekListItemViewModel dayOfWeek = new DayOfWeekListItemViewModel();
                dayOfWeek.DayOfWeek = (DayOfWeek)i;
                DayOfWeekListItem.Add(dayOfWeek);
            }
        }

        /// <summary>
        /// The end is set through its setter to three months after the given start. The start field
        /// is then written directly, which skips the setter's past-date rejection and end
        /// adjustment, so its change is raised by hand.
        /// </summary>
        public void PrepareMultipleMeetingCreateView(int maxMeetingDuration, DateTime startDateTime)
        {
            PanelVisibility = Visibility.Visible;
            _maxMeetingDuration = maxMeetingDuration;
            EndDate = startDateTime.AddMonths(3);
            this.startDateTime = startDateTime;
            IsRecurring = true;
            OnPropertyChanged(nameof(StartDateTime));
            OnPropertyChanged(nameof(MaxMeetingDuration));

        }

        private static MetroDialogSettings DateTimeDialogSettings =>
            new MetroDialogSettings()
            {
                AffirmativeButtonText = Resources.Strings.OKButtonText,
                NegativeButtonText = Resources.Strings.CancelButtonText
            };

        private TOWindow toWindow => System.Windows.Application.Current.MainWindow as TOWindow;

        /// <summary>
        /// Shows a date picker seeded with the current end. A cancelled dialog yields null and
        /// leaves the end as it is, and a date before the start's date is ignored.
        /// </summary>
        private async Task PickEndDate()
        {
            TOWindow window = System.Windows.Application.Current.MainWindow as TOWindow;
            DatePickerDialog pickDateDialog = new DatePickerDialog(window, DateTimeDialogSettings, false)
            {
                Title = Resources.Strings.SearchPanel_Label_EndDate,
                SelectedBackgroundColor = Color.FromRgb(3, 117, 178),
                SelectedForegroundColor = Colors.White,
                PickerForegroundColor = Colors.Black,
                LowlightForegroundColor = Colors.DarkGray,
                StartDate = DateTime.Now,
                Value = EndDate
            };
            DateTime? selectedDate = await DialogManager.ShowMessageAsync(window, pickDateDialog);
            if (selectedDate != null)
            {
                if (selectedDate.Value.Date >= StartDateTime.Date)
                {
                    EndDate = selectedDate.Value;
                }
            }
        }

        /// <summary>
        /// Generates dates from the first selected weekday on or after the start, up to and
        /// including the end date. Within a week it steps forward to each later selected weekday,
        /// then jumps to the first selected weekday one week later, or two for biweekly. Example: a
        /// Wednesday start with Monday and Friday ticked, weekly, gives Friday first, then a jump
        /// of 7 - (5 - 1) = 3 days to Monday, then 4 days to Friday, and so on; biweekly jumps 14 -
        /// 4 = 10 days. Each date keeps the start's time of day.
        /// </summary>
        private void CreateRecurringScheduleList()
        {
            // Returns at once when the cap is already reached, so repeated clicks add nothing.
            if (scheduleListCount == MaxMeetingScheduleListCount)
            {
                return;
            }
            List<DayOfWeekListItemViewModel> selectedDays = DayOfWeekListItem.Where(d => d.IsSelected).ToList();

            int dayDiff = 0;

            DateTime currentItem = GetStartDateTimeForRecurringSched(selectedDays, out dayDiff);

            // If the first matching weekday already lies past the end date, nothing is added.
            if (currentItem.Date > EndDate.Date)
            {
                return;
            }

            AddScheduleInList(currentItem);

            int weekLength = 7;
            int biWeekLength = 14;

            if (scheduleListCount == MaxMeetingScheduleListCount)
            {
                return;
            }

            while (currentItem.Date < EndDate.Date)
            {
                foreach (DayOfWeekListItemViewModel day in selectedDays)
                {
                    // Only weekdays later in the week than the current item are visited; because
                    // the list runs Sunday first, earlier days wait for the jump to the next week.
                    if (currentItem.DayOfWeek != day.DayOfWeek)
                    {
                        if ((int)day.DayOfWeek >= (int)currentItem.DayOfWeek)
                        {
                            dayDiff = (int)day.DayOfWeek - (int)currentItem.DayOfWeek;
                            // This break leaves only the weekday scan; the jump below lands later
                            // still, so it then fails the end-date check and ends the loop.
                            if (currentItem.AddDays(dayDiff).Date > EndDate.Date)
                            {
                                break;
                            }

                            currentItem = currentItem.AddDays(dayDiff);

                            // A duplicate start is not added, but the current item still advances,
                            // so generation carries on past it.
                            AddScheduleInList(currentItem);
                            if (scheduleListCount == MaxMeetingScheduleListCount)
                            {
                                break;
                            }
                        }
                    }
                }

                if (scheduleListCount == MaxMeetingScheduleListCount)
                {
                    break;
                }

                // Distance from the current weekday back to the first selected weekday;
                // subtracting it from 7 or 14 lands on that weekday one or two weeks later.
                dayDiff = (int)currentItem.DayOfWeek - (int)selectedDays.FirstOrDefault().DayOfWeek;
                int weekDayDiff = (IsBiweekly ? biWeekLength : weekLength) - dayDiff;
                DateTime newStart = currentItem.AddDays(weekDayDiff);
                if (newStart.Date > EndDate.Date)
                {
                    break;
                }

                currentItem = newStart;
                AddScheduleInList(currentItem);

                if (scheduleListCount == MaxMeetingScheduleListCount)
                {
                    break;
                }
            }

        }

        /// <summary>
        /// Finds the first selected weekday on or after the start's weekday. A match on the start's
        /// own weekday returns StartDateTime itself. Otherwise dayDiff keeps the smallest positive
        /// offset, or, when every selected day lies earlier in the week, the most negative one,
        /// which 7 + dayDiff turns into the earliest selected weekday of the next week. Example: a
        /// Friday start with Monday and Wednesday ticked gives -4 and -2, keeps -4, and returns the
        /// start plus 3 days, a Monday.
        /// </summary>
        private DateTime GetStartDateTimeForRecurringSched(IEnumerable<DayOfWeekListItemViewModel> selectedDaysList,
            out int dayDiff)
        {
            DateTime startDatTime = new DateTime();
            dayDiff = 0;

            DayOfWeek currentDay = StartDateTime.DayOfWeek;
            foreach (DayOfWeekListItemViewModel day in selectedDaysList)
            {
                int diff = (int)day.DayOfWeek - (int)currentDay;
                if (day.DayOfWeek == currentDay)
                {
                    startDatTime = StartDateTime;
                    break;
                }

                if (dayDiff == 0)
                {
                    dayDiff = diff;
                }
                else
                {
                    if (dayDiff < 0 && diff < 0)
                    {
                        dayDiff = Math.Min(dayDiff, diff);
                    } 
                    else if (Math.Abs(dayDiff) > Math.Abs(diff))
                    {
                        dayDiff = diff;
                    } 
                    else if (dayDiff < 0)
                    {
                        dayDiff = diff;
                    } 
                }
            }

            // A DateTime with zero ticks, the default value, marks that no selected day matched
            // the start's weekday.
            if ((startDatTime.Ticks == 0) && (dayDiff < 0))
            {
                startDatTime = StartDateTime.AddDays(7 + dayDiff);
            }
            else if (startDatTime.Ticks == 0)
            {
                startDatTime = StartDateTime.AddDays(dayDiff);
            }

            return startDatTime;
        }

        private bool AddScheduleInList(DateTime scheuduleDateTimeItem)
        {
            // The end is the start plus MeetingDuration minutes, e.g. 09:00 with 30 gives 09:30.
            // The item is dropped when that exact start already exists, and the counter is
            // refreshed only after a real add.
            MeetingScheduleListItemViewModel scheduleItem = new MeetingScheduleListItemViewModel()
            {
                StartDateTime = scheuduleDateTimeItem,
                EndDateTime = scheuduleDateTimeItem.AddMinutes(MeetingDuration)
            };
            if (!DateExist(scheuduleDateTimeItem))
            {
                MeetingScheduleList.Add(scheduleItem);
                scheduleListCount = MeetingScheduleList.Count;
                return true;
            }

            return false;
        }
        private void InsertSelectedDate(DateTime _selectedDate)
        {
            // The guards run in order: an exact duplicate start, a full list, then a day before
            // today. Passing all three adds the date and re-sorts the list into a new collection.
            if (DateExist(_selectedDate))
            {
                return;
            }

            if (MeetingScheduleList.Count == MaxMeetingScheduleListCount)
            {
                return;
            }

            if (_selectedDate.Date < DateTime.Now.Date)
            {
                return;
            }

            AddScheduleInList(_selectedDate);
            MeetingScheduleList = new ObservableCollection<MeetingScheduleListItemViewModel>(
                MeetingScheduleList.OrderBy(
                    ms => ms.StartDateTime));
        }

        /// <summary>
        /// Compares the full date and time, so the same day at another time is not a duplicate.
        /// </summary>
        private bool DateExist(DateTime scheduleDate)
        {
            if (completedSchedItems.Count > 0)
            {
                return MeetingScheduleList.Any(date => date.StartDateTime.Equals(scheduleDate)) ||
                       completedSchedItems.Any(date => date.StartDateTime.Equals(scheduleDate));
            }
            else
            {
                return MeetingScheduleList.Any(date => date.StartDateTime.Equals(scheduleDate));
            }
        }
        #endregion Method

        /// <summary>
        /// Every listed item not in errorList is kept as completed. The list is then cleared and
        /// refilled in place with only the failed items, keeping the same collection reference, and
        /// the error list is shown expanded.
        /// </summary>
        internal void DisplayErrorScheduleList(ObservableCollection<MeetingScheduleListItemViewModel> errorList)
        {
            completedSchedItems = new ObservableCollection<MeetingScheduleListItemViewModel>(
                                    MeetingScheduleList.Except(errorList).ToList());
            IsCreationWithError = true;
            IsExpandedList = true;
            MeetingScheduleList.Clear();
            foreach (MeetingScheduleListItemViewModel item in errorList)
            {
                MeetingScheduleList.Add(item);
            }
        }
      
    }
}

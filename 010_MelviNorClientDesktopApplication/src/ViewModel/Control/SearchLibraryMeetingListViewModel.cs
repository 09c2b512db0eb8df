/*
 * Drives the library meeting search control, combining search text with a date range chosen from
 * three period options: today or earlier, a specific start and end range, or all dates. The dates
 * the user picks (searchStartDate, searchEndDate) are kept apart from the dates actually sent to
 * the search (startDateToSearch, endDateToSearch), and AssignDateForSelectedPeriodToSearch derives
 * the second pair from the selected period. Each setter that changes a period or picked date ends
 * by calling Search. The chosen period and the specific dates are stored in application settings
 * as text, except in add-file mode, where nothing is written and the instance follows settings
 * changes made by other code instead.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.ViewModel.Control
{
    internal class SearchLibraryMeetingListViewModel : SearchControlViewModel
    {
        #region Variables

        /// <summary>
        /// These are the dates passed to the search. For TodayOrPast and AllDate they differ from
        /// the picked dates below, which only count for StartEndDate.
        /// </summary>
        private DateTime? startDateToSearch;
        private DateTime? endDateToSearch;
        /// <summary>
        /// When true, selections and dates are never written to settings, and
        /// PreparePeriodListForLibrary subscribes to settings changes instead.
        /// </summary>
        private bool FromAddFileMode = false;
        /// <summary>
        /// Fixed format used when both dates are written to settings, joined by a semicolon.
        /// </summary>
        private string savedDateFormat = "yyyy/MM/dd HH:mm:ss";
        private DateTime? searchStartDate;
        private DateTime? searchEndDate;
        private ObservableCollection<SearchPeriodList> periodLibraryList = new ObservableCollection<SearchPeriodList>();
        private SearchPeriodList selectedPeriodLibrary;
        private RelayCommand searchButtonCommand;
        private RelayCommand pickStartDateCommand;
        private RelayCommand pickEndDateCommand;
        private SearchInfo searchInfo;

        #endregion Variables

        #region Properties

        public DateTime? SearchStartDate
        {
            get { return searchStartDate; }
            set
            {
                // In range mode, a start moved past the end day drags the end along, so the range
                // never inverts. The end becomes GetLastTimeOfTheDay of the day one month after
                // the new start. This runs before the change check, so it also applies when the
                // start itself is unchanged.
                if (SelectedPeriodLibrary.PeriodLibraryEnum == PeriodLibraryListEnum.StartEndDate && searchEndDate.HasValue)
                {
                    if (value.Value.Date > searchEndDate.Value.Date)
                    {
                        endDateToSearch = searchEndDate = SearchPanelControlViewModel.GetLastTimeOfTheDay(value.Value.AddMonths(+1));
                        OnPropertyChanged("SearchEndDate");
                    }
                }

                // Only a real change copies the value to the search date, stores both dates and
                // searches again.
                if (base.SetProperty(ref searchStartDate, value))
                {
                    startDateToSearch = searchStartDate;
                    SaveDatesInUserConfig();
                    Search();
                }
            }
        }

        public DateTime? SearchEndDate
        {
            get { return searchEndDate; }
            set
            {
                // A new end before the start day collapses the range to that one day. The end is
                // set directly, then the start setter stores the dates and searches. Because the
                // new start falls on the end's day, the start setter does not push the end again,
                // and the early return avoids a second search.
                if (SelectedPeriodLibrary.PeriodLibraryEnum == PeriodLibraryListEnum.StartEndDate && searchStartDate.HasValue)
                {
                    if (value.Value.Date < searchStartDate.Value.Date)
                    {
                        endDateToSearch = searchEndDate = SearchPanelControlViewModel.GetLastTimeOfTheDay(value);
                        OnPropertyChanged("SearchEndDate");
                        SearchStartDate = value; //setting this instead assigning in the backing field because we want to call the SearchStartDate setter
                        return;
                    }
                }

                // The end is normalized by GetLastTimeOfTheDay before SetProperty compares it with
                // the current value, so the stored end is always the normalized one.
                if (SetProperty(ref searchEndDate, SearchPanelControlViewModel.GetLastTimeOfTheDay(value)))
                {
                    endDateToSearch = searchEndDate;
                    SaveDatesInUserConfig();
                    Search();
                }
            }
        }

        public ObservableCollection<SearchPeriodList> PeriodLibraryList
        {
            get{ return periodLibraryList; }
            set
            {
                SetProperty(ref periodLibraryList, value);
            }
        }

        public SearchPeriodList SelectedPeriodLibrary
        {
            get { return selectedPeriodLibrary; }
            set
            {
                // Reassigning the same item does nothing. Otherwise the search dates are rebuilt
                // for the new period, the choice is stored and a search runs.
                if (!SetProperty(ref selectedPeriodLibrary, value))
                    return;

                AssignDateForSelectedPeriodToSearch(selectedPeriodLibrary.PeriodLibraryEnum);
                SaveSelectedPeriodInUserConfig();

                Search();
            }
        }

        public ICommand SearchButtonCommand
        {
            get
            {
                if (searchButtonCommand == null)
                    searchButtonCommand = new RelayCommand(p =>
                        {
                            Search();
                        });
                return searchButtonCommand;
            }
        }

        /// <summary>
        /// Starts as NoRoom. Refresh switches it, and ResetSearch reads it to decide whether the
        /// period is ignored.
        /// </summary>
        private SearchMeetingRoomType searchRoomType = SearchMeetingRoomType.NoRoom;

        public SearchMeetingRoomType SearchRoomType
        {
            get { return searchRoomType; }
            set
            {
                base.SetProperty(ref searchRoomType, value);
            }
        }

        public ICommand PickStartDateCommand
        {
            get
            {
                // Created once on first read. It can run only while the specific period is
                // selected, since the picked dates are used only then.
                if (pickStartDateCommand == null)
                {
                    pickStartDateCommand = new RelayCommand(
                        async p =>
                        {
                            await PickStartDateTime();
                        }
                        , p =>
                        {
                            return SelectedPeriodLibrary != null ? SelectedPeriodLibrary.PeriodLibraryEnum == PeriodLibraryListEnum.StartEndDate : false;
                        }
                    );
                }

                return pickStartDateCommand;
            }
        }

        public ICommand PickEndDateCommand
        {
            get
            {
                if (pickEndDateCommand == null)
                {
                    // Same lazy creation and enabling rule as the start picker.
                    pickEndDateCommand = new RelayCommand(
                        async p =>
                        {
                            await PickEndDateTime();
                        }
                        , p =>
                        {
                            return SelectedPeriodLibrary != null ? SelectedPeriodLibrary.PeriodLibraryEnum == PeriodLibraryListEnum.StartEndDate : false;
                        }
                    );
                }

                return pickEndDateCommand;
            }
        }

        #endregion Properties

        #region Constructors

        public SearchLibraryMeetingListViewModel(bool parseDateTime = true, DateTime? allowedStartDateTime = null, DateTime? allowedEndDateTime = null, int? minimumBytesToAutoSearch = null, bool fromAddFileMode = false)
            : base(parseDateTime, allowedStartDateTime, allowedEndDateTime, minimumBytesToAutoSearch)
        {
            // Must be set before PreparePeriodListForLibrary, which reads it when deciding whether
            // to store the selection and whether to subscribe.
            FromAddFileMode = fromAddFileMode;

            // Selecting the initial period in this call already triggers the first Search from the
            // constructor.
            PreparePeriodListForLibrary();

            // On a language change, the existing items get new display text in place rather than
            // being replaced, so the current selection and its binding are kept.
            App.Resource.CultureChanged += (s, e) =>
            {
                if (PeriodLibraryList.Count == 0)
                    return;

                PeriodLibraryList.Where(p => p.PeriodLibraryEnum == PeriodLibraryListEnum.TodayOrPast).ToList().ForEach(p => p.PeriodSearchString = Resources.Strings.Search_LibraryPeriod_TodayOrPast);
                PeriodLibraryList.Where(p => p.PeriodLibraryEnum == PeriodLibraryListEnum.StartEndDate).ToList().ForEach(p => p.PeriodSearchString = Resources.Strings.Search_LibraryPeriod_SpecificPeriod);
                PeriodLibraryList.Where(p => p.PeriodLibraryEnum == PeriodLibraryListEnum.AllDate).ToList().ForEach(p => p.PeriodSearchString = Resources.Strings.Search_LibraryPeriod_AllDate);
            };
        }

        #region Utilities

        /// <summary>
        /// This handler is subscribed only in add-file mode, where this instance writes nothing to
        /// settings, so it reacts only to values written elsewhere. An unreadable saved period
        /// falls back to TodayOrPast, as it does at startup.
        /// </summary>
        private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(Properties.Settings.Default.LibraryMeetingListSearchPeriod)))
            {
                if (Enum.TryParse(Properties.Settings.Default.LibraryMeetingListSearchPeriod, true, out PeriodLibraryListEnum savedPeriod))
                {
                    SelectedPeriodLibrary = PeriodLibraryList.FirstOrDefault(p => p.PeriodLibraryEnum == savedPeriod);
                }
                else
                {
                    SelectedPeriodLibrary = PeriodLibraryList.Where(p => p.PeriodLibraryEnum == PeriodLibraryListEnum.TodayOrPast).FirstOrDefault();
                }
            }

            // New saved dates are loaded into the picked range, the search dates are rebuilt for
            // the current period, and the search runs again. For the other periods the loaded
            // dates stay in the picker but are not searched.
            if (e.PropertyName.Equals(nameof(Properties.Settings.Default.LibraryMeetingListSearchPeriodDates)))
            {
                GetDatesForSpecificPeriodFromUserConfig();
                AssignDateForSelectedPeriodToSearch(SelectedPeriodLibrary.PeriodLibraryEnum);
                Search();
            }
        }

        #endregion Utilities

        protected override void OnDispose()
        {
            // Removing a handler that was never added has no effect, so this runs in both modes.
            Properties.Settings.Default.PropertyChanged -= Default_PropertyChanged;

            if (!FromAddFileMode)
            {
                // Outside add-file mode, leaving with any period other than the specific range
                // clears the saved dates. The next range selection then starts from the default of
                // the past month up to today.
                if (!selectedPeriodLibrary.PeriodLibraryEnum.Equals(PeriodLibraryListEnum.StartEndDate))
                {
                    Properties.Settings.Default.LibraryMeetingListSearchPeriodDates = null;
                }
            }

            base.OnDispose();
        }
        #endregion Constructors

        internal void PreparePeriodListForLibrary()
        {
            // The list is rebuilt from scratch. The saved period name is parsed
            // case-insensitively, and an unknown or empty value selects TodayOrPast.
            PeriodLibraryList.Clear();
            PeriodLibraryList.Add(new SearchPeriodList() { PeriodLibraryEnum = PeriodLibraryListEnum.TodayOrPast, PeriodSearchString = Resources.Strings.Search_LibraryPeriod_TodayOrPast });
            PeriodLibraryList.Add(new SearchPeriodList() { PeriodLibraryEnum = PeriodLibraryListEnum.StartEndDate, PeriodSearchString = Resources.Strings.Search_LibraryPeriod_SpecificPeriod });
            PeriodLibraryList.Add(new SearchPeriodList() { PeriodLibraryEnum = PeriodLibraryListEnum.AllDate, PeriodSearchString = Resources.Strings.Search_LibraryPeriod_AllDate });

            if (Enum.TryParse(Properties.Settings.Default.LibraryMeetingListSearchPeriod, true, out PeriodLibraryListEnum savedPeriod))
            {
                SelectedPeriodLibrary = PeriodLibraryList.FirstOrDefault(p => p.PeriodLibraryEnum == savedPeriod);
            }
            else
            {
                SelectedPeriodLibrary = PeriodLibraryList.FirstOrDefault(p => p.PeriodLibraryEnum == PeriodLibraryListEnum.TodayOrPast);
            }

            if (FromAddFileMode)
            {
                // Removing before adding keeps a single subscription if this method is called more
                // than once.
                Properties.Settings.Default.PropertyChanged -= Default_PropertyChanged;
                Properties.Settings.Default.PropertyChanged += Default_PropertyChanged;
            }
        }

        public override void Search(string termParam = null, SearchInfo infoParam = null)
        {
            // Both parameters are ignored. The search always uses the current text and the dates
            // derived for the selected period.
            searchInfo = new SearchInfo(SearchText, this.startDateToSearch, this.endDateToSearch, null,null);
            base.Search(null, searchInfo);
        }

        public void Refresh(bool forMultipleTypeRoomMeetings = false)
        {
            // This only sets the room type read by the next ResetSearch and clears the text.
            if (forMultipleTypeRoomMeetings)
            {
                this.SearchRoomType = SearchMeetingRoomType.SpecificRoom;

            }
            else
            {
                this.SearchRoomType = SearchMeetingRoomType.NoRoom;
            }

            SearchText = string.Empty;
        }

        public override void ResetSearch(SearchInfo infoParam = null)
        {
            searchInfo = null;
            // A specific-room reset ignores the period and text and requests a meeting load with
            // empty text and no dates.
            if (SearchRoomType.Equals(SearchMeetingRoomType.SpecificRoom))
            {
                searchInfo = new SearchInfo(string.Empty, null, null, null, null)
                {
                    ToLoadMeeting = true
                };
                base.ResetSearch(searchInfo);
                return;
            }

            switch (SelectedPeriodLibrary.PeriodLibraryEnum)
            {
                // The specific range keeps the current text and both search dates, while AllDate
                // keeps the text with no bounds.
                case PeriodLibraryListEnum.StartEndDate:
                    {
                        searchInfo = new SearchInfo(SearchText, this.startDateToSearch, this.endDateToSearch, null, null);
                    }
                    break;
                case PeriodLibraryListEnum.AllDate:
                    {
                        searchInfo = new SearchInfo(SearchText, null, null, null, null);
                    }
                    break;
                // TodayOrPast, and any unlisted value, drops the text and bounds only the end,
                // using the current end date that AssignDateForSelectedPeriodToSearch sets to the
                // close of today.
                case PeriodLibraryListEnum.TodayOrPast:
                default:
                    {
                        searchInfo = new SearchInfo(string.Empty, null, this.endDateToSearch, null,null)
                        {
                            ToLoadMeeting = true
                        };
                    }
                    break;
            }

            base.ResetSearch(searchInfo);
        }

        private async Task PickStartDateTime()
        {
            // The dialog opens over the main window and starts on the current start date or today.
            // A confirmed date goes through the SearchStartDate setter, so the range check,
            // storing and search all apply.
            var window = System.Windows.Application.Current.MainWindow as TOWindow;

            DatePickerDialog diag = SearchPanelControlViewModel.CreateDatePickerDialog(window, MelviNor.Client.Desktop.Application.Resources.Strings.SearchPanel_Label_StartDate);
            diag.Value = SearchStartDate ?? DateTime.Today;
            DateTime? result = await DialogManager.ShowMessageAsync(window, diag);
            if (result != null && result.HasValue)
            {
                this.SearchStartDate = result;
            }
        }

        private async Task PickEndDateTime()
        {
            var window = System.Windows.Application.Current.MainWindow as TOWindow;

            // Same flow as the start picker, but a confirmed date goes through the SearchEndDate
            // setter.
            DatePickerDialog diag = SearchPanelControlViewModel.CreateDatePickerDialog(window, MelviNor.Client.Desktop.Application.Resources.Strings.SearchPanel_Label_EndDate);
            diag.Value = SearchEndDate ?? DateTime.Today;
            DateTime? result = await DialogManager.ShowMessageAsync(window, diag);
            if (result != null && result.HasValue)
            {
                this.SearchEndDate = result;
            }
        }

        /// <summary>
        /// Sets the dates sent to the search for a period. For example, TodayOrPast gives no start
        /// and an end at the close of today, and AllDate clears both. For the range, the picked
        /// dates are reused when both exist and are otherwise loaded from settings or defaulted;
        /// passing true forces the settings reload.
        /// </summary>
        private void AssignDateForSelectedPeriodToSearch(PeriodLibraryListEnum selectedPeriod, bool isUpdatingDatesFromUserConfigChanged = false)
        {
            switch (selectedPeriod)
            {
                case PeriodLibraryListEnum.TodayOrPast:
                    endDateToSearch = SearchPanelControlViewModel.GetLastTimeOfTheDay(DateTime.Today);
                    startDateToSearch = null;
                    break;
                case PeriodLibraryListEnum.AllDate:
                    startDateToSearch = null;
                    endDateToSearch = null;
                    break;
                case PeriodLibraryListEnum.StartEndDate:
                default:
                    {
                        if (isUpdatingDatesFromUserConfigChanged)
                        {
                            GetDatesForSpecificPeriodFromUserConfig();
                            break;
                        }
                        if (searchStartDate.HasValue && searchEndDate.HasValue)
                        {
                            startDateToSearch = searchStartDate;
                            endDateToSearch = searchEndDate;
                        }
                        else
                        {
                            GetDatesForSpecificPeriodFromUserConfig();
                        }
                    }
                    break;
            }
        }

        private void SetDefaultValuesForSpecificPeriodDates()
        {
            // The default range runs from midnight one month before today to the end of today.
            // Fields are set directly so the setters do not search, which is why notifications are
            // raised by hand before the result is stored.
            this.startDateToSearch = searchStartDate = DateTime.Today.AddMonths(-1);
            endDateToSearch = searchEndDate = SearchPanelControlViewModel.GetLastTimeOfTheDay(DateTime.Today);

            OnPropertyChanged("SearchStartDate");
            OnPropertyChanged("SearchEndDate");

            SaveDatesInUserConfig();
        }

        private void GetDatesForSpecificPeriodFromUserConfig()
        {
            // Reads settings text of the form start;end. Empty text, a part count other than two,
            // or either part failing DateTime.TryParse replaces both dates with the defaults, even
            // if one part had parsed. For example, three semicolon-separated parts fall back to
            // the defaults.
            if (string.IsNullOrEmpty(Properties.Settings.Default.LibraryMeetingListSearchPeriodDates))
            {
                SetDefaultValuesForSpecificPeriodDates();
                return;
            }

            string[] SavedDates = Properties.Settings.Default.LibraryMeetingListSearchPeriodDates.Split(';');

            if (SavedDates.Count() != 2)
            {
                SetDefaultValuesForSpecificPeriodDates();
                return;
            }

            bool errorEncountered = false;

            if (DateTime.TryParse(SavedDates[0], out DateTime parsedStartDate))
            {
                startDateToSearch = searchStartDate = parsedStartDate;
            }
            else { errorEncountered = true; }

            if (DateTime.TryParse(SavedDates[1], out DateTime parsedEndDate))
            {
                endDateToSearch = searchEndDate = parsedEndDate;
            }
            else { errorEncountered = true; }

            if (errorEncountered == true)
            {
                SetDefaultValuesForSpecificPeriodDates();
                return;
            }

            // Notifications are raised here only on success, since the default path raises its
            // own.
            OnPropertyChanged("SearchStartDate");
            OnPropertyChanged("SearchEndDate");
        }

        private void SaveSelectedPeriodInUserConfig()
        {
            //if in AddFilemode, everytime user opens the control, it will prompt them to save settings, so just ignore the selection save
            if (FromAddFileMode)
                return;

            // Stores the enum name, which PreparePeriodListForLibrary and the settings handler
            // parse back.
            Properties.Settings.Default.LibraryMeetingListSearchPeriod = this.selectedPeriodLibrary.PeriodLibraryEnum.ToString();
            App.SaveSettings();
        }

        private void SaveDatesInUserConfig()
        {
            //if in AddFilemode, everytime user opens the control, it will prompt them to save settings, so just ignore the selection save
            if (FromAddFileMode)
                return;

            try
            {
                // Nothing is written unless both dates exist. Any failure while formatting or
                // saving is logged and swallowed, so the caller's search still runs.
                if (searchStartDate.HasValue && searchEndDate.HasValue)
                {
                    Properties.Settings.Default.LibraryMeetingListSearchPeriodDates = string.Format("{0};{1}", searchStartDate.Value.ToString(savedDateFormat), searchEndDate.Value.ToString(savedDateFormat));
                    App.SaveSettings();
                }
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Failed to save dates for Specific period search: {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
            }
        }
    }
}

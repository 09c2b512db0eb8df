/*
 * Adds a search panel to the text search box. The panel edits a term, a period choice, a specific
 * date range and a tag selection, and ParseSearch turns these into a SearchInfo raised through the
 * base class's event, bypassing the base's parsing and duplicate check. Showing the panel
 * snapshots its state into PreviousSelectedSearchInfo; Cancel restores that snapshot, and applying
 * a search takes a new one. End dates are stored as the last tick of their day so that a range
 * covers whole days. A second subclass, SearchUserControlViewModel, only strips angle brackets
 * from the typed text before the base search runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using MelviNor.Client.UIFramework;
using System.Windows.Input;
using System.Text;
using MelviNor.Client.Desktop.Application.Utilities;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.Model.Data;
using System.Windows;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.UIFramework.View.Controls;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;

namespace MelviNor.Client.Desktop.Application.ViewModel.Control
{
    class SearchPanelControlViewModel : SearchControlViewModel
    {
        private readonly Repository repository;
        /// <summary>
        /// A snapshot of the panel state, taken when the panel becomes visible and after a panel
        /// search. CancelCommand reads it, so it must exist before Cancel runs.
        /// </summary>
        private PreviousSelectedSearchInfo PreviousSelectedSearchInfo;

        private string searchTextForPanel;
        public string SearchTextForPanel
        {
            get { return searchTextForPanel; }
            set
            {
                SetProperty(ref searchTextForPanel, value);
            }
        }

        private DateTime? searchStartDate;
        public DateTime? SearchStartDate
        {
            get { return searchStartDate; }
            set
            {
                SetProperty(ref searchStartDate, value);
            }
        }

        private DateTime? searchEndDate;
        public DateTime? SearchEndDate
        {
            get { return searchEndDate; }
            set
            {
                SetProperty(ref searchEndDate, value);
                // The change notification is raised before the field is pushed to the last tick of
                // that day, and no second notification follows. The getter therefore returns
                // 23:59:59.9999999 of the given day.
                searchEndDate = GetLastTimeOfTheDay(value);
            }
        }

        private DateTime? searchSpecificStartDate = System.DateTime.Today;
        public DateTime? SearchSpecificStartDate
        {
            get
            {
                return searchSpecificStartDate;
            }
            set
            {
                // Keeps the start no later than the end: moving the start past the end drags the
                // end along. Comparisons with a null side are false, so a cleared date never
                // triggers this adjustment.
                if (SetProperty(ref searchSpecificStartDate, value))
                {
                    if (searchSpecificStartDate > SearchSpecificEndDate)
                    {
                        // Goes through the property, so the new end is also extended to the last
                        // tick of its day.
                        SearchSpecificEndDate = searchSpecificStartDate;
                    }
                }
            }
        }

        private DateTime? searchSpecificEndDate = System.DateTime.Today;
        public DateTime? SearchSpecificEndDate
        {
            get
            {
                return searchSpecificEndDate;
            }
            set
            {
                if (SetProperty(ref searchSpecificEndDate, value))
                {
                    // Mirrors the start rule: an end before the start pulls the start back. The
                    // comparison uses the value as passed, often midnight, before it is extended
                    // below.
                    if (searchSpecificEndDate < SearchSpecificStartDate)
                    {
                        SearchSpecificStartDate = searchSpecificEndDate;
                    }
                }
                // Runs even when SetProperty reports no change, so the stored end is always null
                // or the last tick of its day. A start at midnight of the same day therefore never
                // counts as later than the end.
                searchSpecificEndDate = GetLastTimeOfTheDay(value);
            }
        }

        private ObservableCollection<Tag> selectedTags = new ObservableCollection<Tag>();
        public ObservableCollection<Tag> SelectedTags
        {
            get { return selectedTags; }
            set { SetProperty(ref selectedTags, value); }
        }

        /// <summary>
        /// ParseSearch reads these in a fixed priority: past week, past month, today onwards,
        /// specific, today. Nothing here clears the other flags, so when several are true the first
        /// in that order wins.
        /// </summary>
        private bool period_Today = true;
        private bool period_TodayAndOnwards;
        private bool period_PastWeek;
        private bool period_PastMonth;
        private bool period_Specific;
        public bool Period_Today
        {
            get { return period_Today; }
            set
            {
                SetProperty(ref period_Today, value);
            }
        }
        public bool Period_TodayAndOnwards
        {
            get { return period_TodayAndOnwards; }
            set
            {
                SetProperty(ref period_TodayAndOnwards, value);
            }
        }
        public bool Period_PastWeek
        {
            get { return period_PastWeek; }
            set
            {
                SetProperty(ref period_PastWeek, value);
            }
        }
        public bool Period_PastMonth
        {
            get { return period_PastMonth; }
            set
            {
                SetProperty(ref period_PastMonth, value);
            }
        }
        public bool Period_Specific
        {
            get { return period_Specific; }
            set
            {
                SetProperty(ref period_Specific, value);
            }
        }

        /// <summary>
        /// The setter is private, so the panel opens only through DisplaySearchPanel and closes
        /// through the Cancel and panel-search commands. Becoming visible takes the snapshot that
        /// Cancel restores.
        /// </summary>
        private Visibility searchPanelIsVisible = Visibility.Collapsed;
        public Visibility SearchPanelIsVisible
        {
            get
            {
                return searchPanelIsVisible;
            }
            private set
            {
                SetProperty(ref searchPanelIsVisible, value);
                if (value == Visibility.Visible)
                {
                    SetPreviousSelectedSearchInfo();
                }
            }
        }

        private SelectTagListViewModel selectTagListViewModel;
        public SelectTagListViewModel SelectTagListViewModel
        {
            get { return selectTagListViewModel; }
            set { SetProperty(ref selectTagListViewModel, value); }
        }
        /// <summary>
        /// Holds the selected tags' IDs as strings, kept in step with SelectedTags by the apply
        /// handler and ClearTags. ParseSearch hands this very list to the SearchInfo.
        /// </summary>
        List<string> selectedTagIDs = new List<string>();
        private string selectedTagNameList = null;
        public string SelectedTagNameList
        {
            get { return selectedTagNameList; }
            set { SetProperty(ref selectedTagNameList, value); }
        }

        /// <summary>
        /// Returns false when there is no repository, which also disables SelectTagCommand.
        /// </summary>
        public bool IsEnabledTag
        {
            get
            {
                if (repository == null) return false;

                return this.repository.ConfigModel.IsEnableTag;
            }
        }

        private bool hasStartDateError = false;
        public bool HasStartDateError
        {
            get
            {
                return hasStartDateError;
            }
            set
            {
                SetProperty(ref hasStartDateError, value);
                // Clears the field directly, which skips both the notification and the start/end
                // rule of the property.
                if (value) this.searchSpecificStartDate = null;
            }
        }

        private bool hasEndDateError = false;
        public bool HasEndDateError
        {
            get
            {
                return hasEndDateError;
            }
            set
            {
                SetProperty(ref hasEndDateError, value);
                // Works like the start error: the end field is nulled without notification.
                if (value) this.searchSpecificEndDate = null;
            }
        }

        private RelayCommand cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                // Closes the panel and restores every field from the snapshot. The specific dates
                // go through their setters, so the start/end rule and the end-of-day extension run
                // again on the restored values.
                return this.cancelCommand ?? (this.cancelCommand = new RelayCommand(p =>
                 {
                     this.SearchPanelIsVisible = Visibility.Collapsed;
                     this.SearchTextForPanel = PreviousSelectedSearchInfo.searchTextForPanel;
                     this.Period_PastMonth = PreviousSelectedSearchInfo.period_PastMonth;
                     this.Period_PastWeek = PreviousSelectedSearchInfo.period_PastWeek;
                     this.Period_Specific = PreviousSelectedSearchInfo.period_Specific;
                     this.Period_TodayAndOnwards = PreviousSelectedSearchInfo.period_TodayAndOnwards;
                     this.Period_Today = PreviousSelectedSearchInfo.period_Today;
                     this.SearchStartDate = PreviousSelectedSearchInfo.searchStartDate;
                     this.SearchEndDate = PreviousSelectedSearchInfo.searchEndDate;
                     this.SearchSpecificStartDate = PreviousSelectedSearchInfo.searchSpecificStartDate;
                     this.SearchSpecificEndDate = PreviousSelectedSearchInfo.searchSpecificEndDate;

                     // Without a tag view model, the tag state is left as it is.
                     if (this.SelectTagListViewModel == null)
                     {
                         return;
                     }
                     this.SelectedTagNameList = PreviousSelectedSearchInfo.selectedTagNameList;
                     // After this, the ID list and tag collection are the snapshot's own instances
                     // rather than copies. In-place changes to them also change the snapshot until
                     // SetPreviousSelectedSearchInfo takes a fresh copy.
                     this.selectedTagIDs = PreviousSelectedSearchInfo.selectedTagIDs;
                     this.SelectedTags = PreviousSelectedSearchInfo.selectedTags;

                     this.SelectTagListViewModel.ResetSelectedTags(PreviousSelectedSearchInfo.selectedTags);
                     this.SelectTagListViewModel.IsVisible = Visibility.Collapsed;
                 }));
            }
        }

        private RelayCommand panelSearchCommand;
        public ICommand PanelSearchCommand
        {
            get
            {
                return this.panelSearchCommand ?? (this.panelSearchCommand = new RelayCommand(p =>
                {
                    this.SearchPanelIsVisible = Visibility.Collapsed;

                    // Erroneous dates are cleared first, so both the new snapshot and the search
                    // see the cleaned values.
                    DateCheckForError();
                    SetPreviousSelectedSearchInfo();

                    ParseSearch();
                }));
            }
        }

        private RelayCommand pickStartDateCommand;
        public ICommand PickStartDateCommand
        {
            get
            {
                // Both pickers are enabled only while the specific-period choice is on. The async
                // lambda becomes an async void delegate, so Execute returns before the dialog
                // closes.
                return this.pickStartDateCommand ?? (this.pickStartDateCommand = new RelayCommand(async p =>
                 {
                     await PickStartDateTime();
                 }, p =>
                 {
                     return Period_Specific;
                 }));
            }
        }

        private RelayCommand pickEndDateCommand;
        public ICommand PickEndDateCommand
        {
            get
            {
                return this.pickEndDateCommand ?? (this.pickEndDateCommand = new RelayCommand(async p =>
                 {
                     await PickEndDateTime();
                 }, p =>
                 {
                     return Period_Specific;
                 }));
            }
        }

        private RelayCommand selectTagCommand;
        public ICommand SelectTagCommand
        {
            get
            {
                return this.selectTagCommand ?? (this.selectTagCommand = new RelayCommand(p =>
                 {
                     // Enabled only while IsEnabledTag is true. The chosen tags come back through
                     // the ApplySelectedTags handler wired in the constructor.
                     this.SelectTagListViewModel.Display();
                 }, p =>
                 {
                     return IsEnabledTag;
                 }));
            }
        }

        private RelayCommand resetSearchPanelCommand;
        public ICommand ResetSearchPanelCommand
        {
            get
            {
                // Puts the panel back to its defaults and searches at once. Only Period_Today is
                // set here; the other period flags keep their values, and ParseSearch checks them
                // before Today. The snapshot is not retaken.
                return this.resetSearchPanelCommand ?? (this.resetSearchPanelCommand = new RelayCommand(param =>
                {
                    this.SearchTextForPanel = string.Empty;
                    this.Period_Today = true;
                    this.SearchStartDate = null;
                    this.SearchEndDate = null;
                    this.SearchSpecificStartDate = DateTime.Today;
                    this.SearchSpecificEndDate = DateTime.Today;

                    if (this.SelectTagListViewModel != null)
                    {
                        // ClearTags empties the local tag state, then ClearAllCommand clears the
                        // selection in the tag list view model.
                        ClearTags();
                        this.SelectTagListViewModel.ClearAllCommand.Execute(null);
                    }

                    this.ParseSearch();
                }));
            }
        }

        private RelayCommand dateCheckCommand;
        public ICommand DateCheckCommand
        {
            get
            {
                return dateCheckCommand ?? (dateCheckCommand = new RelayCommand(p =>
                 {
                     DateCheckForError();
                 }));
            }
        }

        public SearchPanelControlViewModel(bool parseDateTime = true, DateTime? allowedStartDateTime = null, DateTime? allowedEndDateTime = null, int? minimumBytesToAutoSearch = null, Repository repo = null) :
            base(parseDateTime, allowedStartDateTime, allowedEndDateTime, minimumBytesToAutoSearch: null)
        {
            this.repository = repo;
            this.SelectTagListViewModel = new SelectTagListViewModel(repo);
            // Selections applied in the tag list arrive through this handler.
            this.SelectTagListViewModel.ApplySelectedTags += SelectTagListViewModel_ApplySelectedTags;
        }

        /// <summary>
        /// Builds the SearchInfo from panel state rather than from SearchText and raises it
        /// directly, so the base's date parsing, debounce and duplicate check do not apply. Every
        /// call raises an event.
        /// </summary>
        public void ParseSearch()
        {
            string searchTermText = searchTextForPanel;
            // ToLoadMeeting stays true only with no text, the today period (or no period flag set)
            // and no tags; any other choice clears it.
            bool toLoadMeeting = true;

            if (String.IsNullOrEmpty(searchTextForPanel))
            {
                this.searchTextForPanel = string.Empty;
                searchTermText = string.Empty;
            }
            else
            {
                toLoadMeeting = false;
            }

            if (Period_PastWeek)
            {
                toLoadMeeting = false;
                // The end goes through the setter and becomes the last tick of today, so the range
                // runs from midnight seven days ago through the end of today.
                SearchEndDate = System.DateTime.Today;
                SearchStartDate = System.DateTime.Today.AddDays(-7);
            }
            else if (Period_PastMonth)
            {
                toLoadMeeting = false;
                SearchEndDate = System.DateTime.Today;
                // AddMonths keeps the day of the month, so the start is midnight on the same day
                // one month earlier, clamped to that month's last day when needed.
                SearchStartDate = System.DateTime.Today.AddMonths(-1);
            }
            else if (Period_TodayAndOnwards)
            {
                toLoadMeeting = false;
                SearchStartDate = System.DateTime.Today;
                // A null end leaves the range without an upper bound.
                SearchEndDate = null;
            }
            else if (Period_Specific)
            {
                toLoadMeeting = false;
                // Copied from the specific dates; the end is already end-of-day and the setter
                // keeps it so. Either date may be null after a date error.
                SearchStartDate = SearchSpecificStartDate;
                SearchEndDate = SearchSpecificEndDate;
            }
            else if (Period_Today)
            {
                // The start is midnight and, through the setter, the end is the last tick of
                // today.
                SearchStartDate = System.DateTime.Today;
                SearchEndDate = System.DateTime.Today;
            }

            List<string> searchTagIDList = null;
            // The SearchInfo gets selectedTagIDs itself rather than a copy. A later ClearTags,
            // which clears the list in place, also empties TagIDList on an already raised
            // SearchInfo.
            if (this.selectedTagIDs.Count > 0)
            {
                toLoadMeeting = false; //search also filtered by tag
                searchTagIDList = this.selectedTagIDs;
            }

            // IsNewSearch is always true here. IsAscending is true for the today, today-onwards
            // and specific choices, and false when only past week or past month is set.
            RaiseSearch(new SearchInfo(searchTermText, SearchStartDate, SearchEndDate, tagIDList: searchTagIDList, tagNames: SelectedTagNameList)
            {
                IsNewSearch = true,
                ToLoadMeeting = toLoadMeeting,
                IsAscending = this.Period_Today || this.Period_TodayAndOnwards || this.Period_Specific
            });
        }

        public void DisplaySearchPanel()
        {
            SearchPanelIsVisible = Visibility.Visible;
        }

        async Task PickStartDateTime()
        {
            TOWindow tOWindow = System.Windows.Application.Current.MainWindow as TOWindow;
            DatePickerDialog datePickerDialog = CreateDatePickerDialog(tOWindow, Strings.SearchPanel_Label_StartDate);
            // The dialog starts on the current specific start date, or today when that is null.
            datePickerDialog.Value = SearchSpecificStartDate ?? DateTime.Today;

            DateTime? startDate = await DialogManager.ShowMessageAsync<DateTime?>(tOWindow, datePickerDialog);

            // A null result leaves the date unchanged. Assigning through the property applies the
            // start/end rule.
            if (startDate != null)
            {
                SearchSpecificStartDate = startDate;
            }
        }

        async Task PickEndDateTime()
        {
            TOWindow tOWindow = System.Windows.Application.Current.MainWindow as TOWindow;
            DatePickerDialog datePickerDialog = CreateDatePickerDialog(tOWindow, Strings.SearchPanel_Label_EndDate);
            datePickerDialog.Value = SearchSpecificEndDate ?? DateTime.Today;

            DateTime? endDate = await DialogManager.ShowMessageAsync<DateTime?>(tOWindow, datePickerDialog);

            if (endDate != null)
            {
                // Assigning through the property applies the start/end rule and the end-of-day
                // extension.
                SearchSpecificEndDate = endDate;
            }
        }

        /// <summary>
        /// A shared factory for both pickers. It sets OK and Cancel texts from resources, enables
        /// time selection, uses fixed colours, and limits the range from a fixed early date to
        /// twenty years after today.
        /// </summary>
        public static DatePickerDialog CreateDatePickerDialog(TOWindow toWindow, string title)
        {
            DatePickerDialog datePickerDialog = new DatePickerDialog(toWindow, new MetroDialogSettings()
            {
                AffirmativeButtonText = Strings.OKButtonText,
                NegativeButtonText = Strings.CancelButtonText
            }, hasSelectableTime: true)
            {
                SelectedBackgroundColor = Color.FromRgb(0x03, 0x75, 0xb2),
                SelectedForegroundColor = Colors.White,
                PickerForegroundColor = Colors.Black,
                LowlightForegroundColor = Colors.DarkGray,
                StartDate = new DateTime(1970, 1, 1),
                EndDate = DateTime.Today.AddYears(20)
            };

            return datePickerDialog;
        }

        /// <summary>
        /// Rebuilds the tag state from scratch on each apply. ClearTags runs first, then each tag
        /// is added to SelectedTags and its ID string to selectedTagIDs, and the names are joined
        /// with ", ". Example: tags named A and B give "A, B" and two IDs.
        /// </summary>
        private void SelectTagListViewModel_ApplySelectedTags(object sender, List<TagViewModel> list)
        {
            ClearTags();

            StringBuilder strBuilder = new StringBuilder();
            int i = 0;
            foreach (TagViewModel vModel in list)
            {
                if (i > 0)
                    strBuilder.Append(", ");

                strBuilder.Append(vModel.Tag.TagName);
                this.SelectedTags.Add(vModel.Tag);
                this.selectedTagIDs.Add(vModel.Tag.TagId.ToString());
                i++;
            }

            // An empty list, or names that join to an empty string, leaves the tag state fully
            // cleared, with SelectedTagNameList null rather than empty.
            if (strBuilder.Length > 0)
            {
                this.SelectedTagNameList = strBuilder.ToString();
            }
            else
            {
                ClearTags();
            }
        }

        /// <summary>
        /// Clears the IDs, names and tags. The name list becomes null rather than empty, and
        /// ParseSearch passes it on as TagNames.
        /// </summary>
        internal void ClearTags()
        {
            // SelectedTags is cleared in place, so whatever shares this collection is cleared too.
            if (selectedTagIDs != null)
            {
                this.selectedTagIDs.Clear();
            }
            if (SelectedTagNameList != null)
            {
                this.SelectedTagNameList = null;
            }
            this.SelectedTags.Clear();
        }

        /// <summary>
        /// Called when the panel becomes visible and after a panel search, so Cancel returns to the
        /// state at the later of these.
        /// </summary>
        private void SetPreviousSelectedSearchInfo()
        {
            // The tag list and collection are copied, so later in-place changes (ClearTags, Add)
            // leave the snapshot as it was.
            PreviousSelectedSearchInfo = new PreviousSelectedSearchInfo()
            {
                searchTextForPanel = searchTextForPanel,
                period_PastMonth = period_PastMonth,
                period_PastWeek = period_PastWeek,
                period_Specific = period_Specific,
                period_TodayAndOnwards = period_TodayAndOnwards,
                period_Today = period_Today,
                searchStartDate = searchStartDate,
                searchEndDate = searchEndDate,
                searchSpecificStartDate = searchSpecificStartDate,
                searchSpecificEndDate = searchSpecificEndDate,
                selectedTagNameList = selectedTagNameList,
                selectedTagIDs = new List<string>(selectedTagIDs),
                selectedTags = new ObservableCollection<Tag>(selectedTags)
            };
        }

        /// <summary>
        /// Sets a date flagged as erroneous to null through the property. If the error setter
        /// already nulled the field, SetProperty sees no change and nothing is announced.
        /// </summary>
        private void DateCheckForError()
        {
            if (HasStartDateError)
            {
                SearchSpecificStartDate = null;
            }
            if (HasEndDateError)
            {
                SearchSpecificEndDate = null;
            }
        }

        /// <summary>
        /// Returns midnight of the given day plus one day minus one tick, which is
        /// 23:59:59.9999999; null stays null. For DateTime.MaxValue's day, AddDays(1) throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static DateTime? GetLastTimeOfTheDay(DateTime? dateTime)
        {
            if (dateTime == null) return null;
            DateTime lastTimeOfTheDay = dateTime.Value.Date;
            return lastTimeOfTheDay.AddDays(1).AddTicks(-1);
        }

        /// <summary>
        /// Only raises the flag: no search runs and the other period flags keep their values, so
        /// past week or past month, if set, would still win in ParseSearch.
        /// </summary>
        public void UpdateTodayOrLaterSearch()
        {
            Period_TodayAndOnwards = true;
        }
    }

    /// <summary>
    /// A text search box whose only change from the base is dropping angle brackets from the typed
    /// text before searching.
    /// </summary>
    class SearchUserControlViewModel : SearchControlViewModel
    {
        public SearchUserControlViewModel(bool parseDateTime = true, DateTime? allowedStartDateTime = null, DateTime? allowedEndDateTime = null, int? minimumBytesToAutoSearch = null) :
            base(parseDateTime, allowedStartDateTime, allowedEndDateTime, minimumBytesToAutoSearch)
        {

        }

        public string SearchUserTextFiltered
        {
            get
            {
                // Null, empty or whitespace-only text is returned unchanged.
                if (String.IsNullOrWhiteSpace(SearchText) || String.IsNullOrEmpty(SearchText))
                {
                    return SearchText;
                }

                string userSearchText = SearchText;

                
                // Removes every < and >, so "a<b>c" becomes "abc".
                if (userSearchText.Contains("<") || userSearchText.Contains(">")) {
                    userSearchText = userSearchText.Replace("<", "").Replace(">", "");
                }
                

                return userSearchText;
            }
        }

        public override void Search(string termParam = null, SearchInfo infoParam = null)
        {
            // Ignores both arguments, so a passed infoParam is dropped. The filtered text becomes
            // the term only while parseDateTime is false; with parsing on, the base re-reads the
            // unfiltered SearchText.
            base.Search(SearchUserTextFiltered);
        }
    }
}

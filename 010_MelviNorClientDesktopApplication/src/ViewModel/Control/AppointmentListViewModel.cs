/*
 * Loads meetings through the repository's API service into an observable collection of
 * AppointmentViewModel, exposed to the UI as a ListCollectionView grouped by
 * Appointment.DateGrouping. The constructor picks one of three search controls from FromLibrary
 * and the room ID, subscribes to its SearchExecuted event and starts the first load. Loads,
 * searches and paging all call SearchMeetingsAndSortTitle, which calls GetMeetings and resets the
 * view's sort on page 1. AddRange then converts the results and adds them on the dispatcher in
 * batches of 50. Before each request a state is taken from the shared searchMeetingState, and the
 * results are dropped when checking that state afterwards fails. Delete mode, the selection
 * commands and the name and date filters all work on the same collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.Utilities;
using MelviNor.Client.Desktop.Application.View.Window;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.ViewModel.Control
{
    /// <summary>
    /// View model behind a meeting list; it keeps the current SearchInfo so that paging can repeat
    /// the request that filled the list.
    /// </summary>
    internal class AppointmentListViewModel : ModelBase
    {
        /// <summary>
        /// Source of the API service, tag list, profile and configuration used by every request and
        /// conversion here.
        /// </summary>
        private readonly Repository repository;
        /// <summary>
        /// Shared by every request path: each takes a state from it before awaiting the server and
        /// checks that state afterwards.
        /// </summary>
        private readonly SearchState searchMeetingState = new SearchState();
        /// <summary>
        /// Used both as the page size sent to the server and in the paging arithmetic of
        /// LoadMoreMeetings and ShowMoreMeetings; in a library window it is switched to
        /// searchPageSize or loadPageSize before each request.
        /// </summary>
        private int pageSize;
        private readonly int searchPageSize;
        private readonly int loadPageSize;

        /// <summary>
        /// Applied only by the sort control handler; SearchMeetingsAndSortTitle clears them again
        /// whenever it fetches a first page.
        /// </summary>
        private readonly SortDescription nameSortDescription = new SortDescription("MeetingTitle", ListSortDirection.Ascending);
        private readonly SortDescription dateSortDescription = new SortDescription("StartTime", ListSortDirection.Ascending);

        /// <summary>
        /// Chooses the search control type, whether page sizes are switched, and which branch
        /// LoadMeetings takes.
        /// </summary>
        private bool FromLibrary;

        /// <summary>
        /// Parameters of the last search or load; ShowMoreMeetings reads them to decide how to
        /// request the next page.
        /// </summary>
        private SearchInfo searchInfo;
        private ScheduleModeType scheduleMode;
        private bool isExecuting;

        /// <summary>
        /// Sent as a string with every GetMeetings request; CheckRoomType recomputes it before each
        /// load or search.
        /// </summary>
        private SearchMeetingRoomType searchRoomType;
        private string roomID;

        /// <summary>
        /// Turning this off clears every selection (see the setter).
        /// </summary>
        private bool isDeleteMeetingListModeOn;

        private bool isTodayOrLaterClicked;

        #region Constructor

        // for Meeting Main Window
        public AppointmentListViewModel(Repository repository, int pageSize = 20, bool isFromLibrary = false, string roomID = null, int searchPageSize = 20, int loadPageSize = 20, bool isFromAddFileMode = false)
        {
            this.repository = repository;
            this.pageSize = pageSize;
            this.searchPageSize = searchPageSize;
            this.loadPageSize = loadPageSize;

            FromLibrary = isFromLibrary;

            // The first list is the default load, which the library control asks for with
            // ToLoadMeeting.
            SearchInfo = new SearchInfo() { ToLoadMeeting = true };
            // Initial room type only; CheckRoomType overwrites it before the first request is
            // made.
            RoomID = roomID;
            SearchRoomType = roomID != null ? SearchMeetingRoomType.SpecificRoom : SearchMeetingRoomType.WithRoom;

            // The collection and its view are built synchronously on the dispatcher thread.
            // EnableCollectionSynchronization with its own lock object lets WPF bind to the
            // collection while it is changed from other threads under that lock.
            GetDispatcher().Invoke(() =>
            {
                appointmentCollection = new ObservableCollection<AppointmentViewModel>();
                System.Windows.Data.BindingOperations.EnableCollectionSynchronization(appointmentCollection, new object());
                MeetingCollectionView = (System.Windows.Data.ListCollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(appointmentCollection);
                System.Windows.Data.PropertyGroupDescription groupView = new System.Windows.Data.PropertyGroupDescription("Appointment.DateGrouping");
                MeetingCollectionView.GroupDescriptions.Add(groupView);
            }, System.Windows.Threading.DispatcherPriority.DataBind);
            
            // A library window without a room gets the library search control; any room ID gets
            // the plain control with date parsing enabled, even in a library window; everything
            // else gets the search panel, which also receives the repository.
            if (FromLibrary && string.IsNullOrEmpty(roomID))
            {
                SearchControlViewModel = new SearchLibraryMeetingListViewModel(parseDateTime: false, allowedStartDateTime: new DateTime(2000, 1, 1), allowedEndDateTime: DateTime.Today.AddYears(10), minimumBytesToAutoSearch: 3, isFromAddFileMode)
                {
                    InputMemo = Strings.PlaceHolderSearchMeetingText
                };
            }
            else if (!string.IsNullOrEmpty(roomID))
            {
                SearchControlViewModel = new SearchControlViewModel(parseDateTime: true, allowedStartDateTime: new DateTime(2000, 1, 1), allowedEndDateTime: DateTime.Today.AddYears(10), minimumBytesToAutoSearch: 3)
                {
                    InputMemo = Strings.PlaceHolderSearchMeetingText
                };
            }
            else
            {
                SearchControlViewModel = new SearchPanelControlViewModel(parseDateTime: false, allowedStartDateTime: new DateTime(2000, 1, 1), allowedEndDateTime: DateTime.Today.AddYears(10), minimumBytesToAutoSearch: 3, repo: repository);
            }

            // Every search raised by the control comes back through
            // MeetingSearchViewModel_SearchExecuted.
            SearchControlViewModel.SearchExecuted += MeetingSearchViewModel_SearchExecuted;
            
            // Date is listed first; picking a type replaces the view's sort with that single
            // description.
            SortControlViewModel = new SortControlViewModel(new List<SortType>() { SortType.Date, SortType.Name });
            SortControlViewModel.OnSortTypeChanged += MeetingSortControlViewModel_OnSortTypeChanged;

            // LoadMeetingsAsync is async void, so the constructor returns before the first page
            // arrives; a load failure is shown in a dialog, not thrown here.
            LoadMeetingsAsync();
        }
        #endregion

        #region Properties

        public ListCollectionView MeetingCollectionView { get; private set; }
        
        /// <summary>
        /// Cleared whenever AddRange is called without showMore, so each new load or search
        /// replaces the list, while paging appends to it.
        /// </summary>
        public ObservableCollection<AppointmentViewModel> appointmentCollection { get; set; }

        public SearchControlViewModel SearchControlViewModel { get; private set;  }
        public SortControlViewModel SortControlViewModel { get; private set; }

        public IEnumerable<Appointment> JoinedMeeting { get; set; }
        /// <summary>
        /// Holds the last loaded page as a lazy Select; FromMeta runs when AddRange enumerates it.
        /// </summary>
        private IEnumerable<Appointment> AllAppointments { get; set; }

        public SearchInfo SearchInfo
        {
            get { return searchInfo; }
            set { SetProperty(ref searchInfo, value); }
        }

        /// <summary>
        /// Counts every item in the collection, including items hidden by the view's filter, so the
        /// paging checks ignore filtering.
        /// </summary>
        public int DisplayMeetingCount => appointmentCollection.Count;

        public ScheduleModeType ScheduleMode
        {
            get { return scheduleMode; }
            set { SetProperty(ref scheduleMode, value); }
        }

        /// <summary>
        /// Set while a search or a page load runs; LoadMoreMeetings returns at once while it is
        /// true, so scrolling cannot start overlapping page requests.
        /// </summary>
        public bool IsExecuting
        {
            get => isExecuting;
            set
            {
                if (isExecuting != value)
                {
                    isExecuting = value;
                    OnPropertyChanged(nameof(IsExecuting));
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public SearchMeetingRoomType SearchRoomType
        {
            get { return searchRoomType; }
            set
            {
                searchRoomType = value;
                OnPropertyChanged(nameof(SearchRoomType));
            }
        }

        public string RoomID
        {
            get { return roomID; }
            set
            {
                roomID = value;
                OnPropertyChanged(nameof(RoomID));
            }
        }

        public bool IsDeleteMeetingListModeOn
        {
            get { return isDeleteMeetingListModeOn; }
            set
            {
                // Selections are cleared only when SetProperty reports a change and the new value
                // is off.
                if (SetProperty(ref isDeleteMeetingListModeOn, value))
                {
                    if (isDeleteMeetingListModeOn == false)
                    {
                        ResetSelectedMeetings();
                    }
                }
            }
        }

        public bool IsTodayOrLaterClicked
        {
            get { return isTodayOrLaterClicked; }
            set
            {
                SetProperty(ref isTodayOrLaterClicked, value);
            }
        }
        #endregion

        #region Command
        private RelayCommand _LoadMoreMeetings;

        public ICommand LoadMoreMeetings
        {
            get
            {
                // Created once and cached, so every binding shares the same command instance.
                if (_LoadMoreMeetings == null)
                    _LoadMoreMeetings = new MelviNor.Client.UIFramework.RelayCommand(async p => 
                    {
                        if (IsExecuting)
                        {
                            return;
                        }

                        // Only a full list can have a next page: with pageSize 20, a list of 20 or
                        // more goes on to ShowMoreMeetings, while a list of 15 does nothing.
                        if (DisplayMeetingCount >= pageSize)
                        {
                            try
                            {
                                IsExecuting = true;
                                await DoShowMoreMeetings();
                            }
                            finally
                            {
                                DebugLogger("LoadMoreMeetings, finally");
                                // Reset in finally so that a failed page load does not block
                                // paging for good.
                                IsExecuting = false;
                            }   
                        }
                    });
                return _LoadMoreMeetings;
            }
        }

        public ICommand DisplaySearchPanelCommand
        {
            get
            {
                return displaySearchPanelCommand ?? (displaySearchPanelCommand = new RelayCommand(
                    p =>
                    {
                        // Only the search panel control has a panel to show; for the other control
                        // types the command does nothing.
                        if (SearchControlViewModel is SearchPanelControlViewModel)
                        {
                            ((SearchPanelControlViewModel)SearchControlViewModel).DisplaySearchPanel();
                        }
                        
                        return;
                    }));
            }
        }

        /// <summary>
        /// DeleteMode 를 On/OFF 합니다.
        /// </summary>
        public ICommand ChangeToDeleteMeetingModeCommand
        {
            get
            {
                return changeToDeleteMeetingModeCommand ?? (changeToDeleteMeetingModeCommand = new RelayCommand(
                    p =>
                    {
                        IsDeleteMeetingListModeOn = !IsDeleteMeetingListModeOn;
                        return;
                    }, p =>
                    {
                        // CanExecute: limited users cannot enter or leave delete mode through this
                        // command.
                        return repository.ProfileModel.IsLimitedUser == false;
                    }));
            }
        }

        private RelayCommand changeToDeleteMeetingModeCommand;
        private ICommand displaySearchPanelCommand;
        private RelayCommand deleteMeetingsCommand;

        /// <summary>
        /// 삭제 모드에서, 선택된 회의를 삭제한다.
        /// </summary>
        public ICommand DeleteMeetingsCommand
        {
            get
            {
                // CanExecute is true only while at least one meeting in the collection is
                // selected.
                return deleteMeetingsCommand ?? (deleteMeetingsCommand = new RelayCommand(
                    async p =>
                    {
                        var mailNotificationOption = MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary;
                        MetroDialogSettings mailNotificationSetting = new MetroDialogSettings()
                        {
                            AnimateHide = false,
                            AnimateShow = false,
                            AffirmativeButtonText = Strings.ButtonContent_SendMail,
                            NegativeButtonText = Strings.ButtonContent_DoNotSendMail,
                            FirstAuxiliaryButtonText = Strings.Cancel
                        };

                        var result = await DialogManager.ShowMessageAsync(Strings.Dialog_AskSendDeleteMail, mailNotificationOption, mailNotificationSetting, MessageDialogResult.FirstAuxiliary);
                                                
                        // Affirmative and any other result send mail; Negative turns mail off; the
                        // cancel button (FirstAuxiliary) returns before any meeting is touched.
                        MailNotificationType mailNotif = MailNotificationType.Yes;

                        if (result == MessageDialogResult.Negative)
                        {
                            mailNotif = MailNotificationType.No;
                        }
                        else if (result == MessageDialogResult.FirstAuxiliary)
                        {
                            return;
                        }

                        // Opened only after the mail choice, so a cancelled dialog never shows
                        // progress.
                        ProgressDialogController progressController = await DialogManager.ShowProgressAsync(
                            Strings.Dialog_MeetingDelete, Strings.Deleting, false);

                        // The selection is taken before the loop awaits each delete. Every
                        // selected meeting gets the same mail choice, and a failed delete is
                        // skipped so the others still run.
                        var selectedMeetings =
                            appointmentCollection.Where(a => a.IsSelected).ToList();
                        foreach (AppointmentViewModel meetingViewModel in selectedMeetings)
                        {
                            try
                            {
                                meetingViewModel.Appointment.SendNotification = mailNotif;
                                await meetingViewModel.Appointment.Delete(repository.ApiService);
                            }
                            catch (Exception)
                            {
                                ;
                            }
                        }

                        // Runs the current search again through the search control so the list
                        // reflects the deletions; it is not awaited, so the progress dialog may
                        // close before the new list arrives.
                        Refresh();

                        await progressController.CloseAsync();
                    },
                    p => appointmentCollection.Any(a => a.IsSelected)));
            }
        }

        private RelayCommand endDeleteModeCommand;

        /// <summary>
        /// 삭제 모드를 종료한다.
        /// </summary>
        public ICommand EndDeleteModeCommand
        {
            get
            {
                return endDeleteModeCommand ?? (endDeleteModeCommand = new RelayCommand(
                    p => 
                    {
                        IsDeleteMeetingListModeOn = false;
                        return;
                    }));
            }
        }

        private RelayCommand selectAllMeetingsCommand;

        /// <summary>
        /// 삭제 모드에서, 회의를 모두 선택한다.
        /// </summary>
        public ICommand SelectAllMeetingsCommand
        {
            get
            {
                return selectAllMeetingsCommand ?? (selectAllMeetingsCommand = new RelayCommand(
                    p =>
                    {
                        // Selects every item in the collection, including items hidden by a
                        // filter.
                        appointmentCollection.ToList().ForEach(a => { a.IsSelected = true; });
                        return;
                    }));
            }
        }

        private RelayCommand deselectMeetingsCommand;

        /// <summary>
        /// 삭제 모드에서, 회의 선택을 모두 선택 해제한다.
        /// </summary>
        public ICommand DeselectMeetingsCommand
        {
            get
            {
                return deselectMeetingsCommand ?? (deselectMeetingsCommand = new RelayCommand(
                    p =>
                    {
                        // Copied to a list first so that changing IsSelected does not affect the
                        // enumeration of the query.
                        appointmentCollection.Where(a => a.IsSelected)
                            .ToList()
                            .ForEach(a => { a.IsSelected = false; });
                        return;
                    }));
            }
        }

        private RelayCommand doSearchTodayOrLaterCommand;
        public ICommand DoSearchTodayOrLaterCommand
        {
            get
            {
                return doSearchTodayOrLaterCommand ?? (doSearchTodayOrLaterCommand = new RelayCommand(
                    async p =>
                    {
                        // Only the search panel control offers the today-or-later search; with any
                        // other control the command does nothing.
                        if (SearchControlViewModel is SearchPanelControlViewModel == false)
                        {
                            return;
                        }

                        // Cleared before the search and set again at the end, so a binding sees a
                        // false-to-true change on every click.
                        IsTodayOrLaterClicked = false;
                        ((SearchPanelControlViewModel)SearchControlViewModel).UpdateTodayOrLaterSearch();

                        // Open-ended search from the start of today, ascending. Stored in
                        // SearchInfo, so later paging repeats this search.
                        SearchInfo = new SearchInfo(term: string.Empty, startTime: DateTime.Today, endTime: null, tagIDList: null)
                        {
                            IsAscending = true,
                            IsNewSearch = true
                        };
                        var getMeeting = await SearchMeetings(SearchInfo);

                        if (getMeeting == null)
                        {
                            return;
                        }

                        // distinct
                        var newMeetings = getMeeting.Result.ToList().Except(appointmentCollection.Select(m => m.Appointment.ToMeta()).ToList(), new MetaEqualityComparer()).ToList();

                        ScheduleMode = ScheduleModeType.SearchResults;
                        var result = newMeetings.Select(a => Appointment.FromMeta(a, repository.ApiService, tags: repository.TagsList));

                        // showMore keeps the current items and filters and appends the new ones.
                        this.AddRange(result, showMore: true);

                        IsTodayOrLaterClicked = true;
                    }));
            }
        }

        #endregion

        #region Sorting, Filtering
        /// <summary>
        /// The existing sort is cleared first, so only the chosen description is in effect; a sort
        /// type other than Name or Date throws.
        /// </summary>
        private void MeetingSortControlViewModel_OnSortTypeChanged(object sender, SortType e)
        {
            CancelSortMeetingCollectionView();
            switch (e)
            {
                case SortType.Name:
                    MeetingCollectionView.SortDescriptions.Add(nameSortDescription);
                    break;
                case SortType.Date:
                    MeetingCollectionView.SortDescriptions.Add(dateSortDescription);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(e), e.ToString());
            }
        }

        private void CancelSortMeetingCollectionView()
        {
            MeetingCollectionView.SortDescriptions.Clear();
        }

        /// <summary>
        /// 검색어에 해당하는 회의명을 가진 목록만 나오도록 필터링한다.
        /// </summary>
        /// <param name="filterMeetingName"></param>
        public void SetMeetingNameFilter(string filterMeetingName = null)
        {
            // Queued on the dispatcher, so the filter takes effect after this method returns.
            // Assigning Filter replaces any date filter set by FilterMeeting, because the view
            // holds only one predicate.
            GetDispatcher().BeginInvoke((Action)(() =>
            {
                MeetingCollectionView.Filter = meeting =>
                {
                    if (string.IsNullOrEmpty(filterMeetingName))
                    {
                        return true;
                    }

                    var appointmentViewModel = meeting as AppointmentViewModel;

                    if (appointmentViewModel == null)
                    {
                        return true;
                    }

                    // IndexOf(string) is case-sensitive: a filter of "Review" keeps "Review of
                    // plan" but hides "review of plan".
                    return appointmentViewModel.Appointment.MeetingTitle.IndexOf(filterMeetingName) >= 0;
                };
                MeetingCollectionView.Refresh();
            }));
            
        }

        /// <summary>
        /// 해당 기간동안의 회의에 대해서만 필터링한다.
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="between"></param>
        public void FilterMeeting(DateTime? from = null, DateTime? to = null, DateTime? between = null)
        {
            // Like SetMeetingNameFilter, this replaces the view's single predicate on the
            // dispatcher. With from at day D 00:00 and to at D+1 00:00, only meetings starting on
            // day D stay visible.
            GetDispatcher().BeginInvoke((Action)(() =>
            {
                MeetingCollectionView.Filter = appointment =>
                {
                    
                    // With neither bound set, every item is shown and between is ignored.
                    if (from == null && to == null)
                    {
                        return true;
                    }

                    var appointmentViewModel = appointment as AppointmentViewModel;

                    if (appointmentViewModel == null)
                    {
                        return true;
                    }

                    if (from != null && to != null)
                    {
                        return appointmentViewModel.Appointment.StartTime >= from && appointmentViewModel.Appointment.StartTime < to;
                    }
                    else if (from == null)
                    {
                        // Only to is set: keeps meetings that start strictly before it.
                        return appointmentViewModel.Appointment.StartTime < to;
                    }
                    else if (to == null)
                    {
                        if (between != null)
                        {
                            // Only from is set with between: keeps meetings starting at or after
                            // from, except those on between's calendar day.
                            return appointmentViewModel.Appointment.StartTime >= from && appointmentViewModel.Appointment.StartTime.Date != between.Value.Date;
                        }
                        else
                        {
                            return appointmentViewModel.Appointment.StartTime >= from;
                        }

                    }
                    return true;
                };
                MeetingCollectionView.Refresh();
            }));
            
        }

        /// <summary>
        /// Both calls queue dispatcher work in order; the last predicate set accepts every item,
        /// since neither bound is set.
        /// </summary>
        public void CleanAllFilters()
        {
            SetMeetingNameFilter(null);
            FilterMeeting(null, null);
        }
        #endregion
        /// <summary>
        /// async void event handler; the error is kept and shown after the finally block, so
        /// IsExecuting is already false while the dialog is open.
        /// </summary>
        public async void MeetingSearchViewModel_SearchExecuted(object sender, SearchInfo e)
        {
            Exception error = null;
            try
            {
                IsExecuting = true;
                SearchInfo = e;
                await DoSearch(e);
            }
            catch (Exception exception)
            {
                error = exception;
            }
            finally
            {
                DebugLogger("MeetingSearchViewModel_SearchExecuted, finally");
                IsExecuting = false;
            }

            if (error != null)
            {
                await TOErrorDialog.ShowError(Strings.Dialog_MeetingSearch, error);
            }
        }

        private async Task DoSearch(SearchInfo e)
        {
            DebugLogger("DoSearch");
            // Goes back to the default load when the search is empty and not new (outside the
            // library control), or when ToLoadMeeting is set on a new search or with the library
            // control. ShowMoreMeetings repeats this condition, so the two must change together.
            if ((string.IsNullOrWhiteSpace(e.Term) && !e.IsNewSearch && !e.StartTime.HasValue && e.TagIDList == null && !(SearchControlViewModel is SearchLibraryMeetingListViewModel))
                || (e.IsNewSearch && e.ToLoadMeeting) || (SearchControlViewModel is SearchLibraryMeetingListViewModel && e.ToLoadMeeting))
            {
                await LoadMeetings();
            }
            else
            {
                await PerformSearch(e);
            }
        }

        private async Task PerformSearch(SearchInfo e)
        {
            DebugLogger("PerformSearch");
            if (FromLibrary)
            {
                // Library windows page searches by searchPageSize, while loads use loadPageSize.
                ResetPageSize(searchPageSize);
            }

            AsyncResult<IEnumerable<MeetingMeta>> searchResult;
            
            // The list is emptied before the request, so it stays empty while the search runs and
            // stays empty if the search fails.
            appointmentCollection.Clear();

            // The room type is sent with the request, so it is recomputed before any search
            // overload runs.
            CheckRoomType(e.Term);

            // New searches and the library control send the whole SearchInfo; otherwise a start
            // and end time pick the date search, and anything else falls back to a term-only
            // search.
            if (e.IsNewSearch || SearchControlViewModel is SearchLibraryMeetingListViewModel)
            {
                searchResult = await SearchMeetings(e);
                if (searchResult == null)
                {
                    return;
                }
            }
            else
            {
                if (e.StartTime is DateTime && e.EndTime is DateTime)
                {
                    searchResult = await SearchMeetingsByDate((DateTime)e.StartTime, (DateTime)e.EndTime, e.TagIDList);
                    if (searchResult == null)
                    {
                        return;
                    }
                    

                }
                else
                {
                    // The term-only overload sends no dates and no tags and asks for descending
                    // order.
                    searchResult = await SearchMeetings(e.Term);
                    if (searchResult == null)
                    {
                        return;
                    }
                }
            }

            ScheduleMode = ScheduleModeType.SearchResults;

            var result = searchResult.Result.Select(a => Appointment.FromMeta(a, repository.ApiService, tags: repository.TagsList));
            // Without showMore, AddRange clears the filters and the collection before adding the
            // results.
            AddRange(result);
        }

        private async Task<AsyncResult<IEnumerable<MeetingMeta>>> SearchMeetings(string keyword, List<string> tagIDs = null)
        {
            AsyncResult<IEnumerable<MeetingMeta>> result = null;
            // The state is taken before the await, so a check after it tells whether this response
            // may still be used.
            SearchState.StateObject state = searchMeetingState.Create();

            if (FromLibrary)
            {
                ResetPageSize(searchPageSize);
            }

            Task<AsyncResult<IEnumerable<MeetingMeta>>> getMeeting = SearchMeetingsAndSortTitle(
                searchTerm: keyword, pageSize: pageSize, ascending: false, roomType: SearchRoomType.ToString(),
                roomId: RoomID, tagIdsList: tagIDs);

            // Task.WhenAll over a single task completes when that task does; the next await only
            // reads its result.
            await Task.WhenAll(getMeeting);

            result = await getMeeting;

            // Errors are shown here and turned into null, so callers only need a null check before
            // using the result.
            if (result.HasError)
            {
                await SearchErrorDisplay(result.Exception);
                return null;
            }

            // A result whose state check fails is dropped and null is returned, as on error.
            if (searchMeetingState.Check(state) == false)
            {
                return null;
            }

            if (result == null)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Date-range search: no term, descending order, the current pageSize and the optional tag
        /// IDs.
        /// </summary>
        private async Task<AsyncResult<IEnumerable<MeetingMeta>>> SearchMeetingsByDate(DateTime startDate, DateTime endDate, List<string> tagIDs = null)
        {
            AsyncResult<IEnumerable<MeetingMeta>> result = null;
            SearchState.StateObject state = searchMeetingState.Create();

            Task<AsyncResult<IEnumerable<MeetingMeta>>> getMeeting = SearchMeetingsAndSortTitle(
                startTime: startDate,
                endTime: endDate,
                pageSize: pageSize, ascending: false, roomType: SearchRoomType.ToString(),
                roomId: RoomID, tagIdsList: tagIDs);

            await Task.WhenAll(getMeeting);

            result = await getMeeting;

            if (result.HasError)
            {
                await SearchErrorDisplay(result.Exception);
                return null;
            }

            if (searchMeetingState.Check(state) == false)
            {
                return null;
            }

            if (result == null)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Sends every field of the SearchInfo, including its sort direction, so it is used for new
        /// searches and library searches.
        /// </summary>
        private async Task<AsyncResult<IEnumerable<MeetingMeta>>> SearchMeetings(SearchInfo search)
        {
            AsyncResult<IEnumerable<MeetingMeta>> result = null;
            SearchState.StateObject state = searchMeetingState.Create();

            Task<AsyncResult<IEnumerable<MeetingMeta>>> getMeeting = SearchMeetingsAndSortTitle(
                searchTerm: search.Term, startTime: search.StartTime, endTime: search.EndTime, pageSize: pageSize, ascending: search.IsAscending,
                roomType: SearchRoomType.ToString(), roomId: RoomID, tagIdsList: search.TagIDList);

            await Task.WhenAll(getMeeting);

            result = await getMeeting;

            if (result.HasError)
            {
                await SearchErrorDisplay(result.Exception);
                return null;
            }

            if (searchMeetingState.Check(state) == false)
            {
                return null;
            }

            if (result == null)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Wraps ShowMoreMeetings so that an exception is shown as a search error dialog and does
        /// not reach the command.
        /// </summary>
        public async Task DoShowMoreMeetings()
        {
            Exception error = null;
            try
            {
                await ShowMoreMeetings();
            }
            catch (Exception exception)
            {
                error = exception;
            }

            if (error != null)
            {
                await TOErrorDialog.ShowError(Strings.Dialog_MeetingSearch, error);
            }
        }

        private async Task ShowMoreMeetings()
        {
            // Only a full page can be followed by another: with pageSize 20, counts 20, 40 and 60
            // qualify, while 0 and 35 do nothing.
            if (DisplayMeetingCount % pageSize == 0 && DisplayMeetingCount != 0)
            {
                // Since the count is an exact multiple, Ceiling changes nothing: 40 items with
                // pageSize 20 give 2 pages shown, so page 3 is requested.
                var nextPage = int.Parse(Math.Ceiling((double)DisplayMeetingCount / pageSize).ToString()) + 1;

                // Same decision as in DoSearch, made on the stored SearchInfo, so the next page
                // comes from the same request that produced the list.
                if ((string.IsNullOrWhiteSpace(SearchInfo.Term) && !SearchInfo.IsNewSearch && !SearchInfo.StartTime.HasValue && SearchInfo.TagIDList == null && !(SearchControlViewModel is SearchLibraryMeetingListViewModel))
                    || (SearchInfo.IsNewSearch && SearchInfo.ToLoadMeeting) || (SearchControlViewModel is SearchLibraryMeetingListViewModel && SearchInfo.ToLoadMeeting))
                {
                    await LoadMeetings(nextPage);
                }
                else
                {
                    AsyncResult<IEnumerable<MeetingMeta>> result = null;
                    var state = searchMeetingState.Create();
                    // Repeats the stored search with the next page number; on page 2 and later
                    // SearchMeetingsAndSortTitle leaves the view's sort alone.
                    result = await SearchMeetingsAndSortTitle(searchTerm: SearchInfo.Term,
                        startTime: SearchInfo.StartTime,
                        endTime: SearchInfo.EndTime,
                        pageSize: this.pageSize,
                        pageNo: nextPage,
                        ascending: SearchInfo.IsAscending,
                        roomType: SearchRoomType.ToString(),
                        roomId: RoomID,
                        tagIdsList: SearchInfo.TagIDList);

                    if (result.HasError)
                    {
                        await TOErrorDialog.ShowError(Strings.Dialog_MeetingSearch, result.Exception);
                        return;
                    }

                    if (searchMeetingState.Check(state) == false)
                    {
                        return;
                    }

                    if (result == null)
                    {
                        return;
                    }

                    var results = result.Result.Select(a => Appointment.FromMeta(a, repository.ApiService, tags: repository.TagsList));

                    // Appended with showMore, so the earlier pages and the active filters stay.
                    AddRange(results.ToList(), showMore: true);
                }
            }
        }

        /// <summary>
        /// async void starter used by the constructor; a failure is shown as a load error dialog
        /// queued on the dispatcher.
        /// </summary>
        private async void LoadMeetingsAsync()
        {
            DebugLogger("LoadMeetingsAsync");
            Exception error = null;
            try
            {
                await LoadMeetings();
            }
            catch (Exception exception)
            {
                error = exception;
            }

            if (error != null)
            {
                await GetDispatcher().BeginInvoke((Action)(async () =>
                {
                    await TOErrorDialog.ShowError(Strings.Dialog_MeetingLoad, error);
                }));
            }
        }

        /// <summary>
        /// Loads the default list for this window, page nextPage; page 1 replaces the list and
        /// later pages are appended.
        /// </summary>
        private async Task LoadMeetings(int nextPage = 1)
        {
            DebugLogger("LoadMeetings");
            if (FromLibrary)
            {
                ResetPageSize(loadPageSize);
            }

            AsyncResult<IEnumerable<MeetingMeta>> result = null;
            var state = searchMeetingState.Create();
            // With today as day D, tomorrow becomes D+1 at 00:00 and todayend becomes D+1 at
            // 23:59:59, a window covering all of D+1.
            DateTime tomorrow = new DateTime();
            DateTime todayend = new DateTime();
            tomorrow = DateTime.Today.AddDays(1);
            todayend = tomorrow.AddDays(1);
            todayend = todayend.Subtract(new TimeSpan(0, 0, 0, 1));
            ScheduleMode = ScheduleModeType.All;

            CheckRoomType(null);
            // Main window without a room: meetings within that one-day window, ascending, with the
            // current SearchInfo's tag IDs.
            if (FromLibrary == false && string.IsNullOrEmpty(RoomID))
            {
                result = await SearchMeetingsAndSortTitle(startTime:tomorrow,
                        endTime: todayend, pageSize: this.pageSize, pageNo: nextPage, ascending: true, roomType: SearchRoomType.ToString(), tagIdsList: this.SearchInfo.TagIDList);
            }
            else if (SearchControlViewModel is SearchLibraryMeetingListViewModel && string.IsNullOrEmpty(RoomID))
            {
                // Library branch: todayend becomes D+2 at 00:00 and tomorrow becomes D+1 at
                // 23:59:59, which is sent as the only bound (no start), descending.
                todayend = tomorrow.AddDays(1);
                tomorrow = todayend.Subtract(new TimeSpan(0, 0, 0, 1));                
                result = await SearchMeetingsAndSortTitle(startTime: null,
                        endTime: tomorrow, pageSize: this.pageSize, pageNo: nextPage, ascending: false, roomType: SearchRoomType.ToString());
            }
            else
            {                
                // Room window: only the page, room type and room ID are sent, so the page size is
                // SearchMeetingsAndSortTitle's default of 20 rather than this.pageSize.
                result = await SearchMeetingsAndSortTitle(pageNo: nextPage, roomType: SearchRoomType.ToString(), roomId: RoomID);
            }

            if (result.HasError)
            {
                // Guests get no dialog for a failed load; the list is simply left as it was.
                if (repository.ProfileModel.IsGuest == false)
                {
                    await TOErrorDialog.ShowError(Strings.Dialog_MeetingLoad, result.Exception);
                }

                return;
            }

            if (searchMeetingState.Check(state) == false)
            {
                return;
            }
            
            if (result == null)
            {
                return;
            }

            AllAppointments = result.Result.Select(a => Appointment.FromMeta(a, repository.ApiService, tags: repository.TagsList));

            // Only pages after the first are appended; page 1 clears the filters and the list.
            AddRange(AllAppointments, showMore: nextPage > 1);
        }

        /// <summary>
        /// The clearing runs at once on the calling thread; the adding is queued on the dispatcher
        /// at Background priority, so items appear after this method returns.
        /// </summary>
        public void AddRange(IEnumerable<Appointment> meetings, bool showMore = false)
        {
            if (!showMore)
            {
                CleanAllFilters();
                appointmentCollection.Clear();
            }

            GetDispatcher().BeginInvoke((Action)(async () =>
            {
                var buffer = new List<Appointment>();
                // Items go in groups of 50: 120 meetings become batches of 50, 50 and 20, each
                // awaited before the next, so the UI can handle input between batches.
                var batchSize = 50;
                // A null sequence adds nothing.
                foreach (var appointment in meetings ?? Enumerable.Empty<Appointment>())
                {
                    buffer.Add(appointment);

                    if (buffer.Count == batchSize)
                    {
                        await Task.WhenAll(batchAction(buffer));
                        buffer.Clear();
                    }
                }

                if (buffer.Count > 0)
                {
                    await Task.WhenAll(batchAction(buffer));
                }
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Adds one batch on the dispatcher at Background priority, wrapping each Appointment in a
        /// new AppointmentViewModel.
        /// </summary>
        private async Task batchAction(List<Appointment> results)
        {
            await GetDispatcher().BeginInvoke((Action)(() =>
            {
                foreach (var m in results)
                {
                    var item = new AppointmentViewModel(m, repository);
                    // An item is skipped when it equals one already in the list or IsIdentical
                    // reports a match, so overlapping pages or repeated searches do not add a
                    // meeting twice.
                    if (appointmentCollection.Contains(item) == false
                        && appointmentCollection.Any(ac => ac.IsIdentical(m)) == false)
                    {
                        appointmentCollection.Add(item);
                    }
                }
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        private async Task SearchErrorDisplay(Exception exception)
        {
            await TOErrorDialog.ShowError(Strings.Dialog_MeetingSearch, exception);
        }

        /// <summary>
        /// Affects the next request and the paging arithmetic in LoadMoreMeetings and
        /// ShowMoreMeetings.
        /// </summary>
        public void ResetPageSize(int pageSize)
        {
            this.pageSize = pageSize;
        }

        
        /// <summary>
        /// Treats two metas as equal when their MeetingID values match; used by Except in the
        /// today-or-later search.
        /// </summary>
        private class MetaEqualityComparer : IEqualityComparer<MeetingMeta>
        {
            public bool Equals(MeetingMeta m1, MeetingMeta m2)
            {
                return m1.MeetingID == m2.MeetingID;
            }

            public int GetHashCode(MeetingMeta meeting)
            {
                return meeting.MeetingID.GetHashCode() ^ meeting.MeetingID.GetHashCode();
            }
        }

        #region private methods
        /// <summary>
        /// Every server request in this class goes through here, always with joinedOnly false.
        /// </summary>
        private async Task<AsyncResult<IEnumerable<MeetingMeta>>> SearchMeetingsAndSortTitle(
            string searchTerm = null, DateTime? startTime = null, DateTime? endTime = null, int pageSize = 20, int pageNo = 1, string fileId = null,
            bool ascending = true, string roomType = null, string roomId = null, List<string> tagIdsList = null, string participantRole = null
            )
        {
            var result = await repository.ApiService.GetMeetings(query: searchTerm, startTime: startTime, endTime: endTime,
                pageNo: pageNo, pageSize: pageSize, fileId: fileId, ascending: ascending, joinedOnly: false,
                roomType: roomType, roomId: roomId, tagIdsList: tagIdsList);

            // Only a first page resets the sort, to start time in the requested direction and then
            // title; this replaces any order chosen in the sort control. Invoke blocks until the
            // dispatcher has applied it.
            if (pageNo == 1)
            {
                GetDispatcher().Invoke(() =>
                {
                    var sortByStartTime = new SortDescription("Appointment.StartTime", ascending ? ListSortDirection.Ascending : ListSortDirection.Descending);
                    var sortByName = new SortDescription("Appointment.MeetingTitle", ListSortDirection.Ascending);
                    MeetingCollectionView.SortDescriptions.Clear();
                    MeetingCollectionView.SortDescriptions.Add(sortByStartTime);
                    MeetingCollectionView.SortDescriptions.Add(sortByName);
                });
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Asks the current search control to search again; any SearchExecuted it raises comes back
        /// through MeetingSearchViewModel_SearchExecuted.
        /// </summary>
        internal void Refresh()
        {
            if (SearchControlViewModel is SearchPanelControlViewModel)
            {
                ((SearchPanelControlViewModel)SearchControlViewModel).ParseSearch();
            }
            else if (SearchControlViewModel is SearchLibraryMeetingListViewModel)
            {
                ((SearchLibraryMeetingListViewModel)SearchControlViewModel).Refresh(forMultipleTypeRoomMeetings: string.IsNullOrWhiteSpace(RoomID) == false);
            }
            else
            {
                SearchControlViewModel.Search(null);
            }
        }

        /// <summary>
        /// Rooms enabled, the show-room-meetings setting on and no room ID give WithRoom; any room
        /// ID gives SpecificRoom; everything else gives NoRoom.
        /// </summary>
        private void CheckRoomType(string searchTerm = null)
        {
            if (repository.ConfigModel.MeetingRoomEnabled && Properties.Settings.Default.ShowMeetingsFromRoomInMeetingList && string.IsNullOrWhiteSpace(RoomID))
            {
                SearchRoomType = SearchMeetingRoomType.WithRoom;
            }
            else if (string.IsNullOrWhiteSpace(RoomID) == false)
            {
                SearchRoomType = SearchMeetingRoomType.SpecificRoom;
            }
            else
            {
                SearchRoomType = SearchMeetingRoomType.NoRoom;
            }
            App.logger.Debug("<===== AppointmentListVM, SearchRoomType: " + SearchRoomType.ToString());
        }

        /// <summary>
        /// Clears the selection on every selected item, including items hidden by a filter.
        /// </summary>
        private void ResetSelectedMeetings()
        {
            appointmentCollection.Where(a => a.IsSelected).ToList().ForEach(a => { a.IsSelected = false; });
        }

        /// <summary>
        /// Disposes the search control created in the constructor before the base cleanup.
        /// </summary>
        protected override void OnDispose()
        {
            if (SearchControlViewModel != null)
            {
                SearchControlViewModel.Dispose();
            }
            base.OnDispose();
        }

        private void DebugLogger(string msg)
        {
        }
    }
}

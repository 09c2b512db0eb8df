using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Threading;

using log4net;

using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.ViewModel.Control;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.RestApiClient;

using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;



namespace MelviNor.Client.Desktop.Application.ViewModel
{
    // this model set the origin of meeting detail(work around code)
    class RoomMeetingDetailOrigin
    {
        public System.Windows.FrameworkElement Visual { get; set; }
        public System.Windows.Media.Visual Root { get; set; }
        public MelviNor.Client.Desktop.Application.Model.Data.Appointment AppointmentDetail { get; set; }
    }


    /// <summary>
    /// Represents the view model of the meeting rooms listing.
    /// </summary>
    class MeetingRoomListViewModel : ModelBase
    {
        // Private fields
        #region .NET_SearchState

        /// <summary>
        /// This Search state will used based on the search input.
        /// </summary>
        private readonly SearchState searchMeetingRoomState = new SearchState();

        /// <summary>
        /// This Search state will used based on the search input to find the Meeting Room Count.
        /// </summary>
        private readonly SearchState searchMeetingRoomCountState = new SearchState();

        #endregion

        #region RepositoryPageSize

        /// <summary>
        /// This repository of Data to handled to access the database and repository related queries.
        /// </summary>
        private readonly Repository repository;

        /// <summary>
        ///  Page size will be 20 records by default.
        /// </summary>
        private readonly int pageSize ;
        /// <summary>
        /// When true, default loads and searches use the All mode instead of Open.
        /// </summary>
        private bool FromLibrary;

        #endregion .NET_RepositoryPageSize

        #region Boolean

        /// <summary>
        /// Extra Add to find the Execution status.
        /// </summary>
        private bool isExecuting;

        /// <summary>
        /// Total reported by the server for a search, not the number of rows shown;
        /// DisplayRoomCount gives the shown rows.
        /// </summary>
        private int roomCount;

        private bool isSearch = false;
        #endregion

        #region MeetingRoomList

        /// <summary>
        /// List Type of the list based on Array Pattern with the mode of Meeting Room.
        /// </summary>
        private MeetingRoomListMode roomListModeType = MeetingRoomListMode.Open;

        #endregion


        #region Relay Command
        /// <summary>
        /// Load a more rooms based on the server side pagination.
        /// </summary>
        private RelayCommand _LoadMoreRooms;
        #endregion

        // Constructors
        #region Constructor
        /// <summary>
        /// Create an instance of a MeetingRoomListViewModel.
        /// </summary>
        /// <param name="repository">The repository model.</param>
        /// <param name="pageSize">Page Size of the records handled.</param>
        public MeetingRoomListViewModel(Repository repository, int pageSize = 20, bool isFromLibray = false)
        {
            // The constructor may run off the UI thread, so the collection and its view are
            // created through the dispatcher; default page size is 20 records.
            this.repository = repository;
            this.pageSize = pageSize;
            FromLibrary = isFromLibray;
            SearchInfo = new SearchInfo();
            // Build a meetingroom collection.
            this.GetDispatcher().Invoke(() =>
            {
                meetingRoomCollection = new ObservableCollection<MeetingRoomViewViewModel>();
                // Lets the bound collection be changed from worker threads without WPF throwing;
                // the lock object is private to this collection.
                BindingOperations.EnableCollectionSynchronization(meetingRoomCollection, new object());//MultiBinding must EnableCollectionSynchronization
                MeetingRoomCollectionView = (System.Windows.Data.ListCollectionView)CollectionViewSource.GetDefaultView(meetingRoomCollection); //(ListCollectionView)        
            }, System.Windows.Threading.DispatcherPriority.DataBind);//UI must work DataBind 


            // The search control raises SearchExecuted, which drives DoSearch with the typed term
            // and the current tag filter.
            SearchControlViewModel = new SearchControlViewModel(false, null, null, 3) { InputMemo = MelviNor.Client.Desktop.Application.Resources.Strings.MeetingRoom_Search };
            SearchControlViewModel.SearchExecuted += this.MeetingRoomListViewModel_SearchExecuted;

        }
        #endregion

        #region SearchInfo
        /// <summary>
        /// SearchInfo to initial search string.
        /// </summary>
        private SearchInfo SearchInfo { get; set; }
        #endregion

        #region Properties
        /// <summary>
        /// Meeting Room Collection is used to.
        /// </summary>
        public ListCollectionView MeetingRoomCollectionView { get; private set; }

        public ObservableCollection<MeetingRoomViewViewModel> meetingRoomCollection { get; set; }


        /// <summary>
        /// Search Control view model.
        /// </summary>
        public SearchControlViewModel SearchControlViewModel { get; private set; }

        /// <summary>
        /// Set all Searched room list.
        /// </summary>
        private IEnumerable<MeetingRoom> SearchedRoomsList { get; set; }


        /// <summary>
        /// Execution status of the calls.
        /// </summary>
        public bool IsExecuting
        {
            get
            {
                return isExecuting;
            }
            set
            {
                if (isExecuting != value)
                {
                    isExecuting = value;
                    OnPropertyChanged("IsExecuting");
                }
            }
        }

        /// <summary>
        /// Rooms Count.
        /// </summary>
        public int RoomCount
        {
            get { return roomCount; }
            set
            {
                roomCount = value;
                OnPropertyChanged("RoomCount");
            }
        }

        /// <summary>
        /// Room List Mode Type to classified what will be the list of meeting room will be rendered for 
        /// All = 0,
        /// Open = 1,
        /// Closed =2,
        /// </summary>
        public MeetingRoomListMode RoomListModeType
        {
            get { return roomListModeType; }
            set
            {
                roomListModeType = value;
                OnPropertyChanged("RoomListModeType");
            }
        }


        /// <summary>
        /// Search flag based on the Datacontext binding.
        /// </summary>
        public bool IsSearch
        {
            get { return isSearch; }
            set
            {
                isSearch = value;
                OnPropertyChanged("IsSearch");

            }
        }


        /// <summary>
        /// Find the Visible records Count.
        /// </summary>
        public int DisplayRoomCount
        {
            get
            {
                // Reflects rows already added to the collection, which trails the fetch because
                // AddRange posts its work to the dispatcher.
                return meetingRoomCollection.Count;
            }
        }

        private ObservableCollection<Tag> selectedTags = new ObservableCollection<Tag>();

        /// <summary>
        /// Get and Set of each selected tags
        /// </summary>
        public ObservableCollection<Tag> SelectedTags
        {
            get { return selectedTags; }
            set
            {
                SetProperty(ref selectedTags, value);
            }
        }


        public int PageSizeValue
        {
            get
            {
                return this.pageSize;
            }
        }

        /// <summary>
        /// Set to null in SearchTag when tagging is disabled, so ClearTags checks for null before
        /// clearing.
        /// </summary>
        List<string> selectedTagIDs = new List<string>();

        #endregion

        #region Command

        /// <summary>
        /// Load more rooms based on server side pagination.
        /// </summary>
        public ICommand LoadMoreRooms
        {
            get
            {
                if (_LoadMoreRooms == null)
                {
                    _LoadMoreRooms = new RelayCommand(async p =>
                    {
                        // Skips the request while another load-more is running, so one scroll
                        // cannot request the same page twice.
                        if (this.IsExecuting)
                        {
                            return;
                        }
                        // A first page shorter than pageSize means the server had no more rows, so
                        // nothing further is fetched.
                        if (DisplayRoomCount >= pageSize)
                        {
                            try
                            {
                                this.IsExecuting = true;
                                await DoShowMoreRooms();
                            }
                            finally
                            {
                                this.IsExecuting = false;
                            }
                        }
                    });
                }
                return _LoadMoreRooms;
            }
        }



        #endregion

        #region Methods
        /// <summary>
        /// Method used to be called on Initializaton of Handlers.
        /// </summary>
        public void OnActive()
        {
            // Keeps an active search term or tag filter on reactivation instead of replacing it
            // with the default list.
            if (!string.IsNullOrWhiteSpace(SearchInfo.Term) || (repository.ConfigModel.IsEnableTag && selectedTags.Count > 0))//search mode or search executed
            {
                return;
            }
            LoadRoomsAsync();
        }

        /// <summary>
        /// Event for Room tab search control.
        /// </summary>
        /// <param name="sender">Object sender as source.</param>
        /// <param name="e">Search info to execute the search.</param>
        private async void MeetingRoomListViewModel_SearchExecuted(object sender, SearchInfo e)
        {
            Exception error = null;
            try
            {
                IsExecuting = true;
                SearchInfo = e;
                // A new search starts in the default mode; PerformSearch later switches to All
                // when a term is present.
                RoomListModeType = FromLibrary ? MeetingRoomListMode.All : MeetingRoomListMode.Open;
                await DoSearch(e);
            }
            catch (Exception ac)
            {
                error = ac;
            }
            finally
            {
                IsExecuting = false;
            }
            if (error != null)
            {
                // The dialog is shown only after IsExecuting is reset, so the busy state does not
                // stay on behind the dialog.
                await TOErrorDialog.ShowError(Resources.Strings.MeetingRoom_Search, error);
            }
        }


        /// <summary>
        /// Event to the search from Tabbed TSC and Size Handler.
        /// <param name="e">Search info to perform the search operation.</param>
        /// </summary>
        private async Task DoSearch(SearchInfo e)
        {
            // An empty or whitespace term means a plain listing, which does not fetch a count, so
            // RoomCount keeps its last value.
            if (string.IsNullOrWhiteSpace(SearchControlViewModel.SearchText))
            {
                await LoadMeetingRooms();
            }
            else
            {
                await PerformSearch(e);
            }
        }

        /// <summary>
        /// Event to the search from Tabbed TSC and Size Handler.
        /// <param name="e">Search info to perform the search operation.</param>
        /// </summary>
        private async Task PerformSearch(SearchInfo e)
        {
            AsyncResult<IEnumerable<MeetingRoomMeta>> getMeetingresult = null;
            // Clearing first blanks the list before the request returns; AddRange clears again, so
            // the order of results is kept.
            RoomCount = 0;
            meetingRoomCollection.Clear();
            // to display all meetingroom
            RoomListModeType = MeetingRoomListMode.All;
            getMeetingresult = await SearchRooms(e.Term);
            // A null result means an error dialog was shown or a newer search superseded this one;
            // the list stays empty.
            if (getMeetingresult == null)
            {
                return;
            }
            IsSearch = true;
            var meetingRoomDataSet = getMeetingresult.Result.Select(a => MeetingRoom.FromMeta(a, repository.ApiService, false, repository.TagsList));
            AddRange(meetingRoomDataSet);
        }

        /// <summary>
        /// Load rooms async.
        /// </summary>
        private async void LoadRoomsAsync()
        {
            Exception error = null;
            try
            {
                RoomListModeType = FromLibrary ? MeetingRoomListMode.All : MeetingRoomListMode.Open;
                await LoadMeetingRooms();
            }
            catch (Exception ex)
            {
                error = ex;
            }
            if (error != null)
            {
                // Posted to the dispatcher because this async void may resume off the UI thread.
                await this.GetDispatcher().BeginInvoke(new Action(async () =>
                {
                    await TOErrorDialog.ShowError(Resources.Strings.MessageNotification_ErrMsg_FailedToLoadHTMLFile_MsgList, error);
                }));
            }
        }

        /// <summary>
        /// Load Meeting rooms for default pagination template.
        /// </summary>
        /// <param name="nextPage">Page to be rendered.</param>
        /// <returns>Task to await the completion.</returns>
        private async Task LoadMeetingRooms(int nextPage = 1)
        {
            AsyncResult<IEnumerable<MeetingRoomMeta>> getMeetingresult = null;
            // The token from Create is checked after the await so a reply from an older request,
            // overtaken by a newer one, is dropped.
            var state = searchMeetingRoomState.Create();
            IsSearch = false;
            getMeetingresult = await this.repository.ApiService.GetMeetingRooms(null, nextPage, pageSize, true, RoomListModeType.ToString(), selectedTagIDs);
            if (getMeetingresult.HasError)
            {
                // Guests get no dialog on a failed listing; the list simply stays as it was.
                if (repository.ProfileModel.IsGuest)
                {
                    return;
                }
                await TOErrorDialog.ShowError(Resources.Strings.MessageNotification_ErrMsg_FailedToLoadHTMLFile_MsgList, getMeetingresult.Exception);
                return;
            }
            if (searchMeetingRoomState.Check(state) == false || getMeetingresult == null)
            {
                return;
            }
            // The query is lazy; AddRange enumerates it later on the UI thread, building
            // MeetingRoom objects then.
            SearchedRoomsList = getMeetingresult.Result.Select(a => MeetingRoom.FromMeta(a, repository.ApiService, false, repository.TagsList));

            AddRange(SearchedRoomsList);
        }


        /// <summary>
        /// Search rooms for a given keyword.
        /// </summary>
        /// <param name="keyword">Keyword as string.</param>
        /// <returns>Returns the task of type MeetingRoomMeta.</returns>
        private async Task<AsyncResult<IEnumerable<MeetingRoomMeta>>> SearchRooms(string keyword)
        {
            AsyncResult<IEnumerable<MeetingRoomMeta>> getMeetingresult = null;
            var state = searchMeetingRoomState.Create();
            // Count and first page are requested in parallel and both must succeed; either error
            // aborts with a dialog and null.
            Task<AsyncResult<int>> getCount = repository.ApiService.GetMeetingRoomCount(keyword, null, selectedTagIDs);
            Task<AsyncResult<IEnumerable<MeetingRoomMeta>>> getMeeting = repository.ApiService.GetMeetingRooms(keyword, 1, pageSize, true, RoomListModeType.ToString(), selectedTagIDs);
            await Task.WhenAll(getCount, getMeeting);
            AsyncResult<int> searchCount = await getCount;
            getMeetingresult = await getMeeting;
            if (searchCount.HasError)
            {
                await TOErrorDialog.ShowError(Resources.Strings.Dialog_MeetingSearch, searchCount.Exception);
                return null;
            }
            if (getMeetingresult.HasError)
            {
                await TOErrorDialog.ShowError(Resources.Strings.Dialog_MeetingSearch, getMeetingresult.Exception);
                return null;
            }
            if (searchMeetingRoomState.Check(state) == false || (getMeetingresult == null || searchCount == null))
            {
                return null;
            }
            // Only set once both replies arrived and the request is still current.
            RoomCount = searchCount.Result;
            return getMeetingresult;
        }


        /// <summary>
        /// Add range of objects to the collection. Duplicates are ignored.
        /// </summary>
        /// <param name="rooms">Addition rooms to be added to the collection avoiding duplicates.</param>
        /// <param name="showMore">Boolean if it is a show more option.</param>
        public void AddRange(IEnumerable<MeetingRoom> rooms, bool showMore = false)
        {
            // Runs asynchronously on the dispatcher, so the caller returns before rows appear and
            // DisplayRoomCount is updated.
            this.GetDispatcher().BeginInvoke(new Action(() =>
            {
                // A plain load replaces the list; show-more appends.
                if (!showMore)
                {
                    this.meetingRoomCollection.Clear();
                }
                foreach (var r in rooms)
                {
                    var newViewModel = new MeetingRoomViewViewModel(r, repository);

                    // A room is skipped if an equal view model or an identical room is already
                    // shown, so overlapping pages add no duplicates.
                    if (!this.meetingRoomCollection.Contains(newViewModel)
                        && !meetingRoomCollection.Any(ac => ac.IsIdentical(r)))
                        this.meetingRoomCollection.Add(newViewModel);
                }
            }));

        }

        /// <summary>
        /// Show more rooms based on the server side pagination.
        /// </summary>
        /// <returns>Returns the Show more rooms, by awaited task.</returns>
        public async Task DoShowMoreRooms()
        {
            Exception error = null;
            try
            {
                // Passes the current search text, so the next page follows the same term, mode and
                // tags as the shown rows.
                await ShowMoreRooms(SearchControlViewModel.SearchText);
            }
            catch (Exception ex)
            {
                error = ex;
            }
            if (error != null)
            {
                await TOErrorDialog.ShowError(MelviNor.Client.Desktop.Application.Resources.Strings.MeetingRoom_Search, error);
            }
        }

        /// <summary>
        /// Show more rooms based on the server side pagination.
        /// </summary>
        /// <param name="keyword">Page index to be rendered.</param>
        /// <returns>Returns the awaited task after setting the page.</returns>
        private async Task ShowMoreRooms(string keyword)
        {
            // Only a full set of whole pages can have a next page; a partial last page or an empty
            // list stops here.
            if (DisplayRoomCount % pageSize != 0 || DisplayRoomCount == 0)
            {
                return;
            }
            // Next page after the whole pages shown, e.g. 40 rows with page size 20 gives 40/20 =
            // 2, so page 3 is requested.
            int pageToBeShowed = int.Parse((Math.Ceiling((double)DisplayRoomCount / (double)pageSize)).ToString()) + 1;
            AsyncResult<IEnumerable<MeetingRoomMeta>> getMeetingresult = null;
            var state = searchMeetingRoomState.Create();
            getMeetingresult = await repository.ApiService.GetMeetingRooms(keyword, pageToBeShowed, pageSize, true, RoomListModeType.ToString(), selectedTagIDs);
            if (getMeetingresult.HasError)
            {
                await TOErrorDialog.ShowError(Resources.Strings.Dialog_MeetingSearch, getMeetingresult.Exception);
                return;
            }
            if (searchMeetingRoomState.Check(state) == false || getMeetingresult == null)
            {
                return;
            }
            var searchedRoomsList = getMeetingresult.Result.Select(a => MeetingRoom.FromMeta(a, repository.ApiService, false, repository.TagsList));
            // Materialised with ToList before posting, so the rooms are built once here rather
            // than inside the dispatcher call.
            AddRange(searchedRoomsList.ToList(), true);
        }

        /// <summary>
        /// Reset the Room list call.
        /// </summary>
        internal void Refresh()
        {
            // Null arguments go through the search control, which ends in the default listing when
            // the text is empty.
            this.SearchControlViewModel.Search(null, null);
        }
        /// <summary>
        /// Display published rooms.
        /// </summary>
        internal async void DoShowOpenRooms()
        {
            Exception error = null;
            try
            {
                RoomListModeType = MeetingRoomListMode.Open;
                await LoadMeetingRooms(1);
            }
            catch (Exception ex)
            {
                error = ex;
            }
            if (error != null)
            {
                await this.GetDispatcher().BeginInvoke(new Action(async () =>
                {
                    await TOErrorDialog.ShowError(Resources.Strings.MessageNotification_ErrMsg_FailedToLoadHTMLFile_MsgList, error);
                }));
            }
        }
        /// <summary>
        /// Display non published rooms.
        /// </summary>
        internal async void DoShowClosedRooms()
        {
            Exception error = null;
            try
            {
                RoomListModeType = MeetingRoomListMode.Closed;
                await LoadMeetingRooms(1);
            }
            catch (Exception ex)
            {
                error = ex;
            }
            if (error != null)
            {
                await this.GetDispatcher().BeginInvoke(new Action(async () =>
                {
                    await TOErrorDialog.ShowError(Resources.Strings.MessageNotification_ErrMsg_FailedToLoadHTMLFile_MsgList, error);
                }));
            }
        }

        public async void SearchTag()
        {
            if (repository.ConfigModel.IsEnableTag)
            {
                // Rebuilt from SelectedTags each time, so the IDs sent with every later request
                // match the current selection.
                selectedTagIDs.Clear();
                foreach (var t in SelectedTags)
                {
                    selectedTagIDs.Add(t.TagId.ToString());
                }
            }
            else
            {
                selectedTagIDs = null;
            }

            // Reruns with the last search info, so a term in the box is combined with the new tag
            // filter.
            Exception error = null;
            try
            {
                await DoSearch(SearchInfo);
            }
            catch (Exception ex)
            {
                error = ex;
            }
            if (error != null)
            {
                await TOErrorDialog.ShowError(Resources.Strings.MeetingRoom_Search, error);
            }
        }

        public void ClearTags()
        {
            if (selectedTagIDs != null)
                selectedTagIDs.Clear();
            // Uses the default listing after clearing, with no tag IDs sent.
            Refresh();
        }

        /// <summary>
        /// Clearing the memory space for Data Model
        /// </summary>
        protected override void OnDispose()
        {
            if (SearchControlViewModel != null)
            {
                // Disposed here because this view model created the search control and subscribed
                // to its event.
                SearchControlViewModel.Dispose();
            }
            base.OnDispose();
        }


        #endregion


    }
}

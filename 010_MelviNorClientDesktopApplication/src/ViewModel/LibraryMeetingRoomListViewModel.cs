/*
 * Drives the meeting room list in the library tab. A paged MeetingRoomListViewModel lists the
 * rooms, and choosing one creates a LibraryRoomContentViewModel for that room's content. Only one
 * content view model is kept: selecting another room disposes the old one first. This class
 * re-raises the child's ContentOrigin changes and pushes its IsReferenceFileListToDisplay setting
 * into it. OnActive, logout and disposal reset or tear down that child, and ViewRoomMeetingsList
 * raises an event asking listeners to show a room's meetings.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using log4net;
using Strings = MelviNor.Client.Desktop.Application.Resources.Strings;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class LibraryMeetingRoomListViewModel : ModelBase, ILibraryMenu
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly Repository repository;
        private readonly ILibraryControl libraryControl;

        private MeetingRoomViewViewModel selectedRoom;
        private LibraryRoomContentViewModel libraryRoomContentViewModel;

        public MeetingRoomListViewModel MeetingRoomListViewModel { get; private set; }
        /// <summary>
        /// Passed as page size to MeetingRoomListViewModel at construction and also used as the
        /// load-more threshold, so changing it later moves only the threshold.
        /// </summary>
        public int pageSize = 30;

        public LibraryMeetingRoomListViewModel(ILibraryControl libraryControl, Repository repository)
        {
            this.libraryControl = libraryControl;
            this.repository = repository;
            this.MeetingRoomListViewModel = new MeetingRoomListViewModel(repository, pageSize, true);
        }

        public MeetingRoomViewViewModel SelectedRoom
        {
            get { return selectedRoom; }
            // A non-null room disposes the previous content view model and asks libraryControl to
            // update its content list. It then builds and subscribes a new content view model and
            // copies the reference-list flag into it. A null room only unsubscribes, so the old
            // content view model stays alive until DisposeCurrentSelectedRoom runs, as in
            // OnActive.
            set
            {
                selectedRoom = value;
                if (selectedRoom != null)
                {
                    DisposeCurrentSelectedRoom();
                    libraryControl.UpdateContentList();

                    LibraryRoomContentViewModel = new LibraryRoomContentViewModel(selectedRoom.MeetingRoom, libraryControl, repository);
                    LibraryRoomContentViewModel.PropertyChanged += LibraryRoomContentViewModel_PropertyChanged;

                    this.LibraryRoomContentViewModel.IsReferenceFileListToDisplay = this.IsReferenceFileListToDisplay;
                }
                else
                {
                    if (this.LibraryRoomContentViewModel != null)
                        this.LibraryRoomContentViewModel.PropertyChanged -= LibraryRoomContentViewModel_PropertyChanged;
                }
                OnPropertyChanged("SelectedRoom");
            }
        }

        public LibraryRoomContentViewModel LibraryRoomContentViewModel
        {
            get { return libraryRoomContentViewModel; }
            set { libraryRoomContentViewModel = value; OnPropertyChanged("LibraryRoomContentViewModel"); }
        }

        public string Title
        {
            get { return Strings.MeetingRoom_Label_InLibraryTab; }
        }

        public int ItemCount
        {
            // Meaningless in this context
            get { return 0; }
        }

        /// <summary>
        /// Null when no room content is shown. Change notifications come from
        /// LibraryRoomContentViewModel_PropertyChanged.
        /// </summary>
        public Rect? ContentOrigin
        {
            get { return this.LibraryRoomContentViewModel != null ? this.LibraryRoomContentViewModel.ContentOrigin : (Rect?)null; }
        }

        private bool isReferenceFileListToDisplay;
        /// <summary>
        /// Kept here so the setting survives room switches, since each new content view model
        /// receives it when a room is selected.
        /// </summary>
        public bool IsReferenceFileListToDisplay
        {
            get { return isReferenceFileListToDisplay; }
            set
            {
                isReferenceFileListToDisplay = value;
                if (this.LibraryRoomContentViewModel != null)
                    this.LibraryRoomContentViewModel.IsReferenceFileListToDisplay = isReferenceFileListToDisplay;

                OnPropertyChanged("IsReferenceFileListToDisplay");
            }

        }

        private RelayCommand _LoadMoreRooms;
        public ICommand LoadMoreRooms
        {
            get
            {
                if (_LoadMoreRooms == null)
                {
                    // Loads another page only when at least pageSize rooms are displayed, so with
                    // 12 rooms shown and a page size of 30, nothing happens. IsExecuting is reset
                    // in finally even if DoShowMoreRooms throws.
                    _LoadMoreRooms = new RelayCommand(async p =>
                    {
                        if (this.MeetingRoomListViewModel.DisplayRoomCount >= pageSize)
                        {
                            try
                            {
                                this.MeetingRoomListViewModel.IsExecuting = true;
                                await this.MeetingRoomListViewModel.DoShowMoreRooms();
                            }
                            finally
                            {
                                this.MeetingRoomListViewModel.IsExecuting = false;
                            }
                        }
                    }
                        );
                }
                return _LoadMoreRooms;
            }
        }
        public event EventHandler<MeetingRoom> MultipleMeetingRoomShowMeetingListRequest;

        private RelayCommand _ViewRoomMeetingsList;
        public ICommand ViewRoomMeetingsList
        {
            get
            {
                return _ViewRoomMeetingsList ?? (_ViewRoomMeetingsList = new RelayCommand(p =>
                {
                    // The parameter must be an object array with the MeetingRoom first. Any other
                    // parameter makes this line throw, while a null first element is ignored.
                    MeetingRoom room = (MeetingRoom)(p as Object[])[0];
                    if (room != null)
                    {
                        EventHandlerHelper.RaiseEvent<MeetingRoom>(this.MultipleMeetingRoomShowMeetingListRequest, this, room);
                    }
                }));
            }
        }

        #region - ILibraryMenu methods implementation -
        /// <summary>
        /// Clearing SelectedRoom unsubscribes from the current content view model. The list is then
        /// refreshed, and that content view model is disposed and cleared.
        /// </summary>
        public void OnActive()
        {
            SelectedRoom = null;
            MeetingRoomListViewModel.Refresh();
            DisposeCurrentSelectedRoom();
        }
        #endregion

        /// <summary>
        /// Unsubscribes and disposes the room content, then disposes the room list before the base
        /// cleanup.
        /// </summary>
        protected override void OnDispose()
        {
            if (this.LibraryRoomContentViewModel != null)
            {
                this.LibraryRoomContentViewModel.PropertyChanged -= LibraryRoomContentViewModel_PropertyChanged;
                DisposeCurrentSelectedRoom();
            }
            if (this.MeetingRoomListViewModel != null)
            {
                this.MeetingRoomListViewModel.Dispose();
            }
            base.OnDispose();
        }

        private void LibraryRoomContentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ContentOrigin")
                OnPropertyChanged("ContentOrigin");
        }

        /// <summary>
        /// With no room selected there is nothing to cancel.
        /// </summary>
        public void CancelUploadOnLogout()
        {
            if (this.LibraryRoomContentViewModel != null)
                this.LibraryRoomContentViewModel.CancelUploadOnLogout();
        }

        /// <summary>
        /// Setting the property to null raises its change notification, so bound views drop the
        /// disposed view model. Does nothing when no content view model exists.
        /// </summary>
        private void DisposeCurrentSelectedRoom()
        {
            if (this.LibraryRoomContentViewModel == null) { return; }
            this.LibraryRoomContentViewModel.Dispose();
            this.LibraryRoomContentViewModel = null;
        }

        /// <summary>
        /// Same effect as DisposeCurrentSelectedRoom.
        /// </summary>
        public void RemoveWepPageCaptureEventHandler()
        {
            DisposeCurrentSelectedRoom();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The meeting rooms tab: the list of rooms, the detail of the room chosen (or of a new room),
    /// and joining a room, which is asked of the main screen through RequestJoinMeeting.
    /// </summary>
    internal class MeetingRoomViewModel : SubViewModel
    {
        private readonly Repository repository;
        private MeetingRoomViewViewModel selectedRoom;
        private MeetingRoomDetailViewModel roomDetail;
        private RelayCommand createRoomCommand;
        private RelayCommand joinRoomCommand;
        private RelayCommand refreshCommand;
        private RelayCommand selectTagCommand;
        private RelayCommand showOpenRoomsCommand;
        private RelayCommand showClosedRoomsCommand;

        public event EventHandler<RequestJoinMeetingEventArgs> RequestJoinMeeting;
        public event EventHandler<ViewContentArgs> RequestViewContentExternal;
        public event EventHandler<GroupViewModel> AddParticipantToGroupDone;
        public event EventHandler AcquaintanceUserListUpdate;

        public MeetingRoomViewModel(Repository repository)
        {
            this.repository = repository;
            Title = Strings.MeetingRoom_Label;
            RoomList = new MeetingRoomListViewModel(repository);
            SelectTagListViewModel = new SelectTagListViewModel(repository);
            SelectTagListViewModel.ApplySelectedTags += SelectTagListViewModel_ApplySelectedTags;
        }

        public MeetingRoomListViewModel RoomList { get; private set; }

        /// <summary>
        /// The tags the list is filtered by, chosen through selectTagButton.
        /// </summary>
        public SelectTagListViewModel SelectTagListViewModel { get; private set; }

        public bool IsEnableTag
        {
            get { return repository.ConfigModel.IsEnableTag; }
        }

        /// <summary>
        /// Choosing a room opens its detail.
        /// </summary>
        public MeetingRoomViewViewModel SelectedRoom
        {
            get { return selectedRoom; }
            set
            {
                // The detail opens only when the selection actually changes to a room. Choosing
                // the same room again, or clearing the selection, leaves the detail as it is.
                if (SetProperty(ref selectedRoom, value) && value != null)
                {
                    ShowDetail(MeetingRoomDetailViewModel.Edit(repository, value.MeetingRoom));
                }
            }
        }

        public MeetingRoomDetailViewModel RoomDetail
        {
            get { return roomDetail; }
            private set { SetProperty(ref roomDetail, value); }
        }

        public ICommand CreateRoomCommand
        {
            // Creating a room goes through ShowDetail too, so an open detail is asked first
            // whether it may close.
            get { return createRoomCommand ?? (createRoomCommand = new RelayCommand(p => ShowDetail(MeetingRoomDetailViewModel.CreateNew(repository)))); }
        }

        /// <summary>
        /// The list again from the server, with the search term and tags given.
        /// </summary>
        public ICommand RefreshCommand
        {
            get { return refreshCommand ?? (refreshCommand = new RelayCommand(p => RoomList.Refresh())); }
        }

        public ICommand SelectTagCommand
        {
            // Choosing tags is possible only when the configuration enables tags.
            get { return selectTagCommand ?? (selectTagCommand = new RelayCommand(p => SelectTagListViewModel.Display(), p => IsEnableTag)); }
        }

        /// <summary>
        /// The room menu's choices: the open rooms only, or the closed ones.
        /// </summary>
        public ICommand ShowOpenRoomsCommand
        {
            get { return showOpenRoomsCommand ?? (showOpenRoomsCommand = new RelayCommand(p => RoomList.DoShowOpenRooms())); }
        }

        public ICommand ShowClosedRoomsCommand
        {
            get { return showClosedRoomsCommand ?? (showClosedRoomsCommand = new RelayCommand(p => RoomList.DoShowClosedRooms())); }
        }

        /// <summary>
        /// Joins the room given as parameter (a row of the list).
        /// </summary>
        public ICommand JoinRoomCommand
        {
            get
            {
                // The can-execute check admits only a list row, so the cast holds.
                return joinRoomCommand ?? (joinRoomCommand = new RelayCommand(p => JoinRoom(((MeetingRoomViewViewModel)p).MeetingRoom),
                    p => p is MeetingRoomViewViewModel));
            }
        }

        /// <summary>
        /// Shows the list again, reloaded.
        /// </summary>
        public void OnActive()
        {
            RoomList.OnActive();
        }

        /// <summary>
        /// Joins the room named by a link.
        /// </summary>
        public async void TryJoinRoomFromArguments(Guid roomId)
        {
            // LoadRoom has already shown the error when it returns null, so nothing is joined and
            // nothing more is shown.
            var room = await LoadRoom(roomId);
            if (room != null)
            {
                JoinRoom(room);
            }
        }

        /// <summary>
        /// Opens the detail of a room to edit it.
        /// </summary>
        public void EditRoom(Guid roomId)
        {
            ShowDetail(MeetingRoomDetailViewModel.CreateEdit(repository, roomId));
        }

        /// <summary>
        /// Asks the open detail whether it may close (saving its changes when the user says so).
        /// </summary>
        public async Task<bool?> OnClosing(bool isMainWindowClosing = false)
        {
            // Null means no detail is open, which callers can tell apart from a refusal (false).
            return RoomDetail == null ? null : await RoomDetail.OnClosing(isMainWindowClosing);
        }

        private void JoinRoom(MeetingRoom room)
        {
            EventHandlerHelper.RaiseEvent(RequestJoinMeeting, this,
                new RequestJoinMeetingEventArgs(room.MeetingRoomBaseMeeting.MeetingId, null, room.MeetingRoomId, room.MeetingRoomType));
        }

        private async Task<MeetingRoom> LoadRoom(Guid roomId)
        {
            var result = await repository.ApiService.GetMeetingRoomDetails(roomId.ToString());
            if (result.HasError)
            {
                await TOErrorDialog.ShowError(Strings.MeetingRoom_Label, result.Exception);
                return null;
            }

            return MeetingRoom.FromMeta(result.Result, repository.ApiService, repository.ConfigModel.IsTenantUserDirectoryEnabled, repository.TagsList);
        }

        private async void ShowDetail(MeetingRoomDetailViewModel detail)
        {
            // Only an explicit false keeps the current detail, and the new one is dropped. Null or
            // true lets it be replaced.
            if (RoomDetail != null && await RoomDetail.OnClosing() == false)
            {
                return;
            }

            // The old detail is unhooked before the new one is attached, so events from a replaced
            // detail no longer reach here.
            CloseDetail();
            RoomDetail = detail;
            RoomDetail.Closed += RoomDetail_Closed;
            RoomDetail.RequestViewContentExternal += RoomDetail_RequestViewContentExternal;
            RoomDetail.AddParticipantToGroupDone += RoomDetail_AddParticipantToGroupDone;
            RoomDetail.AcquaintanceUserListUpdate += RoomDetail_AcquaintanceUserListUpdate;
        }

        private void CloseDetail()
        {
            if (RoomDetail == null)
            {
                return;
            }

            RoomDetail.Closed -= RoomDetail_Closed;
            RoomDetail.RequestViewContentExternal -= RoomDetail_RequestViewContentExternal;
            RoomDetail.AddParticipantToGroupDone -= RoomDetail_AddParticipantToGroupDone;
            RoomDetail.AcquaintanceUserListUpdate -= RoomDetail_AcquaintanceUserListUpdate;
            RoomDetail = null;
        }

        private void RoomDetail_Closed(object sender, EventArgs e)
        {
            CloseDetail();
            // The field is cleared without the setter. Since the setter opens a detail only on a
            // change, this lets the same room be chosen again to reopen it.
            selectedRoom = null;
            OnPropertyChanged(nameof(SelectedRoom));
            // The list is reloaded once the detail is gone.
            RoomList.OnActive();
        }

        private void SelectTagListViewModel_ApplySelectedTags(object sender, List<TagViewModel> tags)
        {
            RoomList.SelectedTags.Clear();
            foreach (var tag in tags)
            {
                RoomList.SelectedTags.Add(tag.Tag);
            }

            // An empty tag choice clears the tag filter instead of searching with no tags.
            if (tags.Count > 0)
            {
                RoomList.SearchTag();
            }
            else
            {
                RoomList.ClearTags();
            }
        }

        private void RoomDetail_RequestViewContentExternal(object sender, ViewContentArgs e)
        {
            EventHandlerHelper.RaiseEvent(RequestViewContentExternal, this, e);
        }

        private void RoomDetail_AddParticipantToGroupDone(object sender, GroupViewModel e)
        {
            EventHandlerHelper.RaiseEvent(AddParticipantToGroupDone, this, e);
        }

        private void RoomDetail_AcquaintanceUserListUpdate(object sender, EventArgs e)
        {
            EventHandlerHelper.RaiseEvent(AcquaintanceUserListUpdate, this);
        }
    }
}

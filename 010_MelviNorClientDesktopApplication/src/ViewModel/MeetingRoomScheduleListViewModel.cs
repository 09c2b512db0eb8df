using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.ObjectModel;

using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class MeetingRoomScheduleListViewModel : SubViewModel
    {

        #region Private Fields_.NETFramework
        private readonly Repository repository;
        private readonly object scheduledMeetingLock = new object();
        #endregion

        #region Collection View
        /// <summary>
        /// Schedule meeting collection view to be referenced for Schedule list
        /// </summary>
        public ListCollectionView ScheduleMeetingCollectionView { get; private set; }
        #endregion

        /// <summary>
        /// Schedule meeting is for handled the scheduled created meeting { Primary Key Handler }
        /// </summary>
        public ObservableCollection<AppointmentViewModel> scheduledMeetingCollection { get; set; }
        #region Cancel Actions

        /// <summary>
        /// Cancel action {Referencing the Action class}
        /// </summary>
        public Action CancelAction { get; private set; }


        /// <summary>
        /// Retrigger method to cancel action method
        /// </summary>
        public void DoCancelAction()
        {
            if (CancelAction != null)
            {
                CancelAction();
            }
        }
        #endregion

        #region RoomName

        /// <summary>
        /// Room Name is used to find the Room Name by referencing the MeetingRoomBaseMeeting
        /// </summary>
        public string RoomName
        {
            get
            {
                if (MeetingRoom == null)
                {
                    return null;
                }
                // Room name is taken from the base meeting's title; MeetingRoomBaseMeeting is
                // assumed non-null whenever a room is set.
                return MeetingRoom.MeetingRoomBaseMeeting.MeetingTitle;
            }
        }
        #endregion

        #region MeetingRoom

        /// <summary>
        /// Set a meeting room detail instance
        /// </summary>
        private MeetingRoom meetingRoom;
    
        /// <summary>
        /// Meeting Room for reference key mapped will be returned
        /// </summary>
        public MeetingRoom MeetingRoom
        {
            get { return meetingRoom; }
            set
            {
                meetingRoom = value;
                OnPropertyChanged("MeetingRoom");
            }
        }
        #endregion

        #region Schedule_Meeting_list
        /// <summary>
        /// Selected Meeting is to be Scheduled .
        /// </summary>
        private Appointment selectedMeeting;
       
        /// <summary>
        /// Get the selected meetings
        /// </summary>
        public Appointment SelectedMeeting
        {
            get { return selectedMeeting; }
            set
            {
                selectedMeeting = value;
                OnPropertyChanged("SelectedMeeting");
            }
        }
        #endregion

        #region IsVisible Objects
        /// <summary>
        /// Set the visibility for Normal Visible
        /// </summary>
        private Visibility forceCreateButtonVisible = Visibility.Collapsed;

        /// <summary>
        /// Set the visibility by Force Create visibility
        /// </summary>
        private bool isForceCreate;

        /// <summary>
        /// Initiate the boolean to check the cancellation process
        /// </summary>
        private bool isCancelled;

  

        /// <summary>
        /// Is visible indicates meeting rooms
        /// </summary>
        private Visibility isVisible = Visibility.Collapsed;
        
   
        /// <summary>
        /// Force create meeting visibility
        /// </summary>
        public bool IsForceCreate
        {
            get { return isForceCreate; }
            set
            {
                isForceCreate = value;
                OnPropertyChanged("IsForceCreate");
            }
        }

        /// <summary>
        /// Check IsCancelled value
        /// </summary>
        public bool IsCancelled
        {
            get { return isCancelled; }
            set
            {
                isCancelled = value;
                OnPropertyChanged("IsCancelled");
            }
        }

        /// <summary>
        /// Force create button visibility
        /// </summary>
        public Visibility ForceCreateButtonVisible
        {
            get { return forceCreateButtonVisible; }
            set
            {
                forceCreateButtonVisible = value;
                OnPropertyChanged("ForceCreateButtonVisible");
            }
        }

        /// <summary>
        /// IsVisible is auto properties
        /// </summary>
        public Visibility IsVisible
        {
            get { return isVisible; }
            private set
            {
                if (isVisible != value)
                {
                    isVisible = value;
                    OnPropertyChanged("IsVisible");
                }
            }
        }
        #endregion

        #region Join_Meeting
        /// <summary>
        /// JoinMeetingCommand is a Relay command Property to handle the onEvent Listner.
        /// </summary>
        private ICommand joinMeetingCommand;


    
        /// <summary>
        /// JoinMeetingCommand to handle the onEvent action of a join meeting by putting the value to null.
        /// IsVisible will be Collapsed and the close will be retriggered.
        /// </summary>
        public ICommand JoinMeetingCommand
        {
            get
            {
                return joinMeetingCommand ?? (joinMeetingCommand = new RelayCommand(p =>
                {
                    // Expects an object array from the view: index 0 is the Appointment, then two
                    // more entries that are read but not used.
                    var parameters = p as object[];
                    Appointment selectedMeeting = (Appointment)parameters[0];
                    var isJoinOnly = parameters[1];
                    var isClose = parameters[2];
                    // Set before Close so whoever reads SelectedMeeting after closing gets the
                    // chosen meeting.
                    SelectedMeeting = selectedMeeting;
                    IsVisible = System.Windows.Visibility.Collapsed;
                    Close();
                }));
            }
        }
        #endregion

        #region ForceCreateCommand
        /// <summary>
        /// ForceCreateCommand is a relayCommand  property to handle onEvent handlers.
        /// </summary>
        private ICommand forceCreateCommand;

        /// <summary>
        /// This will retrigger the command to Force create a meeting,
        /// On Retrigger set the selected meeting to null.
        /// </summary>
        public ICommand ForceCreateCommand
        {
            get
            {
                return forceCreateCommand ?? (forceCreateCommand = new RelayCommand((p) =>
                {
                    // A null selection with IsForceCreate true tells the caller to create a new
                    // meeting rather than join one.
                    SelectedMeeting = null;
                    IsVisible = Visibility.Collapsed;
                    IsForceCreate = true;
                    Close();
                }));
            }
        }

        #endregion

        #region CancelCommand
        /// <summary>
        /// Cancel command is a relay command property to handle on Event cancel method.
        /// </summary>
        private ICommand cancelCommand;

        /// <summary>
        /// Runs the on click event when the cancel button is pressed.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand((p) =>
                {
                    SelectedMeeting = null;
                    IsVisible = Visibility.Collapsed;
                    // Set before the callback so the cancel action and closing logic see the
                    // cancelled state; SelectedMeeting is null.
                    IsCancelled = true;
                    DoCancelAction();
                    Close();
                }));
            }
        }
        #endregion

        #region Meeting_RoomListViewModel

        /// <summary>
        /// Meeting Room List view model is for Date will be passed.
        /// </summary>
        public MeetingRoomScheduleListViewModel(Repository repo, MeetingRoom room, Action cancelAction)
        {
            repository = repo;
            MeetingRoom = room;
            CancelAction = cancelAction;
            // Created on the UI thread through the dispatcher, as the bound collection and view
            // need WPF's dispatcher.
            this.GetDispatcher().Invoke(() =>
            {
                scheduledMeetingCollection = new ObservableCollection<AppointmentViewModel>();
                BindingOperations.EnableCollectionSynchronization(scheduledMeetingCollection, scheduledMeetingLock);//MultiBinding must EnableCollectionSynchronization
                ScheduleMeetingCollectionView = (System.Windows.Data.ListCollectionView)CollectionViewSource.GetDefaultView(scheduledMeetingCollection); //(ListCollectionView)        
            }, System.Windows.Threading.DispatcherPriority.DataBind);//UI must work DataBind 

        }
        #endregion

        /// <summary>
        /// Method used to Display Scheduled Meeting list will be rendered
        /// </summary>
        /// <param name="scheduleList">Schedule List Meta</param>
        /// <param name="forceCreate">Validator as boolean flag</param>
        public void DisplayScheduleMeeting(IEnumerable<MeetingMeta> scheduleList, bool forceCreate = false)
        {
            lock (scheduledMeetingLock)
            {
                scheduledMeetingCollection.Clear();
            }
            // Reset each call so the force-create button only shows when this call asks for it.
            ForceCreateButtonVisible = System.Windows.Visibility.Collapsed;
            if (forceCreate)
            {
                ForceCreateButtonVisible = System.Windows.Visibility.Visible;
            }
            foreach (var csm in scheduleList)
            {
                AppointmentViewModel item = new AppointmentViewModel(MelviNor.Client.Desktop.Application.Model.Data.Appointment.FromMeta(csm, repository.ApiService, false), repository);
                lock (scheduledMeetingLock)
                {
                    scheduledMeetingCollection.Add(item);
                }
            }
            // Shown only after the list is filled; the cancelled flag is reset through the field,
            // so no change notice is raised.
            IsVisible = System.Windows.Visibility.Visible;
            isCancelled = false;
        }
    }
}

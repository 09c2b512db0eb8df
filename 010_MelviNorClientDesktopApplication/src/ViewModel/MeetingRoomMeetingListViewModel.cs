using System;
using System.Collections.Generic;
using System.Reflection;


using log4net;

using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.ViewModel.Control;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// Represents the view model of the meetings held in a specific meeting room.
    /// </summary>
    class MeetingRoomMeetingListViewModel : ModelBase
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly Repository repository;

        #region ViewModel

        /// <summary>
        /// Meeting List to be referenced the handled appointment View 
        /// </summary>
        public AppointmentListViewModel AppointmentListViewModel { get; private set; }

        #endregion

        #region Appointment
        /// <summary>
        /// To find the selected appointment.
        /// </summary>
        private AppointmentViewModel selectedMeeting = null;

        #endregion

        #region Appointment Detail View Model
        /// <summary>
        /// Appointment for details to handled the meeting appointment detail.
        /// </summary>
        private AppointmentDetailViewModel appointmentDetailViewModel = null;

        #endregion

        #region Room Data
        /// <summary>
        /// GUID field to handled the unique ID for a room.
        /// </summary>
        private Guid roomID = default(Guid);

        #endregion

        #region Properties
        /// <summary>
        /// Selected Meeting View model is used to handle a named Selected meeting view.
        /// </summary>
        public AppointmentViewModel SelectedMeeting
        {
            get
            {
                return selectedMeeting;
            }
            set
            {
                selectedMeeting = value;
                if (selectedMeeting != null)
                {
                    // A new edit view model is built on each non-null selection; clearing the
                    // selection leaves the last detail in place.
                    this.AppointmentDetailViewModel = AppointmentDetailViewModel.CreateEdit(repository, selectedMeeting.Appointment);
                }
                OnPropertyChanged("SelectedMeeting");
            }
        }


        /// <summary>
        /// Appointment Detail is named View Model.
        /// </summary>
        public AppointmentDetailViewModel AppointmentDetailViewModel
        {
            get
            {
                return appointmentDetailViewModel;
            }

            set
            {
                appointmentDetailViewModel = value;

                OnPropertyChanged("AppointmentDetailViewModel");
            }
        }

        /// <summary>
        /// Meeting Room ID to handle the unique to the meeting.
        /// </summary>
        public Guid RoomID
        {
            get { return roomID; }
            set
            {
                roomID = value;
                OnPropertyChanged("RoomID");
            }
        }

        /// <summary>
        /// Handle the Items Count to handled the items record.
        /// </summary>
        public int ItemCount
        {
            get
            {
                // Always 0; it does not count the appointments shown.
                return 0;
            }
        }
        /// <summary>
        /// Original page size to display the records.
        /// </summary>
        public int pageSize = 10;
        #endregion

        /// <summary>
        /// Initialize an instance of a MeetingRoomMeetingListViewModel.
        /// </summary>
        /// <param name="repository">The repository to access the database.</param>
        /// <param name="roomID">The id of the meeting room handled in the view model.</param>
        public MeetingRoomMeetingListViewModel(Repository repository, Guid roomID)
        {
            this.repository = repository;
            this.RoomID = roomID;
            // The room ID string scopes the appointment list to this room; scheduled counts are
            // fixed at 20 for default and search.
            AppointmentListViewModel = new AppointmentListViewModel(repository, pageSize, false, RoomID.ToString(), searchPageSize: 20, loadPageSize: 20);
        }

        internal void Refresh()
        {
            // Null arguments to the search control reload the room's appointments without a term.
            this.AppointmentListViewModel.SearchControlViewModel.Search(null, null);
        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }
    }
}

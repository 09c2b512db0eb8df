using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.MeetingController;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using JoinResponseData = ProtoBuf.Message.JoinResponseData;
using JoinStatus = ProtoBuf.Message.JoinStatus;

namespace MelviNor.Client.Desktop.Application.TestClient
{
    /// <summary>
    /// A meeting joined without any window, for the test client: the meeting controller is
    /// reserved (or handed over by the guest login), connected and joined; the shared files
    /// and this client's participant come from the join response, and the edits of the shared
    /// notes that arrive are applied to the files' pages.
    /// </summary>
    class TestMeetingModel
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IAPIService apiService;
        private readonly HeadlessContentEventListener contentEventListener = new HeadlessContentEventListener();

        public TestMeetingModel(IAPIService apiService)
        {
            this.apiService = apiService;
            Files = new List<FileBase>();
        }

        public IMeetingControllerClient MCClient { get; private set; }

        public List<FileBase> Files { get; private set; }

        public ParticipantBase Self { get; private set; }

        /// <summary>
        /// Joins as the user logged in with the api service.
        /// </summary>
        public async Task<JoinStatus> JoinMeeting(Guid meetingId)
        {
            var reserved = await apiService.ReserveMeetingController(meetingId.ToString());
            if (reserved.HasError)
            {
                logger.Error(reserved.Exception);
                return JoinStatus.JoinError;
            }

            return await ConnectAndJoin(meetingId, reserved.Result.Host, reserved.Result.Port, reserved.Result.EncryptionKey,
                new Guid(apiService.SessionID), new Guid(apiService.UserID));
        }

        /// <summary>
        /// Joins as a guest invited by email with an access code.
        /// </summary>
        public async Task<JoinStatus> JoinMeetingGuest(string email, string accessCode)
        {
            var login = await apiService.GuestLogin(null, email, accessCode, true, true);
            if (login.HasError)
            {
                logger.Error(login.Exception);
                return JoinStatus.JoinError;
            }

            var guest = login.Result;
            return await ConnectAndJoin(new Guid(guest.MeetingId), guest.MeetingServerName, guest.MeetingServerPort, guest.EncryptionKey,
                new Guid(guest.SessionId), new Guid(guest.GuestId));
        }

        /// <summary>
        /// Joins, under a name, as a guest of the meeting a meeting key opens.
        /// </summary>
        public async Task<JoinStatus> JoinMeetingKeyGuest(string guestName, string meetingKey)
        {
            var added = await apiService.AddGuestsToMeetingByKey(new MeetingKeyGuestMeta(meetingKey, null, guestName, Guid.NewGuid().ToString(), null));
            if (added.HasError)
            {
                logger.Error(added.Exception);
                return JoinStatus.JoinError;
            }

            var reserved = await apiService.ReserveMeetingController(added.Result.MeetingId);
            if (reserved.HasError)
            {
                logger.Error(reserved.Exception);
                return JoinStatus.JoinError;
            }

            return await ConnectAndJoin(new Guid(added.Result.MeetingId), reserved.Result.Host, reserved.Result.Port, reserved.Result.EncryptionKey,
                new Guid(added.Result.SessionId), new Guid(added.Result.GuestId));
        }

        public void LeaveMeeting()
        {
            if (MCClient == null)
            {
                return;
            }

            MCClient.UpdateNotePageItemsNotificationReceived -= MCClient_UpdateNotePageItemsNotificationReceived;
            MCClient.LeaveMeeting();
            MCClient.Disconnect();
        }

        private async Task<JoinStatus> ConnectAndJoin(Guid meetingId, string host, string port, string encryptionKey, Guid sessionId, Guid selfId)
        {
            MCClient = new MeetingControllerClient(logger);
            JoinResponseData response;
            try
            {
                MCClient.Connect(host, int.Parse(port), sessionId, apiService.ProxyCredentials);
                response = await MCClient.JoinMeeting(meetingId, Guid.NewGuid().ToString(), new Guid(encryptionKey));
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                MCClient.Disconnect();
                return JoinStatus.JoinError;
            }

            if (response.StatusCode != JoinStatus.JoinSuccess)
            {
                MCClient.Disconnect();
                return response.StatusCode;
            }

            Self = FindSelf(response.ParticipantList, selfId);
            bool isFacilitator = Self != null && Self.IsFacilitator;
            Files = response.Files.Select(f => FileBase.FromProtoBuf(f, isFacilitator, apiService, contentEventListener)).ToList();
            MCClient.UpdateNotePageItemsNotificationReceived += MCClient_UpdateNotePageItemsNotificationReceived;
            return JoinStatus.JoinSuccess;
        }

        private ParticipantBase FindSelf(IEnumerable<ProtoBuf.Message.Participant> participants, Guid selfId)
        {
            foreach (var p in participants)
            {
                if (p.UserType == ProtoBuf.Message.UserType.Guest)
                {
                    var guest = p.ToGuestParticipant();
                    if (guest.Guest.ID == selfId)
                    {
                        return guest;
                    }
                }
                else
                {
                    var user = p.ToParticipant(MCClient.SessionId);
                    if (user.User.ID == selfId)
                    {
                        return user;
                    }
                }
            }

            return null;
        }

        private void MCClient_UpdateNotePageItemsNotificationReceived(object sender, UpdateNotePageItemsNotificationEventArgs e)
        {
            var page = Files.SelectMany(f => f.ShareNotes)
                .Where(n => n.NoteId == e.NoteId)
                .SelectMany(n => n.Pages)
                .FirstOrDefault(p => p.PageGuid == e.NotePageId);
            if (page != null)
            {
                page.UpdateNotePageItems(e.Delta);
            }
        }

        /// <summary>
        /// Nothing of a note is shown here, and no note is created.
        /// </summary>
        private class HeadlessContentEventListener : DefaultNoteTextItemEventListener, IContentEventListener
        {
            public INotePageEventListener NotePageEventListener
            {
                get { return this; }
            }

            public INoteTextItemEventListener TextItemEventListener
            {
                get { return this; }
            }

            public INoteImageItemEventListener ImageItemEventListener
            {
                get { return this; }
            }

            public void CreateNote(Note note, Action<bool> callBack)
            {
                callBack(false);
            }

            public void OnNotePageCreated(NotePage page)
            {
            }

            public void OnNoteImageItemCreated(NoteImageItem item)
            {
            }
        }
    }
}

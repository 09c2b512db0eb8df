/*
 * Applies the server's join response to the meeting model and handles the voice-meeting and
 * navigation notifications that follow it. JoinResponseReceived runs its work on the WPF
 * dispatcher: it copies appointment, recording and multiple-join settings, rebuilds the
 * participant list (which sets Self), merges files, derives the meeting status and switches the UI
 * mode, then replays presenter, raise-hand, guest, chat, annotation and local-record state. The
 * returned task completes once that dispatched work has finished or failed. Voice-meeting messages
 * update participants' present and talking flags on a snapshot of the list, and navigation
 * notifications are marshalled to the UI thread and ignored while the local participant mode can
 * navigate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ProtoBuf.Message;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Model.State.PartcipantMode;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.MeetingController.Helper;
using MelviNor.Client.TOZoomTile;
using MelviNor.Client.TOZoomTile.Models;
using MelviNor.Client.Utilities;
using Participant = ProtoBuf.Message.Participant;
using UserType = ProtoBuf.Message.UserType;

namespace MelviNor.Client.Desktop.Application.Model;

internal partial class MeetingModel
{
    /// <summary>
    /// Queues a placeholder upload for a notes file in Converting status with sharing enabled and
    /// no original local path; it only goes into AddingFiles, not into Files.
    /// </summary>
    public void AddingWhiteboard(FileBase file)
    {
        var upload = new UploadFile(file.CurrentUserId)
        {
            Status = ConversionStatusType.Converting,
            FileGuid = file.FileGuid,
            FileName = file.FileName,
            FileCategory = FileCategory.Notes,
            UploadStatus = new UploadStatus(),
            ShareEnabled = true,
            OriginalFilePath = String.Empty
        };

        AddingFiles.Add(upload);
    }

    /// <summary>
    /// Moves an existing participant, matched by ParticipantId, to the given index, or inserts the
    /// given one there if none matches. When a match exists, the instance already in the list is
    /// kept and the passed object is ignored. Example: a match at index 3 with position 1 is
    /// removed, which shifts the others, then inserted at 1, so the former items 1 and 2 end up at
    /// 2 and 3.
    /// </summary>
    void UpdateParticipants(ParticipantBase participant, int position)
    {
        var foundParticipant =
            Participants.FirstOrDefault(
                p => p.ParticipantId == participant.ParticipantId);
        if (foundParticipant != null)
        {
            if (Participants.IndexOf(foundParticipant) != position)
            {
                Participants.Remove(foundParticipant);
                Participants.Insert(position, foundParticipant);
            }
        }
        else
        {
            Participants.Insert(position, participant);
        }
    }

    /// <summary>
    /// The TaskCompletionSource is completed in the finally block, so a caller awaiting this task
    /// resumes after the dispatched work, whether it succeeded or threw; the result is always true
    /// and errors are only logged.
    /// </summary>
    Task JoinResponseReceived(JoinResponseData responseData, bool isReconnect = false)
    {
        var ts = new TaskCompletionSource<bool>();
        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            try
            {
                // As with the Win32 call of the same name, ES_CONTINUOUS keeps the display and
                // system awake until the state is changed again, not just for one timer period.
                KernelWrapper.SetThreadExecutionState(ExecutionState.ES_CONTINUOUS |
                                                      ExecutionState.ES_DISPLAY_REQUIRED |
                                                      ExecutionState.ES_SYSTEM_REQUIRED);
                Appointment = ProtoBufHelper.ToAppointment(responseData.BasicDetails, responseData.ParticipantList,
                    responseData.ConferenceData.ConferenceType, MCClient.SessionId);
                SharedAccessCode = responseData.SharedAccessCode;

                EnableVideoRecord = responseData.EnableVideoRecord;
                EnableConnectTVConference = responseData.EnableConnectTVConference;

                // RecordingProfile is only overwritten while recording; when recording is off it
                // keeps whatever value it had before.
                if (responseData.RecordNotification != null)
                {
                    IsRecording = responseData.RecordNotification.IsRecording;
                    if (IsRecording)
                    {
                        RecordingProfile = responseData.RecordNotification.Profile;
                    }
                }

                InitConferenceControl(responseData.ConferenceData);

                // The multiple-join values change only when the configuration allows more than one
                // client per user and both fields are present; otherwise the values from an
                // earlier response stay.
                if (repository.ConfigModel.MaxClientPerUser > 1 &&
                                        responseData.ClientID != null &&
                                        responseData.MultipleJoin != null)
                {
                    MultipleJoinClientID = responseData.ClientID.ToGuid();
                    UseConferencingInMultipleJoin = responseData.MultipleJoin.UseConferencingInMultipleJoin;
                }

                OldClientID = responseData.ClientID.ToGuid();
                CollabMode = responseData.Collaborate;
                MeetingMode = responseData.MeetingMode.ToLocalType();

                // Must run before Files.Update below, because building each file reads
                // Self.IsFacilitator and Self is assigned while loading participants; the
                // guest-request lookup further down also searches this list.
                InitLoadParticipants(responseData.ParticipantList);
                CanShowParticipants = responseData.ParticipantListVisible;

                // Only voice conferences announce the join and wire up VoiceControlModel with the
                // client, events, request flag and video data; every other type is recorded as
                // Unknown.
                if (Appointment.ConferenceType == ConferenceType.Voice)
                {
                    ConferenceType = ConferenceType.Voice;
                    JoinMeetingEvent.RaiseEvent(this);
                    if (VoiceControlModel != null)
                    {
                        VoiceControlModel.SetMeetingControllerClient(MCClient);
                        RegisterEvent(VoiceControlModel);
                        VoiceControlModel.SetRequestOn(responseData);
                        VoiceControlModel.SetVideoInformation(responseData);
                    }
                }
                else
                {
                    ConferenceType = ConferenceType.Unknown;
                }

                // Files are rebuilt from the response using the current facilitator flag. Both
                // callbacks attach the matching private note to the incoming file; in the
                // two-argument callback the existing entry f1 is then updated from the incoming
                // f2, with IsIdentical deciding which pairs match.
                Files.Update(responseData.Files.Select(f => FileBase.FromProtoBuf(f, Self.IsFacilitator, apiService, this)).ToList(),
                    f0 =>
                    {
                        AttachPrivateNoteToFile(privateNotes, f0);
                    },
                    (f1, f2) =>
                    {
                        AttachPrivateNoteToFile(privateNotes, f2);
                        f1.Update(f2);
                    },
                    (f1, f2) => f1.IsIdentical(f2)
                );

                // Due to the bad connectivity network, the first join response may retrun without callid in timespan. So that I can't judge
                // whether this meeting is from joined to started or from started to ended simply. 
                
                if (responseData.StartTime == null)
                {
                   // joined or ended
                    if (isReconnect == false)
                    {
                        // Fresh join with no start time: if this model already saw the meeting as
                        // Started, the missing start time means it has ended; otherwise the user
                        // has joined before the start.
                        if (MeetingStatus == MeetingStatusType.Started)
                        {
                            MeetingStatus = MeetingStatusType.Ended;
                        }
                        else
                        {
                            MeetingStatus = MeetingStatusType.Joined;
                        }

                    }
                    else
                    {
                        // On reconnect the earlier IsMeetingStarted flag decides instead of the
                        // current status. Example: started before the drop and no start time now
                        // gives Ended.
                        if (IsMeetingStarted)
                        {
                            MeetingStatus = MeetingStatusType.Ended;
                        }
                        else
                        {
                            MeetingStatus = MeetingStatusType.Joined;
                        }
                    }
                }
                else
                {
                    // Any start time in the response means the meeting is running, whatever the
                    // earlier status.
                    MeetingStatus = MeetingStatusType.Started;
                }
                                

                // Each status switches the view mode; only Joined and Started also restore
                // navigation.
                switch (MeetingStatus)
                {
                    case MeetingStatusType.Joined:
                        ChangeToWaitMode();
                        // Before the start, the first accessible non-notes file is shown, falling
                        // back to the first accessible file of any category (a notes file).
                        var firstFile = Files.Where(f => f.CanAccess).FirstOrDefault(f => f.FileCategory != FileCategory.Notes) ??
                                        Files.Where(f => f.CanAccess).FirstOrDefault();
                        if (firstFile != null)
                        {
                            // Media files have no page to show, so Guid.Empty is passed; other
                            // files open on their first page with the full view box (0,0,1,1) and
                            // the server's freeze pane.
                            if (firstFile is MediaFile)
                            {
                                OnDocumentNavigationChanged(firstFile, Guid.Empty, new Rect(0, 0, 1, 1), null);
                            }
                            else
                            {
                                var firstPage = firstFile.Pages.First();
                                OnDocumentNavigationChanged(firstFile, firstPage.PageGuid, new Rect(0, 0, 1, 1), responseData.Navigation.FreezePane.ToNullableRect());
                            }
                        }
                        // A reconnect before the start cannot be mid-join into a voice meeting, so
                        // a Joining voice panel is reset to Ended.
                        if (isReconnect)
                        {  
                          if (this.VoiceControlModel.VoicePanelStatus.Equals(VoicePanelStatusType.vJoining))
                          {
                              this.VoiceControlModel.VoicePanelStatus = VoicePanelStatusType.vEnded;
                          }
                        }
                        break;
                    case MeetingStatusType.Started:
                        ChangeToNormalMode();
                        // The server's navigation is restored as is; if its file id matches no
                        // file, displayFile is null and is passed on that way.
                        var navigation = responseData.Navigation;
                        var displayFileGuid = navigation.FileId.ToGuid();
                        var displayFile = Files.FirstOrDefault(f => f.FileGuid == displayFileGuid);
                        OnDocumentNavigationChanged(displayFile, navigation.PageId.ToGuid(), navigation.ViewBox.ToRect(), navigation.FreezePane.ToNullableRect());
                        this.VoiceControlModel.VideoConfigModel.GetVideoConfig();
                        
                            // Asks for confirmation only when conferencing is used in multiple
                            // join, the server has a request on, auto-join is off and the voice
                            // panel is idle.
                            if (UseConferencingInMultipleJoin && responseData.ConferenceData.IsRequestOn &&
                                !responseData.ConferenceData.VideoAutoJoin &&
                                VoiceControlModel.VoicePanelStatus == VoicePanelStatusType.vEnded)
                            {
                                VoiceControlModel.VoicePanelStatus = VoicePanelStatusType.vConfirm;
                            }
                        // A reconnect that interrupted a voice join restarts the conference as a
                        // reconnect and leaves the switch, so the auto-join below does not start
                        // it a second time.
                        if (isReconnect)
                        {
                            if (VoiceControlModel.VoicePanelStatus.Equals(VoicePanelStatusType.vJoining))
                            {
                                StartConference(isReconnect);
                                break;
                            }
                        }
                         // Auto-join starts the conference as a fresh start, not a reconnect.
                         if (VoiceControlModel.VideoAutoJoin)
                         {
                              StartConference(false);
                              App.logger.DebugFormat("VoiceMeetingProcess from JoinResponseReceived");
                         }
                        break;
                    case MeetingStatusType.Ended:
                        ChangeToEndMode();
                        break;
                }

                // With no raise-hand presenter, a non-empty directly nominated presenter is
                // nominated again, with its client id when the response carries one.
                var raiseHandPresenter = responseData.RaiseHandPresenter.ToGuid();
                if (raiseHandPresenter == Guid.Empty && responseData.DirectNominatedPresenter != null)
                {
                    if (!responseData.DirectNominatedPresenter.ToGuid().Equals(Guid.Empty))
                    {
                        Guid? directNominatedPresenterClientID = null;
                        if (responseData.DirectNominatedPresenterClientID != null)
                        {
                            directNominatedPresenterClientID =
                                responseData.DirectNominatedPresenterClientID.ToGuid();
                        }

                        ParticipantMode.DirectNominate(responseData.DirectNominatedPresenter.ToGuid(), null,
                            directNominatedPresenterClientID);
                    }
                }

                // The client-level raise-hand list wins; the participant-only list is read only
                // when that one is null or empty, and its entries carry no client id.
                if (responseData.RaiseHandParticipantClientList != null &&
                    responseData.RaiseHandParticipantClientList.Count > 0)
                {
                    foreach (var raiseHandParticipant in responseData.RaiseHandParticipantClientList)
                    {
                        ParticipantMode.RaiseHand(raiseHandParticipant.ParticipantID.ToGuid(),
                            raiseHandParticipant.ClientID.ToGuid());
                    }
                }
                else if (responseData.RaiseHandParticipantList != null &&
                         responseData.RaiseHandParticipantList.Count > 0)
                {
                    foreach (var raiseHandParticipant in responseData.RaiseHandParticipantList)
                    {
                        ParticipantMode.RaiseHand(raiseHandParticipant.ToGuid(), null);
                    }
                }

                // For a raise-hand presenter, the raise hand, the step back of the directly
                // nominated presenter and the approval are replayed in that order, each with the
                // same optional client id.
                if (raiseHandPresenter != Guid.Empty)
                {
                    Guid? raiseHandPresenterClientID = null;
                    if (responseData.RaiseHandPresenterClientID != null)
                    {
                        raiseHandPresenterClientID = responseData.RaiseHandPresenterClientID.ToGuid();
                    }

                    ParticipantMode.RaiseHand(raiseHandPresenter, raiseHandPresenterClientID);
                    ParticipantMode.StepBackAsPresenter(
                        responseData.DirectNominatedPresenter.ToGuid(),
                        raiseHandPresenterClientID);
                    ParticipantMode.ApprovedRaiseHand(responseData.RaiseHandPresenter.ToGuid(),
                        raiseHandPresenterClientID);
                }

                // Guest Join request notification
                if (responseData.GuestJoinRequestNotificationList != null)
                {
                    // Requests are raised only for guests already in Participants, which was
                    // rebuilt above; requests with no matching participant are dropped. The event
                    // arguments are built through a factory passed to RaiseEvent.
                    foreach (var requestPending in responseData.GuestJoinRequestNotificationList)
                    {
                        var participant =
                            Participants.FirstOrDefault(p =>
                                p.ParticipantId == requestPending.ParticipantId.ToGuid());
                        if (participant != null)
                        {
                            GuestJoinRequestNotification.RaiseEvent(this,
                                () => new GuestJoinRequestNotificationEventArgs(participant.ParticipantId,
                                    requestPending.GuestName));
                        }
                    }
                }

                // Chat counts as enabled exactly when the response has a chat section, and only
                // then are its details loaded.
                IsChatEnabled = responseData.Chat != null;
                if (IsChatEnabled)
                {
                    InitLoadChatDetails(responseData.Chat);
                }

                InitLoadAppShareNoteInfo(responseData.ScreenSharingAnnotationData);

                // Local recording state is restored last and is told whether this is a reconnect.
                InitLocalRecord(responseData.LocalRecordSetting, responseData.LocalRecordStatus,
                    responseData.LocalVideoRecordSetting, isReconnect);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            finally
            {
                ts.TrySetResult(true);
            }
        }));

        return ts.Task;
    }

    /// <summary>
    /// Initializes a tile source for every page of each file that has a web resource URI, one page
    /// at a time, then starts the shared tile cache with doneAction. If an Initialize call throws,
    /// the exception propagates and the cache precache is not started.
    /// </summary>
    public async Task StartPrecacheZoomTile(IList<FileBase> files, Action doneAction)
    {
        foreach (var f in files.Where(f => f.WebResourceUri != null))
        {
            var source = f.WebResourceUri;
            {
                var pages = f.Pages;
                foreach (var p in pages)
                {
                    await new TOZoomTileSource(source, p.PageGuid.ToString(), p.PageOrder, repository.ApiService).Initialize();
                }
            }
        }

        TileCacheManager.Instance.StartPrecache(doneAction);
    }

    /// <summary>
    /// Rebuilds Participants from scratch and sets Self to the entry whose user or guest id matches
    /// the signed-in user; if none matches, Self keeps its earlier value. TV-conference entries
    /// never become Self, and user types other than Normal and Guest are skipped. Listeners are
    /// notified once, after the whole list is loaded.
    /// </summary>
    void InitLoadParticipants(IEnumerable<Participant> participantList)
    {
        DebugLogger("MeetingModel, InitLoadParticipants");
        // new Guid throws a FormatException if UserID is not in a GUID format; the comparisons
        // below use this parsed value.
        var currentUserId = new Guid(apiService.UserID.ToLower());
        Participants.Clear();
        foreach (var p in participantList)
        {
            switch (p.UserType)
            {
                case UserType.Normal:
                    if (p.IsTVConference)
                    {
                        var tvParticipant = ProtoBufHelper.ToTVConferenceParticipant(p);
                        Participants.Add(tvParticipant);
                    }
                    else
                    {
                        // The tenant directory setting only chooses which converter builds a
                        // normal participant; the current-user handling is the same in both
                        // branches.
                        if (ConfigModel.IsTenantUserDirectoryEnabled)
                        {
                            var p2 = ProtoBufHelper.ToUserDirectoryParticipant(p, MCClient.SessionId);
                            if (p2.User.ID == currentUserId)
                            {
                                Self = p2;
                                p2.IsSelected = true;
                                p2.IsCurrentUser = p2.User.ID == currentUserId;
                            }

                            Participants.Add(p2);
                        }
                        else
                        {
                            var p2 = ProtoBufHelper.ToParticipant(p, MCClient.SessionId);
                            if (p2.User.ID == currentUserId)
                            {
                                Self = p2;
                                p2.IsSelected = true;
                                p2.IsCurrentUser = p2.User.ID == currentUserId;
                            }
                            Participants.Add(p2);
                        }
                    }
                    break;
                case UserType.Guest:
                    var p3 = ProtoBufHelper.ToGuestParticipant(p);
                    // Guests are matched on their guest id, and only IsSelected is set for them,
                    // not IsCurrentUser.
                    if (p3.Guest.ID == currentUserId)
                    {
                        Self = p3;
                        p3.IsSelected = true;
                    }

                    Participants.Add(p3);
                    break;
            }
        }

        FireParticipantsChanged();
    }

    /// <summary>
    /// Messages that fail validation are ignored. The handler runs on the raising thread, not
    /// through the dispatcher, and iterates a copy of Participants so that changes to the
    /// collection do not break the loops. Each event type is cast to its own message class.
    /// </summary>
    void MCClient_VoicemeetingMessageReceived(object sender, VoicemeetingMessageEventArgs e)
    {
        if (!e.voicemeetingMessage.ValidateMessage)
        {
            return;
        }
        var participants = Participants.ToList();
        switch (e.voicemeetingMessage.EventType)
        {
            // Marks every participant found in the active list as present with its talking state;
            // participants missing from the list keep their previous flags.
            case QUATELIOControl.Model.QUATELIOEventType.QUATELIO_EVENT_ACTIVEUSERLIST:
                var userList = (QUATELIOControl.Model.QUATELIOMessageActiveUserList)e.voicemeetingMessage;
                foreach (var uctMember in participants)
                {
                    foreach (var user in userList.UserList)
                    {
                        if (user.UserGuid.Equals(uctMember.ParticipantId))
                        {
                            uctMember.IsVoicemeetingPresent = true;
                            uctMember.IsVoicemeetingTalking = user.Talking;
                            break;
                        }
                    }
                }
                break;
            // Marks only the first participant with the joining user's id as present.
            case QUATELIOControl.Model.QUATELIOEventType.QUATELIO_EVENT_CONFBRIDGEJOIN:
                var joinUser = (QUATELIOControl.Model.QUATELIOMessageConfbridgeJoin)e.voicemeetingMessage;
                foreach (var uctMember in participants)
                {
                    if (joinUser.UserGuid.Equals(uctMember.ParticipantId))
                    {
                        uctMember.IsVoicemeetingPresent = true;
                        break;
                    }
                }
                break;
            // Leaving clears both present and talking for the matching participant.
            case QUATELIOControl.Model.QUATELIOEventType.QUATELIO_EVENT_CONFBRIDGELEAVE:
                var leaveUser = (QUATELIOControl.Model.QUATELIOMessageConfbridgeLeave)e.voicemeetingMessage;
                foreach (var uctMember in participants)
                {
                    if (leaveUser.UserGuid.Equals(uctMember.ParticipantId))
                    {
                        uctMember.IsVoicemeetingPresent = false;
                        uctMember.IsVoicemeetingTalking = false;
                        break;
                    }
                }
                break;

            // Updates the talking flag and raises TalkingNotification only when someone other than
            // Self starts talking, not when talking stops.
            case QUATELIOControl.Model.QUATELIOEventType.QUATELIO_EVENT_CONFBRIDGETALKING:
                var talingUser = (QUATELIOControl.Model.QUATELIOMessageConfbridgeTalking)e.voicemeetingMessage;
                foreach (var uctMember in participants)
                {
                    if (talingUser.UserGuid.Equals(uctMember.ParticipantId))
                    {
                        uctMember.IsVoicemeetingTalking = talingUser.TalkingStatus;
                        if (Self.ParticipantId != uctMember.ParticipantId && uctMember.IsVoicemeetingTalking)
                        {
                            TalkingNotification.RaiseEvent(this, uctMember);
                        }

                        break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Resets both voice-meeting flags on every participant; a copy of the list is iterated.
    /// </summary>
    public void ClearVoicemeetingParticipantsStatus()
    {
        foreach (var uctMember in Participants.ToList())
        {
            uctMember.IsVoicemeetingPresent  = false;
            uctMember.IsVoicemeetingTalking  = false;
        }
    }

    /// <summary>
    /// Runs on the UI thread and is ignored while ParticipantMode.CanNavigate is true, so server
    /// navigation only moves the view of participants who cannot navigate.
    /// </summary>
    void MCClient_NavigateNotificationReceived(object sender, NavigateNotificationEventArgs e)
    {
        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            if (ParticipantMode.CanNavigate)
            {
                return;
            }

            OnNavigateNotificationReceived(e);
        }));
    }

    /// <summary>
    /// An unknown file id is logged and dropped. Documents use the full navigation; media with
    /// notes keep the page id but get an empty view box and no freeze pane, media without notes
    /// also drop the page id. Other file types are ignored.
    /// </summary>
    void OnNavigateNotificationReceived(NavigateNotificationEventArgs navigation)
    {
        var f0 = Files.FirstOrDefault(f => f.FileGuid == navigation.FileId);
        if (f0 == null)
        {
            logger.ErrorFormat("navigated file(id:{0}) is null.", navigation.FileId);
            return;
        }

        switch (f0.FileType)
        {
            case FileType.Document:
                OnDocumentNavigationChanged(f0, navigation.PageId, navigation.ViewBox, navigation.FreezePane);
                break;
            case FileType.Media:
                if ((f0 as MediaFile).IsMediaWithNote)
                {
                    DebugLogger("MeetingModel, OnNavigateNotificationReceived, media with notes");
                    OnDocumentNavigationChanged(f0, navigation.PageId, Rect.Empty, null);
                }
                else
                {
                    DebugLogger("MeetingModel, OnNavigateNotificationReceived, media w/o notes");
                    OnDocumentNavigationChanged(f0, Guid.Empty, Rect.Empty, null);
                }
                break;
        }
    }

    /// <summary>
    /// Uses the same CanNavigate guard as document navigation; the file lookup may yield null,
    /// which is passed to OnMediaNavigationChanged together with the converted play state and
    /// position.
    /// </summary>
    void MCClient_MediaNavigateNotificationReceived(object sender, MediaNavigateNotificationEventArgs e)
    {
        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            if (ParticipantMode.CanNavigate)
            {
                return;
            }

            var navigation = e;
            {
                var file = Files.FirstOrDefault(f => f.FileGuid == navigation.FileId);
                OnMediaNavigationChanged(navigation.Operation.ToMediaPlayState(), file, navigation.Position, false);
            }
        }));
    }
}

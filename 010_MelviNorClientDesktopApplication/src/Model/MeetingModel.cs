/*
 * Keeps the meeting model's state for screen-share annotations, desktop screenshots, chat and
 * conference controls, and passes traffic between the meeting controller client and the views.
 * Incoming notifications are moved onto the WPF application dispatcher and raised again as model
 * events, and outgoing requests go straight to MCClient. Chat notifications that arrive before
 * InitLoadChatDetails has run are held, one per kind, and replayed once the chat list exists.
 * Video auto-switching toggles send their request without waiting for it. A failed response puts
 * the previous flags back through UI-only setters that send nothing to the server. The remaining
 * fields hold state that other members of the class share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View;
using MelviNor.Client.Desktop.Application.ViewModels;
using MelviNor.Client.MeetingController;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.MeetingController.Helper;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;
using NavigateData = MelviNor.Client.Desktop.Application.Model.Data.NavigateData;
using Note = MelviNor.Client.Desktop.Application.Model.Data.Note;
using Participant = MelviNor.Client.Desktop.Application.Model.Data.Participant;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;
using System.Windows.Interop;
using System.Windows.Ink;



using System.Windows.Media.Animation;
using MelviNor.Client.RestApiClient.MetaData;
using System.Security.Cryptography;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.Desktop.Application.Model.State.PartcipantMode;
using MelviNor.Client.Desktop.Application.Model.State;
using System.ServiceModel;
using log4net;
using ProtoBuf;
using ProtoBuf.Message;
using NoteTextItem = MelviNor.Client.Desktop.Application.Model.Data.NoteTextItem;

namespace MelviNor.Client.Desktop.Application.Model
{
    partial class MeetingModel : ModelBase, IAppShareModeEventListener, IDesktopCaptureEventListener, IFootnoteController, ILinkEventListener, ILocalRecordController, IWV2AudioRecordingController, ISurveyClientController, ICollaborationEventListener, INotePageItemsEventListener, IPageGuideController,
                         IFileOperationModelEventListener, ISyncAllEventListener, IChangeMeetingModeEventListener, ITOPageViewListener, VoiceEventListener,
                         Data.IMediaNavigateEventListener, Data.IUserOperateEventListener, ILaserPointerEventListener, Data.INavigateEventListener, Data.INoteImageItemEventListener,
                         Data.INoteItemEventListener, Data.IContentEventListener, Data.INoteEventListener, Data.INotePageEventListener,
                         Data.INoteTextItemEventListener, IToolbarController, IChatClientController, IBookmarkController

    {
        /// <summary>
        /// Backing field that InitLoadAppShareNoteInfo replaces with a new object on every call
        /// rather than updating in place.
        /// </summary>
        private AppShareNoteInfo appShareNoteInfo;
        #region IAppSharingController
        /// <summary>
        /// Raised exactly once per InitLoadAppShareNoteInfo call, whether or not annotation data
        /// was supplied.
        /// </summary>
        public event EventHandler<AppShareNoteInfo> AppShareNoteInfoReceived;

        public AppShareNoteInfo AppShareNoteInfo
        {
            get
            {
                return appShareNoteInfo;
            }
            set
            {
                appShareNoteInfo = value;
                // A single notification covers the swap of the whole info object, so bindings
                // re-read every field from the new instance.
                OnPropertyChanged("AppShareNoteInfo");
            }
        }

        /// <summary>
        /// Always starts from a new record whose AppSharingId is Guid.Empty. With null data,
        /// listeners therefore receive that empty record. Otherwise the record is filled with the
        /// share id, desktop size and annotation items before the event fires.
        /// </summary>
        private void InitLoadAppShareNoteInfo(ScreenSharingAnnotationData screenSharingAnnotationData)
        {
            AppShareNoteInfo = new AppShareNoteInfo() { AppSharingId = Guid.Empty };

            if (screenSharingAnnotationData != null)
            {
                // The server's share id is turned into a Guid through DataConvertHelper.ToGuid
                // before it is stored.
                AppShareNoteInfo.AppSharingId = DataConvertHelper.ToGuid(screenSharingAnnotationData.ScreenSharingId);
                AppShareNoteInfo.Height = screenSharingAnnotationData.DesktopHeight;
                AppShareNoteInfo.Width = screenSharingAnnotationData.DesktopWidth;
                AppShareNoteInfo.NoteItems = screenSharingAnnotationData.ScreenSharingAnnotationItemCollection;
                EventHandlerHelper.RaiseEvent(AppShareNoteInfoReceived, this, AppShareNoteInfo);
            }
            else
            {
                EventHandlerHelper.RaiseEvent(AppShareNoteInfoReceived, this, AppShareNoteInfo);
            }
        }
        #endregion

        #region IDesktopCaptureController
        /// <summary>
        /// RequestUploadFiles takes a list, so the single path is wrapped in one. Its callback
        /// receives the uploaded file id, raises the screenshot notification and pairs that id with
        /// the note in DesktopShareImageFileList. The pair stays there until
        /// RemoveDesktopImageFileInList drops it.
        /// </summary>
        public void UploadDesktopImage(string path, Note note)
        {
            List<string> filePaths = new List<string>();
            filePaths.Add(path);
            RequestUploadFiles(filePaths, true, (desktopFileID) =>
            {
                EventHandlerHelper.RaiseEvent(DesktopShareScreenShotNotification, this);
                DesktopShareImageFileList.Add(new DesktopShareCaptured() { DesktopFileID = desktopFileID, DesktopNote = note });
            });
        }
        /// <summary>
        /// Prefix for the shared note's name. For example, a meeting title "Weekly" produces the
        /// note name "Weekly_Share_Note" in AttachNoteToDesktopImage.
        /// </summary>
        public string DesktopSnapShotName
        {
            get
            {
                return this.Appointment.MeetingTitle;
            }
        }
        /// <summary>
        /// Runs on the UI dispatcher so the file and note objects are changed on the UI thread. It
        /// fetches the uploaded file's pages and loads them into the file, creates a note attached
        /// to the meeting, and writes the captured note's first page into it. Each return path,
        /// successful or not, removes the file's entry from DesktopShareImageFileList.
        /// </summary>
        private void AttachNoteToDesktopImage(FileBase desktopFile, Note note)
        {
            System.Windows.Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                var pageResp = await repository.ApiService.GetPages(desktopFile.FileGuid.ToString());
                if (pageResp.HasError)
                {
                    RemoveDesktopImageFileInList(desktopFile.FileGuid);
                    return;
                }

                // A successful response with no pages is handled the same way as an error, because
                // there is no page to carry the note.
                if (!pageResp.Result.Any())
                {
                    RemoveDesktopImageFileInList(desktopFile.FileGuid);
                    return;
                }

                // The file is tagged with this meeting before its pages are set from the server
                // result.
                desktopFile.SourceMeeting = MeetingId;
                await FileBase.SetPages(desktopFile, pageResp.Result, apiService);
                note.Name = DesktopSnapShotName + "_Share_Note";

                var noteResp = await apiService.CreateAndAttachNoteToMeeting(MeetingId.ToString(), desktopFile.FileGuid.ToString(), note.Name, false);
                if (noteResp.HasError)
                {
                    App.logger.ErrorFormat("AttachNoteToDesktopImage {0}", Strings.Note_CreateFailed);
                    RemoveDesktopImageFileInList(desktopFile.FileGuid);
                    return;
                }
                // The server returns the note id as a string, and new Guid throws FormatException
                // if that string is not a valid GUID. The id is set without a change notification.
                desktopFile.CurrentShareNote.UpdateNoteIdWithoutNotifyPropertyChange(new Guid(noteResp.Result.NoteId));
                var notePage = desktopFile.CurrentShareNote.Pages.FirstOrDefault();
                // The file's first share-note page is flagged as modified. It is then overwritten
                // with the captured note's first page, serialized by NoteToBasic64String.
                notePage.IsModified = true;
                await notePage.SaveNote(note.Pages.FirstOrDefault().NoteToBasic64String());
                RemoveDesktopImageFileInList(desktopFile.FileGuid);
            });
        }

        /// <summary>
        /// Removes only the first entry with a matching DesktopFileID. A missing id is a no-op, so
        /// calling it twice for the same file does no harm.
        /// </summary>
        private void RemoveDesktopImageFileInList(Guid id)
        {
            var file = DesktopShareImageFileList.FirstOrDefault(f => f.DesktopFileID == id);
            if (file == null) return;
            DesktopShareImageFileList.Remove(file);
        }
        private bool IsCurrentlyRemotelyDesktopCapture = false;
        private RemoteDesktopCaptureRequester RemoteDesktopCaptureRequester;
        public event EventHandler DesktopShareScreenShotNotification;
        private const string remoteDesktopFileName = "_Desktop.jpg";
        private const string remoteDesktopFileName1 = "_Desktop1.jpg";
        private IEnumerable<Window> TODWindows;
        #endregion

        #region ChatController
        /// <summary>
        /// Each of these chat events is raised on the UI dispatcher by the handlers below, never on
        /// the caller's thread.
        /// </summary>
        public event EventHandler<ChatMessageNotificationEventArgs> ChatMessageReceived;
        public event EventHandler<ChatInfoNotificationEventArgs> ChatIndividualReceived;
        public event EventHandler<ChatSendMessageStateNotificationEventArgs> ChatSendMessageStateChangeReceived;
        public event EventHandler<ChatCreateStateNotificationEventArgs> ChatCreateStateChangeReceived;
        public event EventHandler<ChatParticipantsNotificationEventArgs> ChatParticipantChangeReceived;
        public event EventHandler ChatIsLoaded;
        public event EventHandler<ChatMessageReceivedNotificationShowArgs> ChatMessageReceivedDisplayEvent;
        public event EventHandler<object[]> OpenChatMessageReceivedEvent;
        public event EventHandler ChatPanelIsOpened;
        /// <summary>
        /// Each holder keeps only the latest notification of its kind that arrived before the chat
        /// list was loaded. A later one overwrites an earlier one, so at most one of each kind is
        /// replayed.
        /// </summary>
        private ChatSendMessageStateNotificationEventArgs chatSendMessageStateNotifHolder; //loading fix
        private ChatMessageNotificationEventArgs chatMessageNotifHolder; //loading fix
        private ChatParticipantsNotificationEventArgs chatParticipantNotifHolder; //loading fix
        private ChatCreateStateNotificationEventArgs chatCreateStateNotifHolder; //loading fix
        private ChatInfoNotificationEventArgs chatInfoNotifHolder; //loading fix
        /// <summary>
        /// Set to true by InitLoadChatDetails. Until then, every chat notification handler stores
        /// its argument instead of raising an event.
        /// </summary>
        private bool IsChatLoaded = false; //loading fix

        public Data.Chat Chat
        {
            get
            {
                return chat;
            }
        }

        private bool isChatEnabled;
        public bool IsChatEnabled
        {
            get
            {
                return isChatEnabled;
            }
            set
            {
                isChatEnabled = value;
                OnPropertyChanged("IsChatEnabled");
            }
        }

        private bool canChatSendAndEditOption;
        public bool CanChatSendAndEditOption
        {
            get
            {
                return canChatSendAndEditOption;
            }
            set
            {
                canChatSendAndEditOption = value;
                OnPropertyChanged("CanChatSendAndEditOption");
            }
        }

        /// <summary>
        /// The chat request methods pass their arguments to MCClient and return its response
        /// unchanged. A null participant list is passed through as null.
        /// </summary>
        public async Task<ChatCreateResponseEventArgs> ChatCreateRequestAsync(List<Guid> id = null)
        {
            return await MCClient.ChatCreateRequestAsync(id);
        }

        public async Task<ChatSendMessageResponseEventArgs> ChatSendMessageRequestAsync(Guid chatId, string message)
        {
            return await MCClient.ChatSendMessageRequestAsync(chatId, message);
        }

        public async Task<ChatCreateStateChangedResponseEventArgs> ChatCreateStateChangedRequestAsync(ChatCreateState chatCreateState)
        {
            return await MCClient.ChatCreateStateChangedRequestAsync(chatCreateState);
        }

        public async Task<ChatSendMessageStateChangedResponseEventArgs> ChatSendMessageStateChangedRequestAsync(Guid? chatId, ChatSendMessageState chatSendMessageState)
        {
            return await MCClient.ChatSendMessageStateChangedRequestAsync(chatId, chatSendMessageState);
        }

        public async Task<UpdateChatReadResponseEventArgs> UpdateChatReadRequestAsync(Guid messageId)
        {
            return await MCClient.UpdateChatReadRequestAsync(messageId);
        }

        public bool IsExistingChat(Guid participantID)
        {
            // True when the chat lookup by participant id returns any chat object, and false when
            // it returns null.
            return Chat.IsExistingChatByParticipantID(participantID) != null;
        }

        /// <summary>
        /// Before the chat is loaded, the notification is stored and nothing is raised. Afterwards,
        /// BeginInvoke queues the event so subscribers run on the UI thread after this handler has
        /// returned.
        /// </summary>
        private void mc_ChatSendMessageStateChangedNotificationReceived(object sender, ChatSendMessageStateNotificationEventArgs e)
        {
            //loading fix
            if (!IsChatLoaded)
            {
                chatSendMessageStateNotifHolder = e;
                return;
            }

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                EventHandlerHelper.RaiseEvent(ChatSendMessageStateChangeReceived, this, e);
            }));
        }

        private void mc_ChatMessageNotificationReceived(object sender, ChatMessageNotificationEventArgs e)
        {
            //loading fix
            if (!IsChatLoaded)
            {
                // Replaces any message held earlier, so the replay in InitLoadChatDetails delivers
                // only the most recent one.
                chatMessageNotifHolder = e;
                return;
            }

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                EventHandlerHelper.RaiseEvent(ChatMessageReceived, this, e);
            }));
        }

        private void mc_ChatParticipantChangedNotificationReceived(object sender, ChatParticipantsNotificationEventArgs e)
        {
            //loading fix
            if (!IsChatLoaded)
            {
                chatParticipantNotifHolder = e;
                return;
            }

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                EventHandlerHelper.RaiseEvent(ChatParticipantChangeReceived, this, e);
            }));
        }

        private void mc_ChatCreateStateChangedNotificationReceived(object sender, ChatCreateStateNotificationEventArgs e)
        {
            //loading fix
            if (!IsChatLoaded)
            {
                chatCreateStateNotifHolder = e;
                return;
            }

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                EventHandlerHelper.RaiseEvent(ChatCreateStateChangeReceived, this, e);
            }));
        }

        /// <summary>
        /// Unlike the other chat handlers, this one checks the loaded flag inside an action queued
        /// at ContextIdle priority, so the check runs only after higher-priority dispatcher work. A
        /// chat id not yet in ChatList is added and flagged as newly created, and no event is
        /// raised. A known id raises ChatIndividualReceived with the original arguments.
        /// </summary>
        private async void mc_ChatInfoNotificationReceived(object sender, ChatInfoNotificationEventArgs e)
        {
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
            {
                DebugLogger($"MeetingModelChatController, mc_ChatInfoNotificationReceived");
                //loading fix
                if (!IsChatLoaded)
                {
                    chatInfoNotifHolder = e;
                    return;
                }

                // Converted from the protobuf form first so its ChatId can be matched against the
                // local list.
                var chatItem = ProtoBufHelper.ToChatInfo(e.ChatInfo);

                if (!Chat.ChatList.Any(c => c.ChatId == chatItem.ChatId))
                {
                    DebugLogger($"MeetingModelChatController, mc_ChatInfoNotificationReceived, IsNewlyCreatedChat");
                    DebugLogger($"MeetingModelChatController, mc_ChatInfoNotificationReceived, add to list");
                    chatItem.IsNewlyCreatedChat = true;
                    Chat.ChatList.Add(chatItem);
                    return;
                }
                DebugLogger($"MeetingModelChatController, mc_ChatInfoNotificationReceived, fire ChatIndividualReceived");
                // Raised directly on the delegate rather than through EventHandlerHelper, so at
                // least one subscriber must be attached at this point.
                ChatIndividualReceived(this, e);
            }));
        }

        /// <summary>
        /// Rebuilds ChatList from the server's chat, raises ChatIsLoaded and only then sets the
        /// loaded flag. It then replays the held notifications in a fixed order: send state,
        /// message, participants, create state, chat info. Because the flag is already true, each
        /// replay takes the dispatched path instead of being held again.
        /// </summary>
        private void InitLoadChatDetails(ProtoBuf.Message.Chat chat)
        {
            DebugLogger($"MeetingModelChatController, Chat TabCreation");

            // Cleared first so that loading again does not leave duplicate chat entries.
            Chat.ChatList.Clear();
            Chat.ChatCreateState = ProtoBufHelper.ToChat(chat).ChatCreateState;
            foreach (var item in chat.InfoList)
            {
                Chat.ChatList.Add(ProtoBufHelper.ToChatInfo(item));
            }

            DebugLogger($"MeetingModelChatController, chatCount: {Chat.ChatList.Count}");

            // ChatIsLoaded handlers run while the loaded flag is still false, so a chat
            // notification arriving during that window is still held and then replayed.
            EventHandlerHelper.RaiseEvent(ChatIsLoaded, this);

            IsChatLoaded = true; //loading fix
            //Notifications holder : method trigger after the Chat TabCreation is Done
            if (chatSendMessageStateNotifHolder != null)
            {
                mc_ChatSendMessageStateChangedNotificationReceived(this, chatSendMessageStateNotifHolder); //loading fix
            }

            if (chatMessageNotifHolder != null)
            {
                mc_ChatMessageNotificationReceived(this, chatMessageNotifHolder); //loading fix
            }

            if (chatParticipantNotifHolder != null)
            {
                mc_ChatParticipantChangedNotificationReceived(this, chatParticipantNotifHolder); //loading fix
            }

            if (chatCreateStateNotifHolder != null)
            {
                mc_ChatCreateStateChangedNotificationReceived(this, chatCreateStateNotifHolder); //loading fix
            }

            if (chatInfoNotifHolder != null)
            {
                // The chat-info handler checks the flag later on the dispatcher. The flag is
                // already true by then, so the held info is applied rather than stored again.
                mc_ChatInfoNotificationReceived(this, chatInfoNotifHolder); //loading fix
            }
        }

        /// <summary>
        /// These three methods only relay a view request as a model event. Other views subscribe to
        /// those events.
        /// </summary>
        public void ChatMessageReceivedDisplayNotification(ChatMessageReceivedNotificationShowArgs args)
        {
            EventHandlerHelper.RaiseEvent(ChatMessageReceivedDisplayEvent, this, args);
        }

        public void OpenChatMessageReceived(object[] chatMessageObj)
        {
            EventHandlerHelper.RaiseEvent(OpenChatMessageReceivedEvent, this, chatMessageObj);
        }
        public void RaiseChatPanelIsOpened()
        {
            EventHandlerHelper.RaiseEvent(ChatPanelIsOpened, this);
        }

        private void DebugLogger(string msg)
        {
        }
        #endregion

        #region ConferenceControlController
        /// <summary>
        /// Raised on the UI dispatcher by mc_ChatControlNotificationReceived.
        /// </summary>
        public event EventHandler<ChatControlNotificationEventArgs> ChatControlNotificationReceived;
        private ChatControlType chatControl;
        public ChatControlType ChatControl
        {
            get { return chatControl; }
            set
            {
                chatControl = value;
                base.OnPropertyChanged("ChatControl");
            }
        }

        private bool isMeetingScreenControlEnable;
        public bool IsMeetingScreenControlEnable
        {
            get { return isMeetingScreenControlEnable; }
            set
            {
                isMeetingScreenControlEnable = value;
                base.OnPropertyChanged("IsMeetingScreenControlEnable");
            }
        }

        private bool isMeetingScreenButtonVisible;
        public bool IsMeetingScreenButtonVisible
        {
            get { return isMeetingScreenButtonVisible; }
            set
            {
                isMeetingScreenButtonVisible = value;
                base.OnPropertyChanged("IsMeetingScreenButtonVisible");
            }
        }

        public VideoScreenSizeType InitialVideoScreenSize
        {
            get { return initialVideoScreenSize; }
            set
            {
                initialVideoScreenSize = value;
                base.OnPropertyChanged("InitialVideoScreenSize");
            }
        }

        private bool isVideoRequestOn;
        public bool IsVideoRequestOn
        {
            get { return isVideoRequestOn; }
            set
            {
                isVideoRequestOn = value;
                base.OnPropertyChanged("IsVideoRequestOn");
            }
        }

        private bool videoAutoSwitchingIsChecked;
        public bool VideoAutoSwitchingIsChecked
        {
            get { return videoAutoSwitchingIsChecked; }
            // The new value is committed once PublishVideoAutoSwitchingRequest has sent the
            // request. A failed response restores the previous state on the UI thread.
            set
            {
                // An unchanged value is ignored, so a binding that writes back the same value
                // sends no request.
                if (videoAutoSwitchingIsChecked != value)
                {
                    if (PublishVideoAutoSwitchingRequest(value))
                    {
                        videoAutoSwitchingIsChecked = value;
                        // Assigning these through their setters sends further requests. Enabling
                        // from an all-false state sends three requests in order: the auto-switch
                        // request (true, true, enabled), then (true, false) for the facilitator
                        // and (true, true) for the participant. The last two also carry enabled,
                        // because the field was already set above.
                        if (value)
                        {
                            FacilitatorIsChecked = true;
                            ParticipantIsChecked = true;
                        }
                        else
                        {
                            FacilitatorIsChecked = false;
                            ParticipantIsChecked = false;
                        }
                        OnPropertyChanged(nameof(VideoAutoSwitchingIsChecked));
                    }
                }
            }
        }

        private bool videoAutoSwitchingWaitingForResponse;
        public bool VideoAutoSwitchingWaitingForResponse
        {
            get { return videoAutoSwitchingWaitingForResponse; }
            set
            {
                SetProperty(ref videoAutoSwitchingWaitingForResponse, value);
            }
        }

        /// <summary>
        /// These three helpers write the backing fields and raise notifications without going
        /// through the public setters. Applying server state or a rollback therefore sends no
        /// request back.
        /// </summary>
        private void UpdateFacilitatorIsCheckedUI(bool isChecked)
        {
            facilitatorIsChecked = isChecked;
            OnPropertyChanged(nameof(FacilitatorIsChecked));
        }
        private void UpdateParticipantIsCheckedUI(bool isChecked)
        {
            participantIsChecked = isChecked;
            OnPropertyChanged(nameof(ParticipantIsChecked));
        }
        private void UpdateAutoSwitchingIsCheckedUI(bool isChecked)
        {
            videoAutoSwitchingIsChecked = isChecked;
            OnPropertyChanged(nameof(VideoAutoSwitchingIsChecked));
        }

        private bool participantIsChecked;
        private bool facilitatorIsChecked;
        private bool sameFacilitatorIsChecked;

        /// <summary>
        /// Returns true once the request is sent. The async call is fire-and-forget, and a failed
        /// response restores the previous state.
        /// </summary>
        private bool PublishTargetChangedRequest(bool facilitatorIsChecked, bool participantIsChecked)
        {
            // Each target change sends the complete state, including the current auto-switch flag,
            // not only the flag that changed.
            var videoAutoSwitching = new VideoAutoSwitching() { DisplayFacilitator = facilitatorIsChecked, DisplayParticipant = participantIsChecked, EnableVideoAutoSwitching = VideoAutoSwitchingIsChecked };

            PublishTargetChangedRequestAsync(videoAutoSwitching);

            return true;
        }

        /// <summary>
        /// VideoAutoSwitchingWaitingForResponse is true while a request is outstanding.
        /// </summary>
        private async void PublishTargetChangedRequestAsync(VideoAutoSwitching videoAutoSwitching)
        {

            VideoAutoSwitchingWaitingForResponse = true;
            // The calling setter has not committed its new value yet, because this method runs
            // synchronously up to the await. The snapshot therefore holds the values from before
            // the change.
            var previous = new VideoAutoSwitching() { DisplayFacilitator = facilitatorIsChecked, DisplayParticipant = participantIsChecked, EnableVideoAutoSwitching = videoAutoSwitchingIsChecked };
            var response = await PublishVideoAutoSwitchingRequestAsync(videoAutoSwitching);
            if (!response.IsSuccessful)
            {
                // On failure, the pre-change snapshot is put back through
                // UpdateVideoAutoSwitchingUI, which updates all three flags on the dispatcher.
                UpdateVideoAutoSwitchingUI(previous);
            }
            VideoAutoSwitchingWaitingForResponse = false;
        }

        /// <summary>
        /// Enabling sends both display targets as true and disabling sends both as false, together
        /// with the new enable flag. It returns before the response arrives.
        /// </summary>
        private bool PublishVideoAutoSwitchingRequest(bool videoAutoSwitchingIsChecked)
        {
            VideoAutoSwitching videoAutoSwitching;
            if (videoAutoSwitchingIsChecked)
            {
                videoAutoSwitching = new VideoAutoSwitching() { DisplayFacilitator = true, DisplayParticipant = true, EnableVideoAutoSwitching = videoAutoSwitchingIsChecked };
            }
            else
            {
                videoAutoSwitching = new VideoAutoSwitching() { DisplayFacilitator = false, DisplayParticipant = false, EnableVideoAutoSwitching = videoAutoSwitchingIsChecked };
            }


            PublishTargetChangedRequestAsync(videoAutoSwitching);

            return true;
        }


        /// <summary>
        /// The request carries the current facilitator flag with the new participant value. For
        /// example, checking participant while facilitator is false sends (false, true). The field
        /// is committed after the request has been started.
        /// </summary>
        public bool ParticipantIsChecked
        {
            get { return participantIsChecked; }
            set
            {
                if (participantIsChecked != value)
                {
                    if (PublishTargetChangedRequest(facilitatorIsChecked, value))
                    {
                        participantIsChecked = value;
                        OnPropertyChanged(nameof(ParticipantIsChecked));
                    }
                    else
                    {
                        logger.InfoFormat("VideoAutoSwitching>>ParticipantIsChecked>>VideoAutoSwitchingRequestAsync failed");
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors ParticipantIsChecked: the new facilitator value is sent with the current
        /// participant flag, then committed.
        /// </summary>
        public bool FacilitatorIsChecked
        {
            get { return facilitatorIsChecked; }
            set
            {
                if (facilitatorIsChecked != value)
                {
                    if (PublishTargetChangedRequest(value, participantIsChecked))
                    {
                        facilitatorIsChecked = value;
                        OnPropertyChanged(nameof(FacilitatorIsChecked));
                    }
                    else
                    {
                        logger.InfoFormat("VideoAutoSwitching>>FacilitatorIsChecked>>VideoAutoSwitchingRequestAsync failed");
                    }
                }
            }
        }

        private int initialDisplayNumberForFacilitator;
        private int initialDisplayNumberForParticipant;
        private int displayNumberForFacilitator;
        private int displayNumberForParticipant;

        /// <summary>
        /// Meeting-screen button visibility always comes from the configuration. The remaining
        /// conference settings are applied only when the server enables meeting screen control;
        /// otherwise these properties keep their current values.
        /// </summary>
        private void InitConferenceControl(ConferenceData conferenceData)
        {
            IsMeetingScreenButtonVisible = this.ConfigModel.IsMeetingScreenControlInMeetingEnabled;

            if (!conferenceData.MeetingScreenControlEnable)
                return;

            IsMeetingScreenControlEnable = conferenceData.MeetingScreenControlEnable;
            ChatControl = conferenceData.ChatControl;
            IsVideoRequestOn = conferenceData.IsRequestOn;

            // A null auto-switching block leaves the three toggles unchanged.
            if (conferenceData.VideoAutoSwitching != null)
            {
                UpdateVideoAutoSwitchingUI(conferenceData.VideoAutoSwitching);
            }

            // When only the facilitator may chat (chat off), the large size becomes the medium
            // size. Every other combination uses the server size unchanged.
            if (conferenceData.ChatControl == ChatControlType.Off
                && conferenceData.VideoScreenSize == VideoScreenSizeType.Large)
            {
                InitialVideoScreenSize = VideoScreenSizeType.Medium;
            }
            else
            {
                InitialVideoScreenSize = conferenceData.VideoScreenSize;
            }
            // The display numbers are cast to int before they are stored.
            InitialDisplayNumberForFacilitator = (int)conferenceData.DisplayNumberForFacilitator;
            InitialDisplayNumberForParticipant = (int)conferenceData.DisplayNumberForParticipant;
        }

        /// <summary>
        /// Server-side auto-switching changes go through the UI-only update path, so receiving them
        /// sends nothing back.
        /// </summary>
        private void Mc_VideoAutoSwitchingNotificationReceived(object sender, VideoAutoSwitchingNotificationEventArgs e)
        {
            UpdateVideoAutoSwitchingUI(e.VideoAutoSwitching);
        }

        /// <summary>
        /// Queued on the dispatcher. Participant, facilitator and auto-switch flags are applied in
        /// that order, each with its own change notification.
        /// </summary>
        private void UpdateVideoAutoSwitchingUI(VideoAutoSwitching e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateParticipantIsCheckedUI(e.DisplayParticipant);
                UpdateFacilitatorIsCheckedUI(e.DisplayFacilitator);
                UpdateAutoSwitchingIsCheckedUI(e.EnableVideoAutoSwitching);

            }));
        }

        private void mc_ChatControlNotificationReceived(object sender, ChatControlNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                EventHandlerHelper.RaiseEvent(ChatControlNotificationReceived, this, e);
            }));
        }

        /// <summary>
        /// Join starts and Leave stops the voice meeting on the dispatcher. NoCTI conferences
        /// ignore both, and values other than Join and Leave do nothing.
        /// </summary>
        private void mc_ConferenceJoinControlNotificationReceived(object sender, ConferenceJoinControlNotificationEventArgs e)
        {
            switch (e.ConferenceJoinControl)
            {
                case ConferenceJoinControlType.Join:
                    if (Conferencetype == ConferenceType.NoCTI) return;
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        VoiceControlModel.VoiceMeetingProcess(isStart: true, new Rect());
                    }));
                    break;

                case ConferenceJoinControlType.Leave:
                    if (Conferencetype == ConferenceType.NoCTI) return;
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        VoiceControlModel.VoiceMeetingProcess(isStart: false, new Rect());
                    }));


                    break;
            }

        }

        /// <summary>
        /// The conference control requests pass straight to MCClient and return its response
        /// unchanged.
        /// </summary>
        public async Task<ChatControlResponseEventArgs> ChatControlRequestAsync(ChatControlType chatControl, Guid participantId, Guid chatId)
        {
            return await MCClient.ChatControlRequestAsync(chatControl, participantId, chatId);
        }

        public async Task<ConferenceJoinControlResponseEventArgs> ConferenceJoinControlRequestAsync(Guid participantId, ConferenceJoinControlType conferenceJoinControl)
        {
            return await MCClient.ConferenceJoinControlRequestAsync(participantId, conferenceJoinControl);
        }

        public async Task<SetVideoScreenSizeResponseEventArgs> SetVideoScreenSizeRequestAsync(Guid participantId, VideoScreenSizeType videoScreenSize)
        {
            return await MCClient.SetVideoScreenSizeRequestAsync(participantId, videoScreenSize);
        }
        private void Mc_VideoDisplayNumberNotificationReceived(object sender, VideoDisplayNumberNotificationEventArgs e)
        {
            // Stored on VoiceControlModel directly from the handler's thread, without going
            // through the dispatcher, after casting to int.
            this.VoiceControlModel.VideoDisplayNumberFromFacilitator = (int)e.DisplayNumber;
        }
        #endregion

        #region ToolbarController
        /// <summary>
        /// LocalRecord, AudioRecord, VoiceMeeting
        /// </summary>
        private Guid AccessTokenLocalRecord;
        private LocalRecordStatus localRecordStatus;
        private LocalRecordSetting localRecordSetting;
        private LocalRecordSetting localVideoRecordSetting;
        private bool isLocalRecording;
        private bool isUserLocalRecording;
        #endregion

        #region IMeetingModeController
        private bool _IsIndependentMode;
        private bool canNavigate;
        private bool isPannedSyncMode;
        private bool isTryingSync;
        #endregion

        #region IStickyController
        private bool _IsStretchViewbox;
        #endregion

        #region IRecordingController
        private bool _IsRecording;
        private string _RecordingProfile;
        #endregion

        #region ISubDivisionController
        private NavigateData presenterNavigateData;
        private Navigation myNavigateData;
        #endregion

        /// <summary>
        /// Source of the API service that AttachNoteToDesktopImage uses to fetch the uploaded
        /// file's pages. It is readonly, so it is fixed once the model is constructed.
        /// </summary>
        private readonly IRepository repository;

        private Guid meetingId;
        private bool _enableVideoRecord;
        private bool _enableConnectTVConference;
        private Appointment appointment;
        private string sharedAccessCode;
        private bool collabMode;
        private Guid? roomId;
        private ICollectionView joinedParticipants;
        /// <summary>
        /// The participant mode starts as a PresenterParticipantMode instance.
        /// </summary>
        private MelviNor.Client.Desktop.Application.Model.State.PartcipantMode.ParticipantMode participantMode = new PresenterParticipantMode();
        private Guid PresenterParticipantId;
        private ParticipantBase self;

        #region IGuestController
        private bool _IsInvitedGuest = false;
        #endregion

        #region IMultipleJoinController
        private Guid? _MultipleJoinClientID;
        #endregion

        #region GotoClientController
        private Guid _OldClientID;
        #endregion

        #region PresentationController
        private int isPresentCount = 0;
        #endregion

        private readonly INotePageItemsEditListener notePageItemsEditListener;

        /// <summary>
        /// The meeting status starts as Opened.
        /// </summary>
        private MeetingStatusType meetingStatus = MeetingStatusType.Opened;
        private IEnumerable<NoteMeta> privateNotes;
        private bool isReconnectWithDialog = false;

        private bool isMeetingStarted = false;
        private bool isProcessingOnDisconecctMeeting = false;
    }
}

/*
 * Satisfies IChatClientController and VoiceEventListener with no chat or voice connection behind
 * it. Properties are plain storage: they keep whatever a caller assigns and start at their
 * defaults, so reference-typed ones such as SelfParticipant, ListParticipant and Chat are null
 * until set. ParticipantList exposes ListParticipant, and every other member either ignores its
 * arguments or returns a fixed result.
 */
using ProtoBuf.Message;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages;
using MelviNor.Client.MeetingController.EventArguments;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// No-op chat controller: events drop their subscribers, methods do nothing and async requests
    /// return a completed task with a default result.
    /// </summary>
    public class DefaulIChatClientController : IChatClientController, VoiceEventListener
    {
        public ParticipantBase SelfParticipant { get; set; }

        public ObservableCollection<ParticipantBase> ListParticipant { get; set; }

        /// <summary>
        /// Reads ListParticipant each time, so assigning a new collection there changes what this
        /// property returns.
        /// </summary>
        public ObservableCollection<ParticipantBase> ParticipantList => ListParticipant;

        public void NoConnectedDeviceNotification(NotConnectedDeviceType deviceType)
        { }

        public bool IsChatEnabled { get; set; }

        public bool CanChatSendAndEditOption { get; set; }

        /// <summary>
        /// Reports no chat for every participant id.
        /// </summary>
        public bool IsExistingChat(Guid participantID)
        { return false; }

        public Data.Chat Chat { get; set; }

        /// <summary>
        /// Returns a completed task with a default result.
        /// </summary>
        public Task<ChatSendMessageResponseEventArgs> ChatSendMessageRequestAsync(Guid chatId, string message)
        { return Task.FromResult(default(ChatSendMessageResponseEventArgs)); }

        /// <summary>
        /// The id list, including the null default, is not read.
        /// </summary>
        public Task<ChatCreateResponseEventArgs> ChatCreateRequestAsync(List<System.Guid> id = null)
        { return Task.FromResult(default(ChatCreateResponseEventArgs)); }

        public Task<ChatCreateStateChangedResponseEventArgs> ChatCreateStateChangedRequestAsync(ChatCreateState chatCreateState)
        { return Task.FromResult(default(ChatCreateStateChangedResponseEventArgs)); }

        /// <summary>
        /// A null chatId is accepted like any other value and is ignored.
        /// </summary>
        public Task<ChatSendMessageStateChangedResponseEventArgs> ChatSendMessageStateChangedRequestAsync(Guid? chatId, ChatSendMessageState chatSendMessageState)
        { return Task.FromResult(default(ChatSendMessageStateChangedResponseEventArgs)); }

        public Task<UpdateChatReadResponseEventArgs> UpdateChatReadRequestAsync(Guid messageId)
        { return Task.FromResult(default(UpdateChatReadResponseEventArgs)); }

        public void ChatMessageReceivedDisplayNotification(ChatMessageReceivedNotificationShowArgs args) { }

        /// <summary>
        /// Empty add and remove accessors keep no reference to handlers, so += and -= succeed but
        /// nothing is ever raised or kept alive.
        /// </summary>
        public event EventHandler ChatIsLoaded { add { } remove { } }
        public event EventHandler<ChatMessageNotificationEventArgs> ChatMessageReceived { add { } remove { } }
        public event EventHandler<ChatInfoNotificationEventArgs> ChatIndividualReceived { add { } remove { } }
        public event EventHandler<ChatSendMessageStateNotificationEventArgs> ChatSendMessageStateChangeReceived { add { } remove { } }
        public event EventHandler<ChatCreateStateNotificationEventArgs> ChatCreateStateChangeReceived { add { } remove { } }
        public event EventHandler<ChatParticipantsNotificationEventArgs> ChatParticipantChangeReceived { add { } remove { } }
        public event EventHandler<object[]> OpenChatMessageReceivedEvent { add { } remove { } }
        /// <summary>
        /// From here on, the properties only store what callers assign. Flags such as IsRecording
        /// or IsLeavingMeeting do not reflect any meeting.
        /// </summary>
        public ConferenceType Conferencetype { get; set; }

        public bool ShowDialogManager { get; set; }

        public Guid TargetID { get; set; }

        public bool PresenterMode { get; set; }

        public bool CanStartAppShare { get; set; }

        public bool CanMuteAll { get; set; }

        /// <summary>
        /// The mute-all methods show nothing and give callers no response.
        /// </summary>
        public void ShowMuteAllConfirmNotification()
        { }

        public void ExcuteCloseMuteAllConfirmNotification()
        { }

        public void ShowMuteAllNotification()
        { }

        public bool IsRecording { get; set; }

        /// <summary>
        /// Both sizes start at 0 by 0 until assigned.
        /// </summary>
        public Size VideoConferenceWindowSize { get; set; }

        public Size VideoConferenceWindowMinSize { get; set; }

        public bool IsMeetingScreenControlEnable { get; set; }

        public VideoScreenSizeType InitialVideoScreenSize { get; set; }

        public bool CanReceiverDisplayToolbar { get; set; }

        public bool IsEnableVideoRecord { get; set; }

        public bool IsLeavingMeeting { get; set; }

        /// <summary>
        /// No notification is shown.
        /// </summary>
        public void ShowSetProfilePictureFailedNotification()
        { }
    }
}

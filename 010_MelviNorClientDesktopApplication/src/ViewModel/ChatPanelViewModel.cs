using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The chat panel: a tab per chat of the chat controller, the messages of the tab chosen and
    /// the box to write in. A message arriving in a chat that is not in view is announced by the
    /// controller's notice; opening a tab reads its messages. A read-only panel (a past meeting's
    /// chats) sends nothing.
    /// </summary>
    internal class ChatPanelViewModel : ModelBase
    {
        private readonly IChatClientController chatController;
        private readonly Func<ParticipantBase> getSelf;
        private readonly bool isReadOnly;
        private readonly bool isInMeeting;

        private ChatTabItemViewModel chatTabSelected;
        private string messageText;
        private bool isVisible;
        private bool isChatPanelWindowOpen;
        private bool isSending;
        private RelayCommand sendMessageCommand;
        private RelayCommand hideChatPanelCommand;

        public event EventHandler<bool> ToHideChatPanel;

        public ChatPanelViewModel(IChatClientController chatController, Func<ParticipantBase> getSelf, bool isReadOnly, bool isInMeeting)
        {
            this.chatController = chatController;
            this.getSelf = getSelf ?? (() => (chatController as DefaulIChatClientController)?.SelfParticipant);
            this.isReadOnly = isReadOnly;
            this.isInMeeting = isInMeeting;

            ChatTabsList = new ConvertedObservableCollection<ChatList, ChatTabItemViewModel>(chatController.Chat.ChatList,
                chat => new ChatTabItemViewModel(chat, () => SelfId),
                (chat, tab) => tab.Chat == chat);
            BindingOperations.EnableCollectionSynchronization(ChatTabsList, new object());

            chatController.ChatMessageReceived += ChatController_ChatMessageReceived;
            chatController.ChatParticipantChangeReceived += ChatController_ChatParticipantChangeReceived;
            chatController.ChatIndividualReceived += ChatController_ChatIndividualReceived;
            chatController.ChatIsLoaded += ChatController_ChatIsLoaded;
            chatController.ChatSendMessageStateChangeReceived += ChatController_ChatSendMessageStateChangeReceived;
        }

        public ObservableCollection<ChatTabItemViewModel> ChatTabsList { get; private set; }

        /// <summary>
        /// The meeting's participants, to name who wrote a message in its notice.
        /// </summary>
        public IEnumerable<ParticipantBase> Participants { get; set; }

        /// <summary>
        /// The participant of the signed-in user, asked each time since a meeting knows it only
        /// once joined.
        /// </summary>
        private Guid SelfId
        {
            get
            {
                var self = getSelf();
                return self == null ? Guid.Empty : self.ParticipantId;
            }
        }

        public ChatTabItemViewModel ChatTabSelected
        {
            get { return chatTabSelected; }
            set
            {
                var old = chatTabSelected;
                if (!SetProperty(ref chatTabSelected, value))
                {
                    return;
                }

                if (old != null)
                {
                    old.IsChatTabSelected = false;
                }

                if (value != null)
                {
                    value.IsChatTabSelected = true;
                    ReadSelectedChat();
                }

                OnPropertyChanged(nameof(CanSendMessage));
            }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                if (SetProperty(ref isVisible, value) && value)
                {
                    ReadSelectedChat();
                }
            }
        }

        /// <summary>
        /// True while the panel is shown in a window of its own.
        /// </summary>
        public bool IsChatPanelWindowOpen
        {
            get { return isChatPanelWindowOpen; }
            set { SetProperty(ref isChatPanelWindowOpen, value); }
        }

        public string MessageText
        {
            get { return messageText; }
            set { SetProperty(ref messageText, value); }
        }

        public int TotalUnreadCount
        {
            get { return ChatTabsList.Sum(t => t.UnreadCount); }
        }

        public bool CanSendMessage
        {
            get
            {
                return !isReadOnly && isInMeeting && ChatTabSelected != null && chatController.IsChatEnabled &&
                       ChatTabSelected.Chat.ChatSendMessageState != ProtoBuf.Message.ChatSendMessageState.ForbidSend;
            }
        }

        public string TextBoxWatermark
        {
            get { return CanSendMessage ? Strings.Chat_TextBoxWatermark_TypeHere : Strings.Chat_TextBoxWatermark_NotAllowedToSend; }
        }

        public ICommand SendMessageCommand
        {
            get
            {
                return sendMessageCommand ?? (sendMessageCommand = new RelayCommand(async p =>
                {
                    string text = MessageText.Trim();
                    isSending = true;
                    var result = await chatController.ChatSendMessageRequestAsync(ChatTabSelected.Chat.ChatId, text);
                    isSending = false;
                    if (result.Result == ProtoBuf.Message.ChatSendMessageResponse.Result.Success)
                    {
                        MessageText = string.Empty;
                    }
                    else
                    {
                        await DialogManager.ShowMessageAsync(Strings.Chat_TextBoxWatermark_NotAllowedToSend);
                    }

                    CommandManager.InvalidateRequerySuggested();
                }, p => CanSendMessage && !isSending && !string.IsNullOrWhiteSpace(MessageText)));
            }
        }

        public ICommand HideChatPanelCommand
        {
            get
            {
                return hideChatPanelCommand ?? (hideChatPanelCommand = new RelayCommand(p =>
                {
                    IsVisible = false;
                    EventHandlerHelper.RaiseEvent(ToHideChatPanel, this, true);
                }));
            }
        }

        /// <summary>
        /// Shows the chat with this id.
        /// </summary>
        public void OpenChat(Guid chatId)
        {
            var tab = ChatTabsList.FirstOrDefault(t => t.Chat.ChatId == chatId);
            if (tab != null)
            {
                ChatTabSelected = tab;
            }

            IsVisible = true;
        }

        /// <summary>
        /// The chat's sending rights changed: the box to write in follows.
        /// </summary>
        public void RefreshSendState()
        {
            OnPropertyChanged(nameof(CanSendMessage));
            OnPropertyChanged(nameof(TextBoxWatermark));
            CommandManager.InvalidateRequerySuggested();
        }

        public void CloseChatPanelWindow()
        {
            IsChatPanelWindowOpen = false;
        }

        /// <summary>
        /// The messages of the chat in view are read: the read marker moves to the last one and,
        /// in a meeting, the meeting is told.
        /// </summary>
        private async void ReadSelectedChat()
        {
            var tab = ChatTabSelected;
            if (tab == null || !IsVisible || tab.UnreadCount == 0)
            {
                return;
            }

            tab.MarkAllAsRead();
            OnPropertyChanged(nameof(TotalUnreadCount));
            if (isInMeeting && !isReadOnly)
            {
                var result = await chatController.UpdateChatReadRequestAsync(tab.Chat.ChatReadMessageId);
                if (!result.IsSuccessful)
                {
                    App.logger.WarnFormat("ChatPanelVM: the read marker of chat {0} was not stored", tab.Chat.ChatId);
                }
            }
        }

        private void ChatController_ChatMessageReceived(object sender, ChatMessageNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var chat = chatController.Chat.ChatList.FirstOrDefault(c => c.ChatId == e.ChatId);
                if (chat == null)
                {
                    App.logger.WarnFormat("ChatPanelVM: message for unknown chat {0}", e.ChatId);
                    return;
                }

                var message = e.ChatMessage.TOChatMessage();
                chat.ChatMessagesList.Add(message);
                bool inView = IsVisible && ChatTabSelected != null && ChatTabSelected.Chat == chat;
                if (inView)
                {
                    ReadSelectedChat();
                }
                else if (message.Sender == null || message.Sender.ParticipantID != SelfId)
                {
                    chatController.ChatMessageReceivedDisplayNotification(new ChatMessageReceivedNotificationShowArgs()
                    {
                        Participant = Participants == null || message.Sender == null ? null : Participants.FirstOrDefault(p => p.ParticipantId == message.Sender.ParticipantID),
                        ChatMessage = message,
                        ChatID = chat.ChatId
                    });
                }

                OnPropertyChanged(nameof(TotalUnreadCount));
            }));
        }

        private void ChatController_ChatParticipantChangeReceived(object sender, ChatParticipantsNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var chat = chatController.Chat.ChatList.FirstOrDefault(c => c.ChatId == e.ChatId);
                if (chat != null)
                {
                    chat.ChatParticipants = e.ChatParticipants.TOChatParticipantList();
                }
            }));
        }

        private void ChatController_ChatIndividualReceived(object sender, ChatInfoNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var info = e.ChatInfo.ToChatInfo();
                var chat = chatController.Chat.ChatList.FirstOrDefault(c => c.ChatId == info.ChatId);
                if (chat == null)
                {
                    return;
                }

                chat.ChatName = info.ChatName;
                chat.ChatParticipants = info.ChatParticipants;
                chat.ChatSendMessageState = info.ChatSendMessageState;
                RefreshSendState();
            }));
        }

        private void ChatController_ChatIsLoaded(object sender, EventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (ChatTabSelected == null || !ChatTabsList.Contains(ChatTabSelected))
                {
                    ChatTabSelected = ChatTabsList.FirstOrDefault();
                }

                OnPropertyChanged(nameof(TotalUnreadCount));
            }));
        }

        /// <summary>
        /// The facilitator changed who may write in some chats (all of them when none is named):
        /// the box to write in follows. The meeting raises this on the UI thread.
        /// </summary>
        private void ChatController_ChatSendMessageStateChangeReceived(object sender, ChatSendMessageStateNotificationEventArgs e)
        {
            foreach (var chat in chatController.Chat.ChatList.Where(c => e.ChatIds.Count == 0 || e.ChatIds.Contains(c.ChatId)))
            {
                chat.ChatSendMessageState = e.ChatSendMessageState;
            }

            RefreshSendState();
        }

        protected override void OnDispose()
        {
            chatController.ChatMessageReceived -= ChatController_ChatMessageReceived;
            chatController.ChatParticipantChangeReceived -= ChatController_ChatParticipantChangeReceived;
            chatController.ChatIndividualReceived -= ChatController_ChatIndividualReceived;
            chatController.ChatIsLoaded -= ChatController_ChatIsLoaded;
            chatController.ChatSendMessageStateChangeReceived -= ChatController_ChatSendMessageStateChangeReceived;
            foreach (var tab in ChatTabsList)
            {
                tab.Dispose();
            }

            base.OnDispose();
        }
    }
}

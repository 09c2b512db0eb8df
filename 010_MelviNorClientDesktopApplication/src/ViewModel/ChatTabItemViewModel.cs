using System;
using System.Collections.Specialized;
using System.Linq;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// One tab of the chat panel: a chat, the messages the user has not read yet (those after the
    /// chat's read marker) and the group the tab is sorted into (the chat with everyone, pinned,
    /// selected, unread, read, or without messages).
    /// </summary>
    internal class ChatTabItemViewModel : ModelBase
    {
        private readonly Func<Guid> getSelfId;
        private bool isChatTabSelected;
        private bool isChatPinned;
        private ChatMessage lastMessageShown;

        public ChatTabItemViewModel(ChatList chat, Func<Guid> getSelfId)
        {
            Chat = chat;
            this.getSelfId = getSelfId;
            Chat.ChatMessagesList.CollectionChanged += ChatMessagesList_CollectionChanged;
            Chat.PropertyChanged += Chat_PropertyChanged;
            // Messages already in the list raise no CollectionChanged, so the flags are computed
            // once here.
            UpdateMessages();
        }

        public ChatList Chat { get; private set; }

        public bool IsAllChat
        {
            // The chat with everyone is recognised only by its name matching the localized label.
            // Chat_PropertyChanged re-raises this when ChatName changes.
            get { return Chat.ChatName == Strings.Chat_Label_All; }
        }

        public bool IsChatTabSelected
        {
            get { return isChatTabSelected; }
            set
            {
                if (SetProperty(ref isChatTabSelected, value))
                {
                    OnPropertyChanged(nameof(ChatTabGroupings));
                }
            }
        }

        public bool IsChatPinned
        {
            get { return isChatPinned; }
            set
            {
                if (SetProperty(ref isChatPinned, value))
                {
                    OnPropertyChanged(nameof(ChatTabGroupings));
                }
            }
        }

        /// <summary>
        /// The last message the list showed, so the list can scroll back to it.
        /// </summary>
        public ChatMessage LastMessageShown
        {
            get { return lastMessageShown; }
            set { SetProperty(ref lastMessageShown, value); }
        }

        public int UnreadCount
        {
            // This counts the IsUnreadMessage flags set by UpdateMessages, so it is only current
            // after UpdateMessages has run.
            get { return Chat.ChatMessagesList.Count(m => m.IsUnreadMessage); }
        }

        public ChatMessage LastMessage
        {
            get { return Chat.ChatMessagesList.LastOrDefault(); }
        }

        public DateTime? FirstUnreadMessageDateTime
        {
            get
            {
                var message = Chat.ChatMessagesList.FirstOrDefault(m => m.IsUnreadMessage);
                return message == null ? null : message.CreatedAt;
            }
        }

        public DateTime? LastReadMessageDateTime
        {
            get
            {
                // This is null when the marker's message is not in the list.
                var message = Chat.ChatMessagesList.FirstOrDefault(m => m.MessageId == Chat.ChatReadMessageId);
                return message == null ? null : message.CreatedAt;
            }
        }

        public ChatTabGroupings ChatTabGroupings
        {
            get
            {
                // The order of the checks decides the group. The chat with everyone stays in All
                // even when pinned or selected, and pinned wins over selected. Unread and Read are
                // reached only for a chat that has messages.
                if (IsAllChat)
                {
                    return ChatTabGroupings.All;
                }

                if (IsChatPinned)
                {
                    return ChatTabGroupings.Pinned;
                }

                if (IsChatTabSelected)
                {
                    return ChatTabGroupings.Selected;
                }

                if (Chat.ChatMessagesList.Count == 0)
                {
                    return ChatTabGroupings.NoMessages;
                }

                return UnreadCount > 0 ? ChatTabGroupings.Unread : ChatTabGroupings.Read;
            }
        }

        /// <summary>
        /// Moves the read marker to the last message.
        /// </summary>
        public void MarkAllAsRead()
        {
            var last = LastMessage;
            if (last != null)
            {
                // The unread flags are recomputed only when the chat reports the ChatReadMessageId
                // change to Chat_PropertyChanged. An empty chat keeps its marker.
                Chat.ChatReadMessageId = last.MessageId;
            }
        }

        /// <summary>
        /// Marks the user's own messages and those after the read marker; the user's own messages
        /// are never unread.
        /// </summary>
        private void UpdateMessages()
        {
            var messages = Chat.ChatMessagesList.ToList();
            // A read marker that is not in the list gives -1, so every message not sent by the
            // user counts as unread. With five messages and the marker at index 2, only indexes 3
            // and 4 can be unread.
            int readIndex = messages.FindIndex(m => m.MessageId == Chat.ChatReadMessageId);
            var selfId = getSelfId();
            bool firstUnreadFound = false;
            for (int i = 0; i < messages.Count; i++)
            {
                var message = messages[i];
                message.IsMessageSendByMe = message.Sender != null && message.Sender.ParticipantID == selfId;
                message.IsUnreadMessage = i > readIndex && !message.IsMessageSendByMe;
                // Only the first unread message in list order gets the flag, because
                // firstUnreadFound stays true once set.
                message.IsFirstUnreadMessage = message.IsUnreadMessage && !firstUnreadFound;
                firstUnreadFound |= message.IsUnreadMessage;
            }

            OnPropertyChanged(nameof(UnreadCount));
            OnPropertyChanged(nameof(LastMessage));
            OnPropertyChanged(nameof(FirstUnreadMessageDateTime));
            OnPropertyChanged(nameof(LastReadMessageDateTime));
            OnPropertyChanged(nameof(ChatTabGroupings));
        }

        private void ChatMessagesList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateMessages();
        }

        private void Chat_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ChatList.ChatReadMessageId))
            {
                UpdateMessages();
            }
            else if (e.PropertyName == nameof(ChatList.ChatName))
            {
                OnPropertyChanged(nameof(IsAllChat));
                OnPropertyChanged(nameof(ChatTabGroupings));
            }
        }

        protected override void OnDispose()
        {
            // The chat's events hold references to this view model until these handlers are
            // removed.
            Chat.ChatMessagesList.CollectionChanged -= ChatMessagesList_CollectionChanged;
            Chat.PropertyChanged -= Chat_PropertyChanged;
            base.OnDispose();
        }
    }
}

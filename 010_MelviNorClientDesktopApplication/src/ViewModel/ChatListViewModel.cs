/*
 * Loads the chat lists for a meeting or a room through the repository's API service, and opens one
 * chat's messages in a chat panel. SetChatList fills two parallel collections together: ChatList
 * models, and SelectableFileViewModel wrappers that back ChatListView. GetChatConversation expects
 * its chat to be in ChatLists already, so a list load comes first. It builds a chat controller
 * whose participants come from the message senders, then creates and shows a ChatPanelViewModel.
 * When that panel asks to hide, it is collapsed, its tabs are cleared and the constructor's
 * callback runs.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class ChatListViewModel : ModelBase
    {
        private readonly IRepository repository;
        /// <summary>
        /// Replaced by a new panel view model each time GetChatConversation succeeds.
        /// </summary>
        private ChatPanelViewModel chatPanelVM;
        private readonly ILibraryControl libraryControl;

        public InterObservable<SelectableFileViewModel> ChatListsSelectableFileVM { get; private set; }
        public InterObservable<ChatList> ChatLists { get; private set; }
        public ICollectionView ChatListView { get; private set; }
        /// <summary>
        /// Callback passed to the constructor and run after the chat panel is hidden; it may be
        /// null.
        /// </summary>
        private System.Action Action { get; set; }

        public ChatPanelViewModel ChatPanelVM
        {
            get { return chatPanelVM; }
            set
            {
                chatPanelVM = value;
                OnPropertyChanged(nameof(ChatPanelVM));
            }
        }

        /// <summary>
        /// Starts collapsed and becomes visible only after a conversation has been loaded into a
        /// new panel.
        /// </summary>
        private Visibility chatConversationPanelVisible = Visibility.Collapsed;
        public Visibility ChatConversationPanelVisible
        {
            get { return chatConversationPanelVisible; }
            set
            {
                chatConversationPanelVisible = value;
                OnPropertyChanged(nameof(ChatConversationPanelVisible));
            }
        }

        public bool IsUserTenantDirectoryEnabled => repository.ConfigModel.IsTenantUserDirectoryEnabled;

        public ChatListViewModel(IRepository repo, System.Action action, ILibraryControl libraryControl)
        {
            this.repository = repo;
            Action = action;
            this.libraryControl = libraryControl;
            // Creates the collections through the dispatcher at DataBind priority, so views bound
            // to them are built on the UI thread.
            this.GetDispatcher().Invoke(new System.Action(() =>
            {
                ChatLists = new InterObservable<ChatList>();
                // Registering a lock object lets WPF accept changes to the bound collection from
                // threads other than the UI thread, such as code resuming after an await.
                BindingOperations.EnableCollectionSynchronization(ChatLists, new object());

                ChatListsSelectableFileVM = new InterObservable<SelectableFileViewModel>();
                BindingOperations.EnableCollectionSynchronization(ChatListsSelectableFileVM, new object());

                // The default view wraps the selectable file wrappers, not ChatLists, so sorting
                // or filtering on it leaves ChatLists untouched.
                this.ChatListView = CollectionViewSource.GetDefaultView(ChatListsSelectableFileVM);
            }), System.Windows.Threading.DispatcherPriority.DataBind);
        }

        /// <summary>
        /// Returns false when the call returns null or reports an error; the existing lists then
        /// stay as they were.
        /// </summary>
        public async Task<bool> GetChatListForMeeting(string meetingId)
        {
            var apiResult = await repository.ApiService.GetChats(meetingId, repository.ApiService.UserID);

            if (apiResult != null && !apiResult.HasError)
            {
                SetChatList(apiResult.Result);
                return true;
            }
            else
            {
                return false;
            }
        }
        public async Task<bool> GetChatListForRoom(string roomId)
        {
            var apiResult = await repository.ApiService.GetChatListForRoom(roomId, repository.ApiService.UserID);

            if (apiResult != null && !apiResult.HasError)
            {
                SetChatList(apiResult.Result);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Clears both collections and then adds one entry per meta item to each, so index i in
        /// ChatLists and in ChatListsSelectableFileVM describe the same chat. An empty sequence
        /// leaves both empty.
        /// </summary>
        private void SetChatList(System.Collections.Generic.IEnumerable<ChatMeta> meta)
        {
            ChatLists.Clear();
            ChatListsSelectableFileVM.Clear();
            foreach (ChatMeta item in meta)
            {
                // ChatId is parsed with the Guid constructor, which throws FormatException for a
                // string that is not a GUID.
                ChatLists.Add(new ChatList() { ChatId = new System.Guid(item.ChatId), ChatName = item.ChatName, ChatMessagesList = new InterObservable<ChatMessage>() });
                ChatListsSelectableFileVM.Add(new SelectableFileViewModel(MelviNor.Client.Desktop.Application.Model.Data.ChatFile.FromMeta(item, repository.ApiService), libraryControl));
            }
        }

        /// <summary>
        /// On success, replaces the cached messages of the matching chat, attaches a new panel and
        /// shows it; on failure, shows an unknown-error dialog and returns false.
        /// </summary>
        public async Task<bool> GetChatConversation(ChatList chatInfo, ObservableCollection<ParticipantBase> participantList)
        {
            var apiResult = await repository.ApiService.GetChatMessages(chatInfo.ChatId.ToString(), repository.ApiService.UserID);
            if (apiResult != null && !apiResult.HasError)
            {
                DefaulIChatClientController chatController = new DefaulIChatClientController();
                chatController.Chat = new Chat();
                // Matches the loaded chat by id; the next line assumes a match was found.
                var chatList = ChatLists.FirstOrDefault(c => c.ChatId == chatInfo.ChatId);
                chatList.ChatMessagesList.Clear();
                chatController.ListParticipant = new ObservableCollection<ParticipantBase>();
                // The self participant type follows the tenant user directory setting, the same
                // choice made for every sender below.
                if (IsUserTenantDirectoryEnabled)
                {
                    chatController.SelfParticipant = new UserDirectoryParticipant(new UserDirectoryMember
                    {
                        ID = repository.ProfileModel.UserProfile.ID
                    });
                }
                else
                {
                    chatController.SelfParticipant = new Participant(repository.ProfileModel.UserProfile);
                }
                chatController.SelfParticipant.ParticipantId = repository.ProfileModel.UserProfile.ID;
                if (apiResult.Result != null && apiResult.Result.Count() > 0)
                {
                    // Adds one participant per distinct sender id; messages from A, B and A give
                    // two participants, A and B.
                    foreach (var participant in apiResult.Result.Select(participant => participant.UserId).Distinct())
                    {
                        var meetingParticipant = new System.Guid(participant);
                        ParticipantBase member;
                        if (IsUserTenantDirectoryEnabled)
                        {
                            member = new UserDirectoryParticipant(new UserDirectoryMember
                            {
                                ID = meetingParticipant
                            })
                            { ParticipantId = meetingParticipant };
                        }
                        else
                        {
                            member = new Participant(new User
                            {
                                ID = meetingParticipant
                            })
                            { ParticipantId = meetingParticipant };
                        }

                        chatController.ListParticipant.Add(member);
                    }
                    foreach (var meta in apiResult.Result)
                    {
                        var chatMessage = ChatMessageFromMeta.FromMeta(meta);
                        chatList.ChatMessagesList.Add(chatMessage);
                    }
                    // The caller's participants go into ParticipantList, which is kept apart from
                    // the ListParticipant built from senders.
                    foreach (var item in participantList)
                    {
                        chatController.ParticipantList.Add(item);
                    }

                    // Marks the newest message as read; at this point the list holds at least one
                    // message, because the result had a count above zero.
                    chatList.ChatReadMessageId = chatList.ChatMessagesList.LastOrDefault().MessageId;
                }
                chatController.Chat.ChatList.Add(chatList);
                this.ChatPanelVM = new ChatPanelViewModel(chatController, null, true, false);
                if (ChatPanelVM != null)
                {
                    ChatPanelVM.ChatTabSelected = this.ChatPanelVM.ChatTabsList.FirstOrDefault();
                    // The handler is attached to each newly created panel view model.
                    ChatPanelVM.ToHideChatPanel += ChatPanelVM_ToHideChatPanel;
                    ChatConversationPanelVisible = Visibility.Visible;
                }
                return true;
            }
            else
            {
                await DialogManager.ShowMessageAsync(Strings.UNKNOWN_ERROR);
                return false;
            }
        }

        /// <summary>
        /// Collapses the panel, then empties its tabs before running the callback.
        /// </summary>
        private void ChatPanelVM_ToHideChatPanel(object sender, bool e)
        {
            this.ChatConversationPanelVisible = Visibility.Collapsed;
            this.ChatPanelVM.ChatTabsList.Clear();
            this.DoInvokeAction();
        }

        /// <summary>
        /// Runs the stored callback only when one was supplied.
        /// </summary>
        public void DoInvokeAction()
        {
            if (this.Action != null)
            {
                this.Action();
            }
        }
    }
}

/*
 * Mirrors the meeting's participants as row view models in a view sorted by camera priority, and
 * hosts the meeting's chat panel and the guest-link panel. The chat panel's visibility follows
 * IsChatChecked: opening chat from a participant row, from a message notice or from the meeting's
 * open-chat event sets it true, and the chat panel's hide request sets it false. Chat-control
 * notices recompute each affected chat's send state from this user's facilitator role. The
 * handlers subscribed in the constructor are removed by UnRegisterEvent, which OnDispose calls
 * before disposing the chat panel.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The meeting's participant panel: the participants (videos first, in the order of their
    /// camera priority), the chat panel opened from it, and the panel that issues guest links.
    /// </summary>
    internal class ParticipantListViewModel : ModelBase
    {
        private readonly MeetingModel meetingModel;
        private bool isChatChecked;
        private bool isParticipantListWindowOpen;
        private int presenterFixedNumber;
        private RelayCommand participantItemAnimationCompleted;
        private RelayCommand showAddGuestPanelCommand;
        private RelayCommand startChatCommand;

        /// <summary>
        /// The chat panel of the meeting.
        /// </summary>
        public ChatPanelViewModel chatPanelViewModel { get; private set; }

        public event EventHandler AddParticipantPanelIsShown;

        public ParticipantListViewModel(Repository repository, MeetingModel meetingModel)
        {
            this.meetingModel = meetingModel;
            // Each participant of the meeting is wrapped in a ParticipantViewModel, and the
            // pairing test matches a wrapper to its participant by reference.
            Participants = new ConvertedObservableCollection<ParticipantBase, ParticipantViewModel>(meetingModel.Participants,
                participant => new ParticipantViewModel(participant, meetingModel),
                (participant, participantViewModel) => participantViewModel.Participant == participant);
            // Registers a fresh lock object so WPF bindings may reach the collection from other
            // threads.
            BindingOperations.EnableCollectionSynchronization(Participants, new object());
            ParticipantsView = CollectionViewSource.GetDefaultView(Participants);
            // The sort uses a nested property path, so a lower ShowCameraPriority puts the row
            // nearer the top.
            ParticipantsView.SortDescriptions.Add(new SortDescription("Participant.ShowCameraPriority", ListSortDirection.Ascending));

            // Self is passed as a lambda, so the chat panel reads the current Self each time it
            // needs it, not a copy taken here.
            chatPanelViewModel = new ChatPanelViewModel(meetingModel, () => meetingModel.Self, false, true)
            {
                Participants = meetingModel.Participants
            };
            // Both subscriptions are undone in UnRegisterEvent; they keep this object reachable
            // from the meeting model until then.
            chatPanelViewModel.ToHideChatPanel += ChatPanelViewModel_ToHideChatPanel;
            meetingModel.OpenChatMessageReceivedEvent += MeetingModel_OpenChatMessageReceivedEvent;

            // The guest panel starts hidden; ShowAddGuestPanelCommand shows it.
            IssueGuestLinkVM = new IssueGuestLinkViewModel(repository) { AddGuestVisibility = Visibility.Collapsed };
        }

        public ConvertedObservableCollection<ParticipantBase, ParticipantViewModel> Participants { get; private set; }

        public ICollectionView ParticipantsView { get; private set; }

        public IssueGuestLinkViewModel IssueGuestLinkVM { get; private set; }

        /// <summary>
        /// The conference of the meeting, whose local recording panel the panel's record buttons use.
        /// </summary>
        public VoiceControlModel VoiceControlModel
        {
            get { return meetingModel.VoiceControlModel; }
        }

        /// <summary>
        /// Shows or hides the chat panel.
        /// </summary>
        public bool IsChatChecked
        {
            get { return isChatChecked; }
            set
            {
                // Nothing happens when the value is unchanged, so the chat panel's visibility is
                // set and the opened notice is raised only on a real change. Closing raises no
                // notice.
                if (!SetProperty(ref isChatChecked, value))
                {
                    return;
                }

                chatPanelViewModel.IsVisible = value;
                if (value)
                {
                    meetingModel.RaiseChatPanelIsOpened();
                }
            }
        }

        public bool IsParticipantListWindowOpen
        {
            get { return isParticipantListWindowOpen; }
            set { SetProperty(ref isParticipantListWindowOpen, value); }
        }

        /// <summary>
        /// How many presenters keep their place at the head of the list.
        /// </summary>
        public int PresenterFixedNumber
        {
            get { return presenterFixedNumber; }
            set { SetProperty(ref presenterFixedNumber, value); }
        }

        public ICommand ParticipantItemAnimationCompleted
        {
            get
            {
                return participantItemAnimationCompleted ?? (participantItemAnimationCompleted = new RelayCommand(p =>
                {
                    // Clears the flag on every row that animated, so each move animates once.
                    foreach (var participant in Participants.Where(v => v.ToAnimate))
                    {
                        participant.ToAnimate = false;
                    }
                }));
            }
        }

        public ICommand ShowAddGuestPanelCommand
        {
            get
            {
                return showAddGuestPanelCommand ?? (showAddGuestPanelCommand = new RelayCommand(p =>
                {
                    // The meeting id is set and the previous guest's details cleared before the
                    // panel becomes visible, so it never shows stale input.
                    IssueGuestLinkVM.MeetingId = meetingModel.MeetingId.ToString();
                    IssueGuestLinkVM.ClearGuestInfo();
                    IssueGuestLinkVM.AddGuestVisibility = Visibility.Visible;
                    EventHandlerHelper.RaiseEvent(AddParticipantPanelIsShown, this);
                }));
            }
        }

        /// <summary>
        /// Opens the chat with the participant given as parameter, asking the meeting for a new
        /// chat when there is none yet.
        /// </summary>
        public ICommand StartChatCommand
        {
            get
            {
                return startChatCommand ?? (startChatCommand = new RelayCommand(async p =>
                {
                    // The cast holds because the command can run only when the parameter is a
                    // ParticipantViewModel and the meeting allows chat.
                    var participant = ((ParticipantViewModel)p).Participant;
                    var chat = meetingModel.Chat.IsExistingChatByParticipantID(participant.ParticipantId);
                    if (chat == null)
                    {
                        // With no chat yet, a creation request is sent and the panel is not opened
                        // here.
                        await meetingModel.ChatCreateRequestAsync(new System.Collections.Generic.List<Guid> { participant.ParticipantId });
                        return;
                    }

                    // Checking chat first makes the panel visible, then the existing chat is
                    // selected in it.
                    IsChatChecked = true;
                    chatPanelViewModel.OpenChat(chat.ChatId);
                }, p => p is ParticipantViewModel && meetingModel.IsChatEnabled));
            }
        }

        /// <summary>
        /// Opens the chat of a message notice: parameters are the chat id and the place of the
        /// notice.
        /// </summary>
        public void OpenMessageInChatWindow(object[] chatMessageObj)
        {
            // Only the first element, the chat id, is used; it must be a boxed Guid or the cast
            // throws.
            IsChatChecked = true;
            chatPanelViewModel.OpenChat((Guid)chatMessageObj[0]);
        }

        /// <summary>
        /// The facilitator put chat under control (only facilitators write) or released it, for
        /// one chat or (empty id) for all.
        /// </summary>
        public void ChatControlNotif(ChatControlNotificationEventArgs args)
        {
            // Control off lets everyone send. Control on lets only a facilitator send, and forbids
            // everyone else, whichever chat the notice names.
            var state = ProtoBuf.Message.ChatSendMessageState.AllowSend;
            if (args.ChatControl == ProtoBuf.Message.ChatControlType.On)
            {
                state = meetingModel.Self.IsFacilitator
                    ? ProtoBuf.Message.ChatSendMessageState.AllowFacilitatorSend
                    : ProtoBuf.Message.ChatSendMessageState.ForbidSend;
            }

            // An empty chat id applies the state to every chat of the meeting; otherwise only the
            // chat with that id changes.
            foreach (var chat in meetingModel.Chat.ChatList.Where(c => args.ChatId == Guid.Empty || c.ChatId == args.ChatId))
            {
                chat.ChatSendMessageState = state;
            }

            // The panel rereads the states just set, so its send controls match them.
            chatPanelViewModel.RefreshSendState();
        }

        public void CloseParticipantListWindow()
        {
            IsParticipantListWindowOpen = false;
        }

        /// <summary>
        /// Stops following the meeting, which is being left.
        /// </summary>
        public void UnRegisterEvent()
        {
            // Removing a handler that is not subscribed does nothing, so calling this again from
            // OnDispose is harmless.
            meetingModel.OpenChatMessageReceivedEvent -= MeetingModel_OpenChatMessageReceivedEvent;
            chatPanelViewModel.ToHideChatPanel -= ChatPanelViewModel_ToHideChatPanel;
        }

        private void MeetingModel_OpenChatMessageReceivedEvent(object sender, object[] e)
        {
            OpenMessageInChatWindow(e);
        }

        private void ChatPanelViewModel_ToHideChatPanel(object sender, bool e)
        {
            // The chat panel's own hide request goes through IsChatChecked, so the toggle and the
            // panel's visibility stay in step.
            IsChatChecked = false;
        }

        protected override void OnDispose()
        {
            // Handlers are removed before the chat panel is disposed, so no event reaches a
            // disposed panel.
            UnRegisterEvent();
            chatPanelViewModel.Dispose();
            base.OnDispose();
        }
    }
}

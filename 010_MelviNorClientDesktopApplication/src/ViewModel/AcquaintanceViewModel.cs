/*
 * Creates three user-list sub-view-models from one repository: acquaintances, blocked users and
 * pending approval requests. It exposes them as a menu collection and tracks which one is
 * selected. Selecting a list activates it through OnActive and raises a change for the
 * pending-request notification text. Each time a binding reads that text, a background count fetch
 * starts again. SelectedUserDirectoryList stays null until LoadDefaultSelectedUserDirectoryList,
 * SelectApprovalRequestList or the command assigns a list.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Data;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;
using Task = System.Threading.Tasks.Task;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    [SuppressMessage("ReSharper", "UnusedMember.Local"), SuppressMessage("ReSharper", "FieldCanBeMadeReadOnly.Local"), SuppressMessage("ReSharper", "UnusedParameter.Local")]
    internal class AcquaintanceViewModel : SubViewModel
    {
        private Repository repository;
        private UserDirectoryListSubViewModel selectedUserDirectoryList;
        private bool isAcquaintanceTabClicked;
        private RelayCommand selectPendingApprovalRequestListCommand;

        public AcquaintanceViewModel(Repository repo, bool isAddParticipantMode = false)
        {
            repository = repo;
            Title = Strings.UserDirectory_Label;

            AcquaintanceListViewModel = new AcquaintanceUserListViewModel(repo, 20, false);
            BlockedListViewModel = new BlockedUserListViewModel(repo, 20);
            RequestApprovalViewModel = new ApprovalUserListViewModel(repo);
            // The menu collection is built through the dispatcher. EnableCollectionSynchronization
            // with its own lock object lets WPF bindings access it when it is changed from other
            // threads.
            this.GetDispatcher().Invoke(() =>
            {
                AcquaintanceMenu = new ObservableCollection<IAcquaintanceMenu>
                {
                    AcquaintanceListViewModel,
                    BlockedListViewModel,
                    RequestApprovalViewModel
                };
                BindingOperations.EnableCollectionSynchronization(AcquaintanceMenu, new object());
            });
        }

        public AcquaintanceUserListViewModel AcquaintanceListViewModel { get; private set; }
        public BlockedUserListViewModel BlockedListViewModel { get; private set; }
        public ApprovalUserListViewModel RequestApprovalViewModel { get; private set; }
        public ObservableCollection<IAcquaintanceMenu> AcquaintanceMenu { get; private set; }

        public UserDirectoryListSubViewModel SelectedUserDirectoryList
        {
            get
            {
                return selectedUserDirectoryList;
            }
            set
            {
                // The setter calls OnActive on the new value without a null check, so a null
                // assignment throws. It then raises the notification text change so the pending
                // count is re-read after every switch.
                selectedUserDirectoryList = value;
                value.OnActive();
                OnPropertyChanged("SelectedUserDirectoryList");
                OnPropertyChanged("PendingRequestApprovalNotification");
            }
        }

        public bool IsAcquaintanceTabClicked
        {
            get { return isAcquaintanceTabClicked; }
            set
            {
                isAcquaintanceTabClicked = value;
                // Only switching the tab on refreshes the notification text; switching it off just
                // reports the flag change.
                if (value)
                {
                    OnPropertyChanged("PendingRequestApprovalNotification");
                }
                OnPropertyChanged("IsAcquaintanceTabClicked");
            }
        }
        public string PendingRequestApprovalNotification
        {
            get
            {
                // Starts a fire-and-forget count request and returns at once, formatting whatever
                // UsersSearchResultCount holds at that moment. The displayed number may therefore
                // still be the previously loaded count until a later read.
                Task.Factory.StartNew(async () =>
                {
                    await RequestApprovalViewModel.GetPendingApprovalRequestCount();
                });
                return string.Format(Strings.UserDirectory_Notif_Label, RequestApprovalViewModel.UsersSearchResultCount);
            }
        }

        /// <summary>
        /// Created once on first read. It can execute only while the approval list is not already
        /// selected; because `is` is false for null, the command is also enabled before any list is
        /// selected.
        /// </summary>
        public ICommand SelectPendingApprovalRequestListCommand => selectPendingApprovalRequestListCommand ??
                                                                   (selectPendingApprovalRequestListCommand =
                                                                       new RelayCommand(
                                                                           p => { SelectedUserDirectoryList = RequestApprovalViewModel; },
                                                                           p => !(SelectedUserDirectoryList is ApprovalUserListViewModel)));

        public void SelectApprovalRequestList()
        {
            SelectedUserDirectoryList = RequestApprovalViewModel;
        }

        public void LoadDefaultSelectedUserDirectoryList()
        {
            SelectedUserDirectoryList = AcquaintanceListViewModel;
        }
    }
}

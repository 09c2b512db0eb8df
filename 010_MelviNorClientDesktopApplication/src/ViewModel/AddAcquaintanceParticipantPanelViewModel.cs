/*
 * Keeps the participant selection for a meeting in step with a paged acquaintance list.
 * PrepareViewModel records the organizer and the starting participants twice: OriginalParticipants
 * is the fixed starting set, and NewParticipants is the set being edited. Selection events from
 * the list add members to NewParticipants or remove them. After each real change,
 * CheckMaximumConcurrentConnectionAfterSelect locks or unlocks the list rows against the
 * connection limit. DoAddDroppedEmails takes a separate path: it loads the whole list and turns
 * dropped email strings into directory members, creating new entries for addresses that match no
 * contact.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Linq;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class AddAcquaintanceParticipantPanelViewModel : AbstractAddParticipantViewModel
    {
        private ICommand doneCommand;
        /// <summary>
        /// Filled only by DoAddDroppedEmails, which clears it first; the entries keep the order of
        /// the dropped email list, and a repeated address gives a repeated entry.
        /// </summary>
        public ObservableCollection<UserDirectoryMember> droppedEmailListParticipant = new ObservableCollection<UserDirectoryMember>();

        public AddAcquaintanceParticipantPanelViewModel(IRepository repo) : base(repo)
        {
            repository = repo;
            Title = Strings.WindowTitle_AddParticipants;
            // The child list's three events are wired here once, so every later selection, load or
            // addition in the list reaches this panel.
            AcquaintanceUserListViewModel = new AcquaintanceUserListViewModel(repository, 20, true);
            AcquaintanceUserListViewModel.UserSelectionChanged += AcquaintanceUserListViewModel_UserSelectionChanged;
            AcquaintanceUserListViewModel.LoadFinished += AcquaintanceUserListViewModel_LoadFinished;
            AcquaintanceUserListViewModel.AddedUsersInList += AcquaintanceUserListViewModel_AddedUsersInList;
        }

        public event EventHandler<bool> AcquaintanceListIsUpdated;

        public AcquaintanceUserListViewModel AcquaintanceUserListViewModel { get; private set; }

        public ICommand DoneCommand
        {
            get
            {
                if (null == doneCommand)
                {
                    // Created once on first read and then reused; it hides the panel before
                    // closing it.
                    doneCommand = new RelayCommand(p =>
                                                       {
                                                           IsVisible = false;
                                                           Close();
                                                       });
                }
                return doneCommand;
            }
        }

        /// <summary>
        /// Order matters: the participant lists and limits must be set before OnActive, because the
        /// load and selection handlers read them.
        /// </summary>
        public void LoadViewModel(UserDirectoryParticipant organizer, IEnumerable<ParticipantBase> participants, bool strictMeetingParticipantsCheck, int maximumConcurrentConnection, bool allowUnSelectOnOriginalParticipants)
        {
            PrepareViewModel(organizer, participants, strictMeetingParticipantsCheck, maximumConcurrentConnection, allowUnSelectOnOriginalParticipants);
            AcquaintanceUserListViewModel.OnActive();
            IsVisible = true; 
        }

        private void AcquaintanceUserListViewModel_UserSelectionChanged(object sender, UserSelectionViewModel e)
        {
            // Adds only when the row turned selected and is not yet a participant, and removes
            // only when it turned unselected and still is one, so repeated events change nothing.
            if (e == null) return;
            bool isInList = IsUserInTheList(e, NewParticipants);

            if (e.IsSelected && !isInList)
            {
                AddUserInAppointment(e);
            }
            else if (!e.IsSelected && isInList)
            {
                DeleteUserInAppointment(e);
            }
        }

        /// <summary>
        /// Runs after a page loads, so rows that just arrived show the original and new
        /// participants as selected or locked; IsExecuting stays true while they are updated. The
        /// sender must be a UserListSubViewModel or the cast throws.
        /// </summary>
        private void AcquaintanceUserListViewModel_LoadFinished(object sender, bool e)
        {
            AcquaintanceUserListViewModel.IsExecuting = true;
            var userListViewModel = (UserListSubViewModel)sender;
            UpdateUsersIsSelectedProperty(userListViewModel.GetLockedUserVMList(), OriginalParticipants, NewParticipants);
            AcquaintanceUserListViewModel.IsExecuting = false;
        }

        private void AcquaintanceUserListViewModel_AddedUsersInList(object sender, UserDirectoryMember userDir)
        {
            // Finds the row for the user that was added to the list; if no row matches, nothing is
            // marked and no update event is raised.
            var selection = AcquaintanceUserListViewModel.GetLockedUserVMList().FirstOrDefault(u => u.User.IsIdentical(userDir));
            if (selection == null) return;

            // Under the limit the row becomes selected; at the limit it is made unselectable
            // instead of being dropped.
            if (selection != null && CanAddMoreParticipants())
            {
                selection.IsSelected = true;
            }
            else
            {
                selection.CanSelect = false;
            }

            EventHandlerHelper.RaiseEvent(AcquaintanceListIsUpdated, this, true);
        }

        public override void AddUserInAppointment(UserSelectionViewModel userVM)
        {
            if(IsUserInTheList(userVM, NewParticipants))
            {
                return;
            }

            // The limit check runs only when the count really grew. Example: 2 participants
            // before, 3 after the add, so the rows are rechecked.
            var countBefore = NewParticipants.Count();
            NewParticipants.Add(ParticipantBase.Create(userVM.User));
            if (countBefore < NewParticipants.Count())
            {
                CheckMaximumConcurrentConnectionAfterSelect();
            }
        }

        public override void DeleteUserInAppointment(UserSelectionViewModel userVM)
        {
            var countBefore = NewParticipants.Count();
            // Removes every participant whose user matches; entries with no User are never
            // removed.
            NewParticipants.Remove(x => x.User != null && x.User.IsIdentical(userVM.User));
            if (countBefore > NewParticipants.Count())
            {
                CheckMaximumConcurrentConnectionAfterSelect();
            }
        }

        public override void CheckMaximumConcurrentConnectionAfterSelect()
        {
            // With the strict check off, rows are never locked or unlocked here.
            if (!strictMeetingParticipantsCheck) { return; }

            if (null == AcquaintanceUserListViewModel || null == AcquaintanceUserListViewModel.GetLockedUserVMList()) { return; }

            // A limit of -1 skips the capped branch. Example: with a limit of 3 and the organizer
            // plus two people chosen, 3 >= 3, so every unselected row is locked.
            if (maximumConcurrentConnection != -1 && NewParticipants.Count() >= maximumConcurrentConnection)
            {
                foreach (var userVM in AcquaintanceUserListViewModel.GetLockedUserVMList())
                {
                    if (!userVM.IsSelected)
                    {
                        userVM.CanSelect = false;                      
                    }
                    else
                    {

                        // A selected row is unlocked only if the user may unselect starting
                        // participants or this user was not one, and never when the matching
                        // original participant is the organizer or self.
                        if (allowUnSelectOnOriginalParticipants || !IsUserInTheList(userVM, OriginalParticipants))
                        {
                            var originalParticipant = OriginalParticipants.FirstOrDefault(x => x.User != null && x.User.IsIdentical(userVM.User));
                            if (null == originalParticipant || !IsOrganizerOrSelf(originalParticipant))
                            {
                                userVM.CanSelect = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // Below the limit, rows go through the same unlock rule; starting participants
                // that may not be unselected keep their current CanSelect.
                foreach (var userVM in AcquaintanceUserListViewModel.GetLockedUserVMList())
                {                
                    if (allowUnSelectOnOriginalParticipants || !IsUserInTheList(userVM, OriginalParticipants))
                    {
                        var originalParticipant = OriginalParticipants.FirstOrDefault(x => x.User != null && x.User.IsIdentical(userVM.User));
                        if (null == originalParticipant || !IsOrganizerOrSelf(originalParticipant))
                        {
                            userVM.CanSelect = true;
                        }
                    }
                }
            }
        }

        private void PrepareViewModel(UserDirectoryParticipant organizer, IEnumerable<ParticipantBase> participants, bool strictMeetingParticipantsCheck, int maximumConcurrentConnection, bool allowUnSelectOnOriginalParticipants)
        {
            this.organizer = organizer;
            // Both lists are cleared first, so loading again does not duplicate anyone; the
            // organizer always goes in first in both lists.
            OriginalParticipants.Clear();
            NewParticipants.Clear();

            this.strictMeetingParticipantsCheck = strictMeetingParticipantsCheck;
            this.maximumConcurrentConnection = maximumConcurrentConnection;
            this.allowUnSelectOnOriginalParticipants = allowUnSelectOnOriginalParticipants;

            OriginalParticipants.Add(organizer);
            NewParticipants.Add(organizer);

            if (participants != null)
            {
                foreach (var participant in participants)
                {
                    OriginalParticipants.Add(participant);
                    NewParticipants.Add(participant);
                }
            }
        }

        public async Task DoAddDroppedEmails(List<string> emailStringList, UserDirectoryParticipant organizer, IEnumerable<ParticipantBase> participants, bool strictMeetingParticipantsCheck, int maximumConcurrentConnection, bool allowUnSelectOnOriginalParticipants)
        {
            PrepareViewModel(organizer, participants, strictMeetingParticipantsCheck, maximumConcurrentConnection, allowUnSelectOnOriginalParticipants);

            // The list is prepared before any paging so that UsersSearchResultCount holds the
            // reported total.
            await AcquaintanceUserListViewModel.PrepareList();

            droppedEmailListParticipant.Clear();
            var loadBatch = 0;
            // Loads every page before matching, so a contact further down the list is still found.
            // This loops while the loaded count stays below the reported total and each page adds users.
            while (AcquaintanceUserListViewModel.GetLockedUserVMList().Count() < AcquaintanceUserListViewModel.UsersSearchResultCount)
            {
                var countBeforeLoad = AcquaintanceUserListViewModel.GetLockedUserVMList().Count();
                await AcquaintanceUserListViewModel.ToLoadMoreUsers(string.Empty);
                loadBatch++;
                if (AcquaintanceUserListViewModel.GetLockedUserVMList().Count() <= countBeforeLoad)
                {
                    break;
                }
            }

            foreach (var email in emailStringList)
            {
                // Addresses are compared in lower case, so "A@x" matches "a@x". The first matching
                // row wins.
                var matchedParticipant = AcquaintanceUserListViewModel.UserVMList.FirstOrDefault(userDirMember => userDirMember.User.Email.ToLower() == email.ToLower());
                if (matchedParticipant == null)
                {
                    // An address with no matching contact becomes a new member flagged for
                    // participant use, carrying only the email.
                    droppedEmailListParticipant.Add(new UserDirectoryMember { Email = email, IsForParticipant = true });
                }
                else
                {
                    droppedEmailListParticipant.Add((UserDirectoryMember)matchedParticipant.User);
                }
            }
        }
    }
}

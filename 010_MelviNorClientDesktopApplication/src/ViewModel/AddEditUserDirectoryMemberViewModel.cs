/*
 * Backs a form for adding or editing a single user directory member. The constructor keeps a clone
 * of the incoming member as OriginalUserDetail and binds the form directly to the passed instance,
 * so edits change the caller's object in place while the clone holds the starting values.
 * DoneCommand is enabled only for a non-blank, valid email; it copies the form fields into a new
 * member and raises AddEditUserInfoEventDone, without hiding or closing the panel.
 * EmailCheckCommand and EmailTBGotFocusCommand switch the invalid-email message: the first shows
 * it for a changed address that fails validation, and the second hides it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;
using MelviNor.Utilities;
using EventHandlerHelper = MelviNor.Client.Utilities.EventHandlerHelper;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class AddEditUserDirectoryMemberViewModel : SubViewModel
    {
        private bool isVisible;
        /// <summary>
        /// Snapshot taken in the constructor; it supplies the MemberGuid for edits and the email
        /// that EmailCheckCommand treats as unchanged.
        /// </summary>
        private UserDirectoryMember originalUserDetail;
        /// <summary>
        /// The same instance the caller passed in, so bound fields write to the caller's object
        /// directly.
        /// </summary>
        private UserDirectoryMember user;
        private string panelTitle;
        private bool isAddingAcquaintance;
        private bool isEditingUserDetail;
        private Visibility emailInvalidErrorMessageVisibility = Visibility.Collapsed;
        private RelayCommand doneCommand;
        private RelayCommand cancelCommand;
        private RelayCommand emailCheckCommand;
        private RelayCommand emailTBGotFocusCommand;

        public event EventHandler<UserDirectoryMemberArgs> AddEditUserInfoEventDone;

        public AddEditUserDirectoryMemberViewModel(UserDirectoryMember user, bool isEditing = false, bool isAcquaintanceMember = false)
        {
            // Cloning gives OriginalUserDetail its own copy, so typing into User's fields does not
            // change the snapshot.
            OriginalUserDetail = (UserDirectoryMember)user.Clone();
            User = user;
            IsAddingAcquaintance = isAcquaintanceMember;
            IsEditingUserDetail = isEditing;
        }

        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        public UserDirectoryMember OriginalUserDetail
        {
            get
            {
                return originalUserDetail;
            }
            set
            {
                originalUserDetail = value;
                OnPropertyChanged("OriginalUserDetail");
            }
        }

        public UserDirectoryMember User
        {
            get
            {
                return user;
            }
            private set
            {
                user = value;
                OnPropertyChanged("User");
            }
        }

        public string PanelTitle
        {
            get
            {
                return panelTitle;
            }
            set
            {
                panelTitle = value;
                OnPropertyChanged("PanelTitle");
            }
        }

        public bool IsAddingAcquaintance
        {
            get
            {
                return isAddingAcquaintance;
            }
            set
            {
                isAddingAcquaintance = value;
                OnPropertyChanged("IsAddingAcquaintance");
            }
        }

        public bool IsEditingUserDetail
        {
            get
            {
                return isEditingUserDetail;
            }
            set
            {
                isEditingUserDetail = value;
                OnPropertyChanged("IsEditingUserDetail");
            }
        }

        public Visibility EmailInvalidErrorMessageVisibility
        {
            get
            {
                return emailInvalidErrorMessageVisibility;
            }
            set
            {
                emailInvalidErrorMessageVisibility = value;
                OnPropertyChanged("EmailInvalidErrorMessageVisibility");
            }
        }

        #region Commands

        public ICommand DoneCommand
        {
            get
            {
                // Both branches build a fresh UserDirectoryMember, so the event payload is
                // separate from User. Edits carry the original MemberGuid and RequestBlock, while
                // additions leave both unset. CanExecute calls IsEmailValid, which already rejects
                // empty emails, and adds a whitespace check that also rejects an address made only
                // of spaces.
                return doneCommand ?? (doneCommand = new RelayCommand((p) =>
                {
                    UserDirectoryMemberArgs args = null;

                    if (IsEditingUserDetail)
                    {
                        args = EditArgs();
                    }
                    else
                    {
                        args = AddArgs();
                    }

                    // The args carry IsEditingUserDetail, so subscribers can tell an add from an
                    // edit without looking at MemberGuid.
                    EventHandlerHelper.RaiseEvent(AddEditUserInfoEventDone, this, args);
                }, p => IsEmailValid() && !string.IsNullOrWhiteSpace(User.Email)));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(p =>
                {
                    IsVisible = false;
                    Close();
                }));
            }
        }

        public ICommand EmailCheckCommand
        {
            get
            {
                // The message is hidden first and stays hidden for a blank email or one equal to
                // the original; only a changed email that fails IsEmailValid shows it. An invalid
                // email that matches the original is therefore not flagged, although DoneCommand
                // stays disabled for it. Equals is case-sensitive, so changing only the letter
                // case counts as a change.
                return emailCheckCommand ?? (emailCheckCommand = new RelayCommand((p) =>
                {
                    EmailInvalidErrorMessageVisibility = Visibility.Collapsed;
                    if (string.IsNullOrWhiteSpace(User.Email) || User.Email.Equals(OriginalUserDetail.Email))
                    {
                        return;
                    }
                    if (!IsEmailValid())
                    {
                        EmailInvalidErrorMessageVisibility = Visibility.Visible;
                    }
                }));
            }
        }

        public ICommand EmailTBGotFocusCommand
        {
            get
            {
                return emailTBGotFocusCommand ?? (emailTBGotFocusCommand = new RelayCommand((p) =>
                {
                    EmailInvalidErrorMessageVisibility = Visibility.Collapsed;
                }));
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// A null or empty email returns false here, so RegexValidation only ever receives a
        /// non-empty string.
        /// </summary>
        private bool IsEmailValid()
        {
            if (string.IsNullOrEmpty(User.Email))
                return false;
            return RegexValidation.IsValidEmailNoASCII(User.Email);
        }

        /// <summary>
        /// New members get no MemberGuid and no RequestBlock; only the profile fields and
        /// RequestFriendship are copied.
        /// </summary>
        private UserDirectoryMemberArgs AddArgs()
        {
            return new UserDirectoryMemberArgs(new UserDirectoryMember
            {
                FirstName = User.FirstName,
                LastName = User.LastName,
                Email = User.Email,
                CompanyName = User.CompanyName,
                DepartmentName = User.DepartmentName,
                JobTitleName = User.JobTitleName,
                RequestFriendship = User.RequestFriendship,
            }, IsEditingUserDetail);
        }

        /// <summary>
        /// MemberGuid comes from the snapshot, not from User, so the edit is tied to the member as
        /// it was first loaded.
        /// </summary>
        private UserDirectoryMemberArgs EditArgs()
        {
            return new UserDirectoryMemberArgs(new UserDirectoryMember
            {
                MemberGuid = OriginalUserDetail.MemberGuid,
                FirstName = User.FirstName,
                LastName = User.LastName,
                Email = User.Email,
                CompanyName = User.CompanyName,
                DepartmentName = User.DepartmentName,
                JobTitleName = User.JobTitleName,
                RequestFriendship = User.RequestFriendship,
                RequestBlock = User.RequestBlock,
            }, IsEditingUserDetail);
        }
        #endregion
    }

    /// <summary>
    /// Event payload that pairs a member with the add/edit flag; both values are set only by the
    /// constructor. The isEditing default of true is not relied on here, because both builders pass
    /// it explicitly.
    /// </summary>
    internal class UserDirectoryMemberArgs
    {
        public bool IsEditing { get; private set; }
        public UserDirectoryMember User { get; private set; }

        public UserDirectoryMemberArgs(UserDirectoryMember user, bool isEditing = true)
        {
            IsEditing = isEditing;
            User = user;
        }
    }
}

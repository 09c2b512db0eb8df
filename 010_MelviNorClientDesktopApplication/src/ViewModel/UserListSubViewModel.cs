/*
 * Holds a list of user selection items for a sub-view and relays each item's events to listeners
 * of the list. Every add, insert, remove, clear and enumeration of UserVMList in this class goes
 * through tLock. Each path that adds an item hooks its SelectionChanged and UpdateGuestDetailDone
 * handlers, and the paths that remove items unhook them. The remaining properties are view option
 * flags that raise PropertyChanged. UserVMList has no initializer, so it must be assigned before
 * any list method runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Utilities;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class UserListSubViewModel : SubViewModel
    {
        protected readonly SearchState searchState = new SearchState();
        /// <summary>
        /// Guards UserVMList; the lock is held for the whole of each enumeration done through
        /// GetLockedUserVMList.
        /// </summary>
        private object tLock = new object();

        private bool isSelected;
        private int usersSearchResultCount;
        private bool showDeleteOption;
        private bool showOptionForSelectAll;
        private bool showAddGuestOption;
        private bool groupEditMode;

        public string RemoveFromListTextOption
        {
            get => removeFromListTextOption;
            set
            {
                removeFromListTextOption = value;
                OnPropertyChanged(nameof(RemoveFromListTextOption));
            }
        }

        public ObservableCollection<UserSelectionViewModel> UserVMList { get; set; }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                // Raises only on an actual change: PropertyChanged first, then SelectionChanged
                // with the new value.
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                    EventHandlerHelper.RaiseEvent(SelectionChanged, this, () => IsSelected);
                }
            }
        }

        public int UsersSearchResultCount
        {
            get => usersSearchResultCount;
            set
            {
                // Unlike IsSelected, this setter and the similar ones below raise PropertyChanged
                // even when the value is unchanged.
                usersSearchResultCount = value;

                OnPropertyChanged(nameof(UsersSearchResultCount));
            }
        }

        public bool ShowDeleteOption
        {
            get => showDeleteOption;
            set
            {
                showDeleteOption = value;
                OnPropertyChanged(nameof(ShowDeleteOption));
            }
        }

        public bool ShowOptionForSelectAll
        {
            get => showOptionForSelectAll;
            set
            {
                showOptionForSelectAll = value;
                OnPropertyChanged(nameof(ShowOptionForSelectAll));
            }
        }

        public bool ShowAddGuestOption
        {
            get => showAddGuestOption;
            set
            {
                showAddGuestOption = value;
                OnPropertyChanged(nameof(ShowAddGuestOption));
            }
        }

        public bool GroupEditMode
        {
            get => groupEditMode;
            set
            {
                groupEditMode = value;
                OnPropertyChanged(nameof(GroupEditMode));
            }
        }

        public bool ShowOptionForDeselectAll
        {
            get => showOptionForDeselectAll;
            // Starts as true from its field initializer.
            set => SetProperty(ref showOptionForDeselectAll, value);
        }

        public event EventHandler<bool> SelectionChanged;

        public event EventHandler<bool> LoadFinished;

        public void RaiseLoadFinishedEvent(bool firstLoad)
        {
            EventHandlerHelper.RaiseEvent(LoadFinished, this, firstLoad);
        }

        public event EventHandler<UserSelectionViewModel> UserSelectionChanged;

        public void UserListSubViewModel_SelectionChanged(object sender, bool e)
        {
            // Forwards an item's change as UserSelectionChanged, passing that item instead of the
            // bool.
            EventHandlerHelper.RaiseEvent(UserSelectionChanged, this, (UserSelectionViewModel)sender);
        }

        public event EventHandler<UserSelectionViewModel> UpdateGuestDetailDone;

        public void UserListSubViewModel_UpdateGuestDetailDone(object sender, UserSelectionViewModel e)
        {
            // Passes the sender, cast to UserSelectionViewModel, rather than the event argument.
            EventHandlerHelper.RaiseEvent(UpdateGuestDetailDone, this, (UserSelectionViewModel)sender);
        }

        public event EventHandler<UserSelectionViewModel> UpdateGuestDetail;

        private void UserListSubViewModel_UpdateGuestDetail(object sender, UserSelectionViewModel e)
        {
            EventHandlerHelper.RaiseEvent(UpdateGuestDetail, this, e);
        }

        public IEnumerable<UserSelectionViewModel> GetLockedUserVMList()
        {
            // The lock is taken when enumeration starts and held until it finishes or the
            // enumerator is disposed, so a caller that stops partway must dispose it, as foreach
            // and LINQ do.
            lock (tLock)
            {
                foreach (var user in UserVMList)
                {
                    yield return user;
                }
            }
        }

        protected void ClearUserList()
        {
            lock (tLock)
            {
                // Unhooks every item before clearing, so removed items no longer raise events
                // through this list.
                foreach (var user in UserVMList)
                {
                    user.SelectionChanged -= UserListSubViewModel_SelectionChanged;
                    user.UpdateGuestDetailDone -= UserListSubViewModel_UpdateGuestDetailDone;
                }

                UserVMList.Clear();
            }
        }

        protected void AddToUserList(IEnumerable<UserSelectionViewModel> userVMs)
        {
            if (userVMs == null)
            {
                return;
            }

            foreach (var userVM in userVMs)
            {
                // Skips an item whose User is identical to one already listed and marked IsAdded;
                // an identical user that is not marked IsAdded is added again.
                if (GetLockedUserVMList().Any(u => u.User.IsIdentical(userVM.User) && u.IsAdded))
                { continue; }

                // Handlers are hooked before the item is added to the list.
                userVM.SelectionChanged += UserListSubViewModel_SelectionChanged;
                userVM.UpdateGuestDetailDone += UserListSubViewModel_UpdateGuestDetailDone;
                lock (tLock)
                {
                    UserVMList.Add(userVM);
                }
            }
        }

        protected void RemoveFromUserList(UserSelectionViewModel userVM)
        {
            // Unhooks the handlers even if the item is not in the list, in which case Remove does
            // nothing.
            userVM.SelectionChanged -= UserListSubViewModel_SelectionChanged;
            userVM.UpdateGuestDetailDone -= UserListSubViewModel_UpdateGuestDetailDone;
            lock (tLock)
            {
                UserVMList.Remove(userVM);
            }
        }

        protected void InsertToUserList(UserSelectionViewModel userVM, int position)
        {
            if (userVM == null)
            {
                return;
            }

            userVM.SelectionChanged += UserListSubViewModel_SelectionChanged;
            userVM.UpdateGuestDetailDone += UserListSubViewModel_UpdateGuestDetailDone;
            lock (tLock)
            {
                // The position must be from 0 to the current count, or Insert throws
                // ArgumentOutOfRangeException.
                UserVMList.Insert(position, userVM);
            }
        }

        public void ResetUserList()
        {
            // Public entry point that clears the list and unhooks every item.
            ClearUserList();
        }

        private string removeFromListTextOption = string.Empty;

        private bool showOptionForDeselectAll = true;
    }
}

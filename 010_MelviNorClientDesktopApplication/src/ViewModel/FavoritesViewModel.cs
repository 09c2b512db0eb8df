/*
 * Manages the favourites list in the people view. It loads the server's favourites, filters them
 * by search text, and keeps the on-screen list in step as users are added, removed or have their
 * guest details edited. SearchFavorites clears the list, gets matching view models from
 * GetFavorites, then fills the list and sets the result count before raising the load-finished
 * event. AddFavorite and RemoveFavorite send the change to the server first and touch the local
 * list only when that succeeds. Guest name and email edits arrive through UpdateGuestDetailDone
 * and go to the API, and the temporary values are reset if the update fails.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class FavoritesViewModel : UserListSubViewModel, ISelectable
    {
        /// <summary>
        /// Supplies both the API service and the shared user list model used by every load and
        /// update below.
        /// </summary>
        private Model.Repository.IRepository repository;
        public FavoritesViewModel(Model.Repository.IRepository repo)
        {
            repository = repo;
            Title = Resources.Strings.PeopleView_Favorites;
            ShowOptionForSelectAll = true;

            this.UpdateGuestDetailDone += favoriteViewModel_UpdateGuestDetailDone;
            
            // The collection is created on the dispatcher thread and registered for cross-thread
            // binding with its own lock object. This lets async continuations add and remove items
            // while the view is bound to it.
            this.GetDispatcher().Invoke(() =>
            {
                this.UserVMList = new System.Collections.ObjectModel.ObservableCollection<UserSelectionViewModel>();
                BindingOperations.EnableCollectionSynchronization(this.UserVMList, new object());
            }, DispatcherPriority.DataBind);
        }

        public async System.Threading.Tasks.Task SearchFavorites(string searchText)
        {
            this.ClearUserList();

            var users = await this.GetFavorites(searchText);
            // A null result means one of four things: the request failed and an error dialog was
            // shown, a newer search replaced this one, or the server returned no list. The view is
            // still told that loading has finished.
            if (users == null)
            {
                RaiseLoadFinishedEvent(true);
                return;
            }

            this.UsersSearchResultCount = 0; // Reset search result count to clear screen 'searching' message
            this.AddToUserList(users);
            
            // After the list was cleared and refilled, the count equals the number of favourites
            // that matched the search text.
            this.UsersSearchResultCount = this.GetLockedUserVMList().Count();
            RaiseLoadFinishedEvent(true);
        }

        private async System.Threading.Tasks.Task<IEnumerable<UserSelectionViewModel>> GetFavorites(string keyWord)
        {
            // The count is set to -1 before the request, and SearchFavorites sets it back to 0
            // once results arrive.
            this.UsersSearchResultCount = -1;
            // Keeps a marker of the search state from before the await. If Check rejects it
            // afterwards, the server's answer is dropped instead of overwriting a later search.
            var searchState = this.searchState.Create();
            var asyncResult = await this.repository.ApiService.GetFavorites();
            if (asyncResult.HasError)
            {
                await TOErrorDialog.ShowError(this.Title, asyncResult.Exception);
                return null;
            }

            if (!this.searchState.Check(searchState))
            {
                return null;
            }

            // ToList is what forces these assignments to run, because the Select query is lazy.
            // Without it, no flag would be cleared, and users who are no longer favourites would
            // keep the flag.
            var favoriteResetResult = this.GetLockedUserVMList().Select(u => u.User.IsFavorite = false).ToList(); // Mark all in UI list as not faovrite first, so whatever leftover in UI list is not in the favourite list

            if (asyncResult.Result == null)
            {
                return null;
            }

            // The server's entries are merged into the shared user model, and the returned model
            // objects are flagged as favourites. Only those that match the keyword get a view
            // model.
            var userModels = repository.UserListModel.AddOrUpdateList(
                asyncResult.Result.Select(u => 
                    UserBase.FromMeta(u)));
            var userVMSources = new List<UserSelectionViewModel>();

            foreach (var user in userModels)
            {
                user.IsFavorite = true;

                if (user.Match(keyWord))
                {
                    var vm = new UserSelectionViewModel(user);
                    userVMSources.Add(vm);
                }
            }

            return userVMSources;
        }


        public async System.Threading.Tasks.Task<bool> AddFavorite(UserBase user)
        {
            System.Exception error = null;
            try
            {
                // The server is updated first. A false result shows a dialog and leaves the local
                // list unchanged.
                if (!(await user.UpdateFavorite(repository.ApiService, true)))
                {
                    await TOErrorDialog.ShowError(Resources.Strings.PeopleView_Option_AddFavorite, "Failed adding to favourites");
                    return false;
                }
            }
            catch (System.Exception e)
            {
                // The exception is kept and shown after the try block, so both failure paths
                // return false without changing the list.
                error = e;
            }
            if(error != null)
            {
                await TOErrorDialog.ShowError(this.Title, error);
                return false;
            }
            var vm = new UserSelectionViewModel(user);
            // IsIdentical stops a user who is already listed from being added a second time.
            if (this.GetLockedUserVMList().Any(u => u.User.IsIdentical(user)) == false)
            {
                this.AddToUserList(new List<UserSelectionViewModel> { vm });
            }
            this.UsersSearchResultCount = this.GetLockedUserVMList().Count();
            RaiseLoadFinishedEvent(false);
            return true;
        }

        public async System.Threading.Tasks.Task<bool> RemoveFavorite(UserBase user)
        {
            System.Exception error = null;
            try
            {
                if (!(await user.UpdateFavorite(repository.ApiService, false)))
                {
                    await TOErrorDialog.ShowError(Resources.Strings.PeopleView_Option_AddFavorite, "Failed removing from favourites");
                    return false;
                }
            }
            catch (System.Exception e)
            {
                error = e;
            }
            if (error != null)
            {
                await TOErrorDialog.ShowError(this.Title, error);
                return false;
            }
            // The list entry for the user is found with the same IsIdentical comparison used by
            // AddFavorite.
            this.RemoveFromUserList(this.GetLockedUserVMList().FirstOrDefault(u => u.User.IsIdentical(user)));
            this.UsersSearchResultCount = this.GetLockedUserVMList().Count();
            return true;
        }

        /// <summary>
        /// Runs when a guest's details are edited. The entered values are held in TempName and
        /// TempEmail until the server accepts them.
        /// </summary>
        private async void favoriteViewModel_UpdateGuestDetailDone(object sender, UserSelectionViewModel e)
        {
            string name = e.User.TempName;
            string email = e.User.TempEmail;
            string contactID = e.User.ID.ToString();
            Guest user = e.User as Guest;
            // If the name and email both equal the current values, no request is sent.
            if (name.Equals(e.User.DisplayName) && email.Equals(e.User.Email))
            {
                return; /// User not change, don't have to update
            }

            var progressController = await DialogManager.ShowProgressAsync(e.User.DisplayName, Strings.UPDATING, false);

            var result = await repository.ApiService.UpdateGuest(name, email, contactID);

            // Failure covers both a request error and the server answering false.
            if (result.HasError || !result.Result)
            {
                await progressController.CloseAsync();

                if (result.Exception != null && result.Exception is DuplicatedNameException)
                {
                    await DialogManager.ShowMessageAsync(Strings.PeopleView_DuplicateErrorOnUpdatingGuest, MessageDialogStyle.Affirmative);
                }
                else
                {
                    await DialogManager.ShowMessageAsync(Strings.PeopleView_ErrorOnUpdatingGuest, MessageDialogStyle.Affirmative);
                }

                // The temporary fields are reset from the guest's stored values, so the edit shows
                // the unchanged data again.
                e.User.TempEmail = user.Email;
                e.User.TempName = user.Name;

                return;
            }

            // The guest's real name and email change only after the server accepted the update.
            user.Name = name;
            user.Email = email;
            await progressController.CloseAsync();
        }
    }
}

/*
 * Builds the people lists from the repository and the user's profile, keeps one list selected, and
 * sends each search, using the shared SearchText, to whichever kind of list is selected. Choosing
 * another list starts a search without waiting for it, while SearchCommand and Refresh wait for
 * theirs. The groups are loaded apart from the lists. When the group list asks for a new group,
 * one is created on the server, the groups are reloaded and the new group is opened for renaming.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The people screen of a tenant without a user directory: the favourites, the users of the
    /// server, of one's company and of one's department, and one's groups. The list chosen is
    /// searched with the text typed; the groups are listed beside it.
    /// </summary>
    internal class PeopleViewModel : SubViewModel
    {
        /// <summary>
        /// Every UserListViewModel here is built with this size, so all of them page by the same
        /// count.
        /// </summary>
        private const int PageSize = 20;

        private readonly IRepository repository;
        private UserListSubViewModel selectedList;
        /// <summary>
        /// Never null: the setter turns null into an empty string, so every search and group load
        /// gets a string.
        /// </summary>
        private string searchText = string.Empty;
        private RelayCommand searchCommand;
        private RelayCommand loadMoreUsersCommand;

        public PeopleViewModel(IRepository repo)
        {
            repository = repo;
            Title = Strings.WindowTitle_People;

            FaveViewModel = new FavoritesViewModel(repo);
            AllUserListViewModel = new UserListViewModel(repo, PageSize, Strings.PeopleView_Menu_All, null, null);
            // The menu order is favourites, then all users, then the company list and the
            // department list when they exist.
            UserLists = new ObservableCollection<UserListSubViewModel> { FaveViewModel, AllUserListViewModel };

            var profile = repo.ProfileModel.UserProfile;
            if (!string.IsNullOrEmpty(profile.CompanyId))
            {
                MyCompanyListViewModel = new UserListViewModel(repo, PageSize, Strings.PeopleView_Menu_MyCompany, profile.CompanyId, null);
                UserLists.Add(MyCompanyListViewModel);
                // A department list is made only inside the company check, so a department id
                // without a company id gives no department list.
                if (!string.IsNullOrEmpty(profile.DepartmentId))
                {
                    MyDepartmentListViewModel = new UserListViewModel(repo, PageSize, Strings.PeopleView_Menu_MyDepartment, profile.CompanyId, profile.DepartmentId);
                    UserLists.Add(MyDepartmentListViewModel);
                }
            }

            GroupListViewModel = new GroupListViewModel(repo, true, true);
            GroupListViewModel.RequestAddNewGroup += GroupListViewModel_RequestAddNewGroup;
            // Set on the field rather than the property, so building the screen starts no search;
            // the first one comes from Refresh.
            selectedList = AllUserListViewModel;
        }

        public FavoritesViewModel FaveViewModel { get; private set; }

        public UserListViewModel AllUserListViewModel { get; private set; }

        /// <summary>
        /// Null when the user belongs to no company.
        /// </summary>
        public UserListViewModel MyCompanyListViewModel { get; private set; }

        /// <summary>
        /// Null when the user belongs to no department.
        /// </summary>
        public UserListViewModel MyDepartmentListViewModel { get; private set; }

        public GroupListViewModel GroupListViewModel { get; private set; }

        public ObservableCollection<UserListSubViewModel> UserLists { get; private set; }

        /// <summary>
        /// Choosing another list searches it with the text typed.
        /// </summary>
        public UserListSubViewModel SelectedList
        {
            get { return selectedList; }
            set
            {
                // A null selection starts no search, and the search runs only when SetProperty
                // reports a change.
                if (SetProperty(ref selectedList, value) && value != null)
                {
                    // A setter cannot await, so the search is started and left to finish on its
                    // own, using the text typed at that moment.
                    SearchSelectedListAndForget();
                }
            }
        }

        public string SearchText
        {
            get { return searchText; }
            // Typing starts no search; one runs only through SearchCommand, a change of list or
            // Refresh.
            set { SetProperty(ref searchText, value ?? string.Empty); }
        }

        public ICommand SearchCommand
        {
            get { return searchCommand ?? (searchCommand = new RelayCommand(async p => await SearchSelectedList())); }
        }

        /// <summary>
        /// The next page of the list chosen, while the server has more.
        /// </summary>
        public ICommand LoadMoreUsersCommand
        {
            get
            {
                // The command is enabled whenever the selected list is a UserListViewModel.
                // Whether the server has more pages is checked only when it runs, so a click may
                // do nothing.
                return loadMoreUsersCommand ?? (loadMoreUsersCommand = new RelayCommand(async p =>
                {
                    var userList = SelectedList as UserListViewModel;
                    if (userList != null && userList.CanGetMoreUsers())
                    {
                        // The next page is filtered by the current SearchText, which may differ
                        // from the text of the last search if it was edited without searching.
                        await userList.LoadMoreUsers(SearchText);
                    }
                }, p => SelectedList is UserListViewModel));
            }
        }

        /// <summary>
        /// Loads the groups and the list chosen again.
        /// </summary>
        public async Task Refresh()
        {
            // The two loads run one after the other, groups first.
            await ReloadGroups();
            await SearchSelectedList();
        }

        public Task ReloadGroups()
        {
            // The groups are filtered by the same text as the selected list.
            return GroupListViewModel.GetGroups(SearchText, true);
        }

        private async Task SearchSelectedList()
        {
            // The favourites are recognised by reference and checked first, then group members,
            // then user lists. A selection of any other type is not searched.
            if (SelectedList == FaveViewModel)
            {
                await FaveViewModel.SearchFavorites(SearchText);
            }
            else if (SelectedList is GroupViewModel)
            {
                await ((GroupViewModel)SelectedList).SearchGroupMembers(SearchText);
            }
            else
            {
                var userList = SelectedList as UserListViewModel;
                if (userList != null)
                {
                    await userList.SearchUsers(SearchText);
                }
            }
        }

        private async void SearchSelectedListAndForget()
        {
            await SearchSelectedList();
        }

        /// <summary>
        /// "Add a new group": a group is created with the default name and opened for renaming.
        /// </summary>
        private async void GroupListViewModel_RequestAddNewGroup(object sender, EventArgs e)
        {
            // A failed creation only shows a message and returns, so the group list is neither
            // reloaded nor changed.
            Exception error = null;
            RestApiClient.MetaData.GroupMeta created = null;
            try
            {
                created = await repository.ApiService.CreateGroupAsync(Strings.PeopleView_Group_DefaultName);
            }
            catch (Exception ex)
            {
                error = ex;
            }

            if (error != null)
            {
                await DialogManager.ShowMessageAsync(Strings.Group_ErrorInAddingNewGroups);
                return;
            }

            // The groups are reloaded so that the new one appears. It is found by parsing the
            // server's ID as a Guid, and if no match is found, no group is opened for renaming.
            await ReloadGroups();
            var group = GroupListViewModel.Groups.FirstOrDefault(g => g.GroupId == new Guid(created.ID));
            if (group != null)
            {
                group.EditMode = true;
            }
        }
    }
}

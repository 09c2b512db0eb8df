using System;
using System.Linq;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.ViewModel.EventArg;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;
using MelviNor.Utilities.Linq;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The user's groups, as an expandable list beside the user lists. Choosing a group, a group
    /// finishing loading its members and a member being picked are passed on with the group they
    /// happened in. With addGroupEnabled an entry to add a group comes first.
    /// </summary>
    internal class GroupListViewModel : ModelBase
    {
        private readonly IRepository repository;
        private readonly bool addUsersEnabled;
        private bool isExpanded;

        public event EventHandler<GroupSelectionEventArgs> GroupSelectionChanged;
        public event EventHandler<GroupLoadFinishedEventArgs> GroupLoadFinished;
        public event EventHandler<bool> ExpandChanged;
        public event EventHandler<UserSelectionViewModel> UserSelectionChanged;
        public event EventHandler RequestAddNewGroup;

        public GroupListViewModel(IRepository repo, bool addGroupEnabled, bool addUsersEnabled)
        {
            repository = repo;
            this.addUsersEnabled = addUsersEnabled;
            // The add entry is added before any group, so it stays first.
            Groups = new ObservableCollectionNontStaticExtension<GroupViewModel>();
            if (addGroupEnabled)
            {
                // Guid.Empty marks the add entry, which is not a real group.
                AddGroupVM = new GroupViewModel(repository, Guid.Empty) { GroupName = Strings.PeopleView_AddNewGroup, AddGroupFunction = true };
                AddGroupVM.SelectionChanged += AddGroupVM_SelectionChanged;
                Groups.Add(AddGroupVM);
            }
        }

        public ObservableCollectionNontStaticExtension<GroupViewModel> Groups { get; private set; }

        public GroupViewModel AddGroupVM { get; private set; }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (SetProperty(ref isExpanded, value))
                {
                    EventHandlerHelper.RaiseEvent(ExpandChanged, this, value);
                }
            }
        }

        /// <summary>
        /// Loads the groups from the server. A group still listed keeps its view model (and the
        /// members loaded in it) unless reload asks for new ones; groups that are gone leave the
        /// list.
        /// </summary>
        public async Task GetGroups(string keyWord, bool reload)
        {
            var result = await repository.ApiService.GetGroups();
            // On error the current list is left unchanged.
            if (result.HasError)
            {
                App.logger.ErrorFormat("GroupListVM: the groups could not be loaded: {0}", result.Exception);
                return;
            }

            // Awaiting the dispatcher operation means GetGroups completes only after the list has
            // been updated on the UI thread.
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var metas = result.Result.ToList();
                // The copy is needed because RemoveGroup changes Groups, and changing a collection
                // while enumerating it throws. The add entry is excluded, so it is never removed.
                foreach (var group in Groups.Where(g => !g.AddGroupFunction).ToList())
                {
                    // With reload every real group is removed, so the loop below builds fresh view
                    // models for all of them.
                    if (reload || !metas.Any(m => new Guid(m.ID) == group.GroupId))
                    {
                        RemoveGroup(group);
                    }
                }

                foreach (var meta in metas)
                {
                    // An ID that is not in Guid format throws FormatException here, leaving the
                    // list partly updated.
                    var groupId = new Guid(meta.ID);
                    var group = Groups.FirstOrDefault(g => g.GroupId == groupId);
                    if (group != null)
                    {
                        // A group that is kept only has its name refreshed, and its loaded members
                        // stay.
                        group.GroupName = meta.Name;
                        continue;
                    }

                    group = new GroupViewModel(repository, groupId, addUsersEnabled) { GroupName = meta.Name };
                    group.SelectionChanged += Group_SelectionChanged;
                    group.LoadFinished += Group_LoadFinished;
                    group.UserSelectionChanged += Group_UserSelectionChanged;
                    group.RequestDelete += Group_RequestDelete;
                    Groups.Add(group);
                }
            }));
        }

        private void RemoveGroup(GroupViewModel group)
        {
            // The handlers are detached first so that a removed group's events no longer reach
            // this list.
            group.SelectionChanged -= Group_SelectionChanged;
            group.LoadFinished -= Group_LoadFinished;
            group.UserSelectionChanged -= Group_UserSelectionChanged;
            group.RequestDelete -= Group_RequestDelete;
            Groups.Remove(group);
        }

        private void Group_SelectionChanged(object sender, bool e)
        {
            EventHandlerHelper.RaiseEvent(GroupSelectionChanged, this, new GroupSelectionEventArgs() { GroupViewModel = (GroupViewModel)sender, IsSelected = e });
        }

        private void Group_LoadFinished(object sender, bool e)
        {
            EventHandlerHelper.RaiseEvent(GroupLoadFinished, this, new GroupLoadFinishedEventArgs() { GroupViewModel = (GroupViewModel)sender, FirstLoad = e });
        }

        private void Group_UserSelectionChanged(object sender, UserSelectionViewModel e)
        {
            EventHandlerHelper.RaiseEvent(UserSelectionChanged, sender, e);
        }

        private async void Group_RequestDelete(object sender, EventArgs e)
        {
            var group = (GroupViewModel)sender;
            // The group leaves the list only when its removal on the server reports success.
            if (await group.RemoveGroup())
            {
                RemoveGroup(group);
            }
        }

        private void AddGroupVM_SelectionChanged(object sender, bool e)
        {
            if (e)
            {
                // The add entry is deselected at once so it acts like a button and can be chosen
                // again. Deselecting raises false, which is ignored.
                AddGroupVM.IsSelected = false;
                EventHandlerHelper.RaiseEvent(RequestAddNewGroup, this);
            }
        }
    }
}

/*
 * Shows a one-choice list of groups copied from a caller's collection, optionally headed by an
 * "add new group" entry. LoadViewModel rebuilds Groups and makes the view visible. Picking a group
 * stores it in SelectedGroup and closes the view, and Cancel clears SelectedGroup and closes it.
 * Picking the add entry instead closes the view and raises RequestAddNewGroup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.Utilities;
using MelviNor.Utilities.Linq;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
	internal class SelectGroupViewModel : SubViewModel
	{
		private Model.Repository.IRepository repository;
		private GroupViewModel selectedGroup;
		private bool isVisible;
		/// <summary>
		/// Exists only when addGroupEnabled is true; it is marked by Guid.Empty and
		/// AddGroupFunction. It is kept across reloads and put back at index 0 each time.
		/// </summary>
		public GroupViewModel AddGroupVM;
		private ICommand cancel;

		public ObservableCollectionNontStaticExtension<GroupViewModel> Groups { get; private set; }

		public event EventHandler RequestAddNewGroup;
		public void InvokeRequestAddNewGroup()
		{
			EventHandlerHelper.RaiseEvent(RequestAddNewGroup, this);
		}

		public GroupViewModel SelectedGroup
		{
			get
			{
				return selectedGroup;
			}
			set
			{
				selectedGroup = value;
				OnPropertyChanged(nameof(SelectedGroup));
			}
		}

		public bool IsVisible
		{
			get
			{
				return isVisible;
			}
			private set
			{
				if (isVisible == value)
				{
					return;
				}

				isVisible = value;

				OnPropertyChanged(nameof(IsVisible));
			}
		}

		public void LoadViewModel(ObservableCollectionNontStaticExtension<GroupViewModel> groups)
		{
			SelectedGroup = null;
			// Null or empty input leaves the previous list and visibility unchanged; only the
			// selection has been cleared.
			if (groups == null || groups.Count == 0)
			{
				return;
			}

			if (AddGroupVM != null)
			{
				this.Groups.Remove(this.AddGroupVM);
			}

			// Handlers are detached before Clear, so discarded copies can no longer set
			// SelectedGroup.
			foreach (GroupViewModel groupVM in this.Groups)
			{
				groupVM.SelectionChanged -= groupVM_SelectionChanged;
			}

			this.Groups.Clear();

			// Builds new view models that copy only the id and name, so selecting here never
			// changes the caller's items. Add entries and groups already selected in the source
			// are left out.
			foreach (GroupViewModel groupVM in groups.Where(x => !x.AddGroupFunction && !x.IsSelected))
			{
				GroupViewModel newGroupVM = new GroupViewModel(repository, groupVM.GroupId) { GroupName = groupVM.GroupName };
				newGroupVM.SelectionChanged += groupVM_SelectionChanged;

				this.Groups.Add(newGroupVM);
			}

			if (AddGroupVM != null)
			{
				this.Groups.Insert(0, AddGroupVM);
			}

			IsVisible = true;
		}

		/// <summary>
		/// Any selection event on a listed group picks its sender, whether the bool is true or
		/// false.
		/// </summary>
		private void groupVM_SelectionChanged(object sender, bool e)
		{
			this.SelectedGroup = sender as GroupViewModel;
			IsVisible = false;
			this.Close();
		}

		public ICommand Cancel
		{
			get
			{
				if (cancel == null)
				{
					cancel = new RelayCommand(p =>
					{
						SelectedGroup = null;
						IsVisible = false;
						this.Close();
					});
				}
				return cancel;
			}
		}

		public SelectGroupViewModel(Model.Repository.IRepository repo, bool addGroupEnabled = true)
		{
			this.Title = Strings.PeopleView_SelectGroup;
			this.repository = repo;
			this.Groups = new ObservableCollectionNontStaticExtension<GroupViewModel>();
			if (addGroupEnabled)
			{
				AddGroupVM = new GroupViewModel(repository, Guid.Empty);
				AddGroupVM.GroupName = Strings.PeopleView_AddNewGroup;
				AddGroupVM.AddGroupFunction = true;
				AddGroupVM.SelectionChanged += AddGroupVM_SelectionChanged;
			}
		}

		private void AddGroupVM_SelectionChanged(object sender, bool e)
		{
			// Only a selection of true acts; a deselection is ignored. The view closes before the
			// event is raised.
			if (e)
			{
				IsVisible = false;
				this.Close();
				InvokeRequestAddNewGroup();
			}
		}
	}
}

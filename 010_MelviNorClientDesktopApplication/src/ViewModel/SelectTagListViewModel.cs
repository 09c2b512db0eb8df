/*
 * Lets the user tick tags from the repository's tag list in a panel and hands the ticked set to
 * subscribers on apply. tagListCollection holds one view model per repository tag, while
 * SelectedTags holds the last applied selection. Cancel and ResetSelectedTags restore the tick
 * marks from SelectedTags by matching TagId. Nothing is loaded when tagging is disabled or the
 * repository has no tag list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.View.Controls;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class SelectTagListViewModel : ModelBase
    {
        private readonly Repository repository;
        private Visibility isVisible = Visibility.Collapsed;
        private List<TagViewModel> selectedTags = new List<TagViewModel>();
        private RelayCommand cancelCommand;
        private RelayCommand applyCommand;
        private RelayCommand clearAllCommand;

        public event EventHandler<List<TagViewModel>> ApplySelectedTags;

        public ListCollectionView TagListCollectionView { get; private set; }
        public ObservableCollection<TagViewModel> tagListCollection { get; set; }
        /// <summary>
        /// The collection and its default view are created through the dispatcher at data-binding
        /// priority; Invoke waits for that work, so GetTagList can fill the collection right after.
        /// Synchronization lets later changes come from other threads.
        /// </summary>
        public SelectTagListViewModel(Repository repo)
        {
            this.repository = repo;
            this.GetDispatcher().Invoke(() =>
            {
                tagListCollection = new ObservableCollection<TagViewModel>();
                BindingOperations.EnableCollectionSynchronization(tagListCollection, new object());
                TagListCollectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(tagListCollection);
            }, DispatcherPriority.DataBind);
            GetTagList();
        }
        public Visibility IsVisible
        {
            get => isVisible;
            set => SetProperty(ref isVisible, value);
        }
        public List<TagViewModel> SelectedTags
        {
            get => selectedTags;
            set => SetProperty(ref selectedTags, value);
        }

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand((p) =>
                {
                    IsVisible = Visibility.Collapsed;
                    RevertChanges();
                }));
            }
        }

        public ICommand ApplyCommand
        {
            get
            {
                // Apply refills the same SelectedTags list in place, so no property change is
                // raised for it, and subscribers receive that list instance, which the next apply
                // clears and refills.
                return applyCommand ?? (applyCommand = new RelayCommand((p) =>
                {
                    IsVisible = Visibility.Collapsed;
                    SelectedTags.Clear();
                    foreach (TagViewModel tag in tagListCollection)
                    {
                        if(tag.IsSelected)
                        SelectedTags.Add(tag);
                    }
                    ApplySelectedTags.Invoke(this, SelectedTags);
                }));
            }
        }

        public ICommand ClearAllCommand
        {
            get
            {
                return clearAllCommand??(clearAllCommand = new RelayCommand((p) =>
                {
                    ClearSelection();
                }));
            }
        }

        private void GetTagList()
        {
            if (repository.ConfigModel.IsEnableTag == false)
            {
                return;
            }

            if (repository.TagsList == null)
            {
                return;
            }
            tagListCollection.Clear();
            foreach (Model.Data.Tag tag in repository.TagsList)
            {
                tagListCollection.Add(new TagViewModel(tag, repository));
            }
        }
        public void Display()
        {
            IsVisible = Visibility.Visible;
        }
        private void ClearSelection()
        {
            foreach (TagViewModel tag in tagListCollection)
            {
                if (tag.IsSelected)
                    tag.IsSelected = false;
            }
        }

        /// <summary>
        /// Restores the tick marks to the last applied selection: tags whose TagId appears in
        /// SelectedTags are ticked, and all others are cleared.
        /// </summary>
        private void RevertChanges()
        {
            IEnumerable<TagViewModel> previousSelectedTag =
                tagListCollection.Where(t => SelectedTags.Any(st => st.Tag.TagId == t.Tag.TagId));

            UpdateSelectedTags(previousSelectedTag);
        }

        /// <summary>
        /// Ticks only the applied tags whose TagId appears in the given list and clears every other
        /// tag. SelectedTags itself stays unchanged, so a later cancel brings back the full applied
        /// set.
        /// </summary>
        public void ResetSelectedTags(ObservableCollection<Model.Data.Tag> previous_SelectedTags)
        {
            IEnumerable<TagViewModel> selectedTags =
                SelectedTags.Where(t => previous_SelectedTags.Any(pst => t.Tag.TagId == pst.TagId));
            UpdateSelectedTags(selectedTags);
        }

        /// <summary>
        /// The sequence is lazy and is enumerated twice, once to tick and once inside Except.
        /// Except leaves every other tag in the collection, and each of those is unticked.
        /// </summary>
        private void UpdateSelectedTags(IEnumerable<TagViewModel> previousSelectedTag)
        {
            previousSelectedTag.ToList().ForEach(t => t.IsSelected = true);

            IEnumerable<TagViewModel> notAvailableTag = tagListCollection.Except(previousSelectedTag);
            foreach (TagViewModel t in notAvailableTag)
            {
                t.IsSelected = false;
            }
        }
    }
 }

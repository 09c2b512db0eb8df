/*
 * Wraps a list of sort types as item view models and reports the chosen type through
 * OnSortTypeChanged whenever SelectedSortItem is assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel.Control
{
    class SortControlViewModel: ModelBase
    {
        private SortItemViewModel selectedSortItem;

        public List<SortItemViewModel> SortItems { get; private set; }

        public SortItemViewModel SelectedSortItem
        {
            get { return selectedSortItem; }
            set
            {
                // No PropertyChanged is raised here, and the event fires on every assignment, even
                // when the same item is set again.
                selectedSortItem = value;

                OnSortTypeChanged?.Invoke(this, selectedSortItem.Type);
            } }

        public event EventHandler<SortType> OnSortTypeChanged;

        public SortControlViewModel(List<SortType> sortItems)
        {
            SortItems = sortItems.Select(type => new SortItemViewModel(type)).ToList();

            // Selecting the first item during construction invokes no handler yet, since none can
            // have subscribed.
            InitSet();
        }

        /// <summary>
        /// Reselects the first item and raises OnSortTypeChanged for it, resetting subscribers to
        /// the default sort.
        /// </summary>
        public void InitSet()
        {
            SelectedSortItem = SortItems.FirstOrDefault();
        }
    }
}

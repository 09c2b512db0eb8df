/*
 * Holds a snapshot of search panel choices as public fields: the search text, one flag per period
 * option, range dates with separate specific-period dates, and the selected tags as a name string,
 * an ID list and a collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MelviNor.Client.Desktop.Application.ViewModel.Control
{
    internal class PreviousSelectedSearchInfo
    {
        public string searchTextForPanel;

        /// <summary>
        /// The period flags are separate booleans, and nothing here keeps them to a single true
        /// value.
        /// </summary>
        public bool period_PastMonth;
        public bool period_PastWeek;
        public bool period_Specific;
        public bool period_TodayAndOnwards;
        public bool period_Today;
        public DateTime? searchStartDate;

        public DateTime? searchEndDate;
        public DateTime? searchSpecificStartDate;
        public DateTime? searchSpecificEndDate;
        public string selectedTagNameList;
        public List<string> selectedTagIDs;

        public ObservableCollection<MelviNor.Client.Desktop.Application.Model.Data.Tag> selectedTags;
    }
}

/*
 * Turns text typed into a search box into SearchInfo events. Typing restarts a one-second
 * DispatcherTimer whose tick runs Search. Return runs Search at once, and Escape or an emptied box
 * raises a reset. Search can split date-time phrases out of SearchText with SearchTermParser. It
 * then rewrites the box to the normalised form without re-arming the timer, drops a repeat of the
 * same term inside the same one-second window, and raises SearchExecuted. Subscribers receive
 * every search and every reset through that one event, so a reset arrives as a SearchInfo with an
 * empty term and no times.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.Utilities;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using System.Windows.Controls;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Model.Data;

namespace MelviNor.Client.Desktop.Application.ViewModel.Control
{
    /// <summary>
    /// Carries one search request to SearchExecuted subscribers. Term, times and tags are fixed at
    /// construction, while the three flags can be set afterwards, as ParseSearch does with an
    /// object initialiser.
    /// </summary>
    class SearchInfo
    {
        public string Term { get; private set; }
        public DateTime? StartTime { get; private set; }
        public DateTime? EndTime { get; private set; }
        public List<string> TagIDList { get; private set; }
        public string TagNames { get; private set; }
        public bool IsNewSearch { get; set; }
        ///<summary>
        /// Determine whether to load meeting search result (no time filter and no title selection).
        ///</summary>
        public bool ToLoadMeeting { get; set; }
        ///<summary>
        /// Determine whether to return result in ascending or descending order.
        ///</summary>
        public bool IsAscending { get; set; }
        public SearchInfo(string term, DateTime? startTime, DateTime? endTime, List<string> tagIDList = null, string tagNames = null)
        {
            this.Term = term;
            this.StartTime = startTime;
            this.EndTime = endTime;
            this.TagIDList = tagIDList;
            this.TagNames = tagNames;
        }
        /// <summary>
        /// Used for resets: the term is empty and there are no times. TagIDList and TagNames stay
        /// null and all three flags stay false.
        /// </summary>
        public SearchInfo()
        {
            this.Term = string.Empty;
            this.StartTime = null;
            this.EndTime = null;
        }
    }

    class SearchControlViewModel : ModelBase
    {
        /// <summary>
        /// A value in milliseconds that is used twice: as the typing debounce interval, and as the
        /// window in which a repeat of the same term is ignored.
        /// </summary>
        private const int SEARCH_START_TIME_LAG = 1000;

        public event EventHandler<SearchInfo> SearchExecuted;
        string _InputMemo = null;
        private string suggestedCriteria;
        private DispatcherTimer searchTimer = new DispatcherTimer();
        private string currentSearchTerm = string.Empty;
        private DateTime lastValidSearchTime = DateTime.MinValue;
        /// <summary>
        /// Shift_JIS counts ASCII characters as one byte and full-width Japanese characters as two,
        /// so the byte threshold weighs a Japanese character double.
        /// </summary>
        private static Encoding sjisEnc = Encoding.GetEncoding("Shift_JIS");

        /// <summary>
        /// Null means any non-empty text arms the timer; otherwise the trimmed text must reach this
        /// many Shift_JIS bytes. With 4, "ab" (2 bytes) waits for Return, while two full-width
        /// characters (4 bytes) start the timer.
        /// </summary>
        private int? minimumBytesToAutoSearch;

        private string searchText;
        public string SearchText
        {
            get { return searchText; }
            set
            {
                // The value is stored and announced before anything else, so the view shows it
                // even when no search follows.
                SetSearchCriteriaWithoutTriggeringSearch(value);
                if (string.IsNullOrEmpty(value))
                {
                    ResetSearch();
                }
                else
                {
                    if (minimumBytesToAutoSearch != null)
                    {
                        int requestBytes = sjisEnc.GetByteCount(value.Trim());
                        if (requestBytes >= minimumBytesToAutoSearch)
                        {
                            // Stopping and then starting restarts the countdown, so the search
                            // runs only once typing has paused for the full interval.
                            searchTimer.Stop();
                            searchTimer.Start();
                        }
                    }
                    else
                    {
                        searchTimer.Stop();
                        searchTimer.Start();
                    }
                }
            }
        }

        public string InputMemo
        {
            get { return _InputMemo; }
            set
            {
                if (_InputMemo != value)
                {
                    _InputMemo = value;
                    OnPropertyChanged("InputMemo");
                }
            }
        }

        /// <summary>
        /// Updates the box text and notifies the view but skips the setter logic, so neither the
        /// timer nor a reset is triggered. Search uses this to show the normalised criteria.
        /// </summary>
        public void SetSearchCriteriaWithoutTriggeringSearch(string value)
        {
            searchText = value;
            base.OnPropertyChanged("SearchText");
        }

        private string originalText;
        /// <summary>
        /// Holds the text as typed before Search replaced it with the parser's normalised form. It
        /// is set to null when the parser suggests nothing and to empty on reset.
        /// </summary>
        public string OriginalText
        {
            get { return originalText; }
            private set
            {
                originalText = value;
                OnPropertyChanged("OriginalText");
            }
        }

        private RelayCommand searchCommand;
        public ICommand SearchCommand
        {
            get
            {
                if (searchCommand == null)
                    searchCommand = new RelayCommand(param => Search(), param => IsSearchable());
                return searchCommand;
            }
        }

        private bool IsSearchable()
        {
            return (!String.IsNullOrEmpty(searchText));
        }

        private RelayCommand resetSearchCommand;
        public ICommand ResetSearchCommand
        {
            get
            {
                if (resetSearchCommand == null)
                    resetSearchCommand = new RelayCommand(param => this.SearchText = string.Empty, param => !String.IsNullOrEmpty(searchText));
                return resetSearchCommand;
            }
        }

        private ICommand keyDownCommand;
        public ICommand KeyDownCommand
        {
            get
            {
                if (keyDownCommand == null)
                {
                    keyDownCommand = new RelayCommand(OnKeyDown);
                }
                return keyDownCommand;
            }
        }

        private bool parseDateTime;
        private DateTime? allowedStartDateTime;
        private DateTime? allowedEndDateTime;

        public SearchControlViewModel(bool parseDateTime = true, DateTime? allowedStartDateTime = null, DateTime? allowedEndDateTime = null, int? minimumBytesToAutoSearch = null)
        {
            this.parseDateTime = parseDateTime;
            this.allowedStartDateTime = allowedStartDateTime;
            this.allowedEndDateTime = allowedEndDateTime;
            this.minimumBytesToAutoSearch = minimumBytesToAutoSearch;

            // The tick handler calls Search, which stops the timer first, so each armed countdown
            // yields at most one search.
            searchTimer.Interval = TimeSpan.FromMilliseconds(SEARCH_START_TIME_LAG);
            searchTimer.Tick += (target, args) => Search();
        }



        /// <summary>
        /// Bound to key events. Return searches at once without waiting for the timer, and Escape
        /// goes through ResetSearchCommand. Other keys and non-key parameters are ignored.
        /// </summary>
        private void OnKeyDown(object param)
        {
            if (param is KeyEventArgs)
            {
                KeyEventArgs e = (KeyEventArgs)param;

                if (e.Key == Key.Return)
                {
                    this.Search();
                }
                else if (e.Key == Key.Escape)
                {
                    ResetSearchCommand.Execute(null);
                }
            }
        }

        public virtual void ResetSearch(SearchInfo infoParam = null)
        {
            // Clears the field directly rather than through SearchText, so no SearchText change is
            // announced here. Stopping the timer keeps a pending tick from searching the old text.
            searchText = string.Empty;
            suggestedCriteria = null;
            OriginalText = string.Empty;
            searchTimer.Stop();
            // A caller may pass its own SearchInfo; otherwise an empty one (empty term, null
            // times) is raised.
            SearchExecuted?.Invoke(this, infoParam ?? new SearchInfo());
        }


        /// <summary>
        /// searchTermParam replaces SearchText as the term only while parseDateTime is false,
        /// because the parser branch overwrites searchTerm from SearchText. When infoParam is
        /// given, it is raised instead of the built SearchInfo, but it still passes the duplicate
        /// check.
        /// </summary>
        public virtual void Search(string searchTermParam = null, SearchInfo infoParam = null)
        {
            DateTime? startTime = null;
            DateTime? endTime = null;

            string searchTerm = searchTermParam ?? SearchText;

            searchTimer.Stop();

            // Assigning through the property runs the setter, which for an empty value calls
            // ResetSearch and raises SearchExecuted once before this search goes on with an empty
            // term.
            if (SearchText == null)
            {
                SearchText = string.Empty;
                searchTerm = string.Empty;
            }

            //Parse search criteria
            if (parseDateTime)
            {
                string suggestedCriteria;
                // Splits date-time words out of SearchText relative to now and the culture's first
                // weekday, using the nearest match and the allowed range from the constructor. The
                // remaining words become searchTerm.
                SearchTermParser.Parse(SearchText, DateTime.Now, DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek, out searchTerm, out startTime, out endTime, out suggestedCriteria,
                    DateTimeParserType.NEAREST, this.allowedStartDateTime, this.allowedEndDateTime);

                if (suggestedCriteria != null)
                {
                    if (string.IsNullOrEmpty(searchTerm))
                    {
                        // The quoted suggestion comes first and any remaining term follows: a
                        // suggestion S with term abc gives "S" abc.
                        this.suggestedCriteria = string.Format("\"{0}\"", suggestedCriteria);
                    }
                    else
                    {
                        this.suggestedCriteria = string.Format("\"{0}\" {1}", suggestedCriteria, searchTerm);
                    }
                    this.OriginalText = SearchText;

                    string newCriteria;

                    if (string.IsNullOrEmpty(searchTerm))
                    {
                        // The casts assume the parser returns both times whenever it suggests
                        // criteria; a null here would throw InvalidOperationException.
                        newCriteria = SearchTermParser.ToString((DateTime)startTime, (DateTime)endTime);
                    }
                    else
                    {
                        newCriteria = string.Format("{0} {1}", SearchTermParser.ToString((DateTime)startTime, (DateTime)endTime), searchTerm);
                    }
                    // Rewriting the box without the setter avoids restarting the timer and
                    // searching again on the rewritten text.
                    this.SetSearchCriteriaWithoutTriggeringSearch(newCriteria);
                }
                else
                {
                    this.suggestedCriteria = null;
                    this.OriginalText = null;
                }
            }

            // Only the term is compared, not the times, so the same term within 1000 ms of the
            // last accepted search is dropped even if its dates differ. Example: a tick at 0 ms
            // and a Return at 400 ms for the same term give one search; at 1200 ms it runs again.
            TimeSpan timeToLastSearch = DateTime.Now.Subtract(lastValidSearchTime);
            if (currentSearchTerm.Equals(searchTerm) && timeToLastSearch.TotalMilliseconds < SEARCH_START_TIME_LAG)
            {
                //Same search content and duplicated search. Return opertion.
                return;
            }
            // Recorded only for searches that go through, so a dropped repeat does not extend the
            // window.
            currentSearchTerm = searchTerm;
            lastValidSearchTime = DateTime.Now;

            if (infoParam != null)
            {
                RaiseSearch(infoParam);
                return;
            }
            RaiseSearch(new SearchInfo(searchTerm, startTime, endTime, null));
        }

        /// <summary>
        /// Raises SearchExecuted with no parsing, debounce or duplicate check; ParseSearch in the
        /// panel subclass relies on this.
        /// </summary>
        internal void RaiseSearch(SearchInfo searchItems)
        {
            SearchExecuted?.Invoke(this, searchItems);
        }
    }
}

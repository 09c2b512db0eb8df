/*
 * Shows activity logs split into four time-range tabs and loads each tab's logs only the first
 * time that tab is shown. The caller's two query delegates, one for a page of logs and one for a
 * count, are shared by all four log views. Any view that reports it is fetching turns on the
 * single progress ring. The first tab is loaded when the tab control loads, and each later tab is
 * loaded on selection. The dialog closes through a task that completes when OK is clicked or
 * Return is pressed on it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.Desktop.Application.Model.Data;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    public partial class ActivityLogDialog : BaseMessageDialog
    {
        /// <summary>
        /// Holds the tab items whose logs have already been requested, so selecting a tab again
        /// does not reload it.
        /// </summary>
        HashSet<object> _loadedTabs = new HashSet<object>();

        internal ActivityLogDialog(TOWindow owningWindow,
           Func<DateTime?, DateTime?, int, int, Task<IEnumerable<ActivityLog>>> getActivityLogs,
           Func<DateTime?, DateTime?, Task<int>> getActivityLogCount)
        : base(owningWindow, new MetroDialogSettings())
        {
            InitializeComponent();
            // Hidden until a log view signals that it is retrieving.
            LoadingProgressRing.Visibility = Visibility.Collapsed;
            LogsYesterdayToday.GetActivityLogs = getActivityLogs;
            LogsYesterdayToday.GetActivityLogCount = getActivityLogCount;
            LogsYesterdayToday.IsRetrievingItems += Logs_IsRetrievingItems;

            Logs7Days.GetActivityLogs = getActivityLogs;
            Logs7Days.GetActivityLogCount = getActivityLogCount;
            Logs7Days.IsRetrievingItems += Logs_IsRetrievingItems;

            Logs30Days.GetActivityLogs = getActivityLogs;
            Logs30Days.GetActivityLogCount = getActivityLogCount;
            Logs30Days.IsRetrievingItems += Logs_IsRetrievingItems;

            Logs1Year.GetActivityLogs = getActivityLogs;
            Logs1Year.GetActivityLogCount = getActivityLogCount;
            Logs1Year.IsRetrievingItems += Logs_IsRetrievingItems;

            AuditEventsHistoryTabControl.SelectionChanged += AuditEventsHistoryTabControl_SelectionChanged;
            AuditEventsHistoryTabControl.Loaded += AuditEventsHistoryTabControl_Loaded;
        }

        /// <summary>
        /// All four views share this handler, so the ring reflects whichever view reported last.
        /// </summary>
        private void Logs_IsRetrievingItems(object sender, bool isRetrieving)
        {
            LoadingProgressRing.Visibility = isRetrieving ? Visibility.Visible : Visibility.Collapsed;
        }

        private async void AuditEventsHistoryTabControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The first range is requested before its tab is marked as loaded, because the tab is
            // only added after the await returns.
            await LogsYesterdayToday.StartGetActivityLogs(ActivityLogRange.YesterdayAndToday);
            if (AuditEventsHistoryTabControl.SelectedItem is TabItem item)
            {
                _loadedTabs.Add(item);
            }
        }

        private async void AuditEventsHistoryTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(AuditEventsHistoryTabControl.SelectedItem is TabItem item))
                return;

            // Any tab already in the set has been loaded once and is skipped.
            if (_loadedTabs.Contains(item))
                return;

            _loadedTabs.Add(item);

            // Each tab is matched by its Tag string. For example, a Tag of "TabLast30Days" loads
            // the 30-day view, and any tag not listed falls back to yesterday-and-today.
            if (((string)item.Tag) == "TabLast1Year")
            {
                await Logs1Year.StartGetActivityLogs(ActivityLogRange.Last1Year);
            }
            else if (((string)item.Tag) == "TabLast30Days")
            {
                await Logs30Days.StartGetActivityLogs(ActivityLogRange.Last30Days);
            }
            else if (((string)item.Tag) == "TabLast7Days")
            {
                await Logs7Days.StartGetActivityLogs(ActivityLogRange.Last7Days);
            }
            else
            {
                await LogsYesterdayToday.StartGetActivityLogs(ActivityLogRange.YesterdayAndToday);
            }
        }

        public override Task<MessageDialogResult> WaitForButtonPressAsync()
        {
            // Focus is posted to the dispatcher so it runs after the dialog is shown, leaving the
            // OK button ready for the Return key.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Focus();
                this.PART_OkButton.Focus();
            }));

            var tcs = new TaskCompletionSource<MessageDialogResult>();
            // Both handlers are declared as null first so that cleanUpHandlers can refer to them
            // before they are assigned.
            RoutedEventHandler okHandler = null;
            KeyEventHandler okKeyHandler = null;

            Action cleanUpHandlers = () =>
            {
                this.PART_OkButton.Click -= okHandler;
                this.PART_OkButton.KeyDown -= okKeyHandler;
            };
            okKeyHandler = (sender, e) =>
            {
                if (e.Key == Key.Return)
                {
                    // Both handlers are detached before the task completes, so a click and a
                    // keypress together cannot add more work, and TrySetResult ignores a second
                    // completion.
                    cleanUpHandlers();
                    tcs.TrySetResult(MessageDialogResult.Affirmative);

                }
            };
            okHandler = (sender, e) =>
            {
                cleanUpHandlers();
                tcs.TrySetResult(MessageDialogResult.Affirmative);
                e.Handled = true;
            };

            this.PART_OkButton.KeyDown += okKeyHandler;
            this.PART_OkButton.Click += okHandler;
            return tcs.Task;
        }
    }
}

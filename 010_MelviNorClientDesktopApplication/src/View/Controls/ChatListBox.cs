using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.UIFramework.Helper;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// Control handling Chat ListBox Behaviors.
    /// </summary>
    public class ChatListBox : ListBox
    {
        /// <summary>
        /// Dependency Property Chat Messages List Box UpdateReadMessageCountCommand.
        /// </summary>
        private static readonly DependencyProperty UpdateReadMessageCountCommandProperty = DependencyProperty.RegisterAttached("UpdateReadMessageCountCommand", typeof(ICommand), typeof(ChatListBox));

        /// <summary>
        /// Dependency Property Chat Messages List Box UpdateReadMessageCountCommand.
        /// </summary>
        public ICommand UpdateReadMessageCountCommand
        {
            get { return (ICommand)this.GetValue(UpdateReadMessageCountCommandProperty); }
            // SetCurrentValue is used so that assigning from code keeps any binding on the
            // property in place.
            set { this.SetCurrentValue(UpdateReadMessageCountCommandProperty, value); }
        }

        /// <summary>
        /// Dependency Property Chat Messages List Box UpdateUnreadMessageDisplayCommand.
        /// </summary>
        private static readonly DependencyProperty UpdateUnreadMessageDisplayCommandProperty = DependencyProperty.RegisterAttached("UpdateUnreadMessageDisplayCommand", typeof(ICommand), typeof(ChatListBox));

        /// <summary>
        /// Dependency Property Chat Messages List Box UpdateUnreadMessageDisplayCommand.
        /// </summary>
        public ICommand UpdateUnreadMessageDisplayCommand
        {
            get { return (ICommand)this.GetValue(UpdateUnreadMessageDisplayCommandProperty); }
            set { this.SetCurrentValue(UpdateUnreadMessageDisplayCommandProperty, value); }
        }

        /// <summary>
        /// Dependency Property IsScrollViewerInit.
        /// </summary>
        public static readonly DependencyProperty IsScrollViewerInitProperty = DependencyProperty.Register("IsScrollViewerInit", typeof(bool), typeof(ChatListBox), new PropertyMetadata(false));

        /// <summary>
        /// Dependency Property IsScrollViewerInit.
        /// </summary>
        public bool IsScrollViewerInit
        {
            get { return (bool)this.GetValue(IsScrollViewerInitProperty); }
            set { this.SetValue(IsScrollViewerInitProperty, value); }
        }

        /// <summary>
        /// Attached ScrollViewer of ChatListBox.
        /// </summary>
        private ScrollViewer scrollViewer;

        /// <summary>
        /// Attached DataContext of ChatListBox.
        /// </summary>
        private ChatTabItemViewModel chatTabVM;

        /// <summary>
        /// Item to scroll when Collection Changed.
        /// </summary>
        private object ItemToScroll;

        /// <summary>
        /// COrrect comparison of INotifyCollectionChanged generated for _privateViewMessages.
        /// </summary>
        private INotifyCollectionChanged incc;

        /// <summary>
        /// Initialize ChatListBox.
        /// </summary>
        public ChatListBox()
        {
            // No ScrollViewer or collection hooks are made here; they are attached only after
            // containers have been generated while the control is visible.
            this.DebugLogger("Constructor");
            // IsVisibleChanged is raised when this tab is visible or invisible
            this.IsVisibleChanged += this.ChatListBox_IsVisibleChanged;

            this.Unloaded += this.ChatListBox_Unloaded;

            this.DataContextChanged += ChatListBox_DataContextChanged;
        }

        /// <summary>
        /// Event handler when this control is unloaded. Need to return right before ViewChatTabItem raising this event. Because when we use Arrangement of ClonedTab, ViewChatTabItem raising Unloaded too.
        /// </summary>
        /// <param name="sender">sender object.</param>
        /// <param name="e">event argument.</param>
        private void ChatListBox_Unloaded(object sender, RoutedEventArgs e)
        {
            this.DebugLogger("ChatListBox_Unloaded");

            this.DataContextChanged -= ChatListBox_DataContextChanged;

            this.UnsubscribeEvents();
        }

        /// <summary>
        /// Event handler when IsVisibleChanged is triggered.
        /// </summary>
        /// <param name="sender">sender object.</param>
        /// <param name="e">event argument.</param>
        private void ChatListBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.DebugLogger("ChatListBox_IsVisibleChanged");

            // Runs on every change to IsVisible, clearing the remembered position and all
            // subscriptions, which means showing the control also starts from a clean state.
            if (((bool)e.OldValue) == false || ((bool)e.NewValue) == false)
            {
                this.DebugLogger("ChatListBox_IsVisibleChanged, !(bool)e.OldValue || !(bool)e.NewValue");

                if (this.chatTabVM != null)
                {
                    this.DebugLogger("ChatListBox_IsVisibleChanged, !(bool)e.OldValue || !(bool)e.NewValue, chatTabVM != null");

                    // Forgetting the last shown message makes the next load scroll to the first
                    // unread message or to the end.
                    this.chatTabVM.LastMessageShown = null;
                }

                this.UnsubscribeEvents();
            }

            // False -> True
            if (((bool)e.NewValue) == true)
            {
                this.DebugLogger("ChatListBox_IsVisibleChanged, (bool)e.NewValue");

                // UnsubscribeEvents cleared chatTabVM just above, so it is read again from
                // DataContext.
                this.chatTabVM = this.DataContext as ChatTabItemViewModel;

                // Cleanup
                this.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                // Removing before adding keeps exactly one subscription when this path runs more
                // than once.
                this.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
            }

            this.DebugLogger($"ChatListBox_IsVisibleChanged, visibility: {this.Visibility}");
        }

        /// <summary>
        /// Event handler when DataContext is changed.
        /// </summary>
        /// <param name="sender">sender object.</param>
        /// <param name="e">event argument.</param>
        private void ChatListBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.DebugLogger("ChatListBox_DataContextChanged");

            if (e.OldValue is ChatTabItemViewModel)
            {
                this.DebugLogger("ChatListBox_DataContextChanged, e.OldValue is ChatTabItemViewModel");

                // The display command is raised only when leaving a conversation that was scrolled
                // to the bottom, so everything in it was shown.
                if (this.scrollViewer != null && this.scrollViewer.VerticalOffset == this.scrollViewer.ScrollableHeight)
                {
                    this.DebugLogger($"ChatListBox_DataContextChanged, scrollViewer.VerticalOffset: {this.scrollViewer.VerticalOffset}, scrollViewer.ScrollableHeight: {this.scrollViewer.ScrollableHeight}");
                    this.RaiseUpdateUnreadMessageDisplayCommand();
                }

                this.UnsubscribeEvents();
            }

            if (e.NewValue is ChatTabItemViewModel)
            {
                this.DebugLogger("ChatListBox_DataContextChanged, e.NewValue is ChatTabItemViewModel");

                this.chatTabVM = e.NewValue as ChatTabItemViewModel;

                // Cleanup
                this.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                this.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
            }
        }

        /// <summary>
        /// Method to automatically scroll if Scroll Position wants to go Down.
        /// </summary>
        private void ReloadScrollViewerPosition()
        {
            this.DebugLogger("ReloadScrollViewerPosition");

            if (this.ScrollViewerInit() == false)
            {
                this.DebugLogger("ReloadScrollViewerPosition, !ScrollViewerInit()");
                return;
            }

            // always scroll back to first, #use of lastShownMessage
            this.scrollViewer.ScrollToVerticalOffset(0);

            // A ScrollableHeight of zero means every message fits without scrolling, so all of
            // them count as displayed.
            if (this.scrollViewer.ScrollableHeight == 0)
            {
                this.DebugLogger("ReloadScrollViewerPosition, scrollViewer.ScrollableHeight == 0");
                this.RaiseUpdateUnreadMessageDisplayCommand();
            }
            else
            {
                if (this.chatTabVM != null && this.chatTabVM.LastMessageShown != null)
                {
                    this.DebugLogger("ReloadScrollViewerPosition, chatTabVM != null && chatTabVM.LastMessageShown != null");

                    // Delay for update layout, otherwise is not perfectly scroll into message.
                    this.UpdateLayout();
                    this.ScrollIntoView(this.chatTabVM.LastMessageShown);
                }
                else
                {
                    this.DebugLogger("ReloadScrollViewerPosition, else");
                    this.ScrollToItem();
                }
            }

            // ScrollChanged is hooked only after the initial positioning, so the programmatic
            // scrolls above do not overwrite LastMessageShown.
            this.IsScrollViewerInit = true;

            scrollViewer.ScrollChanged -= scrollViewer_ScrollChanged;
            scrollViewer.ScrollChanged += scrollViewer_ScrollChanged;
        }

        /// <summary>
        /// Event handler triggered when ItemContainerGenerator status is changed.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="e">Event argument.</param>
        private void ItemContainerGenerator_StatusChanged(object sender, System.EventArgs e)
        {
            // Intermediate generator states are ignored; the work below needs the item containers
            // to exist.
            if (this.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                return;
            }
            
            this.DebugLogger("ItemContainerGenerator_StatusChanged");

            // The handler stays attached while the control is hidden, so it runs again when
            // containers are generated after it becomes visible.
            if (this.IsVisible == false)
            {
                this.DebugLogger($"ItemContainerGenerator_StatusChanged, IsVisible: {IsVisible}");
                return;
            }

            // Cleanup
            this.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;

            this.SubscribeEvents();
            this.GetFirstUnreadMessage();

            this.RaiseUpdateReadMessageCountCommand();

            // Queued at ContextIdle so that layout and the ScrollViewer template are in place
            // before the ScrollViewer is looked up and scrolled.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new System.Action(this.ReloadScrollViewerPosition));
        }

        /// <summary>
        /// Event handler triggered when mouse wheel is moved.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="e">Event argument.</param>
        private void scrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (this.Items.Count == 0)
            {
                return;
            }

            if (chatTabVM != null)
            {
                // This uses realized containers that lie in the viewport; the last of them becomes
                // the remembered position.
                var visibleChatMessages = this.GetFirstChildOfType<VirtualizingStackPanel>().FindVisualChildren<ListBoxItem>().ToList().Where((lb) => { return lb.IsListBoxItemInViewport(); }).ToList();
                int lastVisibleChatMessageIndex = visibleChatMessages.Count - 1;

                // No container is in view, so the previous position is left as it was.
                if (lastVisibleChatMessageIndex < 0)
                {
                    return;
                }

                chatTabVM.LastMessageShown = visibleChatMessages[lastVisibleChatMessageIndex].DataContext as ChatMessage;
            }
        }

        /// <summary>
        /// Event handler triggered when INotifyCollectionChanged is detected in AttachedDataContext.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="e">Event argument.</param>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.DebugLogger("OnCollectionChanged");

            // A Reset is ignored, and so is any change while the control is hidden or empty.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                this.DebugLogger("OnCollectionChanged, NotifyCollectionChangedAction.Reset");
                return;
            }

            if (this.Visibility != Visibility.Visible)
            {
                this.DebugLogger("OnCollectionChanged, !Visibility.Visible");
                return;
            }

            if(this.IsVisible == false)
            {
                this.DebugLogger("OnCollectionChanged, !IsVisible");
                return;
            }

            if (this.Items.Count == 0)
            {
                this.DebugLogger("OnCollectionChanged, Items.Count == 0");
                return;
            }

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                this.DebugLogger("OnCollectionChanged, NotifyCollectionChangedAction.Add");
                this.RaiseUpdateReadMessageCountCommand();
            }

            // When the added message fits without scrolling, it is already visible, so it counts
            // as displayed.
            if (this.scrollViewer != null && this.scrollViewer.ScrollableHeight == 0 && this.UpdateUnreadMessageDisplayCommand != null && e.Action == NotifyCollectionChangedAction.Add)
            {
                this.DebugLogger("OnCollectionChanged, scrollViewer != null && scrollViewer.ScrollableHeight == 0 && UpdateUnreadMessageDisplayCommand != null && e.Action == NotifyCollectionChangedAction.Add");
                this.UpdateUnreadMessageDisplayCommand.Execute(null);
            }

            // Called when a message is sent or received
            if (e.Action == NotifyCollectionChangedAction.Add && this.scrollViewer != null && this.scrollViewer.VerticalOffset == this.scrollViewer.ScrollableHeight)
            {
                this.DebugLogger("OnCollectionChanged, e.Action == NotifyCollectionChangedAction.Add && scrollViewer != null && scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight");
                this.scrollViewer.ScrollToEnd();

                this.RaiseUpdateUnreadMessageDisplayCommand();
            }
        }

        /// <summary>
        /// Method scrolling item in viewport.
        /// </summary>
        private void ScrollToItem()
        {
            this.DebugLogger("ScrollToItem");

            // A remembered position takes precedence, and ReloadScrollViewerPosition restores it.
            if (this.chatTabVM != null && this.chatTabVM.LastMessageShown != null)
            {
                this.DebugLogger("ScrollToItem, chatTabVM != null && chatTabVM.LastMessageShown != null");
                return;
            }

            if (this.ItemToScroll == null && this.scrollViewer != null)
            {
                this.DebugLogger("ScrollToItem, ItemToScroll == null && scrollViewer != null");
                // With no unread marker, the view opens at the newest message.
                this.scrollViewer.ScrollToEnd();
                return;
            }

            if (this.ItemToScroll == null)
            {
                this.DebugLogger("ScrollToItem, ItemToScroll == null");
                return;
            }

            if (this.scrollViewer != null)
            {
                this.DebugLogger("ScrollToItem, scrollViewer != null");
                // Scrolling to the end before ScrollIntoView makes the unread item come into view
                // from below, so it appears near the top.
                this.scrollViewer.ScrollToEnd();
            }

            this.ScrollIntoView(this.ItemToScroll);
            // The unread target is used only once.
            this.ItemToScroll = null;
        }

        /// <summary>
        /// Method detecting first unread message.
        /// </summary>
        private void GetFirstUnreadMessage()
        {
            this.DebugLogger("GetFirstUnreadMessage");

            // Only the first item flagged as the first unread message is kept; if none is flagged,
            // ItemToScroll stays null.
            for (int i = 0; i < this.Items.Count; i++)
            {
                if (this.Items[i] is ChatMessage chatMessage && chatMessage.IsFirstUnreadMessage)
                {
                    this.ItemToScroll = this.Items[i];
                    return;
                }
            }
        }

        /// <summary>
        /// Load Read This Page Method.
        /// </summary>
        private void RaiseUpdateReadMessageCountCommand()
        {
            this.DebugLogger("RaiseUpdateReadMessageCountCommand");

            if (this.Items.Count < 1)
            {
                this.DebugLogger("RaiseUpdateReadMessageCountCommand, Items.Count < 1");
                return;
            }

            // Reports only when the last item is unread and passes its MessageId, so the whole
            // conversation up to that point is treated as read.
            if (this.Items[this.Items.Count - 1] is ChatMessage lastItem && this.UpdateReadMessageCountCommand != null && lastItem.IsUnreadMessage == true)
            {
                this.DebugLogger("RaiseUpdateReadMessageCountCommand, lastItem != null && UpdateReadMessageCountCommand != null && lastItem.IsUnreadMessage");
                this.UpdateReadMessageCountCommand.Execute(lastItem.MessageId);
            }
        }

        /// <summary>
        /// Removal of used events.
        /// </summary>
        private void UnsubscribeEvents()
        {
            this.DebugLogger("UnsubscribeEvents");

            if (incc != null)
            {
                this.DebugLogger("UnsubscribeEvents, incc != null");
                incc.CollectionChanged -= OnCollectionChanged;
                incc = null;
            }

            if (this.scrollViewer != null)
            {
                this.DebugLogger("UnsubscribeEvents, scrollViewer != null");
                this.scrollViewer.ScrollChanged -= scrollViewer_ScrollChanged;
                this.scrollViewer = null;
            }

            // Also resets the per-conversation state, so the next subscription begins with nothing
            // remembered.
            this.chatTabVM = null;
            this.ItemToScroll = null;
            this.IsScrollViewerInit = false;
        }

        /// <summary>
        /// Add of used events.
        /// </summary>
        private void SubscribeEvents()
        {
            this.DebugLogger("SubscribeEvents");
            // Only a collection that raises change notifications can be tracked; with any other
            // ItemsSource, new messages are never followed.
            this.incc = this.ItemsSource as INotifyCollectionChanged;
            if (incc != null)
            {
                this.DebugLogger("SubscribeEvents, incc != null");
                incc.CollectionChanged += OnCollectionChanged;
            }
        }

        /// <summary>
        /// Initialize ScrollViewer if it is not done yet.
        /// </summary>
        /// <returns>Init has been performed.</returns>
        private bool ScrollViewerInit()
        {
            this.DebugLogger("ScrollViewerInit");

            if (this.scrollViewer != null)
            {
                this.DebugLogger("ScrollViewerInit, scrollViewer != null");
                // The lookup is repeated each time because the template's ScrollViewer may have
                // been replaced; the old one is detached first.
                this.scrollViewer.ScrollChanged -= scrollViewer_ScrollChanged;
                this.scrollViewer = null;
            }

            this.scrollViewer = this.GetFirstChildOfType<ScrollViewer>();
            if (this.scrollViewer == null)
            {
                this.DebugLogger("ScrollViewerInit, scrollViewer == null");
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Reset Scroll.
        /// </summary>
        private void RaiseUpdateUnreadMessageDisplayCommand()
        {
            this.DebugLogger("RaiseUpdateUnreadMessageDisplayCommand");

            if (this.UpdateUnreadMessageDisplayCommand == null)
            {
                return;
            }

            this.UpdateUnreadMessageDisplayCommand.Execute(null);
        }

        /// <summary>
        /// Debug function for ChatListBox.
        /// </summary>
        /// <param name="msg">Log message.</param>
        private void DebugLogger(string msg)
        {
        }
    }
}

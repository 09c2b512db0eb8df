/*
 * Tracks horizontal overflow in the chat tab strip and reorders chat tabs as the user moves
 * between them, working on a TabControl whose template holds a ScrollViewer named
 * "ChatTabScrollViewer". Whether that viewer can scroll sideways is published through the
 * IsScrollBarVisible dependency property. When the selection leaves a chat tab, that tab is moved
 * inside the backing ObservableCollection to a slot chosen by its grouping. When the selected tab
 * is moved, the strip scrolls roughly to the selected index. The Loaded handler captures the
 * scroller and collection fields that the other handlers use, and visibility changes attach or
 * drop the Loaded, Unloaded and SelectionChanged handlers.
 */
using log4net;
using Microsoft.Xaml.Behaviors;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.ViewModel;
namespace MelviNor.Client.Desktop.Application.Controls
{
    class ChatTabControlScrollBehavior : Behavior<TabControl>
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Registered with UIPropertyMetadata that sets no default, so the property starts as
        /// false, the default of bool.
        /// </summary>
        public static readonly DependencyProperty IsScrollBarVisibleProperty = DependencyProperty.Register("IsScrollBarVisible", typeof(bool), typeof(ChatTabControlScrollBehavior), new UIPropertyMetadata());
        /// <summary>
        /// Captured by the Loaded handler and null before it runs; UnsubscribeEvents uses it to
        /// detach the scroll handler.
        /// </summary>
        ScrollViewer scroller = null;
        /// <summary>
        /// Kept so UnsubscribeEvents can later detach the CollectionChanged handler from the same
        /// collection it was attached to.
        /// </summary>
        ObservableCollection<ChatTabItemViewModel> sourceCollection;
        /// <summary>
        /// IsVisibleChanged is attached apart from the other handlers because UnsubscribeEvents
        /// never removes it, so the behavior can re-subscribe when the control becomes visible
        /// again.
        /// </summary>
        protected override void OnAttached()
        {
            this.DebugLogger("OnAttached");
            base.OnAttached();
            this.SubscribeEvents();
            this.AssociatedObject.IsVisibleChanged += this.AssociatedObject_IsVisibleChanged;
        }
        /// <summary>
        /// Handlers are removed before base.OnDetaching, while AssociatedObject still refers to the
        /// TabControl.
        /// </summary>
        protected override void OnDetaching()
        {
            this.DebugLogger("OnDetaching");
            this.UnsubscribeEvents();
            this.AssociatedObject.IsVisibleChanged -= this.AssociatedObject_IsVisibleChanged;
            base.OnDetaching();
        }
        /// <summary>
        /// Visible means full re-subscription; hidden means every handler except this one is
        /// dropped, so no reordering or scrolling happens while the tabs are off screen.
        /// </summary>
        void AssociatedObject_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.DebugLogger("AssociatedObject_IsVisibleChanged");
            if ((bool)e.NewValue)
            {
                this.DebugLogger("AssociatedObject_IsVisibleChanged, true new value");
                // Removing first keeps each handler attached once, since C# events accept the same
                // delegate twice and it would then run twice. This also detaches
                // CollectionChanged, which is attached again only when Loaded fires.
                this.UnsubscribeEvents();
                this.SubscribeEvents();
                // The scroller cached by an earlier Loaded is re-hooked here with the same
                // remove-then-add pattern, so scroll tracking resumes without waiting for another
                // load.
                if (this.scroller != null)
                {
                    this.DebugLogger("AssociatedObject_IsVisibleChanged, true new value, assign events for scroll");
                    this.scroller.ScrollChanged -= this.Scroller_ScrollChanged;
                    this.scroller.ScrollChanged += this.Scroller_ScrollChanged;
                }
            }
            else
            {
                this.DebugLogger("AssociatedObject_IsVisibleChanged, false new value");
                this.UnsubscribeEvents();
            }
        }
        private void SubscribeEvents()
        {
            this.DebugLogger("SubscribeEvents");
            this.AssociatedObject.Loaded += this.AssociatedObject_Loaded;
            this.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
            this.AssociatedObject.SelectionChanged += this.AssociatedObject_SelectionChanged;
        }
        /// <summary>
        /// Removing a handler that is not attached has no effect, so this can be called on every
        /// Unloaded or visibility change in any order.
        /// </summary>
        private void UnsubscribeEvents()
        {
            this.DebugLogger("UnsubscribeEvents");
            this.AssociatedObject.Loaded -= this.AssociatedObject_Loaded;
            this.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
            this.AssociatedObject.SelectionChanged -= this.AssociatedObject_SelectionChanged;
            if (this.scroller != null)
            {
                this.scroller.ScrollChanged -= this.Scroller_ScrollChanged;
            }
            // The collection stays null until a Loaded handler sees a ListCollectionView, so there
            // may be nothing to detach yet.
            if (this.sourceCollection == null)
            {
                return;
            }
            this.sourceCollection.CollectionChanged -= this.Collection_CollectionChanged;
        }
        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            this.DebugLogger("HostControl_Loaded");
            // FindName searches the applied template of the TabControl. It gives null when no
            // element has that name, and the cast fails if the named element is not a
            // ScrollViewer.
            this.scroller = (ScrollViewer)this.AssociatedObject.Template.FindName("ChatTabScrollViewer", this.AssociatedObject);
            if (this.scroller != null)
            {
                this.scroller.ScrollChanged -= this.Scroller_ScrollChanged;
                this.scroller.ScrollChanged += this.Scroller_ScrollChanged;
            }
            // Only a ListCollectionView item source leads to collection tracking; any other source
            // leaves the field as it was.
            if (!(this.AssociatedObject.ItemsSource is ListCollectionView view))
            {
                return;
            }
            this.sourceCollection = view.SourceCollection as ObservableCollection<ChatTabItemViewModel>;
            this.sourceCollection.CollectionChanged += Collection_CollectionChanged;
        }
        /// <summary>
        /// This also detaches Loaded and SelectionChanged, so they come back only after the control
        /// turns visible again.
        /// </summary>
        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            this.DebugLogger("HostControl_Unloaded");
            this.UnsubscribeEvents();
        }
        /// <summary>
        /// Reorders the tab that lost the selection, but only when the control is visible, the
        /// strip overflows, and the items come from an ObservableCollection of chat tab view models
        /// behind a ListCollectionView.
        /// </summary>
        private void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.AssociatedObject.IsVisible)
            {
                this.DebugLogger("AssociatedObject_SelectionChanged, Not visible");
                return;
            }
            // SelectionChanged is a routed event that also bubbles up from selectors inside tab
            // content. Only events whose original source is a TabControl are processed, and the
            // rest are marked handled.
            if (e.OriginalSource is TabControl)
            {
                try
                {
                    TabControl tabControl = (TabControl)sender;
                    ScrollViewer scrollViewer = (ScrollViewer)tabControl.Template.FindName("ChatTabScrollViewer", tabControl);
                    if (scrollViewer == null)
                    {
                        return;
                    }
                    // With ScrollableWidth 0 every tab already fits, so no tab is moved.
                    if (scrollViewer.ScrollableWidth == 0)
                    {
                        return;
                    }
                    this.DebugLogger("AssociatedObject_SelectionChanged");
                    if (!(this.AssociatedObject.ItemsSource is ListCollectionView view))
                    {
                        return;
                    }
                    if (!(view.SourceCollection is ObservableCollection<ChatTabItemViewModel> collection))
                    {
                        return;
                    }
                    this.DebugLogger(string.Format("AssociatedObject_SelectionChanged, collection.count: {0}", collection.Count));
                    // RemovedItems[0] is the tab being left. The first selection has nothing
                    // removed and moves nothing.
                    if (e.RemovedItems.Count > 0)
                    {
                        this.DebugLogger("AssociatedObject_SelectionChanged, grouping, for removed ITems");
                        ChatTabItemViewModel item = e.RemovedItems[0] as ChatTabItemViewModel;
                        // The tab labelled with Strings.Chat_Label_All is never moved.
                        if (item.Chat.ChatName != Strings.Chat_Label_All)
                        {
                            this.DebugLogger(string.Format("AssociatedObject_SelectionChanged, unselected chat: {0}", item.Chat.ChatName));
                            // Items are grouped and flattened into one list per grouping. Unread
                            // tabs are ordered by oldest FirstUnreadMessageDateTime first, and
                            // read tabs by most recent LastReadMessageDateTime first. The lists
                            // serve only to look up anchor positions in the collection.
                            var tabGroupedItems = collection.GroupBy(c => c.ChatTabGroupings).ToList();
                            var allTabGroupings = tabGroupedItems.Where(g => g.Key == ChatTabGroupings.All).SelectMany(c => c).ToList();
                            var pinnedTabGroupings = tabGroupedItems.Where(g => g.Key == ChatTabGroupings.Pinned).SelectMany(c => c).ToList();
                            var selectedTabGroupings = tabGroupedItems.Where(g => g.Key == ChatTabGroupings.Selected).SelectMany(c => c).ToList();
                            var unreadTabGroupings = tabGroupedItems.Where(g => g.Key == ChatTabGroupings.Unread).SelectMany(c => c).OrderBy(c => c.FirstUnreadMessageDateTime).ToList();
                            var readTabGroupings = tabGroupedItems.Where(g => g.Key == ChatTabGroupings.Read).SelectMany(c => c).OrderByDescending(c => c.LastReadMessageDateTime).ToList();
                            var noMessagesTabGroupings = tabGroupedItems.Where(g => g.Key == ChatTabGroupings.NoMessages).SelectMany(c => c).ToList();
                            this.DebugLogger(string.Format("AssociatedObject_SelectionChanged, allTabGroupings.count: {0}", allTabGroupings.Count));
                            this.DebugLogger(string.Format("AssociatedObject_SelectionChanged, pinnedTabGroupings.count: {0}", pinnedTabGroupings.Count));
                            this.DebugLogger(string.Format("AssociatedObject_SelectionChanged, selectedTabGroupings.count: {0}", selectedTabGroupings.Count));
                            this.DebugLogger(string.Format("AssociatedObject_SelectionChanged, unreadTabGroupings.count: {0}", unreadTabGroupings.Count));
                            this.DebugLogger(string.Format("AssociatedObject_SelectionChanged, readTabGroupings.count: {0}", readTabGroupings.Count));
                            this.DebugLogger(string.Format("AssociatedObject_SelectionChanged, noMessagesTabGroupings.count: {0}", noMessagesTabGroupings.Count));
                            //check new index/position
                            int oldIndx = collection.IndexOf(item);
                            int newIndx = oldIndx;
                            this.DebugLogger(string.Format("AssociatedObject_SelectionChanged, collection.count: {0}", collection.Count));
                            // Only Read and NoMessages tabs get a new index; every other grouping
                            // keeps newIndx equal to oldIndx, so no Move happens.
                            switch (item.ChatTabGroupings)
                            {
                                case ChatTabGroupings.Read:
                                    this.DebugLogger("AssociatedObject_SelectionChanged, Read grouping");
                                    // The first anchor found wins, in this order: last unread tab,
                                    // then last selected tab, then last pinned tab.
                                    if (unreadTabGroupings.Count > 0)
                                    {
                                        newIndx = collection.IndexOf(unreadTabGroupings.LastOrDefault());
                                        this.DebugLogger(string.Format("ReOrderChatTab, Read Group, insert, after unread, newIndx: {0}", newIndx));
                                    }
                                    else if (selectedTabGroupings.Count > 0)
                                    {
                                        //move after the selected tab
                                        int indxCurrentSelected = collection.IndexOf(selectedTabGroupings.LastOrDefault());
                                        this.DebugLogger(string.Format("ReOrderChatTab, Read Group, insert after selected, indxCurrentSelected: {0}", indxCurrentSelected));
                                        newIndx = indxCurrentSelected + 1;
                                        // Example: with the selected tab at index 4, an unpinned
                                        // tab at 3 gives newIndx 4 and a pinned one gives 5.
                                        // Indices 0 and 1 always take index + 1.
                                        if (indxCurrentSelected > 1 && !(collection.ElementAt(indxCurrentSelected - 1).IsChatPinned))
                                        {
                                            newIndx = indxCurrentSelected;
                                            this.DebugLogger(string.Format("ReOrderChatTab, Read Group, insert after selected, !prevItem.IsChatPinned, newIndx: {0}", newIndx));
                                        }
                                        this.DebugLogger(string.Format("ReOrderChatTab, Read Group, insert after selected, newIndx: {0}", newIndx));
                                    }
                                    else if (pinnedTabGroupings.Count > 0)
                                    {
                                        newIndx = collection.IndexOf(pinnedTabGroupings.LastOrDefault());
                                        this.DebugLogger(string.Format("ReOrderChatTab, Read Group, insert after pinned, newIndx: {0}", newIndx));
                                    }
                                    // With two or more read tabs, the tab's rank in the recency
                                    // order overrides the anchor above. Example: order [R1, item,
                                    // R2] gives rank 1, so the target becomes R1's index in the
                                    // collection. Rank 0 keeps the anchor.
                                    if (readTabGroupings.Count > 1)
                                    {
                                        this.DebugLogger("AssociatedObject_SelectionChanged, Read grouping, insert at group");
                                        int tmpHolderIndx = readTabGroupings.OrderByDescending(c => (c).LastReadMessageDateTime).ToList().IndexOf(item);
                                        this.DebugLogger(string.Format("AssociatedObject_SelectionChanged, Read grouping, insert at group, tmpHolderIndx: {0}, newIndx: {1}", tmpHolderIndx, newIndx));
                                        if (tmpHolderIndx > 0)
                                        {
                                            this.DebugLogger("AssociatedObject_SelectionChanged, Read grouping, insert at group, tmpHolderIndx");
                                            ChatTabItemViewModel itemAtIndx = readTabGroupings.ElementAt(tmpHolderIndx - 1);
                                            this.DebugLogger(string.Format("AssociatedObject_SelectionChanged, Read grouping, insert at group, itemAtIndx: {0} at tmpHolderIndx.chatname: {1},", tmpHolderIndx - 1, itemAtIndx.Chat.ChatName));
                                            newIndx = collection.IndexOf(itemAtIndx);
                                            this.DebugLogger(string.Format("AssociatedObject_SelectionChanged, Read grouping, insert at group, newIndx: {0}, collection.IndexOf(itemAtIndx): {1}", newIndx, collection.IndexOf(itemAtIndx)));
                                        }
                                    }
                                    else
                                    {
                                        this.DebugLogger("AssociatedObject_SelectionChanged, no Read group");
                                    }
                                    break;
                                case ChatTabGroupings.NoMessages:
                                    this.DebugLogger("AssociatedObject_SelectionChanged, NoMessages grouping, always move to the last");
                                    //Always move to the last
                                    newIndx = collection.Count - 1;
                                    break;
                                case ChatTabGroupings.All:
                                    break;
                                case ChatTabGroupings.Pinned:
                                    break;
                                case ChatTabGroupings.Selected:
                                    break;
                                case ChatTabGroupings.Unread:
                                    break;
                                default:
                                    break;
                            }
                            this.DebugLogger(string.Format("HostControl_SelectionChanged, oldIndx: {0}, newIndx: {1}", oldIndx, newIndx));
                            // Move raises CollectionChanged with the Move action, which reaches
                            // Collection_CollectionChanged when that handler is attached.
                            if (oldIndx != newIndx)
                            {
                                // Move removes at oldIndx and then inserts at newIndx. Example:
                                // Move(5, 3) puts the tab at 3 and shifts the old occupant to 4,
                                // while Move(1, 3) leaves it just after the item that was at 3.
                                collection.Move(oldIndx, newIndx);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.ErrorFormat("ChatTabControlScrollIntoViewBehavior Error: Message: {0}", ex.Message);
                    logger.ErrorFormat("ChatTabControlScrollIntoViewBehavior Error: StackTrace: {0}", ex.StackTrace);
                    logger.ErrorFormat("ChatTabControlScrollIntoViewBehavior Error: InnerException: {0}", ex.InnerException);
                }
            }
            else
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Writes IsScrollBarVisible only when its value disagrees with the overflow state.
        /// Example: false with ScrollableWidth 0 returns early, while false with 120 sets it to
        /// true.
        /// </summary>
        private void Scroller_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (!this.AssociatedObject.IsVisible)
            {
                this.DebugLogger("AssociatedObject_SelectionChanged, Not visible");
                return;
            }
            if (this.scroller == null)
            {
                return;
            }
            // These two checks skip scroll events where the property already matches, so ordinary
            // scrolling writes nothing.
            if (!this.IsScrollBarVisible && this.scroller.ScrollableWidth == 0)
            {
                return;
            }
            if (this.IsScrollBarVisible && this.scroller.ScrollableWidth > 0)
            {
                return;
            }
            if (this.scroller.ScrollableWidth == 0)
            {
                this.DebugLogger("Scroller_ScrollChanged, scroller.ScrollableWidth == 0");
                this.IsScrollBarVisible = false;
            }
            else
            {
                this.DebugLogger("Scroller_ScrollChanged, scroller.ScrollableWidth > 0");
                this.IsScrollBarVisible = true;
            }
        }
        /// <summary>
        /// Scrolls toward the selected tab after a Move of a selected tab, and only while the
        /// control is visible and IsScrollBarVisible is true.
        /// </summary>
        private void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!this.AssociatedObject.IsVisible)
            {
                this.DebugLogger("AssociatedObject_SelectionChanged, Not visible");
                return;
            }
            this.DebugLogger(string.Format("Collection_CollectionChanged, scroller.ScrollableWidth > 0, e.action: {0}", e.Action));
            if (!this.IsScrollBarVisible)
            {
                return;
            }
            if (e.Action != NotifyCollectionChangedAction.Move)
            {
                return;
            }
            // For a Move action, NewItems holds the item that was moved.
            if (e.NewItems.Count == 0)
            {
                return;
            }
            if (!(e.NewItems[0] as ChatTabItemViewModel).IsChatTabSelected)
            {
                return;
            }
            // The scroller is looked up again from the template here instead of using the cached
            // field.
            ScrollViewer scroller = (ScrollViewer)this.AssociatedObject.Template.FindName("ChatTabScrollViewer", this.AssociatedObject);
            if (scroller == null)
            {
                return;
            }
            if (scroller.ScrollableWidth == 0)
            {
                return;
            }
            this.DebugLogger("Collection_CollectionChanged, scroller.ScrollableWidth > 0");
            // Assumes every tab has the same width. Example: SelectedIndex 5, ScrollableWidth 400
            // and 10 items give 5 × (400 / 10) = 200. Using a double keeps the division
            // fractional.
            double index = this.AssociatedObject.SelectedIndex;
            double newOffset = index * (scroller.ScrollableWidth / this.AssociatedObject.Items.Count);
            this.DebugLogger(string.Format("Collection_CollectionChanged, scroller.ScrollableWidth > 0, index: {0}, offset: {1}", index, newOffset));
            scroller.ScrollToHorizontalOffset(newOffset);
        }
        /// <summary>
        /// CLR wrapper over IsScrollBarVisibleProperty, so bindings and styles see every change
        /// made by the scroll handler.
        /// </summary>
        public bool IsScrollBarVisible
        {
            get { return (bool)GetValue(IsScrollBarVisibleProperty); }
            set { SetValue(IsScrollBarVisibleProperty, value); }
        }
        /// <summary>
        /// The body is empty, so the messages passed here are not written anywhere; only the logger
        /// calls in the catch block produce output.
        /// </summary>
        private void DebugLogger(string msg)
        {
        }
    }
}

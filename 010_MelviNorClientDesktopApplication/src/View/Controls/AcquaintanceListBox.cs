/*
 * Keeps the list pinned to the top when new items are inserted at the front of its bound
 * collection while the view is scrolled down. On load it hooks the collection's change
 * notifications and the inner ScrollViewer's scroll events, and on unload it drops the collection
 * hook. Scrolling away from the top re-attaches the collection hook, so a later insert at index 0
 * scrolls back to the top.
 */
using MelviNor.Client.UIFramework.Helper;
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    public class AcquaintanceListBox : ListBox
    {
        /// <summary>
        /// Found in the visual tree on load; if no ScrollViewer is found it stays null, and
        /// OnCollectionChanged then does nothing.
        /// </summary>
        private ScrollViewer scrollViewer;
        public AcquaintanceListBox()
        {
            this.Loaded += this.AcquaintanceListBox_Loaded;
            this.Unloaded += this.AcquaintanceListBox_Unloaded;
        }
        private void AcquaintanceListBox_Loaded(object sender, RoutedEventArgs e)
        {
            INotifyCollectionChanged notifyCollection = this.ItemsSource as INotifyCollectionChanged;
            if (notifyCollection == null)
            {
                return;
            }
            // Removing before adding leaves exactly one subscription when Loaded fires more than
            // once, such as after the control is re-added to a window.
            notifyCollection.CollectionChanged -= this.OnCollectionChanged;
            notifyCollection.CollectionChanged += this.OnCollectionChanged;
            scrollViewer = ViewHelper.GetFirstChildOfType<ScrollViewer>(sender as ListBox);
            if (scrollViewer == null)
                return;
            scrollViewer.ScrollChanged += scrollViewer_ScrollChanged;
        }

        private void AcquaintanceListBox_Unloaded(object sender, RoutedEventArgs e)
        {
            INotifyCollectionChanged notifyCollection = this.ItemsSource as INotifyCollectionChanged;
            if (notifyCollection == null)
            {
                return;
            }
            notifyCollection.CollectionChanged -= this.OnCollectionChanged;
        }

        /// <summary>
        /// Acts only once the view is scrolled below the top, and re-attaches the collection hook
        /// with the same remove-then-add pairing so it is never attached twice.
        /// </summary>
        void scrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (this.Items.Count == 0)
                return;
            if (scrollViewer.VerticalOffset > 0)
            {
                INotifyCollectionChanged notifyCollection = this.ItemsSource as INotifyCollectionChanged;
                if (notifyCollection == null)
                {
                    return;
                }
                notifyCollection.CollectionChanged -= this.OnCollectionChanged;
                notifyCollection.CollectionChanged += this.OnCollectionChanged;
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {         
            if (this.scrollViewer == null)
                return;
            if (this.Items.Count == 0)
                return;
            // Only an Add at index 0 while scrolled down causes the jump. An append at the end or
            // an insert elsewhere leaves the scroll position alone.
            if (e.Action == NotifyCollectionChangedAction.Add && scrollViewer.VerticalOffset > 0 && e.NewStartingIndex == 0)
            {
                this.scrollViewer.ScrollToTop();
            }          
        }
    }
}

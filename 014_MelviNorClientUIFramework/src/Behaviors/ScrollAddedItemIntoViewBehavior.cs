using log4net;
using Microsoft.Xaml.Behaviors;
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MelviNor.Client.UIFramework.Behaviors
{
    /// <summary>
    /// When new item added, bring it into the view area of ContentPresenter.
    /// Set the IsAddedItemBringIntoView inside the item ViewModel to true.
    /// </summary>
    public class ScrollAddedItemIntoViewBehavior : Behavior<ItemsControl>
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// While true, the next Add to ItemsSource is remembered and that item is brought into
        /// view. It is reset to false afterwards.
        /// </summary>
        public static readonly DependencyProperty IsAddedItemBringIntoViewProperty =
                DependencyProperty.Register("IsAddedItemBringIntoView", typeof(bool), typeof(ScrollAddedItemIntoViewBehavior), new FrameworkPropertyMetadata(false));
        
        public bool IsAddedItemBringIntoView
        {
            get { return (bool)GetValue(IsAddedItemBringIntoViewProperty); }
            set { SetValue(IsAddedItemBringIntoViewProperty, value); }
        }

        protected sealed override void OnAttached()
        {
            base.OnAttached();

            // The new item's container exists only after generation completes, so the work waits
            // for the generator status.
            AssociatedObject.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
        }

        private INotifyCollectionChanged incc;
        private int indexBringIntoView = defaultIndex;

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (AssociatedObject.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                return;
            }

            // ItemsSource is read on the first completed generation and then kept.
            if (incc == null)
            {
                incc = AssociatedObject.ItemsSource as INotifyCollectionChanged;
            }

            if (incc == null)
            {
                return;
            }

            // Removing before adding means repeated generation passes never subscribe the handler
            // twice.
            incc.CollectionChanged -= Incc_CollectionChanged;
            incc.CollectionChanged += Incc_CollectionChanged;

            // Checking if the IsAddedItemBringIntoView must be added to BindableToolsCanvasCollection before actual BringIntoView is called
            if (indexBringIntoView == defaultIndex) return;
            if (!IsAddedItemBringIntoView) return;

            // Only ContentPresenter containers are scrolled. Any other container leaves the index
            // pending.
            if (!(AssociatedObject.ItemContainerGenerator.ContainerFromIndex(indexBringIntoView) is ContentPresenter ctntPresenter))
            {
                return;
            }

            ctntPresenter.BringIntoView();

            indexBringIntoView = defaultIndex;

            IsAddedItemBringIntoView = false;
        }

        protected sealed override void OnDetaching()
        {
            base.OnDetaching();

            if (incc != null)
            {
                incc.CollectionChanged -= Incc_CollectionChanged;
            }
            AssociatedObject.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
        }
        /// <summary>
        /// -1 marks that no added index is waiting to be shown.
        /// </summary>
        private const int defaultIndex = -1;

        /// <summary>
        /// Records the starting index of the first Add while the flag is set, then unsubscribes.
        /// The status handler subscribes again on the next generation pass.
        /// </summary>
        private void Incc_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // NotifyCollectionChangedAction.Add == 0
            if (!IsAddedItemBringIntoView)
            {
                return;
            }

            if (e.Action != NotifyCollectionChangedAction.Add)
            {
                return;
            }

            // start index is 0
            // if there is an Add action for the Collection when first opened, 
            // the NewStartingIndex = 0, indexBringIntoViews = defaultIndex = -1,
            // the check conditions will be: indexBringIntoViews > 0, indexBringIntoViews == defaultIndex
            // the last condition is skipped and cause the issue that first annotation or callout not bring into the view
            if (indexBringIntoView > defaultIndex) // 0, 1, 2, ...
            {
                return;
            }

            if (indexBringIntoView == defaultIndex) 
            {
                indexBringIntoView = e.NewStartingIndex;

                incc.CollectionChanged -= Incc_CollectionChanged;
            }
        }
    }
}

/*
 * Templated control that lists ListSource in a ListBox laid out by a WrapPanel and pages it when
 * it doesn't fit. The page size comes from the first generated ListBoxItem's size measured against
 * the control's size; if everything fits, the full collection is shown and the paging panel is
 * hidden, otherwise ItemsSource becomes a Skip/Take slice for Page and the previous and next
 * buttons step through pages. Paging is recomputed on load, on resize, once item containers are
 * generated after a visibility change, and on Add or Remove in the observed collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using MelviNor.Client.Desktop.Application.ViewModels;
using MelviNor.Client.UIFramework.Helper;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    public class ApplicationListControl : System.Windows.Controls.Control
    {
        #region Constants
        private const string PART_ApplicationListControl = "PART_ApplicationListControl";
        private const string PART_PrevBTN = "PART_PrevBTN";
        private const string PART_NextBTN = "PART_NextBTN";
        private const string PART_PageNum = "PART_PageNum";
        private const string PART_PagingStackPanel = "PART_PagingStackPanel";
        private const string PART_PrevBTN_ContentControl = "PART_PrevBTN_ContentControl";
        private const string PART_NextBTN_ContentControl = "PART_NextBTN_ContentControl";
        #endregion

        #region Members

        private ListBox ApplicationListBox;
        private Button PrevButton;
        private Button NextButton;
        private TextBlock PageNumTextBlock;
        private StackPanel PagingStackPanel;
        private ContentControl NextButtonContentControl;
        private ContentControl PrevButtonContentControl;

        /// <summary>
        /// Items per page and page count, both written by GetPageSize; lastPage is 0 for an empty
        /// ListSource.
        /// </summary>
        private int pageSize = 1;
        private int lastPage = 1;
        /// <summary>
        /// Snapshot of ListSource taken on every page change, so the shown slice is cut from a
        /// copied list.
        /// </summary>
        List<AppItemViewModel> tempList;
        /// <summary>
        /// The collection currently observed, kept so UnsubscribeEvents detaches from the same
        /// object that was subscribed.
        /// </summary>
        INotifyCollectionChanged incc;
        #endregion

        #region Depedency Property
        /// <summary>
        /// The default collection in the metadata is one instance shared by every control that
        /// never sets ListSource.
        /// </summary>
        public static readonly DependencyProperty ListSourceProperty = DependencyProperty.Register("ListSource", typeof(ObservableCollection<AppItemViewModel>), typeof(ApplicationListControl), new PropertyMetadata(new ObservableCollection<AppItemViewModel>()));


        /// <summary>
        /// 1-based page number shown in the page text block; it stays 0 until a matching template
        /// is applied.
        /// </summary>
        public static readonly DependencyProperty PageProperty = DependencyProperty.Register("Page", typeof(int), typeof(ApplicationListControl), new FrameworkPropertyMetadata(0));

        #endregion

        #region Constructor
        static ApplicationListControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ApplicationListControl), new FrameworkPropertyMetadata(typeof(ApplicationListControl)));
        }
        #endregion

        #region Properties
        public ObservableCollection<AppItemViewModel> ListSource
        {
            get { return (ObservableCollection<AppItemViewModel>)GetValue(ApplicationListControl.ListSourceProperty); }
            set { SetValue(ApplicationListControl.ListSourceProperty, value); }
        }

        public int Page
        {
            get { return (int)GetValue(ApplicationListControl.PageProperty); }
            set { SetValue(ApplicationListControl.PageProperty, value); }
        }


        #endregion

        #region Methods


        public override void OnApplyTemplate()
        {
            // Parts are looked up and wired only for a template targeting this type.
            if (Template.TargetType == typeof(ApplicationListControl))
            {
                ApplicationListBox = Template.FindName(PART_ApplicationListControl, this) as ListBox;
                ApplicationListBox.Loaded += ApplicationListBox_Loaded;
                ApplicationListBox.Unloaded += ApplicationListBox_Unloaded;
                ApplicationListBox.SizeChanged += ApplicationListBox_SizeChanged;
                ApplicationListBox.IsVisibleChanged += ApplicationListBox_IsVisibleChanged;
                PrevButton = Template.FindName(PART_PrevBTN, this) as Button;
                NextButton = Template.FindName(PART_NextBTN, this) as Button;
                PageNumTextBlock = Template.FindName(PART_PageNum, this) as TextBlock;
                PagingStackPanel = Template.FindName(PART_PagingStackPanel, this) as StackPanel;
                PrevButtonContentControl = Template.FindName(PART_PrevBTN_ContentControl, this) as ContentControl;
                NextButtonContentControl = Template.FindName(PART_NextBTN_ContentControl, this) as ContentControl;
                // Paging stays hidden until GetNumberOfItemsToDisplay finds more than one page.
                PagingStackPanel.Visibility = Visibility.Collapsed;

                BindProperties();

                // Marking MouseDown handled stops it from bubbling past the button content to
                // ancestors.
                NextButtonContentControl.MouseDown += (s, e) =>
                {
                    e.Handled = true;
                };
                PrevButtonContentControl.MouseDown += (s, e) =>
                {
                    e.Handled = true;
                };

                PrevButton.Click += (s, e) =>
                {
                    ChangePage(PageChange.Previous);
                };
                NextButton.Click += (s, e) =>
                {
                    ChangePage(PageChange.Next);
                };
                Page = 1;
            }
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Handlers removed on unload are re-added here, each removed first so reloading never
        /// doubles them; ItemsSource is reset to the full collection before paging is measured.
        /// SubscribeEvents runs afterwards, so it observes ItemsSource only if that is still
        /// ListSource, since a Skip/Take slice doesn't implement INotifyCollectionChanged.
        /// </summary>
        private void ApplicationListBox_Loaded(object sender, RoutedEventArgs e)
        {
            ApplicationListBox.Unloaded -= ApplicationListBox_Unloaded;
            ApplicationListBox.Unloaded += ApplicationListBox_Unloaded;
            ApplicationListBox.SizeChanged -= ApplicationListBox_SizeChanged;
            ApplicationListBox.SizeChanged += ApplicationListBox_SizeChanged;
            ApplicationListBox.IsVisibleChanged -= ApplicationListBox_IsVisibleChanged;
            ApplicationListBox.IsVisibleChanged += ApplicationListBox_IsVisibleChanged;
            ApplicationListBox.ItemsSource = ListSource;
            GetNumberOfItemsToDisplay();
            SubscribeEvents();
        }

        private void ApplicationListBox_Unloaded(object sender, RoutedEventArgs e)
        {
            UnsubscribeEvents();
            ApplicationListBox.Unloaded -= ApplicationListBox_Unloaded;
            ApplicationListBox.SizeChanged -= ApplicationListBox_SizeChanged;
            ApplicationListBox.IsVisibleChanged -= ApplicationListBox_IsVisibleChanged;
        }

        private void ApplicationListBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // An empty ListBox gets the full collection back so there can be containers to
            // measure.
            if (ApplicationListBox.Items.Count == 0)
            {
                ApplicationListBox.ItemsSource = ListSource;
            }

            GetNumberOfItemsToDisplay();
        }

        private void ApplicationListBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Waits for item containers to be generated after a visibility change, since paging
            // measures them.
            ApplicationListBox.ItemContainerGenerator.ItemsChanged += ItemContainerGenerator_ItemsChanged;
        }

        private void ItemContainerGenerator_ItemsChanged(object sender, ItemsChangedEventArgs e)
        {
            if (ApplicationListBox.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                return;
            }
            // One-shot: the handler detaches once containers exist and then recomputes paging.
            ApplicationListBox.ItemContainerGenerator.ItemsChanged -= ItemContainerGenerator_ItemsChanged;
            GetNumberOfItemsToDisplay();
        }

        private void BindProperties()
        {
            // Binds the page text to Page on the templated parent, which is this control, so it
            // shows the current page.
            Binding binding = new System.Windows.Data.Binding("Page");
            binding.RelativeSource = new RelativeSource(System.Windows.Data.RelativeSourceMode.TemplatedParent);
            binding.Mode = BindingMode.TwoWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            PageNumTextBlock.SetBinding(TextBlock.TextProperty, binding);
        }

        /// <summary>
        /// Adjusts Page and the button states, then shows the page's slice of a fresh snapshot.
        /// With 10 items and pageSize 4, lastPage is 3; from page 2, Next finds 3 &gt;= 3, sets
        /// Page 3, disables Next and shows Skip(8).Take(4), the last 2 items.
        /// </summary>
        private void ChangePage(PageChange pageChange)
        {
            switch (pageChange)
            {
                case PageChange.First:
                    Page = 1;
                    break;

                case PageChange.Previous:
                    // Stepping back onto page 1 disables Previous.
                    if (Page - 1 == 1)
                    {
                        Page = 1;
                        PrevButton.IsEnabled = false;
                    }
                    else
                    {
                        Page -= 1;
                    }
                    NextButton.IsEnabled = true;
                    break;

                case PageChange.Current:
                    // Keeps Page and enables each button unless Page is already at that end.
                    PrevButton.IsEnabled = !(Page == 1);
                    NextButton.IsEnabled = !(Page == lastPage);
                    break;

                case PageChange.Next:
                    if (Page + 1 >= lastPage)
                    {
                        Page = lastPage;
                        NextButton.IsEnabled = false;
                    }
                    else
                    {
                        Page += 1;
                    }
                    PrevButton.IsEnabled = true;
                    break;

                case PageChange.Last:
                    Page = lastPage;
                    break;
            }

            tempList = ListSource.ToList();
            var itemsToDisplay = tempList.Skip(pageSize * (Page - 1)).Take(pageSize);
            ApplicationListBox.ItemsSource = itemsToDisplay;
        }

        /// <summary>
        /// Returns without change until the ListBox has items and a WrapPanel with generated
        /// ListBoxItems exists, because page size is measured from those containers.
        /// </summary>
        private void GetNumberOfItemsToDisplay()
        {
            if (ApplicationListBox.Items.Count == 0)
            {
                return;
            }

            var tempListView = ViewHelper.GetFirstChildOfType<WrapPanel>(this);
            if (tempListView == null)
            { return; }
            var item = ViewHelper.FindVisualChildren<ListBoxItem>(tempListView).ToList();

            if (item.Count == 0)
            {
                return;
            }


            GetPageSize(item);
            if (lastPage == 1)
            {
                PagingStackPanel.Visibility = Visibility.Collapsed;
                Page = 1;
                ApplicationListBox.ItemsSource = ListSource;
                return;

            }
            else
            {
                PagingStackPanel.Visibility = Visibility.Visible;
            }
            // Measured again with the paging panel set visible, since its ActualHeight is taken
            // off the available height.
            GetPageSize(item);
            if (lastPage == 1)
            {
                PagingStackPanel.Visibility = Visibility.Collapsed;
                Page = 1;
                ApplicationListBox.ItemsSource = ListSource;
                return;
            }

            // If the ListBox already shows exactly a page's worth of items, the view is left as it
            // is.
            if (pageSize == ApplicationListBox.Items.Count)
            {
                return;
            }

            // Everything fits on one page: show the full collection and hide paging.
            if (pageSize >= ListSource.Count)
            {
                ApplicationListBox.ItemsSource = ListSource;
                PagingStackPanel.Visibility = Visibility.Collapsed;
                Page = 1;
                return;
            }

            // Page can exceed lastPage after removals or a larger page size, e.g. page 4 of what
            // is now 3 pages; it moves to the last page.
            if (Page > lastPage)
            {
                ChangePage(PageChange.Last);
                return;
            }

            if (Page == 0 && lastPage > 0)
            {
                ChangePage(PageChange.First);
                return;
            }

            // Otherwise the current page is kept and only the button states and slice are
            // refreshed.
            ChangePage(PageChange.Current);
        }
        /// <summary>
        /// Divides the control's size by the first item's Width and Height plus 1, reserving the
        /// paging panel's height. With ActualWidth 500, item Width 99, ActualHeight 330, paging
        /// height 30 and item Height 59: 5 per row, 300 / 60 = 5 per column, pageSize 25, and 60
        /// items give lastPage ceil(2.4) = 3.
        /// </summary>
        private void GetPageSize(List<System.Windows.Controls.ListBoxItem> items)
        {
            var item = items.FirstOrDefault();
            var itemsPerRow = (int)(this.ActualWidth / (item.Width + 1));
            var itemsPerColumn = (int)((this.ActualHeight - PagingStackPanel.ActualHeight) / (item.Height + 1));
            this.pageSize = itemsPerRow * itemsPerColumn;
            this.lastPage = (int)System.Math.Ceiling((double)ListSource.Count / (double)pageSize);

            // Any count below 1, as with an empty ListSource, becomes 0.
            if (this.lastPage < 1)
            {
                this.lastPage = 0;
            }
        }

        #endregion

        #region Event Subscriptions
        private void UnsubscribeEvents()
        {
            if (incc != null)
            {
                incc.CollectionChanged -= OnCollectionChanged;
                incc = null;
            }
        }

        /// <summary>
        /// Observes ItemsSource only when it raises collection changes, which ListSource does and a
        /// page slice doesn't.
        /// </summary>
        private void SubscribeEvents()
        {
            incc = ApplicationListBox.ItemsSource as INotifyCollectionChanged;
            if (incc != null)
            {
                incc.CollectionChanged += OnCollectionChanged;
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            //For transsformationlayer purposes.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                return;
            }

            // Visibility is this control's own setting, while IsVisible is also false when an
            // ancestor is hidden or the control is not in a visible tree.
            if (Visibility != Visibility.Visible)
            {
                return;
            }

            if (!IsVisible)
            {
                return;
            }

            if (ApplicationListBox.Items.Count == 0)
            {
                return;
            }

            // Add and Remove both reset the ListBox to the full collection and recompute paging;
            // other actions such as Replace or Move change nothing here.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                ApplicationListBox.ItemsSource = ListSource;
                GetNumberOfItemsToDisplay();
            }

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                ApplicationListBox.ItemsSource = ListSource;
                GetNumberOfItemsToDisplay();
            }
        }

        #endregion
    }
}

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MelviNor.Client.UIFramework.Behaviors
{
    public class SortingAttached
    {
        public static readonly DependencyProperty IsSortingProperty;

        /// <summary>
        /// One Sorting per ListView keeps each list's column and direction separate. An entry is
        /// added when IsSorting turns true and removed when it turns false. The table holds each
        /// ListView weakly, so a list closed with the flag still true is freed.
        /// </summary>
        private static System.Runtime.CompilerServices.ConditionalWeakTable<ListView, Sorting> _sorting;

        static SortingAttached()
        {
            IsSortingProperty =
                DependencyProperty.RegisterAttached(
                    "IsSorting",
                    typeof(bool),
                    typeof(SortingAttached),
                    new PropertyMetadata(false, OnSortingPropertyChanged));

            _sorting = new System.Runtime.CompilerServices.ConditionalWeakTable<ListView, Sorting>();
        }

        public static bool GetIsSorting(ListView element)
        {
            return (bool)element.GetValue(IsSortingProperty);
        }

        public static void SetIsSorting(ListView element, bool value)
        {
            element.SetValue(IsSortingProperty, value);
        }

        private static void OnSortingPropertyChanged(DependencyObject d,
                                            DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ListView listView))
            {
                return;
            }
            if (!(e.NewValue is bool))
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                // Header clicks bubble as ButtonBase.Click, so one handler on the ListView catches
                // every column.
                listView.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnColumnHeaderClicked));
                _sorting.Add(listView, new Sorting());
            }
            else
            {
                listView.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnColumnHeaderClicked));
                _sorting.Remove(listView);
            }
        }

        private static void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            if (!(sender is ListView listView))
            {
                return;
            }

            // Clicking on add column header (sorting) will Enter this
            if (!(e.OriginalSource is GridViewColumnHeader gridViewColumnHeader))
            {
                return;
            }
            // Tag holds the sort property name; headers without one are not sortable.
            if (gridViewColumnHeader.Tag == null)
            {
                return;
            }

            // Items is the ListView's CollectionView, so sorting changes the view, not the source
            // collection.
            _sorting.GetValue(listView, key => new Sorting()).Sort(e.OriginalSource, listView.Items);
        }
    }
}

/*
 * Gives a Grid that starts collapsed and whose visibility follows a CanShow bool attached to an
 * enclosing element. When CanShow changes, the handler collects the AttachedGrid children that
 * FindVisualChildren returns for that element and makes each Visible for true or Collapsed for
 * false. If none are found yet, it waits for the element's Loaded event, reads the value current
 * at that point, and unhooks itself once grids turn up.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MelviNor.Client.UIFramework.Helper;

namespace MelviNor.Client.Desktop.Application.Controls
{
    public class AttachedGrid : Grid
    {
        public AttachedGrid()
        {
            // Collapsed by default, so a grid stays hidden until a CanShow change on its host sets
            // it to true.
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Defaults to false. OnSourceChanged runs only when a value actually changes, so an unset
        /// or false CanShow leaves grids at their constructor state.
        /// </summary>
        public static readonly DependencyProperty CanShowProperty =
          DependencyProperty.RegisterAttached("CanShow", typeof(bool), typeof(AttachedGrid), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, OnSourceChanged));

        public static bool GetCanShow(FrameworkElement obj)
        {
            return (bool)obj.GetValue(CanShowProperty);
        }
        public static void SetCanShow(FrameworkElement obj, bool value)
        {
            obj.SetValue(CanShowProperty, value);
        }
        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            if (!(d is FrameworkElement element))
            {
                return;
            }
            // An empty result usually means the host's children are not in the visual tree yet, so
            // the update is deferred to Loaded.
            var grids = d.FindVisualChildren<AttachedGrid>().ToList();
            if (grids == null || grids.Count == 0)
            {
                // Declared as null first so the lambda can refer to itself when unsubscribing.
                RoutedEventHandler onLoaded = null;
                onLoaded = (s2, e2) =>
                {
                    grids = d.FindVisualChildren<AttachedGrid>().ToList();
                    if (grids == null || grids.Count == 0)
                    {
                        // Returns while still subscribed, so a later Loaded can retry the search.
                        return;
                    }
                    // Unsubscribes before updating, so the deferred handler applies the value at
                    // most once.
                    element.Loaded -= onLoaded;
                    foreach (var item in grids)
                    {
                        // Uses the value current at load time.
                        item.Visibility = GetCanShow(element) ?
                        Visibility.Visible : Visibility.Collapsed;
                    }
                };
                element.Loaded += onLoaded;
            }
            else
            {
                // For example, setting CanShow to true on a panel that holds two AttachedGrid
                // descendants makes both Visible at once.
                foreach (var item in grids)
                {
                    item.Visibility = (bool)e.NewValue ?
                    Visibility.Visible : Visibility.Collapsed;
                }
            }

        }
    }
}

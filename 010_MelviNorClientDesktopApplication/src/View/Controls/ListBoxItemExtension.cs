using System.Windows;
using System.Windows.Controls;
using System.Linq;
using MelviNor.Client.UIFramework.Helper;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// Where a list item stands in its scrolled list (ChatListBox remembers the last message shown).
    /// </summary>
    public static class ListBoxItemExtension
    {
        /// <summary>
        /// True when some part of the item lies in the visible area of the scroll viewer around it;
        /// false for an item not laid out or outside any scroll viewer.
        /// </summary>
        public static bool IsListBoxItemInViewport(this ListBoxItem item)
        {
            ScrollViewer scrollViewer = ViewHelper.GetParent<ScrollViewer>(item).FirstOrDefault();
            if (scrollViewer == null || !item.IsVisible)
            {
                return false;
            }

            Rect itemBounds = item.TransformToAncestor(scrollViewer).TransformBounds(new Rect(0, 0, item.ActualWidth, item.ActualHeight));
            Rect viewport = new Rect(0, 0, scrollViewer.ActualWidth, scrollViewer.ActualHeight);
            return viewport.IntersectsWith(itemBounds);
        }
    }
}

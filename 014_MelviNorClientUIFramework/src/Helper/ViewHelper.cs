using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace MelviNor.Client.UIFramework.Helper
{
    /// <summary>
    /// Visual tree searches and screen rectangles of elements.
    /// </summary>
    public static class ViewHelper
    {
        /// <summary>
        /// Every descendant of type T, depth first; nothing for a null root.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject root) where T : DependencyObject
        {
            if (root == null)
            {
                yield break;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(root, i);
                T match = child as T;
                if (match != null)
                {
                    yield return match;
                }

                foreach (T descendant in FindVisualChildren<T>(child))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// The first descendant of type T, or null.
        /// </summary>
        public static T GetFirstChildOfType<T>(this DependencyObject root) where T : DependencyObject
        {
            foreach (T child in FindVisualChildren<T>(root))
            {
                return child;
            }

            return null;
        }

        /// <summary>
        /// The ancestors of type T, nearest first, through the visual tree and, where an element
        /// has no visual parent, its logical parent.
        /// </summary>
        public static IEnumerable<T> GetParent<T>(DependencyObject element) where T : DependencyObject
        {
            DependencyObject current = GetParentObject(element);
            while (current != null)
            {
                T match = current as T;
                if (match != null)
                {
                    yield return match;
                }

                current = GetParentObject(current);
            }
        }

        private static DependencyObject GetParentObject(DependencyObject element)
        {
            if (element == null)
            {
                return null;
            }

            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
            {
                DependencyObject parent = VisualTreeHelper.GetParent(element);
                if (parent != null)
                {
                    return parent;
                }
            }

            return LogicalTreeHelper.GetParent(element);
        }

        /// <summary>
        /// The element's rectangle on screen in device pixels; Rect.Empty for anything that is not
        /// an element shown on screen.
        /// </summary>
        public static Rect GetControlRect(this object control)
        {
            var element = control as FrameworkElement;
            if (element == null || PresentationSource.FromVisual(element) == null)
            {
                return Rect.Empty;
            }

            Point topLeft = element.PointToScreen(new Point(0, 0));
            Point bottomRight = element.PointToScreen(new Point(element.ActualWidth, element.ActualHeight));
            return new Rect(topLeft, bottomRight);
        }
    }
}

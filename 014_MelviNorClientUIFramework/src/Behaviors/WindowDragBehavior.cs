/*
 * Lets a window be moved by dragging any element inside it. On a left-button press, the handler
 * walks up the visual tree from the attached element to the nearest Window and calls DragMove on
 * it. The handler is hooked in OnAttached and removed in OnDetaching.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace MelviNor.Client.UIFramework.Behaviors
{
    public class WindowDragBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.MouseLeftButtonDown += AssociatedObject_MouseLeftButtonDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            this.AssociatedObject.MouseLeftButtonDown -= AssociatedObject_MouseLeftButtonDown;
        }

        private void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var associatedObject = this.AssociatedObject;

            // The walk stops at the first Window ancestor or at a null parent; a parent that is
            // not a UIElement also yields null, so nothing is dragged.
            while ( associatedObject != null && !(associatedObject is Window) )
            {
                associatedObject = VisualTreeHelper.GetParent(associatedObject) as UIElement;
            }

            if ( associatedObject == null )
            {
                return;
            }

            var window = associatedObject as Window;

            if ( window == null )
            {
                return;
            }

            window.DragMove();
        }
    }
}

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MelviNor.Client.UIFramework.DragDrop
{
    /// <summary>
    /// Drag and drop through view models: an element with a DragHandler starts a drag when the
    /// pointer moves far enough with the left button down, dragging the data object the handler
    /// puts in DragInfo.InternalData; an element with a DropHandler accepts drops as the handler's
    /// DragOver allows and passes them to its Drop. Items of an ItemsControl are resolved from the
    /// container under the pointer.
    /// </summary>
    public static class DragDrop
    {
        /// <summary>
        /// Format under which the program's own dragged items travel.
        /// </summary>
        public static readonly DataFormat DefaultDataFormat = DataFormats.GetDataFormat("MelviNor.Client.UIFramework.DragDrop");

        /// <summary>
        /// Clipboard formats of files dropped from mail clients: descriptors and contents.
        /// </summary>
        public const string FileGroupDescriptorWStr = "FileGroupDescriptorW";
        public const string FileContents = "FileContents";

        public static readonly DependencyProperty DragHandlerProperty =
            DependencyProperty.RegisterAttached("DragHandler", typeof(IDragSource), typeof(DragDrop), new PropertyMetadata(null, OnDragHandlerChanged));

        public static readonly DependencyProperty DropHandlerProperty =
            DependencyProperty.RegisterAttached("DropHandler", typeof(IDropTarget), typeof(DragDrop), new PropertyMetadata(null, OnDropHandlerChanged));

        private static readonly DependencyProperty PendingDragProperty =
            DependencyProperty.RegisterAttached("PendingDrag", typeof(DragInfo), typeof(DragDrop), new PropertyMetadata(null));

        public static IDragSource GetDragHandler(DependencyObject obj)
        {
            return (IDragSource)obj.GetValue(DragHandlerProperty);
        }

        public static void SetDragHandler(DependencyObject obj, IDragSource value)
        {
            obj.SetValue(DragHandlerProperty, value);
        }

        public static IDropTarget GetDropHandler(DependencyObject obj)
        {
            return (IDropTarget)obj.GetValue(DropHandlerProperty);
        }

        public static void SetDropHandler(DependencyObject obj, IDropTarget value)
        {
            obj.SetValue(DropHandlerProperty, value);
        }

        /// <summary>
        /// The data item under the pointer: the item of the ItemsControl container that holds the
        /// element (none outside the items, e.g. on a scroll bar or column header), else the
        /// element's DataContext.
        /// </summary>
        internal static object ItemAt(UIElement owner, object originalSource)
        {
            var element = originalSource as DependencyObject;
            var itemsControl = owner as ItemsControl;
            if (itemsControl != null && element != null)
            {
                DependencyObject container = ItemsControl.ContainerFromElement(itemsControl, element);
                return container == null ? null : itemsControl.ItemContainerGenerator.ItemFromContainer(container);
            }

            var frameworkElement = originalSource as FrameworkElement;
            return frameworkElement == null ? null : frameworkElement.DataContext;
        }

        /// <summary>
        /// True once the pointer has moved past the system drag distance from the start.
        /// </summary>
        internal static bool IsDragDistance(Point start, Point current)
        {
            return System.Math.Abs(current.X - start.X) >= SystemParameters.MinimumHorizontalDragDistance
                || System.Math.Abs(current.Y - start.Y) >= SystemParameters.MinimumVerticalDragDistance;
        }

        private static void OnDragHandlerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as UIElement;
            if (element == null)
            {
                return;
            }

            element.PreviewMouseLeftButtonDown -= OnDragSourceMouseDown;
            element.PreviewMouseMove -= OnDragSourceMouseMove;
            element.PreviewMouseLeftButtonUp -= OnDragSourceMouseUp;
            if (e.NewValue != null)
            {
                element.PreviewMouseLeftButtonDown += OnDragSourceMouseDown;
                element.PreviewMouseMove += OnDragSourceMouseMove;
                element.PreviewMouseLeftButtonUp += OnDragSourceMouseUp;
            }
        }

        private static void OnDragSourceMouseDown(object sender, MouseButtonEventArgs e)
        {
            var element = (UIElement)sender;
            element.SetValue(PendingDragProperty, new DragInfo(ItemAt(element, e.OriginalSource), e.GetPosition(element)));
        }

        private static void OnDragSourceMouseUp(object sender, MouseButtonEventArgs e)
        {
            ((UIElement)sender).ClearValue(PendingDragProperty);
        }

        private static void OnDragSourceMouseMove(object sender, MouseEventArgs e)
        {
            var element = (UIElement)sender;
            var dragInfo = (DragInfo)element.GetValue(PendingDragProperty);
            if (dragInfo == null || e.LeftButton != MouseButtonState.Pressed || !IsDragDistance(dragInfo.DragStartPosition, e.GetPosition(element)))
            {
                return;
            }

            element.ClearValue(PendingDragProperty);
            GetDragHandler(element).StartDrag(dragInfo);
            if (dragInfo.InternalData != null)
            {
                System.Windows.DragDrop.DoDragDrop(element, dragInfo.InternalData, DragDropEffects.Move | DragDropEffects.Copy);
            }
        }

        private static void OnDropHandlerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as UIElement;
            if (element == null)
            {
                return;
            }

            element.DragEnter -= OnDragOver;
            element.DragOver -= OnDragOver;
            element.Drop -= OnDrop;
            if (e.NewValue != null)
            {
                element.AllowDrop = true;
                element.DragEnter += OnDragOver;
                element.DragOver += OnDragOver;
                element.Drop += OnDrop;
            }
        }

        private static void OnDragOver(object sender, DragEventArgs e)
        {
            var dropInfo = new DropInfo(e.Data);
            GetDropHandler((UIElement)sender).DragOver(dropInfo);
            e.Effects = dropInfo.Effects;
            e.Handled = true;
        }

        private static void OnDrop(object sender, DragEventArgs e)
        {
            var dropInfo = new DropInfo(e.Data);
            GetDropHandler((UIElement)sender).Drop(dropInfo);
            e.Effects = dropInfo.Effects;
            e.Handled = true;
        }
    }
}

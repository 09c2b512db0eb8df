using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MelviNor.Client.UIFramework.DragDrop
{
    /// <summary>
    /// Reordering within one list: elements that carry the same group (attached property Group)
    /// can be dragged onto one another. On a drop the group's DropCommand is given the dragged
    /// element's and the target element's DataContext and how far the pointer moved, measured in
    /// ParentDragDropContainer; the command is run with the group as sender when it can execute.
    /// </summary>
    public class DragDropGroup : DependencyObject
    {
        public static readonly DependencyProperty DropCommandProperty =
            DependencyProperty.Register("DropCommand", typeof(DropCommand), typeof(DragDropGroup), new PropertyMetadata(null));

        public static readonly DependencyProperty ParentDragDropContainerProperty =
            DependencyProperty.Register("ParentDragDropContainer", typeof(Panel), typeof(DragDropGroup), new PropertyMetadata(null));

        public static readonly DependencyProperty GroupProperty =
            DependencyProperty.RegisterAttached("Group", typeof(DragDropGroup), typeof(DragDropGroup), new PropertyMetadata(null, OnGroupChanged));

        private static readonly DependencyProperty DragStartProperty =
            DependencyProperty.RegisterAttached("DragStart", typeof(Point?), typeof(DragDropGroup), new PropertyMetadata(null));

        private static readonly string ItemFormat = typeof(DragDropGroup).FullName;

        public DropCommand DropCommand
        {
            get { return (DropCommand)GetValue(DropCommandProperty); }
            set { SetValue(DropCommandProperty, value); }
        }

        /// <summary>
        /// The panel that holds the list; drop offsets are measured in it.
        /// </summary>
        public Panel ParentDragDropContainer
        {
            get { return (Panel)GetValue(ParentDragDropContainerProperty); }
            set { SetValue(ParentDragDropContainerProperty, value); }
        }

        public static DragDropGroup GetGroup(DependencyObject obj)
        {
            return (DragDropGroup)obj.GetValue(GroupProperty);
        }

        public static void SetGroup(DependencyObject obj, DragDropGroup value)
        {
            obj.SetValue(GroupProperty, value);
        }

        private static void OnGroupChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;
            if (element == null)
            {
                return;
            }

            element.PreviewMouseLeftButtonDown -= OnMouseDown;
            element.PreviewMouseMove -= OnMouseMove;
            element.DragOver -= OnDragOver;
            element.Drop -= OnDrop;
            if (e.NewValue != null)
            {
                element.AllowDrop = true;
                element.PreviewMouseLeftButtonDown += OnMouseDown;
                element.PreviewMouseMove += OnMouseMove;
                element.DragOver += OnDragOver;
                element.Drop += OnDrop;
            }
        }

        private IInputElement MeasuringElement(FrameworkElement element)
        {
            return (IInputElement)ParentDragDropContainer ?? Window.GetWindow(element);
        }

        private static void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var element = (FrameworkElement)sender;
            element.SetValue(DragStartProperty, e.GetPosition(GetGroup(element).MeasuringElement(element)));
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var start = (Point?)element.GetValue(DragStartProperty);
            DragDropGroup group = GetGroup(element);
            if (start == null || e.LeftButton != MouseButtonState.Pressed || !DragDrop.IsDragDistance(start.Value, e.GetPosition(group.MeasuringElement(element))))
            {
                return;
            }

            var data = new DataObject(ItemFormat, element);
            System.Windows.DragDrop.DoDragDrop(element, data, DragDropEffects.Move);
            element.ClearValue(DragStartProperty);
        }

        /// <summary>
        /// The parameter for dropping the dragged element of this group on target, or null when
        /// the data is not an element of the same group.
        /// </summary>
        private static DropCommandParameter CreateParameter(FrameworkElement target, DragEventArgs e)
        {
            var source = e.Data.GetData(ItemFormat) as FrameworkElement;
            DragDropGroup group = GetGroup(target);
            if (source == null || group == null || GetGroup(source) != group || group.DropCommand == null)
            {
                return null;
            }

            var start = (Point?)source.GetValue(DragStartProperty);
            Point end = e.GetPosition(group.MeasuringElement(target));
            Point? offset = start.HasValue ? new Point(end.X - start.Value.X, end.Y - start.Value.Y) : (Point?)null;
            return new DropCommandParameter(source.DataContext, target.DataContext, offset);
        }

        private static void OnDragOver(object sender, DragEventArgs e)
        {
            var target = (FrameworkElement)sender;
            DropCommandParameter parameter = CreateParameter(target, e);
            e.Effects = parameter != null && GetGroup(target).DropCommand.CanExecute(GetGroup(target), parameter) ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        private static void OnDrop(object sender, DragEventArgs e)
        {
            var target = (FrameworkElement)sender;
            DropCommandParameter parameter = CreateParameter(target, e);
            DragDropGroup group = GetGroup(target);
            if (parameter != null && group.DropCommand.CanExecute(group, parameter))
            {
                group.DropCommand.Execute(group, parameter);
            }

            e.Handled = true;
        }
    }

    /// <summary>
    /// What a DragDropGroup runs on a drop: canExecute decides whether the drop is allowed
    /// (always, when none is given), executed does it.
    /// </summary>
    public class DropCommand
    {
        private readonly DropCommandExecutedDelegate executed;
        private readonly DropCommandCanExecuteDelegate canExecute;

        public DropCommand(DropCommandExecutedDelegate executed, DropCommandCanExecuteDelegate canExecute = null)
        {
            this.executed = executed;
            this.canExecute = canExecute;
        }

        public bool CanExecute(object sender, DropCommandParameter parameter)
        {
            return canExecute == null || canExecute(sender, parameter);
        }

        public void Execute(object sender, DropCommandParameter parameter)
        {
            executed(sender, parameter);
        }
    }
}

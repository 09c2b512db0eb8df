using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MelviNor.Client.UIFramework.DragDrop
{
    /// <summary>
    /// Reordering within one list: elements that carry the same group (attached property Group)
    /// take drops of one another's items, dragged by the list's DragDrop.DragHandler under
    /// DragDrop.DefaultDataFormat. On a drop the group's DropCommand is given the dragged item (the
    /// DataContext of the group's element last pressed), the target element's DataContext and how
    /// far the pointer moved, measured in ParentDragDropContainer; the command is run with the
    /// group as sender when it can execute. Other drops pass on to the elements below.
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

        private FrameworkElement pressed;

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
            element.DragOver -= OnDragOver;
            element.Drop -= OnDrop;
            if (e.NewValue != null)
            {
                element.AllowDrop = true;
                element.PreviewMouseLeftButtonDown += OnMouseDown;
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
            DragDropGroup group = GetGroup(element);
            group.pressed = element;
            element.SetValue(DragStartProperty, e.GetPosition(group.MeasuringElement(element)));
        }

        /// <summary>
        /// The parameter for dropping the dragged element of this group on target, or null when
        /// the data is not the item of the group's element last pressed.
        /// </summary>
        private static DropCommandParameter CreateParameter(FrameworkElement target, DragEventArgs e)
        {
            DragDropGroup group = GetGroup(target);
            FrameworkElement source = group == null ? null : group.pressed;
            object item = e.Data.GetDataPresent(DragDrop.DefaultDataFormat.Name) ? e.Data.GetData(DragDrop.DefaultDataFormat.Name) : null;
            if (source == null || item == null || source.DataContext != item || group.DropCommand == null)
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
            if (parameter == null)
            {
                return;
            }

            e.Effects = GetGroup(target).DropCommand.CanExecute(GetGroup(target), parameter) ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        private static void OnDrop(object sender, DragEventArgs e)
        {
            var target = (FrameworkElement)sender;
            DropCommandParameter parameter = CreateParameter(target, e);
            DragDropGroup group = GetGroup(target);
            if (parameter == null)
            {
                return;
            }

            if (group.DropCommand.CanExecute(group, parameter))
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

/*
 * Turns a press-and-drag on the attached element into a command call. A left mouse button press or
 * a touch down stores the press point relative to the element and sets a pressed flag. Any mouse
 * button release or touch lift clears the flag. While the flag is set, each mouse move compares
 * the pointer with the stored point. Once the pointer has moved more than DRAG_SIZE on either
 * axis, Command runs with CommandParameter if CanExecute allows.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace MelviNor.Client.Desktop.Application.MVVM
{
    public class MouseDownAndMoveBehavior : Behavior<UIElement>
    {

        /// <summary>
        /// Press point in the attached element's own coordinates, so it can be compared directly
        /// with later GetPosition calls on the same element.
        /// </summary>
        private Point mouseDownPoint;
        private UIElement target;
        /// <summary>
        /// Set by a left-button or touch down and cleared by any mouse button up or touch up; mouse
        /// moves do nothing while it is false.
        /// </summary>
        private bool mouseDown;
        /// <summary>
        /// Per-axis threshold with a strict comparison: pressing at (10,10) and moving to (61,10)
        /// fires because 51 &gt; 50, while moving to (60,10) does not.
        /// </summary>
        private const int DRAG_SIZE = 50;

        /// <summary>
        /// Identifies the <see cref="Command" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
                DependencyProperty.Register("Command", typeof(ICommand), typeof(MouseDownAndMoveBehavior));

        /// <summary>
        /// Identifies the <see cref="CommandParameter" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
                DependencyProperty.Register("CommandParameter", typeof(Object), typeof(MouseDownAndMoveBehavior));

        /// <summary>
        /// Gets or sets the command.
        /// </summary>
        /// <value>The command.</value>
        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the command parameter.
        /// </summary>
        /// <value>The command parameter.</value>
        public Object CommandParameter
        {
            get
            {
                return GetValue(CommandParameterProperty);
            }
            set
            {
                SetValue(CommandParameterProperty, value);
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.MouseLeftButtonDown += AssociatedObject_MouseLeftButtonDown;
            this.AssociatedObject.MouseMove += AssociatedObject_MouseMove;
            this.AssociatedObject.MouseUp += AssociatedObject_MouseUp;

            this.AssociatedObject.TouchDown += AssociatedObject_TouchDown;
            this.AssociatedObject.TouchUp += AssociatedObject_TouchUp;
        }

        private void AssociatedObject_MouseUp(object sender, MouseButtonEventArgs e)
        {
            mouseDown = false;
        }

        private void AssociatedObject_TouchUp(object sender, TouchEventArgs e)
        {
            mouseDown = false;
        }

        private void AssociatedObject_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDown)
            {
                target = this.AssociatedObject;

                var mousePos = e.GetPosition(target);
                // The flag stays set after Execute, so every further move beyond the threshold
                // before release calls the command again.
                if ((Math.Abs(mouseDownPoint.X - mousePos.X) > DRAG_SIZE) ||
                     (Math.Abs(mouseDownPoint.Y - mousePos.Y) > DRAG_SIZE))
                {
                    if (Command.CanExecute(CommandParameter))
                    {
                        Command.Execute(CommandParameter);
                    }
                }
            }
        }

        private void AssociatedObject_TouchDown(object sender, TouchEventArgs e)
        {
            mouseDown = true;
            target = this.AssociatedObject;
            // The touch point is taken relative to the same element as the mouse path, so both
            // kinds of press feed the same comparison in MouseMove.
            mouseDownPoint = new Point(e.GetTouchPoint(target).Position.X, e.GetTouchPoint(target).Position.Y);
        }

        private void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mouseDown = true;
            target = this.AssociatedObject;
            mouseDownPoint = e.GetPosition(target);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            // Removes the same five handlers added in OnAttached, so the element stops driving the
            // command.
            this.AssociatedObject.MouseLeftButtonDown -= AssociatedObject_MouseLeftButtonDown;
            this.AssociatedObject.MouseMove -= AssociatedObject_MouseMove;
            this.AssociatedObject.MouseUp -= AssociatedObject_MouseUp;
            this.AssociatedObject.TouchDown -= AssociatedObject_TouchDown;
            this.AssociatedObject.TouchUp -= AssociatedObject_TouchUp;
        }
    }
}

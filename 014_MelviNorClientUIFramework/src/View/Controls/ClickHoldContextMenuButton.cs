/*
 * Turns a press of the left mouse button into either a click or a hold, using a timer created on
 * each press. If the button is released before MillisecondsToWait elapses, the timer is still
 * running, so the release runs Command with CommandParameter. If the timer ticks first, the tick
 * opens the button's ContextMenu and discards the timer, so the later release finds no timer and
 * runs nothing. With the default of 1000 ms, a release at 400 ms runs the command, and holding for
 * a full second opens the menu.
 */
using log4net;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace MelviNor.Client.UIFramework.View.Controls
{
    public class ClickHoldContextMenuButton : Button
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public static readonly DependencyProperty ClickAndHoldCommandProperty = DependencyProperty.Register("ClickAndHoldCommand", typeof(ICommand), typeof(ClickHoldContextMenuButton), new UIPropertyMetadata(null));
        /// <summary>
        /// Hold duration in milliseconds, used as the timer interval on each press; the default is
        /// 1000.
        /// </summary>
        public static readonly DependencyProperty MillisecondsToWaitProperty = DependencyProperty.Register("MillisecondsToWait", typeof(int), typeof(ClickHoldContextMenuButton), new PropertyMetadata(1000));

        /// <summary>
        /// Holds a timer only between a press and either the release or the first tick;
        /// ResetAndRemoveTimer sets it back to null.
        /// </summary>
        public DispatcherTimer Timer { get; set; }
        public ICommand ClickAndHoldCommand
        {
            get { return (ICommand)GetValue(ClickAndHoldCommandProperty); }
            set { SetValue(ClickAndHoldCommandProperty, value); }
        }

        public int MillisecondsToWait
        {
            get { return (int)GetValue(MillisecondsToWaitProperty); }
            set { SetValue(MillisecondsToWaitProperty, value); }
        }

        public ClickHoldContextMenuButton()
        {
            PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
            PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
        }

        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Timer == null)
                return;

            // The state is read before the reset, because the reset disables the timer and this
            // check would then always be false.
            var enabled = Timer.IsEnabled;
            ResetAndRemoveTimer();
            if (enabled && Command != null)
            {
                Command.Execute(CommandParameter);
            }

            // Marking the preview release handled keeps the bubbling release from ordinary
            // handlers, so the command runs only from the line above.
            e.Handled = true;
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any timer left from an earlier press is dropped first, so a new press restarts the
            // count instead of adding a second Tick handler.
            ResetAndRemoveTimer();
            Timer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher)
            {
                Interval = TimeSpan.FromMilliseconds(MillisecondsToWait)
            };
            Timer.Tick += Timer_Tick;
            Timer.IsEnabled = true;
            Timer.Start();
            e.Handled = true;
        }

        /// <summary>
        /// Fires at most once per press, because the handler removes the timer right after opening
        /// the menu.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            ContextMenu.PlacementTarget = this;
            ContextMenu.IsOpen = true;
            ResetAndRemoveTimer();
        }

        private void ResetAndRemoveTimer()
        {
            if (Timer == null)
                return;
            Timer.Tick -= Timer_Tick;
            Timer.IsEnabled = false;
            Timer.Stop();
            Timer = null;
        }
    }
}

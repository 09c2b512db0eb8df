using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// Control created for auto closing functionality.
    /// </summary>
    public class BaseMenuControl : UserControl
    {
        // Value of MouseOver state.
        private bool isMouseOver = false;

        // Value used for auto closing.
        private Storyboard autoCloseStoryboard;

        /// <summary>
        /// Constructor of the base class.
        /// </summary>
        public BaseMenuControl()
        {
            // Logs the runtime type and hash code so that each menu instance can be followed
            // through its auto-close lifecycle in the log.
            App.logger.InfoFormat($"{GetType()}: {GetHashCode()} ctr");

            // The handlers stay attached for the control's life, so a control that is unloaded
            // and then loaded again restarts auto close.
            Loaded += BaseMenuControl_Loaded;
            Unloaded += BaseMenuControl_Unloaded;

            MouseEnter += BaseMenuControl_MouseEnter;
            MouseLeave += BaseMenuControl_MouseLeave;
            
            // Touch has no handler that pauses the timer; a touch release only resumes it.
            TouchUp += BaseMenuControl_TouchUp;

            StylusUp += BaseMenuControl_StylusUp;
            StylusOutOfRange += BaseMenuControl_StylusOutOfRange;
        }

        /// <summary>
        /// Dependency property that tells if Storyboard is running or not.
        /// </summary>
        public static readonly DependencyProperty IsStoryboardRunningProperty = DependencyProperty.Register("IsStoryboardRunning", typeof(bool), typeof(BaseMenuControl), new PropertyMetadata(false));

        /// <summary>
        /// Is Storyboard Running property bound to the view model.
        /// </summary>
        public bool IsStoryboardRunning
        {
            get { return (bool)GetValue(IsStoryboardRunningProperty); }
            set { SetValue(IsStoryboardRunningProperty, value); }
        }

        /// <summary>
        /// The command executed when the auto close has been completed.
        /// </summary>
        public static readonly DependencyProperty AutoCloseCompletedActionProperty = DependencyProperty.Register("AutoCloseCompletedAction", typeof(ICommand), typeof(BaseMenuControl));

        /// <summary>
        /// Gets or sets command action executed when auto close occurs.
        /// </summary>
        public ICommand AutoCloseCompletedAction
        {
            get { return (ICommand)GetValue(AutoCloseCompletedActionProperty); }
            set { SetValue(AutoCloseCompletedActionProperty, value); }
        }

        /// <summary>
        /// Dependency property of IsAutoClose.
        /// </summary>
        public static readonly DependencyProperty IsAutoCloseProperty = DependencyProperty.RegisterAttached("IsAutoClose", typeof(bool), typeof(BaseMenuControl), new PropertyMetadata(false, IsAutoCloseChanged));

        /// <summary>
        /// Gets or Sets if we need to do Auto close or not..
        /// </summary>
        public bool IsAutoClose
        {
            get { return (bool)GetValue(IsAutoCloseProperty); }
            set { SetValue(IsAutoCloseProperty, value); }
        }

        /// <summary>
        /// If IsAutoClose change, subscribe to the user control.
        /// </summary>
        /// <param name="d">Instance of the dependency object.</param>
        /// <param name="e">Old value and New value of dependency property.</param>
        private static void IsAutoCloseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered as attached, so this cast throws if it is set on anything
            // other than a BaseMenuControl.
            var BaseMenufastInviteVM = (BaseMenuControl)d;

            // Check if the control is already loaded.
            if (BaseMenufastInviteVM.IsLoaded == false)
            {
                return;
            }

            if (BaseMenufastInviteVM.IsAutoClose == true)
            {
                BaseMenufastInviteVM.AutoCloseMethod();
            }
            else
            {
                BaseMenufastInviteVM.CancelAutoClose();
            }
        }

        /// <summary>
        /// Dependency property of IsMainMenuMouseTouchEnterAutoClose.
        /// </summary>
        public static readonly DependencyProperty IsMainMenuMouseTouchEnterAutoCloseProperty = DependencyProperty.RegisterAttached("IsMainMenuMouseTouchEnterAutoClose", typeof(bool), typeof(BaseMenuControl), new PropertyMetadata(false, IsMainMenuMouseTouchEnterAutoCloseChanged));

        /// <summary>
        /// Gets or Sets if we need to do Auto close or not for the Sidebar.
        /// </summary>
        public bool IsMainMenuMouseTouchEnterAutoClose
        {
            get { return (bool)GetValue(IsMainMenuMouseTouchEnterAutoCloseProperty); }
            set { SetValue(IsMainMenuMouseTouchEnterAutoCloseProperty, value); }
        }

        /// <summary>
        /// If IsMainMenuMouseTouchEnterAutoClose change, subscribe or unsubscribe to the event of the user control for auto close.
        /// </summary>
        /// <param name="d">Instance of the dependency object.</param>
        /// <param name="e">Old value and New value of dependency property.</param>
        private static void IsMainMenuMouseTouchEnterAutoCloseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var BaseMenufastInviteVM = (BaseMenuControl)d;

            // Check if the control is already loaded.
            if (BaseMenufastInviteVM.IsLoaded == false)
            {
                return;
            }

            // True pauses the running timer and false resumes it; this property does not track
            // pointer state.
            if ((bool)e.NewValue == true)
            {
                BaseMenufastInviteVM.PauseAutoClose();
            }
            else
            {
                BaseMenufastInviteVM.ResumeAutoClose();
            }
        }
        /// <summary>
        /// Actions in runtime of PC, when the control has been loaded.
        /// </summary>
        /// <param name="sender">Object value of sender.</param>
        /// <param name="e">Route value of event.</param>
        private void BaseMenuControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts the ten-second countdown when the control is loaded with IsAutoClose already
            // true.
            if (this.IsAutoClose == true)
            {
                this.AutoCloseMethod();
            }
        }

        /// <summary>
        /// Actions in runtime of PC, when the control is unloaded.
        /// </summary>
        /// <param name="sender">Object value of sender.</param>
        /// <param name="e">Route value of event.</param>
        private void BaseMenuControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stops and drops the storyboard so that its Completed event cannot fire on a control
            // that has been unloaded; Loaded starts a new one while IsAutoClose is set.
            this.ResetStoryboard();
        }

        /// <summary>
        /// Define Actions to do when auto close is Completed.
        /// </summary>
        /// <param name="sender">Object value of sender.</param>
        /// <param name="e">Route value of event.</param>
        private void AutoCloseStoryboard_Completed(object sender, EventArgs e)
        {
            // With no command bound, the storyboard finishes without any effect and without
            // writing a log entry.
            if (this.AutoCloseCompletedAction != null)
            {
                App.logger.InfoFormat($"{this.GetType()} AutoCloseStoryboard_Completed");

                // The command always receives a null parameter.
                this.AutoCloseCompletedAction.Execute(null);
            }
        }

        #region MouseEnter/Leave

        /// <summary>
        /// Define actions to run when mouse is over the UI Control.
        /// </summary>
        /// <param name="sender">Object value of sender.</param>
        /// <param name="e">Route value of event.</param>
        private void BaseMenuControl_MouseEnter(object sender, MouseEventArgs e)
        {
            App.logger.InfoFormat($"{this.GetType()} MouseEnter");
            SetIsMouseOver(true);
        }

        /// <summary>
        /// Define actions to run when mouse is out of the UI Control.
        /// </summary>
        /// <param name="sender">Object value of sender.</param>
        /// <param name="e">Route value of event.</param>
        private void BaseMenuControl_MouseLeave(object sender, MouseEventArgs e)
        {
            App.logger.InfoFormat($"{this.GetType()} MouseLeave");
            SetIsMouseOver(false);
        }

        #endregion MouseEnter/Leave

        #region Touch Enter/Leave

        /// <summary>
        /// Define actions to run when touch is up to the UI Control.
        /// </summary>
        /// <param name="sender">Object value of sender.</param>
        /// <param name="e">Route value of event.</param>
        private void BaseMenuControl_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
        {
            App.logger.InfoFormat($"{this.GetType()} TouchUp");
            // Touch lift is handled like the pointer leaving, so the countdown resumes once a
            // finger is released.
            SetIsMouseOver(false);
        }

        #endregion Touch Enter/Leave

        #region Stylus Up/Out of range

        /// <summary>
        /// Define actions to run when stylus is up or pen is used for the UI Control.
        /// </summary>
        /// <param name="sender">Object value of sender.</param>
        /// <param name="e">Route value of event.</param>
        private void BaseMenuControl_StylusUp(object sender, StylusEventArgs e)
        {
            // Stylus events raised without a device are ignored.
            if (e.StylusDevice == null)
            {
                return;
            }

            // Touch input also arrives as stylus events; those are skipped here so that TouchUp
            // alone handles touch.
            if (e.StylusDevice.TabletDevice.Type == TabletDeviceType.Touch)
            {
                return;
            }

            App.logger.InfoFormat($"{this.GetType()} StylusUp");

            SetIsMouseOver(false);
        }

        /// <summary>
        /// Define actions to run when stylus is out of range of the UI control.
        /// </summary>
        /// <param name="sender">Object value of sender.</param>
        /// <param name="e">Route value of event.</param>
        private void BaseMenuControl_StylusOutOfRange(object sender, StylusEventArgs e)
        {
            if (e.StylusDevice == null)
            {
                return;
            }

            if (e.StylusDevice.TabletDevice.Type == TabletDeviceType.Touch)
            {
                return;
            }

            App.logger.InfoFormat($"{this.GetType()} StylusOutOfRange");

            SetIsMouseOver(false);
            // Marked as handled so that parent elements do not also react to the pen leaving
            // range.
            e.Handled = true;
        }

        #endregion Stylus Up/Out of range

        /// <summary>
        /// Set Properties if mouse is over.
        /// </summary>
        /// <param name="isEnter">If mouse enters or leaves the Control.</param>
        private void SetIsMouseOver(bool isEnter)
        {
            // isMouseOver is recorded so that a storyboard started while the pointer is inside
            // begins in a paused state.
            if (isEnter == true)
            {
                PauseAutoClose();

                isMouseOver = true;
            }
            else
            {
                ResumeAutoClose();

                isMouseOver = false;
            }
        }

        /// <summary>
        /// Auto close method to add to each UI Control.
        /// </summary>
        public void AutoCloseMethod()
        {
            // Failures are logged and swallowed, so a menu that cannot build its timer stays open
            // without throwing.
            try
            {
                App.logger.InfoFormat($"{this.GetType()} AutoCloseMethod");
                // Create Storyboard for auto close feature.
                autoCloseStoryboard = new Storyboard();

                // Calling this again replaces the field without stopping or unhooking the earlier
                // storyboard, so that earlier storyboard can still complete and execute the
                // command.
                AutoCloseAddEvent();

                // Storyboard duration is 10 seconds.
                TimeSpan duration = TimeSpan.FromSeconds(10);

                // Keep the storyboard running for its duration before auto close is triggered.
                BooleanAnimationUsingKeyFrames booleanKeyFrames = new BooleanAnimationUsingKeyFrames();

                // A single key frame with a ten-second Duration works as a timer; Completed fires
                // once those ten seconds of unpaused time have elapsed.
                booleanKeyFrames.Duration = duration;

                Storyboard.SetTarget(booleanKeyFrames, this);
                Storyboard.SetTargetProperty(booleanKeyFrames, new PropertyPath(IsStoryboardRunningProperty));
                DiscreteBooleanKeyFrame pauseKeyFrame = new DiscreteBooleanKeyFrame(true);
                booleanKeyFrames.KeyFrames.Add(pauseKeyFrame);

                autoCloseStoryboard.Children.Add(booleanKeyFrames);

                // With Stop, IsStoryboardRunning returns to its base value of false when the timer
                // ends.
                autoCloseStoryboard.FillBehavior = FillBehavior.Stop;

                // Making it controllable (true) is required for the later Pause, Resume, Stop and
                // Remove calls that are made against this control.
                autoCloseStoryboard.Begin(this, true);

                // The pointer may already be over the menu when the timer is created, in which
                // case it must begin paused.
                if (this.isMouseOver == true)
                {
                    App.logger.InfoFormat($"{this.GetType()} AutoCloseMethod isMouseOver");
                    this.autoCloseStoryboard.Pause(this);
                }
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat($"{this.GetType()} Failed to create Auto Close: {ex.Message} \r\n -->{ex.StackTrace}");
            }
        }

        /// <summary>
        /// Add Storyboard_Completed event for the auto close.
        /// </summary>
        private void AutoCloseAddEvent()
        {
            autoCloseStoryboard.Completed += AutoCloseStoryboard_Completed;
        }

        /// <summary>
        /// Remove Storyboard_Completed event from the auto close action.
        /// </summary>
        private void AutoCloseRemoveEvent()
        {
            autoCloseStoryboard.Completed -= AutoCloseStoryboard_Completed;
        }

        /// <summary>
        /// Reset Event and storyboard for the auto close.
        /// </summary>
        private void ResetStoryboard()
        {
            try
            {
                if (this.autoCloseStoryboard == null)
                {
                    return;
                }

                App.logger.InfoFormat($"{this.GetType()} ResetStoryboard");

                // The event is detached first so that Stop cannot lead to the close command
                // running.
                this.AutoCloseRemoveEvent();

                this.autoCloseStoryboard.Stop(this);
                // Remove releases the animation clock that Begin attached to this control.
                this.autoCloseStoryboard.Remove(this);

                this.autoCloseStoryboard = null;
            }
            catch (Exception ex)
            {
                App.logger.InfoFormat($"{this.GetType()} Failed to ResetStoryboard: {ex.Message} \r\n {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Cancel the current auto close storyboard.
        /// </summary>
        public void CancelAutoClose()
        {
            App.logger.InfoFormat($"{this.GetType()} CancelAutoClose");

            if (this.autoCloseStoryboard == null)
            {
                return;
            }

            this.ResetStoryboard();
        }

        /// <summary>
        /// Pause or Stop the auto close storyboard.
        /// </summary>
        public void PauseAutoClose()
        {
            if (this.autoCloseStoryboard != null)
            {
                App.logger.InfoFormat($"{this.GetType()} PauseAutoClose");

                // These calls do nothing when auto close was never started or has already been
                // reset.
                this.autoCloseStoryboard.Pause(this);
            }
        }

        /// <summary>
        /// Do not Pause or Stop the current auto close storyboard.
        /// </summary>
        public void ResumeAutoClose()
        {
            if (this.autoCloseStoryboard != null)
            {
                App.logger.InfoFormat($"{this.GetType()} ResumeAutoClose");

                this.autoCloseStoryboard.Resume(this);
            }
        }
    }
}

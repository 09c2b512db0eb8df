/*
 * Presents a modal choice when leaving a meeting and turns the user's pick into one
 * LeaveDialogResult, delivered through a task. The constructor wires Click and Return-key handlers
 * on five named buttons, plus the force-close event. Whichever of these fires first detaches the
 * whole set and completes a single TaskCompletionSource, so later input cannot change the answer.
 * WaitForButtonPressAsync only hands out that task and moves focus to Cancel, so a result chosen
 * before it is called is still returned. Three boolean dependency properties, each defaulting to
 * true, carry flags named after the end-related buttons.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Utilities;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// Closes the generic BaseMessageDialog over LeaveDialogResult, so the dialog's awaited value
    /// is a leave choice rather than a MessageDialogResult. It adds no behaviour beyond forwarding
    /// the constructor arguments.
    /// </summary>
    public abstract class BaseLeaveDialog : BaseMessageDialog<LeaveDialogResult>
    {
        protected BaseLeaveDialog(TOWindow owningWindow, MetroDialogSettings settings)
            : base(owningWindow, settings)
        { }
    }

    public partial class LeaveDialog : BaseLeaveDialog
    {
        /// <summary>
        /// Single source of the dialog's answer, created with the instance, so one dialog yields at
        /// most one result. Every handler uses TrySetResult, so a second completion is ignored
        /// instead of throwing.
        /// </summary>
        private readonly TaskCompletionSource<LeaveDialogResult> tcs = new TaskCompletionSource<LeaveDialogResult>();

        /// <summary>
        /// Registered with a default of true, like the two properties below, so all three flags
        /// read true until something sets them.
        /// </summary>
        public static readonly DependencyProperty ShowEndProperty =
            DependencyProperty.Register("ShowEnd", typeof(bool), typeof(LeaveDialog), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowEndAndDeleteProperty =
            DependencyProperty.Register("ShowEndAndDelete", typeof(bool), typeof(LeaveDialog), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowEndAndObsoleteButtonProperty =
            DependencyProperty.Register("ShowEndAndObsolete", typeof(bool), typeof(LeaveDialog), new PropertyMetadata(true));

        public bool ShowEnd
        {
            set => SetValue(ShowEndProperty, value);
            get => (bool)GetValue(ShowEndProperty);
        }

        public bool ShowEndAndDelete
        {
            set => SetValue(ShowEndAndDeleteProperty, value);
            get => (bool)GetValue(ShowEndAndDeleteProperty);
        }

        public bool ShowEndAndObsoleteButton
        {
            set => SetValue(ShowEndAndObsoleteButtonProperty, value);
            get => (bool)GetValue(ShowEndAndObsoleteButtonProperty);
        }

        /// <summary>
        /// Button captions come from the localized Strings resources. The dialog animates when
        /// shown but not when hidden.
        /// </summary>
        public LeaveDialog(TOWindow parentWindow)
            : base(parentWindow, new MetroDialogSettings
            {
                AnimateShow = true,
                AnimateHide = false,
                AffirmativeButtonText = Strings.ButtonContent_Leave,
                NegativeButtonText = Strings.CancelButtonText,
                FirstAuxiliaryButtonText = Strings.ButtonContent_EndMeeting,
                SecondAuxiliaryButtonText = Strings.ButtonContent_EndAndDeleteMeeting
            })
        {
            // Must run before CreateHandlers, because the generated InitializeComponent fills in
            // the PART_ button fields; subscribing earlier would dereference null.
            InitializeComponent();

            CreateHandlers();
        }

        #region Button events

        /// <summary>
        /// Exact mirror of CreateHandlers. Any button added there must also be removed here, or it
        /// stays subscribed after the dialog has answered.
        /// </summary>
        private void cleanUpHandlers()
        {
            PART_CancelButton.KeyDown -= PART_CancelButton_KeyDown;
            PART_LeaveButton.KeyDown -= PART_LeaveButton_KeyDown;
            PART_EndButton.KeyDown -= PART_EndButton_KeyDown;
            PART_EndAndDeleteButton.KeyDown -= PART_EndAndDeleteButton_KeyDown;
            PART_EndAndObsoleteButton.KeyDown -= PART_EndAndObsoleteButton_KeyDown;
            PART_CancelButton.Click -= PART_CancelButton_Click;
            PART_LeaveButton.Click -= PART_LeaveButton_Click;
            PART_EndButton.Click -= PART_EndButton_Click;
            PART_EndAndDeleteButton.Click -= PART_EndAndDeleteButton_Click;
            PART_EndAndObsoleteButton.Click -= PART_EndAndObsoleteButton_Click;
            OnRequestForceClosed -= LeaveDialog_OnRequestForceClosed;
        }

        private void CreateHandlers()
        {
            PART_CancelButton.KeyDown += PART_CancelButton_KeyDown;
            PART_LeaveButton.KeyDown += PART_LeaveButton_KeyDown;
            PART_EndButton.KeyDown += PART_EndButton_KeyDown;
            PART_EndAndDeleteButton.KeyDown += PART_EndAndDeleteButton_KeyDown;
            PART_EndAndObsoleteButton.KeyDown += PART_EndAndObsoleteButton_KeyDown;
            PART_CancelButton.Click += PART_CancelButton_Click;
            PART_LeaveButton.Click += PART_LeaveButton_Click;
            PART_EndButton.Click += PART_EndButton_Click;
            PART_EndAndDeleteButton.Click += PART_EndAndDeleteButton_Click;
            PART_EndAndObsoleteButton.Click += PART_EndAndObsoleteButton_Click;
            OnRequestForceClosed += LeaveDialog_OnRequestForceClosed;
        }

        /// <summary>
        /// Only Return completes the dialog; other keys fall through and the event is not marked
        /// handled. The same pattern repeats for the other four buttons, each with its own result.
        /// </summary>
        private void PART_CancelButton_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                cleanUpHandlers();
                tcs.TrySetResult(LeaveDialogResult.Cancel);
            }
        }

        private void PART_LeaveButton_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                cleanUpHandlers();
                tcs.TrySetResult(LeaveDialogResult.Leave);
            }
        }

        private void PART_EndButton_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                cleanUpHandlers();
                tcs.TrySetResult(LeaveDialogResult.End);
            }
        }

        private void PART_EndAndDeleteButton_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                cleanUpHandlers();
                tcs.TrySetResult(LeaveDialogResult.EndAndDelete);
            }
        }

        private void PART_EndAndObsoleteButton_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                cleanUpHandlers();
                tcs.TrySetResult(LeaveDialogResult.EndAndObsolete);
            }
        }

        /// <summary>
        /// Marking the click handled stops it bubbling to ancestors of the dialog once the result
        /// is set; the other four click handlers do the same.
        /// </summary>
        private void PART_CancelButton_Click(object sender, RoutedEventArgs e)
        {
            cleanUpHandlers();
            tcs.TrySetResult(LeaveDialogResult.Cancel);
            e.Handled = true;
        }

        private void PART_LeaveButton_Click(object sender, RoutedEventArgs e)
        {
            cleanUpHandlers();
            tcs.TrySetResult(LeaveDialogResult.Leave);
            e.Handled = true;
        }

        private void PART_EndButton_Click(object sender, RoutedEventArgs e)
        {
            cleanUpHandlers();
            tcs.TrySetResult(LeaveDialogResult.End);
            e.Handled = true;
        }

        private void PART_EndAndDeleteButton_Click(object sender, RoutedEventArgs e)
        {
            cleanUpHandlers();
            tcs.TrySetResult(LeaveDialogResult.EndAndDelete);
            e.Handled = true;
        }

        private void PART_EndAndObsoleteButton_Click(object sender, RoutedEventArgs e)
        {
            cleanUpHandlers();
            tcs.TrySetResult(LeaveDialogResult.EndAndObsolete);
            e.Handled = true;
        }

        #endregion Button events

        /// <summary>
        /// A forced close is reported as Cancel, the same as pressing the Cancel button.
        /// </summary>
        private void LeaveDialog_OnRequestForceClosed(object sender, MessageDialogResult e)
        {
            cleanUpHandlers();
            tcs.TrySetResult(LeaveDialogResult.Cancel);
        }

        /// <summary>
        /// Returns the task created with the instance. Repeated calls return that same task,
        /// already completed if a button was used first.
        /// </summary>
        public override Task<LeaveDialogResult> WaitForButtonPressAsync()
        {
            // Queued through BeginInvoke, so focus is requested on a later dispatcher pass rather
            // than inside this call. Focusing Cancel makes Return answer Cancel unless the user
            // moves focus.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Focus();
                PART_CancelButton.Focus();
            }));

            return tcs.Task;
        }
    }
}

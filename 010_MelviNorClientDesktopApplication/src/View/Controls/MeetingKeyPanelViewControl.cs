/*
 * Implements a templated control that tracks whether its security-code text box has keyboard focus
 * and exposes that as `IsSecurityTextBoxFocused`. `OnApplyTemplate` finds the text box by part
 * name and hooks its preview focus events. Those events can cancel focus moves toward certain
 * sibling parts. Deactivation of the main window also clears the flag. `Unloaded` detaches the
 * text box and main-window handlers again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MelviNor.Client.UIFramework.View.Controls;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    public class MeetingKeyPanelViewControl : UserControl
    {
        // This is the template part name.
        const string PART_SecurityCodeTextBox = "SecurityCodeTextBox";
        /// <summary>
        /// These names are compared against the `Name` of the element that is about to receive
        /// focus.
        /// </summary>
        const string PART_SecurityCodeToggle = "SecurityCodeToggle";
        const string PART_SecurityCodeEditButton = "SecurityCodeEditButton";
        const string PART_SwitchViewHyperlink = "SwitchViewHyperlink";
        /// <summary>
        /// Null until `OnApplyTemplate` finds the part, and reset to null on unload.
        /// </summary>
        TextBox _SecurityCodeTexbox;

        // Dependency Properties
        public static readonly DependencyProperty IsSecurityTextBoxFocusedProperty;
        public static readonly DependencyProperty IsDetailedViewProperty;

        // Static Constructor
        static MeetingKeyPanelViewControl()
        {
            // Both properties default to false.
            IsSecurityTextBoxFocusedProperty =
                DependencyProperty.Register("IsSecurityTextBoxFocused", typeof(bool), typeof(MeetingKeyPanelViewControl), new FrameworkPropertyMetadata(false));
            IsDetailedViewProperty =
                DependencyProperty.Register("IsDetailedView", typeof(bool), typeof(MeetingKeyPanelViewControl), new FrameworkPropertyMetadata(false));

            // Points the default style lookup at a style keyed by this type.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(MeetingKeyPanelViewControl),
                new FrameworkPropertyMetadata(typeof(MeetingKeyPanelViewControl)));
        }

        public MeetingKeyPanelViewControl()
        {
            this.Unloaded += MeetingKeyPanelViewControl_Unloaded;
            // Lets the focus flag clear when the application's main window loses activation. This
            // reads `MainWindow` at construction time.
            System.Windows.Application.Current.MainWindow.Deactivated += MainWindow_Deactivated;
        }

        void MeetingKeyPanelViewControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches itself, the text box focus handlers and the main-window subscription. Null
            // checks guard the window, which may already be gone at unload.
            this.Unloaded -= MeetingKeyPanelViewControl_Unloaded;

            if (_SecurityCodeTexbox != null)
            {
                _SecurityCodeTexbox.PreviewGotKeyboardFocus -= _SecurityCodeTexbox_PreviewGotKeyboardFocus;
                _SecurityCodeTexbox.PreviewLostKeyboardFocus -= _SecurityCodeTexbox_PreviewLostKeyboardFocus;
                _SecurityCodeTexbox = null;
            }

            if (System.Windows.Application.Current != null && System.Windows.Application.Current.MainWindow != null)
            {
                System.Windows.Application.Current.MainWindow.Deactivated -= MainWindow_Deactivated;
            }
        }

        void MainWindow_Deactivated(object sender, System.EventArgs e)
        {
            IsSecurityTextBoxFocused = false;
        }


        public bool IsSecurityTextBoxFocused
        {
            get { return (bool)GetValue(IsSecurityTextBoxFocusedProperty); }
            set { SetValue(IsSecurityTextBoxFocusedProperty, value); }
        }
        public bool IsDetailedView
        {
            get { return (bool)GetValue(IsDetailedViewProperty); }
            set { SetValue(IsDetailedViewProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            // Hooks the text box only when the applied template targets this control type.
            if (this.Template.TargetType == typeof(MeetingKeyPanelViewControl))
            {
                _SecurityCodeTexbox = this.Template.FindName(MeetingKeyPanelViewControl.PART_SecurityCodeTextBox, this) as TextBox;
                _SecurityCodeTexbox.PreviewGotKeyboardFocus += _SecurityCodeTexbox_PreviewGotKeyboardFocus;
                _SecurityCodeTexbox.PreviewLostKeyboardFocus += _SecurityCodeTexbox_PreviewLostKeyboardFocus;
            }
            base.OnApplyTemplate();
        }

        void _SecurityCodeTexbox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // `&&` binds tighter than `||`, so `!IsDetailedView` limits only the hyperlink case.
            // Focus moving to the toggle or edit button is always caught. Focus moving to the
            // hyperlink is caught only when `IsDetailedView` is false; when it is true, the else
            // branch runs.
            if (e.NewFocus is ToggleSwitchButton && ((ToggleSwitchButton)e.NewFocus).Name.Equals(PART_SecurityCodeToggle) ||
                e.NewFocus is Button && ((Button)e.NewFocus).Name.Equals(PART_SecurityCodeEditButton) ||
                e.NewFocus is Hyperlink && ((Hyperlink)e.NewFocus).Name.Equals(PART_SwitchViewHyperlink) && !IsDetailedView)
            {
                // Marking the preview lost-focus event handled cancels the focus change in WPF.
                // The text box keeps focus and the flag stays true.
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
                IsSecurityTextBoxFocused = false;
            }
            base.OnPreviewLostKeyboardFocus(e);
        }

        void _SecurityCodeTexbox_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Sets the flag only when the element gaining focus is a text box named like the
            // security-code part.
            if (e.NewFocus is TextBox && ((TextBox)e.NewFocus).Name.Equals(PART_SecurityCodeTextBox))
            {
                IsSecurityTextBoxFocused = true;
            }
        }
    }
}

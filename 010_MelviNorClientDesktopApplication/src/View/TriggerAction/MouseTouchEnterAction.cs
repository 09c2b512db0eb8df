/*
 * Passes a mouse or touch enter state from a trigger to one of two views found under the target
 * element. The trigger sets IsMouseTouchEnter and MouseTouchEnterControl. On Invoke, the switch
 * uses ViewHelper.GetFirstChildOfType on the target to find either a BaseMenuControl or a
 * VoiceControlView, then copies the flag into it. A pinned in-meeting menu is skipped. A missing
 * target or view makes the call do nothing.
 */
using System.Windows;

using Microsoft.Xaml.Behaviors;

using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.UIFramework.Helper;
namespace MelviNor.Client.Desktop.Application.View.TriggerAction
{
    /// <summary>
    /// Used for Actions that depend on Touch Enter Events  
    /// </summary>
    public class MouseTouchEnterAction : TargetedTriggerAction<FrameworkElement>
    {
        /// <summary>
        /// This is the value copied into the found view. It defaults to false, which is what gets
        /// copied if a trigger never sets it.
        /// </summary>
        public static readonly DependencyProperty IsMouseTouchEnterProperty =
            DependencyProperty.Register("IsMouseTouchEnter", typeof(bool), typeof(MouseTouchEnterAction), new PropertyMetadata(false));

        public bool IsMouseTouchEnter
        {
            get => (bool)GetValue(IsMouseTouchEnterProperty);
            set => SetValue(IsMouseTouchEnterProperty, value);
        }

        /// <summary>
        /// Chooses which view gets the flag; it defaults to MainMenu.
        /// </summary>
        public static readonly DependencyProperty MouseTouchEnterControlProperty =
            DependencyProperty.Register("MouseTouchEnterControl", typeof(MouseTouchEnterActionControl), typeof(MouseTouchEnterAction), new PropertyMetadata(MouseTouchEnterActionControl.MainMenu));

        public MouseTouchEnterActionControl MouseTouchEnterControl
        {
            get => (MouseTouchEnterActionControl)GetValue(MouseTouchEnterControlProperty);
            set => SetValue(MouseTouchEnterControlProperty, value);
        }

        /// <summary>
        /// This is a plain CLR property, not a dependency property, so it cannot be a binding
        /// target. It is only written into the log lines.
        /// </summary>
        public object Parameter { get; set; }

        protected override void Invoke(object parameter)
        {
            // Without a target there is nothing to search, so nothing is changed or logged.
            if (TargetObject == null)
                return;
            switch (MouseTouchEnterControl)
            {
                case MouseTouchEnterActionControl.MainMenu:
                    // While the in-meeting menu is pinned, the menu's auto-close flag is left
                    // unchanged.
                    if (Properties.Settings.Default.InMeetingIsMenuPinned)
                        return;
                    // The search runs on every invocation. If no BaseMenuControl is found, this
                    // case ends without logging anything.
                    BaseMenuControl baseMenuControl = ViewHelper.GetFirstChildOfType<BaseMenuControl>(TargetObject as DependencyObject);
                    if (baseMenuControl != null)
                    {
                        App.logger.InfoFormat(string.Format("MouseTouchEnterAction: Invoke: {0} : {1}.MenuMouseTouchEnterAutoClose: {2} : {3}",
                                              MouseTouchEnterControl, baseMenuControl.GetType().Name, IsMouseTouchEnter, Parameter));
                        baseMenuControl.IsMainMenuMouseTouchEnterAutoClose = IsMouseTouchEnter;
                    }
                    break;
                case MouseTouchEnterActionControl.SettingsFlyout:
                    App.logger.InfoFormat(string.Format("MouseTouchEnterAction: Invoke: {0}: IsMouseTouchEnter: {1} : {2}", MouseTouchEnterControl, IsMouseTouchEnter, Parameter));
                    // Unlike the menu case, this one logs before searching, so a missing
                    // VoiceControlView still leaves one log entry.
                    VoiceControlView voiceControlView = ViewHelper.GetFirstChildOfType<VoiceControlView>(TargetObject as DependencyObject);
                    if (voiceControlView != null)
                    {
                        App.logger.InfoFormat(string.Format("MouseTouchEnterAction: voiceControlView not null: IsMouseTouchEnter: {0}", IsMouseTouchEnter));
                        voiceControlView.IsMouseEnterSettingsPanel = IsMouseTouchEnter;
                    }
                    break;
                // Reached only when the enum holds a value other than MainMenu or SettingsFlyout.
                default:
                    App.logger.WarnFormat("MouseTouchEnterAction: No MouseTouchEnterControl Selected");
                    break;
            }            
        }
    }
}

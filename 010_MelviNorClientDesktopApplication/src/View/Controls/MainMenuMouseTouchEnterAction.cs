/*
 * Passes a bound flag to a menu control's auto-close setting when the trigger fires. Invoke looks
 * for the first BaseMenuControl that ViewHelper finds under the target element, logs the change
 * and copies Value onto its IsMainMenuMouseTouchEnterAutoClose. It does nothing if there is no
 * target or the in-meeting menu is pinned.
 */
using System.Windows;
using Microsoft.Xaml.Behaviors;
using MelviNor.Client.UIFramework.Helper;
using MelviNor.Client.Desktop.Application.Properties;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// メインメニューのマウスが来た時のTriggerAction
    /// </summary>
    public class MainMenuMouseTouchEnterAction : TargetedTriggerAction<FrameworkElement>
    {
        /// <summary>
        /// Value is registered as a dependency property so XAML can bind it. It defaults to false.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(bool), typeof(MainMenuMouseTouchEnterAction), new PropertyMetadata(false));

        public bool Value
        {
            get { return (bool)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Parameter is a plain property and is only read in the log message.
        /// </summary>
        public object Parameter { get; set; }

        /// <summary>
        /// 呼び出し
        /// </summary>
        /// <param name="parameter"></param>
        protected override void Invoke(object parameter)
        {
            if (this.TargetObject == null)
            {
                return;
            }

            // While the pinned setting is true, the menu's auto-close flag keeps its current
            // value.
            if (Settings.Default.InMeetingIsMenuPinned == true)
            {
                return;
            }
            // If no matching control is found, Invoke ends without logging or changing anything.
            var menuControl = ViewHelper.GetFirstChildOfType<BaseMenuControl>(this.TargetObject as DependencyObject);
            if (menuControl != null)
            {
                // MenuControlのIsMainMenuMouseTouchEnterActionの値の変更する
                App.logger.InfoFormat(string.Format("MainMenuMouseTouchEnterAction: Invoke: {0}.IsMainMenuMouseTouchEnterAutoClose {1} : {2}", menuControl.GetType(), this.Value, this.Parameter));
                menuControl.IsMainMenuMouseTouchEnterAutoClose = Value;
            }
        }
    }
}

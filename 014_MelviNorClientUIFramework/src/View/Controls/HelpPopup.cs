using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// Callout bubble shown in a help popup. CalloutDirection is the side its arrow is wanted on;
    /// with Auto, PopupPositionBehavior sets ActualCalloutDirection and CalloutArrowMargin so the
    /// arrow points at the popup's target.
    /// </summary>
    public class HelpPopup : ContentControl
    {
        public static readonly DependencyProperty CalloutDirectionProperty =
            DependencyProperty.Register("CalloutDirection", typeof(CalloutDirection), typeof(HelpPopup), new PropertyMetadata(CalloutDirection.Auto));

        public static readonly DependencyProperty ActualCalloutDirectionProperty =
            DependencyProperty.Register("ActualCalloutDirection", typeof(CalloutDirection), typeof(HelpPopup), new PropertyMetadata(CalloutDirection.Left));

        public static readonly DependencyProperty CalloutArrowMarginProperty =
            DependencyProperty.Register("CalloutArrowMargin", typeof(double), typeof(HelpPopup), new PropertyMetadata(10.0));

        public CalloutDirection CalloutDirection
        {
            get { return (CalloutDirection)GetValue(CalloutDirectionProperty); }
            set { SetValue(CalloutDirectionProperty, value); }
        }

        public CalloutDirection ActualCalloutDirection
        {
            get { return (CalloutDirection)GetValue(ActualCalloutDirectionProperty); }
            set { SetValue(ActualCalloutDirectionProperty, value); }
        }

        /// <summary>
        /// Distance of the arrow from the bubble's top or left corner.
        /// </summary>
        public double CalloutArrowMargin
        {
            get { return (double)GetValue(CalloutArrowMarginProperty); }
            set { SetValue(CalloutArrowMarginProperty, value); }
        }
    }
}

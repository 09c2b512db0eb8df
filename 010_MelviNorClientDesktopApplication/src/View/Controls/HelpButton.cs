/*
 * Provides a small toggle-like help button that turns a named hint on or off. Each click flips
 * IsChecked and passes HintName to the shared HintManager before the normal Click event is raised.
 */
using System.Windows;
using System.Windows.Controls;
using MelviNor.Client.Desktop.Application.Model;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    public class HelpButton : Button
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(HelpButton), new UIPropertyMetadata(false));
        public static readonly DependencyProperty HintNameProperty = DependencyProperty.Register("HintName", typeof(string), typeof(HelpButton), new UIPropertyMetadata(string.Empty));

        static HelpButton()
        {
            // Points the default style key at this type so the theme's HelpButton style applies
            // instead of the plain Button style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HelpButton), new FrameworkPropertyMetadata(typeof(HelpButton)));
        }

        public HelpButton()
        {
            // A fixed 20 by 20 size is set as local values; a caller can still set another size
            // after construction.
            Width = 20;
            Height = 20;
        }

        public bool IsChecked
        {
            get
            {
                return (bool)GetValue(IsCheckedProperty);
            }
            set
            {
                SetValue(IsCheckedProperty, value);
            }
        }

        public string HintName
        {
            get
            {
                return (string)GetValue(HintNameProperty);
            }
            set
            {
                SetValue(HintNameProperty, value);
            }
        }

        protected override void OnClick()
        {
            // State flips and the hint switches before base.OnClick raises Click, so Click
            // handlers see the new IsChecked.
            IsChecked = !IsChecked;
            HintManager.Instance.SwitchHint(HintName);

            base.OnClick();
        }
    }
}

/*
 * Extends the WPF radio button with two dependency properties, a Text string defaulting to empty
 * and a HideCircleCheckBox flag defaulting to false; nothing in this class reads them.
 */
namespace MelviNor.Client.UIFramework.View.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public class RadioChangeButton : RadioButton
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(RadioChangeButton), new UIPropertyMetadata(string.Empty));
        public static readonly DependencyProperty HideCircleCheckBoxProperty = DependencyProperty.Register("HideCircleCheckBox", typeof(bool), typeof(RadioChangeButton), new UIPropertyMetadata(false));

        /// <summary>
        /// XAML and bindings call SetValue directly, so any logic added to these wrappers would be
        /// skipped.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool HideCircleCheckBox
        {
            get { return (bool)GetValue(HideCircleCheckBoxProperty); }
            set { SetValue(HideCircleCheckBoxProperty, value); }
        }
    }
}

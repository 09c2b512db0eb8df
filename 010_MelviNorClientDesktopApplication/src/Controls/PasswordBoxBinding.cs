using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.Controls
{
    /// <summary>
    /// Lets a view bind a PasswordBox to a view model's string property (PasswordBox.Password is
    /// not a dependency property): Password follows the view model into the box, and every edit in
    /// the box goes back to Password.
    /// </summary>
    public class PasswordBoxBinding : FrameworkElement
    {
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.RegisterAttached("Password", typeof(string), typeof(PasswordBoxBinding),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordChanged));

        /// <summary>
        /// A box's edits are sent back only once it is attached here (set on the box in XAML).
        /// </summary>
        public static readonly DependencyProperty AttachProperty =
            DependencyProperty.RegisterAttached("Attach", typeof(bool), typeof(PasswordBoxBinding),
                new FrameworkPropertyMetadata(false, OnAttachChanged));

        public static string GetPassword(PasswordBox obj)
        {
            return (string)obj.GetValue(PasswordProperty);
        }

        public static void SetPassword(PasswordBox obj, string value)
        {
            obj.SetValue(PasswordProperty, value);
        }

        public static bool GetAttach(PasswordBox obj)
        {
            return (bool)obj.GetValue(AttachProperty);
        }

        public static void SetAttach(PasswordBox obj, bool value)
        {
            obj.SetValue(AttachProperty, value);
        }

        private static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = d as PasswordBox;
            if (box == null)
            {
                return;
            }

            box.PasswordChanged -= PasswordBox_PasswordChanged;
            if ((bool)e.NewValue)
            {
                box.PasswordChanged += PasswordBox_PasswordChanged;
            }
        }

        /// <summary>
        /// A value from the view model goes into the box unless the box already holds it (as it
        /// does when the value came from the box itself).
        /// </summary>
        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = d as PasswordBox;
            var value = (string)e.NewValue ?? string.Empty;
            if (box != null && box.Password != value)
            {
                box.Password = value;
            }
        }

        private static void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var box = (PasswordBox)sender;
            SetPassword(box, box.Password);
        }
    }
}

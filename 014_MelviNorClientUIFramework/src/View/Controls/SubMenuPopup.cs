/*
 * Keeps popups and menus dropping with standard alignment by writing false into a private static
 * field of SystemParameters through reflection. The constructor applies the setting at once and
 * also subscribes to system parameter changes so it can apply it again. While the popup is open,
 * mouse enter and leave on its child update IsMouseOverPopup. A leave is only recorded after a
 * short delay.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace MelviNor.Client.UIFramework.View.Controls
{
    public class SubMenuPopup : Popup
    {
        /// <summary>
        /// Stays null if the field is not found by reflection, and then no alignment is written.
        /// </summary>
        private static readonly FieldInfo _menuDropAlignmentField;

        public static readonly DependencyProperty IsMouseOverPopupProperty =
            DependencyProperty.Register("IsMouseOverPopup", typeof (bool), typeof (SubMenuPopup),
                new FrameworkPropertyMetadata(false));

        static SubMenuPopup()
        {
            _menuDropAlignmentField = typeof(SystemParameters)
                .GetField("_menuDropAlignment", BindingFlags.NonPublic | BindingFlags.Static);
        }

        public SubMenuPopup()
        {
            EnsureStandardPopupAlignment();
            SystemParameters.StaticPropertyChanged += SystemParameters_StaticPropertyChanged;
        }

        static void SystemParameters_StaticPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            EnsureStandardPopupAlignment();
        }

        static void EnsureStandardPopupAlignment()
        {
            // The field is written only when the public value reads true, so a value that is
            // already false is left alone.
            if (SystemParameters.MenuDropAlignment)
            {
                if (_menuDropAlignmentField != null)
                    _menuDropAlignmentField.SetValue(null, false);
            }
        }

        public bool IsMouseOverPopup
        {
            get { return (bool)GetValue(IsMouseOverPopupProperty); }
            set { SetValue(IsMouseOverPopupProperty, value); }
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);

            if (Child == null)
                return;

            Child.MouseLeave += Child_MouseLeave;
            Child.MouseEnter += Child_MouseEnter;
        }

        protected override void OnClosed(EventArgs e)
        {
            // The static handler is removed on every close; only the constructor subscribes it, so
            // reopening the same popup does not subscribe it again.
            SystemParameters.StaticPropertyChanged -= SystemParameters_StaticPropertyChanged;

            base.OnClosed(e);

            if (Child == null)
                return;

            Child.MouseLeave -= Child_MouseLeave;
            Child.MouseEnter -= Child_MouseEnter;
        }

        /// <summary>
        /// The 200 ms wait lets the pointer leave and come back: if it is over the popup again when
        /// the delay ends, IsMouseOverPopup stays true.
        /// </summary>
        async void Child_MouseLeave(object sender, MouseEventArgs e)
        {
            // Mouse events raised by a stylus are ignored here and in MouseEnter.
            if (e.StylusDevice != null)
                return;

            await Task.Delay(200);
            IsMouseOverPopup = IsMouseOver;
        }

        void Child_MouseEnter(object sender, MouseEventArgs e)
        {
            if (e.StylusDevice != null)
                return;

            IsMouseOverPopup = IsMouseOver;
        }
    }
}

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Common.Utilities;
using MelviNor.Client.UIFramework.Helper;

namespace MelviNor.Client.Desktop.Application.View
{
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// ProfileView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProfileView : UserControl
    {
        /// <summary>
        /// Only this constructor and the two keyboard handlers live here, and everything else the
        /// profile shows comes from the XAML.
        /// </summary>
        public ProfileView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A touch, not a click, opens the keyboard, which matters for touchscreen-only devices.
        /// </summary>
        private void PasswordBox_TouchDown(object sender, TouchEventArgs e)
        { //터치스크린 환경에서 패스워드 입력 창을 Touch하면 키보드 바로 호출
            SoftKeyboardHelper.Open();
        }

        /// <summary>
        /// Focus leaving the password box closes the keyboard, even when focus moves to another
        /// text box.
        /// </summary>
        private void PasswordBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        { //패스워드 입력 창 벗어나면 키보드 자동으로 내림
            SoftKeyboardHelper.Close();
        }
    }
}

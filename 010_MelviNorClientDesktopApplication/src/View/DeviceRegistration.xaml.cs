using System.Windows.Controls;
using System.Windows.Input;
using MelviNor.Client.UIFramework.Helper;

namespace MelviNor.Client.Desktop.Application.View
{
    using System.Reflection.Emit;
    using System.Windows;
    using System.Linq.Expressions;

    /// <summary>
    /// DeviceRegistration.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DeviceRegistration : UserControl
    {
        /// <summary>
        /// The view has no code-behind logic beyond this, so its behaviour comes from the XAML and
        /// its data context.
        /// </summary>
        public DeviceRegistration()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The keyboard opens on a touch only, so mouse or physical keyboard input never brings it
        /// up.
        /// </summary>
        private void PasswordBox_TouchDown(object sender, TouchEventArgs e)
        { //터치스크린 환경에서 패스워드 입력 창을 Touch하면 키보드 바로 호출
            SoftKeyboardHelper.Open();
        }

        /// <summary>
        /// Closes the keyboard whenever focus leaves the password box, including when it moves to
        /// another input field.
        /// </summary>
        private void PasswordBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        { //패스워드 입력 창 벗어나면 키보드 자동으로 내림
            SoftKeyboardHelper.Close();
        }

    }
}

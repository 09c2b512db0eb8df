using System.Windows.Input;
using MelviNor.Client.UIFramework.Helper;

namespace MelviNor.Client.Desktop.Application.View
{
    using System.Windows.Controls;

    /// <summary>
    /// PasswordUpdate.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PasswordUpdate : UserControl
    {
        /// <summary>
        /// This constructor only loads the XAML, and the handlers below must stay wired to the
        /// password boxes there.
        /// </summary>
        public PasswordUpdate()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The keyboard opens on touch only, so mouse clicks leave it closed.
        /// </summary>
        private void PasswordBox_TouchDown(object sender, TouchEventArgs e)
        { //터치스크린 환경에서 패스워드 입력 창을 Touch하면 키보드 바로 호출
            SoftKeyboardHelper.Open();
        }

        /// <summary>
        /// Closing on focus loss keeps the keyboard from staying over the screen after editing.
        /// </summary>
        private void PasswordBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        { //패스워드 입력 창 벗어나면 키보드 자동으로 내림
            SoftKeyboardHelper.Close();
        }
    }
}

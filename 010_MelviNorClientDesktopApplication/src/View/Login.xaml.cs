using System.Linq.Expressions;
using System.Windows;

namespace MelviNor.Client.Desktop.Application.View
{
    using System.Windows.Controls;

    /// <summary>
    /// Login.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Login : UserControl
    {
        /// <summary>
        /// Sign-in input is handled through XAML bindings, so nothing here reads the password box.
        /// </summary>
        public Login()
        {
            this.InitializeComponent();
        }
    }
}

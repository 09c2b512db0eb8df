/*
 * Code-behind for the login user-type selection view, whose constructor only loads the markup and
 * adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using MelviNor.Client.Desktop.Application.ViewModel;

namespace MelviNor.Client.Desktop.Application.View
{
    /// <summary>
    /// LoginUserTypeSelection.xaml の相互作用ロジック
    /// </summary>
    public partial class LoginUserTypeSelection : UserControl
    {
        public LoginUserTypeSelection()
        {
            this.InitializeComponent();
        }
    }
}

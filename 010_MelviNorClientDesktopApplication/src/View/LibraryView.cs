/*
 * Code-behind for the library tab view that swallows mouse and touch presses on its grid by
 * marking them handled, so they do not bubble up to ancestor elements.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.Desktop.Application.ViewModel.State;
using MelviNor.Client.Desktop.Application.ViewModel;

namespace MelviNor.Client.Desktop.Application.View
{
    /// <summary>
    /// LibraryView.xaml の相互作用ロジック
    /// </summary> 
    public partial class LibraryView : UserControl
    {
        public LibraryView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// ライブラリタブのマウス押下イベント抑止
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A handled MouseDown stops bubbling here, so ancestors see it only if they listen for
            // handled events.
            e.Handled = true;
        }

        /// <summary>
        /// ライブラリタブのタッチイベント抑止
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void Grid_TouchDown(object sender, TouchEventArgs e)
        {
            // Touch presses get the same treatment as mouse presses.
            e.Handled = true;
        }
    }
}

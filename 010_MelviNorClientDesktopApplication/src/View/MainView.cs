/*
 * Code-behind for the main view where any touch press on the control closes the volume slider
 * popup through the view model held in DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.Desktop.Application.View.Parts;
using MelviNor.Client.Desktop.Application.ViewModel.State;

namespace MelviNor.Client.Desktop.Application.View
{
    /// <summary>
    /// MainView.xaml の相互作用ロジック
    /// </summary>
    public partial class MainView : UserControl
    {
        public MainView()
        {
            // The touch handler casts DataContext to AbstractMainViewModel, so it must be set to
            // one before the first touch, or the cast throws.
            this.InitializeComponent();
        }

        /// <summary>
        /// タッチイベント時
        /// </summary>
        /// <param name="e">タッチイベント引数</param>
        protected override void OnTouchDown(TouchEventArgs e)
        {
            ((AbstractMainViewModel)this.DataContext).CloseVolumeSliderPopup();
        }
    }
}

/*
 * Keeps the device model it is given and, as the window closes, asks that model to refresh the
 * audio combination device list, then closes the window's view model.
 */
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MelviNor.Utilities;

namespace MelviNor.Client.Desktop.Application.View
{
	public partial class DeviceChangedWindow : System.Windows.Window
    {
        private DeviceModel deviceModel;
        public DeviceChangedWindow(DeviceModel deviceModel)
        {
            InitializeComponent();
            this.deviceModel = deviceModel;
        }

        //Window窗口关闭函数
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The DataContext must be a DeviceChangedWindowViewModel, or this cast throws.
            DeviceChangedWindowViewModel dcvm = (DeviceChangedWindowViewModel)this.DataContext;
            // The refresh runs before the view model is closed.
            deviceModel.RefreshDeviceListSettingsWindow(DeviceType.AUDIO_COMBINATION);
            dcvm.Close();
        }
    }
}

/*
 * Represents one detected device in the device-changed list and reports the user's choice through
 * two events. SelectCommand raises RefreshDeviceList and then RefreshSettingsWindow, while
 * UnselectCommand raises only RefreshDeviceList. When the owner is DeviceChangedWindowViewModel,
 * this order means the entry is removed, and the window possibly closed, before the settings
 * refresh runs.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.MultimediaDeviceControl;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    public class DeviceViewModel : MelviNor.Client.UIFramework.ModelBase
    {
        public event EventHandler RefreshDeviceList;
        public event EventHandler RefreshSettingsWindow;
        private DevicesEventArgs device;
        private DeviceModel deviceModel;
        private DeviceType deviceType;
        private string deviceName = "";
        /// <summary>
        /// Set by the constructor for SPEAKER devices; for combined entries the owner assigns both
        /// halves.
        /// </summary>
        public TOSoundDevice SpeakerDevice;
        public TOSoundDevice MicDevice;

        public DeviceViewModel(DevicesEventArgs device, DeviceModel deviceModel)
        {
            this.device = device;
            this.deviceType = device.DeviceType;
            this.deviceModel = deviceModel;
            // Only MIC and SPEAKER store their audio data here; AUDIO_COMBINATION and CAMERA leave
            // both device fields null.
            switch (deviceType)
            {
                case DeviceType.MIC:
                    MicDevice = device.AudioDevice.AudioDeviceData;
                    break;
                case DeviceType.SPEAKER:
                    SpeakerDevice = device.AudioDevice.AudioDeviceData;
                    break;
                case DeviceType.AUDIO_COMBINATION:
                    break;
                case DeviceType.CAMERA:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Saves the device and closes window.
        /// </summary>
        private void Save()
        {
            CallRefreshDeviceList();
            CallRefreshSettingsWindow();
        }

        /// <summary>
        /// Calls the device list in the AnnexViewModel to refresh.
        /// This results in the device being removed from the detected devices list.
        /// </summary>
        private void CallRefreshDeviceList()
        {
            if (RefreshDeviceList != null)
            {
                RefreshDeviceList(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Asks the settings window to refresh with this device.
        /// </summary>
        private void CallRefreshSettingsWindow()
        {
            if (RefreshSettingsWindow != null)
            {
                RefreshSettingsWindow(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Device type.
        /// </summary>
        public DeviceType DeviceType
        {
            get { return deviceType; }
            set { deviceType = value; }
        }

        /// <summary>
        /// Device name.
        /// </summary>
        public String DeviceName
        {
            get
            {
                // The empty string marks the name as not set: it is then read lazily from the
                // event arguments, and assigning an empty string makes it fall back to them again.
                if (deviceName == "")
                {
                    deviceName = device.DeviceName;
                }
                return deviceName;
            }
            set { deviceName = value; }
        }

        /// <summary>
        /// Fixed label strings, not taken from the resources.
        /// </summary>
        public string Yes { get { return "Yes"; } }

        public string No { get { return "No"; } }

        private ICommand selectCommand;

        /// <summary>
        /// Command for select button
        /// </summary>
        public ICommand SelectCommand
        {
            get
            {
                if (selectCommand == null)
                {
                    // Created on first access and cached; the second lambda makes it always
                    // executable.
                    selectCommand = new RelayCommand(param => this.Save(), param => true);
                }

                return selectCommand;
            }
        }

        private ICommand unselectCommand;

        /// <summary>
        /// Command for cancel button.
        /// </summary>
        public ICommand UnselectCommand
        {
            get
            {
                if (unselectCommand == null)
                {
                    // Dismissing only removes the entry; unlike SelectCommand, it asks for no
                    // settings refresh.
                    unselectCommand = new RelayCommand(param => CallRefreshDeviceList(), param => true);
                }

                return unselectCommand;
            }
        }
    }
}

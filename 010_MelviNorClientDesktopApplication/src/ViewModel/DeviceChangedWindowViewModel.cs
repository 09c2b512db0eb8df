/*
 * Collects newly connected audio devices into a list shown in a pop-up window, where each entry
 * can be picked or dismissed. Device-added events from the DeviceModel are queued onto the
 * dispatcher and checked against the ShowNewDeviceWindowOnConnect setting. They are then merged or
 * deduplicated by AddDeviceToList, and the first non-empty list raises ShowDeviceChangedWindow. A
 * microphone and a speaker whose names share the same bracketed part are folded into one
 * AUDIO_COMBINATION entry. Each entry's events either remove it, with RequestClose raised once the
 * list empties, or store its device GUIDs in settings and refresh the settings window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.MultimediaDeviceControl;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    public class DeviceChangedWindowViewModel : MelviNor.Client.UIFramework.ModelBase
    {
        /// <summary>
        /// True between ShowWindow and CloseWindow or Close; while false, device-removed events
        /// leave the list alone, and a non-empty list after an add opens the window again.
        /// </summary>
        private bool IsWindowOpen;
        private DeviceModel deviceModel;
        /// <summary>
        /// Backing store for DevicesList; the constructor creates it once and it is only edited or
        /// cleared, never replaced, so anything holding DevicesList keeps seeing the same
        /// collection.
        /// </summary>
        private ObservableCollection<DeviceViewModel> _devicesList;

        public event EventHandler RequestClose;

        public event EventHandler ShowDeviceChangedWindow;

        public bool ShowNewDeviceWindowOnConnect
        {
            get => showNewDeviceWindowOnConnect;
            set
            {
                // Writes and saves the setting only when SetProperty reports a change, so
                // assigning the current value causes no save.
                if (SetProperty(ref showNewDeviceWindowOnConnect, value))
                {
                    Settings.Default.ShowNewDeviceWindowOnConnect = showNewDeviceWindowOnConnect;
                    MelviNor.Client.Desktop.Application.App.SaveSettings();
                }
            }
        }
        /// <summary>
        /// Read once from settings when the instance is created; Default_PropertyChanged keeps it
        /// in step afterwards.
        /// </summary>
        private bool showNewDeviceWindowOnConnect = Settings.Default.ShowNewDeviceWindowOnConnect;

        public DeviceChangedWindowViewModel(DeviceModel deviceModel)
        {
            this.deviceModel = deviceModel;
            // These three subscriptions are removed again in OnDispose.
            deviceModel.OnDeviceAdded += DeviceModel_OnDeviceAdded;
            deviceModel.OnDeviceRemovedUpdateDetectedList += DeviceModel_OnDeviceRemovedUpdateDetectedList;
            this._devicesList = new ObservableCollection<DeviceViewModel>();
            Settings.Default.PropertyChanged += Default_PropertyChanged;
        }

        /// <summary>
        /// Handles on device added event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceModel_OnDeviceAdded(object sender, EventArgs e)
        {
            // The cast assumes the model raises this event with DevicesEventArgs; any other
            // argument type throws InvalidCastException here.
            HandleOnDeviceChanged((DevicesEventArgs)e);
        }

        /// <summary>
        /// Shows window
        /// </summary>
        private void ShowWindow()
        {
            IsWindowOpen = true;
            // Copies the delegate before the null check so a concurrent unsubscribe cannot null it
            // between the check and the call.
            EventHandler handler = ShowDeviceChangedWindow;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Closes window
        /// </summary>
        private void CloseWindow()
        {
            IsWindowOpen = false;
            // Clearing before RequestClose means the next added device starts a fresh list and
            // reopens the window.
            _devicesList.Clear();
            EventHandler handler = RequestClose;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Refreshes the settings window if it is open.
        /// </summary>
        /// <param name="e"></param>
        private void RefreshSettingsWindowIfOpen(DevicesEventArgs e)
        {
            this.deviceModel.RefreshSettingsWindow(e);
        }

        /// <summary>
        /// Removes the device from the available devices list.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceModel_OnDeviceRemovedUpdateDetectedList(object sender, EventArgs e)
        {
            // The lookup and removal run later on the dispatcher, so the list is only changed on
            // that thread.
            this.GetDispatcher().BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                DeviceViewModel deviceVM = null;
                if (IsWindowOpen)
                {
                    // Combination entries are matched by the bracketed part of the name, because
                    // their own name is rebuilt; other entries need an exact name match. Example:
                    // a removed "Speakers (Headset)" extracts to "Headset" and matches the
                    // combined entry ending in " (Headset)". If several entries match, the last
                    // one wins and only it is removed.
                    foreach (DeviceViewModel deviceViewModel in _devicesList)
                    {
                        if (deviceViewModel.DeviceType == Model.DeviceType.AUDIO_COMBINATION)
                        {
                            if (ExtractDeviceName(deviceViewModel.DeviceName) == ExtractDeviceName(((DevicesEventArgs)e).DeviceName))
                                deviceVM = deviceViewModel;
                        }
                        else if (deviceViewModel.DeviceName == ((DevicesEventArgs)e).DeviceName)
                            deviceVM = deviceViewModel;
                    }
                }
                // Reuses the entry's own removal handler, so removing the last entry also closes
                // the window.
                if (deviceVM != null)
                    deviceModel_RefreshDeviceList(deviceVM, EventArgs.Empty);
            }));
        }

        /// <summary>
        /// Handles on device changed event
        /// </summary>
        /// <param name="device"></param>
        private void HandleOnDeviceChanged(DevicesEventArgs device)
        {
            try
            {
                // The queued work runs later, outside this try block, so only exceptions thrown
                // while queuing are swallowed here.
                this.GetDispatcher().BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
                {
                    // With pop-ups turned off nothing is added; the model is only asked to refresh
                    // its settings-window device list.
                    if (!Settings.Default.ShowNewDeviceWindowOnConnect)
                    {
                        this.deviceModel.RefreshDeviceListSettingsWindow(Model.DeviceType.AUDIO_COMBINATION);
                        return;
                    }
                    // An event with an empty name adds nothing, but it can still open the window
                    // if earlier entries are waiting.
                    if (!string.IsNullOrEmpty(device.DeviceName))
                        AddDeviceToList(device);

                    // Opens the window only on the step from closed to non-empty; while it is
                    // open, new entries simply appear in the list.
                    if (!IsWindowOpen && _devicesList.Count > 0)
                    {
                        ShowWindow();
                    }
                }));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds the device into the available device list.
        /// </summary>
        private void AddDeviceToList(DevicesEventArgs specDevice)
        {
            // Set when the incoming device was merged into an existing entry, which skips the
            // plain add below.
            bool equals = false;
            for (int i = 0; i < _devicesList.Count; i++)
            {
                // A merge needs opposite halves of a pair (MIC with SPEAKER, or MIC or SPEAKER
                // with an existing combination) and the same bracketed name. Example: an existing
                // SPEAKER "Speakers (USB Headset)" and an incoming MIC "Microphone (USB Headset)"
                // both extract to "USB Headset", so they merge.
                if (((specDevice.DeviceType == Model.DeviceType.MIC && _devicesList[i].DeviceType == Model.DeviceType.SPEAKER) || (specDevice.DeviceType == Model.DeviceType.SPEAKER && _devicesList[i].DeviceType == Model.DeviceType.MIC)
                    || ((specDevice.DeviceType == Model.DeviceType.MIC && _devicesList[i].DeviceType == Model.DeviceType.AUDIO_COMBINATION) || (specDevice.DeviceType == Model.DeviceType.SPEAKER && _devicesList[i].DeviceType == Model.DeviceType.AUDIO_COMBINATION)))
                    && ExtractDeviceName(_devicesList[i].DeviceName) == ExtractDeviceName(specDevice.DeviceName))
                {
                    equals = true;
                    DeviceViewModel deviceViewModelnew = new DeviceViewModel(specDevice, deviceModel);
                    // The incoming device fills its own half and the other half is taken from the
                    // existing entry; against a combination, this replaces that half.
                    if (specDevice.DeviceType == Model.DeviceType.MIC)
                    {
                        deviceViewModelnew.MicDevice = specDevice.AudioDevice.AudioDeviceData;
                        deviceViewModelnew.SpeakerDevice = _devicesList[i].SpeakerDevice;
                    }
                    else
                    {
                        deviceViewModelnew.MicDevice = _devicesList[i].MicDevice;
                        deviceViewModelnew.SpeakerDevice = specDevice.AudioDevice.AudioDeviceData;

                    }
                    deviceViewModelnew.DeviceType = Model.DeviceType.AUDIO_COMBINATION;
                    // The merged name keeps the shared part in brackets at its end, e.g. " (USB
                    // Headset)", so ExtractDeviceName still matches it against later add and
                    // remove events.
                    deviceViewModelnew.DeviceName = Strings.Settings_Vidyo_Device_Microphone + "/" + Strings.Settings_Vidyo_Device_Speaker + " (" + ExtractDeviceName(specDevice.DeviceName) + ")";
                    deviceViewModelnew.RefreshDeviceList += deviceModel_RefreshDeviceList;
                    deviceViewModelnew.RefreshSettingsWindow += (object target, EventArgs args) =>
                    {
                        // A merged entry refreshes both the microphone and the speaker when
                        // selected.
                        CallRefreshSettingWindow(Model.DeviceType.AUDIO_COMBINATION, deviceViewModelnew);
                    };
                    // The old entry is replaced, and the merged one goes to the end of the list.
                    _devicesList.Remove(_devicesList[i]);
                    _devicesList.Add(deviceViewModelnew);
                    foreach (DeviceViewModel vm in _devicesList)
                    {
                        App.logger.InfoFormat(String.Format("DeviceName is :{0}, DeviceType is:{1}, in AddDeviceToList in sameDevice", vm.DeviceName, vm.DeviceType));
                    }
                }
            }

            if (!equals)
            {
                DeviceViewModel deviceViewModel = new DeviceViewModel(specDevice, deviceModel);

                // A combination already covering this bracketed name, or an entry with the same
                // type and full name, means the device is already listed, so nothing is added.
                foreach (DeviceViewModel vm in _devicesList)
                {
                    if (vm.DeviceType == Model.DeviceType.AUDIO_COMBINATION && ExtractDeviceName(vm.DeviceName) == ExtractDeviceName(specDevice.DeviceName))
                    {
                        return;
                    }
                    else if (vm.DeviceType == deviceViewModel.DeviceType && vm.DeviceName == deviceViewModel.DeviceName)
                    {
                        return;
                    }
                }

                deviceViewModel.RefreshDeviceList += deviceModel_RefreshDeviceList;

                deviceViewModel.RefreshSettingsWindow += (object target, EventArgs args) =>
                {
                    // Captures the incoming type, so a MIC entry refreshes only the microphone and
                    // a SPEAKER entry only the speaker.
                    CallRefreshSettingWindow(specDevice.DeviceType, deviceViewModel);
                };

                _devicesList.Add(deviceViewModel);
                foreach (DeviceViewModel vm in _devicesList)
                {
                    App.logger.InfoFormat(String.Format("DeviceName is :{0}, DeviceType is:{1}, in AddDeviceToList in not SameDevice", vm.DeviceName, vm.DeviceType));
                }
            }
        }

        /// <summary>
        /// Call device list refresh in sttings window
        /// </summary>
        /// <param name="type"></param>
        /// <param name="deviceVM"></param>
        private void CallRefreshSettingWindow(Model.DeviceType type, DeviceViewModel deviceVM)
        {
            // A combination passes both checks, so it saves and refreshes the microphone first,
            // then the speaker.
            if (type == Model.DeviceType.MIC || type == Model.DeviceType.AUDIO_COMBINATION)
            {
                Settings.Default.CurrentGuidMicrophone = deviceVM.MicDevice.DsGuid.ToString();
                RefreshSettingsWindowIfOpen(new DevicesEventArgs(Model.DeviceType.MIC, new AudioDevice(deviceVM.MicDevice, false)));
            }
            if (type == Model.DeviceType.SPEAKER || type == Model.DeviceType.AUDIO_COMBINATION)
            {
                Settings.Default.CurrentGuidSpeaker = deviceVM.SpeakerDevice.DsGuid.ToString();
                RefreshSettingsWindowIfOpen(new DevicesEventArgs(Model.DeviceType.SPEAKER, new AudioDevice(deviceVM.SpeakerDevice, false)));
            }
        }

        /// <summary>
        /// True only when the model holds exactly one device of that type; any type other than MIC
        /// or SPEAKER gives false.
        /// </summary>
        public bool IsOnlyOneDevice(Model.DeviceType deviceType)
        {
            switch (deviceType)
            {
                case Model.DeviceType.MIC:
                    return deviceModel.Microphones.Count == 1;
                case Model.DeviceType.SPEAKER:
                    return deviceModel.Speakers.Count == 1;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns the text inside the first bracket pair, or the whole name when either bracket is
        /// missing. Example: "Speakers (USB Headset)" gives "USB Headset", and "Webcam" gives
        /// "Webcam". A null name throws at Contains.
        /// </summary>
        private string ExtractDeviceName(string deviceDisplayName)
        {
            if (deviceDisplayName.Contains("(") && deviceDisplayName.Contains(")"))
            {
                return System.Text.RegularExpressions.Regex.Match(deviceDisplayName, @"\(([^)]*)\)").Groups[1].Value;
            }
            else
            {
                return deviceDisplayName;
            }
        }

        /// <summary>
        /// Refreshes device list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void deviceModel_RefreshDeviceList(object sender, EventArgs e)
        {
            // The sender must be the DeviceViewModel that raised the event; removing the last
            // entry closes the window.
            _devicesList.Remove(((DeviceViewModel)sender));
            if (_devicesList.Count == 0)
                CloseWindow();
        }

        private void Default_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Keeps the backing field in step with the setting when it is changed elsewhere;
            // writing the field directly skips the setter, so no second save happens.
            if (e.PropertyName == "ShowNewDeviceWindowOnConnect")
            {
                showNewDeviceWindowOnConnect = Settings.Default.ShowNewDeviceWindowOnConnect;
                OnPropertyChanged(nameof(ShowNewDeviceWindowOnConnect));
            }
        }

        /// <summary>
        /// Closes window
        /// </summary>
        public void Close()
        {
            // Resets the same state as CloseWindow but raises no RequestClose.
            IsWindowOpen = false;
            _devicesList.Clear();
        }

        /// <summary>
        /// Title of new device detected window
        /// </summary>
        public string Title
        {
            get { return Strings.VidyoNewDeviceDetectedTitle; }
        }

        /// <summary>
        /// Your Vidyo client detected a new audio or video device
        /// </summary>
        public string Message
        {
            get { return Strings.VidyoNewDeviceDetectedMessage; }
        }

        public ObservableCollection<DeviceViewModel> DevicesList
        {
            get { return _devicesList; }
        }

        /// <summary>
        /// Detaches the handlers added in the constructor, so the model and the settings object no
        /// longer reference this instance.
        /// </summary>
        protected override void OnDispose()
        {
            deviceModel.OnDeviceAdded -= DeviceModel_OnDeviceAdded;
            deviceModel.OnDeviceRemovedUpdateDetectedList -= DeviceModel_OnDeviceRemovedUpdateDetectedList;
            Settings.Default.PropertyChanged -= Default_PropertyChanged;
            base.OnDispose();
        }
    }
}

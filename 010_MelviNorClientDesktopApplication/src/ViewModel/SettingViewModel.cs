using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.View.Window;
using MelviNor.Client.Desktop.Application.ViewModel.Window;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The settings panel: the voice and video devices (through the setting model of the voice
    /// conference), the camera's own setup, the device test window and the proxy that the
    /// conference uses when set by hand.
    /// </summary>
    internal class SettingViewModel : ModelBase
    {
        private readonly IRepository repository;
        private readonly VoiceControlModel voiceControlModel;

        private Visibility setupCameraButtonVisibility = Visibility.Collapsed;
        private RelayCommand setupCameraCommand;
        private RelayCommand openDeviceTestCommand;
        private VideoAudioDeviceSettingsWindow deviceTestWindow;
        private VideoAudioDeviceSettingsWindowViewModel deviceTestViewModel;

        public SettingViewModel(VoiceControlModel voiceControlModel, IRepository repository)
        {
            this.repository = repository;
            this.voiceControlModel = voiceControlModel;
            this.ConfigurationModel = new ConfigurationModel();
            this.SettingModel = voiceControlModel == null
                ? (ISettingModel)new DefaulSettingModel()
                : new VideoSettingModel(DeviceModel.GetInstance(), voiceControlModel, this.ConfigurationModel);
            this.SettingModel.Prepare();
            this.SettingModel.NotConnectedDeviceCheckEvent += SettingModel_NotConnectedDeviceCheckEvent;
            this.SettingModel.OnConferenceActiveChanged += SettingModel_OnConferenceActiveChanged;
        }

        /// <summary>
        /// The conference started: the meeting is told of each kind of device that is missing.
        /// </summary>
        private void SettingModel_NotConnectedDeviceCheckEvent(object sender, EventArgs e)
        {
            voiceControlModel.CheckNotConnectedDevices();
        }

        /// <summary>
        /// The camera setup button follows the conference's start and end at once.
        /// </summary>
        private void SettingModel_OnConferenceActiveChanged(object sender, bool isActive)
        {
            CommandManager.InvalidateRequerySuggested();
        }

        public ConfigurationModel ConfigurationModel { get; private set; }

        public ISettingModel SettingModel { get; private set; }

        public Visibility SetupCameraButtonVisibility
        {
            get { return setupCameraButtonVisibility; }
            set { SetProperty(ref setupCameraButtonVisibility, value); }
        }

        /// <summary>
        /// The proxy address and port are handed to the conference as soon as they change.
        /// </summary>
        public string ProxyAddress
        {
            get { return ConfigurationModel.Network_Address; }
            set
            {
                if (ConfigurationModel.Network_Address == value)
                {
                    return;
                }

                ConfigurationModel.Network_Address = value;
                OnPropertyChanged();
                ApplyManualNetworkSetting();
            }
        }

        public string ProxyPort
        {
            get { return ConfigurationModel.Network_Port; }
            set
            {
                if (ConfigurationModel.Network_Port == value)
                {
                    return;
                }

                ConfigurationModel.Network_Port = value;
                OnPropertyChanged();
                ApplyManualNetworkSetting();
            }
        }

        public ICommand SetupCameraCommand
        {
            get
            {
                return setupCameraCommand ?? (setupCameraCommand = new RelayCommand(
                    p => SettingModel.OpenCameraSetup(),
                    p => ConfigurationModel.IsSetupButtonEnabled));
            }
        }

        /// <summary>
        /// Opens the device test window; only one is open at a time.
        /// </summary>
        public ICommand OpenDeviceTestCommand
        {
            get
            {
                return openDeviceTestCommand ?? (openDeviceTestCommand = new RelayCommand(p =>
                {
                    if (deviceTestWindow != null)
                    {
                        return;
                    }

                    deviceTestViewModel = new VideoAudioDeviceSettingsWindowViewModel(repository, repository.ProfileModel.IsGuest, voiceControlModel);
                    deviceTestWindow = new VideoAudioDeviceSettingsWindow()
                    {
                        DataContext = deviceTestViewModel,
                        Owner = System.Windows.Application.Current.MainWindow,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    };
                    deviceTestWindow.Closed += DeviceTestWindow_Closed;
                    deviceTestWindow.Show();
                }));
            }
        }

        /// <summary>
        /// Closes the device test window, if it is open, on the UI thread.
        /// </summary>
        public async Task VideoAudioDeviceTestWindowClose()
        {
            await System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
            {
                if (deviceTestWindow != null)
                {
                    deviceTestWindow.Close();
                }
            });
        }

        private void DeviceTestWindow_Closed(object sender, EventArgs e)
        {
            deviceTestWindow.Closed -= DeviceTestWindow_Closed;
            deviceTestWindow = null;
            if (deviceTestViewModel != null)
            {
                deviceTestViewModel.Dispose();
                deviceTestViewModel = null;
            }
        }

        private void ApplyManualNetworkSetting()
        {
            ConfigurationModel.IsManualSetting = !string.IsNullOrEmpty(ProxyAddress);
            SettingModel.SetManualSetting(new ManualSettingInfoArgs()
            {
                IsManualSetting = ConfigurationModel.IsManualSetting,
                IsAlwaysUseProxySetting = ConfigurationModel.IsAlwaysUseVidyoProxy,
                SelectedManualNetworkSetting = ConfigurationModel.SelectedManualNetworkSetting,
                NetworkAddress = ProxyAddress,
                NetworkPort = ProxyPort
            });
        }

        protected override void OnDispose()
        {
            SettingModel.DeleteEventHandle();
            base.OnDispose();
        }
    }
}

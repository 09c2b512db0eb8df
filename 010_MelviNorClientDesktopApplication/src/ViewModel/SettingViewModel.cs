using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.View.Window;
using MelviNor.Client.Desktop.Application.ViewModel.Window;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The settings panel: the voice and video devices (through the setting model of the voice
    /// conference), the camera's own setup, the device test window, the saved options of
    /// ConfigurationModel and the proxy that the conference uses when set by hand.
    /// </summary>
    internal class SettingViewModel : ModelBase
    {
        private readonly IRepository repository;
        private readonly VoiceControlModel voiceControlModel;

        private Visibility setupCameraButtonVisibility = Visibility.Collapsed;
        private RelayCommand setupCameraCommand;
        private RelayCommand openDeviceTestCommand;
        private RelayCommand saveNetworkSettingsCommand;
        private VideoAudioDeviceSettingsWindow deviceTestWindow;
        private VideoAudioDeviceSettingsWindowViewModel deviceTestViewModel;

        public SettingViewModel(VoiceControlModel voiceControlModel, IRepository repository)
        {
            this.repository = repository;
            this.voiceControlModel = voiceControlModel;
            this.ConfigurationModel = new ConfigurationModel();
            // The saved options are shown; ConfigurationModel's setters save the user's changes.
            this.ConfigurationModel.UpdateDisplayLimitWithoutUpdatingUserConfig(Settings.Default.ParticipantDisplayLimitV2);
            this.ConfigurationModel.CurrentResolution = Array.IndexOf(new[] { ConfigurationModel.ConferenceQualityHigh, ConfigurationModel.ConferenceQualityNormal, ConfigurationModel.ConferenceQualitySlow }, Settings.Default.ConferenceQuality);
            this.ConfigurationModel.ShowCameraPictureIsChecked = Settings.Default.ShowCameraPicture;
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
        /// The proxy address and port are handed to the conference with the other network
        /// settings by SaveNetworkSettingsCommand.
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
        /// Hands the manual network settings (manual or not, which settings, always the proxy,
        /// address and port) to the conference and saves them.
        /// </summary>
        public ICommand SaveNetworkSettingsCommand
        {
            get
            {
                return saveNetworkSettingsCommand ?? (saveNetworkSettingsCommand = new RelayCommand(p =>
                {
                    ApplyManualNetworkSetting();
                    SettingModel.SaveNetworkSettings();
                }));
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
                    // The view model ends the window by DialogResult, which needs ShowDialog.
                    deviceTestWindow.ShowDialog();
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
            // The window saves the audio adjustments and the profile picture choice: apply and show them.
            SettingModel.SaveManualAdjustmentSetting();
            ConfigurationModel.ShowCameraPictureIsChecked = Settings.Default.ShowCameraPicture;
            if (deviceTestViewModel != null)
            {
                deviceTestViewModel.Dispose();
                deviceTestViewModel = null;
            }
        }

        private void ApplyManualNetworkSetting()
        {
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

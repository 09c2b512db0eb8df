/*
 * Bindable settings state: each setter stores its value and raises PropertyChanged so WPF bindings
 * refresh. Three setters also write to Settings.Default and call App.SaveSettings at once: the
 * participant display limit, the conference quality chosen through CurrentResolution, and the
 * camera picture flag. Derived properties such as EnableManualSettingPanel and the two network
 * flags are computed on each read, and the setters they depend on raise their change events.
 * ProxyCommand only sets ShowProxySetting to true.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Desktop.Application.Properties;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class ConfigurationModel : ModelBase
    {
        /// <summary>
        /// This text is what the CurrentResolution setter stores in
        /// Settings.Default.ConferenceQuality, where 0, 1 and 2 map to High resolution, Normal and
        /// Slow network.
        /// </summary>
        public static string ConferenceQualitySlow = "Slow network";
        public static string ConferenceQualityNormal = "Normal";
        public static string ConferenceQualityHigh = "High resolution";
        private bool vidyoLocationEnable = true;
        private bool isSetupButtonEnabled;
        private bool isAlwaysUseVidyoProxy;
        private bool isManualSetting;
        private bool enableManualSetting = true;
        private Visibility onlyUseVidyoTenantVisibility;
        private Visibility manualAdjustmentButtonVisibility;
        /// <summary>
        /// Used until CurrentDisplayLimit is set or UpdateDisplayLimitWithoutUpdatingUserConfig
        /// replaces it.
        /// </summary>
        private int currentDisplayLimit = 50;
        private bool isOptionsEnabled = true;
        private Visibility locationVisibility = Visibility.Collapsed;
        private string currentLocation;
        /// <summary>
        /// Starts as an empty collection, so bindings see no locations rather than null.
        /// </summary>
        private ObservableCollection<string> locations = new ObservableCollection<string>();

        #region ProxySetting
        /// <summary>
        /// Unlike the setters guarded by an equality check, this one and IsSetupButtonEnabled raise
        /// PropertyChanged even when the value is unchanged.
        /// </summary>
        public bool VidyoLocationEnable
        {
            get
            {
                return this.vidyoLocationEnable;
            }
            set
            {
                this.vidyoLocationEnable = value;
                this.OnPropertyChanged("VidyoLocationEnable");
            }
        }

        public bool IsSetupButtonEnabled
        {
            get
            {
                return this.isSetupButtonEnabled;
            }
            set
            {
                this.isSetupButtonEnabled = value;
                this.OnPropertyChanged("IsSetupButtonEnabled");
            }
        }

        public bool IsAlwaysUseVidyoProxy
        {
            get
            {
                return this.isAlwaysUseVidyoProxy;
            }

            set
            {
                // The equality check skips the event when nothing changes.
                if (value != this.isAlwaysUseVidyoProxy)
                {
                    this.isAlwaysUseVidyoProxy = value;
                    this.OnPropertyChanged("IsAlwaysUseVidyoProxy");
                }
            }
        }

        public bool IsManualSetting
        {
            get
            {
                return this.isManualSetting;
            }

            set
            {
                if (value != this.isManualSetting)
                {
                    this.isManualSetting = value;
                    this.OnPropertyChanged("IsManualSetting");
                    // EnableManualSettingPanel is computed from this value, so its binding has to
                    // be notified as well.
                    this.OnPropertyChanged("EnableManualSettingPanel");
                }
            }
        }

        /// <summary>
        /// True only when both flags are true. For example, IsManualSetting true with
        /// EnableManualSetting false gives false.
        /// </summary>
        public bool EnableManualSettingPanel
        {
            get
            {
                return this.EnableManualSetting && this.IsManualSetting;
            }
        }

        public bool EnableManualSetting
        {
            get { return enableManualSetting; }
            // This setter raises no event, so a bound EnableManualSettingPanel is read again only
            // when IsManualSetting next changes.
            set { enableManualSetting = value; }
        }
        #endregion


        public int LastParticipantDisplay { get; set; }

        /// <summary>
        /// Participant display limit from user configuration
        /// </summary>
        public int CurrentDisplayLimit
        {
            get { return currentDisplayLimit; }

            set
            {
                currentDisplayLimit = value;

                // With options disabled, the new limit is kept in memory only. App.SaveSettings
                // still runs and the event still fires, even when the value is unchanged.
                if (IsOptionsEnabled)
                {
                    Settings.Default.ParticipantDisplayLimitV2 = currentDisplayLimit;
                }

                App.SaveSettings();
                this.OnPropertyChanged("CurrentDisplayLimit");
            }
        }

        /// <summary>
        /// Display limit will not be persisted to user configuration
        /// </summary>
        /// <param name="newLimitValue"></param>
        public void UpdateDisplayLimitWithoutUpdatingUserConfig(int newLimitValue)
        {
            // Writes the field directly instead of going through the setter, so neither
            // ParticipantDisplayLimitV2 nor SaveSettings is touched. Bindings are still notified.
            this.currentDisplayLimit = newLimitValue;
            this.OnPropertyChanged(nameof(CurrentDisplayLimit));
        }

        public Visibility OnlyUseVidyoTenantVisibility
        {
            get
            {
                return onlyUseVidyoTenantVisibility;
            }

            set
            {
                if (onlyUseVidyoTenantVisibility != value)
                {
                    onlyUseVidyoTenantVisibility = value;
                    OnPropertyChanged("OnlyUseVidyoTenantVisibility");
                }
            }
        }

        public Visibility ManualAdjustmentButtonVisibility
        {
            get
            {
                return manualAdjustmentButtonVisibility;
            }

            set
            {
                if (manualAdjustmentButtonVisibility != value)
                {
                    manualAdjustmentButtonVisibility = value;
                    OnPropertyChanged("ManualAdjustmentButtonVisibility");
                }
            }
        }

        public bool IsOptionsEnabled
        {
            get
            {
                return isOptionsEnabled;
            }

            set
            {
                if (isOptionsEnabled != value)
                {
                    isOptionsEnabled = value;
                    OnPropertyChanged("IsOptionsEnabled");
                }
            }
        }

        public string CurrentLocation
        {
            get
            {
                return currentLocation;
            }

            set
            {
                // CurrentLocation and LocationVisibility raise their events on every set, whether
                // the value changed or not.
                currentLocation = value;
                this.OnPropertyChanged("CurrentLocation");
            }
        }

        public Visibility LocationVisibility
        {
            get
            {
                return locationVisibility;
            }

            set
            {
                locationVisibility = value;
                OnPropertyChanged("LocationVisibility");
            }
        }

        public ObservableCollection<string> Locations
        {
            get
            {
                return this.locations;
            }

            set
            {
                // Replacing the collection raises Locations. Changes inside the collection are
                // reported by the ObservableCollection itself.
                this.locations = value;
                this.OnPropertyChanged("Locations");
            }
        }

        #region Proxy Setting
        private ICommand proxyCommand;
        private bool showProxySetting;

        public ICommand ProxyCommand
        {
            get
            {
                // Created on first read and cached, so every read returns the same command. Its
                // parameter is ignored.
                if (this.proxyCommand == null)
                {
                    this.proxyCommand = new RelayCommand(param =>
                    {
                        this.ShowProxySetting = true;
                    });
                }

                return this.proxyCommand;
            }
        }

        public bool ShowProxySetting
        {
            get
            {
                return this.showProxySetting;
            }
            set
            {
                if (value != this.showProxySetting)
                {
                    this.showProxySetting = value;
                    this.OnPropertyChanged("ShowProxySetting");
                }
            }
        }

        /// <summary>
        /// 0 makes IsUseTONetworkSetting true and 1 makes IsUseFfManualSetting true. Any other
        /// value leaves both false.
        /// </summary>
        private int selectedManualNetworkSetting = 0;
        public int SelectedManualNetworkSetting
        {
            get { return selectedManualNetworkSetting; }
            set
            {
                selectedManualNetworkSetting = value;
                // This setter raises the two derived flags but not SelectedManualNetworkSetting
                // itself.
                OnPropertyChanged(nameof(IsUseTONetworkSetting));
                OnPropertyChanged(nameof(IsUseFfManualSetting));
            }
        }

        public bool IsUseTONetworkSetting
        {
            get { return selectedManualNetworkSetting == 0; }
            // Only true acts, as with a radio button: setting false leaves the selection alone,
            // and the choice moves when the other flag is set to true.
            set { if (value) { SelectedManualNetworkSetting = 0; OnPropertyChanged(nameof(IsUseTONetworkSetting)); } }
        }
        
        public bool IsUseFfManualSetting
        {
            get { return selectedManualNetworkSetting == 1; }
            set { if (value) { SelectedManualNetworkSetting = 1; OnPropertyChanged(nameof(IsUseFfManualSetting)); } }
        }
        private string network_Address;
        public string Network_Address
        {
            get { return network_Address; }
            // Address and port are kept as strings, and nothing here parses them.
            set { if (value != network_Address) { network_Address = value; OnPropertyChanged("Network_Address"); } }
        }
        private string network_Port;
        public string Network_Port
        {
            get { return network_Port; }
            set { if (value != network_Port) { network_Port = value; OnPropertyChanged("Network_Port"); } }
        }

        #region meeting setting
        /// <summary>
        /// -1 means no quality has been chosen yet. Any value other than 0, 1 or 2 updates the
        /// field but leaves ConferenceQuality as it was, though settings are still saved and the
        /// event fires.
        /// </summary>
        private int currentResolution = -1;
        public int CurrentResolution
        {
            get
            {
                return currentResolution;
            }
            set
            {
                if (currentResolution != value)
                {
                    currentResolution = value;

                    // For example, setting 2 stores "Slow network", then saves.
                    if (this.CurrentResolution == 1)
                    {
                        Settings.Default.ConferenceQuality = ConferenceQualityNormal;
                    }
                    else if (this.CurrentResolution == 2)
                    {
                        Settings.Default.ConferenceQuality = ConferenceQualitySlow;
                    }
                    else if (this.CurrentResolution == 0)
                    {
                        Settings.Default.ConferenceQuality = ConferenceQualityHigh;
                    }

                    App.SaveSettings();
                    this.OnPropertyChanged("CurrentResolution");
                }
            }
        }
        private bool showCameraPictureIsChecked;
        public bool ShowCameraPictureIsChecked
        {
            get
            {
                return showCameraPictureIsChecked;
            }

            set
            {
                // The setting is written and saved only on a real change, but the event below
                // fires on every set.
                if (showCameraPictureIsChecked != value)
                {
                    showCameraPictureIsChecked = value;
                    Settings.Default.ShowCameraPicture = showCameraPictureIsChecked;
                    App.SaveSettings();
                }

                OnPropertyChanged(nameof(ShowCameraPictureIsChecked));
            }
        }
        #endregion
        #endregion
    }
}

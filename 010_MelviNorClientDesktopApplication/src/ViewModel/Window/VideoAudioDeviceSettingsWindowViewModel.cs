/*
 * Backs a settings dialog where the user previews a camera and tests a microphone and speaker,
 * then either applies the choices or cancels them. It works in two modes. Without a
 * VoiceControlModel (login), start-up state comes from Settings and it runs its own audio device
 * watcher and a device-changed popup. With a VoiceControlModel (joining or in a conference),
 * start-up state comes from the live conference, and main-channel camera and screen-share events
 * pause and resume the preview. The checkbox setters forward every change to the video and audio
 * test models through CreateVDTSettingArgs, UIMicMute and UISpeakerMute. ApplyChangesCommand
 * writes the final state to Settings, DeviceModel and the live conference.
 */
namespace MelviNor.Client.Desktop.Application.ViewModel.Window
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using MelviNor.Client.Desktop.Application.Model;
    using MelviNor.Client.Desktop.Application.Model.Agent;
    using MelviNor.Client.Desktop.Application.Model.Repository;
    using MelviNor.Client.Desktop.Application.Properties;
    using MelviNor.Client.MultimediaDeviceControl;
    using MelviNor.Client.UIFramework;
    using MelviNor.Client.UIFramework.Helper;
    using MelviNor.Client.UIFramework.Utilities;
    using MelviNor.Client.VoicemeetingManaged;
    using MelviNor.Client.Desktop.Application.View;
    using MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages;
    using MelviNor.Client.Desktop.Application.Resources;
    using MelviNor.Client.Desktop.Application.View.Controls;

    internal class VideoAudioDeviceSettingsWindowViewModel : ModelBase
    {
        /// <summary>
        /// Created, and its events hooked, only when no VoiceControlModel is passed, so it stays
        /// null in conference mode and each use of it is null-checked.
        /// </summary>
        private DeviceChangedWindowViewModel deviceChangedWindowViewModel;

        /// <summary>
        /// Set each time the device-changed view model asks to show its window; RequestClose and
        /// OnDispose close it through this field.
        /// </summary>
        private DeviceChangedWindow deviceChangedWindow;

        /// <summary>
        /// Stays false while the constructor runs PrepareVideoSection and PrepareAudioDevice, so
        /// the MicOnChecked assignments made there never count as a user action.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// True only after the user has ticked the microphone on and before the WASAPI reader
        /// reports it initialized; a microphone access denial raises a popup only while this is
        /// set.
        /// </summary>
        private bool isTurnedMicOnByUser;

        #region Constructor

        /// <summary>
        /// Login mode passes no voiceControlModel; conference mode passes the running one. The test
        /// models are built before anything else because the property setters reached from
        /// PrepareVideoSection and PrepareAudioDevice call into them.
        /// </summary>
        public VideoAudioDeviceSettingsWindowViewModel(IRepository repository, bool isGuest = false, VoiceControlModel voiceControlModel = null)
        {
            this.VDTControlModel = new DeviceVideoTestControlModel(repository, isGuest);
            this.ADTControlModel = new AudioDeviceTestControlModel(repository);
            this.VoiceControlModel = voiceControlModel;

            // set current device
            this.DeviceModel = DeviceModel.GetInstance();

            // These three subscriptions are made in both modes and are released in
            // RemoveEventListeners.
            Settings.Default.PropertyChanged += this.Default_PropertyChanged;
            this.ADTControlModel.MicrophoneAccessDenied += this.ADTControlModel_MicrophoneAccessDenied;
            this.ADTControlModel.MicrophoneWasapiReaderInitialized += this.ADTControlModel_MicrophoneWasapiReaderInitialized;
            // SetDeviceSetting and the device-changed popup belong to login mode only; in
            // conference mode the VoiceControlModel events wired in PrepareVoiceControlModel play
            // that role.
            if (voiceControlModel == null)
            {
                this.DeviceModel.SetDeviceSetting();
                deviceChangedWindowViewModel = new DeviceChangedWindowViewModel(this.DeviceModel);
                deviceChangedWindowViewModel.ShowDeviceChangedWindow += this.DeviceChangedWindowViewModel_ShowDeviceChangedWindow;
                deviceChangedWindowViewModel.RequestClose += this.DeviceChangedWindowViewModel_RequestClose;
            }

            App.logger.InfoFormat("[vadtwvm] new. obj:{0}", this.GetHashCode());

            // Video is prepared before audio. PrepareVideoSection ends by starting the video test
            // with the checkbox state it has just loaded.
            this.PrepareVideoSection();
            this.PrepareAudioDevice();

            // Set last so that from here on, turning the microphone on through MicOnChecked marks
            // it as the user's action.
            this.isInitialized = true;
        }

        /// <summary>
        /// A reader that initializes proves the microphone is usable, so the flag is cleared and a
        /// later denial will not produce a popup until the user turns the microphone on again.
        /// </summary>
        private void ADTControlModel_MicrophoneWasapiReaderInitialized(object sender, System.EventArgs e)
        {
            this.isTurnedMicOnByUser = false;
        }

        /// <summary>
        /// The event may arrive off the UI thread, so the work is queued on the dispatcher before
        /// any window or bound property is touched.
        /// </summary>
        private void ADTControlModel_MicrophoneAccessDenied(object sender, System.EventArgs e)
        {
            this.GetDispatcher().BeginInvoke(new System.Action(() =>
            {
                // A popup is shown only when the denial follows the user's own click; a denial met
                // during start-up just unticks the box.
                if (this.isTurnedMicOnByUser)
                {
                    var viewModel = new DeviceAccessDenyNotifyMessageViewModel(Strings.MicrophoneDeny)
                    {
                        AutoClose = true
                    };
                    var window = new MeetingNotificationWindow(viewModel);
                    // When the user acts on the popup, the handler below opens the operating
                    // system's microphone privacy settings.
                    viewModel.OpenInvokeEvent += this.DeviceAccessDenyNotification_OpenInvokeEvent;
                    (Application.Current as MelviNor.Client.Desktop.Application.App).notificationWindow.AddNotification(window);
                }

                // Runs whether or not a popup was shown. If the box was ticked, the setter clears
                // isTurnedMicOnByUser and tells the audio test model to mute.
                this.MicOnChecked = false;
            }));
        }

        private void DeviceAccessDenyNotification_OpenInvokeEvent(object sender, System.EventArgs e)
        {
            VoiceControlModel.OpenMicrophonePrivacySettings();
        }

        /// <summary>
        /// Call order matters. The mask view model must exist before the mask checkbox is set, and
        /// all checkbox fields are filled before the final Start call so that it receives the
        /// complete state.
        /// </summary>
        private void PrepareVideoSection()
        {
            this.PrepareMaskBackgroundSetting();
            this.VDTControlModel.LinphoneErrorMessageNotification += this.VDTControlModel_LinphoneErrorMessageNotification;
            this.DeviceModel.CameraDevicesUpdateCompleted += this.DeviceModel_CameraDevicesUpdateCompleted;
            // The setter ignores a null camera. Otherwise, when the device differs from EMPTY and
            // the profile picture is still off, it already asks the video test model to change
            // device.
            this.CurrentCamera = this.DeviceModel.CurrentCamera;
            this.videoConnectMode = ConnectMode.Server;
            // Guests never show the profile picture, whatever the saved setting says.
            this.ProfilePictureOnChecked = (this.IsGuest == false) && Settings.Default.ShowCameraPicture;
            this.BgMaskOnChecked = Settings.Default.BackgroudMaskEnable;
            // In conference mode the camera-off box follows the live conference through
            // PrepareVoiceControlModel; at login it comes from the saved join preference.
            if (this.VoiceControlModel != null)
            {
                // Join conference
                this.PrepareVoiceControlModel();
            }
            else
            {
                // Login
                this.CamOffChecked = Settings.Default.CameraMuteJoin;
            }

            // Starts the preview with a snapshot of the connect mode, camera and three checkbox
            // fields as they stand now.
            this.VDTControlModel.Start(this.CreateVDTSettingArgs());
        }

        /// <summary>
        /// Called from Apply, Cancel and OnDispose, so it can run more than once; removing a
        /// handler that is no longer attached leaves a C# event unchanged. After it runs, no
        /// outside change can reach this view model's handlers.
        /// </summary>
        private void RemoveEventListeners()
        {
            this.DeviceModel.CameraDevicesUpdateCompleted -= this.DeviceModel_CameraDevicesUpdateCompleted;
            Settings.Default.PropertyChanged -= this.Default_PropertyChanged;
            if (this.ADTControlModel != null)
            {
                this.ADTControlModel.MicrophoneAccessDenied -= this.ADTControlModel_MicrophoneAccessDenied;
                this.ADTControlModel.MicrophoneWasapiReaderInitialized -= this.ADTControlModel_MicrophoneWasapiReaderInitialized;
            }

            if (this.VDTControlModel != null)
            {
                this.VDTControlModel.LinphoneErrorMessageNotification -= this.VDTControlModel_LinphoneErrorMessageNotification;
            }

            if (this.VoiceControlModel != null)
            {
                this.VoiceControlModel.PropertyChanged -= this.VoiceControlModel_PropertyChanged;
                this.VoiceControlModel.MainChannelVideoDeviceChanged -= this.VoiceControlModel_MainChannelVideoDeviceChanged;
                this.VoiceControlModel.AppShareOnOffChanged -= this.VoiceControlModel_AppShareOnOffChanged;
                this.VoiceControlModel.MainChannelVideoDevicesUpdating -= this.VoiceControlModel_MainChannelVideoDevicesUpdating;
                this.VoiceControlModel.ScreenSharingStopping -= this.VoiceControlModel_ScreenSharingStopping;
            }

            if (deviceChangedWindowViewModel != null)
            {
                deviceChangedWindowViewModel.ShowDeviceChangedWindow -= DeviceChangedWindowViewModel_ShowDeviceChangedWindow;
                deviceChangedWindowViewModel.RequestClose -= DeviceChangedWindowViewModel_RequestClose;
            }
        }

        /// <summary>
        /// The whole teardown is queued on the dispatcher, so it runs later on the UI thread. The
        /// UI-thread handlers queued earlier by this class therefore run before the references they
        /// use are nulled.
        /// </summary>
        protected override void OnDispose()
        {
            this.GetDispatcher().BeginInvoke(new System.Action(() =>
            {
                App.logger.InfoFormat("[vadtwvm] OnDispose. obj: {0}", this.GetHashCode());
                this.RemoveEventListeners();
                // A conference's VoiceControlModel is only released, never disposed. The audio
                // device watcher exists only in login mode, started in PrepareAudioDevice, so it
                // is stopped only in that case.
                if (this.VoiceControlModel != null)
                {
                    this.VoiceControlModel = null;
                }
                else
                {
                    this.ADTControlModel.StopDeviceWatcher();
                }

                if (this.deviceChangedWindowViewModel != null)
                {
                    deviceChangedWindowViewModel.Dispose();
                    deviceChangedWindowViewModel = null;
                }

                if (this.deviceChangedWindow != null)
                {
                    this.deviceChangedWindow.Close();
                    this.deviceChangedWindow = null;
                }

                // The test models were created by this class, so they are disposed here; the
                // DeviceModel reference below is only dropped.
                if (this.VDTControlModel != null)
                {
                    this.VDTControlModel.Dispose();
                    this.VDTControlModel = null;
                }

                if (this.ADTControlModel != null)
                {
                    this.ADTControlModel.Dispose();
                    this.ADTControlModel = null;
                }

                if (this.DeviceModel != null)
                {
                    this.DeviceModel = null;
                }
            }));
        }

        /// <summary>
        /// Only logs when the object is finalized, which helps show whether instances are released
        /// after the dialog closes.
        /// </summary>
        ~VideoAudioDeviceSettingsWindowViewModel()
        {
            App.logger.InfoFormat("[vadtwvm] disposed. obj:{0}", this.GetHashCode());
        }
        #endregion
        public DeviceModel DeviceModel { get; private set; }

        public DeviceVideoTestControlModel VDTControlModel { get; private set; }

        public AudioDeviceTestControlModel ADTControlModel { get; private set; }

        public VoiceControlModel VoiceControlModel { get; private set; }
        /// <summary>
        /// Returns false once OnDispose has nulled the video test model.
        /// </summary>
        public bool IsGuest
        {
            get
            {
                if (this.VDTControlModel == null)
                {
                    return false;
                }

                return this.VDTControlModel.IsGuest;
            }
        }

        private bool isJoiningVideoConference;

        /// <summary>
        /// Any real change, whether to true or to false, turns auto-closing on.
        /// SettingsButtonCommand is the only code here that turns it off.
        /// </summary>
        public bool IsJoiningVideoConference
        {
            get
            {
                return this.isJoiningVideoConference;
            }

            set
            {
                if (this.SetProperty(ref this.isJoiningVideoConference, value, "IsJoiningVideoConference"))
                {
                    this.IsAutoClosing = true;
                }
            }
        }

        /// <summary>
        /// Loaded once from Settings when the object is created.
        /// </summary>
        private bool showPreviewWindowWhenJoiningConference =
            Settings.Default.ShowPreviewWindowWhenJoiningConference;

        public bool ShowPreviewWindowWhenJoiningConference
        {
            get
            {
                return this.showPreviewWindowWhenJoiningConference;
            }

            set
            {
                // Unlike the other options, which wait for ApplyChangesCommand, this one is saved
                // at once, so cancelling the dialog does not undo it.
                if (this.SetProperty(ref this.showPreviewWindowWhenJoiningConference, value, "ShowPreviewWindowWhenJoiningConference"))
                {
                    Settings.Default.ShowPreviewWindowWhenJoiningConference = this.showPreviewWindowWhenJoiningConference;
                    App.SaveSettings();
                }
            }
        }

        private bool isAutoClosing;

        /// <summary>
        /// The code here sets it to true when IsJoiningVideoConference changes and to false through
        /// SettingsButtonCommand; it has no other writers.
        /// </summary>
        public bool IsAutoClosing
        {
            get
            {
                return this.isAutoClosing;
            }

            set
            {
                this.SetProperty(ref this.isAutoClosing, value, "IsAutoClosing");
            }
        }

        private RelayCommand applyChangesCommand;

        /// <summary>
        /// The command parameter must be the dialog's Window, because the last line sets
        /// DialogResult on it through an 'as' cast. Listeners are removed first so that no camera,
        /// settings or conference event can change the state while it is being saved.
        /// </summary>
        public ICommand ApplyChangesCommand
        {
            get
            {
                return this.applyChangesCommand ??
                    (this.applyChangesCommand = new RelayCommand(p =>
                    {

                        this.RemoveEventListeners();
                        // Stops the preview before the chosen camera is handed to DeviceModel
                        // below, and cancels any open mask background editor.
                        this.VDTControlModel.SetEnableDevTest(false);
                        this.maskBackgroundWindowViewModel.CancelCommand.Execute(null);

                        // With no camera selected, the saved camera keys are left as they were so
                        // the last real device can be matched again later.
                        if (this.CurrentCamera != VideoDevice.EMPTY)
                        {
                            if (Settings.Default.CurrentCamera != this.CurrentCamera.FriendlyName)
                            {
                                Settings.Default.CurrentCamera = this.CurrentCamera.FriendlyName;
                            }

                            if (Settings.Default.CurrentCameraMFDevicePath != this.CurrentCamera.MFDevicePath)
                            {
                                Settings.Default.CurrentCameraMFDevicePath = this.CurrentCamera.MFDevicePath;
                            }

                            if (Settings.Default.CurrentCameraDSDevicePath != this.CurrentCamera.DSDevicePath)
                            {
                                Settings.Default.CurrentCameraDSDevicePath = this.CurrentCamera.DSDevicePath;
                            }
                        }

                        // Backgroud mask setting.
                        if (Settings.Default.BackgroudMaskEnable != this.BgMaskOnChecked)
                        {
                            Settings.Default.BackgroudMaskEnable = this.BgMaskOnChecked;
                        }

                        // The background chosen inside this dialog is stored under a separate test
                        // key; it becomes the real selection only when the mask is on at apply
                        // time.
                        if (this.BgMaskOnChecked && Settings.Default.SelectedMaskBackground != Settings.Default.SelectedMaskBackgroundInVideoDeviceTest)
                        {
                            Settings.Default.SelectedMaskBackground = Settings.Default.SelectedMaskBackgroundInVideoDeviceTest;
                        }

                        if (Settings.Default.CameraMuteJoin != this.CamOffChecked)
                        {
                            Settings.Default.CameraMuteJoin = this.CamOffChecked;
                        }

                        // The saved keys hold mute flags, the inverse of the on checkboxes. For
                        // example, MicOnChecked true is stored as MicMuteJoin false.
                        if (Settings.Default.MicMuteJoin != !this.MicOnChecked)
                        {
                            Settings.Default.MicMuteJoin = !this.MicOnChecked;
                        }

                        if (Settings.Default.SpeakerMuteOnJoin != !this.SpeakerOnChecked)
                        {
                            Settings.Default.SpeakerMuteOnJoin = !this.SpeakerOnChecked;
                        }

                        // Audio processing options are written only when the audio test model
                        // marks them editable or selectable; otherwise the saved value is kept.
                        if (Settings.Default.SpeakerAgc != this.ADTControlModel.SpeakerAgc && this.ADTControlModel.SpeakerAgcEditable)
                        {
                            Settings.Default.SpeakerAgc = this.ADTControlModel.SpeakerAgc;
                        }

                        if (Settings.Default.RNNoise != this.ADTControlModel.RNNoise && this.ADTControlModel.RNNoiseEditable)
                        {
                            Settings.Default.RNNoise = this.ADTControlModel.RNNoise;
                        }

                        if (Settings.Default.MicAgc != this.ADTControlModel.MicAgc && this.ADTControlModel.MicAgcSelectable)
                        {
                            Settings.Default.MicAgc = this.ADTControlModel.MicAgc;
                        }

                        // The live conference is changed only when it has actually started. Before
                        // that, only the saved join preferences above take effect.
                        if (this.VoiceControlModel != null &&
                            this.VoiceControlModel.VoicePanelStatus == VoicePanelStatusType.vStarted)
                        {
                            // The condition holds when a camera is selected, or when none is
                            // selected but the profile picture is on. With no camera and no
                            // picture, the conference's camera state is left alone.
                            if ((this.CurrentCamera == VideoDevice.EMPTY && this.profilePictureOnChecked) ||
                                (this.IsGuest && this.CurrentCamera != VideoDevice.EMPTY || this.CurrentCamera != VideoDevice.EMPTY))
                            {
                                this.VoiceControlModel.IsCameraOn = !this.CamOffChecked;
                            }
                            // The flags are set first and then pushed through DoSetMicMute and
                            // DoSetSpeakerMute.
                            this.VoiceControlModel.IsMicOn = this.MicOnChecked;
                            this.VoiceControlModel.IsSpeakerOn = this.SpeakerOnChecked;

                            this.VoiceControlModel.DoSetMicMute();
                            this.VoiceControlModel.DoSetSpeakerMute();
                        }

                        // Guests never write the profile picture preference, in the same way as
                        // the start-up value that ignores it for them.
                        if (!this.IsGuest && Settings.Default.ShowCameraPicture != this.profilePictureOnChecked)
                        {
                            Settings.Default.ShowCameraPicture = this.profilePictureOnChecked;
                        }

                        // The speaker is saved as the literal "Default" when the default-device
                        // item is chosen, and otherwise as the device's DirectShow GUID string.
                        if (this.ADTControlModel.SpeakerAudioDevice != null && this.DeviceModel.CurrentSpeaker != null)
                        {
                            if (this.ADTControlModel.SpeakerAudioDevice.IsDefaultItem &&
                                Settings.Default.CurrentGuidSpeaker != "Default")
                            {
                                Settings.Default.CurrentGuidSpeaker = "Default";
                            }
                            else if (!this.ADTControlModel.SpeakerAudioDevice.IsDefaultItem)
                            {
                                // DeviceModel switches speaker when the two sides differ in being
                                // the default item, or when IsSameAudioDevice says they are
                                // different devices.
                                if (Settings.Default.CurrentGuidSpeaker != this.ADTControlModel.SpeakerAudioDevice.AudioDeviceData.DsGuid.ToString())
                                {
                                    Settings.Default.CurrentGuidSpeaker = this.ADTControlModel.SpeakerAudioDevice.AudioDeviceData.DsGuid.ToString();
                                }
                            }

                            // After relaunch, the DeviceModel.CurrentSpeaker will be point to default audio device.
                            if (this.ADTControlModel.SpeakerAudioDevice.IsDefaultItem && !this.DeviceModel.CurrentSpeaker.IsDefaultItem ||
                                    (!this.ADTControlModel.SpeakerAudioDevice.IsDefaultItem && this.DeviceModel.CurrentSpeaker.IsDefaultItem) ||
                                    (!AudioDevice.IsSameAudioDevice(this.DeviceModel.CurrentSpeaker, this.ADTControlModel.SpeakerAudioDevice)))
                            {
                                // if is it the default audio device, then use the default audio device and don't bother the previous setting.
                                this.DeviceModel.ChangeSpeaker(this.ADTControlModel.SpeakerAudioDevice);
                            }
                        }
                        else if (this.ADTControlModel.SpeakerAudioDevice != null && this.DeviceModel.CurrentSpeaker == null)
                        {
                            // If DeviceModel had no speaker, the chosen one is taken as it is,
                            // without touching the saved GUID. If the test model has no speaker,
                            // nothing changes.
                            this.DeviceModel.ChangeSpeaker(this.ADTControlModel.SpeakerAudioDevice);
                        }

                        // Same rules as the speaker block: save "Default" or the GUID, then switch
                        // DeviceModel only on a real difference, or adopt the choice directly when
                        // DeviceModel has no microphone.
                        if (this.ADTControlModel.MicAudioDevice != null && this.DeviceModel.CurrentMic != null)
                        {
                            if (this.ADTControlModel.MicAudioDevice.IsDefaultItem &&
                                Settings.Default.CurrentGuidMicrophone != "Default")
                            {
                                Settings.Default.CurrentGuidMicrophone = "Default";
                            }
                            else if (!this.ADTControlModel.MicAudioDevice.IsDefaultItem)
                            {
                                if (Settings.Default.CurrentGuidMicrophone != this.ADTControlModel.MicAudioDevice.AudioDeviceData.DsGuid.ToString())
                                {
                                    Settings.Default.CurrentGuidMicrophone = this.ADTControlModel.MicAudioDevice.AudioDeviceData.DsGuid.ToString();
                                }
                            }

                            if (this.ADTControlModel.MicAudioDevice.IsDefaultItem && !this.DeviceModel.CurrentMic.IsDefaultItem ||
                                    (!this.ADTControlModel.MicAudioDevice.IsDefaultItem && this.DeviceModel.CurrentMic.IsDefaultItem) ||
                                    (!AudioDevice.IsSameAudioDevice(this.DeviceModel.CurrentMic, this.ADTControlModel.MicAudioDevice)))
                            {
                                this.DeviceModel.ChangeMic(this.ADTControlModel.MicAudioDevice);
                            }
                        }
                        else if (this.ADTControlModel.MicAudioDevice != null && this.DeviceModel.CurrentMic == null)
                        {
                            this.DeviceModel.ChangeMic(this.ADTControlModel.MicAudioDevice);
                        }

                        // Assigned even when CurrentCamera is EMPTY, as long as it is not the same
                        // device as DeviceModel's camera.
                        if (!this.CurrentCamera.IsSameDeviceWith(this.DeviceModel.CurrentCamera))
                        {
                            this.DeviceModel.CurrentCamera = this.CurrentCamera;
                        }

                        // All Settings writes above are held in memory until this one save.
                        // Setting DialogResult closes a modally shown window.
                        App.SaveSettings();
                        (p as Window).DialogResult = true;
                    }));
            }
        }

        private RelayCommand cancelButtonCommand;

        /// <summary>
        /// Cancel saves nothing to Settings or DeviceModel; only
        /// ShowPreviewWindowWhenJoiningConference, already saved by its own setter, survives. The
        /// mask editor is closed and listeners released as in Apply.
        /// </summary>
        public ICommand CancelButtonCommand
        {
            get
            {
                return this.cancelButtonCommand ??
                    (this.cancelButtonCommand = new RelayCommand(p =>
                    {
                        this.maskBackgroundWindowViewModel.CancelCommand.Execute(null);
                        this.RemoveEventListeners();
                        (p as Window).DialogResult = false;
                    }));
            }
        }

        private RelayCommand settingsButtonCommand;

        /// <summary>
        /// Turns auto-closing off, presumably so the dialog stays open once the user reaches for
        /// the settings.
        /// </summary>
        public ICommand SettingsButtonCommand
        {
            get
            {
                return this.settingsButtonCommand ??
                    (this.settingsButtonCommand = new RelayCommand(p =>
                    {
                        this.IsAutoClosing = false;
                    }));
            }
        }

        /// <summary>
        /// Assigned Server in PrepareVideoSection and sent with every CreateVDTSettingArgs call.
        /// </summary>
        private ConnectMode videoConnectMode;

        /// <summary>
        /// Raised by MainChannelVideoDevicesUpdating and cleared by the next
        /// MainChannelVideoDeviceChanged, which is also the point where the preview test is
        /// re-enabled.
        /// </summary>
        private bool isMainCameraDeviceUpdating;

        /// <summary>
        /// Starts as EMPTY rather than null, and the setter rejects null, so GetCurrentVideoDevice
        /// and IsSameDeviceWith can always read its properties.
        /// </summary>
        private VideoDevice currentCamera = VideoDevice.EMPTY;

        public VideoDevice CurrentCamera
        {
            get
            {
                return this.currentCamera;
            }

            set
            {
                // A null value is ignored, so the current camera never becomes null.
                if (value == null)
                {
                    return;
                }

                // True when the incoming device is not the same device as the current one. For
                // example, going from EMPTY to a real camera gives true.
                var isSameCurrentDevice = !this.currentCamera.IsSameDeviceWith(value);
                this.currentCamera = value;
                this.OnPropertyChanged("CurrentCamera");
                // PropertyChanged is still raised, but while the profile picture replaces the
                // video no device switch is requested.
                if (this.ProfilePictureOnChecked == true)
                {
                    return;
                }

                // Picking the same device again does not restart the preview.
                if (isSameCurrentDevice)
                {
                    this.VDTControlModel.ChangeDevice(this.CreateVDTSettingArgs());
                }
            }
        }

        /// <summary>
        /// Finds the device in the fresh list that best matches the remembered one, trying the
        /// tests below in order and returning at the first hit.
        /// </summary>
        private VideoDevice GetCurrentVideoDevice(
            IList<VideoDevice> list,
            VideoDevice setting)
        {
            var result = VideoDevice.EMPTY;
            // An empty list gives EMPTY, which ApplyChangesCommand treats as no camera and leaves
            // the saved camera keys alone.
            if (list.Count == 0)
            {
                return result;
            }

            #region Video Device Recover Priority
            // 1. DSDevicePath MFDevicePath ( if it exist)
            // 2. MFDevicePath (if it exist)
            // 3. DSDevicePath (if it exist)
            // 4. FriendlyName
            // 5. Use first device as device.
            #endregion

            /** step 1.: Find for exact matched video device **/
            var exactMatchedDevice = list.FirstOrDefault(x =>
            {
                // Step 1 uses the device model's own identity test.
                return x.IsSameDeviceWith(setting);
            });
            if (exactMatchedDevice != null)
            {
                return exactMatchedDevice;
            }

            /** step 2: Find for exact matched Media Fountaion Device Path device. **/
            exactMatchedDevice = list.FirstOrDefault(x =>
            {
                // Each path or name test first checks that the remembered value is non-empty, so
                // an empty path never matches a device that also lacks one. For example, a setting
                // with no MF path and a DS path equal to an entry's DS path skips step 2 and
                // matches in step 3.
                return 
                    !string.IsNullOrEmpty(setting.MFDevicePath) &&
                    x.MFDevicePath == setting.MFDevicePath;
            });
            if (exactMatchedDevice != null)
            {
                return exactMatchedDevice;
            }

            /** step 3: Find for exact matched DirectShow Device Path device. **/
            exactMatchedDevice = list.FirstOrDefault(x =>
            {
                return
                    !string.IsNullOrEmpty(setting.DSDevicePath) &&
                    x.DSDevicePath == setting.DSDevicePath;
            });
            if (exactMatchedDevice != null)
            {
                return exactMatchedDevice;
            }

            // Step 4 matches on the display name alone. When two cameras share a name, the first
            // one in list order wins.
            exactMatchedDevice = list.FirstOrDefault(x =>
            {
                return 
                    !string.IsNullOrEmpty(setting.FriendlyName) &&
                    x.FriendlyName == setting.FriendlyName;
            });
            if (exactMatchedDevice != null)
            {
                return exactMatchedDevice;
            }
            
            /** step 5: Fallback use first video capture device. **/
            return list.FirstOrDefault();
        }

        /// <summary>
        /// Builds a snapshot from the backing fields. The checkbox setters assign their field
        /// before calling it, so the snapshot already holds the new value.
        /// </summary>
        private VDTSettingArgs CreateVDTSettingArgs()
        {
            return new VDTSettingArgs(
                    this.videoConnectMode,
                    this.currentCamera,
                    this.profilePictureOnChecked,
                    this.camOffChecked,
                    this.bgMaskOnChecked);
        }

        private bool bgMaskOnChecked;

        public bool BgMaskOnChecked
        {
            get
            {
                return this.bgMaskOnChecked;
            }

            set
            {
                // Acts only on a real change: the field is updated, the video test model is told,
                // and then the binding is notified.
                if (bgMaskOnChecked != value)
                {
                    this.bgMaskOnChecked = value;

                    this.VDTControlModel.BgMaskOnChecked(
                        this.CreateVDTSettingArgs());
                    this.OnPropertyChanged("BgMaskOnChecked");
                }
            }
        }

        private bool camOffChecked;

        public bool CamOffChecked
        {
            get
            {
                return this.camOffChecked;
            }

            set
            {
                if (camOffChecked != value)
                {
                    this.camOffChecked = value;
                    // Sends the full state snapshot, not just this flag, so the video test model
                    // always gets every option together.
                    this.VDTControlModel.CamOffChecked(
                        this.CreateVDTSettingArgs());
                    this.OnPropertyChanged("CamOffChecked");
                }
            }
        }

        private bool profilePictureOnChecked;

        public bool ProfilePictureOnChecked
        {
            get
            {
                return this.profilePictureOnChecked;
            }

            set
            {
                // Also decides whether the CurrentCamera setter requests device switches, because
                // that setter returns early while this is true.
                if (profilePictureOnChecked != value)
                {
                    this.profilePictureOnChecked = value;

                    this.VDTControlModel.ProfilePictureOnChecked(
                        this.CreateVDTSettingArgs());
                    this.OnPropertyChanged("ProfilePictureOnChecked");
                }
            }
        }

        private bool isVideoConferenceSupported;

        /// <summary>
        /// True in login mode. In conference mode it is copied from the repository's config.
        /// </summary>
        public bool IsVideoConferenceSupported
        {
            get
            {
                return this.isVideoConferenceSupported;
            }

            set
            {
                this.SetProperty(ref this.isVideoConferenceSupported, value, "IsVideoConferenceSupported");
            }
        }

        /// <summary>
        /// Created in PrepareVideoSection before anything uses it. Apply and Cancel both run its
        /// CancelCommand to close the editor.
        /// </summary>
        public MaskBackgroundSettingWindowViewModel maskBackgroundWindowViewModel;
        private RelayCommand maskBackgroundSettingCommand;
        public ICommand MaskBackgroundSettingCommand
        {
            get
            {
                return this.maskBackgroundSettingCommand ?? (this.maskBackgroundSettingCommand = new RelayCommand(p =>
                {
                    // The command parameter is the control used to place the editor window,
                    // through ViewHelper.GetControlRect.
                    this.maskBackgroundWindowViewModel.ShowMaskBackgroundSettingWindow(ViewHelper.GetControlRect(p));
                }));
            }
        }

        private void PrepareMaskBackgroundSetting()
        {
            // Created only once, even if this method runs again.
            if (this.maskBackgroundWindowViewModel == null)
            {
                this.maskBackgroundWindowViewModel = new MaskBackgroundSettingWindowViewModel(true);
            }
        }

        /// <summary>
        /// Only changes to the in-dialog background choice matter here; the mask state is resent so
        /// the preview picks up the new background.
        /// </summary>
        private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedMaskBackgroundInVideoDeviceTest")
            {
                this.VDTControlModel.BgMaskOnChecked(
                       this.CreateVDTSettingArgs());
            }
        }

        /// <summary>
        /// The device list can change on another thread, so the match runs on the UI thread. If the
        /// matched camera differs, the CurrentCamera setter switches the preview to it.
        /// </summary>
        private void DeviceModel_CameraDevicesUpdateCompleted(
            object sender,
            System.EventArgs e)
        {
            this.GetDispatcher().BeginInvoke(new System.Action(() =>
            {
                var currentDevice = this.GetCurrentVideoDevice(this.DeviceModel.Cameras, this.CurrentCamera);
                this.CurrentCamera = currentDevice;
            }));
        }

        /// <summary>
        /// The message view model is built on the raising thread, while the window is created and
        /// queued on the UI thread.
        /// </summary>
        private void VDTControlModel_LinphoneErrorMessageNotification(object sender, string e)
        {
            var linphoneErrorMessageNotification = new NotifyMessageViewModel(e)
            {
                AutoClose = true
            };
            this.GetDispatcher().BeginInvoke(new System.Action(() =>
            {
                var window = new MeetingNotificationWindow(linphoneErrorMessageNotification);
                (Application.Current as MelviNor.Client.Desktop.Application.App).notificationWindow.AddNotification(window);
            }));
        }

        /// <summary>
        /// A started conference gives the live camera state; otherwise the saved join preference
        /// applies. The five subscriptions made here are the ones RemoveEventListeners releases.
        /// </summary>
        private void PrepareVoiceControlModel()
        {
            if (this.VoiceControlModel.VoicePanelStatus == VoicePanelStatusType.vStarted)
            {
                this.CamOffChecked = !this.VoiceControlModel.IsCameraOn;
            }
            else
            {
                this.CamOffChecked = Settings.Default.CameraMuteJoin;
            }

            this.VoiceControlModel.PropertyChanged += this.VoiceControlModel_PropertyChanged;
            this.VoiceControlModel.MainChannelVideoDeviceChanged += VoiceControlModel_MainChannelVideoDeviceChanged;
            this.VoiceControlModel.AppShareOnOffChanged += this.VoiceControlModel_AppShareOnOffChanged;
            this.VoiceControlModel.MainChannelVideoDevicesUpdating += this.VoiceControlModel_MainChannelVideoDevicesUpdating;
            this.VoiceControlModel.ScreenSharingStopping += this.VoiceControlModel_ScreenSharingStopping;
        }

        /// <summary>
        /// Only a conference that has ended resets the preview device; every other property change
        /// and status is ignored.
        /// </summary>
        private void VoiceControlModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "VoicePanelStatus")
            {
                return;
            }

            if (this.VoiceControlModel.VoicePanelStatus == VoicePanelStatusType.vEnded)
            {
                this.VDTControlModel.ResetVideoDevice(this.CreateVDTSettingArgs());
            }
        }

        /// <summary>
        /// Runs on the UI thread. The camera is matched again from DeviceModel's list before the
        /// preview is refreshed.
        /// </summary>
        private void VoiceControlModel_MainChannelVideoDeviceChanged(object sender, System.EventArgs e)
        {
            this.GetDispatcher().BeginInvoke(new System.Action(() =>
            {
                var currentDevice = this.GetCurrentVideoDevice(this.DeviceModel.Cameras, this.CurrentCamera);
                // Unlike the setter's local of the same name, this one is true when the matched
                // device is the same as the current one.
                var isSameCurrentDevice = currentDevice.IsSameDeviceWith(CurrentCamera);
                this.CurrentCamera = currentDevice;

                // The setter does nothing for an unchanged device, so the preview is restarted
                // here explicitly; a changed device was already switched by the setter unless the
                // profile picture is on.
                if (isSameCurrentDevice)
                {
                    this.VDTControlModel.ChangeDevice(this.CreateVDTSettingArgs());
                }

                // Closes the pause opened by MainChannelVideoDevicesUpdating, so the test comes
                // back only after the conference has settled on its device.
                if (isMainCameraDeviceUpdating)
                {
                    this.VDTControlModel.SetEnableDevTest(true);
                    isMainCameraDeviceUpdating = false;
                }
            }));
        }

        private void VoiceControlModel_AppShareOnOffChanged(object sender, VoiceAppShareEventArgs e)
        {
            // Screen sharing first pauses the test through ScreenSharingStopping; once sharing is
            // reported off, the device is reset and the test resumes.
            if (!this.VoiceControlModel.IsShareOn)
            {
               this.VDTControlModel.ResetVideoDevice(this.CreateVDTSettingArgs());
               this.VDTControlModel.SetEnableDevTest(true);
            }
        }

        /// <summary>
        /// Pauses the preview while the conference updates its cameras and flags that the next
        /// device-changed event must resume it.
        /// </summary>
        private void VoiceControlModel_MainChannelVideoDevicesUpdating(object sender, System.EventArgs e)
        {
            this.isMainCameraDeviceUpdating = true;
            this.VDTControlModel.SetEnableDevTest(false);
        }

        private void VoiceControlModel_ScreenSharingStopping(object sender, System.EventArgs e)
        {
            this.VDTControlModel.SetEnableDevTest(false);
        }

        private bool micOnChecked;

        public bool MicOnChecked
        {
            get
            {
                return this.micOnChecked;
            }

            set
            {
                // The branch below runs only when SetProperty reports a change.
                if (this.SetProperty(ref this.micOnChecked, value, "MicOnChecked"))
                {
                    // After checked return. If user turn mic ON, means that this event is extraordinary
                    if (this.isInitialized && this.micOnChecked)
                    {
                        // In case that microphone access denied, WASAPI reader wouldn't initialized really, no notify the viewModel,
                        // So we can special filter that kind of listener. Because this listener is working for noise detect notification.
                        // To detemind that is use the user who turn the mic on by checkbox, not reset when CloseMicrophoneTest.
                        this.isTurnedMicOnByUser = true;
                    }
                    else
                    {
                        // Turning the microphone off, or any change made before construction ends,
                        // clears the flag, so a later denial only unticks the box.
                        this.isTurnedMicOnByUser = false;
                    }

                    // The audio test model holds a mute flag, the inverse of this checkbox.
                    this.ADTControlModel.UIMicMute(!this.micOnChecked);
                }
            }
        }

        private bool speakerOnChecked;

        public bool SpeakerOnChecked
        {
            get
            {
                return this.speakerOnChecked;
            }

            set
            {
                // Also gates TestSpeakerCommand, which plays nothing while the speaker is off.
                if (this.SetProperty(ref this.speakerOnChecked, value, "SpeakerOnChecked"))
                {
                    this.ADTControlModel.UISpeakerMute(!this.speakerOnChecked);
                }
            }
        }

        private RelayCommand testSpeakerCommand;

        public ICommand TestSpeakerCommand
        {
            get
            {
                return this.testSpeakerCommand ?? (this.testSpeakerCommand = new RelayCommand(
                       p =>
                       {
                           // With the speaker off, the click does nothing and the test file is not
                           // played.
                           if (!this.SpeakerOnChecked)
                           {
                               return;
                           }

                           this.ADTControlModel.PlayVoiceTesterFile();
                           // Makes WPF re-query every command's CanExecute, so this button
                           // reflects the testing state straight after playback starts.
                           System.Windows.Application.Current.Dispatcher.Invoke(
                              new System.Action(() =>
                              {
                                  System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                              }));
                       },
                       p =>
                       {
                           // Disabled after disposal, when ADTControlModel is null, while a
                           // microphone test runs, or until the speaker is ready.
                           return this.ADTControlModel != null
                                        ? !this.ADTControlModel.IsMicTesting && this.ADTControlModel.IsSpeakerReady
                                        : false;
                       }
                ));
            }
        }

        /// <summary>
        /// Assumes the window was created by the show handler first.
        /// </summary>
        private void DeviceChangedWindowViewModel_RequestClose(object sender, System.EventArgs e)
        {
            deviceChangedWindow.Close();
        }

        /// <summary>
        /// A new topmost window is created for each request, and ShowDialog blocks this handler
        /// until the window closes.
        /// </summary>
        private void DeviceChangedWindowViewModel_ShowDeviceChangedWindow(object sender, System.EventArgs e)
        {
            deviceChangedWindow = new DeviceChangedWindow(this.DeviceModel);
            deviceChangedWindow.DataContext = deviceChangedWindowViewModel;
            deviceChangedWindow.Topmost = true;
            deviceChangedWindow.ShowDialog();
        }

        /// <summary>
        /// Runs while isInitialized is still false. Login mode reads the device spec list itself
        /// and starts its own watcher; conference mode reuses the conference's spec list and
        /// config.
        /// </summary>
        private void PrepareAudioDevice()
        {
            if (this.VoiceControlModel == null)
            {
                this.ADTControlModel.AudioDeviceSpecList = AudioDeviceTestControlModel.ReadAudioDeviceSpec();

                this.ADTControlModel.StartDeviceWatcher();

                this.IsVideoConferenceSupported = true;

                // Login mode always starts from the saved join preferences. Conference mode uses
                // the live state only once the conference has started.
                this.MicOnChecked = !Settings.Default.MicMuteJoin;
                this.SpeakerOnChecked = !Settings.Default.SpeakerMuteOnJoin;
            }
            else
            {
                this.ADTControlModel.AudioDeviceSpecList = this.VoiceControlModel.AudioDeviceSpecList;
                this.IsVideoConferenceSupported = this.VDTControlModel.Repository.ConfigModel.IsVideoConferenceSupported;
                if (this.VoiceControlModel.VoicePanelStatus == VoicePanelStatusType.vStarted)
                {
                    this.MicOnChecked = this.VoiceControlModel.IsMicOn;
                    this.SpeakerOnChecked = this.VoiceControlModel.IsSpeakerOn;
                }
                else
                {
                    this.MicOnChecked = !Settings.Default.MicMuteJoin;
                    this.SpeakerOnChecked = !Settings.Default.SpeakerMuteOnJoin;
                }
            }

            // Pushes both mute flags again because the setters call the audio test model only when
            // SetProperty reports a change. For example, when MicMuteJoin is true and micOnChecked
            // is already false, the setter above does nothing, so this call is what sends the
            // mute.
            this.ADTControlModel.UIMicMute(!this.micOnChecked);
            this.ADTControlModel.UISpeakerMute(!this.speakerOnChecked);

            // DeviceModel's current devices are read only after this update.
            this.ADTControlModel.UpdateDeviceModel();

            // With no current microphone the box is forced off; otherwise the current microphone
            // is chosen for the test.
            if (this.DeviceModel.CurrentMic == null)
            {
                this.MicOnChecked = false;
            }
            else
            {
                this.ADTControlModel.MicAudioDevice = this.DeviceModel.CurrentMic;
            }

            // The speaker is assigned even when null, and the speaker and microphone then become
            // the wizard's test pair before the test model starts.
            this.ADTControlModel.SpeakerAudioDevice = this.DeviceModel.CurrentSpeaker;
            this.ADTControlModel.SetWizardTestDevice(this.ADTControlModel.SpeakerAudioDevice, this.ADTControlModel.MicAudioDevice);
            this.ADTControlModel.Start();

            // A microphone test starts only when the box ended up ticked after every adjustment
            // above.
            if (this.MicOnChecked)
            {
                this.ADTControlModel.StartMicTesting();
            }
        }
    }
}

using System;
using System.Collections.ObjectModel;
using System.Linq;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.ECManaged;
using MelviNor.Client.MultimediaDeviceControl;
using MelviNor.Client.VoicemeetingManaged;

namespace MelviNor.Client.Desktop.Application.Model.Agent
{
    /// <summary>
    /// The microphone and speaker test of the device settings window: the echo canceller test
    /// (ECControlModel) with the audio options the settings window edits (microphone gain,
    /// speaker gain, noise filter; each editable only where the device's audio spec lets the user
    /// choose), the test devices' mute switches, and the system device watch while no meeting
    /// watches the devices.
    /// </summary>
    public class AudioDeviceTestControlModel : ECControlModel
    {
        private readonly ECMiddleWare ecMiddleWare = ECMiddleWare.GetInstance(App.logger);
        private readonly DeviceControl deviceControl = DeviceControl.GetInstance();
        private readonly ECMiddleWare.ECStateCallback stateCallback;
        private readonly ECMiddleWare.ECInfoCallback infoCallback;
        private readonly ECMiddleWare.TOECCommonEventCallback commonEventCallback;

        private bool micAgc = Settings.Default.MicAgc;
        private bool speakerAgc = Settings.Default.SpeakerAgc;
        private bool rnNoise = Settings.Default.RNNoise;

        /// <summary>
        /// The system refused the microphone to this program.
        /// </summary>
        public event EventHandler MicrophoneAccessDenied;

        /// <summary>
        /// The microphone opened, so access was granted.
        /// </summary>
        public event EventHandler MicrophoneWasapiReaderInitialized;

        public AudioDeviceTestControlModel(IRepository repository) : base(repository)
        {
            stateCallback = StateCallback;
            infoCallback = InfoCallback;
            commonEventCallback = ECMiddleWare_CommonEvent;
            ecMiddleWare.Create(stateCallback, infoCallback, commonEventCallback);
            PropertyChanged += AudioDeviceTestControlModel_PropertyChanged;
        }

        public bool MicAgc
        {
            get { return micAgc; }
            set { SetProperty(ref micAgc, value); }
        }

        public bool SpeakerAgc
        {
            get { return speakerAgc; }
            set { SetProperty(ref speakerAgc, value); }
        }

        public bool RNNoise
        {
            get { return rnNoise; }
            set { SetProperty(ref rnNoise, value); }
        }

        public bool MicAgcSelectable
        {
            get { return TestAudioDeviceSpec().AdjustMicLevel == BoolPlusSelectable.Selectable; }
        }

        public bool SpeakerAgcEditable
        {
            get { return TestAudioDeviceSpec().SpeakerAgc == BoolPlusSelectable.Selectable; }
        }

        public bool RNNoiseEditable
        {
            get { return TestAudioDeviceSpec().RNNoise == BoolPlusSelectable.Selectable; }
        }

        /// <summary>
        /// The microphone test is running.
        /// </summary>
        public bool IsMicTesting
        {
            get { return ECanTestStep == ECanTestStep.MicTesting; }
        }

        /// <summary>
        /// The audio spec list from share\linphone\AudioDeviceSpec.xml.
        /// </summary>
        public static ObservableCollection<AudioDeviceSpec> ReadAudioDeviceSpec()
        {
            return VoiceControlModel.ReadAudioDeviceSpecList();
        }

        /// <summary>
        /// Mutes or unmutes the test microphone.
        /// </summary>
        public void UIMicMute(bool mute)
        {
            ecMiddleWare.SetMicDevice(MicAudioDevice == null ? string.Empty : MicAudioDevice.AudioDeviceData.DeviceName, mute);
        }

        /// <summary>
        /// Mutes or unmutes this program's sound, so the test speaker is heard or not.
        /// </summary>
        public void UISpeakerMute(bool mute)
        {
            deviceControl.SetPlaybackMute(mute);
        }

        /// <summary>
        /// Reads the devices in use again and follows the device model's lists.
        /// </summary>
        public void UpdateDeviceModel()
        {
            var deviceModel = DeviceModel.GetInstance();
            deviceModel.SetDeviceSetting();
            UpdateDeviceModel(deviceModel);
        }

        public void StartDeviceWatcher()
        {
            deviceControl.StartDeviceWacher();
        }

        public void StopDeviceWatcher()
        {
            deviceControl.StopDeviceWatcher();
        }

        /// <summary>
        /// The spec of the test devices' entry, else the default entry.
        /// </summary>
        private AudioDeviceSpec TestAudioDeviceSpec()
        {
            var list = AudioDeviceSpecList ?? new ObservableCollection<AudioDeviceSpec>();
            var micName = MicAudioDevice == null ? null : MicAudioDevice.AudioDeviceData.DeviceName;
            AudioDeviceSpec spec = null;
            if (!string.IsNullOrEmpty(micName))
            {
                spec = list.FirstOrDefault(p => p.DeviceName != VoiceControlModel.DefualtDeviceName &&
                                                micName.ToLower().Contains(p.DeviceName.ToLower()));
            }
            return spec ?? list.FirstOrDefault(p => p.DeviceName == VoiceControlModel.DefualtDeviceName) ?? new AudioDeviceSpec();
        }

        private void AudioDeviceTestControlModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "MicAudioDevice":
                    OnPropertyChanged("MicAgcSelectable");
                    OnPropertyChanged("SpeakerAgcEditable");
                    OnPropertyChanged("RNNoiseEditable");
                    break;
                case "ECanTestStep":
                    OnPropertyChanged("IsMicTesting");
                    break;
            }
        }

        private void ECMiddleWare_CommonEvent(VoiceMeetingCommonEvent commonEvent)
        {
            switch (commonEvent)
            {
                case VoiceMeetingCommonEvent.LinphoneWasapiMicrophoneAccessDeny:
                    MicrophoneAccessDenied?.Invoke(this, EventArgs.Empty);
                    break;
                case VoiceMeetingCommonEvent.LinphoneWasapiCaptureInterfaceInitialized:
                    MicrophoneWasapiReaderInitialized?.Invoke(this, EventArgs.Empty);
                    break;
            }
        }
    }
}

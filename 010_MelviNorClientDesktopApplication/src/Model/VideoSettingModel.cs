/*
 * Keeps the voice-meeting engine in step with the selected camera, microphone and speaker and with
 * the conference state for the video settings screen. The constructor subscribes to the device
 * model, the voice control model and Settings.Default, and DeleteEventHandle removes those same
 * four subscriptions. Device changes are queued to the UI dispatcher and passed to the camera, mic
 * or speaker handlers. Those handlers rebuild the sound device lists from DeviceControl and fall
 * back to default(TOSoundDevice) when no device of that kind exists. Voice panel status sets
 * ConferenceActive, which gates the setup button and starts the device checks. Prepare pushes the
 * current selections, mute state and volumes into the engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelviNor.Client.Utilities;
using MelviNor.Client.VoicemeetingManaged;
using MelviNor.Client.MultimediaDeviceControl;
using System.Windows;
using VoiceMeeting = MelviNor.Client.VoicemeetingManaged.VoiceMeeting;
using MelviNor.Client.Desktop.Application.Properties;
using System.ServiceModel.Description;

namespace MelviNor.Client.Desktop.Application.Model
{
    class VideoSettingModel : ISettingModel
    {
		public const string NULL_STRING = "null";

		private bool _ConferenceActive;
		public event EventHandler<bool> OnConferenceActiveChanged;
		public bool ConferenceActive
		{
			get
			{
				return _ConferenceActive;
			}
			set
			{
				// The event is raised only on a real change, so repeated status notifications with
				// the same started state do not raise it again.
				if (_ConferenceActive != value)
				{
					_ConferenceActive = value;
					EventHandlerHelper.RaiseEvent(OnConferenceActiveChanged, this, value);
				}
			}
		}


		private bool vDisplayEnable = true;

        DeviceModel deviceModel;
        VoiceControlModel voiceControlModel;
        VoiceMeeting voiceMeeting;
        ConfigurationModel configurationModel;
        DeviceControl deviceControl;
        /// <summary>
        /// Names of sound input and output devices. RebuildSoundDeviceList refills them before each
        /// mic or speaker change, and only their counts are read here.
        /// </summary>
        List<string> micList = new List<string>();
        List<string> speakerList = new List<string>();
        
        public event EventHandler NotConnectedDeviceCheckEvent;
        public VideoSettingModel(DeviceModel deviceModel, VoiceControlModel voiceControlModel, ConfigurationModel configurationModel)
        {
            this.deviceModel = deviceModel;
            this.voiceControlModel = voiceControlModel;
            this.configurationModel = configurationModel;
            // Both engine objects come from GetInstance accessors, so this model works on the same
            // instances as any other caller of those accessors.
            this.voiceMeeting = VoiceMeeting.GetInstance(App.logger);
            this.deviceControl = DeviceControl.GetInstance();
            AddEventHandle();
        }

        /// <summary>
        /// Settings.Default is static, so its subscription keeps this instance reachable until
        /// DeleteEventHandle removes it.
        /// </summary>
        void AddEventHandle()
        {
            deviceModel.PropertyChanged += deviceModel_PropertyChanged;
            voiceControlModel.PropertyChanged += voiceControlModel_PropertyChanged;
			voiceControlModel.ChangeToCombinationDevice += VoiceControlModel_ChangeToCombinationDevice;
			Settings.Default.PropertyChanged += Default_PropertyChanged;
        }

		private void VoiceControlModel_ChangeToCombinationDevice(object sender, string e)
		{
			// The one device name from the event becomes both the microphone and the speaker.
			deviceModel.ChangeMic(e);
			deviceModel.ChangeSpeaker(e);
		}

		public void DeleteEventHandle()
        {
            deviceModel.PropertyChanged -= deviceModel_PropertyChanged;
            voiceControlModel.PropertyChanged -= voiceControlModel_PropertyChanged;
			voiceControlModel.ChangeToCombinationDevice -= VoiceControlModel_ChangeToCombinationDevice;
			Settings.Default.PropertyChanged -= Default_PropertyChanged;
        }

        private void Default_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("ConferenceQuality"))
            {
                // Normal maps to 1, Slow to 2 and High to 0. Any other quality leaves -1, and the
                // resolution is then left unchanged. Switching to Slow while CurrentResolution is
                // 1 sets it to 2.
                int resolutionIndex = -1;
                if (Settings.Default.ConferenceQuality == ConfigurationModel.ConferenceQualityNormal)
                {
                    resolutionIndex = 1;
                }
                else if (Settings.Default.ConferenceQuality == ConfigurationModel.ConferenceQualitySlow)
                {
                    resolutionIndex = 2;
                }
                else if (Settings.Default.ConferenceQuality == ConfigurationModel.ConferenceQualityHigh)
                {
                    resolutionIndex = 0;
                }
                if (resolutionIndex != configurationModel.CurrentResolution && resolutionIndex != -1)
                {
                    configurationModel.CurrentResolution = resolutionIndex;
                }
            }
        }

        private void voiceControlModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "VoicePanelStatus")
            {
				ConferenceActive = voiceControlModel.VoicePanelStatus == VoicePanelStatusType.vStarted;
				configurationModel.IsSetupButtonEnabled = GetSetupButtonState();
				// The check event fires on every VoicePanelStatus notification that leaves the
				// panel started, not only on the first one.
				if(ConferenceActive && NotConnectedDeviceCheckEvent != null)
                {
                    NotConnectedDeviceCheckEvent(this, EventArgs.Empty);
                }
				if(ConferenceActive)
				{
					this.CheckDeviceOptimisation();
				}
			}
        }

		/// <summary>
		/// 检查设备优化情况，对于同时满足共存情况下，若适应设备是有麦克风，并且同时用同一扬声器时，提示不兼容。
		/// </summary>
		private void CheckDeviceOptimisation()
		{
			//获取具有共存优化功能的设备
			bool hasMic = false,
				hasSpeaker = false;
			// These names are not reset for each spec. A later spec with no match keeps the
			// earlier names, and a later match overwrites them.
			string micName = null,
				speakerName = null;

			List<string> roomDevices = deviceModel.ForDisplayMicrophones.Select(m => m.AudioDeviceData.DeviceName).ToList();
			List<string> roomSpeakers = deviceModel.ForDisplaySpeakers.Select(m => m.AudioDeviceData.DeviceName).ToList();

			foreach(AudioDeviceSpec spec in voiceControlModel.AudioDeviceSpecList)
			{
				foreach(string item in roomDevices)
				{
					// A case-insensitive substring test: a spec named "desk pod" matches a device
					// named "Desk Pod Microphone".
					if(item.ToLower().Contains(spec.DeviceName.ToLower()))
					{
						hasMic = true;
						micName = spec.DeviceName;
						break;
					}
				}

				foreach(string item2 in roomSpeakers)
				{
					if(item2.ToLower().Contains(spec.DeviceName.ToLower()))
					{
						hasSpeaker = true;
						speakerName = spec.DeviceName;
						break;
					}
				}

				// The check stops without a notice as soon as the selected mic and selected
				// speaker both contain the matched names.
				if(micName != null && deviceModel.CurrentMic != null)
				{
					if(deviceModel.CurrentMic.AudioDeviceData.DeviceName.ToLower().Contains(micName.ToLower()))
					{
						if(speakerName != null && deviceModel.CurrentSpeaker != null)
						{
							if(deviceModel.CurrentSpeaker.AudioDeviceData.DeviceName.ToLower().Contains(speakerName.ToLower()))
							{
								return;
							}
						}
					}
				}
			}
			
			// Example: a spec "Desk Pod" matches the mic "Desk Pod Mic" and the speaker "Desk Pod
			// Speaker". The selected speaker is "Laptop Speakers", so there is no early return,
			// both names are "Desk Pod", and the notice is sent for it.
			if(hasMic && hasSpeaker && micName !=null && speakerName != null && micName.ToLower() == speakerName.ToLower())
			{
				voiceControlModel.NotifyDeviceNotOptimisation(micName);
			}
		}

        private void SetCamera()
        {
            settingDevice_OnCurrentCameraChanged(deviceModel.CurrentCamera);
        }

        private void SetMicrophone()
        {
            if (deviceModel.Microphones != null && deviceModel.Microphones.Count > 0)
            {
                // No selected mic, no mic list, or an empty mic list all go to the handler with
                // default(TOSoundDevice).
                if (deviceModel.CurrentMic == null) { settingDevice_OnCurrentMicChanged(default(TOSoundDevice)); return; }
                settingDevice_OnCurrentMicChanged(deviceModel.CurrentMic.AudioDeviceData);
            }
            else
            {
                settingDevice_OnCurrentMicChanged(default(TOSoundDevice));
            }
        }

        private void SetSpeaker()
        {
            if (deviceModel.Speakers != null && deviceModel.Speakers.Count > 0)
            {
                if (deviceModel.CurrentSpeaker == null) { settingDevice_OnCurrentSpeakerChanged(default(TOSoundDevice)); return; }
                settingDevice_OnCurrentSpeakerChanged(deviceModel.CurrentSpeaker.AudioDeviceData);
            }
            else
            {
                settingDevice_OnCurrentSpeakerChanged(default(TOSoundDevice));
            }
        }

        private void deviceModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // BeginInvoke queues the work on the WPF UI thread and returns at once. The lambda
            // reads the captured event args later.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // control sound from panel
                if (e.PropertyName == "CurrentCamera")
                {
                    SetCamera();
                    configurationModel.IsSetupButtonEnabled = GetSetupButtonState();
                }

                // A change in the default-device flag reapplies the microphone, just as a change
                // in the selection does.
                if (e.PropertyName == "CurrentMic" || e.PropertyName.Equals("IsDefaultMicSelected"))
                {
                    SetMicrophone();
                }

                if (e.PropertyName == "CurrentSpeaker" || e.PropertyName.Equals("IsDefaultSpeakerSelected"))
                {
                    SetSpeaker();
                }
            }));
        }

        public void Prepare()
        {
            SetSettingValue();

            // The engine gets its settings first. Only then are manual settings enabled and the
            // setup button state worked out.
            this.configurationModel.EnableManualSetting = true;
            this.configurationModel.IsSetupButtonEnabled = this.GetSetupButtonState();
        }

        private void SetSettingValue()
        {
            var camera = deviceModel.CurrentCamera;
            voiceControlModel.ControlToVoicemeetingSetVideoDevice(camera);

            voiceMeeting.SetMicDevice(deviceModel.CurrentMic == null ? default(TOSoundDevice) : deviceModel.CurrentMic.AudioDeviceData, !voiceControlModel.IsMicOn);
            voiceMeeting.SetSpeakerDevice(deviceModel.CurrentSpeaker == null ? default(TOSoundDevice) : deviceModel.CurrentSpeaker.AudioDeviceData);
            voiceControlModel.SetLinphoneAudioFilterSettings(); // 设置回音
            voiceMeeting.SetMicMute(!voiceControlModel.IsMicOn);
            voiceMeeting.SetSpeakerMute(false);
			// The mic level is restored only in adaptive analog mode. The speaker level is always
			// restored from Settings.Default.
			if (voiceControlModel.IsAdptiveAnalogMode)
			{
				voiceMeeting.SetMicLevel(Settings.Default.MicrophoneVolume);
			}
            voiceMeeting.SetSpeakerLevel(Settings.Default.SpeakerVolume);
        }

        public void SaveNetworkSettings()
        {
            // 此界面没有网络参数可保存
        }

        public bool GetSetupButtonState()
        {
            // Both conditions must hold: at least one camera and an active conference. With no
            // cameras the button stays off even during a call.
            return deviceModel.Cameras.Count > 0 && this.ConferenceActive;
        }

        public void SaveManualAdjustmentSetting()
        {
            voiceControlModel.SetLinphoneAudioFilterSettings();
        }

        private void settingDevice_OnCurrentMicChanged(TOSoundDevice e)
        {
            // The lists are rebuilt first, so the count below reflects DeviceControl's current
            // device list and not the device model's.
            RebuildSoundDeviceList();
            if (micList.Count > 0)
            {
                voiceControlModel.SetMicDevice(e);
                voiceControlModel.SetMicVolume(Settings.Default.MicrophoneVolume);
                voiceControlModel.SetMicMute(false);
            }
            else
            {
                // With no input devices at all, DeviceControl's current mic is cleared, and any
                // device passed in is ignored.
                deviceControl.CurrentMicAudioDevice = default(TOSoundDevice);
                voiceControlModel.SetMicDevice(default(TOSoundDevice));
            }

            // Audio direction is recomputed in both branches, after the device has been applied or
            // cleared.
            voiceControlModel.SetAudioDirection();
        }

        public void settingDevice_OnCurrentCameraChanged(VideoDevice e)
        {
            voiceControlModel.SetCameraOffIfNoDeviceAndNotSendingProfilePicture();
            voiceControlModel.SetCameraDevice();
            // The camera device is set even for VideoDevice.EMPTY. Only the main video direction
            // update is skipped for an empty device or while this client hosts app sharing.
            if (!e.Equals(VideoDevice.EMPTY) && !voiceControlModel.IsAppShareHost)
            {
                voiceControlModel.SetMainVideoDirection(this.voiceControlModel.IsCameraOn);
            }
        }

        public bool VideoDisplayEnable
        {
            get
            {
                return vDisplayEnable;
            }
            set
            {
                if (vDisplayEnable != value)
                {
                    vDisplayEnable = value;
                }
            }
        }

        public void settingDevice_OnCurrentSpeakerChanged(TOSoundDevice e)
        {
            RebuildSoundDeviceList();
            if (speakerList.Count > 0)
            {
                // Unlike the mic path, the speaker goes straight into DeviceControl and the engine
                // instead of through the voice control model.
                deviceControl.CurrentSpeakerAudioDevice = e;
                voiceMeeting.SetSpeakerDevice(e);
                voiceControlModel.SetSpeakerVolume(Settings.Default.SpeakerVolume);
            }
            else
            {
                deviceControl.CurrentSpeakerAudioDevice = default(TOSoundDevice);
                voiceMeeting.SetSpeakerDevice(default(TOSoundDevice));
            }

            voiceControlModel.SetAudioDirection();
        }

        public void RebuildSoundDeviceList()
        {
            micList.Clear();
            speakerList.Clear();
            var list = deviceControl.GetSoundDeviceList();
            foreach (var device in list)
            {
                // Devices that are neither sound input nor sound output are skipped.
                if (device.DeviceType == TO_DEVICE_TYPE.TO_DEVICE_TYPE_SOUND_INPUT)
                {
                    micList.Add(device.DeviceName);
                }
                else if (device.DeviceType == TO_DEVICE_TYPE.TO_DEVICE_TYPE_SOUND_OUPUT)
                {
                    speakerList.Add(device.DeviceName);
                }
            }
        }

        public void SetManualSetting(ManualSettingInfoArgs info)
        {
            // The voice control model gets a function that returns this info object, not a copy of
            // its values.
            this.voiceControlModel.SetProxyFunction(() => { return info; });
        }

        public void OpenCameraSetup()
        {
            voiceMeeting.ShowCameraProperty(deviceModel.CurrentCamera.FriendlyName);
        }
    }
}

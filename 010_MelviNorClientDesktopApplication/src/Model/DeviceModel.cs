using System;
using System.Collections.Generic;
using System.Linq;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.MultimediaDeviceControl;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// The microphones, speakers and cameras the program can use, and the one of each in use. The
    /// lists come from DeviceControl; the devices in use start from the saved settings (a
    /// DirectSound GUID, or "Default" for the system default item, for sound; name and device
    /// paths for the camera). While the watcher runs, a device that comes is announced through
    /// OnDeviceAdded and one that goes through OnDeviceRemovedUpdateDetectedList, each with a
    /// DevicesEventArgs.
    /// </summary>
    public class DeviceModel : ModelBase
    {
        private const string DEFAULT_DEVICE_SETTING = "Default";

        private static readonly object instanceLock = new object();
        private static DeviceModel instance;

        private readonly DeviceControl deviceControl;
        private readonly object listLock = new object();
        private bool isDeviceSettingDone;

        private List<AudioDevice> microphones = new List<AudioDevice>();
        private List<AudioDevice> speakers = new List<AudioDevice>();
        private List<AudioDevice> forDisplayMicrophones = new List<AudioDevice>();
        private List<AudioDevice> forDisplaySpeakers = new List<AudioDevice>();
        private List<VideoDevice> cameras = new List<VideoDevice>();

        private AudioDevice currentMic;
        private AudioDevice currentSpeaker;
        private VideoDevice currentCamera = VideoDevice.EMPTY;

        /// <summary>
        /// Raised with a DevicesEventArgs for each microphone, speaker or camera that comes.
        /// </summary>
        public event EventHandler OnDeviceAdded;

        /// <summary>
        /// Raised with a DevicesEventArgs for each microphone, speaker or camera that goes.
        /// </summary>
        public event EventHandler OnDeviceRemovedUpdateDetectedList;

        /// <summary>
        /// Raised after the camera list was read again.
        /// </summary>
        public event EventHandler CameraDevicesUpdateCompleted;

        private DeviceModel()
        {
            deviceControl = DeviceControl.GetInstance();
        }

        public static DeviceModel GetInstance()
        {
            lock (instanceLock)
            {
                if (instance == null)
                {
                    instance = new DeviceModel();
                }
                return instance;
            }
        }

        /// <summary>
        /// The microphones present, without the default item.
        /// </summary>
        public List<AudioDevice> Microphones
        {
            get { return microphones; }
        }

        /// <summary>
        /// The speakers present, without the default item.
        /// </summary>
        public List<AudioDevice> Speakers
        {
            get { return speakers; }
        }

        /// <summary>
        /// The microphones as a list shows them: the system default item first, then each device.
        /// Empty when there is no microphone.
        /// </summary>
        public List<AudioDevice> ForDisplayMicrophones
        {
            get { return forDisplayMicrophones; }
        }

        public List<AudioDevice> ForDisplaySpeakers
        {
            get { return forDisplaySpeakers; }
        }

        public List<VideoDevice> Cameras
        {
            get { return cameras; }
        }

        public AudioDevice CurrentMic
        {
            get { return currentMic; }
            private set
            {
                currentMic = value;
                deviceControl.CurrentMicAudioDevice = value == null ? default(TOSoundDevice) : value.AudioDeviceData;
                OnPropertyChanged("CurrentMic");
            }
        }

        public AudioDevice CurrentSpeaker
        {
            get { return currentSpeaker; }
            private set
            {
                currentSpeaker = value;
                deviceControl.CurrentSpeakerAudioDevice = value == null ? default(TOSoundDevice) : value.AudioDeviceData;
                OnPropertyChanged("CurrentSpeaker");
            }
        }

        /// <summary>
        /// VideoDevice.EMPTY when there is no camera.
        /// </summary>
        public VideoDevice CurrentCamera
        {
            get { return currentCamera; }
            set
            {
                currentCamera = value ?? VideoDevice.EMPTY;
                OnPropertyChanged("CurrentCamera");
            }
        }

        /// <summary>
        /// Reads the device lists, picks the devices in use from the settings and starts watching
        /// for devices that come and go. Later calls only read the lists again.
        /// </summary>
        public void SetDeviceSetting()
        {
            lock (instanceLock)
            {
                ReadDeviceLists();
                CurrentMic = FindSettingDevice(forDisplayMicrophones, Settings.Default.CurrentGuidMicrophone);
                CurrentSpeaker = FindSettingDevice(forDisplaySpeakers, Settings.Default.CurrentGuidSpeaker);
                CurrentCamera = FindSettingCamera();

                if (!isDeviceSettingDone)
                {
                    isDeviceSettingDone = true;
                    deviceControl.OnDeviceListChanged += DeviceControl_OnDeviceListChanged;
                    deviceControl.StartDeviceWacher();
                }
            }
        }

        /// <summary>
        /// Uses the given microphone from now on.
        /// </summary>
        public void ChangeMic(AudioDevice mic)
        {
            CurrentMic = mic;
        }

        /// <summary>
        /// Uses the microphone whose name contains the given name (a combined headset names both
        /// its microphone and its speaker so); nothing changes when none does.
        /// </summary>
        public void ChangeMic(string deviceName)
        {
            var mic = FindByName(microphones, deviceName);
            if (mic != null)
            {
                Settings.Default.CurrentGuidMicrophone = mic.AudioDeviceData.DsGuid.ToString();
                CurrentMic = mic;
            }
        }

        public void ChangeSpeaker(AudioDevice speaker)
        {
            CurrentSpeaker = speaker;
        }

        public void ChangeSpeaker(string deviceName)
        {
            var speaker = FindByName(speakers, deviceName);
            if (speaker != null)
            {
                Settings.Default.CurrentGuidSpeaker = speaker.AudioDeviceData.DsGuid.ToString();
                CurrentSpeaker = speaker;
            }
        }

        /// <summary>
        /// Whether the microphone is still present; the default item is present while any
        /// microphone is.
        /// </summary>
        public bool IsMicExists(AudioDevice mic)
        {
            return Exists(microphones, mic);
        }

        public bool IsSpeakerExists(AudioDevice speaker)
        {
            return Exists(speakers, speaker);
        }

        /// <summary>
        /// A device picked in the new-device prompt becomes the one in use (its GUID is already
        /// saved by the prompt).
        /// </summary>
        public void RefreshSettingsWindow(DevicesEventArgs e)
        {
            switch (e.DeviceType)
            {
                case DeviceType.MIC:
                    CurrentMic = FindSame(microphones, e.AudioDevice) ?? e.AudioDevice;
                    break;
                case DeviceType.SPEAKER:
                    CurrentSpeaker = FindSame(speakers, e.AudioDevice) ?? e.AudioDevice;
                    break;
                case DeviceType.CAMERA:
                    if (e.VideoDevice != null)
                    {
                        CurrentCamera = e.VideoDevice;
                    }
                    break;
            }
        }

        /// <summary>
        /// Reads the lists of the given kind again (AUDIO_COMBINATION: microphones and speakers)
        /// and tells the settings window through PropertyChanged.
        /// </summary>
        public void RefreshDeviceListSettingsWindow(DeviceType deviceType)
        {
            lock (listLock)
            {
                if (deviceType == DeviceType.CAMERA)
                {
                    ReadCameraList();
                }
                else
                {
                    ReadSoundDeviceLists();
                }
            }
        }

        private void DeviceControl_OnDeviceListChanged(object sender, EventArgs e)
        {
            List<AudioDevice> oldMicrophones, oldSpeakers;
            List<VideoDevice> oldCameras;
            lock (listLock)
            {
                oldMicrophones = microphones;
                oldSpeakers = speakers;
                oldCameras = cameras;
                ReadDeviceLists();
            }

            foreach (var mic in oldMicrophones.Where(d => !Exists(microphones, d)))
            {
                RaiseDeviceEvent(OnDeviceRemovedUpdateDetectedList, new DevicesEventArgs(DeviceType.MIC, mic));
            }
            foreach (var speaker in oldSpeakers.Where(d => !Exists(speakers, d)))
            {
                RaiseDeviceEvent(OnDeviceRemovedUpdateDetectedList, new DevicesEventArgs(DeviceType.SPEAKER, speaker));
            }
            foreach (var camera in oldCameras.Where(d => !cameras.Any(c => c.IsSameDeviceWith(d))))
            {
                RaiseDeviceEvent(OnDeviceRemovedUpdateDetectedList, new DevicesEventArgs(DeviceType.CAMERA, camera));
            }
            foreach (var mic in microphones.Where(d => !Exists(oldMicrophones, d)))
            {
                RaiseDeviceEvent(OnDeviceAdded, new DevicesEventArgs(DeviceType.MIC, mic));
            }
            foreach (var speaker in speakers.Where(d => !Exists(oldSpeakers, d)))
            {
                RaiseDeviceEvent(OnDeviceAdded, new DevicesEventArgs(DeviceType.SPEAKER, speaker));
            }
            foreach (var camera in cameras.Where(d => !oldCameras.Any(c => c.IsSameDeviceWith(d))))
            {
                RaiseDeviceEvent(OnDeviceAdded, new DevicesEventArgs(DeviceType.CAMERA, camera));
            }

            // A device in use that went falls back to the system default, or to nothing.
            if (currentMic != null && !Exists(microphones, currentMic))
            {
                CurrentMic = forDisplayMicrophones.FirstOrDefault();
            }
            if (currentSpeaker != null && !Exists(speakers, currentSpeaker))
            {
                CurrentSpeaker = forDisplaySpeakers.FirstOrDefault();
            }
            if (currentCamera != VideoDevice.EMPTY && !cameras.Any(c => c.IsSameDeviceWith(currentCamera)))
            {
                CurrentCamera = cameras.FirstOrDefault();
            }
        }

        private void RaiseDeviceEvent(EventHandler handler, DevicesEventArgs e)
        {
            handler?.Invoke(this, e);
        }

        private void ReadDeviceLists()
        {
            ReadSoundDeviceLists();
            ReadCameraList();
        }

        /// <summary>
        /// New list objects each time, so a caller holding the old list keeps a consistent copy.
        /// </summary>
        private void ReadSoundDeviceLists()
        {
            var soundDevices = deviceControl.GetSoundDeviceList();
            microphones = soundDevices.Where(d => d.DeviceType == TO_DEVICE_TYPE.TO_DEVICE_TYPE_SOUND_INPUT)
                                      .Select(d => new AudioDevice(d, false)).ToList();
            speakers = soundDevices.Where(d => d.DeviceType == TO_DEVICE_TYPE.TO_DEVICE_TYPE_SOUND_OUPUT)
                                   .Select(d => new AudioDevice(d, false)).ToList();
            forDisplayMicrophones = WithDefaultItem(microphones, TO_DEVICE_TYPE.TO_DEVICE_TYPE_SOUND_INPUT);
            forDisplaySpeakers = WithDefaultItem(speakers, TO_DEVICE_TYPE.TO_DEVICE_TYPE_SOUND_OUPUT);
            OnPropertyChanged("Microphones");
            OnPropertyChanged("Speakers");
            OnPropertyChanged("ForDisplayMicrophones");
            OnPropertyChanged("ForDisplaySpeakers");
        }

        private void ReadCameraList()
        {
            cameras = deviceControl.GetVideoDeviceList();
            OnPropertyChanged("Cameras");
            CameraDevicesUpdateCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The default item is the system default device under an empty DirectSound GUID, which
        /// the engine and DeviceControl read as "the system default".
        /// </summary>
        private List<AudioDevice> WithDefaultItem(List<AudioDevice> devices, TO_DEVICE_TYPE type)
        {
            var list = new List<AudioDevice>();
            if (devices.Count > 0)
            {
                var systemDefault = deviceControl.GetDefaultSoundDevice(type);
                list.Add(new AudioDevice(new TOSoundDevice(systemDefault.DeviceName, Guid.Empty, type), true));
            }
            list.AddRange(devices);
            return list;
        }

        /// <summary>
        /// The saved device, else the default item; null when there is no device.
        /// </summary>
        private static AudioDevice FindSettingDevice(List<AudioDevice> forDisplay, string setting)
        {
            if (!string.IsNullOrEmpty(setting) && setting != DEFAULT_DEVICE_SETTING)
            {
                var saved = forDisplay.FirstOrDefault(d => !d.IsDefaultItem && d.AudioDeviceData.DsGuid.ToString() == setting);
                if (saved != null)
                {
                    return saved;
                }
            }
            return forDisplay.FirstOrDefault();
        }

        /// <summary>
        /// The saved camera by both paths, then by either path, then by name; else the first.
        /// </summary>
        private VideoDevice FindSettingCamera()
        {
            var saved = new VideoDevice(Settings.Default.CurrentCamera ?? string.Empty,
                                        Settings.Default.CurrentCameraMFDevicePath ?? string.Empty,
                                        Settings.Default.CurrentCameraDSDevicePath ?? string.Empty);
            return cameras.FirstOrDefault(c => c.IsSameDeviceWith(saved))
                ?? cameras.FirstOrDefault(c => !string.IsNullOrEmpty(saved.MFDevicePath) && c.MFDevicePath == saved.MFDevicePath)
                ?? cameras.FirstOrDefault(c => !string.IsNullOrEmpty(saved.DSDevicePath) && c.DSDevicePath == saved.DSDevicePath)
                ?? cameras.FirstOrDefault(c => !string.IsNullOrEmpty(saved.FriendlyName) && c.FriendlyName == saved.FriendlyName)
                ?? cameras.FirstOrDefault()
                ?? VideoDevice.EMPTY;
        }

        private static AudioDevice FindByName(List<AudioDevice> devices, string deviceName)
        {
            if (string.IsNullOrEmpty(deviceName))
            {
                return null;
            }
            return devices.FirstOrDefault(d => d.AudioDeviceData.DeviceName != null &&
                                               d.AudioDeviceData.DeviceName.ToLower().Contains(deviceName.ToLower()));
        }

        private static AudioDevice FindSame(List<AudioDevice> devices, AudioDevice device)
        {
            return device == null ? null : devices.FirstOrDefault(d => AudioDevice.IsSameAudioDevice(d, device));
        }

        private static bool Exists(List<AudioDevice> devices, AudioDevice device)
        {
            if (device == null)
            {
                return false;
            }
            return device.IsDefaultItem ? devices.Count > 0 : FindSame(devices, device) != null;
        }
    }
}

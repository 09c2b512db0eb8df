using System;
using System.Collections.Generic;
using System.Linq;
using SystemMediaDevices;

namespace MelviNor.Client.MultimediaDeviceControl
{
    /// <summary>
    /// The program's view of the system's sound and video devices: the device lists, the speaker and
    /// mic in use with their volume and mute, the program's own playback volume, and (while the
    /// watcher runs) events when any of them changes. Volumes are 0 to 100.
    /// </summary>
    public class DeviceControl
    {
        private static readonly object objectLock = new object();
        private static DeviceControl instance;

        public event EventHandler<int> OnSpeakerVolumeChanged;
        public event EventHandler<bool> OnSpeakerMuteChanged;
        public event EventHandler<int> OnMicVolumeChanged;
        public event EventHandler<bool> OnMicMuteChanged;
        public event EventHandler<int> OnPlaybackVolumeChanged;
        /// <summary>
        /// Raised by the watcher when a sound or video device comes or goes.
        /// </summary>
        public event EventHandler OnDeviceListChanged;

        private bool watching;
        private Snapshot last;

        private DeviceControl()
        {
        }

        public static DeviceControl GetInstance()
        {
            lock (objectLock)
            {
                if (instance == null)
                {
                    instance = new DeviceControl();
                }
                return instance;
            }
        }

        /// <summary>
        /// The speaker the volume and mute calls act on; the default value means the system's
        /// default speaker.
        /// </summary>
        public TOSoundDevice CurrentSpeakerAudioDevice { get; set; }

        /// <summary>
        /// The mic the volume and mute calls act on; the default value means the system's default
        /// mic.
        /// </summary>
        public TOSoundDevice CurrentMicAudioDevice { get; set; }

        public List<TOSoundDevice> GetSoundDeviceList()
        {
            return MediaDevices.AudioEndpoints.Select(ToSoundDevice).ToList();
        }

        /// <summary>
        /// The system's default device of the type, or the default value when there is none.
        /// </summary>
        public TOSoundDevice GetDefaultSoundDevice(TO_DEVICE_TYPE type)
        {
            var endpoint = MediaDevices.AudioEndpoints.FirstOrDefault(e => e.IsDefault && e.Flow == FlowOf(type));
            return endpoint == null ? default(TOSoundDevice) : ToSoundDevice(endpoint);
        }

        public List<VideoDevice> GetVideoDeviceList()
        {
            return MediaDevices.CaptureDevices
                .Select(d => new VideoDevice(d.FriendlyName, d.MFDevicePath, d.DSDevicePath))
                .ToList();
        }

        /// <summary>
        /// -1 when the current speaker is not present.
        /// </summary>
        public int GetSpeakerVolume()
        {
            var endpoint = Find(CurrentSpeakerAudioDevice, EndpointFlow.Render);
            return endpoint == null ? -1 : ToLevel(endpoint.Volume);
        }

        public bool GetSpeakerMute()
        {
            var endpoint = Find(CurrentSpeakerAudioDevice, EndpointFlow.Render);
            return endpoint != null && endpoint.Muted;
        }

        /// <summary>
        /// -1 when the current mic is not present.
        /// </summary>
        public int GetMicVolume()
        {
            var endpoint = Find(CurrentMicAudioDevice, EndpointFlow.Capture);
            return endpoint == null ? -1 : ToLevel(endpoint.Volume);
        }

        public void SetMicVolume(int volume)
        {
            var endpoint = Find(CurrentMicAudioDevice, EndpointFlow.Capture);
            if (endpoint != null)
            {
                endpoint.Volume = volume / 100f;
            }
        }

        public bool GetMicMute()
        {
            var endpoint = Find(CurrentMicAudioDevice, EndpointFlow.Capture);
            return endpoint != null && endpoint.Muted;
        }

        /// <summary>
        /// The volume of this program's own sound, apart from the speaker's master volume.
        /// </summary>
        public void SetPlaybackVolume(int volume)
        {
            MediaDevices.SessionVolume = volume / 100f;
        }

        public void SetPlaybackMute(bool mute)
        {
            MediaDevices.SessionMuted = mute;
        }

        /// <summary>
        /// Starts reporting the system's device, volume and mute changes through the events.
        /// </summary>
        public void StartDeviceWacher()
        {
            lock (objectLock)
            {
                if (watching)
                {
                    return;
                }
                last = TakeSnapshot();
                MediaDevices.Changed += MediaDevices_Changed;
                watching = true;
            }
        }

        public void StopDeviceWatcher()
        {
            lock (objectLock)
            {
                MediaDevices.Changed -= MediaDevices_Changed;
                watching = false;
            }
        }

        private void MediaDevices_Changed(object sender, EventArgs e)
        {
            Snapshot before;
            Snapshot now = TakeSnapshot();
            lock (objectLock)
            {
                before = last;
                last = now;
            }

            if (before.Devices != now.Devices)
            {
                OnDeviceListChanged?.Invoke(this, EventArgs.Empty);
            }
            if (before.SpeakerVolume != now.SpeakerVolume)
            {
                OnSpeakerVolumeChanged?.Invoke(this, now.SpeakerVolume);
            }
            if (before.SpeakerMute != now.SpeakerMute)
            {
                OnSpeakerMuteChanged?.Invoke(this, now.SpeakerMute);
            }
            if (before.MicVolume != now.MicVolume)
            {
                OnMicVolumeChanged?.Invoke(this, now.MicVolume);
            }
            if (before.MicMute != now.MicMute)
            {
                OnMicMuteChanged?.Invoke(this, now.MicMute);
            }
            if (before.PlaybackVolume != now.PlaybackVolume)
            {
                OnPlaybackVolumeChanged?.Invoke(this, now.PlaybackVolume);
            }
        }

        private struct Snapshot
        {
            public string Devices;
            public int SpeakerVolume;
            public bool SpeakerMute;
            public int MicVolume;
            public bool MicMute;
            public int PlaybackVolume;
        }

        private Snapshot TakeSnapshot()
        {
            return new Snapshot
            {
                Devices = string.Join("|", MediaDevices.AudioEndpoints.Select(e => e.Id.ToString())
                                               .Concat(MediaDevices.CaptureDevices.Select(d => d.FriendlyName + d.MFDevicePath + d.DSDevicePath))),
                SpeakerVolume = GetSpeakerVolume(),
                SpeakerMute = GetSpeakerMute(),
                MicVolume = GetMicVolume(),
                MicMute = GetMicMute(),
                PlaybackVolume = ToLevel(MediaDevices.SessionVolume)
            };
        }

        /// <summary>
        /// An empty DsGuid is DirectSound's id of the default device, so it finds the default
        /// endpoint of the flow; any other id finds the endpoint with that id, or null.
        /// </summary>
        private static AudioEndpoint Find(TOSoundDevice device, EndpointFlow flow)
        {
            return MediaDevices.AudioEndpoints.FirstOrDefault(e => e.Flow == flow &&
                (device.DsGuid == Guid.Empty ? e.IsDefault : e.Id == device.DsGuid));
        }

        private static TOSoundDevice ToSoundDevice(AudioEndpoint endpoint)
        {
            return new TOSoundDevice(endpoint.Name, endpoint.Id,
                endpoint.Flow == EndpointFlow.Capture ? TO_DEVICE_TYPE.TO_DEVICE_TYPE_SOUND_INPUT : TO_DEVICE_TYPE.TO_DEVICE_TYPE_SOUND_OUPUT);
        }

        private static EndpointFlow FlowOf(TO_DEVICE_TYPE type)
        {
            return type == TO_DEVICE_TYPE.TO_DEVICE_TYPE_SOUND_INPUT ? EndpointFlow.Capture : EndpointFlow.Render;
        }

        private static int ToLevel(float scalar)
        {
            return (int)Math.Round(scalar * 100f);
        }
    }
}

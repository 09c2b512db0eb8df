using System;
using System.Collections.Generic;
using System.Linq;
using MelviNor.Client.MultimediaDeviceControl;
using Xunit;

namespace MelviNor.Client.VoicemeetingManaged.Tests
{
    public class DeviceControlTests
    {
        /// <summary>
        /// DeviceControl is one shared instance. Each test builds Devices first, and the lists and
        /// volumes read afterwards come from it.
        /// </summary>
        private readonly DeviceControl control = DeviceControl.GetInstance();

        [Fact]
        public void ReportsTheConfiguredDevicesAndTheDefaultOnes()
        {
            var devices = new Devices("<video name='Camera' mf='\\\\?\\usb#mf' ds='\\\\?\\usb#ds' />");

            var list = control.GetSoundDeviceList();
            // The list order is: the other speaker, then the speaker, then the mic.
            Assert.Equal(new[] { devices.OtherSpeaker, devices.Speaker, devices.Mic }, list.Select(d => d.DsGuid));
            Assert.Equal(new List<TO_DEVICE_TYPE> { TO_DEVICE_TYPE.TO_DEVICE_TYPE_SOUND_OUPUT, TO_DEVICE_TYPE.TO_DEVICE_TYPE_SOUND_OUPUT, TO_DEVICE_TYPE.TO_DEVICE_TYPE_SOUND_INPUT },
                         list.Select(d => d.DeviceType));
            // the speaker marked default
            Assert.Equal("Headset Earphone", control.GetDefaultSoundDevice(TO_DEVICE_TYPE.TO_DEVICE_TYPE_SOUND_OUPUT).DeviceName);
            var camera = Assert.Single(control.GetVideoDeviceList());
            Assert.True(camera.IsSameDeviceWith(new VideoDevice("Camera", "\\\\?\\usb#mf", "\\\\?\\usb#ds")));
            Assert.False(camera.IsSameDeviceWith(VideoDevice.EMPTY));
        }

        [Fact]
        public void VolumeActsOnTheCurrentDeviceAndTheEmptyIdMeansTheDefault()
        {
            var devices = new Devices();

            // The default device, with an empty id, means the default speaker (at 80 here). The
            // other speaker is at 50.
            control.CurrentSpeakerAudioDevice = default(TOSoundDevice);
            Assert.Equal(80, control.GetSpeakerVolume());
            control.CurrentSpeakerAudioDevice = control.GetSoundDeviceList().First(d => d.DsGuid == devices.OtherSpeaker);
            Assert.Equal(50, control.GetSpeakerVolume());

            control.CurrentMicAudioDevice = default(TOSoundDevice);
            control.SetMicVolume(35);
            Assert.Equal(35, control.GetMicVolume());

            // a device no longer present: the getters fail with -1, as ECControlModel checks
            control.CurrentMicAudioDevice = new TOSoundDevice("Gone", Guid.NewGuid(), TO_DEVICE_TYPE.TO_DEVICE_TYPE_SOUND_INPUT);
            Assert.Equal(-1, control.GetMicVolume());
            // Mute reads false for a device that is gone.
            Assert.False(control.GetMicMute());
        }

        [Fact]
        public void WatcherReportsChangesUntilStopped()
        {
            new Devices();
            control.CurrentMicAudioDevice = default(TOSoundDevice);
            control.SetMicVolume(20);
            var micVolumes = new List<int>();
            var playbackVolumes = new List<int>();
            EventHandler<int> onMic = (s, v) => micVolumes.Add(v);
            EventHandler<int> onPlayback = (s, v) => playbackVolumes.Add(v);
            control.OnMicVolumeChanged += onMic;
            control.OnPlaybackVolumeChanged += onPlayback;
            try
            {
                // Only real changes are reported while the watcher runs. Re-setting 20 gives no
                // event, and 60 comes after Stop, so only 45 and 70 arrive.
                control.StartDeviceWacher();
                control.SetMicVolume(20);
                control.SetMicVolume(45);
                control.SetPlaybackVolume(70);
                control.StopDeviceWatcher();
                control.SetMicVolume(60);
            }
            finally
            {
                // Stop runs again here so a failed assert leaves no watcher running on the shared
                // instance. This relies on Stop being callable twice.
                control.StopDeviceWatcher();
                control.OnMicVolumeChanged -= onMic;
                control.OnPlaybackVolumeChanged -= onPlayback;
            }

            Assert.Equal(new[] { 45 }, micVolumes);
            Assert.Equal(new[] { 70 }, playbackVolumes);
        }
    }
}

/*
 * Event data naming a device of a given DeviceType, built from a plain name, a VideoDevice or an
 * AudioDevice. DeviceName is filled in every form: from the name, from FriendlyName or from
 * AudioDeviceData.DeviceName.
 */
using System;
using MelviNor.Client.MultimediaDeviceControl;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class DevicesEventArgs : EventArgs
    {
        public DeviceType DeviceType;
        public string DeviceName;
        public VideoDevice VideoDevice;
        public AudioDevice AudioDevice;

        /// <summary>
        /// Name-only form, so VideoDevice and AudioDevice both stay null.
        /// </summary>
        public DevicesEventArgs(DeviceType type, string name)
        {
            this.DeviceType = type;
            this.DeviceName = name;
            this.VideoDevice = null;
        }

        /// <summary>
        /// Reads FriendlyName at once, so a null videoDevice throws NullReferenceException, and
        /// AudioDevice stays null.
        /// </summary>
        public DevicesEventArgs(DeviceType type, VideoDevice videoDevice)
        {
            this.DeviceType = type;
            this.VideoDevice = videoDevice;
            this.DeviceName = videoDevice.FriendlyName;
        }

        public DevicesEventArgs(DeviceType type, AudioDevice audioDevice)
        {
            this.DeviceType = type;
            this.AudioDevice = audioDevice;
            this.DeviceName = audioDevice.AudioDeviceData.DeviceName;
            this.VideoDevice = null;
        }
    }
}

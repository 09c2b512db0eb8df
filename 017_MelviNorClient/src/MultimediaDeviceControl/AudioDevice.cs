namespace MelviNor.Client.MultimediaDeviceControl
{
    /// <summary>
    /// A sound device as a list entry. The default item is the entry that follows the system's
    /// default device.
    /// </summary>
    public class AudioDevice
    {
        public AudioDevice(TOSoundDevice audioDeviceData, bool isDefaultItem)
        {
            AudioDeviceData = audioDeviceData;
            IsDefaultItem = isDefaultItem;
        }

        public TOSoundDevice AudioDeviceData { get; private set; }

        public bool IsDefaultItem { get; private set; }

        /// <summary>
        /// The device's name, as a list shows it.
        /// </summary>
        public string DeviceName
        {
            get { return AudioDeviceData.DeviceName; }
        }

        /// <summary>
        /// Two entries are the same device when their DirectSound ids match.
        /// </summary>
        public static bool IsSameAudioDevice(AudioDevice first, AudioDevice second)
        {
            return first.AudioDeviceData.DsGuid == second.AudioDeviceData.DsGuid;
        }
    }
}

using System;

namespace MelviNor.Client.MultimediaDeviceControl
{
    public enum TO_DEVICE_TYPE
    {
        TO_DEVICE_TYPE_SOUND_INPUT,
        TO_DEVICE_TYPE_SOUND_OUPUT
    }

    /// <summary>
    /// One sound device as the system reports it. The default value has an empty DsGuid, which is
    /// the DirectSound id of the system's default device, so it stands for "the default device".
    /// </summary>
    public struct TOSoundDevice
    {
        public string DeviceName;
        public Guid DsGuid;
        public TO_DEVICE_TYPE DeviceType;

        public TOSoundDevice(string deviceName, Guid dsGuid, TO_DEVICE_TYPE deviceType)
        {
            DeviceName = deviceName;
            DsGuid = dsGuid;
            DeviceType = deviceType;
        }
    }
}

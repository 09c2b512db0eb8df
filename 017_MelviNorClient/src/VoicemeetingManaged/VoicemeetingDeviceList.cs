/*
 * Describes one audio device by guid, name, capability and endpoint_id. The constructor sets those
 * four and sets extension to string.Empty; default(VoicemeetingDeviceList) leaves every field,
 * extension included, null.
 */
namespace MelviNor.Client.VoicemeetingManaged
{
    /// <summary>
    /// 音频设备结构体
    /// </summary>
    public struct VoicemeetingDeviceList
    {
        public string guid;
        public string name;
        public VoiceDeviceCapability capability;
        public string endpoint_id;
        public string extension;
        public VoicemeetingDeviceList(VoiceDeviceCapability capability, string name, string guid, string endpoint_id)
        {
            this.capability = capability;
            this.name = name;
            this.guid = guid;
            this.endpoint_id = endpoint_id;
            extension = string.Empty;
        }
    }
}

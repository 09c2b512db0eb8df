namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Kind of a detected device; AUDIO_COMBINATION is a microphone and a speaker of one device.
    /// </summary>
    public enum DeviceType
    {
        MIC,
        SPEAKER,
        AUDIO_COMBINATION,
        CAMERA
    }
}

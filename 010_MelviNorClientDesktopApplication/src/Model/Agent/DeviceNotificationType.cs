/*
 * Three device kinds; with no None member, the default value is Microphone.
 */
namespace MelviNor.Client.Desktop.Application.Model.Agent
{
    public enum DeviceNotificationType
    {
        Microphone,
        Camera,
        Speaker
    }
}

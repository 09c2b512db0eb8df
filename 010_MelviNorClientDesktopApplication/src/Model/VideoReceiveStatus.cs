/*
 * Receive switch; Enable is zero, so the default is Enable.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public enum VideoReceiveStatus
    {
        Enable,
        Disable
    }
}

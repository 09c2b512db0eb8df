/*
 * Slowness cases numbered 0 to 7 in sequence, with one member per combination; ORing
 * RecvNetworkSlow (1) and SendNetworkSlow (2) gives Delay (3).
 */
namespace MelviNor.Client.Desktop.Application.Model.Agent
{
    public enum PoorInformation
    {
        None,
        RecvNetworkSlow,
        SendNetworkSlow,
        Delay,
        RecvNetworkSlowAndSendNetworkSlow,
        RecvNetworkSlowAndDelay,
        SendNetworkSlowAndDelay,
        RecvSendNetWorkSlowAndDelay
    }
}

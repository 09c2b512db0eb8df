/*
 * Remote control states: None at zero, then Requesting, then Started.
 */
namespace MelviNor.Client.Desktop.Application.Model.Agent
{
    public enum RemoteControlStatus
    {
        None,
        Requesting,
        Started
    }
}

/*
 * Five states: None at zero, then Starting, Started, Stopping and Stopped in order.
 */
namespace MelviNor.Client.Desktop.Application.Model.Agent
{
    public enum VDTStatus
    {
        None,
        Starting,
        Started,
        Stopping,
        Stopped
    }
}

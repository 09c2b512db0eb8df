/*
 * Conference actions: Join at zero, then Confirm, then Leave.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public enum VideoConferenceActions
    {
        Join,
        Confirm,
        Leave
    }
}

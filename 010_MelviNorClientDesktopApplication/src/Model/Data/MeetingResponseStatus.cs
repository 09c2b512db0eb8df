/*
 * Invitation responses: None at zero, then Accepted, Declined and Tentative.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum MeetingResponseStatus
    {
        None,
        Accepted,
        Declined,
        Tentative
    }
}

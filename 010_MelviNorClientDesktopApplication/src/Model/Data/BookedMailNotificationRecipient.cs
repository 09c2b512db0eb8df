/*
 * Booking mail recipients: None at zero, then Organizer or Facilitator.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum BookedMailNotificationRecipient
    {
        None,
        Organizer,
        Facilitator
    }
}

/*
 * Appointment states, from New at zero to Obsolete at five.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum AppointmentStatusType
    {
        New,
        Scheduled,
        Joined,
        Started,
        Ended,
        Obsolete
    }
}

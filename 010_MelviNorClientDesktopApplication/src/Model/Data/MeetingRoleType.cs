/*
 * Meeting roles; Facilitator is zero, so the default value is Facilitator.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum MeetingRoleType
    {
        Facilitator,
        Participant
    }
}

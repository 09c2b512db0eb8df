/*
 * Room kinds: SingleMeeting at zero and MultipleMeetings at one.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum MeetingRoomType
    {
        SingleMeeting,
        MultipleMeetings
    }
}

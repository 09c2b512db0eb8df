/*
 * Room states; Open is zero, which makes it the default.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum MeetingRoomState
    {
        Open,
        Closed
    }
}

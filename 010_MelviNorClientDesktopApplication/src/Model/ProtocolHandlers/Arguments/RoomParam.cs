/*
 * Wraps a room value in a MeetingSub kept in Targets and records INVALID_ROOM when that MeetingSub
 * is not valid.
 */
namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    public class RoomParam : Argument
    {
        public RoomParam(string arg, string value) : base(arg)
        {
            MeetingSub meeting = new MeetingSub(value);
            Targets.Add(meeting);
            if (!meeting.IsValid)
                Error.Add(new ArgumentError(ArgumentError.ErrorType.INVALID_ROOM, string.Format("Invalid room: {0}", meeting.ID)));
        }
    }
}

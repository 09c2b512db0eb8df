/*
 * Wraps a meeting value in a MeetingSub kept in Targets and records INVALID_MEETING when that
 * MeetingSub is not valid.
 */
namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    public class MeetingsParam : Argument
    {
        public MeetingsParam(string arg, string value) : base(arg)
        {
            MeetingSub meeting = new MeetingSub(value);
            Targets.Add(meeting);
            if (!meeting.IsValid)
                Error.Add(new ArgumentError(ArgumentError.ErrorType.INVALID_MEETING, string.Format("Invalid meeting: {0}", meeting.ID)));
        }
    }
}

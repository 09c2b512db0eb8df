/*
 * Wraps the meeting end value in a TimeStampSub kept in Targets and records INVALID_MEETING when
 * that TimeStampSub is not valid.
 */
namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    public class MeetingEndParam : Argument
    {
        public MeetingEndParam(string arg, string value) : base(arg)
        {
            TimeStampSub time = new TimeStampSub(value);
            Targets.Add(time);
            if (!time.IsValid)
                Error.Add(new ArgumentError(ArgumentError.ErrorType.INVALID_MEETING, string.Format("Invalid meeting manifest end value: {0}", time.ID)));
        }
    }
}

/*
 * Keeps the meeting key value of a launch argument, with enclosing quotes removed by StripQuotes.
 */
namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    public class MeetingKeyParam : Argument
    {
        public string key { get; private set; }

        public MeetingKeyParam(string arg, string value) : base(arg)
        {
            key = value.StripQuotes();
        }
    }
}

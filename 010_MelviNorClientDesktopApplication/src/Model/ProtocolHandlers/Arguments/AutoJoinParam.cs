/*
 * Keeps the auto-join value of a launch argument as text, with enclosing quotes removed by
 * StripQuotes.
 */
namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    public class AutoJoinParam : Argument
    {
        public string AutoJoin { get; private set; }

        public AutoJoinParam(string arg, string value) : base(arg)
        {
            AutoJoin = value.StripQuotes();
        }
    }
}

/*
 * Keeps the pin value of a launch argument, with enclosing quotes removed by StripQuotes.
 */
namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    public class PinParam : Argument
    {
        public string pin { get; private set; }

        public PinParam(string arg, string value) : base(arg)
        {
            pin = value.StripQuotes();
        }
    }
}

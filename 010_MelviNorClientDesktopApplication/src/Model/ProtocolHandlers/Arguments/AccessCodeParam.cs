/*
 * Keeps the access code value of a launch argument, with one pair of enclosing quotes removed by
 * StripQuotes.
 */
namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    public class AccessCodeParam : Argument
    {
        public string AccessCode { get; private set; }

        public AccessCodeParam(string arg, string value) : base(arg)
        {
            AccessCode = value.StripQuotes();
        }
    }
}

/*
 * Keeps the password value of a launch argument, with enclosing quotes removed by StripQuotes.
 */
namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    public class PasswordParam : Argument
    {
        public string password { get; private set; }

        public PasswordParam(string arg, string value) : base(arg)
        {
            password = value.StripQuotes();
        }
    }
}

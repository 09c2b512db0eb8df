/*
 * Keeps the user type value with enclosing quotes removed; ProtocolHandler compares it
 * case-insensitively with guest.
 */
namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    public class UserTypeParam : Argument
    {
        public string usertype { get; private set; }

        public UserTypeParam(string arg, string value) : base(arg)
        {
            usertype = value.StripQuotes();
        }
    }
}

/*
 * Keeps the mail address value with enclosing quotes removed; no format check is made, so no error
 * is recorded.
 */
namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    public class MailAddressParam : Argument
    {
        public string MailAddress { get; private set; }

        public MailAddressParam(string arg, string value) : base(arg)
        {
            MailAddress = value.StripQuotes();
        }
    }
}

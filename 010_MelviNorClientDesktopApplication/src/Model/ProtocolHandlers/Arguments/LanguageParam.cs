/*
 * Keeps the language value of a launch argument as text, with enclosing quotes removed by
 * StripQuotes.
 */
namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    public class LanguageParam : Argument
    {
        public string Language { get; private set; }

        public LanguageParam(string arg, string value) : base(arg)
        {
            Language = value.StripQuotes();
        }
    }
}

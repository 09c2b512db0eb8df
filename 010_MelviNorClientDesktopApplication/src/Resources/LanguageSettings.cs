using System.Globalization;

namespace MelviNor.Client.Desktop.Application.Resources
{
    /// <summary>
    /// The language-dependent settings resource, switched together with Strings by
    /// CultureSwitchableResource. No view reads an entry of it, so it holds only its culture.
    /// </summary>
    public class LanguageSettings
    {
        public LanguageSettings()
        {
        }

        public static CultureInfo Culture { get; set; }
    }
}

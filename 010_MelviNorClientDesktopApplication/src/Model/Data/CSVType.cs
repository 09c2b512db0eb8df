/*
 * Two lowercase-named CSV kinds: username at zero and email at one.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum CSVType
    {
        username,
        email
    }
}

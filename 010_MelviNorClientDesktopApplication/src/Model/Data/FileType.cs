/*
 * Four file kinds; Document is zero and thus the default value.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum FileType
    {
        Document,
        Media,
        Reference,
        Chat
    }
}

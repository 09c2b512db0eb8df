/*
 * Navigated file kinds: DocumentFile at zero, then MediaFile and ReferenceFile.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum NavigateType
    {
        DocumentFile,
        MediaFile,
        ReferenceFile
    }
}

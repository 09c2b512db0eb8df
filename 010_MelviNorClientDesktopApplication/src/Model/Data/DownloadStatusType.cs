/*
 * Download states, from NotStarted at zero to Error at four.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum DownloadStatusType
    {
        NotStarted,
        Downloading,
        DownloadCompleted,
        DownloadCanceled,
        Error
    }
}

/*
 * Conversion lifecycle values; None is zero, and Error and UploadError are separate members.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum ConversionStatusType
    {
        None,
        Uploading,
        Uploaded,
        Converting,
        Finished,
        Error,
        Cancelled,
        UploadError,
        ToBeMigrated
    }
}

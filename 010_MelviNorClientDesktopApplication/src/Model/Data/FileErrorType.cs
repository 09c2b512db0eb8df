/*
 * File error reasons; None is zero, and Unknown comes last at seven, after PathTooLong.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum FileErrorType
    {
        None,
        FileSizeLimit,
        TenantDiskspaceLimit,
        UserDiskSpaceLimit,
        UploadFailed,
        UnsupportedExtension,
        PathTooLong,
        Unknown
    }
}

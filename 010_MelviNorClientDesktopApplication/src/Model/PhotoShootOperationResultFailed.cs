/*
 * Photo capture failure reasons, from None at zero to NotJoinConferencing at five.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public enum PhotoShootOperationResultFailed
    {
        None,
        CameraOff,
        NoUploadPrivilege,
        OtherUploading,
        UploadFailed,
        NotJoinConferencing
    }
}

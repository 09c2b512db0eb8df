/*
 * Rejection causes, from NoTargetChapters at zero to UnSupportedfile at two.
 */
namespace MelviNor.Client.Desktop.Application.ViewModel
{
    public enum BadRequestFileChapterCause
    {
        NoTargetChapters,
        FilesizeExceededLimit,
        UnSupportedfile
    }
}

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Takes a captured desktop image and uploads it where the listener keeps its files.
    /// </summary>
    public interface IDesktopCaptureEventListener
    {
        void UploadDesktopImage(string path);
    }
}

using MelviNor.Client.Desktop.Application.Model.Data;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// What screen sharing needs from the meeting: the name for a desktop snapshot, and the
    /// upload of a snapshot with the note drawn over it.
    /// </summary>
    public interface IAppShareModeEventListener
    {
        string DesktopSnapShotName { get; }
        void UploadDesktopImage(string path, Note note);
    }
}

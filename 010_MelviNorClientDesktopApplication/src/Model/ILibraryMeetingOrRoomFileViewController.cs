/*
 * Registers and closes file views keyed by file id and hash code, checks whether a file is open in
 * another view, and holds a settable response completion source.
 */
using System;
using System.Threading.Tasks;

namespace MelviNor.Client.Desktop.Application.Model
{
    public interface ILibraryMeetingOrRoomFileViewController
    {
        void ViewingFile(Guid fileId, int hashCode);
        void ClosingFileView(Guid fileId, int hashCode);
        TaskCompletionSource<bool> ResponseReceived { get; set; }
        bool IsOpenedInAnotherView(Guid fileGuid);
    }
}

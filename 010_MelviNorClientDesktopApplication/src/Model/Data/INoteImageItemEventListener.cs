/*
 * Note item listener that adds a callback for created image items.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public interface INoteImageItemEventListener : INoteItemEventListener
    {
        void OnNoteImageItemCreated(NoteImageItem item);
    }
}

/*
 * A no-op image-item listener that otherwise inherits the default note item listener's behaviour.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public class DefaultNoteImageItemEventListener : DefaultNoteItemEventListener, INoteImageItemEventListener
    {
        public void OnNoteImageItemCreated(NoteImageItem item)
        {
        }
    }
}

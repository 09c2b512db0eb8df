/*
 * Callbacks for note item creation and deletion, each passing the item.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public interface INoteItemEventListener
    {
        void OnNoteItemCreated(NoteItem sender);
        void OnNoteItemDeleted(NoteItem sender);

    }
}

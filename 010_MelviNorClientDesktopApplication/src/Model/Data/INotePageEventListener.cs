/*
 * Page creation callback that also exposes the text and image item listeners.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public interface INotePageEventListener
    {
        INoteTextItemEventListener TextItemEventListener { get; }
        INoteImageItemEventListener ImageItemEventListener { get; }
        void OnNotePageCreated(NotePage page);
    }
}

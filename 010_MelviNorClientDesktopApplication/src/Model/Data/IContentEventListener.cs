namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// Listens to the notes of meeting contents: note creation, pages, and text and image items.
    /// </summary>
    public interface IContentEventListener : INoteEventListener, INotePageEventListener, INoteTextItemEventListener, INoteImageItemEventListener
    {
    }
}

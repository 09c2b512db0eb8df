namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// Page listener outside a meeting: text and image items get the default item listeners,
    /// and a new page needs no further handling.
    /// </summary>
    public class DefaultNotePageEventListener : INotePageEventListener
    {
        private readonly INoteTextItemEventListener textItemEventListener = new DefaultNoteTextItemEventListener();
        private readonly INoteImageItemEventListener imageItemEventListener = new DefaultNoteImageItemEventListener();

        public INoteTextItemEventListener TextItemEventListener
        {
            get { return textItemEventListener; }
        }

        public INoteImageItemEventListener ImageItemEventListener
        {
            get { return imageItemEventListener; }
        }

        public void OnNotePageCreated(NotePage page)
        {
        }
    }
}

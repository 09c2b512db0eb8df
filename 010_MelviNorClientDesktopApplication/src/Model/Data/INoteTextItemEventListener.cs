/*
 * Text note item callbacks for creation with its text, for deletion, and for changes to font size,
 * font color, background color, maximum width and maximum height, where each change passes the old
 * value first.
 */
using System.Windows.Media;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public interface INoteTextItemEventListener : INoteItemEventListener
    {
        void OnNoteTextItemCreated(NoteTextItem sender, string text);
        void OnNoteTextItemDeleted(NoteTextItem sender);
        /// <summary>
        /// Size is the new font size and oldSize the previous one.
        /// </summary>
        void OnNoteTextItemFontSizeChanged(NoteTextItem sender, int oldSize, int Size);
        void OnNoteTextItemFontColorChanged(NoteTextItem sender, Color oldColor, Color newColor);

        void OnNoteTextItemBackgroundColorChanged(NoteTextItem sender, Color oldColor, Color newColor);
        void OnNoteTextItemMaxWidthChanged(NoteTextItem sender, double oldMaxWidth, double newMaxWidth);
        void OnNoteTextItemMaxHeightChanged(NoteTextItem sender, double oldMaxHeight, double newMaxHeight);
    }
}

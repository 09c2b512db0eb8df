/*
 * Read-only permission flags for showing the toolbar and note buttons and for editing private or
 * shared notes.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    internal interface IToolbarController
    {
        bool CanShowToolbar { get; }
        bool CanShowPrivateNoteButton { get; }
        bool CanShowShareNoteButton { get; }
        bool CanShowNoteButton { get; }
        bool CanEditPrivateNote { get; }
        bool CanEditShareNote { get; }
    }
}

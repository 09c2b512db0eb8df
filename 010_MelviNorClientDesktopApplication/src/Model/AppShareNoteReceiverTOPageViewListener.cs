/*
 * Page-view listener whose viewbox stretch flag always reads true, and assigning it has no effect.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    class AppShareNoteReceiverTOPageViewListener : ITOPageViewListener
    {
        public bool IsStretchViewbox { get { return true; } set { } }
    }
}

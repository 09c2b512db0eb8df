/*
 * Page-view listener that reports the viewbox as always stretched; setting the flag has no effect.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    class IsStretchedTOPageViewListener : ITOPageViewListener
    {
        public bool IsStretchViewbox { get { return true; } set {} }
    }
}

/*
 * Exposes a single settable flag for stretching the viewbox.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    interface ITOPageViewListener
    {
        bool IsStretchViewbox { get; set; }

    }
}

/*
 * Four panel sizes, ordered from MenuOnly at zero to Large at three.
 */
namespace MelviNor.Client.Desktop.Application.Model.Agent
{
    public enum PanelSizeType
    {
        MenuOnly,
        Small,
        Medium,
        Large
    }
}

/*
 * Screen sizes, from MenuOnly at zero up to Large at three.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public enum VideoScreenSizeList
    {
        MenuOnly,
        Small,
        Medium,
        Large
    }
}

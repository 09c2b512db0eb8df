/*
 * Page load states; Loading is zero, so the default is Loading.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public enum PageLoadStatus
    {
        Loading,
        Loaded
    }
}

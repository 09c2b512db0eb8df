/*
 * Page actions: NextPage at zero, then previous page, zoom in and zoom out.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public enum PageOperationType
    {
        NextPage,
        PreviousePage,
        ZoomIn,
        ZoomOut
    }
}

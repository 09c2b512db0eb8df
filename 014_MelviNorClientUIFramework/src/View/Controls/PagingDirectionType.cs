/*
 * Three paging modes: Horizontal (0), Vertical (1) and Zoom (2).
 */
namespace MelviNor.Client.UIFramework.View.Controls
{
    public enum PagingDirectionType
    {
        Horizontal,
        Vertical,
        Zoom,
    }
}

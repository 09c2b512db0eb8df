/*
 * Seven window actions; None is 0, so an unset value means none.
 */
namespace MelviNor.Client.UIFramework.View.Controls
{
    public enum WindowAction
    {
        None,
        Active,
        Close,
        Normalize,
        Maximize,
        Minimize,
        OpenSystemMenu,
    }
}

/*
 * Five page states numbered 0–4; None is 0 and the default.
 */
namespace MelviNor.Client.UIFramework.View.Controls
{
    public enum PageStatus
    {
        None,
        Dragging,
        DraggingWithoutCapture,
        DropAnimation,
        TurnAnimation,
    }
}

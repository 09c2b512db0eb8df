/*
 * Pen kinds, from Ink at zero to FluorescentGestureOnly at three.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public enum PenType
    {
        Ink,
        GestureOnly,
        Fluorescent,
        FluorescentGestureOnly
    }
}

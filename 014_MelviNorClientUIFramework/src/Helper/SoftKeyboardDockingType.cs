/*
 * Where a soft keyboard sits: docked top, docked bottom, or floating.
 */
namespace MelviNor.Client.UIFramework.Helper
{
    public enum SoftKeyboardDockingType
    {
        Top,
        Bottom,
        Floating,
    }
}

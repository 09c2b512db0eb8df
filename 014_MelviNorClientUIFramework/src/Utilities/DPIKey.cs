/*
 * Selects the horizontal (0) or vertical (1) DPI axis as a key.
 */
namespace MelviNor.Client.UIFramework.Utilities
{
    public enum DPIKey
    {
        DpiX = 0,
        DpiY = 1,
    }
}

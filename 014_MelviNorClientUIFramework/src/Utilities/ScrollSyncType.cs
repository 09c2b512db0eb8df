/*
 * Chooses which scroll axes stay in sync; Both is 0 and the default.
 */
namespace MelviNor.Client.UIFramework.Utilities
{
    public enum ScrollSyncType
    {
        Both,
        Horizontal,
        Vertical,
        None,
    }
}

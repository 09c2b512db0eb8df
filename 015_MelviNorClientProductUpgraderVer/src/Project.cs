/*
 * Declares four Project values, numbered 0 to 3 in declaration order.
 */
namespace MelviNor.Client.ProductUpgrader.VersionUpgrader
{
    public enum Project
    {
        TOD,
        TOD_Auto,
        KIOSK,
        GUEST
    }
}

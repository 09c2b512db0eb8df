namespace MelviNor.Client.ProductUpgrader.VersionUpgrader
{
    public enum Project
    {
        DESKTOP,
        KIOSK,
        GUEST
    }
}

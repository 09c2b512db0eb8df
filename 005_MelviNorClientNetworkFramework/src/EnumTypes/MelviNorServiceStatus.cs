namespace MelviNor.Client.NetworkFramework.EnumTypes
{
    /// <summary>
    /// Value of the X-MelviNor-Service-Status response header (parsed ignoring case).
    /// </summary>
    public enum MelviNorServiceStatus
    {
        Maintenance
    }
}

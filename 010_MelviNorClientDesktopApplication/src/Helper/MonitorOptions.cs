namespace MelviNor.Client.Desktop.Application.Helper
{
    /// <summary>
    /// Flags of MonitorFromPoint and MonitorFromWindow: which monitor to take for a point or
    /// window that lies on none.
    /// </summary>
    public enum MonitorOptions : uint
    {
        MONITOR_DEFAULTTONEAREST = 0x00000002
    }
}

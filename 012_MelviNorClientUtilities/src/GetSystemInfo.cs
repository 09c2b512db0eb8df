using MelviNor.Client.Utilities.Registration.ToolBox;

namespace MelviNor.Client.Utilities
{
    /// <summary>
    /// Thin static facade over SystemInfo so callers need not reference the ToolBox namespace.
    /// </summary>
    public class GetSystemInfo
    {
        public static void LogSystemInfo()
        {
            SystemInfo.LogSystemInfo();
        }

        public static bool IsProcessor11thGenIntel()
        {
            return SystemInfo.IsProcessorIntel11thGen();
        }

        public static string GetProcessorAddressWidth()
        {
            return SystemInfo.GetProcessorAddresWidth();
        }
    }
}

using System;
using Microsoft.Win32;
namespace MelviNor.Client.ProductUpgrader.VersionUpgrader.ToolBox
{
    internal static class SystemCheck
    {
        internal static bool IsWinXp()
        {
            bool WinXP = false;
            Version sysVersion = Environment.OSVersion.Version;

            // 5.1 and 5.2 give true; 5.0, and any 6.x or later, give false.
            if (sysVersion.Major == 5 && sysVersion.Minor > 0)
            {
                WinXP = true;
            }

            return WinXP;
        }
    }
}

/*
 * Extracts the launcher cabinet named by a version file into the folder that already holds that
 * cabinet, using the Windows Installer cab library.
 */
using System.IO;
using log4net;

using SubPath = System.Collections.Generic.Dictionary<string, string>;
using SubPaths = System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.VersionObject;
using Microsoft.Deployment.Compression.Cab;

namespace MelviNor.Client.ProductUpgrader.VersionUpgrader.LauncherPayload
{
    static class LauncherCompression
    {
        internal static void UnPack(VersionFile versionfile)
        {
            string strPath = versionfile.launcher.absoluteLocalLocation.LocalPath;
            CabInfo laucherCab = new CabInfo(strPath);

            // Directory.GetParent yields the cab's own folder, so C:\x\launcher.cab unpacks into
            // C:\x.
            laucherCab.Unpack(Directory.GetParent(strPath).ToString());
        }
    }
}

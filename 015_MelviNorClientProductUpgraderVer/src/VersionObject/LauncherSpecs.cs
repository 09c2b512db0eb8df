/*
 * Holds a launcher's executable file name and cab package path from the config file. The
 * constructor checks both and throws UriFormatException when either is rejected. The executable's
 * full local path is rebuilt from the location manager's upgrader root on every read.
 */
using System;
using System.IO;
using log4net;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.ToolBox;

namespace MelviNor.Client.ProductUpgrader.VersionUpgrader.VersionObject
{
    /// <summary>
    /// Launcher specs.
    /// </summary>
    internal class LauncherSpecs : baseObjectSpecs
    {
        internal readonly string executable;
        internal Uri executablePath
        {
            get { return ComputeExecutableLocalLocation(); }
        }

        internal LauncherSpecs(Uri origin, string executable, string package, LocationManager locationManager) : base(origin, locationManager)
        {
            if (validateExecutable(executable))
            {
                this.executable = executable;
            }
            else throw new UriFormatException("Launcher executable in config file is invalid");

            // TryCreate leaves the field null when the package string cannot form a URI, and the
            // check below turns that into an exception.
            Uri.TryCreate(package, UriKind.RelativeOrAbsolute, out this.filePathFromConfig);
            if (this.filePathFromConfig != null)
            {
                if (Path.GetExtension(this.filePathFromConfig.OriginalString).ToLower() != ".cab")
                    throw new UriFormatException("Package file in config file is not of the cab type");
            }
            else throw new UriFormatException("Launcher package in config file is invalid");
        }

        private bool validateExecutable(string executablename)
        {
            // Accepts only a bare file name ending in .exe in any letter case; a name with path
            // separators or other invalid file-name characters fails.
            return ((executablename.IndexOfAny(Path.GetInvalidFileNameChars()) == -1) && (Path.GetExtension(executablename).ToLower() == ".exe"));
        }

        private Uri ComputeExecutableLocalLocation()
        {
            Uri locationLauncher_ = new Uri(locationManager.localUserRootPathUpgrader(false));
            return new Uri(Path.Combine(locationLauncher_.LocalPath, executable));
        }
    }
}

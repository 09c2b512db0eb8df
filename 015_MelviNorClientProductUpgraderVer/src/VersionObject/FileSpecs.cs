using System;
using System.IO;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.Connections;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.ToolBox;

namespace MelviNor.Client.ProductUpgrader.VersionUpgrader.VersionObject
{



    /// <summary>
    /// Holds the shared location logic; FileSpecs only supplies filePathFromConfig.
    /// </summary>
    internal abstract class baseObjectSpecs
    {
        private Uri versionFileOrigin;

        /// <summary>
        /// An absolute or relative URI taken from a value in the version file's Dependencies
        /// section.
        /// </summary>
        internal Uri filePathFromConfig;

        internal Uri absoluteRemoteLocation 
        {
            get
            {
                return ComputeFileRemoteLocation();
            }
        }

        internal Uri absoluteRemoteResolvedLocation
        {
            get
            {
                // The same remote location, passed through DnsResolver.ReformUri.
                return DnsResolver.ReformUri(ComputeFileRemoteLocation());
            }
        }

        internal Uri absoluteLocalLocation
        {
            get
            {
                return ComputeFileLocalLocation();
            }
        }

        internal long remoteTotalByteSize { get; set; }

        internal DateTime remoteLastModified { get; set; }

        internal long remoteDownloadedByteSize { get; set; }

        /// <summary>
        /// -1 marks a file with no local copy yet; otherwise this is the length of the local copy.
        /// </summary>
        internal long localTotalByteSize {
            get
            {
                if (File.Exists(absoluteLocalLocation.LocalPath))
                    return new FileInfo(absoluteLocalLocation.LocalPath).Length;
                else
                    return -1;
            }
            
        }

        internal LocationManager locationManager;




        internal baseObjectSpecs(Uri origin, LocationManager locationManager)
        {
            this.locationManager = locationManager;
            this.versionFileOrigin = origin;
        }

        private Uri ComputeFileRemoteLocation ()
        {
            // The folder of the version file, ending with '/'.
            Uri basePath = VersionUriHandler.GetLastLevel(versionFileOrigin);

            return new Uri(
                                    filePathFromConfig.IsAbsoluteUri 
                                    ? filePathFromConfig.OriginalString 
                                        : (basePath.OriginalString + filePathFromConfig.OriginalString)
                                    
                                    );
        }

        private Uri ComputeFileLocalLocation ()
        {
            // Passing false keeps existing contents; the call creates the folder if it is missing.
            Uri versioningRootHandler = new Uri(locationManager.localUserRootPathUpgrader(false));

            Uri absoluteLocalLocation = null;

            // Both branches build the same name, from the local path for absolute URIs and from
            // the raw string for relative ones: base name, "_", the 12-digit MMddyyHHmmss form of
            // remoteLastModified, then the extension. A server copy with a new timestamp therefore
            // gets a new local file, and DirectoryXCopier's regex strips this suffix again.
            if (filePathFromConfig.IsAbsoluteUri)
            {
                absoluteLocalLocation = new Uri(
                   Path.Combine(
                         versioningRootHandler.LocalPath
                         , Path.GetFileNameWithoutExtension(filePathFromConfig.LocalPath) + "_" + string.Format("{0:MMddyyHHmmss}", remoteLastModified) + Path.GetExtension(filePathFromConfig.LocalPath))
                         );
            }
            else
            {
                absoluteLocalLocation = new Uri(
                   Path.Combine(
                         versioningRootHandler.LocalPath
                         , Path.GetFileNameWithoutExtension(filePathFromConfig.OriginalString) + "_" + string.Format("{0:MMddyyHHmmss}", remoteLastModified) + Path.GetExtension(filePathFromConfig.OriginalString))
                         );
            }

            return absoluteLocalLocation;
        }
        

    }
    

    internal class FileSpecs : baseObjectSpecs
    {
        

        internal FileSpecs(Uri origin, Uri fileLocationFromFile, LocationManager locationManager):base(origin, locationManager)
        {
            // Set after the base constructor has run; the remote and local location properties
            // read it on every access.
            this.filePathFromConfig = fileLocationFromFile;
        }


    }
}

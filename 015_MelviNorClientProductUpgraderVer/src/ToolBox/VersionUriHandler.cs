using System;
using System.Collections.Generic;
using System.IO;

namespace MelviNor.Client.ProductUpgrader.VersionUpgrader.ToolBox
{
    internal class VersionUriHandler
    {
        private Project currentProject;

        /// <summary>
        /// Throws KeyNotFoundException for a Project absent from Mapping.
        /// </summary>
        private string VERSION_FILE_NAME_CONVENTION { get {return Mapping[currentProject]; } }

        internal readonly Dictionary<Project, string> Mapping = new Dictionary<Project, string>
        {
            { Project.TOD, "MelviNorDesktopVersion.txt" },
            { Project.TOD_Auto, "MelviNorDesktopVersion.txt" },
            { Project.KIOSK, "MelviNorKioskVersion.txt" },
            { Project.GUEST, "MelviNorGuestVersion.txt" }
        };

        internal VersionUriHandler (Project project) 
        {
            currentProject = project;
        }

        internal void CompleteUri(ref Uri originalUri)
        {
            

            if (Path.GetFileName(originalUri.LocalPath) == "")
            {
                originalUri = new Uri(originalUri.OriginalString + VERSION_FILE_NAME_CONVENTION);
            }
            else
            {
                if (Path.GetExtension(originalUri.LocalPath).ToLower() != ".txt")
                    originalUri = new Uri(originalUri.OriginalString + "/" + VERSION_FILE_NAME_CONVENTION);
            }

        }

        internal static Uri GetLastLevel(Uri originalUri)
        {
            string path = "";

            // True whenever the last path part is non-empty, whether or not it has an extension.
            bool hasExtension = !(
                                        (Path.GetFileName(originalUri.LocalPath) == "")
                                        &&
                                        (Path.GetExtension(originalUri.LocalPath) == "")
                                        );

            if (hasExtension)
            {
                string last = originalUri.Segments[originalUri.Segments.Length - 1];

                path = originalUri.AbsoluteUri.Remove(originalUri.AbsoluteUri.Length - last.Length);
            }
            else
                path = originalUri.AbsoluteUri;

            return new Uri (path);
        }
    }   
}

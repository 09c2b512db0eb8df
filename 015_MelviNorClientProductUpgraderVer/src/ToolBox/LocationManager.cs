using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using MelviNor.Utilities;



namespace MelviNor.Client.ProductUpgrader.VersionUpgrader.ToolBox
{
    internal class LocationManager
    {
        /// <summary>
        /// Both desktop project values map to the same folder name; a Project that is not listed
        /// makes the pattern property throw KeyNotFoundException.
        /// </summary>
        internal readonly Dictionary<Project, string> Mapping = new Dictionary<Project, string>
        {
            { Project.TOD, "MelviNor Desktop" },
            { Project.TOD_Auto, "MelviNor Desktop" },
            { Project.KIOSK, "MelviNor Kiosk" },
            { Project.GUEST, "MelviNor Guest" }
        };

        private Project currentProject;

        public string IDEEP_USER_UPGRADER_FOLDER { get {return "Upgrader"; } }
        /// <summary>
        /// The result still contains "{0}", which uniquetemprootpath fills with the date text.
        /// </summary>
        private string IDEEP_UNIQUE_FOLDER_PATTERN { get { return Mapping[currentProject] + @"/Upgrader{0}"; } }



        /// <summary>
        /// One value per instance, so every access through the same LocationManager on the same day
        /// yields the same folder, while a new instance gets a new one.
        /// </summary>
        Guid unicode = Guid.NewGuid();



        /// <summary>
        /// A shared temp root that needs no instance, used for downloaded version text files; on XP
        /// the TEMP variable is read, elsewhere Path.GetTempPath.
        /// </summary>
        internal static string temprootpath
        {
            get
            {
                string temppath = null;
                if (SystemCheck.IsWinXp())
                {
                    temppath = Environment.GetEnvironmentVariable("TEMP");
                }
                else
                {
                    temppath = Path.GetTempPath();
                }
                // The folder is created on each read, so callers can write into the returned path
                // at once.
                IOHelper.TryCreateDirectory(temppath);
                return temppath;
            }
        }

        internal string uniquetemprootpath
        {
            get
            {
                string uniquetemppath = null;
                if (SystemCheck.IsWinXp())
                {
                    uniquetemppath = Environment.GetEnvironmentVariable("TEMP");
                }
                else
                {
                    uniquetemppath = Path.GetTempPath();
                }

                // Appended without a separator to the temp path, e.g. "...\Temp\MelviNor
                // Desktop/Upgrader210302" plus the Guid. The date is taken on each access, so a
                // run crossing midnight gets a new folder.
                uniquetemppath += string.Format(IDEEP_UNIQUE_FOLDER_PATTERN, string.Format("{0:yyMMdd}", DateTime.Now)) + unicode;
                IOHelper.TryCreateDirectory(uniquetemppath);

                return uniquetemppath;
            }
        }


        internal LocationManager (Project ProjectType) 
        {
            currentProject = ProjectType;
        }


        internal string localUserRootPathUpgrader(bool renew)
        {
            // The path is taken before any cleanup; reading uniquetemprootpath has already created
            // the root.
            string versioningPath = Path.Combine(uniquetemprootpath, IDEEP_USER_UPGRADER_FOLDER);

            // renew empties the folder's contents first; the folder itself remains.
            if (renew)
                CleanUpRootPathUpgrader();

            if (!Directory.Exists(versioningPath))
            { //Windows xp as severals limitations, will check if it passes the security exceptions

                DirectoryInfo di = Directory.CreateDirectory(versioningPath);
                // Only a newly created folder is marked hidden; an existing one keeps its
                // attributes.
                di.Attributes = FileAttributes.Hidden | FileAttributes.Directory;

            }

            return versioningPath;

        }

        internal void CleanUpRootPathUpgrader()
        {
            string versioningPath = Path.Combine(uniquetemprootpath, IDEEP_USER_UPGRADER_FOLDER);

            //Start by killing all Launcher processes in case of
            foreach (Process p in Process.GetProcessesByName("DummyLauncher"))
            {
                // Processes are killed before the deletes below, since a file still held open by a
                // running process can make Delete throw.
                p.Kill();
            }

            if (Directory.Exists(versioningPath))
            { //Windows xp as severals limitations, will check if it passes the security exceptions

                DirectoryInfo di = new DirectoryInfo(versioningPath);

                // Files are deleted first, then each subfolder recursively; the folder itself is
                // kept, so its hidden attribute stays.
                foreach (var item in di.GetFiles())
                {
                    item.Delete();
                }

                foreach (var item in di.GetDirectories())
                {
                    item.Delete(true);
                }
            }

        }
    }
}

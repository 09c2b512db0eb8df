using System;
using System.Collections.Generic;
using System.IO;
using MelviNor.Utilities;
using System.Text.RegularExpressions;

namespace MelviNor.Client.ProductUpgrader.VersionUpgrader.ToolBox
{
    internal class DirectoryXCopier
    {
        /// <summary>
        /// Matches "_" followed by exactly 12 digits at the end of a name without its extension,
        /// the shape of the suffix baseObjectSpecs appends to downloaded files.
        /// </summary>
        private static readonly Regex regex = new Regex(@"_\d{12}$");

        internal static string XCopyToTemp(string directoryToCopy, LocationManager locationManager, bool isCopyOnly = true)
        {
            // Only the source's existence is checked; the returned path is the unique temp root
            // joined with "Upgrader", and reading uniquetemprootpath creates that root folder.
            if (!Directory.Exists(directoryToCopy))
                throw new DirectoryNotFoundException(directoryToCopy);

            string absolutePath = Path.Combine(locationManager.uniquetemprootpath, locationManager.IDEEP_USER_UPGRADER_FOLDER);

            return absolutePath;


        }

        private static void CopyDirectory(string source, string target)
        {
            // An explicit stack replaces recursion, so deep trees do not grow the call stack; each
            // entry pairs a source folder with its target folder.
            var stack = new Stack<Folders>();
            stack.Push(new Folders(source, target));

            while (stack.Count > 0)
            {
                var folders = stack.Pop();
                IOHelper.TryCreateDirectory(folders.Target);
                foreach (var file in Directory.GetFiles(folders.Source, "*.*"))
                {
                    // Example: "setup_123456789012.msi" becomes "setup.msi". File.Copy does not
                    // overwrite, so if "setup.msi" also sits in the same folder, the second copy
                    // throws IOException.
                    var targetFile = regex.Replace(Path.GetFileNameWithoutExtension(file), "") + Path.GetExtension(file); 
                    File.Copy(file 
                        , Path.Combine(folders.Target, targetFile));
                }

                foreach (var folder in Directory.GetDirectories(folders.Source))
                {
                    stack.Push(new Folders(folder, Path.Combine(folders.Target, Path.GetFileName(folder))));
                }
            }
        }

        private class Folders
        {
            public string Source { get; private set; }
            public string Target { get; private set; }
            public Folders(string source, string target)
            {
                Source = source;
                Target = target;
            }
        }
    }
}

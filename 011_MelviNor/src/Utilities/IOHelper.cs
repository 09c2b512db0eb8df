/*
 * Moves, copies and clears directory trees. A move within one volume uses Directory.Move;
 * otherwise CopyDirectory copies the tree recursively and the source is then deleted. Directory
 * creation goes through TryCreateDirectory, which retries on failure, and pattern copying logs
 * errors instead of throwing them.
 */
using System;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Text.RegularExpressions;
using System.Linq;
using System.Collections.Generic;

using log4net;

namespace MelviNor.Utilities
{
    public static class IOHelper
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static void MoveDirectory(string source, string destination)
        {
            var sourceRoot = Path.GetPathRoot(source);
            var destinationRoot = Path.GetPathRoot(destination);

            // Directory.Move cannot cross volumes, so differing roots fall back to a copy followed
            // by a recursive delete. The roots are compared ignoring case.
            if (sourceRoot.Equals(destinationRoot, StringComparison.CurrentCultureIgnoreCase))
            {
                Directory.Move(source, destination);
            }
            else
            {
                CopyDirectory(source, destination);
                Directory.Delete(source, true);
            }
        }

        public static void CopyDirectory(string source, string destination)
        {
            TryCreateDirectory(destination);

            // copy files in current dir to destination dir
            foreach (var file in Directory.GetFiles(source))
            {
                var name = Path.GetFileName(file);
                var destFile = Path.Combine(destination, name);
                // Existing destination files are overwritten.
                File.Copy(file, destFile, true);
            }

            // copy each sub dir to destination
            foreach (var dir in Directory.GetDirectories(source))
            {
                var name = Path.GetFileName(dir);
                var destDir = Path.Combine(destination, name);
                // Recurses into each subdirectory, so the whole tree is copied.
                CopyDirectory(dir, destDir);
            }
        }

        public static void ClearDirectoryForMove(string dir)
        {
            if (Directory.Exists(dir))
            {
                // Removes the directory and its contents but keeps the parent in place. This lets
                // a following move create the directory itself, since Directory.Move needs a
                // destination that does not exist.
                Directory.Delete(dir, true);
            }

            var parent = Directory.GetParent(dir);
            if (!parent.Exists)
            {
                parent.Create();
            }
        }

        public static void ClearDirectory(string dir)
        {
            logger.DebugFormat("Clearing {0}", dir);

            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }

            // Unlike ClearDirectoryForMove, this recreates the directory empty.
            TryCreateDirectory(dir);
        }

        public static void TryCreateDirectory(string dir, int maxRetry = 3)
        {
            try
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
            catch (Exception ex)
            {
                logger.Warn("Create directory failed. \r\n " + ex.Message);

                // With the default of 3 there are up to four attempts, 100 ms apart, and after the
                // last failure the exception goes back to the caller.
                if (maxRetry > 0)
                {
                    maxRetry--;
                    Thread.Sleep(100);
                    TryCreateDirectory(dir, maxRetry);
                }
                else
                {
                    throw ex;
                }
            }
        }

        public static void CopyFilesInDirectoryMatchPattern(string source, string destination, string[] filePatternList)
        {
            try
            {
                TryCreateDirectory(destination);

                var files = Directory.GetFiles(source);
                var fileList = new List<string>();

                foreach (var filePattern in filePatternList)
                {
                    // Each pattern is a regex tested against the file name only and is not
                    // anchored, so "log" matches "catalog.txt". Only the top level of source is
                    // searched.
                    var filePatternRegex = new Regex(filePattern);
                    var files1 = files.Where(name => filePatternRegex.IsMatch(Path.GetFileName(name)));

                    if (files1.Count() > 0)
                    {
                        // A file matched by several patterns is listed once per match and copied
                        // again each time, overwriting the earlier copy.
                        fileList.AddRange(files1);
                    }
                }

                foreach (var file in fileList)
                {
                    var name = Path.GetFileName(file);
                    var destFile = Path.Combine(destination, name);
                    File.Copy(file, destFile, true);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a bad pattern or a missing source, is logged and not
                // rethrown, so a partial copy can go unnoticed by the caller.
                logger.ErrorFormat("Failed to Copy From Directory with Whitelist: {0} \r\n {1}", ex.Message, ex.StackTrace);
            }
        }
    }
}

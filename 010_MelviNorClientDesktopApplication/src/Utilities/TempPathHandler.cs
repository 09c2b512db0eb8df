/*
 * Builds folder paths under the application's temp root and can create those folders. It can also
 * delete such a folder on a background task, logging any failure instead of throwing.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application;
using MelviNor.Utilities;

namespace MelviNor.Client.Desktop.Application.Utilities
{
    public static class TempPathHandler
    {
        public const string TempFolderName = "TO_ScreenCapture_Images";
        public const string TempLocalRecordingFolder = "TOLocalRecording";
        /// <summary>
        /// The path is returned whatever IOHelper.TryCreateDirectory reports, so callers cannot
        /// tell from it whether the folder exists.
        /// </summary>
        public static string CreateTempPath(string folderName)
        {
            string tempPath = Path.Combine(App.MelviNorTempRootDirectory, folderName);
            IOHelper.TryCreateDirectory(tempPath, 3);
            return tempPath;
        }

        /// <summary>
        /// Only combines the paths; nothing is created or checked on disk.
        /// </summary>
        public static string GetTempPath(string folderName)
        {
            return Path.Combine(App.MelviNorTempRootDirectory, folderName);
        }

        // Just for test only
        public static string CreateTestTempPath(string folderName)
        {
            string tempPath = Path.Combine(Environment.CurrentDirectory, folderName);
            IOHelper.TryCreateDirectory(tempPath, 3);
            return tempPath;
        }

        public static void DeleteTempLocalRecordingFolder()
        {
            DeleteFolderInTempFolder(GetTempPath(TempLocalRecordingFolder));
        }

        /// <summary>
        /// Runs as async void: callers return before the deletion finishes and cannot await it or
        /// see its errors.
        /// </summary>
        public static async void DeleteFolderInTempFolder(string directory)
        {
            await Task.Factory.StartNew(() =>
            {
                try
                {
                    if (Directory.Exists(directory))
                    {
                        // Deletes recursively, with all files and subfolders.
                        Directory.Delete(directory, true);
                    }
                }
                catch (Exception x)
                {
                    App.logger.Error(x.Message + string.Format("\r\n->{0}", x.InnerException) + "\r\n->" + x.StackTrace);
                }
            });
        }

    }
}

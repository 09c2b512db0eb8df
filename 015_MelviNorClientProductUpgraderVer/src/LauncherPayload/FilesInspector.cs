using System;
using System.Collections.Generic;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.Connections;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.VersionObject;
using System.Net;
using System.IO;
using System.Globalization;

namespace MelviNor.Client.ProductUpgrader.VersionUpgrader.LauncherPayload
{
    /// <summary>
    /// Implements magic functions required by the launcher upgrade process for file inspection.
    /// </summary>
    internal static class FilesInspector
    {
        /// <summary>
        /// Main function that accepts local verion and verifies self integrity
        /// and ask network server for their size comparison.
        /// </summary>
        /// <param name="localVersionFile">
        /// Optimally acquired local config version file object containing file structure on local
        /// and lastmod property is predetermined while download process.
        /// </param>
        internal static List<Exception> AreFilesOk(VersionFile localVersionFile)
        {
            // An empty list means every dependency matched its server size.
            List<Exception> errorsInFileTransfers = new List<Exception>();
            UniqueSpecs uniqueSpecs = null;

            // We should check for all files that should have been downloaded for corruption.
            foreach (FileSpecs filespec in localVersionFile.dependencies)
            {
                // We can get the file size from the server in bytes.
                try
                {
                    // The HEAD request comes before the local-size check, so a network failure is
                    // reported even for files never downloaded. A WebException ends the whole
                    // check and returns only the errors gathered so far plus this one.
                    uniqueSpecs = FilesInspector.GetUniqueSpecs(filespec);
                }
                catch (WebException e)
                {
                    errorsInFileTransfers.Add(e);
                    return errorsInFileTransfers; // Don't even bother with download checking
                }

                // update size property by reading actual byte size
                // while config downloading is completed.
                if (filespec.localTotalByteSize == -1)
                {
                    // A size of -1 means no local size was ever recorded for this file.
                    errorsInFileTransfers.Add(new FileLoadException(
                        Path.GetFileName(filespec.absoluteLocalLocation.LocalPath) + " dependency file is not already downloaded"));
                    continue;
                }

                // Check if the sizes are the same, if not: corruption
                if (filespec.localTotalByteSize != uniqueSpecs.ContentLength)
                {
                    // ContentLength is -1 when the server sends no Content-Length header, so such
                    // a file is always reported here as corrupted.
                    errorsInFileTransfers.Add(new FileLoadException(
                        Path.GetFileName(filespec.absoluteLocalLocation.LocalPath) + " file is corrupted"));
                    continue;
                }

                //Won't check if timestamps are the same (yet) - doesn't seem that useful an info.
                //Not like we're going to try to fix it by redownloading, maybe. If these ever sneak into the same servers, consider it then.
            }

            return errorsInFileTransfers;
        }

        /// <summary>
        /// Packaged HEAD response in one informative abstraction.
        /// </summary>
        internal class UniqueSpecs
        {
            /// <summary>
            /// Values are fixed at construction.
            /// </summary>
            public UniqueSpecs(long contentLength, DateTime lastModified)
            {
                this.ContentLength = contentLength;
                this.LastModified = lastModified;
            }

            public long ContentLength { get; private set; }

            public DateTime LastModified { get; private set; }
        }

        /// <summary>
        /// Get file content length and last modified date
        /// by sending HTTP HEAD request to relative remote
        /// </summary>
        /// <param name="dlobject">
        /// Object where relative uri path is stored after config file is downloaded
        /// </param>
        internal static UniqueSpecs GetUniqueSpecs(baseObjectSpecs dlobject)
        {
            UniqueSpecs
                uniqueSpecs = null;

            // The response is disposed before returning, which releases the connection before the
            // next file is checked.
            using (WebResponse server = ProxyHandler.webresponse(dlobject.absoluteRemoteLocation))
            {
                // A missing Last-Modified header gives null, which both parses reject, so the date
                // comes back as DateTime.MinValue.
                uniqueSpecs = new UniqueSpecs(
                    server.ContentLength,
                    ParseHeader(server.Headers.Get("Last-Modified"))
                );
            }

            return uniqueSpecs;
        }

        /// <summary>
        /// Timestamp header parser that falls back to Japanese culture date format semantics.
        /// </summary>
        static DateTime ParseHeader(string LastModifiedHeader)
        {
            DateTime normalformat;
            // This parse uses the current culture. The fallback below runs only when it fails.
            if (DateTime.TryParse(LastModifiedHeader, out normalformat)) 
            {
                return normalformat;
            }

            // "R" is the RFC 1123 pattern. If this parse fails too, DateTime.MinValue stands for
            // "no usable date".
            var cultureInfo = new CultureInfo("ja-JP", true);
            cultureInfo.DateTimeFormat.Calendar = new JapaneseCalendar();

            DateTime culturefmat;
            if (DateTime.TryParseExact(LastModifiedHeader, "R", cultureInfo, DateTimeStyles.None, out culturefmat))
                return culturefmat;

            return DateTime.MinValue;
        }
    }
}

/*
 * Provides static file helpers for the desktop client: extension filtering, filename cleanup, a
 * save dialog for downloads, copying dropped virtual files into a temp folder, removing that
 * folder, PowerPoint-to-PDF conversion and polling of a server-side conversion status. For a drop,
 * GetFileFromFileGroupDescriptor reads the FileGroupDescriptorW block (an item count followed by
 * descriptors). It then asks the COM data object for each item's FileContents, and GetData turns
 * the returned STGMEDIUM into a MemoryStream that is written to disk. The drag-drop list helpers
 * run CheckSupportExtension on every path and show a dialog when a path was too long.
 * ConversionStatusPolling builds on GetConversionStatusWrapper, which turns a callback API into a
 * cancellable Task, and it shares a four-slot semaphore with every other poller.
 */
using System;
using System.IO;
using System.Windows;
using MelviNor.Client.Desktop.Application.Model.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.DragDrop;
using System.Collections.Generic;
using MelviNor.Client.Desktop.Application.Utilities;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using Microsoft.Win32;
using MelviNor.Client.Desktop.Application.Resources;
using IDataObject = System.Windows.IDataObject;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.RestApiClient;
using System.Threading;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Model;
using Microsoft.Office.Interop.PowerPoint;
using MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages;
using MelviNor.Client.Desktop.Application.View.Controls;

namespace MelviNor.Client.Desktop.Application.Helper
{
    /// <summary>
    /// Must stay static and top-level because ReplaceCharsToUnderscore is declared as an extension
    /// method.
    /// </summary>
    internal static class FileHelper
    {
        /// <summary>
        /// Folder name used both when creating the drop temp path and when the delete helpers
        /// locate the folder to remove.
        /// </summary>
        public const string FileDropped = "TOD_FileDropped";
        /// <summary>
        /// Custom DateTime pattern: M and H are not padded, while dd, mm and ss always have two
        /// digits, and the text starts with an underscore.
        /// </summary>
        public const string TimeStamp_Format = "_yyyy.M.dd_H.mm.ss";
        public const string TimeOnly_Format = "H.mm.ss_";
        /// <summary>
        /// Subfolder name handed to TempPathHandler.CreateTempPath for converted PDFs.
        /// </summary>
        private const string PPTToPDF = "PPTtoPDF";
        /// <summary>
        /// Limit checked by IsFileUploadCountValid: 100 files pass, 101 fail.
        /// </summary>
        private const int MAX_UPLOAD_FILE_COUNT = 100;

        /// <summary>
        /// Returns true when the extension without its dot matches an entry in
        /// supportedFileExtensions, ignoring case under the current culture, and returns false for
        /// a directory. For report.PDF the extension becomes PDF, which matches pdf. A file with no
        /// extension yields an empty string, so it matches only if the list holds an empty entry.
        /// </summary>
        public static bool CheckSupportExtension(string filePath, List<string> supportedFileExtensions, Action<string> exceptionMessageCallback = null)
        {
            // Stays empty when FileInfo throws, so a failing path is then checked as if it had no
            // extension instead of propagating the exception.
            string extension = "";

            try
            {
                if (Directory.Exists(filePath))
                {
                    return false;
                }

                FileInfo fileInfo = new FileInfo(filePath);

                // FileInfo.Extension includes the dot, as in .docx, so Substring(1) leaves docx.
                extension = String.IsNullOrEmpty(fileInfo.Extension) ? "" : fileInfo.Extension.Substring(1);
            }
            catch (PathTooLongException ex)
            {

                // With a callback the too-long error is reported only through it, passing just the
                // file name, and nothing is logged.
                if (exceptionMessageCallback != null)
                    exceptionMessageCallback(Path.GetFileName(filePath));
                else
                    App.logger.ErrorFormat("Failed to check extension: {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Failed to check extension: {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
            }

            return supportedFileExtensions.Contains(extension, StringComparer.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Replaces any run of invalid filename characters with one underscore, and also a trailing
        /// run of dots together with any invalid characters before it. Tracing a:b*c. gives a_b_c_,
        /// and report... gives report_. Dots that are not at the end are kept.
        /// </summary>
        public static string CheckForValidFileName(string fileName)
        {
            // Regex.Escape keeps the backslash among the invalid characters from being read as an
            // escape inside the character class.
            string escapedInvalidChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
            string invalidFileNamePattern = string.Format(@"([{0}]*\.+$)|([{0}]+)", escapedInvalidChars);
            return Regex.Replace(fileName, invalidFileNamePattern, "_");
        }

        /// <summary>
        /// Shows a save dialog prefilled with filename. It returns true with the chosen path when
        /// the user confirms, otherwise false with null.
        /// </summary>
        public static bool GetDownloadPath(string filename, out string path)
        {
            var saveFileDialog = new SaveFileDialog
            {
                OverwritePrompt = true,
                ValidateNames = true,
            };
            string extension = Path.GetExtension(filename);
            if (!String.IsNullOrEmpty(extension))
            {
                saveFileDialog.DefaultExt = extension;
                saveFileDialog.AddExtension = true;
                // The filter format receives the extension without its dot, then twice with it;
                // for a.pdf that is pdf, .pdf, .pdf.
                saveFileDialog.Filter = string.Format(Strings.DOWNLOAD_FILE_FILTER, extension.Substring(1), extension, extension);
            }
            saveFileDialog.FileName = filename;
            // ShowDialog returns bool?, so comparing with true treats both false and null as no
            // selection.
            if (saveFileDialog.ShowDialog() == true)
            {
                path = saveFileDialog.FileName;
                return true;
            }
            path = null;
            return false;
        }

        /// <summary>
        /// Writes each virtual file offered through FileGroupDescriptorW into one temp folder and
        /// returns the paths that exist after writing. It returns an empty array when the
        /// descriptor format is absent. On any exception it logs and returns the paths written
        /// before the failure.
        /// </summary>
        public static string[] GetFileFromFileGroupDescriptor(IDataObject dropInfo)
        {
            object obj = dropInfo.GetData(UIFramework.DragDrop.DragDrop.FileGroupDescriptorWStr);
            if (obj == null)
            {
                return new string[0];
            }
            // The same drop object is used through the COM IDataObject interface because
            // FileContents must be requested per item index via FORMATETC.lindex.
            System.Runtime.InteropServices.ComTypes.IDataObject dataObject = (System.Runtime.InteropServices.ComTypes.IDataObject)dropInfo;
            // All items of one drop share this folder, so two items with the same file name go to
            // the same path and the later one replaces the earlier.
            string tempPath = CreateTestTempPath();
            List<string> paths = new List<string>();

            IntPtr descriptorPointer = IntPtr.Zero;
            try
            {
                // The descriptor block is copied into unmanaged memory so that FILEDESCRIPTORW
                // entries can be read with Marshal.PtrToStructure.
                MemoryStream memoryStream = (MemoryStream)obj;
                byte[] array = new byte[memoryStream.Length];
                memoryStream.Read(array, 0, array.Length);
                memoryStream.Close();
                descriptorPointer = Marshal.AllocHGlobal(array.Length);
                Marshal.Copy(array, 0, descriptorPointer, array.Length);
                // The first four bytes hold the item count; Marshal.SizeOf on the int count is 4,
                // so the first descriptor starts four bytes into the block.
                int num = Marshal.ReadInt32(descriptorPointer);
                // The pointer arithmetic keeps the full pointer width.
                IntPtr intPtr = IntPtr.Add(descriptorPointer, Marshal.SizeOf(num));
                for (int i = 0; i < num; i++)
                {
                    WinApi.FILEDESCRIPTORW fileDescriptorw = (WinApi.FILEDESCRIPTORW)Marshal.PtrToStructure(intPtr, typeof(WinApi.FILEDESCRIPTORW));
                    FORMATETC formatetc;
                    formatetc.cfFormat = (short)DataFormats.GetDataFormat(UIFramework.DragDrop.DragDrop.FileContents).Id;
                    formatetc.dwAspect = DVASPECT.DVASPECT_CONTENT;
                    // lindex i asks for the contents of the i-th item, matching the i-th
                    // descriptor read above.
                    formatetc.lindex = i;
                    formatetc.ptd = new IntPtr(0);
                    // Either a stream or a storage medium is accepted, and GetData handles both.
                    formatetc.tymed = (TYMED.TYMED_ISTREAM | TYMED.TYMED_ISTORAGE);
                    STGMEDIUM medium;
                    medium.tymed = TYMED.TYMED_NULL;
                    medium.unionmember = IntPtr.Zero;
                    medium.pUnkForRelease = null;
                    dataObject.GetData(ref formatetc, out medium);
                    // If GetData returns null, reading data.Length throws, the catch below ends
                    // the loop, and the paths gathered so far are returned.
                    using (MemoryStream data = GetData(medium))
                    {
                        byte[] bytes = new byte[data.Length];
                        data.Position = 0L;
                        data.Read(bytes, 0, (int)data.Length);
                        // Only the name part of cFileName is kept, so any folder structure in the
                        // descriptor is dropped. Because the name is appended directly, tempPath
                        // has to end with a separator.
                        string text = tempPath + Path.GetFileName(fileDescriptorw.cFileName);
                        using (FileStream fileStream = new FileStream(text, FileMode.Create))
                        {
                            fileStream.Write(bytes, 0, bytes.Length);
                            fileStream.Close();
                        }
                        FileInfo fileInfo = new FileInfo(text);

                        if (fileInfo.Exists)
                            paths.Add(text);
                        data.Close();
                    }
                    // Advances by the managed size of one FILEDESCRIPTORW, which must equal the
                    // native layout for later entries to be read at the right offsets.
                    intPtr = IntPtr.Add(intPtr, Marshal.SizeOf(fileDescriptorw));
                }
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Failed to get Files from drag and drop: \r\n\t\t\t {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
            }
            finally
            {
                // FreeHGlobal has no effect on IntPtr.Zero, so this also holds when the cast or
                // read failed before allocation.
                Marshal.FreeHGlobal(descriptorPointer);
            }

            return paths.ToArray();
        }

        /// <summary>
        /// Turns a medium of type IStream or IStorage into a MemoryStream of bytes and returns null
        /// for any other medium type. A storage is first copied into a new compound file on
        /// HGLOBAL-backed lock bytes, and the raw bytes of that compound file are returned. For a
        /// stream, the bytes are read in one call sized by its reported length.
        /// </summary>
        public static MemoryStream GetData(STGMEDIUM medium)
        {
            System.Runtime.InteropServices.ComTypes.TYMED tymed = medium.tymed;
            if (tymed != System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTREAM)
            {
                if (tymed != System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTORAGE)
                {
                    return null;
                }
                WinApi.IStorage storage = null;
                WinApi.IStorage storage2 = null;
                WinApi.ILockBytes pLkbyt = null;
                try
                {
                    storage = (WinApi.IStorage)Marshal.GetObjectForIUnknown(medium.unionmember);
                    // The object wrapper holds its own reference, so the medium's reference is
                    // dropped here right after wrapping.
                    Marshal.Release(medium.unionmember);
                    // Passing true lets the lock bytes free their HGLOBAL when they are finally
                    // released.
                    pLkbyt = WinApi.CreateILockBytesOnHGlobal(IntPtr.Zero, true);
                    // STGM_CREATE | STGM_SHARE_EXCLUSIVE | STGM_READWRITE
                    storage2 = WinApi.StgCreateDocfileOnILockBytes(pLkbyt, 0x1000u | 0x10u | 0x2u, 0U);
                    // Copies every element of the source storage: no exclusion list and zero for
                    // the exclusion flags.
                    storage.CopyTo(0, null, IntPtr.Zero, storage2);
                    // Flush and Commit run before Stat so the size and bytes read reflect the
                    // finished compound file.
                    pLkbyt.Flush();
                    storage2.Commit(0);
                    System.Runtime.InteropServices.ComTypes.STATSTG statstg = default(System.Runtime.InteropServices.ComTypes.STATSTG);
                    // Flag 1 skips returning the element name, because only cbSize is used.
                    pLkbyt.Stat(out statstg, 1);
                    // The cast to int limits the buffer to sizes that fit in an int.
                    byte[] array = new byte[(int)statstg.cbSize];
                    pLkbyt.ReadAt(0L, array, array.Length, null);
                    return new MemoryStream(array);
                }
                finally
                {
                    // Releases run in reverse order of creation.
                    Marshal.ReleaseComObject(storage2);
                    Marshal.ReleaseComObject(pLkbyt);
                    Marshal.ReleaseComObject(storage);
                }
            }
            System.Runtime.InteropServices.ComTypes.IStream stream = null;
            try
            {
                stream = (System.Runtime.InteropServices.ComTypes.IStream)Marshal.GetObjectForIUnknown(medium.unionmember);
                Marshal.Release(medium.unionmember);
                System.Runtime.InteropServices.ComTypes.STATSTG statstg = default(System.Runtime.InteropServices.ComTypes.STATSTG);
                // cbSize gives the total stream size, which sets the buffer length for the single
                // Read below.
                stream.Stat(out statstg, 0);
                byte[] array = new byte[(int)statstg.cbSize];
                stream.Read(array, array.Length, IntPtr.Zero);
                return new MemoryStream(array);
            }
            finally
            {
                Marshal.ReleaseComObject(stream);
            }
        }

        /// <summary>
        /// Hands the FileDropped folder name to TempPathHandler, which builds the folder used for
        /// one drop.
        /// </summary>
        private static string CreateTestTempPath()
        {
            return TempPathHandler.CreateTestTempPath(FileHelper.FileDropped);
        }

        /// <summary>
        /// Recursively deletes the FileDropped folder on a BackgroundWorker thread and returns at
        /// once; failures are only logged.
        /// </summary>
        public static void DeleteTempFileDroppedInBackground()
        {
            var bw = new System.ComponentModel.BackgroundWorker();
            bw.DoWork += (s2, e2) =>
            {
                try
                {
                    // The folder is found relative to Environment.CurrentDirectory, so a different
                    // working directory means a different folder is checked.
                    var temppath = string.Format("{0}\\{1}", Environment.CurrentDirectory, FileHelper.FileDropped);
                    if (Directory.Exists(temppath))
                    {
                        Directory.Delete(temppath, true);
                    }
                }
                catch (Exception ex)
                {
                    App.logger.Error(ex);
                }
            };
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Performs the same deletion on a task-pool task. Because it is async void, callers cannot
        /// await it or observe its completion, and the catch inside the task logs message, inner
        /// exception and stack.
        /// </summary>
        public static async void DeleteTempFileDroppedAsync()
        {
            await Task.Factory.StartNew(() =>
            {
                try
                {
                    var temppath = string.Format("{0}\\{1}", Environment.CurrentDirectory, FileHelper.FileDropped);
                    if (Directory.Exists(temppath))
                    {
                        Directory.Delete(temppath, true);
                    }
                }
                catch (Exception ex)
                {
                    App.logger.Error(ex.Message + string.Format("\r\n->{0}", ex.InnerException) + "\r\n->" + ex.StackTrace);
                }
            });
        }

        /// <summary>
        /// Extension method that replaces each &amp;# pair with two underscores, so a&amp;#b
        /// becomes a__b, while a lone &amp; or # is kept. A null input throws inside the try, is
        /// logged, and null is returned.
        /// </summary>
        public static string ReplaceCharsToUnderscore(this string fileName)
        {
            string retStr = fileName;
            try
            {
                retStr = fileName.Replace("&#", "__");
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Failed to replace filename chars with _ \r\n\t\t\t {0} \r\n\t\t\t{1}",
                    ex.Message, ex.StackTrace);
            }
            return retStr;
        }

        /// <summary>
        /// Filters filePathList for a drop. Normally it keeps paths with a supported extension;
        /// with isReferenceFileList it keeps paths whose extension is not in the list. When any
        /// path raised a too-long error, it shows one dialog listing the names of every excluded
        /// path, followed by the error text.
        /// </summary>
        public static IEnumerable<string> GetSupportedFilePathListForDragDrop(string[] filePathList, List<string> fileExtensionList,
            bool isReferenceFileList = false, IDialogPerWindow dialogPerWindow = null,
                bool maximizeSpaceContent = false)
        {
            IEnumerable<string> allowedFilePath = null;
            IEnumerable<string> notSupportedFiles = null;
            string pathTooLongExceptionMessage = null;

            // Only records that a too-long error occurred; the file name passed in is not used
            // here.
            Action<string> GetPathTooLongException = (fileNameError) =>
            {
                pathTooLongExceptionMessage = Strings.File_Error_PathTooLong;
            };

            if (isReferenceFileList)
                allowedFilePath = filePathList.Where(filePath => !FileHelper.CheckSupportExtension(filePath, fileExtensionList, GetPathTooLongException)).ToList();
            else
                allowedFilePath = filePathList.Where(filePath => FileHelper.CheckSupportExtension(filePath, fileExtensionList, GetPathTooLongException)).ToList();

            // Except compares strings and removes duplicates, so a path dropped twice appears once
            // in the message.
            notSupportedFiles = filePathList.Except(allowedFilePath);

            if (notSupportedFiles != null && !string.IsNullOrEmpty(pathTooLongExceptionMessage))
            {
                StringBuilder sb = new StringBuilder();
                foreach (var filePath in notSupportedFiles)
                {
                    sb.AppendLine(System.IO.Path.GetFileName(filePath));
                }
                sb.AppendLine();
                sb.AppendLine(pathTooLongExceptionMessage);
                // The per-window dialog is used when given, otherwise the application-wide
                // DialogManager; neither call is awaited.
                if (dialogPerWindow != null)
                    dialogPerWindow.ShowMessage(sb.ToString(),
                        MessageDialogStyle.Affirmative, null, MessageDialogResult.Affirmative, maximizeSpaceContent);
                else
                    DialogManager.ShowMessageAsync(sb.ToString(),
                       MessageDialogStyle.Affirmative, null, MessageDialogResult.Affirmative);
            }
            return allowedFilePath;
        }

        /// <summary>
        /// Returns true when at least one path passes the same test as above. Any stops at the
        /// first match, so later paths are not checked and their too-long errors are not reported.
        /// </summary>
        public static bool CheckFilePathListSupportedForDragDrop(string[] filePathList, List<string> fileExtensionList,
            bool isReferenceFileList = false, IDialogPerWindow dialogPerWindow = null, bool maximizeSpaceContent = false)
        {
            bool retVal = false;

            string pathTooLongExceptionMessage = null;
            string fileName = null;
            Action<string> GetPathTooLongException = (fileNameError) =>
            {
                pathTooLongExceptionMessage = Strings.File_Error_PathTooLong;
                // Only the most recent file name is kept, so the message names a single file.
                fileName = fileNameError;
            };

            if (isReferenceFileList)
                retVal = filePathList.Any(filePath => !FileHelper.CheckSupportExtension(filePath, fileExtensionList, GetPathTooLongException));
            else
                retVal = filePathList.Any(filePath => FileHelper.CheckSupportExtension(filePath, fileExtensionList, GetPathTooLongException));

            try
            {

                if (!string.IsNullOrEmpty(pathTooLongExceptionMessage))
                {
                    if (dialogPerWindow != null)
                        dialogPerWindow.ShowMessage(String.Format("{0} \r\n \r\n{1}", fileName, pathTooLongExceptionMessage),
                            UIFramework.View.Controls.Dialogs.MessageDialogStyle.Affirmative, null, MessageDialogResult.Affirmative, maximizeSpaceContent);
                    else
                        DialogManager.ShowMessageAsync(String.Format("{0} \r\n \r\n{1}", fileName, pathTooLongExceptionMessage),
                           UIFramework.View.Controls.Dialogs.MessageDialogStyle.Affirmative, null, MessageDialogResult.Affirmative);
                }
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Failed to check extension: {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
            }
            return retVal;
        }

        #region PowerpointToPDFConversion
        /// <summary>
        /// One slot, so only one PowerPoint conversion runs at a time across all callers.
        /// </summary>
        private static readonly SemaphoreSlim _pptToPDFConversionSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Expects the extension with its dot, as Path.GetExtension returns it; a null argument
        /// throws.
        /// </summary>
        public static bool IsPPTFile(string extension)
        {
            return extension.Equals(".ppt", StringComparison.OrdinalIgnoreCase) ||
                extension.Equals(".pptx", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Converts a presentation to a PDF in the PPTtoPDF temp folder and returns the PDF path.
        /// It returns null when the file is already open in that PowerPoint instance, when
        /// conversion throws, or when the COM object cannot be created. Callers queue on the
        /// semaphore, so conversions run one after another.
        /// </summary>
        public static async Task<string> ConvertPPTToPDF(string pptFile)
        {
            await _pptToPDFConversionSemaphore.WaitAsync();
            string pdfPath = null;

            try
            {
                // Task.Run keeps the COM automation off the calling thread.
                pdfPath = await Task.Run(() =>
                {
                    // Created from a fixed class ID before the inner try, so if creation fails the
                    // exception leaves the lambda and is logged by the outer catch.
                    Microsoft.Office.Interop.PowerPoint.Application powerpoint =
                 (Microsoft.Office.Interop.PowerPoint.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("91493441-5A91-11CF-8700-00AA0060263B")));
               
                    Microsoft.Office.Interop.PowerPoint.Presentation presentation = null;

                    try
                    {
                        // A presentation the user already has open, matched by full path ignoring
                        // case, is not converted.
                        foreach (Presentation openPresentation in powerpoint.Presentations)
                        {
                            if (string.Equals(openPresentation.FullName, pptFile, StringComparison.OrdinalIgnoreCase))
                            {
                                App.logger.InfoFormat("PPT File is currently opened in Powerpoint Application.");
                                return null;
                            }
                        }

                        // Opens read-only, as not untitled and without a window; the path passed
                        // carries an extra suffix after the file name.
                        presentation = powerpoint.Presentations.Open(pptFile + "::PassWordFail::",
                            Microsoft.Office.Core.MsoTriState.msoTrue, Microsoft.Office.Core.MsoTriState.msoFalse,
                            Microsoft.Office.Core.MsoTriState.msoFalse);
                        // The PDF keeps the source base name, so deck.pptx becomes deck.pdf.
                        string pdfFilename = Path.GetFileNameWithoutExtension(pptFile) + ".pdf";
                        string fileSaveLocation = TempPathHandler.CreateTempPath(PPTToPDF);
                        string pdfFilePath = Path.Combine(fileSaveLocation, pdfFilename);

                        //filename already exists
                        if (File.Exists(pdfFilePath))
                            pdfFilePath = FileBase.GetSuggestedPath(pdfFilename, fileSaveLocation);

                        // SaveCopyAs writes the PDF without changing the opened presentation,
                        // which is closed right after.
                        presentation.SaveCopyAs(pdfFilePath, PpSaveAsFileType.ppSaveAsPDF,
                             Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
                        presentation.Close();

                        App.logger.InfoFormat("Successful conversion of PPT to PDF.");

                        return pdfFilePath;
                    }
                    catch (Exception ex)
                    {
                        App.logger.InfoFormat("Failed to convert PowerPoint to PDF An error occurred: \r\n {0} \r\n-->{1} \r\n-->{2}",
                            ex.Message, ex.InnerException, ex.StackTrace);
                        return null;
                    }
                    finally
                    {
                        // Releasing in the finally means the early null return, the error path and
                        // the success path all free both objects.
                        if (powerpoint != null)
                        {
                            App.logger.InfoFormat("Releasing PowerPoint Object created.");

                            Marshal.ReleaseComObject(powerpoint);
                        }

                        if (presentation != null)
                        {
                            App.logger.InfoFormat("Releasing Presentation Object created.");
                            Marshal.ReleaseComObject(presentation);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                App.logger.InfoFormat("Environment doesn't have Powerpoint: \r\n {0} \r\n-->{1} \r\n-->{2}",
                    ex.Message, ex.InnerException, ex.StackTrace);
            }
            finally
            {
                _pptToPDFConversionSemaphore.Release();
            }
            return pdfPath;
        }

        /// <summary>
        /// Logs instead of throwing. File.Delete does not throw for a missing file, so a PDF that
        /// is already gone is not an error.
        /// </summary>
        public static void DeleteConvertedPDFFile(string pdfPath)
        {
            try
            {
                File.Delete(pdfPath);
            }
            catch (Exception ex)
            {
                App.logger.InfoFormat("Failed to Delte PDF File: {0} \r\n-->{1}\r\n-->{2}",
                    ex.Message, ex.InnerException, ex.StackTrace);
            }
        }
        #endregion

        #region GetConversionStatusWrapper
        /// <summary>
        /// Adapts the callback-based GetFileConversionStatus to a Task. Both cancellation and the
        /// callback use Try methods, so whichever comes first decides the task and the other is
        /// ignored. RunContinuationsAsynchronously keeps awaiting code from running inline inside
        /// the API callback or the cancellation registration.
        /// </summary>
        internal static Task<AsyncResult<RestApiClient.MetaData.ConversionStatusMeta>> GetConversionStatusWrapper(CancellationToken ct,
            string fileID, IAPIService apiService)
        {
            var tcs = new TaskCompletionSource<AsyncResult<RestApiClient.MetaData.ConversionStatusMeta>>(TaskCreationOptions.RunContinuationsAsynchronously);
            ct.Register(() => tcs.TrySetCanceled());

            Action<AsyncResult<RestApiClient.MetaData.ConversionStatusMeta>> result = (AsyncResult<RestApiClient.MetaData.ConversionStatusMeta> status) =>
            {
                tcs.TrySetResult(status);
            };
            apiService.GetFileConversionStatus(result, fileID);
            return tcs.Task;
        }
        #endregion

        /// <summary>
        /// Polls the server until the file's conversion reaches Finished or Error and reports each
        /// status through the args callbacks. When args starts at None, one request is made first
        /// and reported without holding the semaphore. The loop then waits for one of four shared
        /// slots and polls every 30 seconds. A request error invokes ErrorAction with an Unknown
        /// error and stops; cancellation ends with a log entry. Being async void, it cannot be
        /// awaited.
        /// </summary>
        internal async static void ConversionStatusPolling(UploadFileConversionStatusArgs args, IAPIService apiService)
        {
            bool semaphoreAcquired = false;
            try
            {
                if (args.ConversionStatusType.Equals(ConversionStatusType.None))
                {
                    var firstConversionStatusRequest = await GetConversionStatusWrapper(args.CancellationToken,
                         args.FileId, apiService);

                    if (firstConversionStatusRequest.HasError)
                    {
                        if (args.ErrorAction != null)
                            args.ErrorAction.Invoke(new ConversionStatus(ConversionStatusType.Error, ConversionErrorType.Unknown));
                        return;
                    }
                    else
                    {
                        var convStatus = firstConversionStatusRequest.Result.ToConversionStatus();

                        if (args.ConversionStatusUpdateAction != null)
                            args.ConversionStatusUpdateAction.Invoke(convStatus.Status);
                    }
                }

                await _conversionStatusSemaphore.WaitAsync(args.CancellationToken);
                semaphoreAcquired = true;
                // semaphoreAcquired is set before this check so that the finally still releases
                // the slot when cancellation arrives just after acquiring it.
                args.CancellationToken.ThrowIfCancellationRequested();
                // The loop starts from the state in args, not from the first request's result;
                // with None it therefore always polls at least once more.
                var conversionStatusType = args.ConversionStatusType;
                // Each pass either ends on Finished (ConversionDoneAction) or Error (ErrorAction)
                // or waits; the delay uses the token, so cancellation ends the wait at once.
                while (conversionStatusType != ConversionStatusType.Finished &&
                    conversionStatusType != ConversionStatusType.Error)
                {
                    var conversionStatusRequest = await GetConversionStatusWrapper(args.CancellationToken, args.FileId, apiService);

                    if (conversionStatusRequest.HasError)
                    {
                        if (args.ErrorAction != null)
                            args.ErrorAction.Invoke(new ConversionStatus(ConversionStatusType.Error, ConversionErrorType.Unknown));
                        return;
                    }
                    else
                    {
                        var convStatus = conversionStatusRequest.Result.ToConversionStatus();
                        conversionStatusType = convStatus.Status;

                        if (args.ConversionStatusUpdateAction != null)
                            args.ConversionStatusUpdateAction.Invoke(conversionStatusType);

                        if (convStatus.Status == ConversionStatusType.Finished)
                        {
                            if (args.ConversionDoneAction != null)
                                args.ConversionDoneAction.Invoke(apiService);
                        }

                        else if (convStatus.Status == ConversionStatusType.Error)
                        {
                            if (args.ErrorAction != null)
                                args.ErrorAction.Invoke(convStatus);
                        }
                        else
                            //Wait for 30s to poll the conversion status
                            await Task.Delay(30000, args.CancellationToken);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                App.logger.ErrorFormat("Conversion Status Request Canceled.");
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Conversion Status Request Failed: {0} \r\n-->{1} \r\n-->{2}", ex.Message, ex.InnerException, ex.StackTrace);
            }
            finally
            {
                // Released only when acquired, so a cancellation during WaitAsync does not free a
                // slot that was never taken.
                if (semaphoreAcquired)
                    _conversionStatusSemaphore.Release();
            }
        }

        /// <summary>
        /// Shared by every ConversionStatusPolling call: at most four poll loops are past the wait
        /// at once, and the rest wait for a slot.
        /// </summary>
        private static readonly SemaphoreSlim _conversionStatusSemaphore = new SemaphoreSlim(4);

        /// <summary>
        /// Returns false for more than 100 files and queues an auto-closing notification on the UI
        /// dispatcher, so it can be called from any thread. A count of 100 or fewer returns true
        /// with no UI.
        /// </summary>
        public static bool IsFileUploadCountValid(int fileCount)
        {
            if (fileCount > MAX_UPLOAD_FILE_COUNT)
            {
                NotifyMessageViewModel uploadedFileExceedNotifyVM = new NotifyMessageViewModel(Strings.Upload_Error_ExceedsCountLimit)
                {
                    AutoClose = true
                };

                // BeginInvoke does not wait, so the method returns false before the notification
                // window is added.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var uploadedFileExceedNotifyWindow = new MeetingNotificationWindow(uploadedFileExceedNotifyVM);
                    (System.Windows.Application.Current as App).notificationWindow.AddNotification(uploadedFileExceedNotifyWindow);
                }));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requests the media link for mediaFile, copies both streaming URIs onto it and returns a
        /// refresher built from the link ID. On an error it logs, shows a file-not-found dialog
        /// only for InvalidIDException and returns null, which callers must handle.
        /// </summary>
        public static async Task<MediaFileLinkUrlRefresher> CreateMediaFileLinkRefresher(Model.Repository.IRepository repository,
            IDialogPerWindow dialogPerWindow, MediaFile mediaFile)
        {
            var result = await repository.ApiService.GetMediaFileLinkURL(mediaFile.FileGuid.ToString());
            if (result.HasError)
            {
                App.logger.Warn("Get media file Link url failed.");
                App.logger.Error(result.Exception);
                if (result.Exception is InvalidIDException)
                {
                    await dialogPerWindow.ShowMessage(Strings.File_Not_Found,
                        MessageDialogStyle.Affirmative, null, MessageDialogResult.Affirmative, false);
                }

                return null;
            }

            mediaFile.SmoothStreamingUri = result.Result.SmoothStreamingUri;
            mediaFile.HTTPLiveStreamingUri = result.Result.HTTPLiveStreamingUri;

            return new MediaFileLinkUrlRefresher(result.Result.LinkID, repository);
        }
    }
}

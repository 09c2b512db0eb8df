/*
 * Maps an XML definition onto SpecialContentsViewDef and describes special contents and their
 * overlay buttons. When a definition file is given, SpecialContentsViewerModel.LoadDefFile
 * downloads it through the API service to a unique temporary path. Inside the download callback it
 * deserializes the file and stores the result in Defs. The returned task completes only from that
 * callback, so callers must await it before reading Defs. SpecialContent keeps its XML values as
 * strings and exposes typed views of them: page numbers fall back to 1, and flags fall back to
 * false when the text is blank or unparsable.
 */
using System;
using System.Text;
using MelviNor.Client.Desktop.Application.Model.Data;
using System.Threading.Tasks;
using MelviNor.Client.RestApiClient;
using System.Windows.Controls;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Utilities;
using System.ComponentModel.Design;
using System.Windows;
using MelviNor.Client;
using MelviNor.Client.Utilities;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using Microsoft.Web.WebView2.Wpf;
using Microsoft.Web.WebView2.Core;
using MelviNor.Client.Desktop.Application.ViewModel;


namespace MelviNor.Client.Desktop.Application.Model
{
    public class ButtonContent
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }
        [XmlAttribute("Content")]
        public string Content { get; set; }
    }

    public class SpecialContent
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        public string ParentName { get; set; }

        public string ParentPageNumber { get; set; }

        public string ShowShareNoteByDefault { get; set; }

        public string ShowShareNoteSwitchButton { get; set; }

        public string ShowFootnoteDisplayButton { get; set; }

        public string ShowActualSizeDisplayButton { get; set; }

        public string ShowInitialPositionButton { get; set; }

        public ButtonContent[] OverlapButtonsContent { get; set; }

        /// <summary>
        /// Parses ParentPageNumber to a page of at least 1: blank or non-numeric text gives 1, "0"
        /// or "-3" also give 1, and "5" gives 5.
        /// </summary>
        public int ParentPageIntNumber
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.ParentPageNumber))
                {
                    return 1;
                }
                int page;
                if (int.TryParse(this.ParentPageNumber, out page))
                {
                    if (page > 0)
                    {
                        return page;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// A content with a blank ParentName is the home content, and ShowReturnButton is the
        /// negation of this, so only non-home contents offer a return button.
        /// </summary>
        public bool IsHome
        {
            get
            {
                return string.IsNullOrWhiteSpace(this.ParentName);
            }
        }

        public bool ShowReturnButton
        {
            get
            {
                return !this.IsHome;
            }
        }

        /// <summary>
        /// Trims and lowercases the text before bool.TryParse, so " TRUE " gives true. Blank text,
        /// or anything other than true or false such as "yes" or "1", gives defaultValue.
        /// </summary>
        private bool ConvertToBool(string source, bool defaultValue)
        {
            var sourceTemp = source;
            if (string.IsNullOrWhiteSpace(sourceTemp))
            {
                return defaultValue;
            }
            else
            {
                sourceTemp = sourceTemp.Trim().ToLower();
                bool returnResult = false;
                if (bool.TryParse(sourceTemp, out returnResult))
                {
                    return returnResult;
                }
                else
                {
                    return defaultValue;
                }
            }
        }

        /// <summary>
        /// Each Is... flag reads its string property through ConvertToBool with a default of false,
        /// so an absent or malformed XML value leaves the feature hidden.
        /// </summary>
        public bool IsShowShareNoteByDefault
        {
            get
            {
                return ConvertToBool(this.ShowShareNoteByDefault, false);
            }
        }

        public bool IsShowShareNoteSwitchButton
        {
            get
            {
                return ConvertToBool(this.ShowShareNoteSwitchButton, false);
            }
        }

        public bool IsShowFootnoteDisplayButton
        {
            get
            {
                return ConvertToBool(this.ShowFootnoteDisplayButton, false);
            }
        }

        public bool IsShowActualSizeDisplayButton
        {
            get
            {
                return ConvertToBool(this.ShowActualSizeDisplayButton, false);
            }
        }

        public bool IsShowInitialPositionButton
        {
            get
            {
                return ConvertToBool(this.ShowInitialPositionButton, false);
            }
        }

    }
    class SpecialContentsViewerModel
    {
        /// <summary>
        /// Stays null until LoadDefFile completes a successful download and deserialization; a
        /// later successful load replaces it.
        /// </summary>
        public SpecialContentsViewDef Defs { get; private set; } = null;
        /// <summary>
        /// Without a definition file, the task completes at once with
        /// AsyncResult&lt;bool&gt;(false, false) and Defs is left unchanged.
        /// </summary>
        public Task<AsyncResult<bool>> LoadDefFile(IAPIService apiService, Guid meetingGuid, FileBase specialContentsViewDefinationFile = null)
        {
            var taskList = new TaskCompletionSource<AsyncResult<bool>>();

            if (specialContentsViewDefinationFile != null)
            {
                // A new GUID per call gives each download its own temporary file name.
                var destinationTemp = TempPathHandler.GetTempPath(Guid.NewGuid().ToString());

                apiService.DownloadFile(
                    (result) =>
                    {
                        //メソッド抜けた後に評価したいので、ローカルコールバックにする
                        if (!result.HasError && !result.Cancelled)
                        {
                            try
                            {
                                // Reads the file as UTF-8 and closes the reader before deleting
                                // the temporary file, because Windows cannot delete a file that is
                                // still open.
                                var xs = new XmlSerializer(typeof(SpecialContentsViewDef));
                                var sr = new StreamReader(destinationTemp, new UTF8Encoding(true));
                                this.Defs = (SpecialContentsViewDef)xs.Deserialize(sr);
                                sr.Close();
                                System.IO.File.Delete(destinationTemp);
                            }
                            catch (Exception e)
                            {
                                App.logger.WarnFormat("SpecialContentsViewDef.conf deserialize failed :{0}",e.Message + "\r\n" + e.InnerException?.ToString());
                                // Completing the task here first means the later
                                // TrySetResult(result) is ignored, so a deserialization failure
                                // reports AsyncResult<bool>(false, false) instead of the
                                // successful download result.
                                taskList.TrySetResult(new AsyncResult<bool>(false, false));
                            }
                        }

                        // Passes the download result through unchanged when it had an error, was
                        // cancelled, or was deserialized successfully; Defs is set only in the
                        // last case.
                        taskList.TrySetResult(result);
                    },
                    specialContentsViewDefinationFile.Uri,
                    destinationTemp,
                    (t, a) =>
                    {

                    }
                );
            }
            else
            {
                taskList.TrySetResult(new AsyncResult<bool>(false, false));
            }
            return taskList.Task;

        }
    }
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Utilities;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.View.Window;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Captures a web page as an image: opens the capture window for a screen that asked for it
    /// and hands the image's path to that screen's notification. One window is open at a time;
    /// the images are kept in a temp folder that is emptied when the window goes and at exit.
    /// </summary>
    public class WebPageCaptureModel : ModelBase
    {
        private const string TempFolderName = "TO_WebPageCapture_Images";

        private readonly IRepository repository;
        private WebView2PageCaptureWindow captureWindow;
        private WebView2PageCaptureWindowVieModel captureViewModel;
        private ScreenRequester requester;

        public WebPageCaptureModel(IRepository repository)
        {
            this.repository = repository;
        }

        public event EventHandler<string> ImagePathNotificationForInMeeting;

        public event EventHandler<string> ImagePathNotificationForLibraryMeetingOrRoomDocuments;

        public event EventHandler<string> ImagePathNotificationForLibrarySystemDocuments;

        /// <summary>
        /// For the meeting and room editors.
        /// </summary>
        public event EventHandler<string> ImagePathNotificationForEditMeetingOrRoom;

        /// <summary>
        /// True when the captured page goes to the reference files rather than the files.
        /// </summary>
        public bool IsReferenceFile { get; private set; }

        /// <summary>
        /// Opens the capture window beside the control that asked for it (an empty rect: where
        /// the system puts it). A window already open is brought to the front for the new
        /// requester.
        /// </summary>
        public void DisplayWebPageCaptureWindow(ScreenRequester screenRequester, bool isReferenceFile, string title, System.Windows.Rect controlRect)
        {
            requester = screenRequester;
            IsReferenceFile = isReferenceFile;
            if (captureWindow == null)
            {
                captureWindow = new WebView2PageCaptureWindow();
                captureViewModel = new WebView2PageCaptureWindowVieModel
                {
                    NavigateWebView2 = captureWindow.WebView2Navigate,
                    GoBackWebView2 = captureWindow.WebView2GoBack,
                    GoForwardWebView2 = captureWindow.WebView2GoForward,
                    CanGoBackWebView2 = captureWindow.WebView2CanGoBack,
                    CanGoForwardWebView2 = captureWindow.WebView2CanGoForward,
                    WebPageCapture = captureWindow.WebPageCapture,
                };
                captureViewModel.ImagePathNotification += (s, path) => RaiseImagePath(path);
                captureWindow.NavigationCompletedEvent += (s, e) => CommandManager.InvalidateRequerySuggested();
                captureWindow.DataContext = captureViewModel;
                captureWindow.Closed += (s, e) => captureWindow = null;
            }
            captureViewModel.SetMeetingOrRoomTitle(title, screenRequester == ScreenRequester.LibraryMyContents);
            if (!controlRect.IsEmpty)
            {
                captureWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                captureWindow.Left = controlRect.Right;
                captureWindow.Top = controlRect.Top;
            }
            captureWindow.Show();
            captureWindow.Activate();
        }

        private void RaiseImagePath(string path)
        {
            switch (requester)
            {
                case ScreenRequester.InMeeting:
                case ScreenRequester.InMeetingContentWindowMode:
                    ImagePathNotificationForInMeeting?.Invoke(this, path);
                    break;
                case ScreenRequester.LibraryMeetingDocuments:
                case ScreenRequester.LibraryRoomDocuments:
                case ScreenRequester.LibraryMyContents:
                    ImagePathNotificationForLibraryMeetingOrRoomDocuments?.Invoke(this, path);
                    break;
                case ScreenRequester.LibrarySystemDocument:
                    ImagePathNotificationForLibrarySystemDocuments?.Invoke(this, path);
                    break;
                case ScreenRequester.EditMeeting:
                case ScreenRequester.EditRoom:
                    ImagePathNotificationForEditMeetingOrRoom?.Invoke(this, path);
                    break;
            }
        }

        /// <summary>
        /// The editor of a meeting was closed: its capture window goes with it.
        /// </summary>
        public void EditMeetingClosed(Guid meetingId)
        {
            CloseFor(ScreenRequester.EditMeeting, ScreenRequester.InMeeting, ScreenRequester.LibraryMeetingDocuments);
        }

        public void EditRoomClosed(Guid roomId)
        {
            CloseFor(ScreenRequester.EditRoom, ScreenRequester.LibraryRoomDocuments);
        }

        private void CloseFor(params ScreenRequester[] requesters)
        {
            if (captureWindow != null && requesters.Contains(requester))
            {
                captureWindow.Close();
            }
        }

        /// <summary>
        /// Saves a captured page as a PNG named after the page's title, in the temp folder;
        /// gives the file's path.
        /// </summary>
        public static string SaveCapturedImage(Bitmap image, string title)
        {
            var folder = TempPathHandler.CreateTempPath(TempFolderName);
            var name = string.IsNullOrWhiteSpace(title) ? "WebPage" : title;
            name = Path.GetInvalidFileNameChars().Aggregate(name, (current, c) => current.Replace(c, '_'));
            var path = Path.Combine(folder, name + ".png");
            var index = 2;
            while (File.Exists(path))
            {
                path = Path.Combine(folder, string.Format("{0} ({1}).png", name, index++));
            }
            image.Save(path, ImageFormat.Png);
            return path;
        }

        public static void DeleteTempImageInBackground()
        {
            var worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                try
                {
                    var folder = TempPathHandler.GetTempPath(TempFolderName);
                    if (Directory.Exists(folder))
                    {
                        Directory.Delete(folder, true);
                    }
                }
                catch (Exception exp)
                {
                    App.logger.Error(exp);
                }
            };
            worker.RunWorkerAsync();
        }

        public static void DeleteTempImageAsync()
        {
            TempPathHandler.DeleteFolderInTempFolder(TempFolderName);
        }

        protected override void OnDispose()
        {
            captureWindow?.Close();
            base.OnDispose();
        }
    }
}

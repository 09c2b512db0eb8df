using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Utilities;
using MelviNor.Client.Desktop.Application.View.Window;
using MelviNor.Client.Desktop.Application.ViewModel.Window;
using MelviNor.Client.UIFramework;
using MelviNor.Client.ViewModel;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Screen capture for the ink tools: while started, the capture tool window offers capturing
    /// a region of a screen or a whole screen. A captured image is written to a new temp image
    /// file (InkModel.NewImage) and handed to whoever started the capture; a whole screen is
    /// handed on as a desktop capture. The capture windows are kept out of their own pictures.
    /// </summary>
    public class ScreenCaptureModel : ModelBase
    {
        /// <summary>
        /// Time given to a hidden window to leave the screen before the screen is read.
        /// </summary>
        private const int HIDE_DELAY_MILLISECONDS = 300;

        private readonly WindowStateModel windowStateModel;
        private Action<ImageFileArgs> onCaptured;
        private ScreenCaptureToolWindowViewModel toolViewModel;
        private System.Windows.Window toolWindow;
        private ScreenCaptureWindow captureWindow;
        private bool isStarted;

        /// <summary>
        /// Raised after a capture was handed to whoever started the capture.
        /// </summary>
        public event EventHandler<ImageFileArgs> Captured;

        public ScreenCaptureModel(WindowStateModel windowStateModel)
        {
            this.windowStateModel = windowStateModel;
        }

        /// <summary>
        /// True while the capture tool is open; setting it false closes the tool and any capture
        /// in progress.
        /// </summary>
        public bool IsStarted
        {
            get { return isStarted; }
            set
            {
                if (SetProperty(ref isStarted, value) && !value)
                {
                    CloseWindows();
                }
            }
        }

        /// <summary>
        /// Opens the capture tool; what is captured goes to onCaptured.
        /// </summary>
        public void StartScreenCapture(Action<ImageFileArgs> onCaptured)
        {
            RequestStart(onCaptured, System.Windows.Rect.Empty);
        }

        /// <summary>
        /// Opens the capture tool beside controlRect (an empty rect: where the system puts it).
        /// A null onCaptured keeps the receiver of the previous start.
        /// </summary>
        public void RequestStart(Action<ImageFileArgs> onCaptured, System.Windows.Rect controlRect)
        {
            if (onCaptured != null)
            {
                this.onCaptured = onCaptured;
            }

            if (toolWindow == null)
            {
                toolViewModel = new ScreenCaptureToolWindowViewModel(windowStateModel);
                toolViewModel.StartScreenCaptureClicked += ToolViewModel_StartScreenCaptureClicked;
                toolViewModel.DesktopCapture += ToolViewModel_DesktopCapture;
                toolViewModel.CancelScreenCapture += ToolViewModel_CancelScreenCapture;
                toolViewModel.CloseScreenCaptureTool += ToolViewModel_CloseScreenCaptureTool;
                toolWindow = new System.Windows.Window()
                {
                    Content = toolViewModel,
                    SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                    ResizeMode = System.Windows.ResizeMode.NoResize,
                    WindowStyle = System.Windows.WindowStyle.ToolWindow,
                    ShowInTaskbar = false,
                    Topmost = true,
                };
                toolWindow.Closed += ToolWindow_Closed;
            }

            if (!controlRect.IsEmpty)
            {
                toolWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                toolWindow.Left = controlRect.Right;
                toolWindow.Top = controlRect.Top;
            }

            toolWindow.Show();
            toolWindow.Activate();
            IsStarted = true;
        }

        public void CloseScreenCaptureToolWindow()
        {
            IsStarted = false;
            CloseWindows();
        }

        /// <summary>
        /// Captures every screen, each into its own temp image file named after the participant
        /// and the screen's number, without any window of the capture tool; the callback gets the
        /// files' paths in screen order.
        /// </summary>
        public void RemoteDesktopCapture(Func<List<string>, Task> callback, string participantName)
        {
            string folder = Path.Combine(TempPathHandler.CreateTempPath(TempPathHandler.TempFolderName), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            var paths = new List<string>();
            foreach (var screen in AppShareHelper.GetDesktopList())
            {
                string name = FileHelper.CheckForValidFileName(string.Format("{0}_{1}.png", participantName, paths.Count + 1));
                paths.Add(CaptureScreen(screen, Path.Combine(folder, name)));
            }

            callback(paths);
        }

        private async void ToolViewModel_StartScreenCaptureClicked(object sender, ApplicationViewModel screen)
        {
            if (screen == null)
            {
                return;
            }

            await HideToolWindowAsync();
            // The view model reads the screen when it is made, so the region is cut from what
            // was shown at this moment.
            var viewModel = new ScreenCaptureWindowViewModel(OnRegionCaptured, windowStateModel, screen);
            captureWindow = new ScreenCaptureWindow() { DataContext = viewModel };
            captureWindow.Show();
            captureWindow.MoveThisWindow(viewModel.ScreenRect);
            captureWindow.Activate();
        }

        /// <summary>
        /// The region window's close callback: null when the capture was cancelled or failed.
        /// </summary>
        private void OnRegionCaptured(ImageFileArgs args)
        {
            CloseCaptureWindow();
            if (toolViewModel != null)
            {
                toolViewModel.DisplayUpdate(ScreenCaptureAction.PreCapture);
            }
            ShowToolWindow();
            if (args != null)
            {
                Deliver(args);
            }
        }

        private async void ToolViewModel_DesktopCapture(object sender, ApplicationViewModel screen)
        {
            if (screen == null)
            {
                return;
            }

            await HideToolWindowAsync();
            string path = CaptureScreen(screen, InkModel.NewImage());
            ShowToolWindow();
            Deliver(new ImageFileArgs()
            {
                Width = screen.Size.Width,
                Height = screen.Size.Height,
                ImageUri = path,
                IsDesktop = true,
                IsMainScreen = screen.IsMainScreen,
            });
        }

        private void ToolViewModel_CancelScreenCapture(object sender, EventArgs e)
        {
            CloseCaptureWindow();
            ShowToolWindow();
        }

        private void ToolViewModel_CloseScreenCaptureTool(object sender, EventArgs e)
        {
            IsStarted = false;
        }

        private void ToolWindow_Closed(object sender, EventArgs e)
        {
            DetachToolWindow();
            IsStarted = false;
        }

        /// <summary>
        /// Without a receiver the image is not kept.
        /// </summary>
        private void Deliver(ImageFileArgs args)
        {
            if (onCaptured == null)
            {
                InkModel.DeleteTempImage(args.ImageUri);
                return;
            }

            onCaptured(args);
            Captured?.Invoke(this, args);
        }

        /// <summary>
        /// Reads the screen's pixels (its bounds are in device pixels) into a PNG at path.
        /// </summary>
        private static string CaptureScreen(ApplicationViewModel screen, string path)
        {
            using (var bitmap = new Bitmap((int)screen.Size.Width, (int)screen.Size.Height))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.CopyFromScreen((int)screen.Location.X, (int)screen.Location.Y, 0, 0, bitmap.Size);
                }
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        private async Task HideToolWindowAsync()
        {
            toolWindow.Hide();
            await Task.Delay(HIDE_DELAY_MILLISECONDS);
        }

        private void ShowToolWindow()
        {
            if (toolWindow != null)
            {
                toolWindow.Show();
            }
        }

        private void CloseCaptureWindow()
        {
            if (captureWindow != null)
            {
                var window = captureWindow;
                captureWindow = null;
                window.Close();
            }
        }

        private void CloseWindows()
        {
            CloseCaptureWindow();
            if (toolWindow != null)
            {
                var window = toolWindow;
                DetachToolWindow();
                window.Close();
            }
        }

        private void DetachToolWindow()
        {
            if (toolWindow != null)
            {
                toolWindow.Closed -= ToolWindow_Closed;
                toolWindow = null;
            }
            if (toolViewModel != null)
            {
                toolViewModel.StartScreenCaptureClicked -= ToolViewModel_StartScreenCaptureClicked;
                toolViewModel.DesktopCapture -= ToolViewModel_DesktopCapture;
                toolViewModel.CancelScreenCapture -= ToolViewModel_CancelScreenCapture;
                toolViewModel.CloseScreenCaptureTool -= ToolViewModel_CloseScreenCaptureTool;
                toolViewModel = null;
            }
        }

        protected override void OnDispose()
        {
            CloseWindows();
            base.OnDispose();
        }
    }
}

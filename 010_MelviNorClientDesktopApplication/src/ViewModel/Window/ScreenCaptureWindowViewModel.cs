/*
 * Takes one capture of the screen area given by the base class's ScreenRect at construction, shows
 * it as a WPF ImageSource, and on Close crops the selected RegionRect out of that capture. The
 * crop is written to the path from InkModel.NewImage, and that path and the region size go to the
 * close callback. The constructor must finish before Close, because Close crops the bitmap it
 * stored; RegionRect must hold the selection by then. The cancel command and any failure while
 * saving pass null to the callback instead.
 */
using log4net;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;
using MelviNor.Client.ViewModel;
using MelviNor.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel.Window
{
    class ScreenCaptureWindowViewModel : AbstractScreenCaptureWindow
    {
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Gets an ImageFileArgs when a crop is saved, and null when the user cancels or the save
        /// fails.
        /// </summary>
        private Action<ImageFileArgs> close;
        
        /// <summary>
        /// Kept for the life of the window so Close can crop from the same pixels the user saw, not
        /// from a new capture.
        /// </summary>
        private Bitmap bitmapFullScreen;
        private ImageSource _ImageSource;
        private Rect _FullScreenRect;
        private Rect _RegionRect;
        private double _CancelButtonLeft;
        private double _CancelButtonTop;
        private RelayCommand _CancelButtonCommand;

        public ScreenCaptureWindowViewModel(Action<ImageFileArgs> close, WindowStateModel windowStateModel, ApplicationViewModel selectedScreen) : base(windowStateModel,selectedScreen)        
        {            
            this.close = close;                       
            FullScreenRect = new Rect(0, 0, Width, Height);
            // Starts empty and holds the user's selection, in the same units as FullScreenRect,
            // until Close scales it to bitmap pixels.
            RegionRect = new Rect(0, 0, 0,0);
            SetImageSource();
            SetCancelButtonPosition();            
        }

        private void SetCancelButtonPosition()
        {
            // Simplifies to PrimaryScreenWidth - 150 - 10/DpiXRatio - Left; for example, a width
            // of 1920 at ratio 1.5 gives 1920 - 150 - 6.67 = 1763.33, minus the window's Left.
            CancelButtonLeft = (SystemParameters.PrimaryScreenWidth * GraphicsWrapper.DpiXRatio - 150 * GraphicsWrapper.DpiXRatio - 10) / GraphicsWrapper.DpiXRatio - this.Left;
            // Same form vertically: a height of 1080 at ratio 1.25 gives 1080 - 40 - 8 = 1032,
            // minus the window's Top.
            CancelButtonTop = (SystemParameters.PrimaryScreenHeight * GraphicsWrapper.DpiYRatio - 40 * GraphicsWrapper.DpiYRatio - 10) / GraphicsWrapper.DpiYRatio - this.Top;
        }

        private void SetImageSource()
        {
            // Fractional parts of ScreenRect are dropped by the int casts, here and in the copy
            // below.
            bitmapFullScreen = new System.Drawing.Bitmap((int)this.ScreenRect.Width, (int)this.ScreenRect.Height);            
            using (Graphics g = Graphics.FromImage(bitmapFullScreen))
            {
                var point = new System.Drawing.Point((int)this.ScreenRect.X, (int)this.ScreenRect.Y);
                var size = new System.Drawing.Size((int)this.ScreenRect.Width, (int)this.ScreenRect.Height);
                // Copies from screen coordinates starting at ScreenRect's corner into the bitmap's
                // top-left corner.
                g.CopyFromScreen(point, System.Drawing.Point.Empty, size);
            }
            using (var memory = new MemoryStream())
            {                
                bitmapFullScreen.Save(memory, ImageFormat.Png);
                // Rewinds the stream after writing; otherwise BitmapImage would start reading at
                // the end of the data.
                memory.Position = 0;
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                // OnLoad makes EndInit read the whole stream now, so the image stays usable after
                // the using block disposes the stream.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                this.ImageSource = bitmapImage;                
            }            
        }

        public void Close()
        {
            // Converts the selection to bitmap pixels by multiplying by ScreenDPI and truncating;
            // X = 100 at ScreenDPI 1.5 gives pixel 150.
            System.Drawing.Point point = new System.Drawing.Point((int)(RegionRect.X * this.ScreenDPI), (int)(RegionRect.Y * this.ScreenDPI));
            System.Drawing.Size size = new System.Drawing.Size((int)(RegionRect.Width * this.ScreenDPI), (int)(RegionRect.Height * this.ScreenDPI));
            var rect = new System.Drawing.Rectangle(point,size);
            // The rectangle is taken from the stored capture, so it must lie within
            // bitmapFullScreen.
            var clonedBitmap = bitmapFullScreen.Clone(rect, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            using (var memory = new MemoryStream())
            {
                try
                {
                    clonedBitmap.Save(memory, ImageFormat.Png);                    
                    var tempImageUri = InkModel.NewImage();
                    clonedBitmap.Save(tempImageUri);
                    // Width and Height are passed in the unscaled RegionRect units, not in the
                    // cropped bitmap's pixel size.
                    close(new ImageFileArgs() { Width = this.RegionRect.Width,Height =this.RegionRect.Height,ImageUri = tempImageUri });                    
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                    // The callback gets null here, the same result as cancelling, after the error
                    // is logged.
                    close(null);                    
                }                
            }
        }

        public ImageSource ImageSource
        {
            get
            {
                return this._ImageSource;
            }
            set
            {
                // Like the other setters here, this raises a change notification only when the
                // value actually changes.
                if (this._ImageSource != value)
                {
                    this._ImageSource = value;
                    this.OnPropertyChanged("ImageSource");
                }
            }
        }

        public Rect FullScreenRect
        {
            get
            {
                return this._FullScreenRect;
            }
            set
            {
                if (this._FullScreenRect != value)
                {
                    this._FullScreenRect = value;
                    this.OnPropertyChanged("FullScreenRect");
                }
            }
        }

        public Rect RegionRect
        {
            get
            {
                return this._RegionRect;
            }
            set
            {
                if (this._RegionRect != value)
                {
                    this._RegionRect = value;
                    this.OnPropertyChanged("RegionRect");
                }
            }
        }

        public double CancelButtonLeft
        {
            get
            {
                return this._CancelButtonLeft;
            }
            set
            {
                if (this._CancelButtonLeft != value)
                {
                    this._CancelButtonLeft = value;
                    this.OnPropertyChanged("CancelButtonLeft");
                }
            }
        }

        public double CancelButtonTop
        {
            get
            {
                return this._CancelButtonTop;
            }
            set
            {
                if (this._CancelButtonTop != value)
                {
                    this._CancelButtonTop = value;
                    this.OnPropertyChanged("CancelButtonTop");
                }
            }
        }

        public ICommand CancelButtonCommand
        {
            get
            {
                if(_CancelButtonCommand==null)
                {
                    // Created once on first read; it passes null without cropping or saving
                    // anything.
                    _CancelButtonCommand = new RelayCommand(p => {
                        close(null);
                    });
                }
                return this._CancelButtonCommand;
            }
        }
    }
}

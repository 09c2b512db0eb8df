/*
 * Image control that shows a live DWM thumbnail of another window, whose handle is AppHandlePtr,
 * drawn into the host window over this control's area. On load, if the parent Grid found by
 * ViewHelper is visible, it records the host window handle and calls ShowImage, which replaces any
 * earlier registration and places the thumbnail; each layout pass then moves it through
 * UpdateThumbnailPosition. Hiding that Grid or unloading unregisters the thumbnail and stops
 * layout tracking, and becoming visible registers it again. The host handle is a static field, so
 * all instances share the one set by the latest load.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using MelviNor.Client.UIFramework.Helper;
using MelviNor.Client.UIFramework.Native;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    class AppThumbnailCanvas : Image
    {

        /// <summary>
        /// Destination window for every registration; written in the Loaded handler only when the
        /// control's presentation source is an HwndSource.
        /// </summary>
        static IntPtr ThisHandle = IntPtr.Zero;
        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private Grid ParentControl;

        #region DependencyProperties

        /// <summary>
        /// Source window handle stored as an int and cast to IntPtr in ShowImage; 0 by default.
        /// </summary>
        public static readonly DependencyProperty AppHandlePtrProperty = DependencyProperty.Register("AppHandlePtr", typeof(int), typeof(AppThumbnailCanvas), new PropertyMetadata(0));

        /// <summary>
        /// Thumbnail handle from DwmRegisterThumbnail; IntPtr.Zero marks that this control holds no
        /// registration.
        /// </summary>
        public static readonly DependencyProperty AppThumbnailHwndProperty = DependencyProperty.Register("AppThumbnailHwnd", typeof(IntPtr), typeof(AppThumbnailCanvas), new UIPropertyMetadata());

        #endregion


        #region DependencyProperty Accessors
        public int AppHandlePtr { get { return (int)GetValue(AppHandlePtrProperty); } set { SetValue(AppHandlePtrProperty, value); } }


        public IntPtr AppThumbnailHwnd { get { return (IntPtr)GetValue(AppThumbnailHwndProperty); } set { SetValue(AppThumbnailHwndProperty, value); } }
        #endregion


        #region Constructor
        static AppThumbnailCanvas()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AppThumbnailCanvas), new FrameworkPropertyMetadata(typeof(AppThumbnailCanvas)));

        }

        public AppThumbnailCanvas()
        {
            Loaded += AppThumbnailCanvas_Loaded;
            Unloaded += AppThumbnailCanvas_Unloaded;
            LayoutUpdated += AppThumbnailCanvas_LayoutUpdated;
            IsVisibleChanged += AppThumbnailCanvas_IsVisibleChanged;
        }

        /// <summary>
        /// Only becoming visible acts here; when hidden, the layout handler detaches itself on its
        /// next call.
        /// </summary>
        private void AppThumbnailCanvas_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                ShowImage();
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Detaches itself while this control or its parent Grid is hidden, so no positioning
        /// happens then; otherwise it keeps a single subscription, removing before adding, and
        /// moves the thumbnail to match the new layout.
        /// </summary>
        private void AppThumbnailCanvas_LayoutUpdated(object sender, EventArgs e)
        {
            if (!IsVisible)
            {
                LayoutUpdated -= AppThumbnailCanvas_LayoutUpdated;
                return;
            }

            if (ParentControl != null && !ParentControl.IsVisible)
            {
                LayoutUpdated -= AppThumbnailCanvas_LayoutUpdated;
                return;
            }

            LayoutUpdated -= AppThumbnailCanvas_LayoutUpdated;
            LayoutUpdated += AppThumbnailCanvas_LayoutUpdated;
            UpdateThumbnailPosition();
        }

        private void AppThumbnailCanvas_Unloaded(object sender, RoutedEventArgs e)
        {
            LayoutUpdated -= AppThumbnailCanvas_LayoutUpdated;
            // The registration is released on unload; a reload registers it again.
            WinApi.DwmUnregisterThumbnail(AppThumbnailHwnd);
            AppThumbnailHwnd = IntPtr.Zero;
            if (ParentControl != null)
            {
                ParentControl.IsVisibleChanged -= ParentControl_IsVisibleChanged;
            }
        }

        private void AppThumbnailCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a Grid parent nothing is registered on load; the visibility handler can
            // still call ShowImage later.
            ParentControl = ViewHelper.GetParent<Grid>(this).FirstOrDefault();
            if (ParentControl == null)
            {
                return;
            }
            ParentControl.IsVisibleChanged -= ParentControl_IsVisibleChanged;
            ParentControl.IsVisibleChanged += ParentControl_IsVisibleChanged;
            // With the parent hidden, registration is deferred to this control's visibility
            // handler.
            if (!ParentControl.IsVisible)
            {
                return;
            }

            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                ThisHandle = source.Handle;
            }
            LayoutUpdated -= AppThumbnailCanvas_LayoutUpdated;
            LayoutUpdated += AppThumbnailCanvas_LayoutUpdated;
            ShowImage();
        }

        private void ParentControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hiding the parent unregisters the thumbnail and stops layout tracking; showing it
            // again registers the thumbnail anew through this control's visibility handler.
            if (!ParentControl.IsVisible)
            {
                this.LayoutUpdated -= AppThumbnailCanvas_LayoutUpdated;
                WinApi.DwmUnregisterThumbnail(AppThumbnailHwnd);
                AppThumbnailHwnd = IntPtr.Zero;
                return;
            }
            this.LayoutUpdated -= AppThumbnailCanvas_LayoutUpdated;
            this.LayoutUpdated += new EventHandler(AppThumbnailCanvas_LayoutUpdated);
        }


        /// <summary>
        /// Registers the AppHandlePtr window as thumbnail source into ThisHandle and stores the new
        /// handle, after unregistering any previous one so the control does not keep two
        /// registrations.
        /// </summary>
        private void ShowImage()
        {
            if (AppThumbnailHwnd != IntPtr.Zero)
            {
                WinApi.DwmUnregisterThumbnail(AppThumbnailHwnd);
            }
            IntPtr AppThumbnail = IntPtr.Zero;
            WinApi.DwmRegisterThumbnail(ThisHandle, (IntPtr)AppHandlePtr, out AppThumbnail);
            AppThumbnailHwnd = AppThumbnail;
            POINT AppThumbnailSize = new POINT();
            WinApi.DwmQueryThumbnailSourceSize(AppThumbnailHwnd, out AppThumbnailSize);
            UpdateThumbnailPosition();
        }

        /// <summary>
        /// Converts the control's top-left point in the main window from device-independent units
        /// to pixels with the DPI ratio of the monitor showing the main window, falling back to
        /// GraphicsWrapper ratios when the lookup yields zero for both axes. With ratioX 1.5, a
        /// point (100, 40) and size 200 x 100 give X 150, Y 60, bottom 150 + 300 = 450 and right 60
        /// + 150 = 210, so the RECT gets (150, 60, 450, 210).
        /// </summary>
        private void UpdateThumbnailPosition()
        {
            // Any exception, such as TransformToAncestor throwing when this control is not inside
            // the main window, is logged at debug level and the thumbnail keeps its previous
            // position.
            try
            {
                Point topLeft = this.TransformToAncestor(System.Windows.Application.Current.MainWindow).Transform(new Point(0, 0));
                System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle);
                double ratioX = 0;
                double ratioY = 0;
                if (screen != null)
                {
                    var testDpiRatio = PerMonitorDPI.DpiPerMonitorRatio(screen);
                    testDpiRatio.TryGetValue(DPIKey.DpiX, out ratioX);
                    testDpiRatio.TryGetValue(DPIKey.DpiY, out ratioY);
                }


                if (ratioX == 0 && ratioY == 0)
                {
                    ratioX = GraphicsWrapper.DpiXRatio;
                    ratioY = GraphicsWrapper.DpiYRatio;
                }

                topLeft.X *= ratioX;
                topLeft.Y *= ratioX;

                int bottom = (int)topLeft.X + (int)(this.Width * ratioX);
                int right = (int)topLeft.Y + (int)(this.Height * ratioX);

                RECT rc = new RECT((int)topLeft.X, (int)topLeft.Y, bottom, right);
                // The flags tell DWM to apply visibility, opacity 255 (fully opaque) and the
                // destination rectangle; fSourceClientAreaOnly false shows the whole source
                // window, frame included.
                var props = new WinApi.DWM_THUMBNAIL_PROPERTIES
                {
                    fSourceClientAreaOnly = false,
                    fVisible = true,
                    dwFlags = (int)(WinApi.DWM_TNP.DWM_TNP_VISIBLE | WinApi.DWM_TNP.DWM_TNP_OPACITY | WinApi.DWM_TNP.DWM_TNP_RECTDESTINATION),
                    opacity = 255,
                    rcDestination = rc
                };

                WinApi.DwmUpdateThumbnailProperties(AppThumbnailHwnd, ref props);
            }
            catch
            {
                App.logger.DebugFormat("AppThumbnailCanvas failed to UpdateThumbnailPosition");
            }
        }

        #endregion
    }
}

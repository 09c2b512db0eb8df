/*
 * Keeps a WPF notification panel positioned relative to the application's main window, converting
 * between device pixels and WPF units with per-monitor DPI ratios. On load it pushes the panel's
 * Left/Top/Width/Height to the native window through MoveThisWindow. When the panel moves while
 * the pointer is over it, a virtual hook records the position, and a left mouse-up saves the
 * settings. GetPositionRelativeToMainWindow turns the panel's top-left into main-window client
 * coordinates. GetScreenCoordinatesRelativeToMainWindow reverses a stored point, clamps it to the
 * monitor and applies it. The positioning hooks are empty here, so derived types supply the
 * recording and adjusting logic.
 */
using log4net;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using POINT = MelviNor.Client.UIFramework.Native.POINT;
using RECT = MelviNor.Client.UIFramework.Native.RECT;
using WinApi = MelviNor.Client.UIFramework.Utilities.WinApi;
using PerMonitorDPI = MelviNor.Client.UIFramework.Utilities.PerMonitorDPI;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.UIFramework.View.Controls.Notifications
{
  public class BaseNotificationPanelWindow : Window
  {
    private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    public NotificationWindowApplicationSettings notificationWindowApplicationSettings;

    /// <summary>
    /// Read once in the constructor and never refreshed, so the main window's native handle must
    /// already exist when a panel is built; otherwise this stays IntPtr.Zero for the panel's
    /// lifetime.
    /// </summary>
    public IntPtr mainWindowHwnd = IntPtr.Zero;
    /// <summary>
    /// Filled lazily by MoveThisWindow, because the handle is only available once the window's
    /// source exists, which is the case from Loaded onward.
    /// </summary>
    public IntPtr _hwnd = IntPtr.Zero;

    public BaseNotificationPanelWindow()
    {
      logger.InfoFormat($"BaseNotificationPanelWindow: {this.GetHashCode()} ctr: {this.GetType()}");

      notificationWindowApplicationSettings = new NotificationWindowApplicationSettings();
      mainWindowHwnd = new WindowInteropHelper(Application.Current.MainWindow).Handle;

      Loaded += BaseNotificationPanelWindow_Loaded;
      Unloaded += NotificationPanelWindow_Unloaded;
      LocationChanged += NotificationPanelWindow_LocationChanged;
      MouseLeftButtonUp += NotificationPanelWindow_MouseLeftButtonUp;
    }

    private void BaseNotificationPanelWindow_Loaded(object sender, RoutedEventArgs e)
    {
      MoveThisWindow();
    }

    private void NotificationPanelWindow_Unloaded(object sender, RoutedEventArgs e)
    {
      // All four handlers are detached together, so a panel that is unloaded and shown again no
      // longer repositions on Loaded or records drags.
      Loaded -= BaseNotificationPanelWindow_Loaded;
      Unloaded -= NotificationPanelWindow_Unloaded;
      LocationChanged -= NotificationPanelWindow_LocationChanged;
      MouseLeftButtonUp -= NotificationPanelWindow_MouseLeftButtonUp;
    }

    private void NotificationPanelWindow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      try
      {
        // Persists whatever the position hook stored during the drag; a failing save is logged and
        // swallowed so the click never throws.
        this.notificationWindowApplicationSettings.Save();

        logger.InfoFormat($"BaseNotificationPanelWindow: {this.GetHashCode()} saved NotificationTopRightPointRelativeToMainWindow: {this.notificationWindowApplicationSettings.NotificationTopRightPointRelativeToMainWindow.ToString()} ");
      }
      catch (Exception ex)
      {
        logger.ErrorFormat("BaseNotificationPanelWindow: {3} Failed to Save Position In User Config: \r\n {0} \r\n --> {1} \r\n -->{2}", ex.Message, ex.InnerException, ex.StackTrace, this.GetHashCode());
      }
    }

    private void NotificationPanelWindow_LocationChanged(object sender, EventArgs e)
    {
      // Moves made while the pointer is off the panel are not recorded, only those during a
      // pointer-over drag.
      if (!IsMouseOver)
        return;

      // Nothing is recorded while the main window is minimized.
      if (Application.Current.MainWindow.WindowState.Equals(WindowState.Minimized))
        return;

      AddPositionRelativeToMainWindowInUserConfig();
    }

    public virtual void AdjustPosition()
    {
    }

    public virtual void AddPositionRelativeToMainWindowInUserConfig()
    {
    }

    public virtual void AdjustPositionRelativeToMainWindow()
    {
    }

    public virtual void ResetPosition()
    {
      try
      {
        // The save happens before the IsLoaded check, so it runs even for a panel that is not
        // loaded; only AdjustPosition is skipped.
        this.notificationWindowApplicationSettings.Save();

        if (!IsLoaded)
          return;

        AdjustPosition();
      }
      catch (Exception ex)
      {
        logger.ErrorFormat("Failed to Reset {3}: {4} Position: \r\n {0} \r\n --> {1} \r\n -->{2}", ex.Message, ex.InnerException, ex.StackTrace, this.GetType(), this.GetHashCode());
      }
    }

    public POINTDOUBLE GetPositionRelativeToMainWindow()
    {
      // Stays (0,0) if PointToScreen throws, for example when the window has no presentation
      // source, so callers get the origin on failure.
      POINT scrn2Client = new POINT();

      try
      {
        Point p1 = PointToScreen(new Point(0, 0));

        // The device-pixel screen point is truncated to whole pixels for the native POINT.
        scrn2Client.X = (int)p1.X;
        scrn2Client.Y = (int)p1.Y;

        // Example: a panel at screen (1500,200) with the main client origin at (100,50) yields
        // (1400,150).
        WinApi.ScreenToClient(mainWindowHwnd, ref scrn2Client);

        logger.DebugFormat($"BaseNotificationPanelWindow: {this.GetHashCode()} GetPositionRelativeToMainWindow: Left-Top: {new Point(this.Left, this.Top)}, client2Scrn: {p1}" +
          $" \r\nscrn2Client: {new Point(scrn2Client.X, scrn2Client.Y)}");
      }
      catch (Exception ex)
      {
        logger.ErrorFormat("Failed to Get Position Relative to Main Window: {0} \r\n --> {1} \r\n --> {2}", ex.Message, ex.StackTrace, ex.InnerException);
      }

      return new POINTDOUBLE(scrn2Client.X, scrn2Client.Y);
    }

    public void GetScreenCoordinatesRelativeToMainWindow(POINTDOUBLE valueInConfig)
    {
      try
      {
        double xInConfig = valueInConfig.X;
        double yInConfig = valueInConfig.Y;

        POINT scrn2Client = new POINT();

        // The stored values are truncated to whole pixels before ClientToScreen turns them back
        // into screen pixels.
        scrn2Client.X = (int)xInConfig;
        scrn2Client.Y = (int)yInConfig;

        WinApi.ClientToScreen(mainWindowHwnd, ref scrn2Client);

        double mainWindowDPI;
        // The ratio comes from the monitor under the target point; if that monitor has no DpiX
        // entry, the global ratio is used instead.
        if (!PerMonitorDPI.DpiPerMonitorRatio(WinApi.GetMonitorFromPoint(new System.Drawing.Point(scrn2Client.X, scrn2Client.Y), 2)).TryGetValue(DPIKey.DpiX, out mainWindowDPI))
        {
          mainWindowDPI = MelviNor.Client.Utilities.GraphicsWrapper.DpiXRatio;
        }
        RECT monitorRECT = WinApi.GetMonitorRectFromPoint(new System.Drawing.Point(scrn2Client.X, scrn2Client.Y), 2);

        double computedX = scrn2Client.X, computedY = scrn2Client.Y;
        bool repositioned = false;

        // Each edge is checked against the untouched converted point, so the left and right
        // corrections can both fire, and the right-edge correction, applied last, decides X.
        if (scrn2Client.X < monitorRECT.left)
        {
          logger.InfoFormat($"BaseNotificationPanelWindow: {this.GetHashCode()} GetScreenCoordinatesRelativeToMainWindow checkPosition: exceeds left side of the screen");

          computedX = monitorRECT.left;
          repositioned = true;
        }

        if (scrn2Client.Y < monitorRECT.top)
        {
          logger.InfoFormat($"BaseNotificationPanelWindow: {this.GetHashCode()} GetScreenCoordinatesRelativeToMainWindow checkPosition: exceeds top side of the screen");

          computedY = monitorRECT.top;
          repositioned = true;
        }

        if (scrn2Client.Y > monitorRECT.bottom)
        {
          logger.InfoFormat($"BaseNotificationPanelWindow: {this.GetHashCode()} GetScreenCoordinatesRelativeToMainWindow checkPosition: exceeds bottom side of the screen");

          computedY = monitorRECT.bottom - this.Height;
          repositioned = true;
        }

        var notificationWidthWithDpi = this.Width * mainWindowDPI;

        // Width is in WPF units, so it is scaled to pixels first. Example: Width 300 at ratio 1.5
        // is 450 px, and with X=1600 on a monitor whose right edge is 1920 the sum 2050 exceeds
        // it, so X becomes 1470.
        if (scrn2Client.X + notificationWidthWithDpi > monitorRECT.right)
        {
          logger.InfoFormat($"BaseNotificationPanelWindow: {this.GetHashCode()} GetScreenCoordinatesRelativeToMainWindow checkPosition: exceeds right side of the screen");

          computedX = monitorRECT.right - notificationWidthWithDpi;
          repositioned = true;
        }

        // Pixels are converted back to WPF units, so 1470 at ratio 1.5 gives Left 980.
        this.Left = computedX / mainWindowDPI;
        this.Top = computedY / mainWindowDPI;

        logger.InfoFormat($"BaseNotificationPanelWindow: {this.GetHashCode()} GetScreenCoordinatesRelativeToMainWindow computedXY: {new Point(xInConfig, yInConfig)}," +
          $" computedLeftTop: {new Point(computedX, computedY)}\r\n MonitorRECT: {monitorRECT.ToString()}, dpi: {mainWindowDPI}, " +
          $"client2Scrn: {new Point(scrn2Client.X, scrn2Client.Y)}, notificationWidthWithDPI: {notificationWidthWithDpi}, IsLoaded: {this.IsLoaded}");

        MoveThisWindow();

        // Corrected positions are written back only for a loaded panel, so the stored point
        // matches where the panel actually ended up.
        if (repositioned && IsLoaded)
        {
          AddPositionRelativeToMainWindowInUserConfig();
          this.notificationWindowApplicationSettings.Save();
        }
      }
      catch (Exception ex)
      {
        logger.ErrorFormat("Failed to Get Screen Position Relative to Main Window: {0} \r\n --> {1} \r\n --> {2}", ex.Message, ex.StackTrace, ex.InnerException);
      }
    }

    public virtual void MoveThisWindow()
    {
      // The ratio is taken at the current Left/Top, so Left, Top, Width and Height must already be
      // set before calling.
      double scaleRatio = PerMonitorDPI.DpiFromPoint(new Point(this.Left, this.Top));
      Rect winRect = new Rect(this.Left * scaleRatio, this.Top * scaleRatio, this.Width * scaleRatio, this.Height * scaleRatio);

      if (this._hwnd == IntPtr.Zero)
        this._hwnd = new WindowInteropHelper(this).Handle;

      logger.InfoFormat($"BaseNotificationPanelWindow: {this.GetHashCode()} before move: winRect: {winRect}, dpi: {scaleRatio}");

      // The first call places the window one pixel right and one pixel narrower without
      // repainting. The second applies the exact rectangle with repaint, so the final call always
      // differs from the intermediate one.
      WinApi.MoveWindow(_hwnd, (int)(winRect.X + 1), (int)winRect.Y, (int)(winRect.Width - 1), (int)winRect.Height, false);
      WinApi.MoveWindow(_hwnd, (int)winRect.X, (int)winRect.Y, (int)winRect.Width, (int)winRect.Height, true);

      logger.InfoFormat($"BaseNotificationPanelWindow: {this.GetHashCode()} after move: Top: {this.Top}, left: {this.Left}, width: {this.Width}");
    }
  }
}

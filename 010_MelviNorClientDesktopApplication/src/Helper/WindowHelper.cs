using System.Linq;
using System.Windows;
using System.Windows.Interop;
using MelviNor.Client.UIFramework.Native;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.Desktop.Application.Helper
{
	/// <summary>
	/// Places popup windows so they stay inside the screen of the currently active window.
	/// </summary>
	public static class WindowHelper
	{
		//Get current active window
		public static Window GetActiveWindow(this Window currentWindow)
		{
			// Returns whichever application window is active, not currentWindow; null when the app
			// is not in the foreground.
			return System.Windows.Application.Current.Windows
					.OfType<Window>().FirstOrDefault(w => w.IsActive);
		}

		/// <summary>
		/// Check common window within current screen width and height
		/// probably applied to ChatMessageWindow and AttachmentWindow where have fixed window size
		/// there might be a problem involved with positioning windows in multi-screen scenarios
		/// when the mouse point is positioned below chatbox control 
		/// </summary>
		/// <param name="currentWindow"></param>
		/// <param name="winRect"></param>
		/// <param name="controlRequestingView"></param>
		public static void PositionWithinCurrentScreen(this Window currentWindow, Rect winRect, Rect controlRequestingView)
		{
			//1. get current screen and check the active window
			var active = currentWindow.GetActiveWindow();
			if (active == null) return;

			//2. get window ScreenSize
			var dim = WindowExtension.GetWindowDPiWithWinAPI(active);
			var currentScreen = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(active).Handle); //Get current destination screen

			//3. get window size and currentPoint
			var currentPoint = new Point(winRect.Left, winRect.Top); //present to ChatMessageWindow or ChatAttachMentWindow
			var windowSize = new Size(winRect.Width, winRect.Height);
			App.logger.InfoFormat("WindowHelper: windowSize; {0}, currentPoint: {1}, dpi: {2}, activeWin: {3}, currentWin: {4}", windowSize, currentPoint, dim, active.GetType().Name, currentScreen.Bounds, currentWindow.GetType().Name);

			//4. get current screen bounds and convert to withDPI return currentScreenWithDPI
			var currentScreenWithDPI = new Rect(currentScreen.Bounds.X / dim, currentScreen.Bounds.Y / dim, currentScreen.Bounds.Width / dim, currentScreen.Bounds.Height / dim);
			App.logger.InfoFormat("WindowHelper: curScreen{0}, Bottom: {1}, Right: {2}, currentScreenWithDPI: {3}, bottom: {4}, right: {5}",
				currentScreen.Bounds, currentScreen.Bounds.Bottom, currentScreen.Bounds.Right, currentScreenWithDPI, currentScreenWithDPI.Bottom, currentScreenWithDPI.Right);

			//5.a) handle X axis
			if ((currentPoint.X > currentScreenWithDPI.Right) || (currentPoint.X + windowSize.Width > currentScreenWithDPI.Right))
			{
				App.logger.InfoFormat("WindowHelper: window X or right will exceed current screen: current X: {0}", currentPoint.X);
				
				//set x value to parent's left - current window width
				currentPoint.X = controlRequestingView.Left - windowSize.Width;
				
				App.logger.InfoFormat("WindowHelper: window X or right will exceed current screen: new X: {0}", currentPoint.X);
			}

			// Runs after the flip, so a window that also passes the left edge is pinned to the
			// screen's left.
			if (currentPoint.X < currentScreenWithDPI.X)
			{
				//set x value to the left most position
				currentPoint.X = currentScreenWithDPI.X;
				App.logger.InfoFormat("WindowHelper: window X is less than current screen: new X: {0}", currentPoint.X);
			}

			//5.b) handle Y axis
			//in this case Y needs to also consider the window current height
			if ((currentPoint.Y > currentScreenWithDPI.Bottom) || (currentPoint.Y + windowSize.Height > currentScreenWithDPI.Bottom))
			{
				// The window sits 10 units above the bottom edge, e.g. bottom 1080, height 400
				// gives Y 670.
				currentPoint.Y = currentScreenWithDPI.Bottom - windowSize.Height - 10; //we have extra buffer - e.g. when the chatboxwindow is at bottom mode

				App.logger.InfoFormat("WindowHelper: window Y or height exceeds current screen: new Y: {0}", currentPoint.Y);
			}

			// Checked last, so when the window is taller than the screen its top edge stays
			// visible.
			if (currentPoint.Y < currentScreenWithDPI.Y)
			{
				//set y value to the top most position
				currentPoint.Y = currentScreenWithDPI.Y;
				App.logger.InfoFormat("WindowHelper: window Y is less than the current screen: new Y: {0}", currentPoint.Y);
			}

			//finally set the value to the target window
			currentWindow.Top = currentPoint.Y;
			currentWindow.Left = currentPoint.X;
			App.logger.InfoFormat("WindowHelper: window.Top: {0}, Window.Left: {1}, computed Location: {2}", currentWindow.Top, currentWindow.Left, currentPoint);
		}

		/// <summary>
		/// Check common window within current screen width and height
		/// probably applied to ChatMessageWindow and AttachmentWindow where have fixed window size
		/// there might be a problem involved with positioning windows in multi-screen scenarios
		/// when the mouse point is positioned below chatbox control 
		/// </summary>
		public static void PositionWithinCurrentScreenNoDPI(this Window currentWindow, Rect winRect, Rect controlRequestingView)
		{
			// The monitor is taken from the control's position, with the nearest monitor used when
			// the point is off-screen.
			var curScreen = WinApi.GetMonitorRectFromPoint(new System.Drawing.Point { X = (int)controlRequestingView.Location.X, Y = (int)controlRequestingView.Location.Y }, (uint)MonitorOptions.MONITOR_DEFAULTTONEAREST);
			// Monitor rectangle in device pixels; the limits below use these raw values.
			var currentScreenWithDPI = new Rect(curScreen.left, curScreen.top, curScreen.Width, curScreen.Height);
			double dpi = PerMonitorDPI.DpiFromPoint(controlRequestingView.Location);

			var currentPoint = new Point(winRect.Left, winRect.Top); //present to ChatMessageWindow or ChatAttachMentWindow
			var windowSize = new Size(winRect.Width, winRect.Height);
			App.logger.InfoFormat("PositionWithinCurrentScreenNoDPI windowSize; {0}, currentPoint: {1}, currentScrren: {2}, dpi: {3}", windowSize, currentPoint, currentScreenWithDPI, dpi);

			//5.a) handle X axis
			if ((currentPoint.X > currentScreenWithDPI.Right) || (currentPoint.X + windowSize.Width > currentScreenWithDPI.Right))
			{
				currentPoint.X = controlRequestingView.Left - windowSize.Width;
				App.logger.InfoFormat("PositionWithinCurrentScreenNoDPI: window X or right will exceed current screen: new X: {0}", currentPoint.X);
			}

			if (currentPoint.X < currentScreenWithDPI.X)
			{
				//set x value to the left most position
				currentPoint.X = currentScreenWithDPI.X;

				App.logger.InfoFormat("PositionWithinCurrentScreenNoDPI: window X is less than current screen: new X: {0}", currentPoint.X);
			}

			//5.b) handle Y axis
			//in this case Y needs to also consider the window current height
			if ((currentPoint.Y > currentScreenWithDPI.Bottom) || (currentPoint.Y + windowSize.Height > currentScreenWithDPI.Bottom))
			{
				currentPoint.Y = currentScreenWithDPI.Bottom - windowSize.Height - 10; //we have extra buffer - e.g. when the chatboxwindow is at bottom mode

				App.logger.InfoFormat("PositionWithinCurrentScreenNoDPI: window Y or height exceeds current screen: new Y: {0}", currentPoint.Y);
			}

			if (currentPoint.Y < currentScreenWithDPI.Y)
			{
				//set y value to the top most position
				currentPoint.Y = currentScreenWithDPI.Y;

				App.logger.InfoFormat("PositionWithinCurrentScreenNoDPI: window Y is less than the current screen: new Y: {0}", currentPoint.Y);
			}

			// The clamped point is divided by the DPI factor before being set on the window.
			currentWindow.Top = currentPoint.Y / dpi;
			currentWindow.Left = currentPoint.X / dpi;
			App.logger.InfoFormat("PositionWithinCurrentScreenNoDPI: window.Top: {0}, Window.Left: {1}, computed Location: {2}", currentWindow.Top, currentWindow.Left, currentPoint);
		}

		/// <summary>
		/// GetPositionWithinCurrentScreen dynamically by hashing rect screensize
		/// don't directly pass external rect value
		/// </summary>
		/// <param name="currentWindow"></param>
		/// <param name="winRect"></param>
		/// <param name="controlRequestingView"></param>
		/// <returns></returns>
		public static Point GetPositionWithinCurrentScreen(this Window currentWindow, Rect winRect, Rect controlRequestingView, ExternalWindowDisplayPosition position)
		{
			//1. get current screen and check the active window
			var active = currentWindow.GetActiveWindow();
			// With no active window, the requested location comes back unchanged.
			if (active == null) return winRect.Location;

			//2. get window ScreenSize
			var dim = WindowExtension.GetWindowDPiWithWinAPI(active);
			var currentScreen = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(active).Handle); //Get current destination screen

			//3. get window size and currentPoint
			var currentPoint = new Point(winRect.Left, winRect.Top);
			var windowSize = new Size(winRect.Width, winRect.Height);
			App.logger.InfoFormat("GetPositionWithinCurrentScreen: windowSize; {0}, currentPoint: {1}, dpi: {2}, activeWin: {3}, currentScreen: {4}", windowSize, currentPoint, dim, active.GetType().Name, currentScreen.Bounds);

			// The control's rectangle is in device pixels; it is converted to WPF units like the screen below.
			controlRequestingView = new Rect(controlRequestingView.X / dim, controlRequestingView.Y / dim, controlRequestingView.Width / dim, controlRequestingView.Height / dim);

			//5.a) set X based ponit to be exactly at the left of the parent control
			if (position == ExternalWindowDisplayPosition.Left)
			{
				currentPoint.X = controlRequestingView.Left - windowSize.Width;
			}
			else //set X point is on the right
			{
				currentPoint.X = controlRequestingView.Right;
			}
			
			// Screen.Bounds is converted by the DPI factor, so the limits are in WPF units.
			var currentScreenWithDPI = new Rect(currentScreen.Bounds.X / dim, currentScreen.Bounds.Y / dim, currentScreen.Bounds.Width / dim, currentScreen.Bounds.Height / dim);
			if ((currentPoint.X > currentScreenWithDPI.Right) || (currentPoint.X + windowSize.Width > currentScreenWithDPI.Right))
			{
				currentPoint.X = controlRequestingView.Left - windowSize.Width;
				App.logger.InfoFormat("GetPositionWithinCurrentScreen: window X or right will exceed current screen: new X: {0}", currentPoint.X);
			}

			if (currentPoint.X < currentScreenWithDPI.X)
			{
				currentPoint.X = currentScreenWithDPI.X;
				App.logger.InfoFormat("GetPositionWithinCurrentScreen: window X is less than current screen: new X: {0}", currentPoint.X);
			}

			//5.b) handle Y axis
			//in this case Y needs to also consider the window current height
			if ((currentPoint.Y > currentScreenWithDPI.Bottom) || (currentPoint.Y + windowSize.Height > currentScreenWithDPI.Bottom))
			{
				currentPoint.Y = currentScreenWithDPI.Bottom - windowSize.Height - 10; //we have extra buffer - e.g. when the chatboxwindow is at bottom mode

				App.logger.InfoFormat("GetPositionWithinCurrentScreen: window Y or height exceeds current screen: new Y: {0}", currentPoint.Y);
			}

			if (currentPoint.Y < currentScreenWithDPI.Y)
			{
				//set y value to the top most position
				currentPoint.Y = currentScreenWithDPI.Y;

				App.logger.InfoFormat("GetPositionWithinCurrentScreen: window Y is less than the current screen: new Y: {0}", currentPoint.Y);
			}

			// The values logged are the window's current Top and Left, not the computed point.
			App.logger.InfoFormat("GetPositionWithinCurrentScreen: window.Top: {0}, Window.Left: {1}, computed Location: {2}", currentWindow.Top, currentWindow.Left, currentPoint);

			return currentPoint;
		}

		/// <summary>
		/// PositionTopLeftCurrentScreen
		/// </summary>
		/// <param name="currentWindow"></param>
		/// <param name="controlRequestingView"></param>
		/// <param name="margin"></param>
		public static void PositionTopLeftCurrentScreen(this Window currentWindow, Rect controlRequestingView, int margin = 0)
		{
			var curScreenPosiztion = WinApi.GetMonitorRectFromPoint(new System.Drawing.Point { X = (int)controlRequestingView.Location.X, Y = (int)controlRequestingView.Location.Y }, (uint)MonitorOptions.MONITOR_DEFAULTTONEAREST);
			double dpi = PerMonitorDPI.DpiFromPoint(controlRequestingView.Location);
			App.logger.InfoFormat("PositionTopLeftCurrentScreen: currentScreenRECT: {0}, dpi: {1}", curScreenPosiztion, dpi);

			// Monitor pixels plus margin, divided by DPI, e.g. (1920 + 10) / 1.5 = 1286.67 WPF
			// units.
			var currentPoint = new Point((curScreenPosiztion.left + margin) / dpi, (curScreenPosiztion.top + margin) / dpi);

			//finally set the value to the target window
			currentWindow.Top = currentPoint.Y;
			currentWindow.Left = currentPoint.X;
			App.logger.InfoFormat("PositionTopLeftCurrentScreen: window.Top: {0}, Window.Left: {1}, computed Location: {2}", currentWindow.Top, currentWindow.Left, currentPoint);
		}
	}
}

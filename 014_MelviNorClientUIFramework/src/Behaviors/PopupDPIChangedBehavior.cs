/*
 * Re-places an open Popup when the DPI of the window hosting it changes. On Opened it takes the
 * popup's HwndSource and listens to its DpiChanged event. A change with a real PixelsPerDip
 * difference forces IsOpen to false through a storyboard, and the storyboard's removal lets IsOpen
 * return to its own value. If the placement target's top-left is not yet on the monitor of the
 * popup's window, MainWindow LocationChanged is also watched, and the same step runs again once it
 * is. Unloaded and OnDetaching drop every handler.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using MelviNor.Client.UIFramework.Native;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.UIFramework.Behaviors
{
	public class PopupDPIChangedBehavior : Microsoft.Xaml.Behaviors.Behavior<Popup>
	{
		private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Set on each Opened and set back to null by RemoveHandlers; DpiChanged is subscribed on
		/// whichever source it holds.
		/// </summary>
		private HwndSource hwdSource;

		protected override void OnAttached()
		{
			base.OnAttached();
			AddHandlers();
		}

		protected override void OnDetaching()
		{
			RemoveHandlers();
			base.OnDetaching();
		}

		void AddHandlers()
		{
			AssociatedObject.Unloaded += AssociatedObject_Unloaded;
			AssociatedObject.Opened += AssociatedObject_Opened;
		}

		void RemoveHandlers()
		{
			AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
			AssociatedObject.Opened -= AssociatedObject_Opened;

			if (hwdSource != null)
			{
				RemoveHwndSourceHandler();
				hwdSource = null;
			}

			RemoveMainWindowHandlers();
		}

		void AddHwndSourceHandler()
		{
			if (hwdSource != null)
			{
				// Removing first means repeated Opened events on the same source leave only one
				// DpiChanged subscription.
				RemoveHwndSourceHandler();
				hwdSource.DpiChanged += Source_DpiChanged;
			}
		}

		void RemoveHwndSourceHandler()
		{
			if (hwdSource != null)
			{
				hwdSource.DpiChanged -= Source_DpiChanged;
			}
		}

		void AddMainWindowHandlers()
		{
			// Remove-then-add keeps several DPI changes, while waiting, from stacking
			// LocationChanged handlers.
			Application.Current.MainWindow.LocationChanged -= MainWindow_LocationChanged;
			Application.Current.MainWindow.LocationChanged += MainWindow_LocationChanged;
		}

		void RemoveMainWindowHandlers()
		{
			// RemoveHandlers also runs from Unloaded and OnDetaching, when Application.Current or
			// its MainWindow may be null.
			if (Application.Current != null && Application.Current.MainWindow != null)
			{
				Application.Current.MainWindow.LocationChanged -= MainWindow_LocationChanged;
			}
		}


		#region event callback
		private void AssociatedObject_Opened(object sender, EventArgs e)
		{
			logger.InfoFormat("PopupDPIChangedBehavior: {0} AssociatedObject_Opened", this.GetHashCode());
			// 1、静态创建的popup，通过System.Windows.PresentationSource.FromVisual获取
			// 2、动态创建的popup，popup.Source为null，同样采用System.Windows.PresentationSource.FromVisual获取
			hwdSource = (HwndSource)PresentationSource.FromVisual(AssociatedObject);

			AddHwndSourceHandler();
		}

		private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
		{
			RemoveHandlers();
		}

		private void Source_DpiChanged(object sender, HwndDpiChangedEventArgs e)
		{
			// 1、分去非打开状态的popup
			if (AssociatedObject.IsOpen == false)
			{
				return;
			}

			// 2、不存在dpi改变，无需处理
			if (e.OldDpi.PixelsPerDip == e.NewDpi.PixelsPerDip)
			{
				return;
			}

			logger.InfoFormat("PopupDPIChangedBehavior: {0} Source_DpiChanged", this.GetHashCode());

			// 3、如果popup左上方对应的窗体（popup坐标范围与窗体坐标范围重叠部分较大的一个窗体）未能较快的切换到对应的屏幕上，添加事件监听，
			if (IsPlacementTargetTopLeftSameMonitorWithPopup() == false)
			{
				// The popup is still closed and reopened below; this handler repeats that once the
				// target reaches the popup's monitor.
				AddMainWindowHandlers();
			}

			// 4、重绘弹窗位置 
			ChangeIsOpenToFalseStoryboard();
		}

		private void MainWindow_LocationChanged(object sender, EventArgs e)
		{
			if (IsPlacementTargetTopLeftSameMonitorWithPopup())
			{
				// Unsubscribing first makes this a one-shot, so later window moves do not reopen
				// the popup again.
				RemoveMainWindowHandlers();
				ChangeIsOpenToFalseStoryboard();

			}
		}

		void ChangeIsOpenToFalseStoryboard()
		{
			Storyboard isOpenFalseStoryboard = null;
			try
			{
				isOpenFalseStoryboard = new Storyboard();
				// Declared before it is assigned so the lambda can refer to itself and
				// unsubscribe.
				EventHandler completeEventHandler = null;
				completeEventHandler = (s, args) =>
				{
					isOpenFalseStoryboard.Completed -= completeEventHandler;
					// Removing the storyboard drops the false it held, so IsOpen returns to its
					// base or bound value. If that value is still true, the popup opens again,
					// placed for the new DPI.
					isOpenFalseStoryboard.Remove(AssociatedObject);
					isOpenFalseStoryboard = null;
				};

				BooleanAnimationUsingKeyFrames boolAnim = new BooleanAnimationUsingKeyFrames();
				boolAnim.BeginTime = TimeSpan.FromMilliseconds(0);
				Storyboard.SetTarget(boolAnim, AssociatedObject);
				Storyboard.SetTargetProperty(boolAnim, new PropertyPath(Popup.IsOpenProperty));

				DiscreteBooleanKeyFrame keyFrame = new DiscreteBooleanKeyFrame(false);
				boolAnim.KeyFrames.Add(keyFrame);

				isOpenFalseStoryboard.Children.Add(boolAnim);  // 将创建的所有动画添加到故事板中。
				isOpenFalseStoryboard.Completed += completeEventHandler;
				// Begin with isControllable true is what allows the Remove call in the Completed
				// handler.
				isOpenFalseStoryboard.Begin(AssociatedObject, true); //  使用故事板开始动画
			}
			catch (Exception ex)
			{
				logger.ErrorFormat("PopupDPIChangedBehavior ParentWindow_DpiChanged: Failed to update IsOpenProperty: \r\n {0} \r\n --> {1} \r\n --> {2}", ex.Message, ex.StackTrace, ex.InnerException);
			}
		}


		/// <summary>
		/// popup左上方对应的窗体（popup坐标范围与窗体坐标范围重叠部分较大的一个窗体）（一定不为空）与popu是否SameMonitor
		/// 检测目的：PlacementTarget左上方截取一块点 A（10，10）.PointToScreen（）获取 A 在 Monitor 标准上的坐标点，与 窗体1 实际矩阵范围 对比，窗体1 range（-1920 * 0  , 0  , 1920 , 1080）
		/// </summary>
		bool IsPlacementTargetTopLeftSameMonitorWithPopup()
		{
			// Starts as true, so when the check throws, the caller counts the target as on the
			// same monitor and adds no LocationChanged handler.
			bool placementtargetSameMonitor = true;
			try
			{
				RECT monitorLocation = WinApi.GetMonitorLocation(hwdSource.Handle);
				Rect monitorLocationRect = new Rect(monitorLocation.left, monitorLocation.top, monitorLocation.Width, monitorLocation.Height);

				Point positionPoint = new Point();
				// popup 当前target左上角位置，
				if (AssociatedObject.PlacementTarget != null)
				{
					positionPoint = AssociatedObject.PlacementTarget.PointToScreenWithoutDpi(new Point(0, 0));
				}
				else
				{
					positionPoint = System.Windows.Application.Current.MainWindow.PointToScreenWithoutDpi(new Point(0, 0));
				}

				// Contains counts edge points as inside; e.g. a monitor at (-1920, 0, 1920, 1080)
				// holds (-1910, 10) but not (10, 10).
				placementtargetSameMonitor = monitorLocationRect.Contains(positionPoint);
			}
			catch (Exception ex)
			{
				logger.ErrorFormat("PopupDPIChangedBehavior: IsPlacementTargetTopLeftSameMonitorWithPopup: Failed to check PlacemenTarget Monitor Position: {0} \r\n  --> {1} \r\n  --> {2} \r\n --> {3}", ex.GetBaseException(), ex.Message, ex.StackTrace, ex.InnerException);
				// Stops only in debug builds; release builds fall through and return true.
				Debug.Assert(false);
			}
			return placementtargetSameMonitor;
		}

		#endregion
	}
}

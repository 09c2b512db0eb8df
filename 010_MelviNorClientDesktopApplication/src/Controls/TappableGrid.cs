/*
 * Turns press, move and release input on a Grid into tap, hold and right-click commands. A left
 * press or touch records the press point in element and screen coordinates, then starts a hold
 * timer and a stopwatch. The hold timer runs HoldCommand after HoldThreshold milliseconds unless
 * the pointer moves too far or is released first. A release within TAP_TIME of the press and near
 * the press point starts a tap timer, whose tick runs TapCommand unless IsTapCommandCanceled was
 * set meanwhile. A right press runs RightClickCommand at once, and touch handling follows a single
 * tracked touch device.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.Desktop.Application.Controls
{
	internal class TappableGrid : Grid
	{
        private static readonly log4net.ILog logger =
       log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Longest time in milliseconds between press and release that still counts as a tap.
        /// </summary>
        private const int TAP_TIME = 200;

		static readonly DependencyProperty TapCommandProperty =
			DependencyProperty.Register(nameof(TapCommand), typeof(ICommand), typeof(TappableGrid));

		/// <summary>
		/// Checked when the tap timer ticks and cleared on every press. An outside setter, such as
		/// SetTapableGridTapCommandCanceledAction, can therefore veto a tap only between release
		/// and tick.
		/// </summary>
		static readonly DependencyProperty IsTapCommandCanceledProperty =
			DependencyProperty.Register(nameof(IsTapCommandCanceled), typeof(bool), typeof(TappableGrid), new PropertyMetadata(default(bool)));

		public ICommand TapCommand
		{
			get
			{
				return (ICommand)GetValue(TapCommandProperty);
			}

			set
			{
				SetCurrentValue(TapCommandProperty, value);
			}
		}

		public bool IsTapCommandCanceled
		{
			get => (bool)GetValue(IsTapCommandCanceledProperty);
			set => SetCurrentValue(IsTapCommandCanceledProperty, value);
		}

		static readonly DependencyProperty HoldCommandProperty =
			DependencyProperty.Register(nameof(HoldCommand), typeof(ICommand), typeof(TappableGrid), new PropertyMetadata(default(ICommand)));

		public ICommand HoldCommand
		{
			get
			{
				return (ICommand)GetValue(HoldCommandProperty);
			}

			set
			{
				SetCurrentValue(HoldCommandProperty, value);
			}
		}

		/// <summary>
		/// Hold delay in milliseconds, default 1000. HoldThresholdChanged pushes changes into the
		/// hold timer.
		/// </summary>
		static readonly DependencyProperty HoldThresholdProperty =
			DependencyProperty.Register(nameof(HoldThreshold), typeof(int), typeof(TappableGrid), new PropertyMetadata(1000, HoldThresholdChanged));

		/// <summary>
		/// Measures time since the last press. TryFireTap reads it and then resets it, so each
		/// press allows at most one tap check.
		/// </summary>
		private System.Diagnostics.Stopwatch stopwatchAfterClicked = new Stopwatch();

		public TappableGrid()
		{
			// No interval is set for this timer, so the tap timer uses DispatcherTimer's default
			// interval.
			tapCommandTimer = new DispatcherTimer();
			
			//经真机测试验证：此处修改将导致调用leftclick 异常
			tapCommandTimer.Tick += (t, a) =>
			{
				App.DebugLog("IsTapCommandCanceled" + IsTapCommandCanceled.ToString());
				// TapCommand receives MousePosition, the latest pointer position in element
				// coordinates, not the press point.
				if (TapCommand != null && !IsTapCommandCanceled)
				{
					App.DebugLog("TappableGrid TapCommand");
					IsTapCommandCanceled = false;
					TapCommand.Execute(MousePosition);
				}

				(t as DispatcherTimer).Stop();
			};

			holdCommandTimer = new DispatcherTimer();
			holdCommandTimer.Tick += (t, a) =>
			{
				// A hold fires only if the press point lies inside the ActionViewbox area.
				if (HoldCommand != null && IsInValidArea(clickPostion))
				{
					// For media files the hold also needs a viewbox whose width and height both
					// differ from 1, so the default viewbox (0,0,1,1) suppresses holds.
					if (!IsForMeiaFile 
					    || (IsForMeiaFile && ActionViewbox.Width != 1 && ActionViewbox.Height != 1))
					{
                        HoldCommand.Execute(clickScreenPosition);
					}
				}

				(t as DispatcherTimer).Stop();
			};

			// Set here because HoldThresholdChanged only runs when the value changes from its
			// default.
			holdCommandTimer.Interval = TimeSpan.FromMilliseconds(HoldThreshold);
		}

		static void HoldThresholdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((TappableGrid)d).UpdateHoldCommandTimer();
			return;
		}

		public int HoldThreshold
		{
			get => (int)GetValue(HoldThresholdProperty);
			set => SetCurrentValue(HoldThresholdProperty, value);
		}

		static readonly DependencyProperty ActionViewboxProperty =
			DependencyProperty.Register(nameof(ActionViewbox), typeof(Rect), typeof(TappableGrid), new PropertyMetadata(new Rect(0, 0, 1, 1)));

		public Rect ActionViewbox
		{
			get => (Rect)GetValue(ActionViewboxProperty);
			set => SetCurrentValue(ActionViewboxProperty, value);
		}

		static readonly DependencyProperty IsForMeiaFileProperty =
			DependencyProperty.Register(nameof(IsForMeiaFile), typeof(bool), typeof(TappableGrid), new PropertyMetadata(false));

		public bool IsForMeiaFile
		{
			get => (bool)GetValue(IsForMeiaFileProperty);
			set => SetCurrentValue(IsForMeiaFileProperty, value);
		}

		static readonly DependencyProperty MousePositionProperty =
			DependencyProperty.Register(nameof(MousePosition), typeof(Point), typeof(TappableGrid));

		public Point MousePosition
		{
			get => (Point)GetValue(MousePositionProperty);
			set => SetCurrentValue(MousePositionProperty, value);
		}

		static readonly DependencyProperty IsTapDownProperty =
			DependencyProperty.Register(nameof(IsTapDown), typeof(bool), typeof(TappableGrid));

		public bool IsTapDown
		{
			get => (bool)GetValue(IsTapDownProperty);
			set => SetCurrentValue(IsTapDownProperty, value);
		}

		static readonly DependencyProperty IsHoverProperty =
			DependencyProperty.Register(nameof(IsHover), typeof(bool), typeof(TappableGrid));

		public bool IsHover
		{
			get => (bool)GetValue(IsHoverProperty);
			set => SetCurrentValue(IsHoverProperty, value);
		}

		static readonly DependencyProperty DistanceThresholdProperty =
			DependencyProperty.Register(nameof(DistanceThreshold), typeof(int), typeof(TappableGrid));

		public int DistanceThreshold
		{
			get => (int)GetValue(DistanceThresholdProperty);
			set => SetCurrentValue(DistanceThresholdProperty, value);
		}

		static readonly DependencyProperty IsTapCommandValidProperty =
			DependencyProperty.Register(nameof(IsTapCommandValid), typeof(bool), typeof(TappableGrid));

		public bool IsTapCommandValid
		{
			get => (bool)GetValue(IsTapCommandValidProperty);
			set => SetCurrentValue(IsTapCommandValidProperty, value);
		}

		/// <summary>
		/// Stopping first cancels any pending hold before the new interval is applied.
		/// </summary>
		public void UpdateHoldCommandTimer()
		{
			holdCommandTimer.Stop();
			holdCommandTimer.Interval = TimeSpan.FromMilliseconds(HoldThreshold);
		}

		/// <summary>
		/// Compares the squared distance with DistanceThreshold directly, so the threshold is in
		/// squared units. Points (0,0) and (3,4) are 25 apart squared and count as close for a
		/// threshold of 30. A threshold of -1 accepts any distance; with the property's default of
		/// 0, no pair counts as close.
		/// </summary>
		private bool AreCloseInDistance(ref Point position1, ref Point position2)
		{
			if (DistanceThreshold == -1)
			{
				return true;
			}

			return Math.Pow(position1.X - position2.X, 2) + Math.Pow(position1.Y - position2.Y, 2) < DistanceThreshold;
		}

		/// <summary>
		/// Called on release. A tap timer starts only if the stopwatch is running with under
		/// TAP_TIME elapsed, the release lands near the press in screen coordinates, and
		/// IsTapCommandValid (default false) is true. The stopwatch is reset either way.
		/// </summary>
		private void TryFireTap(Point position)
		{
			holdCommandTimer.Stop();

			if(stopwatchAfterClicked.IsRunning && stopwatchAfterClicked.ElapsedMilliseconds < TAP_TIME)
			{
				var positiond = this.PointToScreenWithDpi(position);
				if (AreCloseInDistance(ref clickScreenPosition, ref positiond) && IsTapCommandValid)
				{
					tapCommandTimer.Start();
				}
			}

			stopwatchAfterClicked.Reset();
		}

		/// <summary>
		/// Press location in screen and element coordinates, overwritten by each left, right or
		/// touch press. Hold uses both values; distance checks use the screen one.
		/// </summary>
		Point clickScreenPosition;
		Point clickPostion;

		/// <summary>
		/// Clearing IsTapCommandCanceled here keeps a veto from an earlier press from carrying
		/// over, and IsTapDown lets the move handlers cancel the hold.
		/// </summary>
		protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
		{ 

			Point position = e.GetPosition(this);
			clickPostion = position;
			clickScreenPosition = this.PointToScreenWithDpi(position);

			base.OnPreviewMouseLeftButtonDown(e);
			holdCommandTimer.Start();
			stopwatchAfterClicked.Start();

			IsTapCommandCanceled = false;
			IsTapDown = true;
			IsHover = true;
		}

		/// <summary>
		/// A right press runs RightClickCommand immediately with the screen position and starts
		/// neither timer.
		/// </summary>
		protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
		{
			Point position = e.GetPosition(this);
			clickPostion = position;
			clickScreenPosition = this.PointToScreenWithDpi(position);

			base.OnPreviewMouseRightButtonDown(e);
			
			if (RightClickCommand != null)
			{
				RightClickCommand.Execute(clickScreenPosition);
			}

		}

		private DispatcherTimer tapCommandTimer;
		private DispatcherTimer holdCommandTimer;

		static readonly DependencyProperty RightClickCommandProperty =
			DependencyProperty.Register(nameof(RightClickCommand), typeof(ICommand), typeof(TappableGrid), new PropertyMetadata(default(ICommand)));

		public ICommand RightClickCommand
		{
			get
			{
				return (ICommand)GetValue(RightClickCommandProperty);
			}

			set
			{
				SetCurrentValue(RightClickCommandProperty, value);
			}
		}

		/// <summary>
		/// Maps ActionViewbox to element pixels. Left and Top are always fractions of the actual
		/// size; Width and Height count as fractions unless either exceeds 1, and then both count
		/// as pixels. Example: at size 200×100, (0.5,0,0.5,1) gives (100,0,100,100) and
		/// (0.1,0.1,50,20) gives (20,10,50,20). Before layout, a zero size makes every point
		/// invalid.
		/// </summary>
		private bool IsInValidArea(Point point)
		{
			if (ActualHeight > 0 && ActualWidth > 0)
			{
				Rect rect;
				if(ActionViewbox.Width > 1 || ActionViewbox.Height > 1)
				{
					rect = new Rect(
						ActualWidth * ActionViewbox.Left, 
						ActualHeight * ActionViewbox.Top, 
						ActionViewbox.Width, 
						ActionViewbox.Height);
				}
				else
				{
					rect = new Rect(
						ActualWidth * ActionViewbox.Left, 
						ActualHeight * ActionViewbox.Top, 
						ActualWidth * ActionViewbox.Width, 
						ActualHeight * ActionViewbox.Height);
				}

				return rect.Contains(point);
			}

			return false;
		}

		/// <summary>
		/// Id of the touch device claimed by OnTouchEnter. While it is set, other devices are
		/// ignored.
		/// </summary>
		int? touchDeviceId;
		
		protected override void OnPreviewTouchDown(TouchEventArgs e)
		{
			base.OnPreviewTouchDown(e);

			if (touchDeviceId != null && e.TouchDevice.Id != touchDeviceId)
			{
				return;
			}

			Point position = e.GetTouchPoint(this).Position;
			clickPostion = position;
			clickScreenPosition = this.PointToScreenWithDpi(position);

			holdCommandTimer.Start();
			stopwatchAfterClicked.Start();

			IsTapCommandCanceled = false;
			IsTapDown = true;
			IsHover = true;
		}

		/// <summary>
		/// A mouse release tries the tap and then clears IsTapDown. IsHover stays set here, unlike
		/// in OnStylusUp.
		/// </summary>
		protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseLeftButtonUp(e);

			holdCommandTimer.Stop();
			TryFireTap(e.GetPosition(this));

			IsTapDown = false;
		}


		protected override void OnStylusButtonDown(StylusButtonEventArgs e)
		{
			base.OnStylusButtonDown(e);
		}

		protected override void OnPreviewTouchMove(TouchEventArgs e)
		{
			if (touchDeviceId != null && e.TouchDevice.Id != touchDeviceId)
			{
				return;
			}

			if (IsTapDown)
			{
				Point p = e.GetTouchPoint(this).Position;
				// While no device is tracked, touchDeviceId is null, so this check fails.
				// MousePosition then keeps its last value, while the hold check below still runs.
				if (e.TouchDevice.Id == touchDeviceId)
				{
					MousePosition = p;
				}

				Point positiond = this.PointToScreenWithDpi(p);

				// Moving past the distance threshold cancels the pending hold. The tap is checked
				// separately on release.
				if (!AreCloseInDistance(ref clickScreenPosition, ref positiond))
				{
					holdCommandTimer.Stop();
				}

				IsHover = true;
			}
		}

		protected override void OnPreviewMouseMove(MouseEventArgs e)
		{
			// MousePosition is updated on every move, even without a press, and is what the tap
			// command later receives.
			MousePosition = e.GetPosition(this);
			var sscreenpos = this.PointToScreenWithDpi(MousePosition);

			base.OnPreviewMouseMove(e);

			if (IsTapDown && !AreCloseInDistance(ref clickScreenPosition, ref sscreenpos))
			{
				holdCommandTimer.Stop();
			}

			IsHover = true;
		}

		/// <summary>
		/// Stylus release acts as the release path for touch. Only the tracked device's id is
		/// accepted; the tap is then tried and both press and hover states are cleared.
		/// </summary>
		protected override void OnStylusUp(StylusEventArgs e)
		{
			if (touchDeviceId != null && e.StylusDevice.Id != touchDeviceId)
			{
				return;
			}

			base.OnStylusUp(e);

			TryFireTap(e.GetPosition(this));

			IsTapDown = false;
			IsHover = false;
		}

		/// <summary>
		/// The first touch device to enter becomes the tracked one until it leaves.
		/// </summary>
		protected override void OnTouchEnter(TouchEventArgs e)
		{
			if (touchDeviceId == null)
			{
				touchDeviceId = e.TouchDevice.Id;
			}

			base.OnTouchEnter(e);
		}

		protected override void OnTouchLeave(TouchEventArgs e)
		{
			if (e.TouchDevice.Id == touchDeviceId)
			{
				touchDeviceId = null;
			}

			base.OnTouchLeave(e);
		}
	}
}

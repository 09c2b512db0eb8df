/*
 * Keeps an open Popup attached to its target while the main window or the target moves or resizes,
 * by nudging the popup's offsets so WPF places it again. MainWindow SizeChanged and
 * LocationChanged, and the placement target's LayoutUpdated, all call Reopen, which passes the
 * nudge to adjustExecution. A PropertyChangeNotifier on PlacementTarget moves the LayoutUpdated
 * handler when the target changes. Unloaded and OnDetaching remove the popup, window and target
 * handlers. The callout methods set a HelpPopup's arrow side and margin from screen positions.
 */
using log4net;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.View.Controls;

namespace MelviNor.Client.UIFramework.Behaviors
{
	public class PopupPositionBehavior : Microsoft.Xaml.Behaviors.Behavior<Popup>
	{
		private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private ShrinkableExecution adjustExecution = new ShrinkableExecution();
		/// <summary>
		/// Remembers the target that holds the LayoutUpdated handler, so that handler can be taken
		/// off when PlacementTarget changes.
		/// </summary>
		private UIElement lastPlacementTarget;

		protected override void OnAttached()
		{
			base.OnAttached();
			AddHandlers();
			// Brings the main window to the front each time the behavior attaches.
			System.Windows.Application.Current.MainWindow.Activate();
		}

		private void MainWindow_Activated(object sender, EventArgs e)
		{
		}

		private void AssociatedObject_LayoutUpdated(object sender, EventArgs e)
		{
		}

		private void OnPlacementTargetChanged(object sender, EventArgs e)
		{
			// Order matters: unhook the old target, record the new one, then hook it.
			RemovePlacementHandlers(lastPlacementTarget);
			lastPlacementTarget = AssociatedObject.PlacementTarget;
			AddPlacementHandlers();
		}

		private void PlacementTarget_LayoutUpdated(object sender, EventArgs e)
		{
			Reopen();
		}

		private void MainWindow_StateChanged(object sender, EventArgs e)
		{
		}

		private void AssociatedObject_Opened(object sender, EventArgs e)
		{
		}


		private void AdjustCalloutArrow()
		{
			// The arrow is adjusted only while the target is shown, since its screen position is
			// read below.
			if (AssociatedObject.PlacementTarget.IsVisible)
			{
				switch (AssociatedObject.Placement)
				{
					case PlacementMode.Right:
					case PlacementMode.Left:
						AdjustCalloutArrowY();
						break;
					case PlacementMode.Top:
					case PlacementMode.Bottom:
						AdjustCalloutArrowX();
						break;
					default:
						break;
				}
			}

		}

		private void AdjustCalloutArrowX()
		{
			HelpPopup helpPopup = AssociatedObject.Child as HelpPopup;
			if (helpPopup != null && helpPopup.IsVisible && helpPopup.CalloutDirection == CalloutDirection.Auto)
			{
				Point helpPopupPosition = helpPopup.PointToScreenWithDpi(new Point(0.0, 0.0));
				Point placementTargetPosition = GetPlacementTargetPosition();
				// A target lower than the popup's top edge puts the arrow on the bottom side;
				// otherwise it goes on top.
				helpPopup.ActualCalloutDirection = (placementTargetPosition.Y > helpPopupPosition.Y) ? CalloutDirection.Bottom : CalloutDirection.Top;
				// Clamps the margin to the range 10 to ActualWidth - 50. e.g. popup X 200, target
				// X 300, width 400 gives min(110, 350) = 110. A target at X 150 gives -40, which
				// is raised to 10.
				double arrowMargin = Math.Max(10.0, Math.Min(placementTargetPosition.X - helpPopupPosition.X + 10.0, helpPopup.ActualWidth - 50));
				helpPopup.CalloutArrowMargin = arrowMargin;
			}
		}

		private void AdjustCalloutArrowY()
		{
			HelpPopup helpPopup = AssociatedObject.Child as HelpPopup;
			if (helpPopup != null && helpPopup.IsVisible && helpPopup.CalloutDirection == CalloutDirection.Auto)
			{
				Point helpPopupPosition = helpPopup.PointToScreenWithDpi(new Point(0.0, 0.0));
				Point placementTargetPosition = GetPlacementTargetPosition();
				helpPopup.ActualCalloutDirection = (placementTargetPosition.X > helpPopupPosition.X) ? CalloutDirection.Right : CalloutDirection.Left;
				// Same clamp on the vertical axis, from 10 to ActualHeight - 50.
				double arrowMargin = Math.Max(10.0, Math.Min(placementTargetPosition.Y - helpPopupPosition.Y + 10.0, helpPopup.ActualHeight - 50));
				helpPopup.CalloutArrowMargin = arrowMargin;
			}
		}

		private Point GetPlacementTargetPosition()
		{
			return AssociatedObject.PlacementTarget.PointToScreenWithDpi(new Point(0.0, 0.0));
		}

		private void MainWindow_LocationChanged(object sender, EventArgs e)
		{
			Reopen();
		}

		private void Reopen()
		{
			//  重绘
			adjustExecution.SubmitWorkItem(() =>
			{
				if (AssociatedObject.IsOpen)
				{
					// Shifting an offset and setting it back leaves it unchanged but makes the
					// Popup place itself again against the target's current position.
					double tmp = AssociatedObject.HorizontalOffset;
					AssociatedObject.HorizontalOffset = tmp + 0.01;
					AssociatedObject.HorizontalOffset = tmp;

					tmp = AssociatedObject.VerticalOffset;
					AssociatedObject.VerticalOffset = tmp + 0.01;
					AssociatedObject.VerticalOffset = tmp;
				}
			});
		}


		private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			Reopen();
		}

		protected override void OnDetaching()
		{
			RemoveHandlers();
		}

		private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
		{
			RemoveHandlers();
		}


		private void AddHandlers()
		{
			AddAssociatedObjectHandlers();
			AddPlacementHandlers();
			AddWindowHandlers();
		}

		private void RemoveHandlers()
		{
			RemoveAssociatedObjectHandlers();
			RemoveWindowHandlers();
			RemovePlacementHandlers();
		}

		private void AddAssociatedObjectHandlers()
		{
			// Raises ValueChanged when the popup's PlacementTarget property changes, so the target
			// handler can follow it.
			var placementTargetChanged = new PropertyChangeNotifier(AssociatedObject, Popup.PlacementTargetProperty);
			placementTargetChanged.ValueChanged += OnPlacementTargetChanged;

			AssociatedObject.Opened += AssociatedObject_Opened;
			AssociatedObject.Unloaded += AssociatedObject_Unloaded;
		}

		private void RemoveAssociatedObjectHandlers()
		{
			AssociatedObject.Opened -= AssociatedObject_Opened;
			AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
		}

		private void AddWindowHandlers()
		{
			Application.Current.MainWindow.SizeChanged += MainWindow_SizeChanged;
			Application.Current.MainWindow.StateChanged += MainWindow_StateChanged;
			Application.Current.MainWindow.LocationChanged += MainWindow_LocationChanged;
		}

		private void RemoveWindowHandlers()
		{
			// Removal is logged and skipped when the application or its main window is gone; the
			// add path expects both to exist.
			if (Application.Current == null)
			{
				logger.ErrorFormat("Unable to remove window handlers from popup behavior: Application.Current is null");
				return;
			}
			if (Application.Current.MainWindow == null)
			{
				logger.ErrorFormat("Unable to remove window handlers from popup behavior: MainWindow is null");
				return;
			}


			Application.Current.MainWindow.SizeChanged -= MainWindow_SizeChanged;
			Application.Current.MainWindow.StateChanged -= MainWindow_StateChanged;
			Application.Current.MainWindow.LocationChanged -= MainWindow_LocationChanged;
		}

		private void AddPlacementHandlers()
		{
			if (AssociatedObject.PlacementTarget != null)
			{
				AssociatedObject.PlacementTarget.LayoutUpdated += PlacementTarget_LayoutUpdated;
			}
		}

		private void RemovePlacementHandlers(UIElement placementTarget)
		{
			if (placementTarget != null)
			{
				placementTarget.LayoutUpdated -= PlacementTarget_LayoutUpdated;
			}
		}

		private void RemovePlacementHandlers()
		{
			// Unhooks whatever target is set now, which may differ from lastPlacementTarget.
			RemovePlacementHandlers(AssociatedObject.PlacementTarget);
		}

	}
}

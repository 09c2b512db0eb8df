/*
 * Makes a Popup draggable with the mouse and puts it back at its default offset when it closes or
 * unloads. On Loaded, a zero-sized Thumb is added to the Popup's Grid child. Mouse presses on the
 * popup are re-raised on that Thumb so it can start a drag, and each DragDelta moves the popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MelviNor.Client.UIFramework.Behaviors
{
	public class DraggablePopupBehavior : Microsoft.Xaml.Behaviors.Behavior<Popup>
	{
		protected override sealed void OnAttached()
		{
			base.OnAttached();
			Popup popup = AssociatedObject;
			popup.Loaded += hostControl_Loaded;
			popup.Unloaded += hostControl_Unloaded;
			popup.Closed += hostControl_Closed;
		}

		protected override sealed void OnDetaching()
		{
			base.OnDetaching();
			Popup popup = AssociatedObject;
			popup.Loaded -= hostControl_Loaded;
			popup.Unloaded -= hostControl_Unloaded;
			popup.Closed -= hostControl_Closed;
		}

		void hostControl_Loaded(object sender, RoutedEventArgs e)
		{
			Popup popup = sender as Popup;
			// Zero size keeps the Thumb invisible; it only turns mouse movement into DragDelta
			// events.
			Thumb mockMoveThumb = new Thumb { Width = 0, Height = 0 };
			((popup.Child as Grid)).Children.Add(mockMoveThumb);
			popup.MouseDown += (s, a) =>
			{
				mockMoveThumb.RaiseEvent(a);

			};
			mockMoveThumb.DragDelta += (s, a) =>
			{
				// The offsets add up with each move; e.g. dragging 15 right and 5 up adds 15 to
				// HorizontalOffset and -5 to VerticalOffset.
				popup.HorizontalOffset += a.HorizontalChange;
				popup.VerticalOffset += a.VerticalChange;

			};
		}
		void hostControl_Unloaded(object sender, RoutedEventArgs e)
		{
			(sender as Popup).HorizontalOffset = 0;
			(sender as Popup).VerticalOffset = 0;

		}
		/// <summary>
		/// Clearing both offsets means a dragged popup opens at its normal placement again next
		/// time.
		/// </summary>
		private void hostControl_Closed(object sender, EventArgs e)
		{
			(sender as Popup).HorizontalOffset = 0;
			(sender as Popup).VerticalOffset = 0;
		}


	}
}

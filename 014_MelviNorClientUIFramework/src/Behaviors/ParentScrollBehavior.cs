/*
 * Hands mouse-wheel scrolling from a ListBox to its parent once the list's own ScrollViewer is at
 * its top or bottom, so an outer scroll area keeps moving. The preview handler marks the wheel
 * event handled and raises a new MouseWheel event on the logical parent, or on the visual parent
 * if there is none.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MelviNor.Client.UIFramework.Behaviors
{
	/// <summary>
	/// 滚动传递给父元素处理（ListView或ListBox当滚动到底部或到顶部时继续滚动，滚动事件传递给父元素处理）
	/// </summary>
	public class ParentScrollBehavior : Microsoft.Xaml.Behaviors.Behavior<ListBox>
	{
		protected override void OnAttached()
		{
			base.OnAttached();
			AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
		}

		private void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			if (!e.Handled)
			{
				var scrollViewer = GetScrollViewer();
				if (scrollViewer != null)
				{
					// Delta below 0 scrolls down and passes on at the bottom (e.g. offset 80 plus
					// viewport 20 reaches extent 100); Delta above 0 passes on only at offset 0.
					if (e.Delta < 0 && scrollViewer.VerticalOffset + scrollViewer.ViewportHeight >= scrollViewer.ExtentHeight || e.Delta > 0 && scrollViewer.VerticalOffset == 0)
					{
						e.Handled = true;
						MouseWheelEventArgs e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
						// A fresh bubbling MouseWheel event lets an outer ScrollViewer above the
						// parent receive it.
						e2.RoutedEvent = UIElement.MouseWheelEvent;
						e2.Source = sender;
						((((Control)sender).Parent ?? System.Windows.Media.VisualTreeHelper.GetParent((Control)sender)) as UIElement)?.RaiseEvent(e2);
					}
				}
			}
		}

		private ScrollViewer GetScrollViewer()
		{
			// Expects the template's first child's first child to be the ScrollViewer; any other
			// element casts to null and the wheel event is left alone.
			return System.Windows.Media.VisualTreeHelper.GetChild(System.Windows.Media.VisualTreeHelper.GetChild(AssociatedObject, 0), 0) as ScrollViewer;
		}
	}
}

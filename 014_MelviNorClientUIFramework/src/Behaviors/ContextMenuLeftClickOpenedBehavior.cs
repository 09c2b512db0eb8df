/*
 * Opens the element's ContextMenu on a left-button release, not only on the usual right click, by
 * setting IsOpen in a preview handler.
 */
using System.Windows;
using System.Windows.Input;

namespace MelviNor.Client.UIFramework.Behaviors
{
	/// <summary>
	/// 优先显示ContextMenu
	/// </summary>
	public class ContextMenuLeftClickOpenedBehavior : Microsoft.Xaml.Behaviors.Behavior<FrameworkElement>
	{
		protected override void OnAttached()
		{
			AssociatedObject.PreviewMouseLeftButtonUp += AssociatedObject_PreviewMouseLeftButtonUp;
			base.OnAttached();
		}

		protected override void OnDetaching()
		{
			AssociatedObject.PreviewMouseLeftButtonUp -= AssociatedObject_PreviewMouseLeftButtonUp;
			base.OnDetaching();
		}

		void AssociatedObject_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			var fe = sender as FrameworkElement;
			if (fe == null) return;
		
			// e.Source may be a child of fe, so the menu is placed relative to the element the
			// click actually landed on.
			fe.ContextMenu.PlacementTarget = e.Source as UIElement;
			fe.ContextMenu.IsOpen = true;

		}
	}
}

/*
 * Sizes the columns of a GridView-based ListView so that the visible columns share its ActualWidth
 * equally. Columns marked hidden get width 0, and the column-divider thumbs are disabled so users
 * cannot drag widths. Instance handlers recompute widths on Loaded, SizeChanged and
 * IsVisibleChanged. The attached ShowHideCol property, set on a GridViewColumn, copies its value
 * into IsVisibleCol and recomputes right away. To do that it finds the ListView through the
 * non-public InheritanceContext property, read by reflection.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace MelviNor.Client.UIFramework.Behaviors
{
	public class ListViewBehavior : Microsoft.Xaml.Behaviors.Behavior<ListView>
	{
		#region 显示隐藏列
		//是否显示的行为附加属性

		public static readonly DependencyProperty ShowHideColProperty =
			DependencyProperty.RegisterAttached(
			"ShowHideCol",
			typeof(bool),
			typeof(ListViewBehavior),
			   new UIPropertyMetadata(true, new PropertyChangedCallback(ShowHideColChanged)));

		/// <summary>
		/// A GridViewColumn is not in the visual tree, so its GridView, and that GridView's
		/// ListView, are reached only through this non-public link.
		/// </summary>
		private static PropertyInfo InheritanceContextProp = typeof(DependencyObject).GetProperty("InheritanceContext", BindingFlags.Instance | BindingFlags.NonPublic);

		// 为IsVisibleCol附加属性提供get和set访问器  
		public static readonly DependencyProperty IsVisibleColProperty =
			DependencyProperty.RegisterAttached(
				"IsVisibleCol",
				typeof(bool),
				typeof(ListViewBehavior),
				new UIPropertyMetadata(true));

		public static bool GetShowHideCol(DependencyObject obj)
		{
			// ShowHideCol and IsVisibleCol both default to true, so a column with neither set
			// counts as visible.
			return (bool)obj.GetValue(ShowHideColProperty);
		}

		public static void SetShowHideCol(DependencyObject obj, bool value)
		{
			obj.SetValue(ShowHideColProperty, value);
		}

		/// <summary>
		/// 是否可见
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static bool GetIsVisibleCol(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsVisibleColProperty);
		}

		public static void SetIsVisibleCol(DependencyObject obj, bool value)
		{
			obj.SetValue(IsVisibleColProperty, value);
		}


		/// <summary>
		///  ShowHideCol属性变化时触发的事件
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="e"></param>
		private static void ShowHideColChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			//获取列所在的GridView对象  
			GridView gridView = InheritanceContextProp.GetValue(obj, null) as GridView;

			//获取要操作的ListView  
			ListView myListView = gridView == null ? null : InheritanceContextProp.GetValue(gridView, null) as ListView;
			// Walks from column to GridView to ListView through InheritanceContext; if either link
			// is missing, the columns are not resized.
			gridView = myListView?.View as GridView;
			// AutoColumnsSizeChanged uses no instance state, so this static callback can call it
			// on a throwaway instance.
			ListViewBehavior behavior = new ListViewBehavior();
			//需要操作的列是通过附加属性传递的，是否隐藏  
			bool isHide = (bool)e.NewValue;
			// The new ShowHideCol value is stored unchanged as IsVisibleCol, so true keeps the
			// column in the share and false hides it.
			SetIsVisibleCol(obj, isHide);
			if (myListView != null)
			{
				behavior.AutoColumnsSizeChanged(myListView);
			}
		}
		#endregion


		protected override sealed void OnAttached()
		{
			base.OnAttached();
			ListView view = AssociatedObject;
			view.Loaded += Loaded;
			view.SizeChanged += SizeChanged;
			view.IsVisibleChanged += VisibleChanged;
		}

		private void VisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			ListView view = sender as ListView;
			AutoColumnsSizeChanged(view);
		}

		protected override sealed void OnDetaching()
		{
			base.OnDetaching();
			ListView view = AssociatedObject;
			view.Loaded -= Loaded;
			view.SizeChanged -= SizeChanged;
			view.IsVisibleChanged -= VisibleChanged;
		}

		private void Loaded(object sender, RoutedEventArgs e)
		{
			ListView view = sender as ListView;
			// Thumbs are searched only on Loaded, once the header template has produced them.
			DisableResizePointer(view);
			AutoColumnsSizeChanged(view);
		}

		private void SizeChanged(object sender, SizeChangedEventArgs e)
		{
			ListView view = sender as ListView;
			AutoColumnsSizeChanged(view);
		}

		/// <summary>
		/// 自动调整列
		/// </summary>
		/// <param name="view"></param>
		private void AutoColumnsSizeChanged(ListView view)
		{
			if (view == null) return;
			GridView gridView = view.View as GridView;
			double totalWidth = 0d;
			// Starts from the full column count; e.g. 4 columns with 1 hidden leaves 3 shares.
			int curColumns = gridView.Columns.Count;
			foreach (GridViewColumn item in gridView.Columns)
			{
				if (GetIsVisibleCol(item) == false)
				{
					// Each hidden column reduces the number of shares.
					curColumns -= 1;
				}
			}
			// This holds the width of one column; e.g. ActualWidth 600 with 3 visible columns
			// gives 200 each.
			totalWidth = view.ActualWidth / curColumns;
			// Skips resizing while ActualWidth is 0, before layout, since the quotient is not
			// above zero then, and when no column is visible.
			if (curColumns > 0 && (totalWidth / curColumns) > 0)
			{
				foreach (GridViewColumn item in gridView.Columns)
				{
					if (GetIsVisibleCol(item) == false)
					{
						// Width 0 hides the column but keeps it in Columns, so setting ShowHideCol
						// back to true brings it back.
						item.Width = 0;
						continue;
					}
					// Every visible column gets the same width, and any width set elsewhere is
					// overwritten on each pass.
					item.Width = totalWidth;
				}
			}
		}


		// Recursively search for a ListViewItem's column divider thumbs then disable them
		private void DisableResizePointer(DependencyObject start)
		{
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(start); ++i)
			{
				Visual visual = VisualTreeHelper.GetChild(start, i) as Visual;
				Thumb thumb = visual as Thumb;
				// Only thumbs inside a GridViewColumnHeader count as dividers; other thumbs, such
				// as scroll-bar thumbs, stay usable.
				if (thumb != null && FindParentColumn(thumb) != null)
				{
					thumb.IsHitTestVisible = false;
				}
				DisableResizePointer(visual as DependencyObject);
			}
		}

		// Find parent column of the column divider thumb
		private GridViewColumn FindParentColumn(DependencyObject element)
		{
			while (element != null)
			{
				GridViewColumnHeader header = element as GridViewColumnHeader;
				if (header != null)
				{
					// A header with no Column yields null here, and the caller then leaves that
					// thumb enabled.
					return header.Column;
				}
				element = VisualTreeHelper.GetParent(element);
			}
			return null;
		}
	}
}

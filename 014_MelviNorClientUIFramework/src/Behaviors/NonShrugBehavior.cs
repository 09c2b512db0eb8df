/*
 * Marks ManipulationBoundaryFeedback handled on the attached element, so touch panning that hits a
 * bound does not make WPF shift the window as feedback.
 */
using System.Windows;
using System.Windows.Input;

namespace MelviNor.Client.UIFramework.Behaviors
{
	/// <summary>
	/// 边界撞击阴影行为（以及滚动条在边界撞击时显示边界线）
	/// </summary>
	public class NonShrugBehavior : Microsoft.Xaml.Behaviors.Behavior<UIElement>
	{
		protected override void OnAttached()
		{
			AssociatedObject.ManipulationBoundaryFeedback += AssociatedObject_ManipulationBoundaryFeedback;
		}

		void AssociatedObject_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
		{
			e.Handled = true;
		}

		protected override void OnDetaching()
		{
			AssociatedObject.ManipulationBoundaryFeedback -= AssociatedObject_ManipulationBoundaryFeedback;
		}
	}
}

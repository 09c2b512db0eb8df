/*
 * When its trigger fires, writes the bindable Value onto the target TappableGrid's
 * IsTapCommandCanceled flag, which the grid's tap timer checks before running TapCommand.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;

namespace MelviNor.Client.Desktop.Application.Controls
{
	public class SetTapableGridTapCommandCanceledAction : TargetedTriggerAction<FrameworkElement>
	{
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
			nameof(Value),
			typeof(bool),
			typeof(SetTapableGridTapCommandCanceledAction),
			new PropertyMetadata(false));

		public bool Value
		{
			get => (bool)GetValue(ValueProperty);
			set => SetValue(ValueProperty, value);
		}

		protected override void Invoke(object parameter)
		{
			// The target must be a TappableGrid. Any other element makes this cast throw.
			var item = (TappableGrid)TargetObject;

			item.IsTapCommandCanceled = Value;
		}
	}
}

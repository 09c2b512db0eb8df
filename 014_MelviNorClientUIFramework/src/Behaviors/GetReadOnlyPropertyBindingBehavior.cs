/*
 * Copies the value of a dependency property that can only be bound one way from the element into a
 * two-way bound view-model property. ReadOnlyDependencyProperty receives the element's value
 * through a binding, and its change callback writes each new value into ViewModelProperty. That
 * property's binding then pushes the value on.
 */
using System.Windows;

namespace MelviNor.Client.UIFramework.Behaviors
{
	public class GetReadOnlyPropertyBindingBehavior : Microsoft.Xaml.Behaviors.Behavior<UIElement>
	{
		public object ReadOnlyDependencyProperty
		{
			get { return (object)GetValue(ReadOnlyDependencyPropertyProperty); }
			set { SetValue(ReadOnlyDependencyPropertyProperty, value); }
		}


		public static readonly DependencyProperty ReadOnlyDependencyPropertyProperty =
			DependencyProperty.Register("ReadOnlyDependencyProperty",
										typeof(object),
										typeof(GetReadOnlyPropertyBindingBehavior),
										new PropertyMetadata(null, OnReadOnlyDependencyPropertyPropertyChanged));

		/// <summary>
		/// Runs on every change of the incoming value, including the first bound value, and copies
		/// it straight across.
		/// </summary>
		private static void OnReadOnlyDependencyPropertyPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			(obj as GetReadOnlyPropertyBindingBehavior).ViewModelProperty = e.NewValue;
		}



		public object ViewModelProperty
		{
			get { return (object)GetValue(ViewModelPropertyProperty); }
			set { SetValue(ViewModelPropertyProperty, value); }
		}


		/// <summary>
		/// BindsTwoWayByDefault lets a plain {Binding} on ViewModelProperty write copied values to
		/// its source without naming a Mode.
		/// </summary>
		public static readonly DependencyProperty ViewModelPropertyProperty =
			DependencyProperty.Register("ViewModelProperty",
										typeof(object),
										typeof(GetReadOnlyPropertyBindingBehavior),
										new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

	}
}

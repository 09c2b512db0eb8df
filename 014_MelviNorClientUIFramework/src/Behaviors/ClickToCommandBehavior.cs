/*
 * Lets any UIElement run a bound ICommand when the left mouse button is released over it, passing
 * CommandParameter. Command and CommandParameter are dependency properties, so both can be bound
 * in XAML. OnAttached hooks the release handler and OnDetaching unhooks it. The handler asks
 * CanExecute before it calls Execute, so a command that reports false is never run.
 */
using System.Windows;
using System.Windows.Input;

namespace MelviNor.Client.UIFramework.Behaviors
{
	public class ClickToCommandBehavior : Microsoft.Xaml.Behaviors.Behavior<UIElement>
	{
		public static readonly DependencyProperty CommandProperty =
			DependencyProperty.Register("Command", typeof(ICommand),
										typeof(ClickToCommandBehavior),
										new PropertyMetadata(null));

		public static readonly DependencyProperty CommandParameterProperty =
			DependencyProperty.Register("CommandParameter", typeof(object),
										typeof(ClickToCommandBehavior),
										new PropertyMetadata(null));

		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}
		public object CommandParameter
		{
			get { return GetValue(CommandParameterProperty); }
			set { SetValue(CommandParameterProperty, value); }
		}

		protected override void OnAttached()
		{
			this.AssociatedObject.MouseLeftButtonUp += new MouseButtonEventHandler(AssociatedObject_MouseLeftButtonUp);
		}

		private void AssociatedObject_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (this.Command.CanExecute(this.CommandParameter))
			{
				this.Command.Execute(this.CommandParameter);
			}
		}


		protected override void OnDetaching()
		{
			// A new delegate built over the same instance method compares equal to the one added
			// in OnAttached, so this removes it.
			this.AssociatedObject.MouseLeftButtonUp -= new MouseButtonEventHandler(AssociatedObject_MouseLeftButtonUp);
		}
	}
}

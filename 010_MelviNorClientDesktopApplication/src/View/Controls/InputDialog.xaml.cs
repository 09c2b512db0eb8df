/*
 * Shows a text-input dialog that exposes the supplied InputOption and completes
 * WaitForButtonPressAsync with Affirmative or Negative. Each call builds a new
 * TaskCompletionSource. The first button click, or Enter press on a button or in the input box,
 * removes every handler and completes the task.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
	/// <summary>
	/// Interaction logic for InputDialog.xaml
	/// </summary>
	public partial class InputDialog : BaseMessageDialog
	{
		public InputOption InputOption
		{
			get;
			private set;
		}

		public InputDialog(TOWindow owningWindow, InputOption inputOption)
			: base(owningWindow, new MetroDialogSettings())
		{
			// Assigned before InitializeComponent because the property raises no change
			// notification, so the XAML sees the value while it loads.
			this.InputOption = inputOption;
			InitializeComponent();
		}

		public override Task<MessageDialogResult> WaitForButtonPressAsync()
		{
			Dispatcher.BeginInvoke(new Action(() =>
			{
				this.Focus();
				// The input box, not a button, gets the initial focus so typing can start at once.
				InputBox.Focus();
			}));

			var tcs = new TaskCompletionSource<MessageDialogResult>();

			RoutedEventHandler cancelHandler = null, okHandler = null;
			KeyEventHandler cancelKeyHandler = null, okKeyHandler = null;
			Action cleanUpHandlers = () =>
			{
				this.PART_CancelButton.Click -= cancelHandler;
				this.PART_OkButton.Click -= okHandler;
				this.PART_CancelButton.KeyDown -= cancelKeyHandler;
				this.PART_OkButton.KeyDown -= okKeyHandler;
				this.InputBox.KeyDown -= okKeyHandler;
			};


			cancelKeyHandler = (s, e) =>
			{
				if (e.Key == Key.Enter)
				{
					cleanUpHandlers();
					tcs.TrySetResult(MessageDialogResult.Negative);
				}
			};

			okKeyHandler = (s, e) =>
			{
				if (e.Key == Key.Enter)
				{
					cleanUpHandlers();
					tcs.TrySetResult(MessageDialogResult.Affirmative);
				}
			};

			cancelHandler = (s, e) =>
				{
					cleanUpHandlers();
					tcs.TrySetResult(MessageDialogResult.Negative);
					e.Handled = true;
				};

			okHandler = (s, e) =>
				{
					cleanUpHandlers();
					tcs.TrySetResult(MessageDialogResult.Affirmative);
					e.Handled = true;
				};


			this.PART_CancelButton.KeyDown += cancelKeyHandler;
			this.PART_OkButton.KeyDown += okKeyHandler;
			this.PART_CancelButton.Click += cancelHandler;
			this.PART_OkButton.Click += okHandler;
			// Shares okKeyHandler, so Enter in the input box completes with Affirmative just like
			// OK. cleanUpHandlers also removes it from InputBox.
			this.InputBox.KeyDown += okKeyHandler;
			return tcs.Task;
		}
	}
}

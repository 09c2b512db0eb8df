/*
 * Asks how to leave through Cancel, Leave, End and end-and-delete buttons, reporting the choice as
 * a LeaveDialogResult. The handlers are attached once in the constructor. The TaskCompletionSource
 * is a field created with the instance, so WaitForButtonPressAsync only sets focus and returns
 * that task. A Click, or Enter on a focused button, detaches every handler and completes the task
 * with that button's result. A forced close through OnRequestForceClosed completes it as Cancel.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
	/// <summary>
	/// Interaction logic for LeaveConfirmDialog.xaml
	/// </summary>
	public partial class LeaveConfirmDialog : BaseLeaveDialog
	{
		/// <summary>
		/// 是否顯示「結束並刪除」的選項
		/// </summary>
		public bool ShowConfirmEndAndDelete
		{
			get
			{
				return (bool)GetValue(ShowConfirmEndAndDeleteProperty);
			}
			set
			{
				SetValue(ShowConfirmEndAndDeleteProperty, value);
			}
		}

		/// <summary>
		/// Registered as a dependency property defaulting to true, so XAML can bind to it.
		/// </summary>
		public static readonly DependencyProperty ShowConfirmEndAndDeleteProperty
= DependencyProperty.Register(
	nameof(ShowConfirmEndAndDelete), typeof(bool),
	typeof(LeaveConfirmDialog),
	new PropertyMetadata(true)
);

		public LeaveConfirmDialog(TOWindow parentWindow)
			: base(parentWindow, new MetroDialogSettings() { AnimateShow = true, AnimateHide = false })
		{
			InitializeComponent();

			// Wired here rather than in WaitForButtonPressAsync, so a choice made before that call
			// still completes the shared task.
			CreateHandlers();
		}

		/// <summary>
		/// Removes all nine subscriptions. Every handler calls this before setting a result, so
		/// only the first choice reaches the task.
		/// </summary>
		private void cleanUpHandlers()
		{
			this.PART_CancelButton.KeyDown -= PART_CancelButton_KeyDown;
			this.PART_LeaveButton.KeyDown -= PART_LeaveButton_KeyDown;
			this.PART_EndButton.KeyDown -= PART_EndButton_KeyDown;
			this.PART_EndAndDeleteButton.KeyDown -= PART_EndAndDeleteButton_KeyDown;

			this.PART_CancelButton.Click -= PART_CancelButton_Click;
			this.PART_LeaveButton.Click -= PART_LeaveButton_Click;
			this.PART_EndButton.Click -= PART_EndButton_Click;
			this.PART_EndAndDeleteButton.Click -= PART_EndAndDeleteButton_Click;

			this.OnRequestForceClosed -= LeaveConfirmDialog_OnRequestForceClosed;

		}

		private void CreateHandlers()
		{
			this.PART_CancelButton.KeyDown += PART_CancelButton_KeyDown;
			this.PART_LeaveButton.KeyDown += PART_LeaveButton_KeyDown;
			this.PART_EndButton.KeyDown += PART_EndButton_KeyDown;
			this.PART_EndAndDeleteButton.KeyDown += PART_EndAndDeleteButton_KeyDown;

			this.PART_CancelButton.Click += PART_CancelButton_Click;
			this.PART_LeaveButton.Click += PART_LeaveButton_Click;
			this.PART_EndButton.Click += PART_EndButton_Click;
			this.PART_EndAndDeleteButton.Click += PART_EndAndDeleteButton_Click;

			this.OnRequestForceClosed += LeaveConfirmDialog_OnRequestForceClosed;
		}

		/// <summary>
		/// Enter is handled separately from Click. The result matches whichever button had keyboard
		/// focus.
		/// </summary>
		private void PART_CancelButton_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
			{
				cleanUpHandlers();
				tcs.TrySetResult(LeaveDialogResult.Cancel);
			}
		}

		private void PART_LeaveButton_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
			{
				cleanUpHandlers();
				tcs.TrySetResult(LeaveDialogResult.Leave);
			}
		}

		private void PART_EndButton_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
			{
				cleanUpHandlers();
				tcs.TrySetResult(LeaveDialogResult.End);
			}
		}

		private void PART_EndAndDeleteButton_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
			{
				cleanUpHandlers();
				tcs.TrySetResult(LeaveDialogResult.EndAndDelete);
			}
		}

		private void PART_CancelButton_Click(object sender, RoutedEventArgs e)
		{
			cleanUpHandlers();
			tcs.TrySetResult(LeaveDialogResult.Cancel);
			e.Handled = true;
		}

		private void PART_LeaveButton_Click(object sender, RoutedEventArgs e)
		{
			cleanUpHandlers();
			tcs.TrySetResult(LeaveDialogResult.Leave);
			e.Handled = true;
		}

		private void PART_EndButton_Click(object sender, RoutedEventArgs e)
		{
			cleanUpHandlers();
			tcs.TrySetResult(LeaveDialogResult.End);
			e.Handled = true;
		}

		private void PART_EndAndDeleteButton_Click(object sender, RoutedEventArgs e)
		{
			cleanUpHandlers();
			tcs.TrySetResult(LeaveDialogResult.EndAndDelete);
			e.Handled = true;
		}

		/// <summary>
		/// A forced close gives the same result as the Cancel button.
		/// </summary>
		private void LeaveConfirmDialog_OnRequestForceClosed(object sender, MessageDialogResult e)
		{
			cleanUpHandlers();
			tcs.TrySetResult(LeaveDialogResult.Cancel);
		}

		/// <summary>
		/// Created once per dialog instance, so after it completes, any later call to
		/// WaitForButtonPressAsync returns the same completed task.
		/// </summary>
		TaskCompletionSource<LeaveDialogResult> tcs = new TaskCompletionSource<LeaveDialogResult>();

		public override Task<LeaveDialogResult> WaitForButtonPressAsync()
		{
			Dispatcher.BeginInvoke(new Action(() =>
			{
				this.Focus();
				// Cancel gets the initial focus, so pressing Enter right after opening chooses
				// Cancel.
				this.PART_CancelButton.Focus();
			}));

			return tcs.Task;
		}
	}
}

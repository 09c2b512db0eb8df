/*
 * Asks whether to send mail to all participants, only updated participants, or nobody, or to
 * cancel, and returns the choice as a MessageDialogResult. Each call to WaitForButtonPressAsync
 * creates a new TaskCompletionSource and attaches Click and KeyDown handlers to the four buttons.
 * The first handler to fire removes all eight and completes the task. Clicks map to
 * AllParticipant, UpdatedParticipant, DoNotSend and Cancel, while Enter on any of the buttons
 * completes with Negative.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
	/// <summary>
	/// MailRecipientDialog.xaml 的互動邏輯
	/// </summary>
	public partial class MailRecipientDialog : BaseMessageDialog
	{
		public MailRecipientDialog(TOWindow owningWindow)
			: base(owningWindow, new MetroDialogSettings() { AnimateShow = true, AnimateHide = false })
		{
			InitializeComponent();
		}

		public override Task<MessageDialogResult> WaitForButtonPressAsync()
		{
			Dispatcher.BeginInvoke(new Action(() =>
			{
				this.Focus();
				// The only-updated-participants button gets the initial focus.
				PART_OnlyUpdatedParticipant.Focus();
			}));

			var tcs = new TaskCompletionSource<MessageDialogResult>();

			// These start as null so the cleanup lambda can capture them before assignment and
			// later remove the exact delegates that were added.
			RoutedEventHandler allParticipantHandler = null, onlyUpdatedParticipantHandler = null, doNotSendHandler = null, cancelHandler = null;
			KeyEventHandler allParticipantKeyHandler = null, onlyUpdatedParticipantKeyHandler = null, doNotSendKeyHandler = null, cancelKeyHandler = null;
			Action cleanUpHandlers = () =>
			{
				this.PART_AllParticipants.Click -= allParticipantHandler;
				this.PART_OnlyUpdatedParticipant.Click -= onlyUpdatedParticipantHandler;
				this.PART_DoNotSend.Click -= doNotSendHandler;
				this.PART_Cancel.Click -= cancelHandler;
				this.PART_AllParticipants.KeyDown -= allParticipantKeyHandler;
				this.PART_OnlyUpdatedParticipant.KeyDown -= onlyUpdatedParticipantKeyHandler;
				this.PART_DoNotSend.KeyDown -= doNotSendKeyHandler;
				this.PART_Cancel.KeyDown -= cancelKeyHandler;
			};

			allParticipantHandler = (s, e) =>
			{
				cleanUpHandlers();
				tcs.TrySetResult(MessageDialogResult.AllParticipant);
				// Marking the click handled stops it from bubbling further up the element tree.
				e.Handled = true;
			};

			onlyUpdatedParticipantHandler = (s, e) =>
			{
				cleanUpHandlers();
				tcs.TrySetResult(MessageDialogResult.UpdatedParticipant);
				e.Handled = true;
			};

			doNotSendHandler = (s, e) =>
			{
				cleanUpHandlers();
				tcs.TrySetResult(MessageDialogResult.DoNotSend);
				e.Handled = true;
			};

			cancelHandler = (s, e) =>
			{
				cleanUpHandlers();
				tcs.TrySetResult(MessageDialogResult.Cancel);
				e.Handled = true;
			};

			// Enter on any of the four buttons gives Negative rather than that button's click
			// result, so callers see five possible results.
			allParticipantKeyHandler = (s, e) =>
			{
				if (e.Key == Key.Enter)
				{
					cleanUpHandlers();
					tcs.TrySetResult(MessageDialogResult.Negative);
				}
			};

			onlyUpdatedParticipantKeyHandler = (s, e) =>
			{
				if (e.Key == Key.Enter)
				{
					cleanUpHandlers();
					tcs.TrySetResult(MessageDialogResult.Negative);
				}
			};

			doNotSendKeyHandler = (s, e) =>
			{
				if (e.Key == Key.Enter)
				{
					cleanUpHandlers();
					tcs.TrySetResult(MessageDialogResult.Negative);
				}
			};

			cancelKeyHandler = (s, e) =>
			{
				if (e.Key == Key.Enter)
				{
					cleanUpHandlers();
					tcs.TrySetResult(MessageDialogResult.Negative);
				}
			};

			this.PART_AllParticipants.Click += allParticipantHandler;
			this.PART_OnlyUpdatedParticipant.Click += onlyUpdatedParticipantHandler;
			this.PART_DoNotSend.Click += doNotSendHandler;
			this.PART_Cancel.Click += cancelHandler;
			this.PART_AllParticipants.KeyDown += allParticipantKeyHandler;
			this.PART_OnlyUpdatedParticipant.KeyDown += onlyUpdatedParticipantKeyHandler;
			this.PART_DoNotSend.KeyDown += doNotSendKeyHandler;
			this.PART_Cancel.KeyDown += cancelKeyHandler;
			// The task stays pending until one of the eight handlers runs.
			return tcs.Task;
		}
	}
}

/*
 * Defines per-item export settings and a dialog that lists them and reports whether the user
 * confirmed. The dialog reads its options from an ExportOptionDialogViewModel data context.
 * WaitForButtonPressAsync attaches Click and Enter-key handlers to the OK and Cancel buttons, all
 * sharing one TaskCompletionSource. Whichever handler fires first removes all four handlers and
 * completes the task: Affirmative for OK, Negative for Cancel. On a later dispatcher pass, the OK
 * button's command is bound to the view model's OKCommand.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
	/// <summary>
	/// Settings holder made only of auto-properties, so it raises no change notification when a
	/// value is set.
	/// </summary>
	public class ExportOption
	{
		public string Name
		{
			get;
			set;
		}

		public string ThumbnailUrl
		{
			get;
			set;
		}

		public bool ShowShareNoteOption
		{
			get;
			set;
		}

		public bool IncludeShareNote
		{
			get;
			set;
		}

		public bool ShowPrivateNoteOption
		{
			get;
			set;
		}

		public bool IncludePrivateNote
		{
			get;
			set;
		}

        public object Tag
        {
            get;
            set;
        }

        /// <summary>
        /// 是否開啟匯出選項
        /// </summary>
        public bool AllowExport { get; set; }

		public bool CanExport
        {
            get;
            set;
        }

    }

	/// <summary>
	/// Interaction logic for ExportOptionDialog.xaml
	/// </summary>
	public partial class ExportOptionDialog : BaseMessageDialog
	{
		/// <summary>
		/// Returns a new empty list, not null, when the data context is missing or is another type.
		/// </summary>
		public IEnumerable<ExportOption> Options
		{
			get
			{
				if (this.DataContext is ExportOptionDialogViewModel)
				{
					return (this.DataContext as ExportOptionDialogViewModel).Options;
				}
				return new List<ExportOption>();
			}
		}

		public ExportOptionDialog(TOWindow owningWindow)
			: base(owningWindow, new MetroDialogSettings())
		{
			InitializeComponent();
		}

		public override Task<MessageDialogResult> WaitForButtonPressAsync()
		{
			// Queued on the dispatcher so focus is set after this call returns, with OK receiving
			// the initial keyboard focus.
			Dispatcher.BeginInvoke(new Action(() =>
			{
				this.Focus();
				PART_OkButton.Focus();
			}));

			var tcs = new TaskCompletionSource<MessageDialogResult>();

			// Declared as null first so cleanUpHandlers can capture these variables before the
			// lambdas are assigned, and later remove the exact delegates that were added.
			RoutedEventHandler cancelHandler = null, okHandler = null;
			KeyEventHandler cancelKeyHandler = null, okKeyHandler = null;
			Action cleanUpHandlers = () =>
			{
				this.PART_CancelButton.Click -= cancelHandler;
				this.PART_OkButton.Click -= okHandler;
				this.PART_CancelButton.KeyDown -= cancelKeyHandler;
				this.PART_OkButton.KeyDown -= okKeyHandler;
			};


			cancelKeyHandler = (s, e) =>
					{
						if (e.Key == Key.Enter)
						{
							// Handlers are removed before completing, so later presses cannot
							// reach this task. TrySetResult ignores any second completion.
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
			// Set after the Click handler is attached, so an OK click can run the view model's
			// command as well as completing the task through okHandler.
			Dispatcher.BeginInvoke(new Action(() =>
			{
				if (this.DataContext != null)
				{
					this.PART_OkButton.Command = (this.DataContext as ExportOptionDialogViewModel).OKCommand;
				}
			}));

			return tcs.Task;
		}
	}
}

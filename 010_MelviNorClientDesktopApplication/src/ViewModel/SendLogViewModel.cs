/*
 * Collects the client's log files from the Logs folder beside the executing assembly, zips them
 * and uploads the archive with the user's issue details. The user is then shown the case number
 * that comes back. The send command checks the issue time, shows a progress dialog, copies
 * matching files into a timestamped folder on a worker task, zips that folder and sends it through
 * the API service. The temporary folder and zip are removed on both success and failure. A picker
 * dialog edits ClientLog.IssueOccurred, and cancel closes the view.
 */
namespace MelviNor.Client.Desktop.Application.ViewModel
{
	using System;
	using System.IO;
	using System.IO.Compression;
	using System.Reflection;
	using System.Threading.Tasks;
	using System.Windows;
	using System.Windows.Input;
	using MelviNor.Client.Desktop.Application.Model.Data;
	using MelviNor.Client.Desktop.Application.Model.Repository;
	using Resources;
	using MelviNor.Client.UIFramework;
	using MelviNor.Client.UIFramework.View.Controls;
	using MelviNor.Client.UIFramework.View.Controls.Dialogs;
	using MelviNor.Client.RestApiClient;
	using MetaData = MelviNor.Client.RestApiClient.MetaData;
	using MelviNor.Utilities;

	class SendLogViewModel: SubViewModel
	{
		private IAPIService apiService;
		private ClientLog clientLog;
		/// <summary>
		/// Shared by every send; it turns off the show and hide animations of the progress dialog.
		/// </summary>
		private static readonly MetroDialogSettings progressDialogSettings = new MetroDialogSettings()
		{
			AnimateHide = false,
			AnimateShow = false
		};
		private ICommand pickLogOccurTimeCommand;
		private ICommand sendLogCommand;
		private ICommand cancelCommand;

		public ClientLog ClientLog
		{
			get => clientLog;
			set
			{
				clientLog = value;
				// Raising the change here lets bindings to the log's fields refresh when a whole
				// new instance is assigned.
				OnPropertyChanged(nameof(ClientLog));
			}
		}

		public SendLogViewModel(IRepository repo)
		{
			apiService = repo.ApiService;
			// DeviceType is filled from the local config's user agent before the user edits the
			// other fields.
			ClientLog = new ClientLog()
			{
				DeviceType = repo.LocalConfig.UserAgent
			};
		}

		public ICommand PickLogOccurTimeCommand
		{
			get
			{
				// Each command is built on first access and cached, so every later read returns
				// the same instance.
				return pickLogOccurTimeCommand ?? (pickLogOccurTimeCommand = new RelayCommand(async p =>
				{
					await PickLogOccurTime();
				}));
			}
		}

		public ICommand SendLogCommand
		{
			get
			{
				return sendLogCommand ?? (sendLogCommand = new RelayCommand(async p =>
				{
					Exception error = null;
					ProgressDialogController progress = null;
					// Both the working folder and the zip sit beside the assembly's folder, and
					// their names carry the date and time to the second.
					var logSourcePath = Directory.GetParent(Assembly.GetExecutingAssembly().Location) + "\\Logs";
					var logOutputPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location) + "\\Logs_" + DateTime.Now.ToString("yyyy-MM-dd@HHmmss");
					var logZippedPath = logOutputPath + ".zip";

					// A rejected issue time stops the send before any dialog or file is created,
					// so nothing needs cleaning up.
					if(ClientLog.HasIssueOccurredError)
					{
						await DialogManager.ShowMessageAsync(MelviNor.Client.Desktop.Application.Resources.Strings.ClientLogErrorTime);
						return;
					}

					try
					{
						progress = await DialogManager.ShowProgressAsync(MelviNor.Client.Desktop.Application.Resources.Strings.ClientLogSendingLogs,
						                                                 MelviNor.Client.Desktop.Application.Resources.Strings.PLEASE_WAIT,
						                                                 false, null, progressDialogSettings);

						// Copying and zipping run off the UI thread while the progress dialog
						// shows. The patterns match log.txt, its rollovers numbered with one or
						// two digits, and timestamped VideoStatistics and VmLog files.
						await Task.Factory.StartNew(() =>
						{
							// Copy files to a output directory
							var patterns = new string[]
							{
								"^log.txt$", "^log.txt.\\d{1,2}$", @"^VideoStatistics_\d{8}_\d{6}\.log$",
								"^VmLog_\\d{8}_\\d{6}\\.log$"
							};
							IOHelper.CopyFilesInDirectoryMatchPattern(logSourcePath, logOutputPath, patterns);

							//Zip the output files
							ZipFile.CreateFromDirectory(logOutputPath, logZippedPath);
						});
						// The returned metadata's CaseNumber is the value shown in the
						// confirmation message.
						var clientLogMeta = await apiService.SendClientLog(logZippedPath, ClientLog.ToMeta());

						await DialogManager.ShowMessageAsync(string.Format(Strings.ClientLogLogsSentInformation,
						                                                    clientLogMeta.CaseNumber));

						// Close runs only after a successful upload and confirmation, so on
						// failure the view stays open.
						Close();
					}
					catch (Exception e)
					{
						// The exception is kept rather than shown here, so the progress dialog
						// closes before the error dialog opens.
						error = e;
					}
					finally
					{
						//Clean up
						if(Directory.Exists(logOutputPath))
						{
							// Cleanup checks existence first, because a failure can happen before
							// the folder or zip was created.
							Directory.Delete(logOutputPath, true);
						}
						if(File.Exists(logZippedPath))
						{
							File.Delete(logZippedPath);
						}
					}

					// progress stays null if showing the progress dialog itself threw.
					if(progress != null)
						await progress.CloseAsync();
					if(error != null)
						await TOErrorDialog.ShowError(Strings.ClientLogSendingLogs, error);
				}));
			}
		}
		
		public ICommand CancelCommand
		{
			get
			{
				return cancelCommand ?? (cancelCommand = new RelayCommand(p =>
				{
					Close();
				}));
			}
		}

		private async Task PickLogOccurTime()
		{
			var toWindow = Application.Current.MainWindow as TOWindow;
			var picker = CreateDateTimePickerDialog(toWindow);

			// With no time set, the current time seeds the picker and stays stored even if the
			// dialog returns nothing.
			ClientLog.IssueOccurred = ClientLog.IssueOccurred ?? DateTime.Now;
			picker.Value = (DateTime) ClientLog.IssueOccurred;

			var result = await DialogManager.ShowMessageAsync(toWindow, picker);
			// Only a non-null result overwrites the stored time.
			if(result != null)
				ClientLog.IssueOccurred = result.Value;
		}

		private static DateTimePickerDialog CreateDateTimePickerDialog(TOWindow toWindow)
		{
			return new DateTimePickerDialog(toWindow, new MetroDialogSettings()
			{
				AffirmativeButtonText = MelviNor.Client.Desktop.Application.Resources.Strings.OKButtonText,
				NegativeButtonText = MelviNor.Client.Desktop.Application.Resources.Strings.CancelButtonText
			})
			{
				SelectedBackgroundColor = System.Windows.Media.Color.FromRgb(3, 117, 178), 
				SelectedForegroundColor = System.Windows.Media.Colors.White, 
				PickerForegroundColor = System.Windows.Media.Colors.Black,
				LowlightForegroundColor = System.Windows.Media.Colors.DarkGray,
				StartDate = new DateTime(1970, 1, 1),
				EndDate = DateTime.Today.AddYears(20),
			};
		}
	}
}

/*
 * Decides after startup whether to upload the client's log files, and performs the upload. The
 * constructor runs CheckTODCrash at once, which goes on only when App.AutoSendCrashLogs holds true
 * and then follows the configured send type: upload straight away, or ask the user through a
 * notification window whose send handler starts the upload. CrashLogSend copies matching log files
 * into a timestamped folder beside the executable, zips it, sends the zip with client metadata
 * through the repository's ApiService, and then deletes both the folder and the zip. The
 * notification view model is the only state kept between calls, and OnDispose releases it.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages;

using MelviNor.Client.UIFramework;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Utilities;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class AutoSendCrashLogModel: ModelBase
    {
        private readonly IRepository repository;
        /// <summary>
        /// Set only on the AskUser prompt path, from inside the dispatcher callback. It stays null
        /// otherwise, which OnDispose checks.
        /// </summary>
        private SendCrashLogNotificationViewModel sendCrashLogNotificationVM;

        public AutoSendCrashLogModel(IRepository _repository)
        {
            this.repository = _repository;
            CheckTODCrash();
        }

        public void CheckTODCrash()
        {
            // A null flag means no decision was made, so nothing is sent. Together with the next
            // check, only a value of true continues.
            if (!App.AutoSendCrashLogs.HasValue)
                return;

            if (App.AutoSendCrashLogs.HasValue && !App.AutoSendCrashLogs.Value)
                return;

            switch (this.repository.ConfigModel.AutoCrashLogSendType)
            {
                case AutoCrashLogSendType.AutoSend:
                    App.logger.InfoFormat("AutoSendCrashLogModel: Auto Send");
                    CrashLogSend();
                    break;
                case AutoCrashLogSendType.AskUser:
                    // When the saved AutomaticSendCrashLog preference is on, the prompt is skipped
                    // and the upload is attempted directly. Otherwise the prompt is built on the
                    // UI dispatcher, because it creates view objects.
                    if (Settings.Default.AutomaticSendCrashLog)
                    {
                        App.logger.InfoFormat("AutoSendCrashLogModel: AskUser. Auto Send Next Time");
                        CrashLogSend();
                    }
                    else
                    {
                        // BeginInvoke queues the work and returns, so the constructor finishes
                        // before the prompt exists.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    // Show notification window
                                    this.sendCrashLogNotificationVM = new SendCrashLogNotificationViewModel(
                                            Strings.ClientLog_CrashedLastUse_SendLog);

                                    sendCrashLogNotificationVM.SendInvokeEvent += (s, e) =>
                                    {
                                        App.logger.InfoFormat("AutoSendCrashLogModel: AskUser: Want to send logs");
                                        CrashLogSend();
                                    };

                                    sendCrashLogNotificationVM.DontSendInvokeEvent += (s, e) =>
                                    {
                                        App.logger.InfoFormat(
                                            "AutoSendCrashLogModel: AskUser: Don't want to send logs");
                                        // Clearing the shared flag makes any later CheckTODCrash
                                        // return at its first checks.
                                        App.AutoSendCrashLogs = false;
                                    };

                                    // The window is created in a second queued callback after both
                                    // handlers are attached, so it exists only once its events are
                                    // wired.
                                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        var autoSendCrashLogNotificationWindow = new MeetingNotificationWindow(sendCrashLogNotificationVM);

                                        (System.Windows.Application.Current as App).notificationWindow.AddNotification(autoSendCrashLogNotificationWindow);
                                    }));
                                }));
                    }
                    break;
                case AutoCrashLogSendType.Disable:
                default:
                    return;
            }
        }

        /// <summary>
        /// This method is async void, so callers cannot await it. The catch below keeps any failure
        /// inside the method and writes it to the log.
        /// </summary>
        private async void CrashLogSend()
        {
            // Unless the local debug flag is set, this block returns without sending when
            // AutomaticSendCrashLog is true, or when it is false and the send type is AutoSend.
            // Outside debug mode, only a call made with AutomaticSendCrashLog false and the
            // AskUser type gets past this point.
            if (!this.repository.LocalConfig.IsAutoSendCrashLogDebug)
            {
                if (Settings.Default.AutomaticSendCrashLog) //"Always send" was checked in previous build
                {
                    App.logger.InfoFormat("AutoSendCrashLogModel: IsAutoSendCrashLogDebug=false 1");
                    return;
                }
                else if (!Settings.Default.AutomaticSendCrashLog)
                {
                    if (this.repository.ConfigModel.AutoCrashLogSendType.Equals(AutoCrashLogSendType.AutoSend))
                    {
                        App.logger.InfoFormat("AutoSendCrashLogModel: IsAutoSendCrashLogDebug=false 2");
                        return;
                    }
                }
            }

            // The flag is cleared before any file work, so a CheckTODCrash run during or after
            // this upload returns early, even if the upload fails.
            App.AutoSendCrashLogs = false;

            // Both paths sit next to the executing assembly's folder. The output name carries the
            // current local time in yyyy-MM-dd@HHmmss form, so each run to the second gets its own
            // folder and zip name.
            string logSourcePath = Directory.GetParent(Assembly.GetExecutingAssembly().Location) + @"\Logs";
            string logOutputPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location) + $@"\Logs_{DateTime.Now.ToString("yyyy-MM-dd@HHmmss")}";
            string logZippedPath = logOutputPath + ".zip";

            try
            {
                var clientLog = new ClientLog
                {
                    DeviceType = repository.LocalConfig.UserAgent,
                    IssueOccurred = DateTime.Now,
                };

                // These are written as anchored regular expressions: exactly log.txt, plus
                // VideoStatistics_ and VmLog_ files named with an 8-digit group, an underscore and
                // a 6-digit group before .log.
                var filePatternList = new string[]
                {
                    "^log.txt$",
                    @"^VideoStatistics_\d{8}_\d{6}\.log$",
                    @"^VmLog_\d{8}_\d{6}\.log$"
                };

                // Copying and zipping run on a thread-pool task, so the calling thread is not held
                // during file I/O. ZipFile.CreateFromDirectory throws if the zip path already
                // exists.
                await Task.Factory.StartNew(() =>
                {
                    IOHelper.CopyFilesInDirectoryMatchPattern(logSourcePath, logOutputPath, filePatternList);
                    ZipFile.CreateFromDirectory(logOutputPath, logZippedPath);
                });
                    
                // The upload is awaited, so the finally block deletes the zip only after the
                // upload returns or throws.
                await repository.ApiService.SendClientLog(logZippedPath, clientLog.ToMeta(true));
                App.logger.InfoFormat("Auto Send Crash Log completed");
            }
            catch (Exception ex)
            {
                // Any failure, from copying through upload, is only logged. Nothing is retried,
                // and App.AutoSendCrashLogs stays false.
                App.logger.ErrorFormat("Failed to auto send crash logs: {0} \r\n {1}", ex.Message, ex.StackTrace);
            }
            finally
            {
                // The existence checks let cleanup run even when the failure happened before the
                // folder or the zip was created.
                if (Directory.Exists(logOutputPath))
                {
                    Directory.Delete(logOutputPath, recursive: true);
                }

                if(File.Exists(logZippedPath))
                {
                    File.Delete(logZippedPath);
                }
            }
        }

        protected override void OnDispose()
        {
            // The view model exists only if the AskUser prompt was built, and it is closed before
            // it is disposed.
            if(this.sendCrashLogNotificationVM != null)
            {
                sendCrashLogNotificationVM.Close();
                sendCrashLogNotificationVM.Dispose();
            }

            base.OnDispose();
        }
    }
}

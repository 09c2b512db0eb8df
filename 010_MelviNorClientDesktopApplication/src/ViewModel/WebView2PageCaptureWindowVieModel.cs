/*
 * Drives a window that navigates a web view and captures the current page. The view model never
 * touches the browser itself: the view assigns the public delegates, and each command invokes the
 * matching delegate. After navigation or a capture, each command asks WPF to requery CanExecute so
 * the back, forward and capture buttons refresh. A capture awaits WebPageCapture and passes the
 * returned string to ImagePathNotification, toggling IsCapturing around the call so the capture
 * command is disabled while it runs.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class WebView2PageCaptureWindowVieModel : ModelBase
    {
        /// <summary>
        /// These are set from outside; when NavigateWebView2, GoBackWebView2, GoForwardWebView2 or
        /// WebPageCapture is null, its command returns without doing anything.
        /// </summary>
        public Action NavigateWebView2;
        public Action GoBackWebView2;
        public Action GoForwardWebView2;
        /// <summary>
        /// These serve as CanExecute for the back and forward commands, so those buttons are
        /// enabled according to the values these functions return.
        /// </summary>
        public Func<bool> CanGoBackWebView2;
        public Func<bool> CanGoForwardWebView2;
        public Func<Task<string>> WebPageCapture;

        /// <summary>
        /// Raised with the string returned by WebPageCapture once a capture completes without an
        /// exception.
        /// </summary>
        public event EventHandler<string> ImagePathNotification;

        private string webAddress;
        public string WebAddress
        {
            get { return this.webAddress; }
            set { this.SetProperty(ref this.webAddress, value); }
        }

        /// <summary>
        /// True from the start to the end of a capture; the capture command's CanExecute returns
        /// its negation to block overlapping captures.
        /// </summary>
        private bool isCapturing;
        public bool IsCapturing
        {
            get { return this.isCapturing; }
            set { this.SetProperty(ref this.isCapturing, value); }
        }

        private string meetingOrRoomTitle;
        public string MeetingOrRoomTitle
        {
            get { return this.meetingOrRoomTitle; }
            set { this.SetProperty(ref this.meetingOrRoomTitle, value); }
        }

        /// <summary>
        /// Stays collapsed until SetMeetingOrRoomTitle runs with fromMyContents false.
        /// </summary>
        private Visibility displayLabelVisibility = Visibility.Collapsed;
        public Visibility DisplayLabelVisibility
        {
            get { return this.displayLabelVisibility; }
            set { this.SetProperty(ref this.displayLabelVisibility, value); }
        }

        private RelayCommand pasteButtonCommand;
        public ICommand PasteButtonCommand
        {
            get
            {
                return this.pasteButtonCommand ?? (this.pasteButtonCommand = new RelayCommand(p =>
                {
                    try
                    {
                        // Non-text clipboard content leaves WebAddress unchanged, and any
                        // exception from clipboard access is logged by the catch below instead of
                        // escaping the command.
                        if (!Clipboard.ContainsText())
                        {
                            return;
                        }

                        var clipboardText = Clipboard.GetText();
                        // Line feeds, carriage returns and tabs are removed so that a multi-line
                        // copy becomes a single address; for example, text ending in CR LF loses
                        // both characters, while spaces are kept.
                        clipboardText = clipboardText.Replace("\n", string.Empty);
                        clipboardText = clipboardText.Replace("\r", string.Empty);
                        clipboardText = clipboardText.Replace("\t", string.Empty);

                        this.WebAddress = clipboardText;
                    }
                    catch (Exception ex)
                    {
                        App.logger.ErrorFormat("Failed to paste text in web address. \r\n {0} \r\n {1}", ex.Message, ex.StackTrace);
                    }
                }));
            }
        }

        private RelayCommand goButtonCommand;
        public ICommand GoButtonCommand
        {
            get
            {
                return this.goButtonCommand ?? (this.goButtonCommand = new RelayCommand(p =>
                {
                    if (this.NavigateWebView2 == null)
                    {
                        return;
                    }

                    this.NavigateWebView2();
                    // Navigation can change whether back and forward are possible, so CanExecute
                    // is requeried right after it.
                    CommandManager.InvalidateRequerySuggested();
                }));
            }
        }

        private RelayCommand captureButtonCommand;
        public ICommand CaptureButtonCommand
        {
            get
            {
                return this.captureButtonCommand ?? (this.captureButtonCommand =
                    new RelayCommand(async p =>
                    {
                        if (this.WebPageCapture == null)
                        {
                            return;
                        }

                        // Set before the await so that CanExecute, which reads this flag, blocks
                        // another capture while this one runs.
                        this.IsCapturing = true;
                        try
                        {
                            var captureImage = await this.WebPageCapture();
                            this.ImagePathNotification.RaiseEvent(this, captureImage);
                        }
                        catch (Exception ex)
                        {
                            App.logger.ErrorFormat("Failed to capture web page. \r\n {0} \r\n {1}", ex.Message, ex.StackTrace);
                        }
                        finally
                        {
                            // Capture is enabled again even if WebPageCapture or an event handler throws.
                            this.IsCapturing = false;
                            CommandManager.InvalidateRequerySuggested();
                        }
                    }, p => !this.IsCapturing));
            }
        }

        private RelayCommand goBackButtonCommand;
        public ICommand GoBackButtonCommand
        {
            get
            {
                return this.goBackButtonCommand ?? (this.goBackButtonCommand =
                    new RelayCommand(p =>
                        {
                            if (this.GoBackWebView2 == null)
                            {
                                return;
                            }

                            this.GoBackWebView2();
                            CommandManager.InvalidateRequerySuggested();
                        },
                        p => this.CanGoBackWebView2()));
            }
        }

        private RelayCommand goForwardButtonCommand;
        public ICommand GoForwardButtonCommand
        {
            get
            {
                return this.goForwardButtonCommand ?? (this.goForwardButtonCommand =
                    new RelayCommand(p =>
                        {
                            if (this.GoForwardWebView2 == null)
                            {
                                return;
                            }

                            this.GoForwardWebView2();
                            CommandManager.InvalidateRequerySuggested();
                        },
                        p => this.CanGoForwardWebView2()));
            }
        }

        public void SetMeetingOrRoomTitle(string title, bool fromMyContents = false)
        {
            // The title is inserted into the Strings.WebCapture_WV2_UploadedTo format, and the
            // label is shown only when fromMyContents is false.
            MeetingOrRoomTitle = string.Format(Strings.WebCapture_WV2_UploadedTo, title);
            DisplayLabelVisibility = fromMyContents == true ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}

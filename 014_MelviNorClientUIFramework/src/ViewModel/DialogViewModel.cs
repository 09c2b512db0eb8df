/*
 * Holds the bindable state of one dialog overlay: message, optional detail, icon, visibility of
 * the OK, Yes, No and Cancel buttons, a progress indicator, a modal flag and the dialog's own
 * visibility. ShowMessage is the core show path; the error, warning, info and question variants
 * pass it a fixed icon and buttons, while ShowInProgress and ShowNotice show no buttons. A button
 * command calls Close, which resets the content and hides the dialog, and then raises the private
 * ButtonClicked event, which hands the result to the callback registered by the latest
 * ShowMessage. showCount counts shows so that a notice's timer can tell whether it was replaced.
 */
using System;
using System.Windows;
using System.Windows.Input;
using log4net;

namespace MelviNor.Client.UIFramework.ViewModel
{
    public class DialogViewModel : ModelBase
    {
        private string message;
        private const string ERROR_IMAGE = "/UIFramework;Component/Images/error.png";
        private const string WARNING_IMAGE = "/UIFramework;Component/Images/Warning.png";
        private const string INFO_IMAGE = "/UIFramework;Component/Images/information.png";
        private const string QUESTION_IMAGE = "/UIFramework;Component/Images/Question.png";
        private const string DEFAULT_IMAGE = "/UIFramework;Component/Images/information.png";
        private string imageSource = DEFAULT_IMAGE;
        private Visibility imageVisibility = Visibility.Collapsed;
        private string detailedMessage = string.Empty;
        private bool modal = false;
        private Visibility visibility;
        private Visibility inProgressVisibility;
        private Visibility okButtonVisibility;
        private Visibility yesButtonVisibility;
        private Visibility noButtonVisibility;
        private Visibility cancelButtonVisibility;
        /// <summary>
        /// Raised by every ShowMessage and ShowInProgress call and never reset; ShowNotice compares
        /// it to detect a newer show.
        /// </summary>
        private int showCount;

        /// <summary>
        /// Starts hidden but modal; Close later clears Modal, and the next Show call sets it
        /// again.
        /// </summary>
        public DialogViewModel()
        {
            Message = string.Empty;
            Modal = true;
            Visibility = Visibility.Collapsed;
        }


        public string Message
        {
            get { return message; }
            private set
            {
                message = value;
                OnPropertyChanged("Message");
            }
        }

        public string ImageSource
        {
            get { return imageSource; }
            private set
            {
                // Null or empty means no icon: the default path is still stored so the binding
                // never sees null, and ImageVisibility collapses the image. Any other value is
                // stored and shown.
                if (string.IsNullOrEmpty(value))
                {
                    imageSource = DEFAULT_IMAGE;
                    ImageVisibility = Visibility.Collapsed;
                }
                else
                {
                    imageSource = value;
                    ImageVisibility = Visibility.Visible;
                }

                OnPropertyChanged("ImageSource");
            }
        }

        public Visibility ImageVisibility
        {
            get { return imageVisibility; }
            private set
            {
                imageVisibility = value;
                OnPropertyChanged("ImageVisibility");
            }
        }

        public string DetailedMessage
        {
            get { return detailedMessage; }
            set
            {
                // Null is stored as empty, so DetailedMessage never returns null.
                if (value == null)
                {
                    detailedMessage = string.Empty;
                }
                else
                {
                    detailedMessage = value;
                }

                OnPropertyChanged("DetailedMessage");
                // DetailVisibility is derived from DetailedMessage, so its change is announced
                // here as well.
                OnPropertyChanged("DetailVisibility");
            }
        }

        public Visibility DetailVisibility
        {
            get
            {
                if (!string.IsNullOrEmpty(DetailedMessage))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// True from every show until Close clears it.
        /// </summary>
        public bool Modal
        {
            get { return modal; }
            private set
            {
                modal = value;
                OnPropertyChanged("Modal");
            }
        }


        /// <summary>
        /// Collapsed after construction, Visible while shown and Hidden after Close, which in WPF
        /// keeps the element's layout space.
        /// </summary>
        public virtual Visibility Visibility
        {
            get { return visibility; }
            private set { visibility = value; OnPropertyChanged("Visibility"); }
        }

        public Visibility InProgressVisibility
        {
            get { return inProgressVisibility; }
            private set { inProgressVisibility = value; OnPropertyChanged("InProgressVisibility"); }
        }

        public Visibility OKButtonVisibility
        {
            get { return okButtonVisibility; }
            private set
            {
                okButtonVisibility = value;
                OnPropertyChanged("OKButtonVisibility");
            }
        }

        public Visibility YesButtonVisibility
        {
            get { return yesButtonVisibility; }
            private set
            {
                yesButtonVisibility = value;
                OnPropertyChanged("YesButtonVisibility");
            }
        }

        public Visibility NoButtonVisibility
        {
            get { return noButtonVisibility; }
            private set
            {
                noButtonVisibility = value;
                OnPropertyChanged("NoButtonVisibility");
            }
        }

        public Visibility CancelButtonVisibility
        {
            get { return cancelButtonVisibility; }
            private set
            {
                cancelButtonVisibility = value;
                OnPropertyChanged("CancelButtonVisibility");
            }
        }

        public ICommand okCommand;
        public ICommand yesCommand;
        public ICommand noCommand;
        public ICommand cancelCommand;

        /// <summary>
        /// Each command is created on first read and cached in its field. Its can-execute predicate
        /// always returns true, so the command never disables its button.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                if (okCommand == null)
                {
                    okCommand = new RelayCommand(
                        param =>
                        {
                            OnOK();
                        },
                        param => true);
                }

                return okCommand;
            }
        }

        public ICommand YesCommand
        {
            get
            {
                if (yesCommand == null)
                {
                    yesCommand = new RelayCommand(
                        param =>
                        {
                            OnYes();
                        },
                        param => true);
                }

                return yesCommand;
            }
        }
        public ICommand NoCommand
        {
            get
            {
                if (noCommand == null)
                {
                    noCommand = new RelayCommand(
                        param =>
                        {
                            OnNo();
                        },
                        param => true);
                }

                return noCommand;
            }
        }
        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new RelayCommand(
                        param =>
                        {
                            OnCancel();
                        },
                        param => true);
                }

                return cancelCommand;
            }
        }

        /// <summary>
        /// Carries the pressed button to the ButtonClicked handler.
        /// </summary>
        private class ButtonClickedEventArgs : EventArgs
        {
            public DialogResult Button { get; set; }
        }

        /// <summary>
        /// Private, so only ShowMessage attaches handlers, and each handler detaches itself when it
        /// is raised.
        /// </summary>
        private event EventHandler<ButtonClickedEventArgs> ButtonClicked;

        private void FireButtonClicked(DialogResult button)
        {
            // Reads the delegate once, so a handler that removes itself during the call does not
            // change this invocation.
            EventHandler<ButtonClickedEventArgs> handler = ButtonClicked;
            if (handler != null)
            {
                handler(this, new ButtonClickedEventArgs() { Button = button });
            }
        }

        private void OnOK()
        {
            // Close runs before the event because a callback that opens a follow-up dialog would
            // otherwise have it reset and hidden right after it appears. The same order holds for
            // Yes, No and Cancel.
            Close();

            FireButtonClicked(DialogResult.OK);
        }

        private void OnYes()
        {
            Close();

            FireButtonClicked(DialogResult.Yes);
        }

        private void OnNo()
        {
            Close();

            FireButtonClicked(DialogResult.No);
        }

        private void OnCancel()
        {
            Close();

            FireButtonClicked(DialogResult.Cancel);
        }

        /// <summary>
        /// Resets content, the modal flag and the progress indicator, then hides the dialog. It
        /// leaves the button visibilities and any registered callback as they are.
        /// </summary>
        public void Close()
        {
            Message = string.Empty;
            DetailedMessage = string.Empty;
            ImageSource = string.Empty;
            Modal = false;
            InProgressVisibility = Visibility.Collapsed;

            Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Hides all buttons and shows the progress indicator. Unlike ShowMessage it does not clear
        /// ButtonClicked, so an earlier callback stays registered.
        /// </summary>
        public virtual void ShowInProgress(string message)
        {
            ShowButtons(DialogButton.None);
            Modal = true;
            // Counting this show stops a pending notice timer from closing the progress dialog.
            showCount++;

            Message = message;

            ImageSource = null;
            DetailedMessage = null;

            InProgressVisibility = Visibility.Visible;

            Visibility = Visibility.Visible;
        }

        private Visibility GetButtonVisibility(DialogButton button, DialogButton targetButton)
        {
            // A target is shown only when button is greater than zero and contains all of
            // targetButton's bits, so a combined value shows each button whose bits it carries.
            if ((button > 0) && ((button & targetButton) == targetButton))
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        private void ShowButtons(DialogButton button)
        {
            // Every show resets all four buttons, so buttons from an earlier dialog never carry
            // over.
            OKButtonVisibility = GetButtonVisibility(button, DialogButton.OK);
            YesButtonVisibility = GetButtonVisibility(button, DialogButton.Yes);
            NoButtonVisibility = GetButtonVisibility(button, DialogButton.No);
            CancelButtonVisibility = GetButtonVisibility(button, DialogButton.Cancel);
        }

        public virtual void ShowMessage(string message, string detailedMessage = null, DialogButton button = DialogButton.None, string imageSource = null)
        {
            // Passing a null callback also clears any callback left over from an earlier show.
            ShowMessage(null, message, detailedMessage, button, imageSource);
        }

        public virtual void ShowMessage(Action<DialogResult> callback, string message, string detailedMessage = null, DialogButton button = DialogButton.None, string imageSource = null)
        {
            ShowButtons(button);
            Modal = true;
            showCount++;

            // A message replaces any progress indicator left by ShowInProgress.
            InProgressVisibility = Visibility.Collapsed;

            Message = message;
            ImageSource = imageSource;
            DetailedMessage = detailedMessage;

            Visibility = Visibility.Visible;

            // The handler removes itself before invoking, so each callback fires at most once.
            // Showing a new message without a click drops an earlier callback that has not fired.
            ButtonClicked = null;
            if (callback != null)
            {
                EventHandler<ButtonClickedEventArgs> handler = null;
                handler = (t, a) =>
                {
                    ButtonClicked -= handler;

                    callback(a.Button);
                };

                ButtonClicked += handler;
            }
        }

        public virtual void ShowError(string message, string detailedMessage = null)
        {
            ShowError(null, message, detailedMessage);
        }

        public virtual void ShowError(Action<DialogResult> callback, string message, string detailedMessage = null)
        {
            // imageSource = ERROR_IMAGE assigns the backing field and passes that value as the
            // fifth argument. ShowMessage then sets ImageSource to the same path, which makes the
            // icon visible. The warning, info and question variants work the same way.
            ShowMessage(callback, message, detailedMessage, DialogButton.OK, imageSource = ERROR_IMAGE);
        }

        public virtual void ShowWarning(string message, string detailedMessage = null)
        {
            ShowWarning(null, message, detailedMessage);
        }

        public virtual void ShowWarning(Action<DialogResult> callback, string message, string detailedMessage = null)
        {
            ShowMessage(callback, message, detailedMessage, DialogButton.OK, imageSource = WARNING_IMAGE);
        }

        public virtual void ShowInfo(string message, string detailedMessage = null)
        {
            ShowInfo(null, message, detailedMessage);
        }

        public virtual void ShowInfo(Action<DialogResult> callback, string message, string detailedMessage = null)
        {
            ShowMessage(callback, message, detailedMessage, DialogButton.OK, imageSource = INFO_IMAGE);
        }

        public virtual void ShowQuestion(Action<DialogResult> callback, string message, DialogButton buttons = DialogButton.YesNo)
        {
            // Shows Yes and No unless other buttons are given, and never shows detail text.
            ShowMessage(callback, message, null, buttons, imageSource = QUESTION_IMAGE);
        }

        public virtual void ShowNotice(string message, int noticeTime, string image = null)
        {
            // Uses the callback-free overload, so the notice has no buttons, no icon and no
            // detail, and any earlier callback is cleared.
            ShowMessage(message, null, DialogButton.None, null);

            // Each notice starts its own timer that closes the dialog only if no other message
            // replaced it meanwhile; the timer stops after the first tick.
            int shown = showCount;
            System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
            // noticeTime is in whole seconds, so 3 gives a three-second interval.
            timer.Interval = new TimeSpan(0, 0, noticeTime);
            timer.Tick += (s, e) =>
            {
                // Example: the notice makes showCount 5. If ShowError runs before the tick,
                // showCount becomes 6, so the tick leaves the error open and only stops the timer.
                if (shown == showCount)
                {
                    Close();
                }
                timer.Stop();
            };
            timer.Start();
        }
    }
}

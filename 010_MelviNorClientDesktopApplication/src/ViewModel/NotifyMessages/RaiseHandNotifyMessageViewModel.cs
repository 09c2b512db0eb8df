/*
 * Backs the notification for a participant's raise-hand request. Accept and Cancel raise their
 * events and close it, while the camera and mic buttons raise events for a listener to act on. The
 * constructor seeds the camera and mic state from the participant and builds
 * MultipleJoinParticipantArgs. After a camera or mic click the button stays disabled until
 * something re-enables it or 10 seconds pass. MicOn and CameraOn keep each button's checked state
 * in step with the state they hold.
 */
using System;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Utilities;
using System.Windows.Input;
using MelviNor.Client.UIFramework;
using System.Windows;
using System.Threading.Tasks;

namespace MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages
{
    internal class RaiseHandNotifyMessageViewModel : ParticipantBaseSystemNotifyMessageViewModel
    {
        #region Fields

        /// <summary>
        /// Public field built once in the constructor. It pairs the participant ID with the
        /// ClientID, which may be null because the constructor argument is optional.
        /// </summary>
        public MultipleJoinParticipantArgs MultipleJoinParticipantArgs;

        private ICommand accept;
        private ICommand cancel;
        private ICommand cameraButtonCommand;
        private ICommand micButtonCommand;
        private bool micOn;
        private bool cameraOn;
        private Visibility cameraAndMicButtonVisibility;
        /// <summary>
        /// The value is passed to TimeSpan.FromSeconds, so the buttons stay disabled for up to 10
        /// seconds after a click.
        /// </summary>
        private double NotificationWaitMS = 10;
        private bool isCameraButtonEnable = true;
        private bool isMicButtonEnable = true;
        private bool isCameraButtonChecked;
        private bool isMicButtonChecked;

        #endregion

        #region Events

        public event EventHandler AcceptRaiseHandRequestInvokeEvent;
        public event EventHandler CancelInvokeEvent;
        public event EventHandler CameraButtonInvokeEvent;
        public event EventHandler MicButtonInvokeEvent;

        #endregion

        #region CTOR

        /// <summary>
        /// The base constructor runs with these arguments before the body reads Participant and
        /// ClientID. CameraOn and MicOn are assigned through their setters so the checked states
        /// start out matching as well.
        /// </summary>
        public RaiseHandNotifyMessageViewModel(ParticipantBase participant, Guid? clientID = null)
            : base(participant, string.Format(Strings.Notification_RaiseHandRequestMessage, participant.User.DisplayName), false, clientID)
        {
            CameraOn = participant.CameraOn;
            MicOn = participant.MicOn;
            MultipleJoinParticipantArgs = new MultipleJoinParticipantArgs()
            {
                ParticipantID = Participant.ParticipantId,
                ClientID = ClientID
            };
        }

        #endregion

        #region ICommands

        public ICommand Accept
        {
            get
            {
                // The command is created on first read and cached. The event is raised before
                // Close is called.
                return accept ?? (accept = new RelayCommand(p =>
                {
                    EventHandlerHelper.RaiseEvent(AcceptRaiseHandRequestInvokeEvent, this);
                    this.Close();
                }));
            }
        }

        public ICommand Cancel
        {
            get
            {
                return cancel ?? (cancel = new RelayCommand(p =>
                {
                    EventHandlerHelper.RaiseEvent(CancelInvokeEvent, this);
                    this.Close();
                }));
            }
        }
        public ICommand CameraButtonCommand
        {
            get
            {
                // The checked state is first reset to the current CameraOn, so the button shows
                // that value rather than the clicked state until CameraOn is set again. The button
                // is then disabled before the event is raised, and CanExecute reports that
                // disabled state.
                return cameraButtonCommand ?? (cameraButtonCommand = new RelayCommand(async p =>
                {
                    IsCameraButtonChecked = CameraOn;
                    IsCameraButtonEnable = false;
                    EventHandlerHelper.RaiseEvent(CameraButtonInvokeEvent, this);
                    // After the delay the button is re-enabled only if nothing else has done so
                    // already. This keeps the button from staying disabled, and the check avoids a
                    // redundant set and requery.
                    await Task.Delay(TimeSpan.FromSeconds(NotificationWaitMS));
                    if (!IsCameraButtonEnable)
                    {
                        IsCameraButtonEnable = true;
                    }
                }, (p) => IsCameraButtonEnable));
            }
        }

        public ICommand MicButtonCommand
        {
            get
            {
                // The mic command follows the same flow as the camera command, using MicOn, the
                // mic enable and checked flags, and MicButtonInvokeEvent.
                return micButtonCommand ?? (micButtonCommand = new RelayCommand(async p =>
                {
                    IsMicButtonChecked = MicOn;
                    IsMicButtonEnable = false;
                    EventHandlerHelper.RaiseEvent(MicButtonInvokeEvent, this);
                    await Task.Delay(TimeSpan.FromSeconds(NotificationWaitMS));
                    if (!IsMicButtonEnable)
                    {
                        IsMicButtonEnable = true;
                    }
                }, (p) => IsMicButtonEnable));
            }
        }

        #endregion

        #region Properties

        public bool MicOn
        {
            get { return micOn; }
            // Setting MicOn also sets IsMicButtonChecked. This is how a checked state that was
            // reset on click catches up once the mic state is updated.
            set
            {
                micOn = value;
                IsMicButtonChecked = value;
                OnPropertyChanged("MicOn");
            }
        }

        public bool CameraOn
        {
            get { return cameraOn; }
            set
            {
                cameraOn = value;
                IsCameraButtonChecked = value;
                OnPropertyChanged("CameraOn");
            }
        }
        public Visibility CameraAndMicButtonVisibility
        {
            get { return cameraAndMicButtonVisibility; }
            set
            {
                cameraAndMicButtonVisibility = value;
                OnPropertyChanged("CameraAndMicButtonVisibility");
            }
        }

        /// <summary>
        /// InvalidateRequerySuggested makes WPF re-run CanExecute. Without it, the camera command's
        /// disabled state would not reach the bound control until WPF next requeries on its own.
        /// </summary>
        public bool IsCameraButtonEnable
        {
            get { return isCameraButtonEnable; }
            set
            {
                isCameraButtonEnable = value;
                OnPropertyChanged("IsCameraButtonEnable");
                CommandManager.InvalidateRequerySuggested();
            }
        }
        public bool IsMicButtonEnable
        {
            get { return isMicButtonEnable; }
            set
            {
                isMicButtonEnable = value;
                OnPropertyChanged("IsMicButtonEnable");
                CommandManager.InvalidateRequerySuggested();

            }
        }
        public bool IsCameraButtonChecked
        {
            get { return isCameraButtonChecked; }
            set
            {
                isCameraButtonChecked = value;
                OnPropertyChanged("IsCameraButtonChecked");
            }
        }
        public bool IsMicButtonChecked
        {
            get { return isMicButtonChecked; }
            set
            {
                isMicButtonChecked = value;
                OnPropertyChanged("IsMicButtonChecked");
            }
        }

        #endregion
    }

}

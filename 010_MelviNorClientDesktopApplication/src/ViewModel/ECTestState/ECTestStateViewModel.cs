/*
 * Base class for each wizard step, holding the bindable message, button-visibility and testing
 * flags and the commands the buttons bind to. Commands do not change the wizard directly. They
 * raise ECTestStateViewModelChanged with a new step built by the virtual factory methods, or they
 * raise RequestClose, and the parent view model acts on these events. Subclasses choose which
 * buttons show and override CanGotoNext, IsCanReplay and the Create methods to define their place
 * in the sequence. All steps share the one ECControlModel passed to the constructor.
 */
using System;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Utilities;
using MelviNor.Client.MultimediaDeviceControl;
using MelviNor.Client.ECManaged;

namespace MelviNor.Client.Desktop.Application.ViewModel.ECTestState
{
    public class ECTestStateViewModel : ModelBase
    {
        /// <summary>
        /// Carries the next step as its event argument; the parent installs it as the current step.
        /// </summary>
        public event EventHandler<ECTestStateViewModel> ECTestStateViewModelChanged;
        /// <summary>
        /// Asks the parent to close the wizard window.
        /// </summary>
        public event EventHandler RequestClose;
        /// <summary>
        /// Shared model; the same instance is handed to every step the wizard creates.
        /// </summary>
        protected readonly ECControlModel ecControlModel;
        public ECTestStateViewModel(ECControlModel ecControlModel)
        {
            this.ecControlModel = ecControlModel;
        }

        #region Propeties

        private string _WizardMessage;
        public string WizardMessage
        {
            get { return _WizardMessage; }
            set
            {
                // Each property below raises PropertyChanged only when its value actually changes,
                // so setting the same value again does not notify bindings.
                if (_WizardMessage != value)
                {
                    _WizardMessage = value;
                    OnPropertyChanged("WizardMessage");
                }
            }
        }

        private bool _IsShowCancelButton;
        public bool IsShowCancelButton
        {
            get { return _IsShowCancelButton; }
            set
            {
                if (_IsShowCancelButton != value)
                {
                    _IsShowCancelButton = value;
                    OnPropertyChanged("IsShowCancelButton");
                }
            }
        }

        private bool _IsShowReplayButton;
        public bool IsShowReplayButton
        {
            get { return _IsShowReplayButton; }
            set
            {
                if (_IsShowReplayButton != value)
                {
                    _IsShowReplayButton = value;
                    OnPropertyChanged("IsShowReplayButton");
                }
            }
        }


        private bool _IsShowNextButton;
        public bool IsShowNextButton
        {
            get { return _IsShowNextButton; }
            set
            {
                if (_IsShowNextButton != value)
                {
                    _IsShowNextButton = value;
                    OnPropertyChanged("IsShowNextButton");
                }
            }
        }

        private bool _IsShowPreviousButton;
        public bool IsShowPreviousButton
        {
            get { return _IsShowPreviousButton; }
            set
            {
                if (_IsShowPreviousButton != value)
                {
                    _IsShowPreviousButton = value;
                    OnPropertyChanged("IsShowPreviousButton");
                }
            }
        }

        private bool _IsShowDoneButton;
        public bool IsShowDoneButton
        {
            get { return _IsShowDoneButton; }
            set
            {
                if (_IsShowDoneButton != value)
                {
                    _IsShowDoneButton = value;
                    OnPropertyChanged("IsShowDoneButton");
                }
            }
        }

        private bool _IsShowCloseButton;
        public bool IsShowCloseButton
        {
            get { return _IsShowCloseButton; }
            set
            {
                if (_IsShowCloseButton != value)
                {
                    _IsShowCloseButton = value;
                    OnPropertyChanged("IsShowCloseButton");
                }
            }
        }

        private bool _IsSpeakerTesting;
        public bool IsSpeakerTesting
        {
            get { return _IsSpeakerTesting; }
            set
            {
                if (_IsSpeakerTesting != value)
                {
                    _IsSpeakerTesting = value;
                    OnPropertyChanged("IsSpeakerTesting");
                }
            }
        }

        private bool _IsMicTesting;
        public bool IsMicTesting
        {
            get { return _IsMicTesting; }
            set
            {
                if (_IsMicTesting != value)
                {
                    _IsMicTesting = value;
                    OnPropertyChanged("IsMicTesting");
                }
            }
        }


        private RelayCommand _ReplayCommand;
        public ICommand ReplayCommand
        {
            get
            {
                // Commands are built on first access and cached, so bindings reuse one instance
                // per step.
                if (_ReplayCommand == null)
                {
                    _ReplayCommand = new RelayCommand(
                       p =>
                        {
                            // Unmutes playback, then replays by asking for the previous step. For
                            // the speaker-test-done step that is the speaker-testing step, which
                            // the parent starts playing. The command is enabled only where
                            // IsCanReplay returns true.
                            DeviceControl.GetInstance().SetPlaybackMute(false);
                           RaiseEventECTestStateViewModelChanged(CreatePreviousECTestStateViewModel());
                        },
                        p => IsCanReplay()
                    );

                }
                return _ReplayCommand;
            }
        }

        private RelayCommand _CancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    _CancelCommand = new RelayCommand(
                        p =>
                        {
                            // Cancels the test before asking the parent to close; closing then
                            // runs ECEndTestEC through the window's OnClosed.
                            ecControlModel.CancelTestAsync();
                            EventHandlerHelper.RaiseEvent(RequestClose, this);

                        }
                    );
                }
                return _CancelCommand;
            }
        }

        private RelayCommand _NextCommand;
        public ICommand NextCommand
        {
            get
            {
                if (_NextCommand == null)
                {
                    _NextCommand = new RelayCommand(
                        p =>
                        {
                            // Gated by CanGotoNext. A step without its own
                            // CreateNextECTestStateViewModel reaches the base version, which
                            // throws NotImplementedException.
                            RaiseEventECTestStateViewModelChanged(CreateNextECTestStateViewModel());
                        },
                        p => CanGotoNext()
                    );
                }
                return _NextCommand;
            }
        }

        private RelayCommand _PreviousCommand;
        public ICommand PreviousCommand
        {
            get
            {
                if (_PreviousCommand == null)
                {
                    _PreviousCommand = new RelayCommand(
                        p =>
                        {
                            // No CanExecute is given, so steps without their own
                            // CreatePreviousECTestStateViewModel throw here.
                            RaiseEventECTestStateViewModelChanged(CreatePreviousECTestStateViewModel());
                        }
                    );
                }
                return _PreviousCommand;
            }
        }

        private RelayCommand _DoneCommand;
        public ICommand DoneCommand
        {
            get
            {
                if (_DoneCommand == null)
                {
                    _DoneCommand = new RelayCommand(
                        p =>
                        {
                            // Marks the mic test done, ends the test, then asks the parent to
                            // close. It is gated by CanGotoNext, which for the mic step means
                            // IsMicReady.
                            ecControlModel.SetTestDoneMic();   
                            ecControlModel.EndTestAsync();
                            EventHandlerHelper.RaiseEvent(RequestClose, this);

                        }
                        ,p =>
                        {
                            return CanGotoNext();
                        }
                    );
                }
                return _DoneCommand;
            }
        }

        private RelayCommand _CloseCommand;
        public ICommand CloseCommand
        {
            get
            {
                if (_CloseCommand == null)
                {
                    _CloseCommand = new RelayCommand(
                        p =>
                        {
                            // Closes without cancelling or ending the test. The canceled step is
                            // the only step that shows this button, and its test was already
                            // canceled when it was installed.
                            EventHandlerHelper.RaiseEvent(RequestClose, this);
                        }

                    );
                }
                return _CloseCommand;
            }
        }

        private RelayCommand _AutoAdjustNoiseGateCommand;
        public ICommand AutoAdjustNoiseGateCommand
        {
            get
            {
                if (_AutoAdjustNoiseGateCommand == null)
                {
                    _AutoAdjustNoiseGateCommand = new RelayCommand(
                        p =>
                        {
                            ecControlModel.StartNoiseTesting();
                        },
                        p =>
                        {
                            // Enabled only outside the three ECanS7 voice-test steps, while no
                            // noise test is running and NoiseGate is true.
                            return !IsAdjustedVoiceTesting() && ecControlModel.IsNoiseTesting == false && ecControlModel.NoiseGate ;
                        });
                }
                return _AutoAdjustNoiseGateCommand;
            }
        }

        private bool IsAdjustedVoiceTesting()
        {
            // True for any of the three ECanS7 voice-test steps; both adjustment commands use it
            // to stay disabled during a voice test.
            return ecControlModel.ECanTestStep == ECManaged.ECanTestStep.ECanS7VoiceTestNG ||
                ecControlModel.ECanTestStep == ECManaged.ECanTestStep.ECanS7VoiceTestOK ||
                ecControlModel.ECanTestStep == ECManaged.ECanTestStep.ECanS7VoiceTestStart;
        }

        private RelayCommand _AdjustedVoiceTestCommand;
        public ICommand AdjustedVoiceTestCommand
        {
            get
            {
                if (_AdjustedVoiceTestCommand == null)
                {
                    _AdjustedVoiceTestCommand = new RelayCommand(
                        p =>
                        {
                            ecControlModel.StartAdjustedVoiceTest();
                        },
                        p =>
                        {
                            // Adds a check that both mic and speaker are ready to the same
                            // voice-test and noise-test checks the noise-gate command uses.
                            return !IsAdjustedVoiceTesting() &&  ecControlModel.IsNoiseTesting == false && ecControlModel.IsMicReady && ecControlModel.IsSpeakerReady;
                        });
                }
                return _AdjustedVoiceTestCommand;
            }
        }

        #endregion


        /// <summary>
        /// The default disables ReplayCommand; only the speaker-test-done step overrides it.
        /// </summary>
        public virtual bool IsCanReplay()
        {
            return false;
        }

        public void RaiseEventECTestStateViewModelChanged(ECTestStateViewModel stateViewModel)
        {
            // Passes this step as sender and the new step as the argument.
            EventHandlerHelper.RaiseEvent(ECTestStateViewModelChanged, this, stateViewModel);
        }

        /// <summary>
        /// The default enables Next and Done; both speaker steps and the mic step narrow this to
        /// device readiness.
        /// </summary>
        public virtual bool CanGotoNext()
        {
            return true;
        }

        /** for subclass. Before the subclass override this method,
         *  the caller wrong calls this instance instead of subclas.
         */
        public virtual ECTestStateViewModel CreateNextECTestStateViewModel()
        {
            throw new NotImplementedException("CreateNextECTestStateViewModel()");
        }
        public virtual ECTestStateViewModel CreatePreviousECTestStateViewModel()
        {
            // Reached by both PreviousCommand and ReplayCommand.
            throw new NotImplementedException("CreatePreviousECTestStateViewModel()");
        }

        public virtual ECTestStateCanceledViewModel CreateCanceledViewModelForCancelButton()
        {
            // Builds a canceled step with the standard cancel message, the same one the mic step
            // uses for a model-requested cancel.
            return new ECTestStateCanceledViewModel(Strings.ECView_CancelWizard, ecControlModel);
        }
    }
}

/*
 * Coordinates the test wizard by owning the dialog window and the current step view model, which
 * it swaps for each next step. Each step raises ECTestStateViewModelChanged with its successor.
 * UpateECTestStateViewModel installs that successor and starts the matching device action on the
 * shared ECControlModel. When a step raises RequestClose, CloseECWindow closes the window, and the
 * window's OnClosed then calls ECEndTestEC, which hands the current step to the model before
 * clearing it. ECStart, called by the window once it has loaded, creates the first step.
 */
using System;
using System.Windows;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.ViewModel.ECTestState;
using MelviNor.Client.MultimediaDeviceControl;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;
using System.ComponentModel;
using System.Linq.Expressions;
using MelviNor.Client.Desktop.Application.Resources;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    public class ECControlViewModel : ModelBase
    {
        #region Properties

        public ECControlModel ECControlModel
        {
            get; private set;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Subscribes to the model's state and property events and to the settings; Dispose removes
        /// all three subscriptions.
        /// </summary>
        public ECControlViewModel(ECControlModel model)
        {

            ECControlModel = model;
            ECControlModel.OnStateChanged += ECControlModelStatusChanged;
            Desktop.Application.Properties.Settings.Default.PropertyChanged += Setting_PropertyChanged;
            ECControlModel.PropertyChanged += ecm_PropertyChanged;
        }
        #region Event

        private void ECControlModel_OnRequestedOpenAudioTestWizard(object sender, EventArgs e) {
            ShowECWindow();
        }
        #endregion

        #endregion

        #region Event Handlers

        void ecm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ECanTestStep changes are handled. Reaching ECanS2SelectMic while the
            // speaker-testing step is current swaps in the speaker-test-done step; any other step,
            // or any other current step, leaves the wizard as is.
            if (e.PropertyName == "ECanTestStep")
            {
                MelviNor.Client.ECManaged.ECanTestStep cur = ECControlModel.ECanTestStep; 
                switch (cur)
                {
                    //They finish testing speaker, have selected the proper speaker, while click the ok button.
                    case ECManaged.ECanTestStep.ECanS2SelectMic:
                        if (ECTestStateViewModel is ECTestStateSpeakerTestingViewModel)
                        {
                            ECTestStateViewModel = new ECTestStateSpeakerTestDoneViewModel(ECControlModel);
                        }
                        break;
                    default:
                        return;
                }
            }
        }

        #endregion

        #region Completed Property

        private ECTestStateViewModel ecTestStateViewModel;
        public ECTestStateViewModel ECTestStateViewModel
        {
            get
            {
                return ecTestStateViewModel;
            }
            set
            {
                // Compares with the backing field, so assigning the current instance again does
                // nothing.
                if (ecTestStateViewModel != value)
                {
                    // The outgoing step is unhooked and disposed before the new one is stored, so
                    // it can no longer move the wizard or close the window; assigning null just
                    // tears down the current step.
                    if (ECTestStateViewModel != null)
                    {
                        ECTestStateViewModel.ECTestStateViewModelChanged -= ECTestStateViewModel_ECTestStateViewModelChanged;
                        ECTestStateViewModel.RequestClose -= ECTestStateViewModel_RequestClose;
                        ECTestStateViewModel.Dispose();
                    }
                    ecTestStateViewModel = value;
                    if (ECTestStateViewModel != null)
                    {
                        ECTestStateViewModel.ECTestStateViewModelChanged += ECTestStateViewModel_ECTestStateViewModelChanged;
                        ECTestStateViewModel.RequestClose += ECTestStateViewModel_RequestClose;
                    }

                    OnPropertyChanged("ECTestStateViewModel");
                }
            }
        }

        void ECTestStateViewModel_RequestClose(object sender, EventArgs e)
        {
            CloseECWindow();
        }

        void ECTestStateViewModel_ECTestStateViewModelChanged(object sender, MelviNor.Client.Desktop.Application.ViewModel.ECTestState.ECTestStateViewModel e) {
            UpateECTestStateViewModel(e);
        }

        /// <summary>
        /// Installs the new step first, which disposes the old one, then starts the device action
        /// that step needs. For example, a mic step with IsMicReady false does not start mic
        /// testing but moves the model to ECanS4MicNotReady.
        /// </summary>
        void UpateECTestStateViewModel(ECTestStateViewModel stateViewModel)
        {
            ECTestStateViewModel = stateViewModel;
            if (stateViewModel is ECTestStateSpeakerTestingViewModel)
            {
                ECControlModel.PlayVoiceTesterFile();
            }
            else if (stateViewModel is ECTestStateMicTestingViewModel)
            {
                if (ECControlModel.IsMicReady == true)
                {
                    ECControlModel.SetCurrentDeviceList();
                    ECControlModel.StartMicTesting();
                }
                else
                {
                    ECControlModel.ChangeECTestStep(ECManaged.ECanTestStep.ECanS4MicNotReady);
                }
            }
            else if (stateViewModel is ECTestStateCanceledViewModel)
            {
                // A canceled step, such as the one the mic step raises on
                // OnRequestedCancelTestWizard, also cancels the running test.
                ECControlModel.CancelTestAsync();
            }
        }

        #endregion

        #region ECTest Event Handlers

        private void Setting_PropertyChanged(object sender, PropertyChangedEventArgs e) {
        }

        #endregion



        #region EC Control
        private View.ECControlView ecv;
        public void ShowECWindow()
        {
            // ShowDialog blocks until the window closes and ecv stays set meanwhile, so a second
            // call opens no second window; ECEndTestEC clears ecv when the window closes.
            if (ecv == null)
            {
                System.Windows.Window owner = System.Windows.Application.Current.MainWindow;
                ecv = new MelviNor.Client.Desktop.Application.View.ECControlView(this);
                ecv.Owner = owner;
                ecv.ShowDialog();
            }
        }

        public int CloseECWindow()
        {
            if (ecv != null)
            {
                // The flag is set before Close, so it is already true when OnClosed leads to
                // CloseTestEC.
                ECControlModel.IsRequestedCloseWindow = true;
                ecv.Close();
                ecv = null;
            }
            // Always returns 0, whether or not a window was open.
            return 0;
        }

        public void ECStart()
        {
            // Starts the model before reading IsSpeakerReady. With no ready speaker, the wizard
            // opens on the speaker-test-done step, whose message then reports the speaker as not
            // ready and whose Next stays disabled.
            ECControlModel.Start();

            if (ECControlModel.IsSpeakerReady)
            {
                ECTestStateViewModel = new ECTestStateSpeakerTestingViewModel(ECControlModel);

                ECControlModel.PlayVoiceTesterFile();
            }
            else
            {
                ECTestStateViewModel = new ECTestStateSpeakerTestDoneViewModel(ECControlModel);

            }
        }
        public void ECEndTestEC()
        {
            // The model is checked because Dispose sets it to null. The current step is passed to
            // CloseTestEC before it is cleared below, since clearing it disposes it.
            if (ECControlModel != null)
            {
                //If the request is closing, shut down EC!
                ECControlModel.CloseTestEC(ECTestStateViewModel);

            }
            ECTestStateViewModel = null;
            ecv = null;
        }

        void ECControlModelStatusChanged(object sender, ECStateChangedEventArgs e)
        {
            try
            {
                ECManaged.ECanState ecs = e.ECState;
            }
            catch (Exception)
            {
            }
        }

        #endregion


        #region IDispose Implementation


        public void Dispose()
        {
            ECControlModel.OnStateChanged -= ECControlModelStatusChanged;
            ECControlModel.PropertyChanged -= ecm_PropertyChanged;
            if (ECTestStateViewModel != null)
            {
                ECTestStateViewModel.ECTestStateViewModelChanged -= ECTestStateViewModel_ECTestStateViewModelChanged;
            }

            Desktop.Application.Properties.Settings.Default.PropertyChanged -= Setting_PropertyChanged;

            // Clearing the model makes a later ECEndTestEC skip CloseTestEC.
            ECControlModel = null;
            base.OnDispose();
        }

        #endregion
    }
}

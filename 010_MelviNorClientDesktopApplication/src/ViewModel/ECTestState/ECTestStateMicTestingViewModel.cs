/*
 * Mic-testing wizard step. It shows a ready or not-ready message, enables Done only when the mic
 * is ready, and leads back to a speaker step or forward to the canceled step.
 */
using System;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Resources;
using System.ComponentModel;

namespace MelviNor.Client.Desktop.Application.ViewModel.ECTestState
{
    class ECTestStateMicTestingViewModel : ECTestStateViewModel
    {
        public ECTestStateMicTestingViewModel(ECControlModel ecControlModel)
            : base(ecControlModel)
        {
            IsMicTesting = true;
            IsShowPreviousButton = true;
            IsShowCancelButton = true;
            IsShowDoneButton = true;

            // Both subscriptions are removed in OnDispose, which the parent runs when this step is
            // replaced.
            ecControlModel.PropertyChanged += this.ecControlModel_PropertyChanged;
            ecControlModel.OnRequestedCancelTestWizard += ecControlModel_OnRequestedCancelTestWizard;
            UpdateWizardMessage();
        }

        void ecControlModel_OnRequestedCancelTestWizard(object sender, EventArgs e)
        {
            // Unsubscribes first so one cancel request yields only one canceled step; the parent
            // then installs that step and cancels the test.
            ecControlModel.OnRequestedCancelTestWizard -= ecControlModel_OnRequestedCancelTestWizard;
            RaiseEventECTestStateViewModelChanged(new ECTestStateCanceledViewModel(Strings.ECView_CancelWizard, ecControlModel));

        }

        private void UpdateWizardMessage()
        {
            WizardMessage = ecControlModel.IsMicReady ? Strings.ECView_MicTesting : Strings.ECView_MicIsNotReady;
        }


        void ecControlModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a MicName change refreshes the message; other property changes, including one
            // of IsMicReady itself, do not.
            if (e.PropertyName == "MicName")
            {
                UpdateWizardMessage();
            }
        }

        /// <summary>
        /// Enables DoneCommand, which the base class gates on CanGotoNext.
        /// </summary>
        public override bool CanGotoNext()
        {
            return ecControlModel.IsMicReady;
        }

        public override ECTestStateViewModel CreatePreviousECTestStateViewModel()
        {
            // With a ready speaker, playback starts here and the speaker-testing step is returned;
            // otherwise the speaker-test-done step is returned, and it shows the not-ready
            // message.
            if (ecControlModel.IsSpeakerReady)
            {
                ecControlModel.PlayVoiceTesterFile();
                return new ECTestStateSpeakerTestingViewModel(ecControlModel);
            }
            else
            {
                return new ECTestStateSpeakerTestDoneViewModel(ecControlModel);
            }
        }

        protected override void OnDispose()
        {
            ecControlModel.PropertyChanged -= ecControlModel_PropertyChanged;
            ecControlModel.OnRequestedCancelTestWizard -= ecControlModel_OnRequestedCancelTestWizard;
            base.OnDispose();
        }
    }
}

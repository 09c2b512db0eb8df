/*
 * Wizard step reached after the speaker test, or at start when no speaker is ready. It sets the
 * model's step to ECanS2SelectMic and lets the user go on to the mic test or replay the speaker
 * test.
 */
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Resources;
using System.ComponentModel;
using MelviNor.Client.ECManaged;

namespace MelviNor.Client.Desktop.Application.ViewModel.ECTestState
{
    class ECTestStateSpeakerTestDoneViewModel : ECTestStateViewModel
    {
        public ECTestStateSpeakerTestDoneViewModel(ECControlModel ecControlModel)
            : base(ecControlModel)
        {
            IsSpeakerTesting = true;
            IsShowCancelButton = true;
            IsShowReplayButton = true;
            IsShowNextButton = true;

            // This is set in the constructor, so merely creating this step moves the model's test
            // step.
            this.ecControlModel.ECanTestStep = MelviNor.Client.ECManaged.ECanTestStep.ECanS2SelectMic;

            ecControlModel.PropertyChanged += this.ecControlModel_PropertyChanged;
            UpdateWizardMessage();
        }

        private void UpdateWizardMessage()
        {
            WizardMessage = ecControlModel.IsSpeakerReady ? Strings.ECView_SpkTesting : Strings.ECView_SpeakerIsNotReady;
        }

        void ecControlModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a SpeakerName change refreshes the ready or not-ready message.
            if (e.PropertyName == "SpeakerName")
            {
                UpdateWizardMessage();
            }
        }

        public override bool CanGotoNext()
        {
            return ecControlModel.IsSpeakerReady;
        }


        public override ECTestStateViewModel CreateNextECTestStateViewModel()
        {
            // Marks the speaker test done on the model before the mic step is built, because that
            // step's constructor reads IsMicReady.
            ecControlModel.SetTestDoneSpeaker();
            return new ECTestStateMicTestingViewModel(ecControlModel);
        }
        public override ECTestStateViewModel CreatePreviousECTestStateViewModel()
        {
            return new ECTestStateSpeakerTestingViewModel(ecControlModel);
        }
        /// <summary>
        /// Replay is allowed only with a device model that lists at least one speaker; for example,
        /// zero speakers disables ReplayCommand.
        /// </summary>
        public override bool IsCanReplay()
        {
            if (ecControlModel.DeviceModel == null)
                return false;

            return ecControlModel.DeviceModel.Speakers.Count > 0;
        }

        protected override void OnDispose()
        {
            ecControlModel.PropertyChanged -= this.ecControlModel_PropertyChanged;
            base.OnDispose();
        }
    }
}

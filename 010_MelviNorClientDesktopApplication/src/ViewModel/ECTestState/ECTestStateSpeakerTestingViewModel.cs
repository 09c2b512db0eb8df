/*
 * First wizard step, for playing the test sound. It sets the model's step to ECanS1TestSpk and
 * allows Next only while the speaker is ready.
 */
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.ECManaged;

namespace MelviNor.Client.Desktop.Application.ViewModel.ECTestState
{
    class ECTestStateSpeakerTestingViewModel : ECTestStateViewModel
    {
        public ECTestStateSpeakerTestingViewModel(ECControlModel ecControlModel)
            : base(ecControlModel)
        {
            WizardMessage = Strings.ECView_SpkTesting;
            IsSpeakerTesting = true;
            IsShowCancelButton = true;
            IsShowNextButton = true;
            IsShowReplayButton = true;

            this.ecControlModel.ECanTestStep = ECanTestStep.ECanS1TestSpk;
        }

        public override ECTestStateViewModel CreateNextECTestStateViewModel()
        {
            // Moves the model to ECanS2SelectMic and marks the speaker done before building the
            // mic step.
            ecControlModel.ChangeECTestStep(ECanTestStep.ECanS2SelectMic);
            ecControlModel.SetTestDoneSpeaker();            
            return new ECTestStateMicTestingViewModel(ecControlModel);
        }

        public override bool CanGotoNext()
        {
            // Next stays disabled while IsSpeakerReady is false.
            return ecControlModel.IsSpeakerReady;
        }
    }
}

using System.Windows;
using log4net;
using MelviNor.Client.SubVideoManaged;
using MelviNor.Client.VoicemeetingManaged;
using Xunit;

namespace VideoInformation.Tests
{
    public class VideoInformationWindowViewModelTests
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(VideoInformationWindowViewModelTests));

        /// <summary>
        /// The figures come from the engine through TOVMAdapter: the stand-in measures nothing
        /// (zero statistics) but keeps the state and the receive rates it is given.
        /// </summary>
        [Fact]
        public void GetVideoInformation_ShowsTheEngineFigures()
        {
            var meeting = VoiceMeeting.GetInstance(log);
            VoiceMeeting.VoicemeetingStateCallback onState = (state, error) => { };
            meeting.Create(onState, message => { }, state => { }, code => { });
            meeting.SetReceiveRate(640000);
            var subVideo = new SubVideo(log);
            subVideo.SetReceiveRate(0, 320000);
            subVideo.SetReceiveRate(1, 160000);
            var viewModel = new VideoInformationWindowViewModel { SubVideoCount = 1 };

            viewModel.GetVideoInformation();

            Assert.Equal("TOVM_STATE_CREATED", viewModel.State);
            Assert.Equal("none/none", viewModel.VideoDirection);
            Assert.Equal("", viewModel.EncodedFrameSizeH);
            Assert.Equal("", viewModel.EncodedFrameFpsM);
            Assert.Equal("0", viewModel.ARoundTrip);
            Assert.Equal("(0x0)", viewModel.MainRevVideoSize);
            Assert.Contains("TargetReceiveRate:640000, 320000, 0, 0, 0, 0, 0, 0", viewModel.CombinationString().ToString());

            meeting.Init(5000, 5100, 5060, 5060, 5061);
            meeting.Connect("127.0.0.1", "user", "secret", "conference");
            viewModel.GetVideoInformation();

            Assert.Equal("TOVM_STATE_CONNECTED", viewModel.State);
            Assert.Equal("send/recv", viewModel.VideoDirection);
            meeting.Destroy();
            System.GC.KeepAlive(onState);
        }

        [Fact]
        public void HidingTheWindowRestoresTheLastAppliedAudioFilters()
        {
            var viewModel = new VideoInformationWindowViewModel();
            viewModel.AudioFilterSettings = new AudioFilterSettings(true, true, NoiseSuppressionLevel.kHigh, false, false, true);
            viewModel.InformationWindowVisibility = Visibility.Visible;

            viewModel.AudioFilterSettings.EC = false;
            viewModel.AudioFilterSettings.NS = NoiseSuppressionLevel.kOff;
            viewModel.InformationWindowVisibility = Visibility.Hidden;

            Assert.True(viewModel.AudioFilterSettings.EC);
            Assert.Equal(NoiseSuppressionLevel.kHigh, viewModel.AudioFilterSettings.NS);
        }
    }
}

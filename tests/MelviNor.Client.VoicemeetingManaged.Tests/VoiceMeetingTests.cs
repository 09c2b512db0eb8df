using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using MelviNor.Client.ECManaged;
using MelviNor.Client.MultimediaDeviceControl;
using MelviNor.Client.SubVideoManaged;
using Xunit;

namespace MelviNor.Client.VoicemeetingManaged.Tests
{
    /// <summary>
    /// The wrappers against the stand-in engine libTOVoicemeeting.so.
    /// </summary>
    public class VoiceMeetingTests
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(VoiceMeetingTests));
        private readonly List<VoiceMeetingState> states = new List<VoiceMeetingState>();
        /// <summary>
        /// The delegate lives in a field, so the engine calls back into a delegate the GC has not
        /// collected.
        /// </summary>
        private readonly VoiceMeeting.VoicemeetingStateCallback onState;

        public VoiceMeetingTests()
        {
            onState = (state, error) => states.Add(state);
        }

        private VoiceMeeting Created()
        {
            var meeting = VoiceMeeting.GetInstance(log);
            meeting.Create(onState, message => { }, state => { }, code => { });
            meeting.Init(5000, 5100, 5060, 5060, 5061);
            return meeting;
        }

        [Fact]
        public void CreateInitAndConnectReachTheStateCallbackWithConnected()
        {
            var meeting = Created();
            meeting.Connect("127.0.0.1", "user", "secret", "conference");
            meeting.Disconnect();

            // Disconnect ends in TERMINATED, so the list holds four states in this order.
            Assert.Equal(new List<VoiceMeetingState> { VoiceMeetingState.TOVM_STATE_CREATED, VoiceMeetingState.TOVM_STATE_INITIALIZED,
                                 VoiceMeetingState.TOVM_STATE_CONNECTED, VoiceMeetingState.TOVM_STATE_TERMINATED }, states);
            meeting.Destroy();
            // Keeps the delegate reachable until after Destroy, the last point the engine may call
            // it.
            GC.KeepAlive(onState);
        }

        [Fact]
        public void SpeakerAndMicFromTheDeviceListReachTheEngine()
        {
            var devices = new Devices();
            var list = DeviceControl.GetInstance().GetSoundDeviceList();
            var speaker = list.Single(d => d.DsGuid == devices.Speaker);
            var mic = list.Single(d => d.DeviceType == TO_DEVICE_TYPE.TO_DEVICE_TYPE_SOUND_INPUT);
            var meeting = Created();

            meeting.SetSpeakerDevice(speaker);
            meeting.SetMicDevice(mic, true);

            // The engine reports devices by GUID in "B" form, with braces.
            Assert.Equal(devices.Speaker.ToString("B"), meeting.GetSpeakerDevice());
            Assert.Equal(devices.Mic.ToString("B"), meeting.GetMicDevice());
            // Passing true to SetMicDevice leaves the mic muted.
            Assert.True(meeting.IsMicMuted());
            meeting.Destroy();
        }

        [Theory]
        [InlineData("0: Front Camera", "Front Camera")]
        [InlineData("USB Camera", "USB Camera")]
        public void VideoDeviceNameIsTakenAfterTheEngineIndex(string engineName, string expected)
        {
            var meeting = Created();
            meeting.SetVideoDevice(new VideoDevice(engineName, "", null));
            Assert.Equal(expected, meeting.GetVideoDevice());
            meeting.Destroy();
        }

        [Fact]
        public void SubVideoCallReachesItsStateCallbackWithConnected()
        {
            var seen = new List<Tuple<int, SubVideoState>>();
            SubVideo.SubVideoStateCallback onSubState = (call, state, error) => seen.Add(Tuple.Create(call, state));
            var subVideo = new SubVideo(log);

            subVideo.Create(3, onSubState, (call, message) => { });
            subVideo.Init(3, 5200, 5300, 5062, 5062, 5063);
            subVideo.Connect(3, "user", "secret", "conference");
            subVideo.Disconnect(3);
            subVideo.Destroy(3);

            Assert.Equal(new List<SubVideoState> { SubVideoState.TOSB_STATE_CREATED, SubVideoState.TOSB_STATE_INITIALIZED,
                                 SubVideoState.TOSB_STATE_CONNECTED, SubVideoState.TOSB_STATE_TERMINATED },
                         seen.Select(s => s.Item2));
            // Every callback carries call id 3, the id every SubVideo call here was given.
            Assert.All(seen, s => Assert.Equal(3, s.Item1));
            GC.KeepAlive(onSubState);
        }

        [Fact]
        public void EchoTestRunsThroughItsStatesWithTheDefaultDevices()
        {
            new Devices();
            var speaker = new AudioDevice(DeviceControl.GetInstance().GetDefaultSoundDevice(TO_DEVICE_TYPE.TO_DEVICE_TYPE_SOUND_OUPUT), true);
            var mic = new AudioDevice(DeviceControl.GetInstance().GetDefaultSoundDevice(TO_DEVICE_TYPE.TO_DEVICE_TYPE_SOUND_INPUT), true);
            var ecStates = new List<ECanState>();
            ECMiddleWare.ECStateCallback onEcState = state => ecStates.Add(state);
            var ec = ECMiddleWare.GetInstance(log);

            ec.Create(onEcState, (a, b, c, step, d, e, f) => { }, code => { });
            ec.StartTestEC((result, delay, noise) => { }, speaker, mic);
            ec.ECEndTestEC();
            ec.Destroy();

            // ECEndTestEC adds no further state, so only these three are recorded.
            Assert.Equal(new List<ECanState> { ECanState.TOEC_STATE_CREATED, ECanState.TOEC_STATE_INITIALIZED, ECanState.TOEC_STATE_STARTED }, ecStates);
        }
    }
}

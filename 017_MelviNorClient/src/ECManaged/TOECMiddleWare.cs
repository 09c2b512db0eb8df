/*
 * Wraps the echo-cancellation test functions of the native libTOVoicemeeting library behind a
 * process-wide singleton, and passes device choices, AGC, high-pass, noise-suppression and
 * mic-level settings straight through as native calls. A caller gets the instance through
 * GetInstance, which also sets the shared logger. It then registers the state, info and
 * common-event callbacks with Create. StartTestEC initialises the native side, selects the devices
 * and launches the test with a result callback. ChangeTOECTestStep advances the test, ECEndTestEC
 * ends it, and Destroy is the only call here that tears down the native side.
 */
using System;
using System.Runtime.InteropServices;
using MelviNor.Client.VoicemeetingManaged;
using MelviNor.Client.UIFramework.Utilities;
using log4net;

namespace MelviNor.Client.ECManaged
{
    /// <summary>
    /// The native side reports these through the state callback by ordinal. Members are numbered
    /// from 0 in declaration order, so Good is 4, and inserting a member shifts every later value.
    /// </summary>
    public enum ECanState
    {
        TOEC_STATE_NONE,
        TOEC_STATE_CREATED,
        TOEC_STATE_INITIALIZED,
        TOEC_STATE_STARTED,
        Good,
        NoSignal_Okay,
        NoInput_Echo,
        NoSignalInput_NoSignalOutputEchoback
    }

    /// <summary>
    /// Delivered through the result callback together with the echo delay and noise level; Unknown
    /// is 0 and DoneWitNoEcho is 3.
    /// </summary>
    public enum ECanTestResut
    {
        Unknown,
        Failed,
        DoneWithEcho,
        DoneWitNoEcho
    }

    /// <summary>
    /// Int-backed, sent as is to TOECChangeTestStep and received in the info callback. Values run 0
    /// to 18 in declaration order, so MicTesting is 3, Done is 9 and ECanS7VoiceTestNG is 18.
    /// </summary>
    public enum ECanTestStep :int
    {
        None = 0,
        SpeakerTesting,
        SpeakerTestDone,
        MicTesting,
        MicTestDone,
        Recording,
        RecordDone,
        PlayingRecordedData,
        PlayRecordedDataDone,
        Done,
        AUDIO_TEST_SELECT,
        VOICE_TESTING,
        VOICE_TEST_DONE,
        ECanS1TestSpk,
        ECanS2SelectMic,
        ECanS4MicNotReady,
        ECanS7VoiceTestStart,
        ECanS7VoiceTestOK,
        ECanS7VoiceTestNG
    }

    public class ECMiddleWare
    {
        public delegate void ECStateCallback(ECanState state);
        public delegate void ECInfoCallback(float micEnergy, float speakerEnergy, float noagcMicEnergy, ECanTestStep step, int mic_raw_before, int mic_raw_after, int spk_raw_after);
        public delegate void ECTestResutCallback(ECanTestResut ecResult,int ecDelay, float noiseLevel);
        public delegate void TOECCommonEventCallback(VoiceMeetingCommonEvent event_code);

        /// <summary>
        /// The callbacks live in static fields so the delegates stay reachable while native code
        /// holds pointers to them; a delegate reclaimed by the garbage collector would leave the
        /// native side calling into freed thunks.
        /// </summary>
        static ECStateCallback mECStateCallback;
        static ECInfoCallback mECInfoCallback;
        static TOECCommonEventCallback mECCommonEventCallback;
        static ECTestResutCallback mECTestResultCallback;
        static ECMiddleWare mECMiddleWare;

        /// <summary>
        /// Static and replaced on every GetInstance call, so all logging goes through whichever
        /// logger was passed last; if that was null, SetMicLevel throws before reaching native
        /// code.
        /// </summary>
        private static ILog logger;

        #region Function with Native support.
        /// <summary>
        /// Every import uses the cdecl convention, which has to match how the native library
        /// exports these functions.
        /// </summary>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOECCreate(ECStateCallback callback, ECInfoCallback infoCallback, TOECCommonEventCallback commonEventCallback);

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOECInit();

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOECTestEC(ECTestResutCallback resultCallback);

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOECEndTestEC();

        /// <summary>
        /// Device ids go to native code as null-terminated ANSI strings.
        /// </summary>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOECSetSpeakerDevice([MarshalAs(UnmanagedType.LPStr)]string id);

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOECSetMicDevice([MarshalAs(UnmanagedType.LPStr)]string id);

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOECDestroy();

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOECChangeTestStep(ECanTestStep step);

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOECUpdateVoiceTesterFilePath([MarshalAs(UnmanagedType.LPStr)] string filePath);

        /// <summary>
        /// Boolean parameters use the default P/Invoke marshalling as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOECSetAgc(Boolean micAgc, int analog_level_limits_from, int analog_level_limits_to, int mode, int target_level_dbfs, Boolean speakerAgc, Boolean noiselimitter, int noiselimitlevel);

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOECSetHP(bool highpass);

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOECSetNS(bool ns, int level);

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOECSetMicLevel(int level);
        #endregion

        /// <summary>
        /// Set only by StartTestEC after TOECInit returns 0; while it is null, SetDeviceList does
        /// nothing.
        /// </summary>
        private Client.MultimediaDeviceControl.DeviceControl deviceControl;

        /// <summary>
        /// Logs before and after the native call with the calling thread id; the native function
        /// returns nothing.
        /// </summary>
        public void SetMicLevel(int level)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOECSetMicLevel start, level is:{1}", WinApi.ThreadId, level);
            TOECSetMicLevel(level);
            logger.InfoFormat("[{0}][Call Linphone API]:TOECSetMicLevel end, level is:{1},  no return value", WinApi.ThreadId, level);
        }

        private ECMiddleWare()
        {

        }

        /// <summary>
        /// Creates the instance on the first call and returns that same object until DeleteInstance
        /// clears the reference.
        /// </summary>
        public static ECMiddleWare GetInstance(ILog log)
        {
            if (null == mECMiddleWare)
            {
                mECMiddleWare = new ECMiddleWare();
            }
            logger = log;
            return mECMiddleWare;
        }

        /// <summary>
        /// Only drops the managed reference and always returns 0; TOECDestroy is not called here,
        /// so native teardown happens only through Destroy.
        /// </summary>
        public static int DeleteInstance()
        {
            if (null != mECMiddleWare)
            {
                mECMiddleWare = null;
            }          
            return 0;
        }

        public int Create(ECStateCallback ecStateCallback, ECInfoCallback infoCallback, TOECCommonEventCallback commonEventCallback)
        {
            mECStateCallback = ecStateCallback;
            mECInfoCallback = infoCallback;
            mECCommonEventCallback = commonEventCallback;

            // The native return value is not examined, and Create reports 1 whatever TOECCreate
            // returns.
            TOECCreate(mECStateCallback, mECInfoCallback, mECCommonEventCallback);
            return 1;
        }

        //TestEC Function
        //依赖Device设备枚举
        public int StartTestEC(ECTestResutCallback resultCallback, MultimediaDeviceControl.AudioDevice speakerName, MultimediaDeviceControl.AudioDevice micName)
        {
            // Kept in a static field so the result delegate stays reachable for the native side
            // while the test runs.
            mECTestResultCallback = resultCallback;

            int result = TOECInit();

            // Devices are selected only when TOECInit returns 0, but TestEC runs either way, and
            // the caller receives the init code, not the test code.
            if (result == 0)
            {
                deviceControl = MultimediaDeviceControl.DeviceControl.GetInstance();
                if (null != deviceControl)
                {
                    SetDeviceList(speakerName, micName);
                }
            }
            TestEC(mECTestResultCallback);

            return result;
        }

        public int TestEC(ECTestResutCallback resultCallback)
        {
            int result =  TOECTestEC(resultCallback);
            return result;
        }

        public void ECEndTestEC()
        {
            TOECEndTestEC();
        }

        public void Destroy()
        {
            TOECDestroy();
        }

        public int SetSpeakerDevice(string device)
        {
            return 1;
        }
        public int SetMicDevice(string device, bool muted)
        {
            return 1;
        }

        public void SetVideoWindowHandle(IntPtr windowHandle, IntPtr renderHandle, IntPtr myrenderHandle)
        {
        }

        /// <summary>
        /// Sends each chosen device as its DsGuid in "B" format, which is 32 hex digits in
        /// hyphenated groups between braces. The mic is set before the speaker, a null device is
        /// skipped, and nothing is sent while the sound device list is empty.
        /// </summary>
        public void SetDeviceList(MultimediaDeviceControl.AudioDevice speakerDevice, MultimediaDeviceControl.AudioDevice micDevice)
        {
            if (this.deviceControl == null)
            {
                return;
            }
            if (this.deviceControl.GetSoundDeviceList().Count > 0)
            {
                if (null != micDevice)
                {
                    TOECSetMicDevice(micDevice.AudioDeviceData.DsGuid.ToString("B"));
                }

                if (null != speakerDevice)
                {
                    TOECSetSpeakerDevice(speakerDevice.AudioDeviceData.DsGuid.ToString("B"));
                }
            }
        }

        public void ChangeTOECTestStep(ECanTestStep step)
        {
            TOECChangeTestStep(step);
        }


        public void UpdateVoiceTesterFilePath(string filePath)
        {
            TOECUpdateVoiceTesterFilePath(filePath);
        }

        //for aec and agc params config
        public void SetAgc(Boolean micAgc, int analog_level_limits_from, int analog_level_limits_to, AgcMode mode, int target_level_dbfs, Boolean speakerAgc, Boolean noiselimitter = false, int noiselimitlevel = 30)
        {
            // AgcMode goes over as its int value (0 to 2); when the last two arguments are
            // omitted, the noise limiter is off with level 30.
            TOECSetAgc(micAgc, analog_level_limits_from, analog_level_limits_to, (int)mode, target_level_dbfs, speakerAgc,noiselimitter,noiselimitlevel);
        }

        public void SetHP(Boolean highpass)
        {
            TOECSetHP(highpass);
        }

        public void SetNS(Boolean ns, NoiseSuppressionLevel level)
        {
            // NoiseSuppressionLevel goes over as its int, so kOff is sent as 4 and Level40db as 6.
            TOECSetNS(ns, (int)level);
        }
    }

}

using System;
using System.Text;
using System.Runtime.InteropServices;
using log4net;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.VoicemeetingManaged
{
    public class VoiceMeeting
    {
        /// <summary>
        /// The logger stays null until GetInstance runs, and every wrapper method logs through it
        /// first. Calling any method before GetInstance therefore throws NullReferenceException.
        /// </summary>
        private static ILog logger = null;

        /// <summary>
        /// These bounds equal Int16.MinValue and Int16.MaxValue and gate SetSpeakerAgcTarget.
        /// </summary>
        private const int TOVM_AGC_TARGET_MIN = -32768;
        private const int TOVM_AGC_TARGET_MAX = 32767;

        // ref https://msdn.microsoft.com/en-us/magazine/mt736457.aspx
        // used for singleton pattern
        private static VoiceMeeting mVoiceMeeting = null;
        private static object objectLock = new object();

        /// <summary>
        /// Create the video device test
        /// </summary>
        /// <returns>int 0 is success.</returns>
        public int TOCreateDevTest(TOVDTStateCallback vdtStateCb, TOVDTCommonEventCallback vdtCommonEventCb)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVideoDevTestCreate start", WinApi.ThreadId);

            int hr = TOVideoDevTestCreate(vdtStateCb, vdtCommonEventCb);
            logger.InfoFormat("[{0}][Call Linphone API]:TOVideoDevTestCreate end, result is:{1}", WinApi.ThreadId, hr);
            return hr;
        }

        /// <summary>
        /// Destroy the video device test
        /// </summary>
        public void TODestroyDevTest()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVideoDevTestDestroy start", WinApi.ThreadId);

            TOVideoDevTestDestroy();
            logger.InfoFormat("[{0}][Call Linphone API]:TOVideoDevTestDestroy end", WinApi.ThreadId);
        }

        /// <summary>
        /// Enable the video test
        /// </summary>
        public int TOEnableDevTest(bool enable)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVideoDevTestEnable enable:{1} start", WinApi.ThreadId, enable);
            int hr = TOVideoDevTestEnable(enable);
            logger.InfoFormat("[{0}][Call Linphone API]:TOVideoDevTestEnable end, result is:{1}", WinApi.ThreadId, hr);

            return hr;
        }

        /// <summary>
        /// Get the singleton handle for the voice meeting.
        /// This method tests if the singleton is null.
        /// If it is null, it creates the object
        /// </summary>
        /// <returns>The singleton instance.</returns>
        public static VoiceMeeting GetInstance(ILog log)
        {
            // Creation and the logger swap share one lock, so two first callers cannot build two
            // instances.
            lock (objectLock)
            {
                if (mVoiceMeeting == null)
                {
                    mVoiceMeeting = new VoiceMeeting();
                }

                // replace the ILog instance everytime call this func
                logger = log;
                return mVoiceMeeting;
            }
        }

        /// <summary>
        /// Destroy the VoiceMeeting Instance
        /// </summary>
        /// <returns></returns>
        public static int DeleteInstance()
        {
            if (mVoiceMeeting != null)
            {
                mVoiceMeeting = null;
            }
            return 0;
        }

        /// <summary>
        /// Private constructor, use GetInstance
        /// </summary>
        private VoiceMeeting()
        {
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Create Linphone Core.
        /// </summary>
        /// <param name="callback">Callback function when voicemeeting state changed</param>
        /// <param name="message">Linphone vconf information</param>
        /// <param name="netstatecallback">Callback function when voicemeeting network state changed</param>
        /// <param name="commonEventCallback">Common event Callback function</param>
        /// <returns>int 0 is success.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingCreate(VoicemeetingStateCallback callback, VoicemeetingNoticeMessage message, VoicemeetingNetStateCallback netstatecallback, VoicemeetingCommonEventCallback commonEventCallback);
        /// <summary>
        /// The four callbacks go straight to the engine; the same keep-alive rule as for all
        /// delegates here applies.
        /// </summary>
        public int Create(VoicemeetingStateCallback voiceMeetingStateCallback, VoicemeetingNoticeMessage voiceMeetingNoticeMessage, VoicemeetingNetStateCallback voiceMeetingNetStateCallback, VoicemeetingCommonEventCallback voiceMeetingCommonEventCallback)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingCreate start", WinApi.ThreadId);

            int hr = TOVoicemeetingCreate(voiceMeetingStateCallback, voiceMeetingNoticeMessage, voiceMeetingNetStateCallback, voiceMeetingCommonEventCallback);
            // The format places the result in {0} and the thread id in {1}. The arguments are
            // ordered to match, and so are those of the other log calls that use this layout.
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingCreate end, result is:{0}", hr, WinApi.ThreadId);
            return hr;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Set E.C. Tone frequency
        /// </summary>
        /// <param name="frequency">The frequency of sound generation, unit Hz</param>
        /// <returns>void</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOECSetToneFrequency(int frequency);
        public void SetECToneFrequency(int frequency)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOECSetToneFrequency start", WinApi.ThreadId);

            TOECSetToneFrequency(frequency);
            logger.InfoFormat("[{0}][Call Linphone API]:TOECSetToneFrequency end,  no return value", WinApi.ThreadId);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Set E.C. silent mode
        /// </summary>
        /// <param name="isSilentMode">If the mode is normal mode(false); or the mode is silence mode</param>
        /// <returns>void</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOECSetSilentMode(int isSilentMode);
        /// <summary>
        /// The tone frequency is set before the mode switch: 19000 Hz when silent, otherwise 1200
        /// Hz. Both engine calls happen on every invocation, even if the mode is unchanged.
        /// </summary>
        public void SetECSilentMode(bool isSilentMode)
        {
            int freq = 1200;
            if (isSilentMode)
                freq = 19000;

            SetECToneFrequency(freq);
            logger.InfoFormat("[{0}][Call Linphone API]:TOECSetSilentMode start", WinApi.ThreadId);

            // The native side takes an int flag, so true maps to 1 and false to 0.
            TOECSetSilentMode(isSilentMode ? 1 : 0);
            logger.InfoFormat("[{0}][Call Linphone API]:TOECSetSilentMode end,  no return value", WinApi.ThreadId);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Set call back function for getting infomations.
        /// </summary>
        /// <param name="infocallback">Callback function which would be called once a second during call.</param>
        /// <returns>void.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVoicemeetingSetInfoCallback(VoicemeetingInfoCallback infocallback);
        public void SetInfoCallback(VoicemeetingInfoCallback voiceMeetingInfoCallback)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetInfoCallback start", WinApi.ThreadId);

            TOVoicemeetingSetInfoCallback(voiceMeetingInfoCallback);
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetInfoCallback end,  no return value", WinApi.ThreadId);

        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to initialize Linphone Core with its ports.
        /// </summary>
        /// <param name="videoEnabled">If video is enabled.</param>
        /// <param name="startPort">First audio port.</param>
        /// <param name="endPort">Last audio port.</param>
        /// <param name="udpPort">SIP UDP port.</param>
        /// <param name="tcpPort">SIP TCP port.</param>
        /// <param name="tlsPort">SIP TLS port.</param>
        /// <returns>int 0 is success.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingInit(bool videoEnabled, ushort startPort, ushort endPort, ushort udpPort, ushort tcpPort, ushort tlsPort);
        /// <summary>
        /// Video is always enabled at init; callers cannot turn it off through this wrapper.
        /// </summary>
        public int Init(ushort startAudioPort, ushort endAudioPort, ushort sipUdpPort, ushort sipTcpPort, ushort sipTlsPort)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingInit start", WinApi.ThreadId);

            int hr = TOVoicemeetingInit(true, startAudioPort, endAudioPort, sipUdpPort, sipTcpPort, sipTlsPort);
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingInit end,  result is:{1}", WinApi.ThreadId, hr);
            return hr;
        }

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVoicemeetingChangeVConf(string conffile);
        public void ChangeVConf(string config)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingChangeVConf start", WinApi.ThreadId);

            TOVoicemeetingChangeVConf(config);
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingChangeVConf end,  no return value", WinApi.ThreadId);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to set Tunnel host,port and windows account.
        /// </summary>
        /// <param name="useTunnel">If use the Tunnel.</param>
        /// <param name="tunnel_host">The url of Tunnel Server.</param>
        /// <param name="proxy">The url of Tunnel Proxy.</param>
        /// <param name="proxy_port">The Port of Tunnel Proxy.</param>
        /// <param name="name">the Windows user account.</param>
        /// <param name="pass">the Windows password.</param>
        /// <returns>int 0 is success.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingSetTunnelSettings(bool useTunnel, string tunnel_host, ushort tunnel_port, string proxy, ushort proxy_port, string name, string pass);
        public int SetTunnelSettings(bool useTunnel, string tunnel_host, ushort tunnel_port, string proxy, ushort proxy_port, string name, string pass)
        {
            // Only the tunnel host and proxy are logged; the port numbers, account name and
            // password are not.
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetTunnelSettings start, tunnel={1}, proxy={2}", WinApi.ThreadId, tunnel_host, proxy);

            int hr = TOVoicemeetingSetTunnelSettings(useTunnel, tunnel_host, tunnel_port, proxy, proxy_port, name, pass);
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetTunnelSettings end, result is:{0}", hr, WinApi.ThreadId);
            return hr;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Create Connect
        /// Sip connection to the host server.
        /// This function should be called immediately after setting
        /// the callback functions.
        /// </summary>
        /// <param name="host">The host ip.</param>
        /// <param name="user">The username.</param>
        /// <param name="pass">The password.</param>
        /// <param name="conference">The conference ID.</param>
        /// <returns>int 0 is success.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingConnect(string host, string identity, string password, string conference);
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingSetVP8EncCpuused(string cpuused);
        /// <summary>
        /// The native result is logged but not returned.
        /// </summary>
        public void SetVP8EncCpuused(string cpuused)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetVP8EncCpuused start, cpuused[{1}]", WinApi.ThreadId, cpuused);
            int hr = TOVoicemeetingSetVP8EncCpuused(cpuused);
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetVP8EncCpuused end, result is:{1}", WinApi.ThreadId, hr);
        }

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingReConnect(int quality, TOVMLinphoneCoreType lcType = TOVMLinphoneCoreType.TOVM_LINPHONE_CORE_TYPE_MAIN);
        /// <summary>
        /// The quality code sent to the engine is derived from the mode: Normal gives 0, Low gives
        /// 1, High gives 2. Any other enum value gives 10, which the code marks as a parameter
        /// error and passes through as is.
        /// </summary>
        public int ReConnect(ConnectMode mode, TOVMLinphoneCoreType lcType = TOVMLinphoneCoreType.TOVM_LINPHONE_CORE_TYPE_MAIN)
        {
            int hr = 0;
            int linq = 0;
            switch (mode)
            {
                case ConnectMode.TOVM_CONNECTMODE_NORMAL:
                    linq = 0;
                    break;
                case ConnectMode.TOVM_CONNECTMODE_LOW:
                    linq = 1;
                    break;
                case ConnectMode.TOVM_CONNECTMODE_HIGH:
                    linq = 2;
                    break;
                default:
                    linq = 10;//param err
                    break;
            }
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingReConnect start, lcType:{1}, quality:{2}", WinApi.ThreadId, lcType, linq);
            hr = TOVoicemeetingReConnect(linq, lcType);
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingReConnect end, lcType:{1}, quality:{2}, result:{3}", WinApi.ThreadId, lcType, linq, hr);
            return hr;
        }


        /// <summary>
        /// Connect to the host server in the chosen quality mode.
        /// </summary>
        /// <param name="host">The host ip.</param>
        /// <param name="user">The username.</param>
        /// <param name="pass">The password.</param>
        /// <param name="conference">The conference ID.</param>
        /// <param name="cmode">Connect mode Normal, Low or High Quality, default normal</param>
        /// <returns>int 0 is success.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingConnectSD(string host, string identity, string password, string conference);
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingConnectHD(string host, string identity, string password, string conference);

        /// <summary>
        /// Each mode selects a different native entry point: Normal uses plain Connect, Low uses
        /// the SD variant and High uses the HD variant. An unknown mode falls back to plain
        /// Connect. Only the host is logged; user, password and conference are kept out of the log.
        /// </summary>
        public int Connect(string host, string user, string pass, string conference, ConnectMode cmode = ConnectMode.TOVM_CONNECTMODE_NORMAL)
        {
            int hr = 0;
            switch (cmode)
            {
                case ConnectMode.TOVM_CONNECTMODE_NORMAL:
                    logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingConnect start, host={1}", WinApi.ThreadId, host);
                    hr = TOVoicemeetingConnect(host, user, pass, conference);
                    logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingConnect end, result is:{0}", hr, WinApi.ThreadId);
                    break;
                case ConnectMode.TOVM_CONNECTMODE_LOW:
                    logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingConnectSD start, host={1}", WinApi.ThreadId, host);
                    hr = TOVoicemeetingConnectSD(host, user, pass, conference);
                    logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingConnectSD end, result is:{0}", hr, WinApi.ThreadId);
                    break;
                case ConnectMode.TOVM_CONNECTMODE_HIGH:
                    logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingConnectHD start, host={1}", WinApi.ThreadId, host);
                    hr = TOVoicemeetingConnectHD(host, user, pass, conference);
                    logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingConnectHD end, result is:{0}", hr, WinApi.ThreadId);
                    break;
                // The default branch repeats the Normal branch exactly, so an out-of-range
                // ConnectMode still connects rather than failing.
                default:
                    logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingConnect start, host={1}", WinApi.ThreadId, host);
                    hr = TOVoicemeetingConnect(host, user, pass, conference);
                    logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingConnect end, result is:{0}", hr, WinApi.ThreadId);
                    break;
            }

            return hr;
        }

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingConnectDS(string host, string identity, string password, string conference);
        public int ConnectDesktopShare(string host, string user, string pass, string conference)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:ConnectDesktopShare start", WinApi.ThreadId);

            int hr = TOVoicemeetingConnectDS(host, user, pass, conference);
            logger.InfoFormat("[{1}][Call Linphone API]:ConnectDesktopShare end, result is:{0}", hr, WinApi.ThreadId);
            return hr;
        }

        /// <summary>
        /// Create AppShare connection
        /// </summary>
        /// <param name="host">The host ip.</param>
        /// <param name="conference">The conference ID.</param>
        /// <param name="wHandle">The handle of capture window</param>
        /// <param name="mode">Enum: low or high resolution ratio</param>
        /// <param name="isDesktopShare">If it is Desktop Share or normal AppShare</param>
        /// <param name="imagesizeCallback">Picture capture size changed callback</param>
        /// <param name="audioCaptureProcessId">The process id for the audio capturing</param>
        /// <param name="includeAudioProcessTree">If include process audio process tree or just this process itself</param>
        /// <param name="audioCaptureEnable">If enable audio capturing feature</param>
        /// <returns>int 0 is success.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingConnectAS_NEW(string host, string identity, string password, string conference, uint wHandle, ConnectMode mode, bool isDesktopShare, VoicemeetingImagesizeCallback imagesizeCallback, uint audioCaptureProcessId, bool includeAudioProcessTree, bool audioCaptureEnable);
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        //enum: unsupported(false), supported(true)
        private static extern bool TOVoicemeetingIsSupportAudioCapture();
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingConnectAS(string host, string identity, string password, string conference, uint wHandle);
        /// <summary>
        /// The image-size callback is taken as its own parameter rather than from args. Null is
        /// forwarded to the engine when it is omitted.
        /// </summary>
        public int ConnectAppShare(ConnectAppShareArgs args, VoicemeetingImagesizeCallback imagesizeCallback = null/*NOTE: Param from args is no longer supported, add it as separate param temporarily*/)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingConnectAS_NEW start, host={1}", WinApi.ThreadId, args.Host);
            int hr = TOVoicemeetingConnectAS_NEW(args.Host, args.User, args.Pass, args.Conference, args.WHandle, args.ConnectMode, args.IsDesktopShare, imagesizeCallback, args.AudioCaptureProcessId, args.IncludeAudioProcessTree, args.AudioCaptureEnable);
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingConnectAS_NEW end, result is:{0}", hr, WinApi.ThreadId);
            return hr;
        }

        /// <summary>
        /// Check if AppShare audio capture is supported
        /// </summary>
        /// <returns>If the platform supports AppShare audio capture</returns>
        public bool IsSupportAppShareAudioCapture()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingIsSupportAudioCapture start", WinApi.ThreadId);
            var hr = TOVoicemeetingIsSupportAudioCapture();
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingIsSupportAudioCapture end, result is:{0}", hr, WinApi.ThreadId);
            return hr;
        }

        /// <summary>
        /// Call linphone function to Disconnect on stop
        /// </summary>
        /// <returns>state enum</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingHangup();
        public int Disconnect()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingHangup start", WinApi.ThreadId);

            int hr = TOVoicemeetingHangup();
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingHangup end, result is:{0}", hr, WinApi.ThreadId);
            return hr;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Get the state.
        /// </summary>
        /// <returns>int is the state.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingGetState();
        public int GetState()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingGetState start", WinApi.ThreadId);

            int hr = TOVoicemeetingGetState();
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingGetState end, result is:{0}", hr, WinApi.ThreadId);
            return hr;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Exit Linphone Core.
        /// </summary>
        /// <returns>void.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVoicemeetingExit();
        public void Exit()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingExit start", WinApi.ThreadId);

            TOVoicemeetingExit();
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingExit end, no return value", WinApi.ThreadId);

        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Destroying Linphone Core.
        /// </summary>
        /// <returns>void.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVoicemeetingDestroy();
        /// <summary>
        /// Any managed exception raised around the native destroy call is logged and swallowed, so
        /// Destroy never throws to the caller.
        /// </summary>
        public void Destroy()
        {
            try
            {
                logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingDestroy start", WinApi.ThreadId);

                TOVoicemeetingDestroy();
                logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingDestroy end, no return value", WinApi.ThreadId);
            }
            catch(Exception e)//add try...catch for avoid core dump issue
            {
                logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingDestro, Have a Exception, Message is:{0}", e.Message, WinApi.ThreadId);
            }
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to send a PIN as DTMF
        /// </summary>
        /// <param name="dtmf">The DTMF digits.</param>
        /// <returns>void.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVoicemeetingSendPin(string dtmf);

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Set Speaker Device
        /// </summary>
        /// <returns>0 is ok, -1 is error.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int TOVoicemeetingSetSpeakerDevice([MarshalAs(UnmanagedType.LPStr)] string id);
        public int SetSpeakerDevice(MultimediaDeviceControl.TOSoundDevice device)
        {
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetSpeakerDevice start, device is:{0}", device.DeviceName, WinApi.ThreadId);

            // The device is identified by its DirectShow GUID in "B" format, meaning 32 hex digits
            // in braces, for example {00000000-0000-0000-0000-000000000000}. It is marshalled as
            // an ANSI string.
            int hr = TOVoicemeetingSetSpeakerDevice(device.DsGuid.ToString("B"));
            logger.InfoFormat("[{2}][Call Linphone API]:TOVoicemeetingSetSpeakerDevice end, device is:{1}, result is:{0}", hr, device.DeviceName, WinApi.ThreadId);
            return hr;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Set Mic Device
        /// </summary>
        /// <returns>0 is ok, -1 is error.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int TOVoicemeetingSetMicDevice([MarshalAs(UnmanagedType.LPStr)] string id, int mutestart);
        public int SetMicDevice(MultimediaDeviceControl.TOSoundDevice device, bool muted)
        {
            logger.InfoFormat("[{2}][Call Linphone API]:TOVoicemeetingSetMicDevice start, device is:{0}, muted is:{1}", device.DeviceName, muted, WinApi.ThreadId);

            // Muted maps to 1 and unmuted to 0, as the native mutestart flag.
            int hr = TOVoicemeetingSetMicDevice(device.DsGuid.ToString("B"), muted ? 1 : 0);
            logger.InfoFormat("[{3}][Call Linphone API]:TOVoicemeetingSetMicDevice end, device is:{1}, muted is:{2}, result is:{0}", hr, device.DeviceName, muted, WinApi.ThreadId);
            return hr;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Set Echo Canceling
        /// </summary>
        /// <returns>void.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVoicemeetingSetEchoCanceling(bool echo, int delay);
        /// <summary>
        /// The delay defaults to 0 when the caller gives none.
        /// </summary>
        public void SetEchoCanceling(bool echo, int delay = 0)
        {
            logger.InfoFormat("[{2}][Call Linphone API]:TOVoicemeetingSetEchoCanceling start, echo is:{0}, delay is:{1}", echo, delay, WinApi.ThreadId);

            TOVoicemeetingSetEchoCanceling(echo, delay);
            logger.InfoFormat("[{2}][Call Linphone API]:TOVoicemeetingSetEchoCanceling end, echo is:{0}, delay is:{1}, no return value", echo, delay, WinApi.ThreadId);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Get Echo Canceling enabled
        /// </summary>
        /// <returns>bool.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool TOVoicemeetingGetEchoCancelingEnabled();
        public bool GetEchoCancelingEnabled()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingGetState start", WinApi.ThreadId);

            bool hr = TOVoicemeetingGetEchoCancelingEnabled();
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingGetState end, result is:{0}", hr, WinApi.ThreadId);
            return hr;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Set Agc
        /// </summary>
        /// <param name="micAgc">if Mic automatic gain control enabled.</param>
        /// <param name="analog_level_limits_from">AGC AnalogLevelLimits EnableFrom.</param>
        /// <param name="analog_level_limits_to">AGC AnalogLevelLimits EnableTo.</param>
        /// <param name="mode">AGC Mode.</param>
        /// <param name="target_level_dbfs">AGC TargetLevelDbfs.</param>
        /// <param name="speakerAgc">if Speaker automatic gain control enabled.(Not Supported yet!)</param>
        /// <returns>void.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVoicemeetingSetAgc(bool micAgc, int analog_level_limits_from, int analog_level_limits_to, int mode, int target_level_dbfs, bool speakerAgc, bool noiselimitter, int noiselimitlevel);
        /// <summary>
        /// The mode enum is sent as its int value. The noise limiter stays off at level 30 unless
        /// the caller sets it.
        /// </summary>
        public void SetAgc(bool micAgc, int analog_level_limits_from, int analog_level_limits_to, AgcMode mode, int target_level_dbfs, bool speakerAgc, bool noiselimitter = false, int noiselimitlevel = 30)
        {
            logger.InfoFormat("[{8}][Call Linphone API]:TOVoicemeetingSetAgc start, micAgc:{0}, , analog_level_limits_from:{1}, analog_level_limits_to:{2}, mode:{3},target_level_dbfs:{4},speakerAgc:{5},noiselimitter:{6},noiselimitlevel:{7}", micAgc, analog_level_limits_from, analog_level_limits_to, (int)mode, target_level_dbfs, speakerAgc, noiselimitter, noiselimitlevel, WinApi.ThreadId);

            TOVoicemeetingSetAgc(micAgc,
                                 analog_level_limits_from,
                                 analog_level_limits_to,
                                 (int)mode,
                                 target_level_dbfs,
                                 speakerAgc,
                                 noiselimitter,
                                 noiselimitlevel);
            logger.InfoFormat("[{8}][Call Linphone API]:TOVoicemeetingSetAgc end, micAgc:{0}, , analog_level_limits_from:{1}, analog_level_limits_to:{2}, mode:{3},target_level_dbfs:{4},speakerAgc:{5},noiselimitter:{6},noiselimitlevel:{7}, no return value", micAgc, analog_level_limits_from, analog_level_limits_to, (int)mode, target_level_dbfs, speakerAgc, noiselimitter, noiselimitlevel, WinApi.ThreadId);

        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Set HP
        /// </summary>
        /// <param name="highpass">if enable Set HP.</param>
        /// <returns>void.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVoicemeetingSetHP(bool highpass);
        public void SetHP(bool highpass)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetHP start, highpass is:{1}", WinApi.ThreadId, highpass);

            TOVoicemeetingSetHP(highpass);
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetHP end, highpass is:{1}, no return value", WinApi.ThreadId, highpass);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Set NS
        /// </summary>
        /// <param name="ns">if enable Set NS.</param>
        /// <param name="level">NS level.</param>
        /// <returns>void.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVoicemeetingSetNS(bool ns, int level);
        /// <summary>
        /// The level enum is passed to the engine as its underlying int.
        /// </summary>
        public void SetNS(bool ns, NoiseSuppressionLevel level)
        {
            logger.InfoFormat("[{2}][Call Linphone API]:TOVoicemeetingSetNS start, ns is:{0}, level is:{1}", ns, level, WinApi.ThreadId);

            TOVoicemeetingSetNS(ns, (int)level);
            logger.InfoFormat("[{2}][Call Linphone API]:TOVoicemeetingSetNS end, ns is:{0}, level is:{1}, no return value", ns, level, WinApi.ThreadId);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Get Agc enabled
        /// </summary>
        /// <returns>bool.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool TOVoicemeetingGetAgcEnabled();
        public bool GetAgcEnabled()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingGetAgcEnabled start", WinApi.ThreadId);

            bool hr = TOVoicemeetingGetAgcEnabled();
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingGetAgcEnabled end, result is:{0}", hr, WinApi.ThreadId);
            return hr;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to IsSpeakerMuted
        /// </summary>
        /// <returns>bool.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool TOVoicemeetingIsSpeakerMuted();
        public bool IsSpeakerMuted()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingIsSpeakerMuted start", WinApi.ThreadId);

            bool hr = TOVoicemeetingIsSpeakerMuted();
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingIsSpeakerMuted end, result is:{0}", hr, WinApi.ThreadId);
            return hr;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Set SpeakerMute
        /// </summary>
        /// <returns>void.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVoicemeetingSetSpeakerMute(bool muted);
        public void SetSpeakerMute(bool mute)
        {
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetSpeakerMute start, mute is:{0}", mute, WinApi.ThreadId);

            TOVoicemeetingSetSpeakerMute(mute);
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetSpeakerMute end, mute is:{0}, no return value", mute, WinApi.ThreadId);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to IsMicMuted
        /// </summary>
        /// <returns>bool.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool TOVoicemeetingIsMicMuted();
        public bool IsMicMuted()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingIsMicMuted start", WinApi.ThreadId);

            bool hr = TOVoicemeetingIsMicMuted();
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingIsMicMuted end, result is:{0}", hr, WinApi.ThreadId);
            return hr;
        }


        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Set MicMute
        /// </summary>
        /// <returns>void.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVoicemeetingSetMicMute(bool muted);
        public void SetMicMute(bool mute)
        {
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetMicMute start, mute is:{0}", mute, WinApi.ThreadId);

            TOVoicemeetingSetMicMute(mute);
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetMicMute end, mute is:{0}, no return value", mute, WinApi.ThreadId);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Get speaker volume level.
        /// </summary>
        /// <returns>int is the level.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingGetSpeakerLevel();
        public int GetSpeakerLevel()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingGetSpeakerLevel start", WinApi.ThreadId);

            int hr = TOVoicemeetingGetSpeakerLevel();
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingGetSpeakerLevel end, result is:{0}", hr, WinApi.ThreadId);
            return hr;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Set speaker volume level.
        /// </summary>
        /// <param name="level">Speaker volume level. 0:100, Default is 100.</param>
        /// <returns>void.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVoicemeetingSetSpeakerLevel(int level);
        /// <summary>
        /// The native declaration documents the level range as 0 to 100. This wrapper does not
        /// clamp it, and SetMicLevel does not either.
        /// </summary>
        public void SetSpeakerLevel(int level)
        {
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetSpeakerLevel start, level is:{0}", level, WinApi.ThreadId);

            TOVoicemeetingSetSpeakerLevel(level);
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetSpeakerLevel end, level is:{0}, no return value", level, WinApi.ThreadId);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to GetMicGain
        /// </summary>
        /// <returns>float gain.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern float TOVoicemeetingGetMicGain();
        public float GetMicGainDB()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingGetMicGain start", WinApi.ThreadId);

            float hr = TOVoicemeetingGetMicGain();
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingGetMicGain end, result is:{0}", hr, WinApi.ThreadId);
            return hr;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to SetMicGain
        /// </summary>
        /// <returns>void.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVoicemeetingSetMicGain(float gain);
        public void SetMicGainDB(float gain)
        {
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetMicGain start, gain is:{0}", gain, WinApi.ThreadId);

            TOVoicemeetingSetMicGain(gain);
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetMicGain end, gain is:{0}, no return value", gain, WinApi.ThreadId);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to TOVoicemeetingSetSpeakerAgcTarget
        /// </summary>
        /// <param name="target">the target for speaker agc.(-32768,32767)</param>
        /// <returns>int result.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingSetSpeakerAgcTarget(int target);
        /// <summary>
        /// The target must fit the 16-bit signed range -32768..32767 set by the class constants.
        /// Out-of-range values return 0 without logging and without reaching the engine, so the
        /// return value alone does not show whether the call happened.
        /// </summary>
        public int SetSpeakerAgcTarget(int target)
        {
            if (target < TOVM_AGC_TARGET_MIN || target > TOVM_AGC_TARGET_MAX)
            {
                return 0;
            }
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetSpeakerAgcTarget start", WinApi.ThreadId);

            int hr = TOVoicemeetingSetSpeakerAgcTarget(target);
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetSpeakerAgcTarget end, result is:{0}", hr, WinApi.ThreadId);
            return hr;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Get mic volume level.
        /// </summary>
        /// <returns>int is the level.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingGetMicLevel();
        public int GetMicLevel()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingGetMicLevel start", WinApi.ThreadId);

            int hr = TOVoicemeetingGetMicLevel();
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingGetMicLevel end, result is:{0}", hr, WinApi.ThreadId);
            return hr;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Set mic volume level.
        /// </summary>
        /// <param name="level">mic volume level. 0:100, Default is 100.</param>
        /// <returns>void.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVoicemeetingSetMicLevel(int level);
        public void SetMicLevel(int level)
        {
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetMicLevel start, level is:{0}", level, WinApi.ThreadId);

            TOVoicemeetingSetMicLevel(level);
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetMicLevel end, level is:{0}, no return value", level, WinApi.ThreadId);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Set LimitBandwidth.
        /// </summary>
        /// <param name="limitbandwidth">Bandwidth KB/s.</param>
        /// <returns>void.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVoicemeetingSetLimitBandwidth(int limitbandwidth);
        /// <summary>
        /// The limit is forwarded unchecked. The native declaration documents its unit as KB/s.
        /// </summary>
        public void SetLimitBandwidth(int limit)
        {
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetLimitBandwidth start, limit is:{0}", limit, WinApi.ThreadId);

            TOVoicemeetingSetLimitBandwidth(limit);
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetLimitBandwidth end, limit is:{0}, no return value", limit, WinApi.ThreadId);
        }

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVoicemeetingSwitchEcCalibration(bool isEcCalibrationOn);

        /// <summary>
        /// [DLL_INTERNAL Function] Set Voicemeeting config.
        /// </summary>
        /// <param name="videoConfig">JSON_String.</param>
        /// <returns>void.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVoiceMeetingConfig_SetJSON(string videoConfig);
        public void SetVideoConfig(string videoConfig)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoiceMeetingConfig_SetJSON start", WinApi.ThreadId);

            TOVoiceMeetingConfig_SetJSON(videoConfig);
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoiceMeetingConfig_SetJSON end, videoConfig is:{0}, no return value", videoConfig, WinApi.ThreadId);

        }

        /// <summary>
        /// [DLL_INTERNAL Function] Reset config.
        /// </summary>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVoiceMeetingConfig_ResetJSON();


        /// <summary>
        /// [DLL_INTERNAL Function] Register to Peer the vm Name.
        /// </summary>
        /// <returns>void.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RegisterName(string nameString);
        public void SetPeerName(string peerName)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:RegisterName [{1}] start", WinApi.ThreadId, peerName);

            RegisterName(peerName);
            logger.InfoFormat("[{0}][Call Linphone API]:RegisterName [{1}] end, no return value", WinApi.ThreadId, peerName);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] Get audio direction.
        /// </summary>
        /// <returns>direction.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingGetAudioDirection();

        /// <summary>
        /// [DLL_INTERNAL Function] Get video direction.
        /// </summary>
        /// <returns>direction.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingGetVideoDirection();


        /// <summary>
        /// [DLL_INTERNAL Function] Set audio direction.
        /// </summary>
        /// <returns>direction.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingSetAudioDirection(int direction);

        /// <summary>
        /// [DLL_INTERNAL Function] Set video direction.
        /// </summary>
        /// <returns>direction.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingSetVideoDirection(int direction);

        /// <summary>
        /// [DLL_INTERNAL Function] Set video device.
        /// </summary>
        /// <returns>0 success</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingSetVideoDevice([MarshalAs(UnmanagedType.LPStr)] string friendlyName,
                                                               [MarshalAs(UnmanagedType.LPStr)] string mfDevicePath,
                                                               [MarshalAs(UnmanagedType.LPStr)] string dsDevicePath,
                                                               TOVMLinphoneCoreType lcType = TOVMLinphoneCoreType.TOVM_LINPHONE_CORE_TYPE_MAIN);
        public bool SetVideoDevice(MultimediaDeviceControl.VideoDevice device, TOVMLinphoneCoreType lcType = TOVMLinphoneCoreType.TOVM_LINPHONE_CORE_TYPE_MAIN)
        {
            // Empty or null device paths are both sent to the engine as null, never as "". The log
            // prints "(null)" for them.
            string mfDevicePath = (string.IsNullOrEmpty(device.MFDevicePath) ? null : device.MFDevicePath);
            string dsDevicePath = (string.IsNullOrEmpty(device.DSDevicePath) ? null : device.DSDevicePath);
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetVideoDevice start, device:[{1}][{2}][{3}][{4}]", WinApi.ThreadId, device.FriendlyName, mfDevicePath == null ? "(null)" : mfDevicePath,
                                                                                             dsDevicePath == null ? "(null)" : dsDevicePath,
                                                                                             lcType);
            int result = TOVoicemeetingSetVideoDevice(device.FriendlyName, mfDevicePath, dsDevicePath, lcType);

            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetVideoDevice end, device:[{1}][{2}][{3}][{4}], result is:{5}", WinApi.ThreadId, device.FriendlyName, mfDevicePath == null ? "(null)" : mfDevicePath,
                                                                                             dsDevicePath == null ? "(null)" : dsDevicePath,
                                                                                             lcType, result);
            // Only a native result of 0 counts as success; every other code becomes false.
            return (0 == result);
        }


        /// <summary>
        /// [DLL_INTERNAL Function] show camera device property page.
        /// </summary>
        /// <returns>void.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingShowPropertyVideoDevice([MarshalAs(UnmanagedType.LPStr)] string deviceName);
        /// <summary>
        /// The native result is only logged; this method returns void.
        /// </summary>
        public void ShowCameraProperty(string device)
        {
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingShowPropertyVideoDevice start, device is:{0}", device, WinApi.ThreadId);

            int hr = TOVoicemeetingShowPropertyVideoDevice(device);
            logger.InfoFormat("[{2}][Call Linphone API]:TOVoicemeetingShowPropertyVideoDevice end, device is:{0}, result is:{1}", device, hr, WinApi.ThreadId);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] Get the name of video device.
        /// </summary>
        /// <param name="stringbuf">Return the name of device</param>
        /// <param name="nSize">Size of name</param>
        /// <returns>0 is ok, -1 is error.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int TOVoicemeetingGetVideoDevice(StringBuilder stringbuf, uint nSize);
        /// <summary>
        /// Both the buffer capacity and the size sent to the engine are 256, and the two must
        /// change together.
        /// </summary>
        public string GetVideoDevice()
        {
            string ret = "";
            StringBuilder myname = new StringBuilder(256);

            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingGetVideoDevice start", WinApi.ThreadId);
            int hr = TOVoicemeetingGetVideoDevice(myname, 256);
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingGetVideoDevice end, result is:{0}", hr, WinApi.ThreadId);
            try
            {
                // Only the text after the first ": " is kept. For example, "0: Front Cam" yields
                // "Front Cam", and "a: b: c" yields "b". With no separator the whole string is
                // returned, and an empty buffer gives an empty string.
                string[] splitWord = { ": " };
                var arr = myname.ToString().Split(splitWord, StringSplitOptions.None);
                if (arr.Length > 1)
                {
                    ret = arr[1];
                }
                else
                {
                    ret = arr[0];
                }

            }
            catch (ArgumentException)
            {
                ret = myname.ToString();
            }
            catch (Exception)
            {
                ret = "";
            }
            return ret;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] Get the name of Mic device.
        /// </summary>
        /// <param name="stringbuf">Return the name of device</param>
        /// <param name="nSize">Size of name</param>
        /// <returns>0 is ok, -1 is error.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int TOVoicemeetingGetMicDevice(StringBuilder stringbuf, uint nSize);
        /// <summary>
        /// The raw buffer text is returned unchanged, with no ": " splitting as in GetVideoDevice.
        /// The native result code is only logged.
        /// </summary>
        public string GetMicDevice()
        {
            string ret = "";
            StringBuilder myname = new StringBuilder(256);

            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingGetMicDevice start", WinApi.ThreadId);
            int hr = TOVoicemeetingGetMicDevice(myname, 256);
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingGetMicDevice end, result is:{0}", hr, WinApi.ThreadId);
            try
            {
                ret = myname.ToString();
            }
            catch (Exception)
            {
                ret = "";
            }
            return ret;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] Get the name of Speaker device.
        /// </summary>
        /// <param name="stringbuf">Return the name of device</param>
        /// <param name="nSize">Size of name</param>
        /// <returns>0 is ok, -1 is error.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int TOVoicemeetingGetSpeakerDevice(StringBuilder stringbuf, uint nSize);
        /// <summary>
        /// This behaves like GetMicDevice: raw text is returned, and the result code is only
        /// logged.
        /// </summary>
        public string GetSpeakerDevice()
        {
            string ret = "";
            StringBuilder myname = new StringBuilder(256);

            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingGetSpeakerDevice start", WinApi.ThreadId);
            int hr = TOVoicemeetingGetSpeakerDevice(myname, 256);
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingGetSpeakerDevice end, result is:{0}", hr, WinApi.ThreadId);
            try
            {
                ret = myname.ToString();
            }
            catch (Exception)
            {
                ret = "";
            }
            return ret;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Get Audio Direction
        /// </summary>
        /// <returns>Direction StreamDirection enum.</returns>
        public int GetAudioDirection()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingGetAudioDirection start", WinApi.ThreadId);

            int hr = TOVoicemeetingGetAudioDirection();
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingGetAudioDirection end, result is:{0}", hr, WinApi.ThreadId);
            return hr;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Get Video Direction
        /// </summary>
        /// <returns>Direction StreamDirection enum.</returns>
        public int GetVideoDirection()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingGetVideoDirection start", WinApi.ThreadId);

            int hr = TOVoicemeetingGetVideoDirection();
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingGetVideoDirection end, result is:{0}", hr, WinApi.ThreadId);
            return hr;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Set Audio Direction
        /// </summary>
        /// <param name="direction">Direction StreamDirection enum</param>
        /// <returns>int result.</returns>
        public int SetAudioDirection(StreamDirection direction)
        {
            // The enum is passed as its int value. That variable is then reused to hold the native
            // result, which is what gets returned.
            int dir = (int)direction;//transfer for C++ compiler
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetAudioDirection start", WinApi.ThreadId);

            dir = TOVoicemeetingSetAudioDirection(dir);
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetAudioDirection end, result is:{0}", dir, WinApi.ThreadId);
            return dir;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Set Video Direction
        /// </summary>
        /// <param name="direction">Direction StreamDirection enum</param>
        /// <returns>int result.</returns>
        public int SetVideoDirection(StreamDirection direction)
        {
            // As in SetAudioDirection, the int variable first carries the direction and then the
            // native result.
            int dir = (int)direction;//transfer for C++ compiler
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetVideoDirection start", WinApi.ThreadId);

            dir = TOVoicemeetingSetVideoDirection(dir);
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetVideoDirection end, result is:{0}", dir, WinApi.ThreadId);
            return dir;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function Set desk capture mode.
        /// </summary>
        /// <returns>0 success</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingSetDesktopCapture();
        /// <summary>
        /// The native result is only logged and the method returns void. The same holds for
        /// SetApplicationCapture and StopUICapture.
        /// </summary>
        public void SetDesktopCapture()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetDesktopCapture start", WinApi.ThreadId);

            int hr = TOVoicemeetingSetDesktopCapture();
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetDesktopCapture end, result is:{0}", hr, WinApi.ThreadId);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function Set window capture mode.
        /// </summary>
        /// <returns>0 success</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingSetApplicationCapture(uint wHandle);
        public void SetApplicationCapture(uint wHandle)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetApplicationCapture start", WinApi.ThreadId);

            int hr = TOVoicemeetingSetApplicationCapture(wHandle);
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetApplicationCapture end, result is:{0}", hr, WinApi.ThreadId);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function Take off the UI capture Window.
        /// </summary>
        /// <returns>0 success</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingStopUICapture();
        public void StopUICapture()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingStopUICapture start", WinApi.ThreadId);

            int hr = TOVoicemeetingStopUICapture();
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingStopUICapture end, result is:{0}", hr, WinApi.ThreadId);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function Enable Video.
        /// </summary>
        /// <returns>bool result</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool TOVoicemeetingSetVideoEnable(bool enable);
        /// <summary>
        /// The boolean result from the engine is only logged and not returned.
        /// </summary>
        public void VideoEnable(bool enable)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetVideoEnable start", WinApi.ThreadId);

            bool hr = TOVoicemeetingSetVideoEnable(enable);
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetVideoEnable end, result is:{0}", hr, WinApi.ThreadId);

        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to IsVideoEnabled
        /// </summary>
        /// <returns>bool.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool TOVoicemeetingIsVideoEnabled();
        public bool IsVideoEnabled()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingIsVideoEnabled start", WinApi.ThreadId);

            bool hr = TOVoicemeetingIsVideoEnabled();
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingIsVideoEnabled end, result is:{0}", hr, WinApi.ThreadId);
            return hr;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function Enable Video Capture.
        /// </summary>
        /// <returns>0 success</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingSetVideoCaptureEnable(bool enable, TOVMLinphoneCoreType lcType = TOVMLinphoneCoreType.TOVM_LINPHONE_CORE_TYPE_MAIN);
        /// <summary>
        /// True means the engine returned 0.
        /// </summary>
        public bool SetVideoCaptureEnable(bool enable, TOVMLinphoneCoreType lcType = TOVMLinphoneCoreType.TOVM_LINPHONE_CORE_TYPE_MAIN)
        {
            int hr = 0;
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetVideoCaptureEnable start enable:{1} lcType:{2}", WinApi.ThreadId, enable, lcType);
            hr = TOVoicemeetingSetVideoCaptureEnable(enable, lcType);

            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetVideoCaptureEnable end, result is:{1}", WinApi.ThreadId, hr);
            return hr == 0;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to TOVoicemeetingIsVideoCaptureRunning.
        /// </summary>
        /// <returns>bool</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool TOVoicemeetingIsVideoCaptureRunning();
        /// <summary>
        /// This returns false if the native call throws, so an exception and a stopped capture look
        /// the same to the caller.
        /// </summary>
        public bool IsVideoCaptureRunning()
        {
            var hr = false;
            try
            {
                logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingIsVideoCaptureRunning start", WinApi.ThreadId);
                hr = TOVoicemeetingIsVideoCaptureRunning();
                logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingIsVideoCaptureRunning end, result is:{0}", hr, WinApi.ThreadId);
            }
            catch (Exception)
            {
            }
            return hr;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to TOVoicmeetingSetVideoHandle.
        /// </summary>
        /// <returns></returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicmeetingSetVideoHandle(IntPtr mainVDataPtr,
                                                              IntPtr selfVDataPtr,
                                                              TOVMLinphoneCoreType lcType = TOVMLinphoneCoreType.TOVM_LINPHONE_CORE_TYPE_MAIN);
        /// <summary>
        /// The native result is only logged. The initial -1 is always overwritten by the call.
        /// </summary>
        public void SetVideoWindowHandle(IntPtr mainVDataPtr,
                                         IntPtr selfVDataPtr,
                                         TOVMLinphoneCoreType lcType = TOVMLinphoneCoreType.TOVM_LINPHONE_CORE_TYPE_MAIN)
        {
            int ret = -1;
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicmeetingSetVideoHandle start lctype:{1}", WinApi.ThreadId, lcType);
            ret = TOVoicmeetingSetVideoHandle(mainVDataPtr, selfVDataPtr, lcType);
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicmeetingSetVideoHandle end, result is:{1}", WinApi.ThreadId, ret);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to Get current quality.
        /// </summary>
        /// <returns>float quality</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern float TOVoicemeetingGetCurrentQuality();
        /// <summary>
        /// These log at Debug rather than Info level, unlike most calls here, so they stay quiet
        /// under Info logging. GetReceiveRate does the same.
        /// </summary>
        public float GetNowQuality()
        {
            logger.DebugFormat("[{0}][Call Linphone API]:TOVoicemeetingGetCurrentQuality start", WinApi.ThreadId);

            float hr = TOVoicemeetingGetCurrentQuality();
            logger.DebugFormat("[{1}][Call Linphone API]:TOVoicemeetingGetCurrentQuality end, result is:{0}", hr, WinApi.ThreadId);
            return hr;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the dll function to Get bitrate.
        /// </summary>
        /// <returns>TOVoicemeetingBitrate struct</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe TovmBitrate* TOVoicemeetingGetBitrate();
        /// <summary>
        /// A null pointer from the engine yields a default struct with every field zero. Otherwise
        /// the struct is copied out of native memory by value, so later native changes do not
        /// affect the returned copy.
        /// </summary>
        public unsafe TovmBitrate GetNowBitrate()
        {
            TovmBitrate* pbr = TOVoicemeetingGetBitrate();
            TovmBitrate tbr = new TovmBitrate();
            if (pbr != (TovmBitrate*)0)
            {
                tbr = (TovmBitrate)(*pbr);
            }
            return tbr;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] the dll function to Get main bitrate.
        /// </summary>
        /// <returns>TOVoicemeetingBitrate struct</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe TovmBitrate* TOVoicemeetingGetMainBitrate();
        /// <summary>
        /// This follows the same rule as GetNowBitrate: null gives a zeroed struct, otherwise a
        /// copy is returned.
        /// </summary>
        public unsafe TovmBitrate GetNowMainBitrate()
        {
            TovmBitrate* pbr = TOVoicemeetingGetMainBitrate();
            TovmBitrate tbr = new TovmBitrate();
            if (pbr != (TovmBitrate*)0)
            {
                tbr = (TovmBitrate)(*pbr);
            }
            return tbr;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] Reset connection to the host server.
        /// </summary>
        /// <returns>void.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVoicemeetingResetManually();
        public void ResetManually()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingResetManually start", WinApi.ThreadId);

            TOVoicemeetingResetManually();
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingResetManually end, no return value", WinApi.ThreadId);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] Get receive rate.
        /// </summary>
        /// <returns>int rate.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingGetReceiveRate();
        public int GetReceiveRate()
        {
            logger.DebugFormat("[{0}][Call Linphone API]:TOVoicemeetingGetReceiveRate start", WinApi.ThreadId);

            int limit = TOVoicemeetingGetReceiveRate();
            logger.DebugFormat("[{1}][Call Linphone API]:TOVoicemeetingGetReceiveRate end, result is:{0}", limit, WinApi.ThreadId);
            return limit;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] Auto Limitation enable, get last mode
        /// </summary>
        /// <returns>int mode.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingGetLastMode();
        public VLIMITATION GetLastMode()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingGetLastMode start", WinApi.ThreadId);
            // The native int is cast straight to VLIMITATION. A value with no matching member
            // still casts and appears as a number.
            VLIMITATION limit = (VLIMITATION)TOVoicemeetingGetLastMode();
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingGetLastMode end, result is:{0}", limit, WinApi.ThreadId);
            return limit;
        }

        /// <summary>
        /// [DLL_INTERNAL Function] Force Set receive rate.
        /// </summary>
        /// <returns>int result.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingSetReceiveRateParam_Force(int rate);
        /// <summary>
        /// The native result is only logged; this method returns void.
        /// </summary>
        public void SetReceiveRate_Force(int rate)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetReceiveRateParam_Force start", WinApi.ThreadId);
            int limit = TOVoicemeetingSetReceiveRateParam_Force(rate);
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetReceiveRateParam_Force end, result is:{0}", limit, WinApi.ThreadId);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] Set receive rate.
        /// </summary>
        /// <returns>int result.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingSetReceiveRate(int rate);
        public int SetReceiveRate(int value)
        {
            logger.InfoFormat("[{1}][Call Linphone API]:TOVoicemeetingSetReceiveRate start, value is:{0}", value, WinApi.ThreadId);

            int ret = TOVoicemeetingSetReceiveRate(value);
            logger.InfoFormat("[{2}][Call Linphone API]:TOVoicemeetingSetReceiveRate end, value is:{0}, result is:{1}", value, ret, WinApi.ThreadId);
            return ret;
        }


        /// <summary>
        /// [DLL_INTERNAL Function] the DLL function to TOVoiceMeeting_SendDTMFTONE.
        /// </summary>
        /// <returns>void.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVoiceMeeting_SendDTMFTONE(char tonecode, int millisec);
        /// <summary>
        /// The tone character and its duration in milliseconds are forwarded unchanged.
        /// </summary>
        public void SendDTMF(char tonecode, int millisec)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoiceMeeting_SendDTMFTONE start", WinApi.ThreadId);

            TOVoiceMeeting_SendDTMFTONE(tonecode, millisec);
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoiceMeeting_SendDTMFTONE end, no return value", WinApi.ThreadId);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] Get download bandwitdh from peer.
        /// </summary>
        /// <returns>Get download bandwitdh from peer, 0 is unknow.</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingGetDownloadBandwidth();


        /// <summary>
        /// [DLL_INTERNAL Function] Get rate modification information on receiving end.
        /// </summary>
        /// <returns>-1 : network is getting bad, should reduce sending rate. 0:no need to modify. 1:network is good, could increase sending rate</returns>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingGetReceiveDeltaQual();

        /// <summary>
        /// [DLL_INTERNAL Function] Set the motion JPEG hide flag.
        /// </summary>
        /// <param name="hide">The hide flag.</param>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetMJPGHIDEFlag(int hide);
        /// <summary>
        /// The flag defaults to 0 when omitted.
        /// </summary>
        public void SetMotionJpegFlag(int hide = 0)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:SetMotionJpegFlag start, param is:{1}", WinApi.ThreadId, hide);
            SetMJPGHIDEFlag(hide);
            logger.InfoFormat("[{0}][Call Linphone API]:SetMotionJpegFlag end, no return value", WinApi.ThreadId);
        }

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingSendtVideoFir();
        /// <summary>
        /// The native result is only logged.
        /// </summary>
        public void TOVoicemeetingSendtVideoFIR()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSendtVideoFir start", WinApi.ThreadId);

            int ret = TOVoicemeetingSendtVideoFir();
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSendtVideoFir end, result value is:{1}", WinApi.ThreadId, ret);
        }

        /// <summary>
        /// [DLL_INTERNAL Function] Call voicemeeting function to send a jpeg which sent from C#
        /// </summary>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool TOVoicemeetingSetCameraPicture(IntPtr inputJpeg,
                                                                  int JpegSize,
                                                                  TOVMLinphoneCoreType lcType = TOVMLinphoneCoreType.TOVM_LINPHONE_CORE_TYPE_MAIN);
        /// <summary>
        /// The JPEG buffer pointer and its size go to the engine unchecked; the caller owns the
        /// buffer.
        /// </summary>
        public bool SetCameraPicture(IntPtr inputJpeg,
                                     int JpegSize,
                                     TOVMLinphoneCoreType lcType = TOVMLinphoneCoreType.TOVM_LINPHONE_CORE_TYPE_MAIN)
        {

            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetCameraPicture start lcType:{1}", WinApi.ThreadId, lcType);

            bool ret = TOVoicemeetingSetCameraPicture(inputJpeg, JpegSize, lcType);
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetCameraPicture end, result value is:{1}", WinApi.ThreadId, ret);
            return ret;
        }
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool TOVoicemeetingCancelCameraPicture();

        /// <summary>
        /// [DLL_INTERNAL Function] Call voicemeeting to set the background picture in a C# format
        /// </summary>
        /// <param name="maskEnable">Param is not used, any value is ok</param >
        /// <param name="thresholdForCam">Param is not used, any value is ok</param >
        /// <param name="thresholdForMask">Param is not used, any value is ok</param >
        /// <param name="bgPicture">Background picture buffer ptr, C# format</param >
        /// <param name="bgPictureWidth">Param is not used, any value is ok</param >
        /// <param name="bgPictureHeight">Param is not used, any value is ok</param >
        /// <param name="bgBitCount">Param is not used, any value is ok</param >
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool TOVoicemeetingSetBgMask(bool maskEnable,
                                                           float thresholdForCam,
                                                           float thresholdForMask,
                                                           IntPtr bgPicture,
                                                           int bgPictureWidth,
                                                           int bgPictureHeight,
                                                           int bgBitCount,
                                                           TOVMLinphoneCoreType lcType = TOVMLinphoneCoreType.TOVM_LINPHONE_CORE_TYPE_MAIN);
        /// <summary>
        /// Every argument is forwarded unchanged, including the ones that the native declaration's
        /// comments mark as unused.
        /// </summary>
        public bool SetBgMask(bool maskEnable,
                              float thresholdForCam,
                              float thresholdForMask,
                              IntPtr bgPicture,
                              int bgPictureWidth,
                              int bgPictureHeight,
                              int bgBitCount,
                              TOVMLinphoneCoreType lcType = TOVMLinphoneCoreType.TOVM_LINPHONE_CORE_TYPE_MAIN)
        {

            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetBgMask lcType:{1} start", WinApi.ThreadId, lcType);

            bool ret = TOVoicemeetingSetBgMask(maskEnable,
                                               thresholdForCam, 
                                               thresholdForMask,
                                               bgPicture,
                                               bgPictureWidth, 
                                               bgPictureHeight,
                                               bgBitCount, lcType);

            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingSetBgMask end, result value is:{1}", WinApi.ThreadId, ret);
            return ret;
        }

        /// <summary>
        /// CharSet.Unicode makes the file and mutex names marshal as UTF-16. The other string
        /// imports in this class use the default ANSI marshalling.
        /// </summary>
        [DllImport("libTOVoicemeeting.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern bool TOVoicemeetingStartRecording(string recordFileName,
                                                                MSAVRecMode recordMode,
                                                                IntPtr imageData,
                                                                string recordMutexName,
                                                                int imageWidth,
                                                                int imageHeight,
                                                                float recordFps,
                                                                uint videoBps);
        /// <summary>
        /// The boolean result from the engine is only logged, not returned, so callers cannot see a
        /// failed start here.
        /// </summary>
        public void StartLocalRecording(StartLocalRecordingArgs args)
        {
            // The args text is concatenated into the format string itself. Any brace in it is
            // therefore read by InfoFormat as a placeholder.
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingStartRecording start " + args.ToString(), WinApi.ThreadId);
            // for setting MSAVRecManager creation params: MSAVRecordingParameters instance
            // defined in RecAVManagerMedia.h[120]
            bool hr = TOVoicemeetingStartRecording(args.RecordFileName,
                                args.RecordMode,
                                args.ImageData,
                                args.RecordMutexName,
                                args.ImageWidth,
                                args.ImageHeight,
                                args.RecordFps,
                                args.VideoBps);
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingStartRecording end, result value is:{1}", WinApi.ThreadId, hr);
        }

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool TOVoicemeetingStopRecording();
        public bool StopLocalRecording()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingStopRecording start", WinApi.ThreadId);
            bool hr = TOVoicemeetingStopRecording();
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingStopRecording end, result value is:{1}", WinApi.ThreadId, hr);
            return hr;
        }

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool TOVoicemeetingStartAppAudioCapture(uint audioProcessId);
        /// <summary>
        /// As with StartLocalRecording, the result is only logged.
        /// </summary>
        public void StartAppAudioCaptureForRecording(uint audioProcessId)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingStartAppAudioCapture start, audioProcessId=" + audioProcessId.ToString(), WinApi.ThreadId);
            bool hr = TOVoicemeetingStartAppAudioCapture(audioProcessId);
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingStartAppAudioCapture end, result value is:{1}", WinApi.ThreadId, hr);
        }

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool TOVoicemeetingStopAppAudioCapture();
        public bool StopAppAudioCaptureForRecording()
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingStopAppAudioCapture start", WinApi.ThreadId);
            bool hr = TOVoicemeetingStopAppAudioCapture();
            logger.InfoFormat("[{0}][Call Linphone API]:TOVoicemeetingStopAppAudioCapture end, result value is:{1}", WinApi.ThreadId, hr);
            return hr;
        }

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool TOVoicemeetingSetMicMuteNotInVideoConference(bool mute);


        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVideoDevTestCreate(TOVDTStateCallback vdtStateCb, TOVDTCommonEventCallback vdtCommonEventCb);

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOVideoDevTestDestroy();

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVideoDevTestEnable(bool enable);

        /// <summary>
        /// Delegates handed to the native engine are marshalled as function pointers. The caller
        /// must hold a managed reference to each one for as long as the engine may call it, or the
        /// garbage collector can reclaim it while native code still uses it.
        /// </summary>
        public delegate void VoicemeetingNoticeMessage(string message);
        public delegate void VoicemeetingStateCallback(VoiceMeetingState state, VoiceMeetingError error);
        public delegate void VoicemeetingNetStateCallback(VoiceMeetingNetState state);
        public delegate void VoicemeetingInfoCallback(float micenergy, float sppeakerenagy, int mic_raw_after, int spk_raw_after);
        public delegate void VoicemeetingCommonEventCallback(VoiceMeetingCommonEvent event_code);
        public delegate void VoicemeetingProfileImageCallback(int flag);
        public delegate void VoicemeetingImagesizeCallback(int width, int height);
        //for video device test feature
        public delegate void TOVDTStateCallback(TOVDTState state);
        public delegate void TOVDTCommonEventCallback(VoiceMeetingCommonEvent event_code);

    }
}

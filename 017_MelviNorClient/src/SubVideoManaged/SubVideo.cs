/*
 * Wraps the native sub-video functions of libTOVoicemeeting, each keyed by a call number the
 * caller supplies. Every public wrapper except GetNowBitrate logs a start line, calls the matching
 * native function with that call number, and logs an end line carrying the thread id and, where
 * there is one, the result. Create, GetNowQuality and GetReceiveRate log at Debug level and the
 * rest at Info. Create registers the state and notice callbacks and Init supplies the ports.
 * SetTunnelSettings and Connect then join a conference, while Disconnect, Exit and Destroy wind it
 * down. Apart from the logger, the object keeps no state, so one instance can serve any number of
 * call numbers.
 */
using System;
using System.Runtime.InteropServices;
using log4net;
using MelviNor.Client.VoicemeetingManaged;
using MelviNor.Client.UIFramework.Utilities;


namespace MelviNor.Client.SubVideoManaged
{   
    /// <summary>
    /// No delegate references are kept here. Callbacks given to Create go straight to native code,
    /// so the caller must keep them referenced for as long as the native session may invoke them,
    /// or the garbage collector may reclaim them.
    /// </summary>
    public class SubVideo
    {
        ///////////////////////////////////////回调函数//////////////////////////////
        //SubVideoStateCallback
        public delegate void SubVideoStateCallback(int callNumber ,SubVideoState state, SubVideoError error);

        //SubVideoNoticeMessage
        public delegate void SubVideoNoticeMessage(int callNumber , String message);


        //SubVideoInfoCallback
        public delegate void SubVideoInfoCallback(int callNumber , float micenergy, float sppeakerenagy);

        ///////////////////////////////////状态机接口////////////////////////////////
        /** 状态机定义 */
        //创建
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOSBCreate(int callNumber, SubVideoStateCallback callback, SubVideoNoticeMessage message);

        //初始化
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOSBInit(int callNumber , Boolean videoEnabled, ushort startPort, ushort endPort, ushort udpPort, ushort tcpPort, ushort tlsPort);

        // Set tunnel settings
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOSBSetTunnelSettings(int callNumber, Boolean useTunnel, String tunnel_ip, ushort tunnel_port, String proxy, ushort proxy_port, String name, String pass);


        //进入会议
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOSBConnect(int callNumber ,  String identity,  String password,  String conference);

        //设置流方向
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOSBSetVideoDirection(int callNumber, int direction);

        //获取当前状态
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOSBGetState(int callNumber);

        //退出会议
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOSBHangup(int callNumber);

        //退出初始化
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOSBExit(int callNumber);

        //销毁
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOSBDestroy(int callNumber);

        //设置视频预览
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool TOSBSetVideoEnable(int callNumber, Boolean enable);

        /// <summary>
        /// Returns a native bool, marshalled by default from a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool TOSBIsVideoEnabled(int callNumber);

        //设置视频显示窗口
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOSBSetVideoHandle( int callNumber, IntPtr memoryHandle);

        //获取码率
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe TovmBitrate* TOSBGetBitrate(int callNumber);
        //手动复位
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOSBResetManually(int callNUmber);

        /// <summary>
        /// Registers the energy-level callback for one call number; the delegate is handed to
        /// native code as is, so the same reachability rule as for the Create callbacks applies.
        /// </summary>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TOSBSetInfoCallback(int callNumber, SubVideoInfoCallback infocallback);

        //Video Rec Param
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOSBSetReceiveRate(int callNumber, int rate);

        /// <summary>
        /// The forced variant of setting the receive rate, used by SetReceiveRate_Force; the
        /// ordinary setter is TOSBSetReceiveRate above.
        /// </summary>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOSBSetReceiveRateParam_Force(int callNumber, int rate);

        /// <summary>
        /// The receive-rate, bandwidth and delta-quality getters each return a plain int for the
        /// given call number.
        /// </summary>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOSBGetReceiveRate(int callNumber);

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOSBGetDownloadBandwidth(int callNumber);

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOSBGetReceiveDeltaQual(int callNumber);

        /// <summary>
        /// Returns a float, unlike the int-valued rate getters above.
        /// </summary>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern float TOSBGetCurrentQuality(int callNumber);

        //Video
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RegisterNameSB(int callNumber, String nameString);

        /// <summary>
        /// Used by the public TOSBVoicemeetingSendtVideoFIR wrapper, which logs its int result.
        /// </summary>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOSBVoicemeetingSendtVideoFir(int callNumber);

        /// <summary>
        /// Supplied once through the constructor and used by every logging wrapper; a null logger
        /// makes those wrappers throw NullReferenceException.
        /// </summary>
        private ILog logger;

        public SubVideo(ILog log)
        {
            this.logger = log;
        }
        /// <summary>
        /// Returns the native result unchanged; the two delegates are passed through without being
        /// stored.
        /// </summary>
        public int Create(int callNumber, SubVideoStateCallback SubVideoStateCallback, SubVideoNoticeMessage SubVideoNoticeMessage)
        {
            logger.DebugFormat("[{1}][Call Linphone API]:TOSBCreate start, callNumber is:{0}", callNumber, WinApi.ThreadId);
            int returnValue = TOSBCreate(callNumber, SubVideoStateCallback, SubVideoNoticeMessage);
            logger.DebugFormat("[{2}][Call Linphone API]:TOSBCreate end, callNumber is:{1},result is:{0}", returnValue, callNumber, WinApi.ThreadId);
            return returnValue;
        }

        /// <summary>
        /// Always passes true for the native video flag. The port range startAudioPort to
        /// endAudioPort and one SIP port each for UDP, TCP and TLS go through unchanged.
        /// </summary>
        public int Init(int callNumber, ushort startAudioPort, ushort endAudioPort, ushort sipUdpPort, ushort sipTcpPort, ushort sipTlsPort)
        {
            logger.InfoFormat("[{1}][Call Linphone API]:TOSBInit start, callNumber is:{0}", callNumber, WinApi.ThreadId);
            int returnValue = TOSBInit(callNumber, true, startAudioPort, endAudioPort, sipUdpPort, sipTcpPort, sipTlsPort);
            logger.InfoFormat("[{2}][Call Linphone API]:TOSBInit end, callNumber is:{1}, result is:{0}", returnValue, callNumber, WinApi.ThreadId);
            return returnValue;
        }

        /// <summary>
        /// Strings, including name and pass, use the default ANSI marshalling for string
        /// parameters. Only the call number and result are logged, never the tunnel address or
        /// credentials.
        /// </summary>
        public int SetTunnelSettings(int callNumber, bool useTunnel, String tunnel_ip, ushort tunnel_port, String proxy, ushort proxy_port, String name, String pass)
        {
            logger.InfoFormat("[{1}][Call Linphone API]:TOSBSetTunnelSettings start, callNumber is:{0}", callNumber, WinApi.ThreadId);                      
            int returnValue = TOSBSetTunnelSettings(callNumber, useTunnel, tunnel_ip, tunnel_port, proxy, proxy_port, name, pass);
            logger.InfoFormat("[{2}][Call Linphone API]:TOSBSetTunnelSettings end, callNumber is:{1}, result is:{0}", returnValue, callNumber, WinApi.ThreadId);
            return returnValue;
        }

        /// <summary>
        /// The initial 0 is always replaced by the native return, and the user, password and
        /// conference are not logged.
        /// </summary>
        public int Connect(int callNumber , String user, String pass, String conference)
        {
            int result = 0;
            logger.InfoFormat("[{1}][Call Linphone API]:TOSBConnect start, callNumber is:{0}", callNumber, WinApi.ThreadId);
            result = TOSBConnect(callNumber, user, pass, conference);
            logger.InfoFormat("[{2}][Call Linphone API]:TOSBConnect end, callNumber is:{1}, result is:{0}", result, callNumber, WinApi.ThreadId);
            return result;
        }

        /// <summary>
        /// The int that TOSBHangup returns is not read, so the end log line reports no value.
        /// </summary>
        public void Disconnect(int callNumber)
        {
            logger.InfoFormat("[{1}][Call Linphone API]:TOSBHangup start, callNumber:{0}", callNumber, WinApi.ThreadId);
            TOSBHangup(callNumber);
            logger.InfoFormat("[{1}][Call Linphone API]:TOSBHangup end, callNumber:{0}, no return value", callNumber, WinApi.ThreadId);
        }

        /// <summary>
        /// A void native call; only its start and end are logged.
        /// </summary>
        public void Exit(int callNumber)
        {
            logger.InfoFormat("[{1}][Call Linphone API]:TOSBExit start, callNumber:{0}", callNumber, WinApi.ThreadId);
            TOSBExit(callNumber);
            logger.InfoFormat("[{1}][Call Linphone API]:TOSBExit end, callNumber:{0}, no return value", callNumber, WinApi.ThreadId);
        }

        /// <summary>
        /// Any exception raised inside the try, from the native call or from logging, is logged
        /// with its message and not rethrown. Teardown therefore does not pass errors such as a
        /// missing DLL entry point on to the caller.
        /// </summary>
        public void Destroy(int callNumber)
        {

            try
            {
                logger.InfoFormat("[{1}][Call Linphone API]:TOSBDestroy start, callNumber:{0}", callNumber, WinApi.ThreadId);
                TOSBDestroy(callNumber);
                logger.InfoFormat("[{1}][Call Linphone API]:TOSBDestroy end, callNumber:{0}, no return value", callNumber, WinApi.ThreadId);
            }
            catch (Exception e)
            {
                logger.ErrorFormat("[{1}][Call Linphone API]:TOSBDestroy, Have a exception:{0}", e.Message, WinApi.ThreadId);
            }
            

        }

        //获取码率
        public unsafe TovmBitrate GetNowBitrate( int callNumber)
        {
            // The native struct is copied by value into resultbitrate, so the returned TovmBitrate
            // no longer depends on the native memory once this method returns.
            TovmBitrate* bitrate = TOSBGetBitrate(callNumber);            
            TovmBitrate resultbitrate = new TovmBitrate();

            // When the native side returns a null pointer, the caller gets the value built by new
            // TovmBitrate() instead.
            if (bitrate != null)
            {
                resultbitrate = *bitrate;
            }
            return resultbitrate;

        }

        /// <summary>
        /// Logs at Debug level and returns the native float as is.
        /// </summary>
        public float GetNowQuality( int callNumber)
        {
            logger.DebugFormat("[{1}][Call Linphone API]:TOSBGetCurrentQuality start, callNumber is:{0}", callNumber, WinApi.ThreadId);
            float returnValue = TOSBGetCurrentQuality(callNumber);
            logger.DebugFormat("[{2}][Call Linphone API]:TOSBGetCurrentQuality end, callNumber is:{1}, result is:{0}", returnValue, callNumber, WinApi.ThreadId);
            return returnValue;

        }

        public void SetVideoDirection(int callNumber, SBStreamDirection direction)
        {

            // The enum goes over as its int, so SENDRECV is sent as 0, RECVONLY as 1, SENDONLY as
            // 2 and INACTIVE as 4. The native result appears in the log but is not returned.
            int nativedirection = (int)direction;
            logger.InfoFormat("[{2}][Call Linphone API]:TOSBSetVideoDirection start, callNumber is:{0}, direction:{1}", callNumber, direction, WinApi.ThreadId);
            int returnValue = TOSBSetVideoDirection(callNumber, nativedirection);
            logger.InfoFormat("[{3}][Call Linphone API]:TOSBSetVideoDirection end, callNumber is:{1}, direction:{2}, result is:{0}", returnValue , callNumber, direction , WinApi.ThreadId);

        }

        /// <summary>
        /// Hands the window handle to native code for this call's video display; no return value
        /// comes back.
        /// </summary>
        public void SetVideoWindowHandle(int callNumber,IntPtr windowHandle)
        {

            logger.InfoFormat("[{1}][Call Linphone API]:TOSBSetVideoHandle start, mCallNumber:{0}", callNumber, WinApi.ThreadId);
            TOSBSetVideoHandle(callNumber, windowHandle);
            logger.InfoFormat("[{1}][Call Linphone API]:TOSBSetVideoHandle end, mCallNumber:{0}, no return value", callNumber, WinApi.ThreadId);

        }

        /// <summary>
        /// A void native reset for the given call number, logged at Info level.
        /// </summary>
        public void ResetManually(int callNumber) 
        {
            logger.InfoFormat("[{1}][Call Linphone API]:TOSBResetManually start, callNumber:{0}", callNumber, WinApi.ThreadId);
            TOSBResetManually(callNumber);
            logger.InfoFormat("[{1}][Call Linphone API]:TOSBResetManually end, callNumber:{0}, no return value", callNumber, WinApi.ThreadId);

        }

        /// <summary>
        /// Logs at Debug level, so with log4net set to Info or above these two lines are not
        /// written.
        /// </summary>
        public int GetReceiveRate(int callNumber)
        {
            logger.DebugFormat("[{1}][Debug:Call Linphone API]:TOSBGetReceiveRate start, callNumber is:{0}", callNumber, WinApi.ThreadId);
            int result = TOSBGetReceiveRate(callNumber);
            logger.DebugFormat("[{2}][Debug:Call Linphone API]:TOSBGetReceiveRate end, callNumber is:{1}, result is:{0}", result, callNumber, WinApi.ThreadId);
            return result;

        }

        /// <summary>
        /// Returns the native result of setting the receive rate; setValue passes through
        /// unchanged.
        /// </summary>
        public int SetReceiveRate(int callNumber , int setValue) 
        {
            logger.InfoFormat("[{2}][Call Linphone API]:TOSBSetReceiveRate start, callNumber is:{0}, setValue:{1}", callNumber, setValue, WinApi.ThreadId);
            int returnValue = TOSBSetReceiveRate(callNumber, setValue);
            logger.InfoFormat("[{3}][Call Linphone API]:TOSBSetReceiveRate end, callNumber is:{1}, setValue:{2}, result is:{0}", returnValue, callNumber, setValue, WinApi.ThreadId);
            return returnValue;
        }



        /// <summary>
        /// Unlike SetReceiveRate, this calls the _Force native variant and returns nothing; its int
        /// result appears only in the end log line.
        /// </summary>
        public void SetReceiveRate_Force(int callNumber, int rate)
        {
            logger.InfoFormat("[{2}][Call Linphone API]:TOSBSetReceiveRateParam_Force start, rate:{1}, callNumber is:{0}", callNumber, rate, WinApi.ThreadId);
            int rawReturnValue = TOSBSetReceiveRateParam_Force(callNumber, rate);
            logger.InfoFormat("[{3}][Call Linphone API]:TOSBSetReceiveRateParam_Force end, rate:{2}, callNumber is:{1}, result is:{0}", rawReturnValue, callNumber, rate, WinApi.ThreadId);
        }

        /// <summary>
        /// Passes the peer name to RegisterNameSB for this call number.
        /// </summary>
        public void SetPeerName(int callNumber, String peerName)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:RegisterName [{1}] start,callNumber is:{2}", WinApi.ThreadId, peerName, callNumber);
            RegisterNameSB(callNumber, peerName);
            logger.InfoFormat("[{0}][Call Linphone API]:RegisterName [{1}] end, no return value,callNumber is:{2}", WinApi.ThreadId, peerName, callNumber);

        }

        /// <summary>
        /// The native int result is logged only and not returned to the caller.
        /// </summary>
        public void TOSBVoicemeetingSendtVideoFIR(int callNumber)
        {
            logger.InfoFormat("[{0}][Call Linphone API]:TOSBVoicemeetingSendtVideoFir start ,callNumber is:{1}", WinApi.ThreadId, callNumber);
            int returnValue = TOSBVoicemeetingSendtVideoFir(callNumber);
            logger.InfoFormat("[{0}][Call Linphone API]:TOSBVoicemeetingSendtVideoFir end, callNumber is:{1}, result is:{2}", WinApi.ThreadId, callNumber, returnValue);
        }
    }

    //枚举
    public enum SubVideoState
    {
        /// <summary>
        /// Members are numbered 0 to 20 in declaration order and arrive as the state argument of
        /// SubVideoStateCallback; for example, TOSB_STATE_CONNECTED is 7 and
        /// TOSB_NOTIFY_APPSHARERUNNING is 20.
        /// </summary>
        TOSB_STATE_NONE,
        TOSB_STATE_CREATED,
        TOSB_STATE_INITIALIZED,
        TOSB_STATE_STARTED,
        TOSB_STATE_REGISTERING,
        TOSB_STATE_REGISTERED,
        TOSB_STATE_CALLING,
        TOSB_STATE_CONNECTED,
        TOSB_STATE_STREAMSRUNNING,
        TOSB_STATE_DEVICECHANGE,
        TOSB_STATE_TERMINATED_FROM_SERVER,
        TOSB_STATE_PAUSED,
        TOSB_STATE_RESUMING,
        TOSB_STATE_UPDATING,
        TOSB_STATE_TERMINATING,
        TOSB_STATE_TERMINATED,
        TOSB_STATE_UNREGISTERING,
        TOSB_STATE_UNREGISTERED,
        TOSB_STATE_STOPPED,
        TOSB_NOTIFY_INFO,
        TOSB_NOTIFY_APPSHARERUNNING
    }
    //状态错误信息
    public enum SubVideoError
    {
        /// <summary>
        /// Numbered 0 to 4 and delivered as the error argument alongside the state; TOSB_ERROR_NONE
        /// is 0.
        /// </summary>
        TOSB_ERROR_NONE,
        TOSB_ERROR_REGISTRATION_IO_ERROR,
        TOSB_ERROR_NOTFOUND,
        TOSB_ERROR_SIP_TIMEOUT,
        TOSB_ERROR_RTP_TIMEOUT
    }

    //推拉流
    public enum SBStreamDirection
    {
        /// <summary>
        /// SENDRECV, RECVONLY and SENDONLY take 0 to 2 implicitly, while INACTIVE is set to 4, so
        /// no member has the value 3.
        /// </summary>
        TOSB_DIRECTION_SENDRECV,
        TOSB_DIRECTOIN_RECVONLY,
        TOSB_DIRECTION_SENDONLY,
        TOSB_DIRECTION_INACTIVE = 4
    }

}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using MelviNor.Client.VoicemeetingManaged;

namespace VideoInformation
{
#if VIDEOINFORMATION_OWN_VOICEMEETINGSTATE // one copy is built: 017's MelviNor.Client.VoicemeetingManaged.VoiceMeetingState
    /// <summary>
    /// Voice meeting state TOVM_STATE_XXX definition
    /// </summary>
    public enum VoiceMeetingState
    {
        /// <summary>
        /// Values are positional, starting at 0 and rising by one. TOVM_STATE_CONNECTED is 9 and
        /// TOVM_NOTIFY_APPSHARERUNNING is 22. They must stay in the same order as the engine's
        /// codes, because inserting an entry shifts every later value.
        /// </summary>
        TOVM_STATE_NONE = 0,
        TOVM_STATE_CREATED							,
        TOVM_STATE_INITIALIZED						,
        TOVM_STATE_EC_TEST_START      ,
        TOVM_STATE_EC_TESTING         ,
        TOVM_STATE_STARTED							,
        TOVM_STATE_REGISTERING						,
        TOVM_STATE_REGISTERED						,
        TOVM_STATE_CALLING							,
        TOVM_STATE_CONNECTED						,
        TOVM_STATE_STREAMSRUNNING					,
        TOVM_STATE_DEVICECHANGE						,
        TOVM_STATE_TERMINATED_FROM_SERVER			,
        TOVM_STATE_PAUSED							,
        TOVM_STATE_RESUMING							,
        TOVM_STATE_UPDATING							,
        TOVM_STATE_TERMINATING						,
        TOVM_STATE_TERMINATED						,
        TOVM_STATE_UNREGISTERING					,
        TOVM_STATE_UNREGISTERED						,
        TOVM_STATE_STOPPED							,
        TOVM_NOTIFY_INFO							,
        TOVM_NOTIFY_APPSHARERUNNING					,
    };
#endif

#if VIDEOINFORMATION_OWN_NSLEVEL // one copy is built: 017's MelviNor.Client.VoicemeetingManaged.NoiseSuppressionLevel
    /// <summary>
    /// Value limitation setting for video
    /// </summary>
    public enum NSLevel
    {
        /// <summary>
        /// Implicit values run from kLow = 0 to kOff = 4. Reordering changes what a native integer
        /// maps to.
        /// </summary>
        kLow,
        kModerate,
        kHigh,
        kVeryHigh,
        kOff
    };
#endif

#if VIDEOINFORMATION_OWN_VLIMITAION // one copy is built: 017's MelviNor.Client.VoicemeetingManaged.VLIMITATION
    /// <summary>
    /// Current values for Noise suppression, echo cancel, video bitrate, framerate...
    /// </summary>
    public enum VLIMITAION
    {
        /// <summary>
        /// LIMITATION_L0 is 1, LIMITATION_AP is 5 and LIMITATION_APL3 is 9. The order must match
        /// the native values, since this enum is marshalled inside TovmVcQty.
        /// </summary>
        LIMITATION_VOICE = 0,
        LIMITATION_L0,
        LIMITATION_L1,
        LIMITATION_L2,
        LIMITATION_L3,
        LIMITATION_AP,
        LIMITATION_APL0,
        LIMITATION_APL1,
        LIMITATION_APL2,
        LIMITATION_APL3
    };
#endif

#if VIDEOINFORMATION_OWN_TOVMBITRATE // one copy is built: 017's MelviNor.Client.VoicemeetingManaged.TovmBitrate
    /// <summary>
    /// Struct for bitrate and other information.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct TovmBitrate
    {
        /// <summary>
        /// real input bit rate bits/sec
        /// </summary>
        public float aibitrate; 

        /// <summary>
        /// real output bit rate bits/sec
        /// </summary>
        public float aobitrate; 

        /// <summary>
        /// the ms that server sen ackd message come back. 
        /// </summary>
        public float aroundtrip; 

        /// <summary>
        /// the ms that exceed normal frame interval(60ms) that we recv voice. 
        /// </summary>
        public float alaterate; 

        /// <summary>
        /// voice loss rate count:0~100
        /// </summary>
        public float alossrate; 

        /// <summary>
        /// Video counterparts of the five audio figures above, in the same order. Fields are laid
        /// out sequentially, so adding, removing or reordering any field here breaks every read of
        /// the native struct.
        /// </summary>
        public float vibitrate; 

        public float vobitrate; 

        public float vroundtrip; 

        public float vlaterate; 

        public float vlossrate; 

        /// <summary>
        /// sent frame count/sec
        /// </summary>
        public float sentfps; // video fps

        /// <summary>
        /// high layer sent frame count/sec
        /// </summary>
        public float senthighlayerfps;

        /// <summary>
        /// middle layer sent frame count/sec
        /// </summary>
        public float sentmiddlelayerfps;

        /// <summary>
        /// low layer sent frame count/sec
        /// </summary>
        public float sentlowlayerfps;

        /// <summary>
        /// The three per-layer cost times are ints. Their size and position must match the native
        /// layout exactly.
        /// </summary>
        public int high_layer_encoded_frame_max_cost_time;
        
        public int middle_layer_encoded_frame_max_cost_time;
        
        public int low_layer_encoded_frame_max_cost_time;

        /// <summary>
        /// High layer sent frame width
        /// </summary>
        public int high_layer_encoded_frame_width;
        /// <summary>
        /// High layer sent frame height
        /// </summary>
        public int high_layer_encoded_frame_height;
        /// <summary>
        /// Middle layer sent frame width
        /// </summary>
        public int middle_layer_encoded_frame_width;
        /// <summary>
        /// Middle layer sent frame height
        /// </summary>
        public int middle_layer_encoded_frame_height;
        /// <summary>
        /// Low layer sent frame width
        /// </summary>
        public int low_layer_encoded_frame_width;        
        /// <summary>
        /// Low layer sent frame height
        /// </summary>
        public int low_layer_encoded_frame_height;

        /// <summary>
        /// High layer sent frame birate
        /// </summary>
        public int high_layer_bitrate  ; //レイヤー毎の問題
        /// <summary>
        /// Middle layer sent frame bitrate 
        /// </summary>
        public int middle_layer_bitrate;
        /// <summary>
        /// Low layer sent frame bitrate
        /// </summary>
        public int low_layer_bitrate;

        /// <summary>
        /// recv frame width
        /// </summary>
        public int vwidth; 
        /// <summary>
        /// recv frame height
        /// </summary>
        public int vheight; 

        /// <summary>
        /// quantiza, yuv ?
        /// </summary>
        public int deltaqual; 

        /// <summary>
        /// Octet counters kept as previous and current pairs. A rate comes from the difference, for
        /// example srvsendoctet 12000 minus prevsrvsendoctet 10000 gives 2000 octets for the
        /// interval.
        /// </summary>
        public int prevsrvsendoctet;
        public int prevclirecvoctet;
        public int srvsendoctet;
        public int clirecvoctet;

        /// <summary>
        /// This is the only 8-byte field in the struct, and its alignment affects the offsets of
        /// all fields that follow.
        /// </summary>
        public long vSRrcvtime;
        /// <summary>
        /// video FrameSink failed count/sec 
        /// </summary>
        public int vdecodeerror;
        /// <summary>
        /// Plain int counters. They are copied as they are and not interpreted here.
        /// </summary>
        public int ffcount;
        public int peercount;
        public int peerloss;    //if peer has problem. peer of loss
        /// <summary>
        /// proxy step number for tracing bidirectional adaptive bitrate control
        /// </summary>
        public int sipProxyStep;	/* proxy step number for tracing bidirectional adaptive bitrate control	Ver 3.8 */

        /// <summary>
        /// pcm sample drop count (late)
        /// </summary>
        public int latecount;         //pcm sample drop count (late)
        /// <summary>
        /// pcm sample drop count (error)
        /// </summary>
        public int neterrorcount;     //pcm sample drop count (error)

        /// <summary>
        /// Last fields of the struct. Anything added after them must also exist at the end of the
        /// native struct.
        /// </summary>
        public int fec;	//ver3.18 avq
        public int plc;	/* (Hybrid)	吸収制御係数	*/	//ver3.18 avq

    }
#endif

    /// <summary>
    /// Information for protocol session and receiving messages of Swift Server
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct TovmHackInfo
    {
        /// <summary>
        /// ByValTStr with SizeConst 512 makes this an inline 512-byte buffer, not a pointer. The
        /// text ends at the first null, and at most 511 characters are kept. Changing the size
        /// shifts every later field.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string ServerAddr;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string TunnelAddr;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string ProxyAddr;

        /// <summary>
        /// These fields come right after the three 512-byte buffers, so they start at byte offset
        /// 1536.
        /// </summary>
        public int video_direction;
        public int audio_direction;
    }

    /// <summary>
    /// Each limitation settings for video
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct TovmVcQty
    {
        /// <summary>
        /// Marshalled as a 4-byte int, followed directly by counter_ctrl_vcq.
        /// </summary>
        public VLIMITATION last_vcq;
        public int counter_ctrl_vcq;
    }


    /// <summary>
    /// Information for Send and Receive...
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct OrtpQueueInfo
    {
        /// <summary>
        /// true(1) or false(0)
        /// </summary>
        public int is_enable;
        /// <summary>
        /// Queue counters as reported by the engine. They are copied unchanged.
        /// </summary>
        public int frame_q_num; // keika rashii
        public int jitter_q_num;// keika rashii
        public int q_frame_num; //shori saki
        public int q_time;
        public int q_comp_time;// shori jikan goukei
        public int q_comp_time_min; // shori jikan min
        public int q_comp_time_max; // shori jikan max
    }


    /// <summary>
    /// The average, maximum and minimum, and the count...
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct TOVMCalcItem
    {
        /// <summary>
        /// 計算値の数
        /// </summary>
        public UInt32 count;
        /// <summary>
        /// 計算値最大値
        /// </summary>
        public UInt32 max;
        /// <summary>
        /// 計算値最小値
        /// </summary>
        public UInt32 min;
        /// <summary>
        /// 計算値の合計
        /// </summary>
        public UInt32 sum;
        /// <summary>
        /// 計算値の平均
        /// </summary>
        public UInt32 avg;
        /// <summary>
        /// 現在の計算値
        /// </summary>
        public UInt32 val;
    };

    /// <summary>
    /// The average, maximum and minimum, and the count...
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct TOVMCalcSinedItem
    {
        /// <summary>
        /// Same six fields as TOVMCalcItem but signed, so values such as DC offsets can be
        /// negative. Each item takes 24 bytes.
        /// </summary>
        public int count;
        public int max;
        public int min;
        public int sum;
        public int avg;
        public int val;
    };

    /// <summary>
    /// WebRTC aec runing infomation per sec
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct WebRTCAECRunningInfoPerSec
    {
        /// <summary>
        /// 1秒の計算される値の数
        /// </summary>
        public uint audio_ticker_ticks;
        /// <summary>
        /// Nested items are embedded inline, 24 bytes each, in this order after audio_ticker_ticks.
        /// Reordering them breaks the layout.
        /// </summary>
        public TOVMCalcItem cap_q;
        public TOVMCalcItem render_q;
        public TOVMCalcItem cap_delay;
        public TOVMCalcItem render_delay;
        public TOVMCalcSinedItem dc_offest_in;
        public TOVMCalcSinedItem dc_offset_out;
    };

    /// <summary>
    /// Clip measured values
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct TOVMClippingItem
    {
        /// <summary>
        /// Total number of player confirmations
        /// </summary>
        public UInt32 count;
        /// <summary>
        /// Number of positive clippings
        /// </summary>
        public UInt32 posi_clipped_count;     
        /// <summary>
        /// Maximum value of positive clipping
        /// </summary>
        public UInt32 posi_clipped_max;       
        /// <summary>
        /// Number of negative clipping
        /// </summary>
        public UInt32 nega_clipped_count;     
        /// <summary>
        /// Maximum value of negative clipping
        /// </summary>
        public UInt32 nega_clipped_max;      
        /// <summary>
        /// Last field of the clipping item. The struct is six 4-byte unsigned values, 24 bytes in
        /// total.
        /// </summary>
        public UInt32 diff_count;             
    }

    /// <summary>
    /// Static wrappers over the native meeting engine. Each getter returns a copy of the engine's
    /// current figures, so a caller has to call again to see newer values.
    /// </summary>
    public class TOVMAdapter
    {
        /// <summary>
        /// Upper bound on sub-video call indexes.
        /// </summary>
        private const int MAX_SUBVIDEOS=49;
        #region DLL
        /// <summary>
        /// Every import uses Cdecl, and this has to match how the native library exports these
        /// functions. A mismatch corrupts the stack on each call.
        /// </summary>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern TovmBitrate* LHGetBitrate();
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern VoiceMeetingState LHGetState();

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static unsafe extern TovmBitrate* TOVoicemeetingGetMainBitrate();

        /// <summary>
        /// callNumber picks the subscribed call. A null result is handled by GetSubBitrate.
        /// </summary>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static unsafe extern TovmBitrate* TOSBGetBitrate(int callNumber);

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOSBGetReceiveRate(int callNumber);
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingGetReceiveRate();

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static unsafe extern TovmVcQty* LHGetLIMITATION();

        /// <summary>
        /// Returns a raw pointer that GetHackInfo passes to PtrToStructure when it is not zero.
        /// </summary>
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern System.IntPtr LHGetHackInfo();

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int LHGetCpuScore();
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 LHGetSleepTime();

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static unsafe extern OrtpQueueInfo* TOVoicemeetingGetOrtpQueueInfo();

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingGetAecAvailTime();
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TOVoicemeetingGetAecAvailMinTime();

        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static unsafe extern WebRTCAECRunningInfoPerSec* TOVoicemeetingGetWebRTCAECRunningInfo();
        [DllImport("libTOVoicemeeting.dll", CallingConvention = CallingConvention.Cdecl)]
        private static unsafe extern TOVMClippingItem* TOVoicemeetingGetOpusEcnRunningInfo();

        #endregion 

        #region CallBack program



        /// <summary>
        /// Get Idle time of CPU.
        /// </summary>
        /// <returns>Idle time of CPU by second. If failed, returns 0.</returns>
        public static UInt32 GetSleepTime()
        {
            // Passes the native value through unchanged.
            return LHGetSleepTime();       
        }

        /// <summary>
        /// Get score of AEC.
        /// </summary>
        /// <returns>Highst number is the best.</returns>
        public static int GetCpuScore()
        {
            return LHGetCpuScore();
        }

        /// <summary>
        /// Get TovmHackInfo structure that is return by LHGqtHackInfo().
        /// </summary>
        /// <returns>TovmHackInfo structure that is return by LHGqtHackInfo(). If failed, structure is zero-cleared.</returns>
        public static TovmHackInfo GetHackInfo()
        {
            // PtrToStructure copies the native block into a new managed struct. The three address
            // strings are read from fixed 512-byte ANSI buffers.
            TovmHackInfo retVal = new TovmHackInfo();
            IntPtr ptr = LHGetHackInfo();
            if (ptr != IntPtr.Zero)
            {
                retVal = (TovmHackInfo)Marshal.PtrToStructure(ptr, typeof(TovmHackInfo));
            }
            return retVal;
        }

        /// <summary>
        /// Get last limitation of video.
        /// </summary>
        /// <returns>Last limitation of video. if failed, returns size is 0 or repeat from 0 to 500.</returns>
        public static unsafe TovmVcQty GetLIMITATION()
        {
            // Starts zeroed so that a null pointer from the engine yields an all-zero result
            // rather than an exception.
            TovmVcQty retVal = new TovmVcQty();
            TovmVcQty* ptr = LHGetLIMITATION();
            if (ptr != null)
            {
                // Dereferencing the pointer copies the whole struct into managed memory, so the
                // returned value is a snapshot. If the pointer is null, the default value with
                // every field zeroed is returned instead.
                retVal = *ptr;
            }
            return retVal;
        }

        /// <summary>
        /// Get current state of TOVoicemeeting state.
        /// </summary>
        /// <returns>Current state of TOVoicemeeting state. If failed TOVMState is TOVM_STATE_NONE.</returns>
        public static VoiceMeetingState GetNowState()
        {
            return LHGetState();
        }

        /// <summary>
        /// Get speed structure.
        /// </summary>
        /// <returns>Speed structure. If failed, aibitrate is zero or repeat 0 to 1000.</returns>
        public static unsafe TovmBitrate GetNowBitrate()
        {
            // Zeroed default, returned unchanged when LHGetBitrate gives a null pointer.
            TovmBitrate retVal = new TovmBitrate();
            TovmBitrate* ptr = LHGetBitrate();
            if (ptr != null)
            {
                retVal = *ptr;
            }
            return retVal;
        }

        /// <summary>
        /// Get main bit rate.
        /// </summary>
        /// <returns>Main bit rate. If failed, aibitrate is zero or repeat 0 to 1000</returns>
        public static unsafe TovmBitrate GetMainBitrate()
        {
            // Zeroed default, returned unchanged when the main bitrate pointer is null.
            TovmBitrate retVal = new TovmBitrate();
            TovmBitrate* ptr = TOVoicemeetingGetMainBitrate();
            if (ptr != null)
            {
                retVal = *ptr;
            }
            return retVal;
        }

        /// <summary>
        /// Get Ortp queues.
        /// </summary>
        /// <returns>Ortp queues. If failed, base structure is cleared by zero or r   epeats from 0 to 1000.</returns>
        public static unsafe List<OrtpQueueInfo> GetOrtpQueueInfo()
        {
            OrtpQueueInfo* ptr = TOVoicemeetingGetOrtpQueueInfo();
            List<OrtpQueueInfo> retVal = new List<OrtpQueueInfo>();
            if (ptr != null)
            {
                // Reads at most 50 consecutive entries from the native array. It stops at the
                // first entry whose is_enable is not exactly 1, so any enabled entries after a
                // disabled one are never returned. If the first entry is disabled, the list is
                // empty.
                for (int i = 0; i < 50; i++)
                {
                    // Only the value 1 counts as enabled. Any other non-zero value also ends the
                    // scan.
                    if (ptr[i].is_enable != 1) break;
                    retVal.Add(ptr[i]);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Get metrcis about WebRTC, like as count of calculated value per sec.
        /// </summary>
        /// <returns>Metrcis of WebRTC. If failed, structure is cleared by zero.</returns>
        public static unsafe WebRTCAECRunningInfoPerSec GetWebRTCAECRunningInfo()
        {
            // Copies the native struct by value through the returned pointer.
            WebRTCAECRunningInfoPerSec retVal = new WebRTCAECRunningInfoPerSec();
            WebRTCAECRunningInfoPerSec* ptr = TOVoicemeetingGetWebRTCAECRunningInfo();
            if (ptr != null)
            {
                retVal = *ptr;
            }
            return retVal;
        }

        /// <summary>
        /// Get clip information for DisplayDebug.
        /// </summary>
        /// <returns>Metrcis about OPUS encorder. If failed, structure is cleared by zero.</returns>
        public static unsafe TOVMClippingItem GetOpusEncRunningInfo()
        {
            // Copies the native clipping struct by value through the returned pointer.
            TOVMClippingItem retVal = new TOVMClippingItem();
            TOVMClippingItem* ptr = TOVoicemeetingGetOpusEcnRunningInfo();
            if (ptr != null)
            {
                retVal = *ptr;
            }
            return retVal;
        }

        /// <summary>
        /// Get TovmBitrate structure that is return by LHGetBitrate() for other subscribed calls.
        /// </summary>
        /// <param name="callNumber">callNumber is index of subscribed call.</param>
        /// <returns>TovmBitrate structure that is return by LHGetBitrate() for other subscribed calls. If failed, structure is zero-cleared.</returns>
        public static unsafe TovmBitrate GetSubBitrate(int callNumber)
        {
            // Zeroed default, returned unchanged when no bitrate is available for this callNumber.
            TovmBitrate retVal = new TovmBitrate();
            TovmBitrate* ptr = TOSBGetBitrate(callNumber);
            if (ptr != null)
            {
                retVal = *ptr;
            }
            return retVal;
        }

        /// <summary>
        /// Passes the engine's receive rate for the main call through unchanged.
        /// </summary>
        public static int GetMainReceiveRate()
        {
            return TOVoicemeetingGetReceiveRate();
        }
        

        /// <summary>
        /// callNum is passed to the engine as is. No range check is made here.
        /// </summary>
        public static int GetSubReceiveRate(int callNum)
        {
            return TOSBGetReceiveRate(callNum);
        }

        /// <summary>
        /// Both AEC time getters return the native int without conversion.
        /// </summary>
        public static int GetAecAvailTime()
        {
            return TOVoicemeetingGetAecAvailTime();
        }

        public static int GetAecAvailMinTime()
        {
            return TOVoicemeetingGetAecAvailMinTime();
        }
        #endregion
    }
}

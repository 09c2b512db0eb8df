using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace MelviNor.Client.Desktop.Application.Utilities
{
    /// <summary>
    /// Wraps the native touch panel control calls. It also reads an eraser size from a window
    /// title.
    /// </summary>
    public class TouchPanelWrapper
    {
        /// <summary>
        /// Indicates success or reason of failure.
        /// </summary>
        public enum TPCTRL_Result
        {
            TPCTRL_OK = 0, // Success.
            TPCTRL_ERROR = 1, // Investigation failure.
            TPCTRL_NOT_CONNECT_USB = 2, // The device was not detected.
            TPCTRL_NOT_CONNECT_DRIVER = 3, // It is not possible to communicate properly with the driver.
            TPCTRL_DISABLE_DRIVER = 4, // The driver is not selected.
            TPCTRL_NOT_UTILITY = 5 // Touch panel Utility is not started.
        }

        #region extern methods

        /// <summary>
        /// Sets the operation mode of the touch panel.
        /// </summary>
        /// <returns>(This is the same as the return value of "Includes / TPControl.h")</returns>
        [DllImport("Dependencies\\TouchPanelControl.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern TPCTRL_Result TPCTRL_SetMode(int nInputMode, int nTouchMode);

        /// <summary>
        /// Gets the operation mode of the touch panel.
        /// </summary>
        /// <returns>(This is the same as the return value of "Includes / TPControl.h")</returns>
        [DllImport("Dependencies\\TouchPanelControl.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern TPCTRL_Result TPCTRL_GetMode(ref int pnInputMode, ref int pnTouchMode);


        /// <summary>
        /// Sets whether area detection is on or off.
        /// </summary>
        /// <returns>(This is the same as the return value of "Includes / TPControl.h")</returns>
        [DllImport("Dependencies\\TouchPanelControl.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern TPCTRL_Result TPCTRL_SetRegionDetection(int nRegionDetection);

        /// <summary>
        /// Gets whether area detection is on or off.
        /// </summary>
        /// <returns>(This is the same as the return value of "Includes / TPControl.h")</returns>
        [DllImport("Dependencies\\TouchPanelControl.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern TPCTRL_Result TPCTRL_GetRegionDetection(ref int pnRegionDetection);


        /// <summary>
        /// Set the function of the panel buttons.
        /// </summary>
        /// <returns>(This is the same as the return value of "Includes / TPControl.h")</returns>
        [DllImport("Dependencies\\TouchPanelControl.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern TPCTRL_Result TPCTRL_SetButton(int nFunctionButton1, int nFunctionButton2);

        /// <summary>
        /// Gets the function of the panel button.
        /// </summary>
        /// <returns>(This is the same as the return value of "Includes / TPControl.h")</returns>
        [DllImport("Dependencies\\TouchPanelControl.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern TPCTRL_Result TPCTRL_GetButton(ref int pnFunctionButton1, ref int pnFunctionButton2);

        /// <summary>
        /// Gets the product name of the touch panel.
        /// </summary>
        /// <returns>(This is the same as the return value of "Includes / TPControl.h")</returns>
        [DllImport("TouchPanelControl.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern TPCTRL_Result TPCTRL_GetModelName(StringBuilder lpString, ref int pnBuffSize);

        [DllImport("user32.dll", EntryPoint = "GetWindowText")]
        private static extern int GetWindowText(IntPtr hWnd, [Out] StringBuilder lpStr, int nMaxCount);

        #endregion extern methods

        #region public 

        /// <summary>
        /// Open DLL(Immediately before using the TPCTRL function).
        /// </summary>
        /// <returns>(This is the same as the return value of "Includes / TPControl.h")</returns>
        private static TPCTRL_Result TPCTRL_Start()
        {
            // No longer used
            return TPCTRL_Result.TPCTRL_OK;
        }

        /// <summary>
        /// Close DLL(Just before disconnecting from the process).
        /// </summary>
        /// <returns>(This is the same as the return value of "Includes / TPControl.h")</returns>
        private static TPCTRL_Result TPCTRL_End()
        {
            // No longer used
            return TPCTRL_Result.TPCTRL_OK;
        }

        /// <summary>
        /// マルチタッチモードにし，エリア検知を有効化します
        /// </summary>
        /// <returns></returns>
        public static TPCTRL_Result SetToMultiTouchMode()
        {
            var ret = TPCTRL_Result.TPCTRL_OK;
            // Any exception, including a missing native DLL, is swallowed, and the method then
            // still returns TPCTRL_OK.
            try
            {
                if (TPCTRL_Start() == TPCTRL_Result.TPCTRL_OK)
                {
                    var nRet = TPCTRL_Result.TPCTRL_OK;
                    int toutput = 2;
                    var sbProduct = new StringBuilder(4096);
                    var bufferSize = sbProduct.Capacity;
                    // The model name must be read before TPCTRL_SetMode, because the touch mode
                    // value depends on it. The buffer's capacity of 4096 is passed as its size.
                    TPCTRL_GetModelName(sbProduct, ref bufferSize);
                    //PN-L601B の場合
                    if (sbProduct.ToString() == "PN-L601B")
                    {
                        toutput = 0; // for PN-L601B
                    }
                    // The touch mode is 2, or 0 for the one model name compared above.
                    nRet = TPCTRL_SetMode(0, toutput);

                    // タッチパネル本体のボタンを無効に設定する
                    nRet = TPCTRL_SetButton(0, 0);

                    // エリア検知を有効値行に設定する
                    nRet = TPCTRL_SetRegionDetection(1);

                    nRet = TPCTRL_End();
                    // The first failure is kept in ret. A later failure never replaces it.
                    if (nRet != TPCTRL_Result.TPCTRL_OK)
                    {
                        if (ret == TPCTRL_Result.TPCTRL_OK)
                            ret = nRet;
                    }
                }
                else
                {
                    // penは反応するが手書きを行うとソフトが落ちる場合があるため
                    TPCTRL_End();
                }
            }
            catch (Exception)
            {
                try { TPCTRL_End(); } catch (Exception) { }
            }
            return ret;
        }

        /// <summary>
        /// シングルタッチモードにします
        /// </summary>
        /// <returns></returns>
        public static TPCTRL_Result SetToSingleTouchMode()
        {
            var ret = TPCTRL_Result.TPCTRL_OK;
            try
            {
                if (TPCTRL_Start() == TPCTRL_Result.TPCTRL_OK)
                {
                    var nRet = TPCTRL_Result.TPCTRL_OK;
                    nRet = TPCTRL_SetMode(0, 0);
                    // Only the first failing call sets ret, so the caller sees the earliest error.
                    if (nRet != TPCTRL_Result.TPCTRL_OK)
                    {
                        if (ret == TPCTRL_Result.TPCTRL_OK)
                            ret = nRet;
                    }

                    nRet = TPCTRL_End();
                    if (nRet != TPCTRL_Result.TPCTRL_OK)
                    {
                        if (ret == TPCTRL_Result.TPCTRL_OK)
                            ret = nRet;
                    }
                }
                else
                {
                    // penは反応するが手書きを行うとソフトが落ちる場合があるため
                    try { TPCTRL_End(); } catch (Exception) { }
                }
            }
            catch (Exception)
            {
                try { TPCTRL_End(); } catch (Exception) { }
            }
            return ret;
        }


        /// <summary>
        /// manaboard 85Xか61で，ビックパットModeかどうか判定する
        /// </summary>
        /// <returns></returns>
        public static bool isBigPad1()
        {
            // The mode and tmode values are seeded with 4, the same value GetBigPadMode writes on
            // any failure. A failed or throwing read therefore makes this return false.
            int mode = 4;
            int tmode = 4;
            GetBigPadMode(ref mode, ref tmode);
            // Returns true when either value differs from 4.
            if (mode == 4 && tmode == 4)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// On a failed read, on the else path, or on an exception, both mode and tmode are set to
        /// 4. The return value is still TPCTRL_OK after an exception.
        /// </summary>
        public static TPCTRL_Result GetBigPadMode(ref int mode, ref int tmode)
        {
            var ret = TPCTRL_Result.TPCTRL_OK;
            try
            {
                if (TPCTRL_Start() == TPCTRL_Result.TPCTRL_OK)
                {
                    // モード取得
                    var nRet = TPCTRL_Result.TPCTRL_OK;
                    nRet = TPCTRL_GetMode(ref mode, ref tmode);
                    if (nRet != TPCTRL_Result.TPCTRL_OK)
                    {
                        mode = 4;
                        tmode = 4;
                        if (ret == TPCTRL_Result.TPCTRL_OK)
                            ret = nRet;
                    }

                    nRet = TPCTRL_End();
                    if (nRet != TPCTRL_Result.TPCTRL_OK)
                    {
                        if (ret == TPCTRL_Result.TPCTRL_OK)
                            ret = nRet;
                    }
                }
                else
                {
                    try { TPCTRL_End(); } catch (Exception) { }
                    mode = 4;
                    tmode = 4;
                }
            }
            catch (Exception)
            {
                try { TPCTRL_End(); } catch (Exception) { }
                mode = 4;
                tmode = 4;
            }
            return ret;
        }

        /// <summary>
        ///初期eraserサイズ取得
        /// </summary>
        /// <param name="wParam"></param>
        public static Size? GetEraserSize(IntPtr wParam)
        {
            StringBuilder sb = new StringBuilder(255);
            // GetWindowText copies at most 254 characters, because nMaxCount includes the
            // terminating null. The window text is expected to be "width,height".
            GetWindowText(wParam, sb, sb.Capacity);

            try
            {
                // Both parts are parsed with the current culture and truncated toward zero, so
                // "12.7,8.2" gives 12 by 8. A missing second part or text that is not a number
                // gives null, and so does a zero width or height.
                var arr = sb.ToString().Split(',');
                var width = (int)double.Parse(arr[0]);
                var height = (int)double.Parse(arr[1]);
                if (width != 0 && height != 0) return new Size(width, height);
            }
            catch (Exception)
            {
                return null;
            }
            return null;
        }

        #endregion public
    }
}

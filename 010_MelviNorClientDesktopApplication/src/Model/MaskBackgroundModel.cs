/*
 * Keeps the background-mask setting and sends the chosen mask to the video engine. The value saved
 * in user settings is either an image file path or a colour string. GetSelectedMaskInUserConfig
 * returns it after checking which, and writes the default LightSteelBlue back when it is empty or
 * neither. ApplyBgMaskingParams turns the value into a 24-bit pixel buffer, from a locked bitmap
 * for a file or a filled 4x4 block for a colour, passes it to VoiceMeeting.SetBgMask, and records
 * the thresholds and colour on App on success. A bool flag chooses between two settings slots: one
 * for the video device test and one for normal use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;
using MelviNor.Client.VoicemeetingManaged;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// @class MaskBackgroundModel
    /// 배경 마스킹에 대한 모델, User Config 처리와 배경 마스킹에 대한 Default 수치와 옵션 수치를 가진다.
    /// </summary>
    public static class MaskBackgroundModel
    {
        /// <summary>
        /// This is the fallback whenever the saved value is missing or unusable; its ToString()
        /// form, "#FFB0C4DE", is what gets saved.
        /// </summary>
        public static Color DefaultMask_LightSteelBlue = Color.FromRgb(176, 196, 222);

        #region Colors in OptionSetting List
        static Color Black = Color.FromRgb(0, 0, 0);
        static Color Beige = Color.FromRgb(245, 245, 220);
        static Color LightGray = Color.FromRgb(211, 211, 211);
        static Color MediumSpringGreen = Color.FromRgb(0, 250, 154);
        #endregion

        /// <summary>
        /// 초기실행시 사용자 설정값 불러오기 목적으로 배경합성 컬러값을 호출 
        /// </summary>
        public static string GetSelectedMaskInUserConfig(bool useForVideoDeviceTest = false)
        {
            string colorFilePath = "";

            if (useForVideoDeviceTest)
            {
                colorFilePath = Properties.Settings.Default.SelectedMaskBackgroundInVideoDeviceTest;
            }
            else
            {
                colorFilePath = Properties.Settings.Default.SelectedMaskBackground;
            }

            // If nothing is saved yet, the default is written to settings and its string is
            // returned.
            if (string.IsNullOrEmpty(colorFilePath))
            {
                SetDefaultMaskInUserConfig(useForVideoDeviceTest);

                return DefaultMask_LightSteelBlue.ToString();
            }
            else
            {
                // An existing path is returned as is, without checking that it is a readable
                // image; ApplyBgMaskingParams deals with images that fail to load.
                if (File.Exists(colorFilePath))
                {
                    return colorFilePath;
                }
                else
                {
                    try
                    {
                        // Otherwise the value is read as a colour. Returning color.ToString()
                        // normalises it, so "Black" comes back as "#FF000000".
                        Color color = (Color)ColorConverter.ConvertFromString(colorFilePath);
                        return color.ToString();
                    }
                    catch (Exception ex)
                    {
                        App.logger.ErrorFormat("Saved Mask Background is not solid Color. \r\n\t\t\t {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
                    }
                }

                // This is reached only when the colour conversion threw.
                SetDefaultMaskInUserConfig(useForVideoDeviceTest);

                return DefaultMask_LightSteelBlue.ToString();
            }

        }

        /// <summary>
        /// 컬러 DefaultMask_LightSteelBlue(#b0c4de)를 UserConfig에 저장하기
        /// </summary>
        public static void SetDefaultMaskInUserConfig(bool useForVideoDeviceTest = false)
        {
            if (useForVideoDeviceTest)
            {
                Properties.Settings.Default.SelectedMaskBackgroundInVideoDeviceTest = DefaultMask_LightSteelBlue.ToString();
            }
            else
            {
                Properties.Settings.Default.SelectedMaskBackground = DefaultMask_LightSteelBlue.ToString();
            }
            // The settings are saved at once, so the default persists across restarts.
            App.SaveSettings();
        }

        /// <summary>
        /// 마스크 배경 컬러리스트 return  
        /// 우선순위는 고정 :  기본 (LightSteelBlue), 검정색 (Black), 베이지색 (Beige), 밝은 회색 (LightGray), 중간 녹색 (MediumSpringGreen)
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<Color> MaskBackgroundColorList()
        {
            // A new collection is built on each call, in a fixed order with the default first.
            return new ObservableCollection<Color>()
            {
                DefaultMask_LightSteelBlue,
                Black,
                Beige,
                LightGray,
                MediumSpringGreen
            };
        }

        /// <summary>
        /// Returns true only when SetBgMask reports success. Out-of-range thresholds or any
        /// exception return false and leave the App values untouched.
        /// </summary>
        public static bool ApplyBgMaskingParams(bool enable, float thresholdForCam, float thresholdForMask, string color, TOVMLinphoneCoreType lcType = TOVMLinphoneCoreType.TOVM_LINPHONE_CORE_TYPE_MAIN)
        {
            bool ret = false;

            VoiceMeeting vm = VoiceMeeting.GetInstance(App.logger);

            try
            {
                App.logger.InfoFormat("VoiceControlModel, ApplyBgMaskingParams, color: {0}", color);

                // Both thresholds must lie within 0 to 1 inclusive; otherwise only a warning is
                // logged.
                if (thresholdForCam >= 0
                    && thresholdForCam <= 1
                    && thresholdForMask >= 0
                    && thresholdForMask <= 1)
                {
                    Bitmap bitmap = null;
                    // A colour string that is not an existing path skips this block, leaving
                    // bitmap null.
                    if (File.Exists(color))
                    {
                        bitmap = ImageSourceFactory.CreateRGB24Bitmap(color);
                        if (bitmap != null)
                        {
                            // The pixels are locked read-only as Format24bppRgb, and Scan0 is
                            // handed to SetBgMask. The bitmap is disposed right after that call.
                            var imageLockData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                            ret = vm.SetBgMask(enable, thresholdForCam, thresholdForMask, imageLockData.Scan0, bitmap.Width, bitmap.Height, 24, lcType);
                            App.logger.InfoFormat("[ApplyBgMaskingParams] BgImage from local file size:{0}x{1} stride:{2}", bitmap.Width, bitmap.Height, imageLockData.Stride);
                            bitmap.Dispose();
                        }
                        else
                        {
                            /// 적용하려는 BG이미지에서 문제가 있었다면 (ex.지원하지못하는 포맷)
                            /// 기본설정값을 DefaultMask_LightSteelBlue로 설정하고, 해당 Color를 적용한다.
                            SetDefaultMaskInUserConfig();
                            // Replacing color makes the 4x4 block below use the default, and makes
                            // App.BgMaskingColor record the default instead of the failed path.
                            color = DefaultMask_LightSteelBlue.ToString();
                        }
                    }
                    // This path runs for plain colour strings and for image files that failed to
                    // load.
                    if (bitmap == null)
                    {
                        int width = 4;
                        int height = 4;
                        int bpp = 3; // 3 Bytes (24bit)
                        // 4 × 3 × 4 gives 48 bytes. Each 12-byte row is already a multiple of 4,
                        // so the rows need no padding.
                        int bufferLenght = width * bpp * height;

                        // A string that cannot be parsed throws here; the outer catch logs it and
                        // the method returns false.
                        Color cs = (Color)ColorConverter.ConvertFromString(color);

                        IntPtr ptr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(byte)) * bufferLenght);
                        for (int i = 0; i < bufferLenght; i += bpp)
                        {
                            // Bytes are written in B, G, R order per pixel, the same memory order
                            // as Format24bppRgb on the file path. For LightSteelBlue each triple
                            // is 222, 196, 176.
                            Marshal.WriteByte(ptr, i, cs.B);
                            Marshal.WriteByte(ptr, i + 1, cs.G);
                            Marshal.WriteByte(ptr, i + 2, cs.R);
                        }
                        App.logger.InfoFormat("[ApplyBgMaskingParams] Using 4x4 image with color:{0}", color);
                        // bpp * 8 gives 24 bits per pixel, the same depth passed for bitmaps.
                        ret = vm.SetBgMask(enable, thresholdForCam, thresholdForMask, ptr, width, height, bpp * 8, lcType);
                        // The buffer is freed as soon as SetBgMask returns.
                        Marshal.FreeCoTaskMem(ptr);
                    }
                    if (ret)
                    {
                        // These are stored only after the engine accepted the mask, so App keeps
                        // the last values that were applied.
                        App.BgThresholdForCam = thresholdForCam;
                        App.BgThresholdForMask = thresholdForMask;
                        App.BgMaskingColor = color;
                    }
                }
                else
                {
                    App.logger.WarnFormat("ApplyBgMaskingParams invalid parameters thresholdForCam:{0} thresholdForMask:{1} color:{2}", thresholdForCam, thresholdForMask, color);
                }
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Failed to set mask background. {0} \r\n\t\t\t {1} \r\n\t\t\t", ex.Message, ex.StackTrace);
            }

            return ret;
        }
    }
}

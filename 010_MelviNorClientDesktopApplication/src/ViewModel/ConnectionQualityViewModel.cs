/*
 * Turns connection quality reports into bindable state for an indicator: six signal bar colors, a
 * multi-line detail tooltip, and bandwidth figures as strings. ConnectionQualityStatus is the
 * entry point. It passes the quality level to CheckConnectionQuality, which queues the color
 * changes on the UI dispatcher, and then sets the text properties directly on the calling thread.
 * Each settable property raises PropertyChanged only when its value actually changes, and the
 * label properties read resource strings on each access.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Model.Agent;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.View.Controls;
using IndicatorColorType = MelviNor.Client.UIFramework.View.Controls.IndicatorColorType;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    public class ConnectionQualityViewModel : ModelBase
    {
        #region Members

        /// <summary>
        /// Starts as Good, so a first Good report returns early and the signal fields keep their
        /// default enum value until another level arrives.
        /// </summary>
        private ConnectionQuality currentQuality = ConnectionQuality.Good;
        private IndicatorColorType firstSignal;
        private IndicatorColorType secondSignal;
        private IndicatorColorType thirdSignal;
        private IndicatorColorType fourthSignal;
        private IndicatorColorType fifthSignal;
        private IndicatorColorType sixthSignal;

        /// <summary>
        /// These fields default to Visible, the enum's zero value; only showedLogoBefore starts
        /// Collapsed.
        /// </summary>
        private Visibility excellentVisible;
        private Visibility goodVisible;
        private Visibility poorVisible;
        private Visibility showedLogoUpper;
        private Visibility showedLogoBefore = Visibility.Collapsed;

        private string detailInfo;

        //For audio and video receiving
        private string videoReceiving;
        private string audioReceiving;

        //For audio and video sending
        private string videoSending;
        private string audioSending;

        //For audio and video RTT
        private string videoRTT;
        private string audioRTT;

        #endregion

        #region Constructors

        public ConnectionQualityViewModel()
        {
        }

        #endregion

        #region Methods

        public void ClearEvents()
        {
        }

        /// <summary>
        /// The colors update later through the dispatcher while the text below is assigned at once,
        /// so for a moment the tooltip can show the new quality beside the old bars.
        /// </summary>
        public void ConnectionQualityStatus(ConnectionQualityStatusEventArgs e)
        {
            // Called first so the bar colors are queued before the text work; it returns early
            // when the level has not changed.
            CheckConnectionQuality(e.ConnectionQualityStatus);

            var strPoorInfo = string.Empty;
            // Only the seven combinations below add a detail note; any other PoorInformation value
            // leaves strPoorInfo empty, so the tooltip has no parenthesized line.
            switch (e.PoorInformation)
            {
                case PoorInformation.RecvNetworkSlow:
                    {
                        // Starts with a line break so the note sits on its own line under the
                        // quality, in parentheses.
                        strPoorInfo = "\r\n(" + Strings.QualityIndicator_ReceivingPoor + ")";
                        break;
                    }
                case PoorInformation.SendNetworkSlow:
                    {
                        strPoorInfo = "\r\n(" + Strings.QualityIndicator_SendingPoor + ")";
                        break;
                    }
                case PoorInformation.Delay:
                    {
                        strPoorInfo = "\r\n(" + Strings.QualityIndicator_Delayed + ")";
                        break;
                    }
                case PoorInformation.RecvNetworkSlowAndDelay:
                    {
                        strPoorInfo = "\r\n(" + Strings.QualityIndicator_ReceivingPoorAndDelayed + ")";
                        break;
                    }
                case PoorInformation.RecvNetworkSlowAndSendNetworkSlow:
                    {
                        strPoorInfo = "\r\n(" + Strings.QualityIndicator_ReceivingSendingPoor + ")";
                        break;
                    }
                case PoorInformation.RecvSendNetWorkSlowAndDelay:
                    {
                        strPoorInfo = "\r\n(" + Strings.QualityIndicator_ReceivingSendingPoorAndDelayed + ")";
                        break;
                    }
                case PoorInformation.SendNetworkSlowAndDelay:
                    {
                        strPoorInfo = "\r\n(" + Strings.QualityIndicator_SendingPoorAndDelayed + ")";
                        break;
                    }
            }

            // Example: Poor with SendNetworkSlow, encode size 1280 by 720 and 30 fps yields four
            // lines: '<quality label>: Poor', '(<sending poor text>)', '<resolution label>: 1280 *
            // 720' and '<frame rate label>: 30 fps'; the level is concatenated by its enum name.
            var tooltip = Strings.QualityIndicator_Quality + ": " + e.ConnectionQualityStatus + strPoorInfo + "\r\n";
            tooltip += Strings.QualityIndicator_Resolution + ": " + e.EncodeX + " * " + e.EncodeY + "\r\n";
            // The frame rate line ends without a line break, so the tooltip has no trailing empty
            // line.
            tooltip += Strings.QualityIndicator_Framerate + ": " + e.EncodeFramerate + " fps";

            DetailInfo = tooltip;

            // The numbers are shown as received; SpeedLabel supplies the Kbps unit, and no
            // conversion happens here.
            VideoReceiving = e.ActualRecvBwVideo.ToString();
            AudioReceiving = e.ActualRecvBwAudio.ToString();
            VideoSending = e.ActualSendBwVideo.ToString();
            AudioSending = e.ActualSendBwAudio.ToString();
            VideoRTT = e.ReceivingSpeed.ToString();
            AudioRTT = e.TransmittingSpeed.ToString();
        }



        /// <summary>
        /// Maps a quality level to six bar colors. The equality test runs on the caller's thread
        /// but currentQuality is written only inside the queued action, so two identical changes
        /// reported before it runs both queue; the second is harmless because the setters skip
        /// equal values.
        /// </summary>
        public void CheckConnectionQuality(ConnectionQuality quality)
        {
            if (currentQuality == quality)
            {
                return;
            }

            // BeginInvoke queues without waiting, so callers on background threads are not blocked
            // and the bound properties change on the thread of the dispatcher that GetDispatcher
            // returns.
            this.GetDispatcher().BeginInvoke(
                DispatcherPriority.Normal, new Action(() =>
                {
                    currentQuality = quality;
                    // A level not listed below still updates currentQuality but leaves the bar
                    // colors as they were.
                    switch (quality)
                    {
                        // Excellent and Good produce the same six green bars.
                        case ConnectionQuality.Excellent:
                            {
                                FirstSignal = IndicatorColorType.Green;
                                SecondSignal = IndicatorColorType.Green;
                                ThirdSignal = IndicatorColorType.Green;
                                FourthSignal = IndicatorColorType.Green;
                                FifthSignal = IndicatorColorType.Green;
                                SixthSignal = IndicatorColorType.Green;
                                break;
                            }
                        case ConnectionQuality.Good:
                            {
                                FirstSignal = IndicatorColorType.Green;
                                SecondSignal = IndicatorColorType.Green;
                                ThirdSignal = IndicatorColorType.Green;
                                FourthSignal = IndicatorColorType.Green;
                                FifthSignal = IndicatorColorType.Green;
                                SixthSignal = IndicatorColorType.Green;
                                break;
                            }
                        case ConnectionQuality.Poor:
                            {
                                // Poor lights only the first bar, in red, and grays the other
                                // five.
                                FirstSignal = IndicatorColorType.Red;
                                SecondSignal = IndicatorColorType.Gray;
                                ThirdSignal = IndicatorColorType.Gray;
                                FourthSignal = IndicatorColorType.Gray;
                                FifthSignal = IndicatorColorType.Gray;
                                SixthSignal = IndicatorColorType.Gray;
                                break;
                            }
                        case ConnectionQuality.None:
                            {
                                // None shows three yellow bars and three gray ones.
                                FirstSignal = IndicatorColorType.Yellow;
                                SecondSignal = IndicatorColorType.Yellow;
                                ThirdSignal = IndicatorColorType.Yellow;
                                FourthSignal = IndicatorColorType.Gray;
                                FifthSignal = IndicatorColorType.Gray;
                                SixthSignal = IndicatorColorType.Gray;
                                break;
                            }
                    }
                }));
        }
        #endregion

        #region Properties

        /// <summary>
        /// Each signal property raises PropertyChanged only on a real change, so a report that
        /// repeats a color leaves that binding untouched.
        /// </summary>
        public IndicatorColorType FirstSignal
        {
            get => firstSignal;
            set
            {
                if (firstSignal != value)
                {
                    firstSignal = value;
                    OnPropertyChanged(nameof(FirstSignal));
                }
            }
        }

        public IndicatorColorType SecondSignal
        {
            get => secondSignal;
            set
            {
                if (secondSignal != value)
                {
                    secondSignal = value;
                    OnPropertyChanged(nameof(SecondSignal));
                }
            }
        }
        public IndicatorColorType ThirdSignal
        {
            get => thirdSignal;
            set
            {
                if (thirdSignal != value)
                {
                    thirdSignal = value;
                    OnPropertyChanged(nameof(ThirdSignal));
                }
            }
        }

        public IndicatorColorType FourthSignal
        {
            get => fourthSignal;
            set
            {
                if (fourthSignal != value)
                {
                    fourthSignal = value;
                    OnPropertyChanged(nameof(FourthSignal));
                }
            }
        }

        public IndicatorColorType FifthSignal
        {
            get => fifthSignal;
            set
            {
                if (fifthSignal != value)
                {
                    fifthSignal = value;
                    OnPropertyChanged(nameof(FifthSignal));
                }
            }
        }

        /// <summary>
        /// The last bar is green only for Excellent and Good, gray otherwise.
        /// </summary>
        public IndicatorColorType SixthSignal
        {
            get => sixthSignal;
            set
            {
                if (sixthSignal != value)
                {
                    sixthSignal = value;
                    OnPropertyChanged(nameof(SixthSignal));
                }
            }
        }

        /// <summary>
        /// The visibility properties use the same change-only notification; nothing in this class
        /// sets them after construction.
        /// </summary>
        public Visibility ExcellentVisible
        {
            get => excellentVisible;
            set
            {
                if (excellentVisible != value)
                {
                    excellentVisible = value;
                    OnPropertyChanged(nameof(ExcellentVisible));
                }
            }
        }

        public Visibility GoodVisible
        {
            get => goodVisible;
            set
            {
                if (goodVisible != value)
                {
                    goodVisible = value;
                    OnPropertyChanged(nameof(GoodVisible));
                }
            }
        }

        public Visibility PoorVisible
        {
            get => poorVisible;
            set
            {
                if (poorVisible != value)
                {
                    poorVisible = value;
                    OnPropertyChanged(nameof(PoorVisible));
                }
            }
        }

        public Visibility ShowedLogoUpper
        {
            get => showedLogoUpper;
            set
            {
                if (showedLogoUpper != value)
                {
                    showedLogoUpper = value;
                    OnPropertyChanged(nameof(ShowedLogoUpper));
                }
            }
        }

        public Visibility ShowedLogoBefore
        {
            get => showedLogoBefore;
            set
            {
                if (showedLogoBefore != value)
                {
                    showedLogoBefore = value;
                    OnPropertyChanged(nameof(ShowedLogoBefore));
                }
            }
        }

        /// <summary>
        /// Holds the tooltip built by ConnectionQualityStatus; strings compare by value, so an
        /// identical rebuilt tooltip raises no notification.
        /// </summary>
        public string DetailInfo
        {
            get => detailInfo;
            set
            {
                if (detailInfo != value)
                {
                    detailInfo = value;
                    OnPropertyChanged(nameof(DetailInfo));
                }
            }
        }

        /// <summary>
        /// Bandwidth and RTT strings follow the same rule: a report repeating a previous figure
        /// does not notify the view.
        /// </summary>
        public string VideoReceiving
        {
            get => videoReceiving;
            set
            {
                if (videoReceiving != value)
                {
                    videoReceiving = value;
                    OnPropertyChanged(nameof(VideoReceiving));
                }
            }
        }

        public string AudioReceiving
        {
            get => audioReceiving;
            set
            {
                if (audioReceiving != value)
                {
                    audioReceiving = value;
                    OnPropertyChanged(nameof(AudioReceiving));
                }
            }
        }

        public string VideoSending
        {
            get => videoSending;
            set
            {
                if (videoSending != value)
                {
                    videoSending = value;
                    OnPropertyChanged(nameof(VideoSending));
                }
            }
        }

        public string AudioSending
        {
            get => audioSending;
            set
            {
                if (audioSending != value)
                {
                    audioSending = value;
                    OnPropertyChanged(nameof(AudioSending));
                }
            }
        }

        /// <summary>
        /// Filled from ReceivingSpeed of each report.
        /// </summary>
        public string VideoRTT
        {
            get => videoRTT;
            set
            {
                if (videoRTT != value)
                {
                    videoRTT = value;
                    OnPropertyChanged(nameof(VideoRTT));
                }
            }
        }

        /// <summary>
        /// Filled from TransmittingSpeed of each report.
        /// </summary>
        public string AudioRTT
        {
            get => audioRTT;
            set
            {
                if (audioRTT != value)
                {
                    audioRTT = value;
                    OnPropertyChanged(nameof(AudioRTT));
                }
            }
        }

        /// <summary>
        /// Labels are computed on every read from the resource strings and raise no change
        /// notification, so a view picks up a changed string only when it re-reads the binding.
        /// </summary>
        public string SignalLabel => Strings.QualityIndicator_Signal;
        /// <summary>
        /// The unit text " (Kbps)" is appended outside the resource string and is the same in every
        /// language.
        /// </summary>
        public string SpeedLabel => Strings.QualityIndicator_Speed + " (Kbps)";
        public string ReceivingLabel => Strings.QualityIndicator_Receiving;
        public string SendingLabel => Strings.QualityIndicator_Transmitting;
        public string TotalLabel => Strings.QualityIndicator_Total;
        public string VideoLabel => Strings.QualityIndicator_Video;
        public string AudioLabel => Strings.QualityIndicator_Audio;
        public string AppShareLabel => Strings.QualityIndicator_AppShare;
        #endregion
    }
}

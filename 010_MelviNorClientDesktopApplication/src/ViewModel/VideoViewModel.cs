/*
 * A WPF view model for one video tile. It holds the bitmap being shown, writes each decoded frame
 * into a reused WriteableBitmap, and tracks a frame rate over a sliding ten-second window. It also
 * keeps the zoom and pan limits, the tooltips, the receive-rate input state and the favorite mark,
 * and raises change notifications through ModelBase.OnPropertyChanged. Each frame goes through
 * CreateOrUpdateImageSource. Changes to image size, scale or default pan limits go through
 * DecideMoveWidthAndHeight, which recomputes the limits that TranslateTransformProperty uses to
 * clamp a requested offset. Commands do no work themselves and only raise events for the owner:
 * clicks, receive-rate requests and favorite changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class VideoViewModel : ModelBase
    {
        /// <summary>
        /// Whether the receive-rate input panel is open. It is closed by a valid apply, by the auto
        /// command or by cancel; an invalid apply leaves it open.
        /// </summary>
        private bool isShowReceiveRateInput = false;
        private string receiveRateInput;
        private ICommand applyReceiveRateCommand;
        private ICommand cancelReceiveRateInput;
        private ICommand autoChangeReceiveRateCommand;
        private int videoNumber;
        private double imageWidth;
        private double imageHeight;
        private Visibility imageVisibility;
        private ImageSource videoImageSource;
        /// <summary>
        /// Starts at -1 until a channel is assigned. The value int.MaxValue makes InformationIsOpen
        /// report false.
        /// </summary>
        private int channelID = -1;
        private bool canDisplay = true;
        private int imageSourceWidth = 0;
        private int imageSourceHeight = 0;
        /// <summary>
        /// Restarted by ResetFrameRateCalculation each time a new bitmap is created, so elapsed
        /// milliseconds count from the first frame of the current bitmap.
        /// </summary>
        private Stopwatch frameRateStopwatch = new Stopwatch();
        /// <summary>
        /// Elapsed-millisecond timestamps of frames drawn into the current bitmap. Each new frame
        /// prunes entries older than 10000 ms, so the count is the number of frames in the last ten
        /// seconds.
        /// </summary>
        private List<long> framesTimeLast10seconds = new List<long>();
        private string frameRate;

        /// <summary>
        /// Stays 0 until the owner sets it. Because videoScaleX starts at 1, the tile counts as
        /// zoomed (1 &gt; 0) until then, and the MoveMaxWidth and MoveMaxHeight setters ignore
        /// values.
        /// </summary>
        private double videoScaleDefualt = 0;
        private double resourceVideoAspectRatio = 0;
        private double videoAspect = 0;
        private double moveWidth;
        private double moveHeight;
        private double moveMaxWidthDefault;
        private double moveMaxHeightDefault;
        private double moveMaxWidth;
        private double moveMaxHeight;
        private double videoCenterX;
        private double videoCenterY;

        /// <summary>
        /// Border thickness picked by PeerEnergy: SHOW when energy is at least 70, HIDDEN
        /// otherwise.
        /// </summary>
        private const int SHOW_IMAGE_THICKNESS = 2;
        private const int HIDDEN_IMAGE_THICKNESS = 0;
        private int imageThickness = 0;
        private double videoScaleX = 1;
        private double width;
        private double height;
        private Vector translateTransformProperty;

        private Guid userGuid;
        private string userName = "";
        private int peerEnergy;
        private Visibility imageThickneesVisibility = Visibility.Visible;

        private string videoReceivingSizeToolTip;
        private string videoReceivingToolTip;
        private string receivingRateToolTip;
        private string lossRateTooltip;
        private string isLayerDownTooltip;
        private bool imageTooltipEnabled = true;

        private ICommand imageMouseRightButtonDownCommand;
        private ICommand imageMouseLeftButtonDownCommand;
        private ICommand userNameMouseDownCommand;

        public bool IsReceiveLayerDown = false;
        private ICommand favoriteMouseDownCommand;
        private Visibility favoriteMarkVisibility = Visibility.Collapsed;
        private Visibility favoriteAreaVisibility = Visibility.Collapsed;
        private Brush favoriteBackground;
        /// <summary>
        /// Toggled by UserNameMouseDownCommand between 0 and this starting value of 0.5.
        /// </summary>
        private double userNameOpacity = 0.5;

        /// <summary>
        /// Number of the video if it is displaying
        /// </summary>
        public int VideoNumber
        {
            get
            {
                return this.videoNumber;
            }
            set
            {
                if (this.videoNumber != value)
                {
                    this.videoNumber = value;
                    // The ReceivingRateToolTip getter embeds VideoNumber, so a number change
                    // refreshes that tooltip instead of raising its own property name.
                    OnPropertyChanged("ReceivingRateToolTip");
                }
            }
        }

        /// <summary>
        /// Channel ID of the video if it is displaying
        /// </summary>
        public int ChannelID
        {
            get
            {
                return this.channelID;
            }
            set
            {
                if (this.channelID != value)
                {
                    // Raises no notification. The channel number in ReceivingRateToolTip only
                    // refreshes when that tooltip or VideoNumber is notified.
                    this.channelID = value;
                }
            }
        }

        /// <summary>
        /// The width of the image.
        /// </summary>
        public double ImageWidth
        {
            get
            {
                return this.imageWidth;
            }
            set
            {
                if (this.imageWidth != value)
                {
                    this.imageWidth = value;
                    // Pan limits depend on the image size, so they are recomputed before the
                    // binding hears about the new width.
                    DecideMoveWidthAndHeight();
                    OnPropertyChanged("ImageWidth");
                }
            }
        }

        /// <summary>
        /// The height of the image.
        /// </summary>
        public double ImageHeight
        {
            get
            {
                return this.imageHeight;
            }
            set
            {
                if (this.imageHeight != value)
                {
                    this.imageHeight = value;
                    DecideMoveWidthAndHeight();
                    OnPropertyChanged("ImageHeight");
                }
            }
        }

        /// <summary>
        /// The flag that decides can display the video or not.
        /// </summary>
        public bool CanDisplay
        {
            get
            {
                return this.canDisplay;
            }
            set
            {
                this.canDisplay = value;
            }
        }

        /// <summary>
        /// The visibility of the image.
        /// </summary>
        public Visibility ImageVisibility
        {
            get
            {
                return this.imageVisibility;
            }
            set
            {
                this.imageVisibility = value;
                OnPropertyChanged("ImageVisibility");
            }
        }

        /// <summary>
        /// The image source.
        /// </summary>
        public ImageSource VideoImageSource
        {
            get
            {
                return this.videoImageSource;
            }
            set
            {
                this.videoImageSource = value;
                OnPropertyChanged("VideoImageSource");
            }
        }

        /// <summary>
        /// True only after CreateOrUpdateImageSource has installed its own WriteableBitmap. Setting
        /// it false forces the next frame to build a new bitmap.
        /// </summary>
        public Boolean IsWriteableBitmap { get; set; }

        public int ImageSourceWidth
        {
            get
            {
                return this.imageSourceWidth;
            }
            set
            {
                if (this.imageSourceWidth != value)
                {
                    this.imageSourceWidth = value;
                    OnPropertyChanged("ImageSourceWidth");
                }
            }
        }

        public int ImageSourceHeight
        {
            get
            {
                return this.imageSourceHeight;
            }
            set
            {
                if (this.imageSourceHeight != value)
                {
                    this.imageSourceHeight = value;
                    OnPropertyChanged("ImageSourceHeight");
                }
            }
        }

        public String FrameRate
        {
            get
            {
                return this.frameRate;
            }
            set
            {
                if (this.frameRate != value)
                {
                    this.frameRate = value;
                    OnPropertyChanged("FrameRate");
                }
            }
        }

        /// <summary>
        /// Records the current elapsed time as a frame timestamp and drops timestamps more than
        /// 10000 ms old. FrameRate becomes frames per second, formatted with up to two decimals.
        /// </summary>
        private void CalculateFrameRate()
        {
            long CurrentFrameCount = frameRateStopwatch.ElapsedMilliseconds;
            this.framesTimeLast10seconds.Add(CurrentFrameCount);
            List<long> removeFrames = this.framesTimeLast10seconds.Where(x => x < (CurrentFrameCount - 10000)).ToList();
            if (removeFrames != null && removeFrames.Count > 0)
            {
                foreach (long obj in removeFrames)
                {
                    this.framesTimeLast10seconds.Remove(obj);
                }
            }
            // After ten seconds the window is full, so the rate divides by 10. For example, 250
            // timestamps in the window give "25".
            if (CurrentFrameCount > 10000)//beyond 10 sec
            {
                FrameRate = (framesTimeLast10seconds.Count / 10f).ToString("##.##");
            }
            else
            {
                // Before ten seconds, the divisor is the whole seconds elapsed, floored at 1. For
                // example, 90 frames at 4500 ms give 90 / 4 = 22.5. Any time under 1000 ms divides
                // by 1.
                int sec;
                sec = (int)(CurrentFrameCount / 1000);
                if (sec == 0) sec = 1;
                FrameRate = (framesTimeLast10seconds.Count / (float)sec).ToString("##.##");
            }
        }

        /// <summary>
        /// Starts a fresh measurement for a new bitmap: timer from zero, empty window, and a blank
        /// FrameRate until the next frame.
        /// </summary>
        private void ResetFrameRateCalculation()
        {
            frameRateStopwatch.Restart();
            framesTimeLast10seconds.Clear();
            FrameRate = "";
        }

        /// <summary>
        /// Draws one frame. The callback receives the bitmap's back-buffer pointer while the bitmap
        /// is locked and must fill it with width x height Bgr24 pixels; its return value is passed
        /// back. WriteableBitmap.Lock checks thread access, so this must run on the dispatcher
        /// thread that owns the bitmap.
        /// </summary>
        public Boolean CreateOrUpdateImageSource(int width, int height, Func<IntPtr, Boolean> updateWriteableBitmap)
        {
            Boolean bResult = false;
            WriteableBitmap writeableBitmap = null;
            IntPtr pBackBuffer = IntPtr.Zero;

            Boolean createNewSource = false;
            // A new bitmap is needed when there is none yet, when the frame size differs from the
            // current bitmap, or when the current source was not created here.
            if (videoImageSource == null || ImageSourceWidth != width || ImageSourceHeight != height || IsWriteableBitmap == false)
            {
                if (videoImageSource == null)
                {
                    App.logger.Info("CreateOrUpdateImageSource : new with null");
                }
                else if (IsWriteableBitmap == false)
                {
                    App.logger.Info("CreateOrUpdateImageSource : new with formatChange");
                }
                else
                {
                    App.logger.InfoFormat("CreateOrUpdateImageSource : new with oldsize {0}x{1} newsize {2}x{3}", ImageSourceWidth, ImageSourceHeight, width, height);
                }
                createNewSource = true;
            }

            if (createNewSource)
            {
                // The new bitmap is 24-bit BGR at 96 DPI with no palette. Its first frame is
                // written before it is published to the binding.
                writeableBitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgr24, null);
                writeableBitmap.Lock();
                pBackBuffer = writeableBitmap.BackBuffer;
                bResult = updateWriteableBitmap(pBackBuffer);
                // The whole frame is marked dirty whatever the callback returned, so WPF redraws
                // the full image after Unlock.
                writeableBitmap.AddDirtyRect(new Int32Rect(0, 0, width, height));
                writeableBitmap.Unlock();
                VideoImageSource = writeableBitmap;
                ImageSourceWidth = width;
                ImageSourceHeight = height;
                IsWriteableBitmap = true;
                // The frame rate restarts with each new bitmap, so the frame that created it is
                // not counted.
                this.ResetFrameRateCalculation();
            }
            else
            {
                // Same size and format, so the existing bitmap is refilled in place and no new
                // ImageSource reaches the view.
                writeableBitmap = this.videoImageSource as WriteableBitmap;
                writeableBitmap.Lock();
                pBackBuffer = writeableBitmap.BackBuffer;
                bResult = updateWriteableBitmap(pBackBuffer);
                writeableBitmap.AddDirtyRect(new Int32Rect(0, 0, width, height));
                writeableBitmap.Unlock();
                // Only frames written into an existing bitmap count toward FrameRate.
                this.CalculateFrameRate();
            }
            return bResult;
        }


        public double VideoScaleDefualt
        {
            get
            {
                return videoScaleDefualt;
            }
            set
            {
                if (videoScaleDefualt != value)
                {
                    videoScaleDefualt = value;
                    OnPropertyChanged("VideoScaleDefualt");
                }
            }
        }

        public double VideoScaleX
        {
            get
            {
                return videoScaleX;
            }
            set
            {
                // Zero is rejected. Both scale properties are notified because VideoScaleY is
                // derived from videoScaleX.
                if (videoScaleX != value && value != 0)
                {
                    videoScaleX = value;
                    DecideMoveWidthAndHeight();
                    OnPropertyChanged("VideoScaleX");
                    OnPropertyChanged("VideoScaleY");
                }
            }
        }

        /// <summary>
        /// Same magnitude as VideoScaleX with the opposite sign, so the bound vertical scale
        /// mirrors the image.
        /// </summary>
        public double VideoScaleY
        {
            get
            {
                return -videoScaleX;
            }
        }

        public double ResourceVideoAspectRatio
        {
            get { return resourceVideoAspectRatio; }
            set
            {
                if (resourceVideoAspectRatio != value)
                {
                    resourceVideoAspectRatio = value;
                    App.logger.InfoFormat("UserName: {0}, resourceVideoAspect : {1}", userName, resourceVideoAspectRatio);
                }
            }
        }

        /// <summary>
        /// Recomputes the pan limits only while zoomed past the default scale; otherwise it leaves
        /// them untouched. A limit is half of how far the scaled image overflows the view. It uses
        /// the actual rendered size when known, and otherwise the DecideMoveMaxSize ratio; with a
        /// zero default limit it scales the full image side instead.
        /// </summary>
        private void DecideMoveWidthAndHeight()
        {
            if (videoScaleX > videoScaleDefualt)
            {
                if (this.MoveMaxHeightDefault > 0)
                {
                    if (!ActualRenderedImageSize.IsEmpty && ActualRenderedImageSize.Height > 0 && ActualRenderedImageSize.Width > 0)
                    {
                        // Example: view height 400, rendered height 300, scale 2 gives |400 - 600|
                        // / 2 = 100 pixels of pan each way.
                        moveMaxHeight = Math.Abs((ImageHeight - ActualRenderedImageSize.Height * VideoScaleX) / 2);
                    }
                    else
                    {
                        // Without a rendered size, the height is estimated from the width times
                        // ResourceVideoAspectRatio.
                        moveMaxHeight = DecideMoveMaxSize((ImageWidth * ResourceVideoAspectRatio));
                    }
                }
                else
                {
                    moveMaxHeight = DecideMoveMaxSize(ImageHeight);
                }

                if (this.MoveMaxWidthDefault > 0)
                {
                    if (!ActualRenderedImageSize.IsEmpty && ActualRenderedImageSize.Height > 0 && ActualRenderedImageSize.Width > 0)
                    {
                        moveMaxWidth = Math.Abs((ImageWidth - ActualRenderedImageSize.Width * VideoScaleX) / 2);
                    }
                    else
                    {
                        moveMaxWidth = DecideMoveMaxSize((MoveMaxWidthDefault * 2) * videoScaleX + ImageHeight);
                    }
                }
                else
                {
                    moveMaxWidth = DecideMoveMaxSize(ImageWidth);
                }
            }
        }

        /// <summary>
        /// Scales a side length by the zoom beyond the default, halved. Example: size 400, scale 3,
        /// default 1 gives |400 * 2 / 2 / 1| = 400. With a zero default scale there is no ratio, so
        /// the current moveMaxWidth is returned unchanged.
        /// </summary>
        private double DecideMoveMaxSize(double size)
        {
            if (videoScaleDefualt != 0)
                return Math.Abs(size * (videoScaleX - videoScaleDefualt) / 2 / videoScaleDefualt);
            else
                return moveMaxWidth;
        }

        public double VideoAspect
        {
            get { return videoAspect; }
            // Stored without change notification; nothing in this class reads it.
            set { if (videoAspect != value) { videoAspect = value; } }
        }

        public double MoveWidth
        {
            get { return moveWidth; }
            set
            {
                if (moveWidth != value)
                {
                    moveWidth = value;
                    OnPropertyChanged("MoveWidth");
                }
            }
        }

        public double MoveHeight
        {
            get { return moveHeight; }
            set
            {
                if (moveHeight != value)
                {
                    moveHeight = value;
                    OnPropertyChanged("MoveHeight");
                }
            }
        }

        public double MoveMaxWidthDefault
        {
            get { return moveMaxWidthDefault; }
            set
            {
                if (moveMaxWidthDefault != value)
                {
                    moveMaxWidthDefault = value;
                    // Changing a default limit recomputes the current limits, which matters only
                    // while zoomed in.
                    DecideMoveWidthAndHeight();
                }
            }
        }

        public double MoveMaxHeightDefault
        {
            get { return moveMaxHeightDefault; }
            set
            {
                if (moveMaxHeightDefault != value)
                {
                    moveMaxHeightDefault = value;
                    DecideMoveWidthAndHeight();
                }
            }
        }

        public double MoveMaxWidth
        {
            get
            {
                return moveMaxWidth;
            }
            set
            {
                // External limits are accepted only at or below the default scale, where
                // DecideMoveWidthAndHeight does not compute them. Any accepted change recenters
                // the horizontal offset to 0.
                if (moveMaxWidth != value && !(videoScaleX > videoScaleDefualt))
                {
                    moveMaxWidth = value;
                    MoveWidth = 0;
                }
            }
        }

        public double MoveMaxHeight
        {
            get
            {
                return moveMaxHeight;
            }
            set
            {
                if (moveMaxHeight != value && !(videoScaleX > videoScaleDefualt))
                {
                    moveMaxHeight = value;
                    MoveHeight = 0;
                }
            }
        }

        public double VideoCenterX
        {
            get
            {
                return videoCenterX;
            }
            set
            {
                if (videoCenterX != value)
                {
                    videoCenterX = value;
                    OnPropertyChanged("VideoCenterX");
                }
            }
        }

        public double VideoCenterY
        {
            get
            {
                return videoCenterY;
            }
            set
            {
                if (videoCenterY != value)
                {
                    videoCenterY = value;
                    OnPropertyChanged("VideoCenterY");
                }
            }
        }

        /// <summary>
        /// The thickness of the image.
        /// </summary>
        public int ImageThickness
        {
            get
            {
                return this.imageThickness;
            }
            set
            {
                if (this.imageThickness != value)
                {
                    this.imageThickness = value;
                    OnPropertyChanged("ImageThickness");
                }
            }
        }

        /// <summary>
        /// Raised by ImageMouseRightButtonDownCommand; the args carry this view model.
        /// </summary>
        public event EventHandler<VideoViewModelEventArgs> MouseRightButtonDown;

        protected virtual void OnMouseRightButtonDown(VideoViewModelEventArgs e)
        {
            if (this.MouseRightButtonDown != null)
            {
                this.MouseRightButtonDown(this, e);
            }
        }

        public event EventHandler<VideoViewModelEventArgs> MouseLeftButtonDown;
        public event EventHandler<FavoriteVideoInfo> FavoriteGuidChangedEvent;
        public event EventHandler FavoriteGuidClearEvent;

        protected virtual void OnMouseLeftButtonDown(VideoViewModelEventArgs e)
        {
            if (this.MouseLeftButtonDown != null)
            {
                this.MouseLeftButtonDown(this, e);
            }
        }

        /// <summary>
        /// Reports this tile's user, video number and channel to favorite subscribers. It builds
        /// the info object only when there is a subscriber.
        /// </summary>
        protected virtual void FavoriteGuidChanged()
        {
            if (this.FavoriteGuidChangedEvent != null)
            {
                FavoriteVideoInfo favoriteInfo = new FavoriteVideoInfo(userGuid, videoNumber, channelID);
                this.FavoriteGuidChangedEvent(this, favoriteInfo);
            }
        }

        public VideoViewModel()
        {
            App.logger.DebugFormat("VideoViewModel new. obj:{0}", this.GetHashCode());
        }

        /// <summary>
        /// Runs on the finalizer thread when the object is collected; it only stops the timer and
        /// logs.
        /// </summary>
        ~VideoViewModel()
        {
            frameRateStopwatch.Stop();
            App.logger.DebugFormat("VideoViewModel disposed. obj:{0}", this.GetHashCode());
        }

        /// <summary>
        /// Takes a requested pan offset and clamps each axis to plus or minus its limit, keeping
        /// the sign of the request, then publishes the result as MoveWidth and MoveHeight.
        /// </summary>
        public Vector TranslateTransformProperty
        {
            get
            {
                return translateTransformProperty;
            }
            set
            {
                translateTransformProperty = value;
                // Example: limits 100 x 50 and request (-150, 30). Only X is over its limit, so
                // the third branch is skipped, the second branch applies and the result is (-100,
                // 30). A zero component keeps Math.Sign at 0, which yields 0.
                if (Math.Abs(MoveMaxWidth) <= Math.Abs(translateTransformProperty.X) && Math.Abs(MoveMaxHeight) <= Math.Abs(translateTransformProperty.Y))
                {
                    width = MoveMaxWidth * Math.Sign(translateTransformProperty.X);
                    height = MoveMaxHeight * Math.Sign(translateTransformProperty.Y);
                }
                else if (Math.Abs(MoveMaxWidth) <= Math.Abs(translateTransformProperty.X))
                {
                    width = MoveMaxWidth * Math.Sign(translateTransformProperty.X);
                    height = translateTransformProperty.Y;
                }
                else if (Math.Abs(MoveMaxHeight) <= Math.Abs(translateTransformProperty.Y))
                {
                    width = translateTransformProperty.X;
                    height = MoveMaxHeight * Math.Sign(translateTransformProperty.Y);
                }
                else
                {
                    width = translateTransformProperty.X;
                    height = translateTransformProperty.Y;
                }
                // MoveHeight is published before MoveWidth; each notifies only if its value
                // actually changed.
                MoveHeight = height;
                MoveWidth = width;
            }
        }

        public Guid UserGuid
        {
            get
            {
                return this.userGuid;
            }
            set
            {
                // A new user on this tile resets zoom to the default and clears the layer-down and
                // no-video flags. If the favorite mark is showing, FavoriteGuidClearEvent is
                // raised; the mark itself is not hidden here.
                if (userGuid != value)
                {
                    userGuid = value;
                    // If VideoScaleDefualt is still 0, the VideoScaleX setter rejects it and the
                    // current scale is kept.
                    VideoScaleX = VideoScaleDefualt;
                    IsReceiveLayerDown = false;
                    IsNoVideoStream = false;
                    if (this.FavoriteMarkVisibility == Visibility.Visible)
                    {
                        this.FavoriteGuidClearEvent?.Invoke(this, EventArgs.Empty);
                    }
                    // Logging happens only when the tile is cleared to Guid.Empty.
                    if (userGuid == Guid.Empty) App.logger.InfoFormat("[VideoViemModel] Update video's user guid to \"{0}\" for channel[{1}]", userGuid, this.ChannelID);
                    OnPropertyChanged("UserGuid");
                }
            }
        }

        public string UserName
        {
            get
            {
                return this.userName;
            }
            set
            {
                if (userName != value)
                {
                    userName = value;
                    // Logs only when the name is cleared to an empty string.
                    if (userName == String.Empty) App.logger.InfoFormat("[VideoViewModel] Update video's user name to \"{0}\" for channel[{1}]", userName, this.ChannelID);
                    OnPropertyChanged("UserName");
                }
            }
        }

        public int PeerEnergy
        {
            get
            {
                return this.peerEnergy;
            }
            set
            {
                if (this.peerEnergy != value)
                {
                    this.peerEnergy = value;
                    // At 70 or above the border is shown (thickness 2); at 69 or below it is
                    // hidden (0). It is recomputed only when the energy value changes.
                    if (value >= 70)
                    {
                        this.ImageThickness = SHOW_IMAGE_THICKNESS;
                    }
                    else
                    {
                        this.ImageThickness = HIDDEN_IMAGE_THICKNESS;
                    }
                    OnPropertyChanged("PeerEnergy");
                }
            }
        }


        public int PeerEnergyAverage { get; set; }


        public Visibility ImageThicknessVisibility
        {
            get { return imageThickneesVisibility; }
            set
            {
                if (imageThickneesVisibility != value)
                {
                    imageThickneesVisibility = value; OnPropertyChanged("ImageThicknessVisibility");
                }
            }
        }

        public string VideoReceivingSizeToolTip
        {
            get { return this.videoReceivingSizeToolTip; }
            set
            {
                // An empty or null value is replaced by "0x0" through this same setter, which
                // stores it and notifies. The outer call then notifies a second time.
                if (string.IsNullOrEmpty(value))
                {
                    this.VideoReceivingSizeToolTip = "0x0";
                }
                else
                {
                    this.videoReceivingSizeToolTip = value;
                }
                OnPropertyChanged("VideoReceivingSizeToolTip");
            }
        }

        public string VideoReceivingToolTip
        {
            get { return this.videoReceivingToolTip; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.videoReceivingToolTip = null;
                }
                else
                {
                    // Wraps the value with the localized label and a "Kbps" suffix; an empty value
                    // clears the tooltip to null.
                    this.videoReceivingToolTip = Strings.Video_Receiving_Tooltrip + ":" + value + "Kbps";
                }
                OnPropertyChanged("VideoReceivingToolTip");
            }
        }

        public string ReceivingRateToolTip
        {
            get
            {
                // Always composes the text, even when the stored rate is null; the label is then
                // followed directly by " kbps". It also shows the current channel and video
                // number.
                return $"{Strings.VideoReceiveMode}{receivingRateToolTip} kbps  ChannelNo:{ this.channelID } VideoNumber:{this.VideoNumber}";
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.receivingRateToolTip = null;
                }
                else if (this.receivingRateToolTip != value)
                {
                    this.receivingRateToolTip = value;
                }
                // Notifies on every set, including when the value did not change.
                OnPropertyChanged("ReceivingRateToolTip");
            }
        }

        public string LossRateTooltip
        {
            get { return lossRateTooltip; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.lossRateTooltip = null;
                }
                else
                {
                    this.lossRateTooltip = value;
                }
                OnPropertyChanged("LossRateTooltip");
            }
        }

        public string IsLayerDownTooltip
        {
            get { return isLayerDownTooltip; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.isLayerDownTooltip = null;
                }
                else
                {
                    this.isLayerDownTooltip = value;
                }
                OnPropertyChanged("IsLayerDownTooltip");
            }
        }

        public bool ImageTooltipEnabled
        {
            get { return imageTooltipEnabled; }
            set
            {
                this.imageTooltipEnabled = value;
                OnPropertyChanged("ImageTooltipEnabled");
            }
        }


        public bool IsShowReceiveRateInput
        {
            get => isShowReceiveRateInput;
            set
            {
                if (isShowReceiveRateInput != value)
                {
                    isShowReceiveRateInput = value;
                    OnPropertyChanged(nameof(IsShowReceiveRateInput));
                }
            }
        }

        public string ReceiveRateInput
        {
            get => receiveRateInput;
            set
            {
                if (receiveRateInput != value)
                {
                    receiveRateInput = value;
                    OnPropertyChanged(nameof(ReceiveRateInput));
                }
            }
        }

        /// <summary>
        /// Created once and cached. It applies only a positive integer typed into ReceiveRateInput:
        /// it raises OnAppyReceiveRateRequested with that rate and closes the panel.
        /// </summary>
        public ICommand ApplyReceiveRateCommand
        {
            get
            {
                return applyReceiveRateCommand ?? (applyReceiveRateCommand =
                    new RelayCommand(
                        p =>
                        {
                            var receiveRate = 0;
                            // Non-numeric input, zero or a negative number does nothing: no event
                            // and the panel stays open.
                            if (int.TryParse(ReceiveRateInput, out receiveRate) && receiveRate > 0)
                            {
                                this.FireOnAppyReceiveRateRequested(new VideoViewModelEventArgs(this) { ReceiveRate = receiveRate });
                                IsShowReceiveRateInput = false;
                            }
                        }
                        ));
            }
        }

        public ICommand CancelReceiveRateInput
        {
            get
            {
                // Clears the typed text and closes the panel without raising any event.
                return cancelReceiveRateInput ?? (cancelReceiveRateInput =
                    new RelayCommand(
                        p =>
                        {
                            ReceiveRateInput = string.Empty;
                            IsShowReceiveRateInput = false;
                        }
                        ));
            }
        }

        public ICommand AutoChangeReceiveRateCommand
        {
            get
            {
                return autoChangeReceiveRateCommand ?? (autoChangeReceiveRateCommand =
                    new RelayCommand(
                        p =>
                        {
                            // A rate of -1 asks the owner for automatic receive-rate selection,
                            // unlike the positive rates from ApplyReceiveRateCommand.
                            this.FireOnAppyReceiveRateRequested(new VideoViewModelEventArgs(this) { ReceiveRate = -1 });
                            IsShowReceiveRateInput = false;
                        }
                        ));
            }
        }

        /// <summary>
        /// Carries the requested receive rate to the owner, either a positive value from manual
        /// input or -1 from the auto command.
        /// </summary>
        public event EventHandler<VideoViewModelEventArgs> OnAppyReceiveRateRequested;
        protected virtual void FireOnAppyReceiveRateRequested(VideoViewModelEventArgs e)
        {
            if (this.OnAppyReceiveRateRequested != null)
            {
                this.OnAppyReceiveRateRequested(this, e);
            }
        }

        public ICommand ImageMouseRightButtonDownCommand
        {
            // Both click commands are cached on first use and only forward the click as an event
            // carrying this view model.
            get { return this.imageMouseRightButtonDownCommand ?? (this.imageMouseRightButtonDownCommand = new RelayCommand(p => { this.OnMouseRightButtonDown(new VideoViewModelEventArgs(this)); })); }
        }

        public ICommand ImageMouseLeftButtonDownCommand
        {
            get { return this.imageMouseLeftButtonDownCommand ?? (this.imageMouseLeftButtonDownCommand = new RelayCommand(p => { this.OnMouseLeftButtonDown(new VideoViewModelEventArgs(this)); })); }
        }

        public ICommand UserNameMouseDownCommand
        {
            get
            {
                // Any non-zero opacity becomes 0 (name hidden), and 0 goes back to 0.5.
                return userNameMouseDownCommand ?? (userNameMouseDownCommand = new RelayCommand(p =>
                {
                    if (UserNameOpacity != 0)
                    {
                        UserNameOpacity = 0;
                    }
                    else
                    {
                        UserNameOpacity = 0.5;
                    }
                }));
            }
        }

        public Visibility FavoriteMarkVisibility
        {
            get { return favoriteMarkVisibility; }
            set
            {
                if (this.favoriteMarkVisibility != value)
                {
                    this.favoriteMarkVisibility = value;
                    OnPropertyChanged("FavoriteMarkVisibility");
                }
            }
        }

        public Visibility FavoriteAreaVisibility
        {
            get { return favoriteAreaVisibility; }

            set
            {
                if (this.favoriteAreaVisibility != value)
                {
                    this.favoriteAreaVisibility = value;
                    OnPropertyChanged("FavoriteAreaVisibility");
                }
            }
        }

        public ICommand FavoriteMouseDownCommand
        {
            get
            {
                // Cached on first use; each click reports this tile as the favorite through
                // FavoriteGuidChanged.
                return favoriteMouseDownCommand ?? (favoriteMouseDownCommand =
                    new RelayCommand(p => { this.FavoriteGuidChanged(); })
                );
            }
        }

        public Brush FavoriteBackground
        {
            get { return favoriteBackground; }
            set
            {
                if (this.favoriteBackground != value)
                {
                    this.favoriteBackground = value;
                    this.OnPropertyChanged("FavoriteBackground");
                }
            }
        }

        public double UserNameOpacity
        {
            get
            {
                return userNameOpacity;
            }

            set
            {
                userNameOpacity = value;
                OnPropertyChanged("UserNameOpacity");
            }
        }

        /// <summary>
        /// The field below starts at Auto, the first member, until set.
        /// </summary>
        public enum VideoRecieveBandwidthStatus
        {
            Auto,
            S,
            M,
            L
        }

        VideoRecieveBandwidthStatus videoRecieveBandwidth;

        public VideoRecieveBandwidthStatus VideoRecieveBandwidth
        {
            get
            {
                return videoRecieveBandwidth;
            }
            set
            {
                if (videoRecieveBandwidth != value)
                {
                    videoRecieveBandwidth = value;
                    OnPropertyChanged("VideoRecieveBandwidth");
                }
            }
        }

        #region information

        bool informationIsOpen;
        public bool InformationIsOpen
        {
            get
            {
                // For ChannelID int.MaxValue the popup reports closed whatever the stored flag is.
                // The setter still compares against the stored flag.
                if (ChannelID == int.MaxValue)
                {
                    return false;
                }
                else
                {
                    return informationIsOpen;
                }
            }
            set
            {
                if (informationIsOpen != value)
                {
                    informationIsOpen = value;
                    OnPropertyChanged("InformationIsOpen");
                }
            }
        }

        /// <summary>
        /// Cleared whenever UserGuid changes; it raises no notification.
        /// </summary>
        public bool IsNoVideoStream { get; set; }

        public Model.VideoConnectionItem.LossSection CurrentLossSection { get; set; }

        public int Deltaqual { get; set; }

        public long VSRrcvTime { get; set; }

        AppShareNoteFileViewModel appShareNoteFileVM;
        public AppShareNoteFileViewModel AppShareNoteFileVM
        {
            get
            {
                return this.appShareNoteFileVM;
            }
            set
            {
                // Notifies first, then links the note view model back to this tile through
                // SetVideoVM. Assigning null only notifies.
                this.appShareNoteFileVM = value;
                OnPropertyChanged("AppShareNoteFileVM");
                if (this.appShareNoteFileVM != null)
                {
                    this.appShareNoteFileVM.SetVideoVM(this);
                }
            }
        }

        /// <summary>
        /// The default Size is 0 x 0, not Size.Empty, so the positive-size checks in
        /// DecideMoveWidthAndHeight fall back to the ratio estimate until a real rendered size is
        /// set.
        /// </summary>
        public Size ActualRenderedImageSize { get; set; }

        #endregion
    }
}

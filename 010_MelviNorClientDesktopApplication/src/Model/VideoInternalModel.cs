/*
 * Pulls decoded video frames into the conference panel's view models and sizes their tiles. A loop
 * thread paced by RenderTimerInterval runs SetVideoList, whose VideoRender calls copy each new
 * frame on the UI dispatcher. A frame whose version stops changing instead advances a counter, and
 * at its limit the code shows a camera-off picture, hides the tile or lowers the receive layer.
 * VideoSizeChanged lays tiles out either as one large tile plus small ones or as an equal grid. In
 * follow-talker mode a one-second timer moves the loudest talker, by weighted peer energy, to the
 * first slot unless a favorite user is pinned at VideoNumber 0. VideoList is touched from the loop
 * thread, the timer thread and the UI thread.
 */
using ProtoBuf.Message;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Agent;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.Desktop.Application.ViewModel.Button;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Owns the render loop, the peer-energy timer and the current favorite for one
    /// VoiceControlViewModel; every tile it reads or resizes is an entry of that view model's
    /// VideoList.
    /// </summary>
    class VideoInternalModel
    {
        /// <summary>
        /// The panel view model whose VideoList, sizes and flags this class writes; its
        /// VoiceControlModel supplies frames, settings and the render interval.
        /// </summary>
        VoiceControlViewModel voiceControlViewModel;
        VoiceControlModel voiceControlModel;
     
        /// <summary>
        /// Default frames per second; SetRenderTimerInterval turns it into 1000 / 30 = 33 ms per
        /// tick by integer division.
        /// </summary>
        const int DRAWING_FREQUENCY_PER_SECOND = 30;

        /// <summary>
        /// The loop thread made by the latest StartRenderThread; an older loop compares itself with
        /// this field and exits once it has been replaced.
        /// </summary>
        private System.Threading.Thread renderThread;
        /// <summary>
        /// Loop flag set by StartRenderThread and cleared by StopRenderThread; the loop thread
        /// reads it before each tick.
        /// </summary>
        private bool isRunning;

        /// <summary>
        /// Paces single ticks. Only the difference between two readings is used, so it is stopped
        /// and resumed with the panel but never reset.
        /// </summary>
        Stopwatch stopwatch = new Stopwatch();
        /// <summary>
        /// Number of ticks per measurement window in DoRender; it holds the last n accepted by
        /// SetRenderTimerInterval.
        /// </summary>
        int _drawingFrequency = DRAWING_FREQUENCY_PER_SECOND;
        int stopWatchCount = 0;
        /// <summary>
        /// Times the current measurement window; DoRender restarts it after each report, so its
        /// reading at the end of a window is the window length.
        /// </summary>
        Stopwatch stopWatchForDrawingTime = new Stopwatch();
        /// <summary>
        /// Sum of SetVideoList durations in the current window, in milliseconds.
        /// </summary>
        long totalDrawingTime = 0;

        /// <summary>
        /// Aspect defaults handed to VideoRender as defaspectratio, one for the self view and one
        /// for peer videos.
        /// </summary>
        const double SELFVIEW_ASPECT_DEFALUT = 0.75;
        const double REV_ASPECT_DEFAULT = 0.75;
        /// <summary>
        /// OperationPeerEnergyList keeps at most this many samples per channel, and
        /// UpdatePeerEnergyAverage averages a channel only when it has exactly this many.
        /// </summary>
        private const int PEER_ENERGY_MAX_COUNT = 3;
        /// <summary>
        /// Sample timestamps are stored as strings in this fixed-width, most-significant-first
        /// format, so sorting the strings sorts by time, and ParseExact turns them back into
        /// DateTime values.
        /// </summary>
        private string DateTimeFormat = "yyyyMMddHHmmssffff";
        /// <summary>
        /// Samples for all channels live in one collection; reordering replaces it with a new
        /// sorted collection instead of sorting in place.
        /// </summary>
        private ObservableCollection<VideoPeerEnergyItem> peerEnergyList = new ObservableCollection<VideoPeerEnergyItem>();
        /// <summary>
        /// Age of a channel's newest sample at which ClearPeerEnergyAverageNoRTCP zeroes that
        /// channel's average: 15 seconds.
        /// </summary>
        TimeSpan THRESH = new TimeSpan(0, 0, 0, 15);
        /// <summary>
        /// Result of IsFavoriteCancel, read right after that call in
        /// ChangeVideoNumberAboutFavorite.
        /// </summary>
        private bool FavoriteCancel = false;
        /// <summary>
        /// The pinned favorite. Its VideoNumber is the number written back to the tile when the pin
        /// is removed, and a Guid.Empty UserGuid is treated as no favorite.
        /// </summary>
        FavoriteVideoInfo currentFavoriteVideo = new FavoriteVideoInfo();
        /// <summary>
        /// Clamp range for the height/width ratio of computed tiles: from 9 / 16 = 0.5625 (wide) up
        /// to 1.0 (square).
        /// </summary>
        private const double VIDEO_ASPECT_MAX = 1.0;
        private const double VIDEO_ASPECT_MIN = 9.0 / 16.0;
        /// <summary>
        /// Camera-off picture, loaded on first use in NoCameraDisp and reused afterwards.
        /// </summary>
        private BitmapImage cameraoffBitmapImage = null;
        /// <summary>
        /// Runs PeerEnergyRefereshTimer_Tick on a thread-pool thread; the tick suspends it while it
        /// works.
        /// </summary>
        private System.Threading.Timer PeerEnergyRefereshTimer;
        /// <summary>
        /// One second in milliseconds: the peer-energy timer period, and the numerator that turns
        /// frames per second into a render interval.
        /// </summary>
        private const int TIMER_INTERVAL = 1000;
        /// <summary>
        /// Self view size while the self view is small; RefreshMyImage applies it.
        /// </summary>
        private const double normalWidth = 80d;
        private const double normalHeight = 60d;

        /// <summary>
        /// Subscribes to model changes first, so that panel start and end are followed. It then
        /// sets the default render interval and starts the peer-energy timer, whose first tick
        /// comes after one second. The render loop itself starts only when VoicePanelStatus becomes
        /// vStarted.
        /// </summary>
        public VideoInternalModel(VoiceControlViewModel voiceControlViewModel)
        {
            this.voiceControlViewModel = voiceControlViewModel;
            this.voiceControlModel = voiceControlViewModel.VoiceControlModel;

            this.voiceControlModel.PropertyChanged += VoiceControlModel_PropertyChanged;
            this.SetRenderTimerInterval(DRAWING_FREQUENCY_PER_SECOND);
            PeerEnergyRefereshTimer = new System.Threading.Timer(PeerEnergyRefereshTimer_Tick, this, TIMER_INTERVAL, TIMER_INTERVAL);
        }

        /// <summary>
        /// Converts frames per second into a millisecond interval by integer division: n = 30 gives
        /// 33 ms and n = 20 gives 50 ms. n must be nonzero, and any n above 1000 gives 0 ms, which
        /// makes the loop run without sleeping.
        /// </summary>
        public void SetRenderTimerInterval(int n)
        {
            // Returns early when the interval would not change, and this also keeps the old
            // _drawingFrequency. With 200 in effect, n = 199 gives 1000 / 199 = 5 ms as well, so
            // it is ignored.
            if (this.voiceControlModel.RenderTimerInterval == TIMER_INTERVAL / n)
            {
               return;
            }

            _drawingFrequency = n;
            voiceControlModel.RenderTimerInterval = TIMER_INTERVAL / _drawingFrequency;
            // Runs only after the new interval has been stored, so the model works from the
            // updated RenderTimerInterval.
            this.voiceControlModel.UpdateVideoImageNotUpdatedLimitCount();
            App.logger.InfoFormat("[{0}][SetRenderTimerInterval] Drawing frequency={1}, interval={2}ms",
                WinApi.ThreadId,
                _drawingFrequency,
                voiceControlModel.RenderTimerInterval);
        }

        /// <summary>
        /// Reacts only to VoicePanelStatus. The work is sent to the UI thread with a blocking
        /// Invoke, so StopRenderThread runs on the UI thread and does not join the loop. A loop
        /// tick that is waiting in its own Dispatcher.Invoke can therefore still finish.
        /// </summary>
        private void VoiceControlModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
          
            // The render thread follows the panel state. It starts on vStarted and is stopped on
            // vStop, and the panel width then collapses to 0.
            if (e.PropertyName == "VoicePanelStatus")
            {
                App.Current.Dispatcher.Invoke(() =>
                {
                    if (voiceControlModel.VoicePanelStatus == VoicePanelStatusType.vStarted)
                    {
                        // Starting again while a loop is running replaces renderThread, and the
                        // old loop leaves at its next check.
                        StartRenderThread();
                    //in general, refreshed in canvas size changed, but now when appear in appshareview, no canvas size chang,
                        //so add refresh here
                        RefreshAbsLocateWindow();
                    }
                    else if (voiceControlModel.VoicePanelStatus == VoicePanelStatusType.vEnded)
                    {
                        // No join follows the cleared flag here, so a tick already in progress may
                        // finish after PanelWidth has been set to 0.
                        StopRenderThread();
                        this.voiceControlViewModel.PanelWidth = 0.0;
                    }
                });
            }
        }

        /// <summary>
        /// Runs one render tick. It times SetVideoList with the window stopwatch. After
        /// _drawingFrequency ticks it reports the tick count, the window length and the summed
        /// drawing time, then starts a new window. Example at 30 ticks: if the window reads 1010 ms
        /// and SetVideoList took 300 ms in total, SetActuallyDrawnVideoFrequency receives (30,
        /// 1010, 300). Every exception is swallowed, so the loop keeps running.
        /// </summary>
        private void DoRender()
        {
            try
            {
                // Without a conference view no frame is processed, and the panel width is set to 0
                // on each tick instead.
                if (this.voiceControlViewModel.VideoConferenceView != null)
                {
                    long time1 = this.stopWatchForDrawingTime.ElapsedMilliseconds;

                    SetVideoList();

                    long time2 = this.stopWatchForDrawingTime.ElapsedMilliseconds;
                    totalDrawingTime += (time2 - time1);
                    stopWatchCount++;

                    // Uses >= so that the window still closes if SetRenderTimerInterval lowered
                    // _drawingFrequency after the count had already passed the new value.
                    if (stopWatchCount >= _drawingFrequency)
                    {
                        voiceControlModel.SetActuallyDrawnVideoFrequency(stopWatchCount, time2, totalDrawingTime);
                        stopWatchForDrawingTime.Restart();
                        stopWatchCount = 0;
                        totalDrawingTime = 0;
                    }
                }
                else
                {
                    this.voiceControlViewModel.PanelWidth = 0.0;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Starts both stopwatches, which resume where StopRenderThread left them, and creates a
        /// new loop thread. Each pass runs DoRender and then sleeps for the rest of
        /// RenderTimerInterval. With 33 ms and a 10 ms tick the loop sleeps 23 ms; a tick of 33 ms
        /// or more gets no sleep. The interval is read on every pass, so SetRenderTimerInterval
        /// takes effect without a restart.
        /// </summary>
        private void StartRenderThread()
        {
            // These locals are captured by the loop lambda, and each loop gets its own set.
            long before = 0;
            long after = 0;
            long pasttime = 0;
            int sleepTime = 0;

            stopwatch.Start();
            stopWatchForDrawingTime.Start();

            isRunning = true;
            // Each start makes a new thread that reads isRunning. StopRenderThread clears the flag,
            // and a thread that is no longer the current render thread leaves its loop.
            renderThread = new System.Threading.Thread(() =>
            {
                // renderThread is assigned before Start is called, so the first check already sees
                // the new thread as current.
                while (isRunning && renderThread == System.Threading.Thread.CurrentThread)
                {
                    before = stopwatch.ElapsedMilliseconds;

                    DoRender();

                    after = stopwatch.ElapsedMilliseconds;
                    pasttime = after - before;
                    if (pasttime < voiceControlModel.RenderTimerInterval)
                    {
                        sleepTime = (int) (voiceControlModel.RenderTimerInterval - pasttime);
                        System.Threading.Thread.Sleep(sleepTime);
                    }
                }
            });
            renderThread.Start();
        }

        /// <summary>
        /// Join blocks until the current tick is done. On the UI thread there is no join, since a
        /// tick that calls Dispatcher.Invoke must be able to reach the UI thread.
        /// </summary>
        private void StopRenderThread()
        {
            // The stopwatches pause while the panel is ended; the next StartRenderThread resumes
            // them without resetting them.
            stopwatch.Stop();
            stopWatchForDrawingTime.Stop();

            if (renderThread != null)
            {
                // The flag is cleared only if a loop was ever created; before the first start it
                // is still false.
                isRunning = false;
                if (!App.Current.Dispatcher.CheckAccess())
                {
                    renderThread.Join();
                }
            }
        }

        /// <summary>
        /// Shows a tile that may be displayed but is not yet visible. It then asks for a relayout
        /// when that happened, or when the caller passed forceRefresh, which SetVideoList sets when
        /// the frame's height/width ratio changed.
        /// </summary>
        private void RefreshFromImageVisibilityChanged(VideoViewModel item, bool forceRefresh)
        {
            bool videoVisibilityForceChanged = forceRefresh;

            if (item.ImageVisibility != Visibility.Visible && item.CanDisplay)
            {
                item.ImageVisibility = Visibility.Visible;
                App.logger.InfoFormat("Set Channel[{0}] to visible", item.ChannelID);
                videoVisibilityForceChanged = true;
            }

            if (videoVisibilityForceChanged)
            {
                RefreshAbsLocateWindow();
            }
        }

        private void SetImageWidthAndHight(VideoViewModel vm, double width, double height)
        {
            vm.ImageWidth = width;
            vm.ImageHeight = height;
        }

        /// <summary>
        /// Sets how far a scaled frame may be shifted inside its tile: half of the overflow on one
        /// axis, and 0 on the other. Ratios are height/width, and a source wider than the tile (a
        /// ratio below VideoAspect) overflows horizontally. Example: tile 400x300, VideoAspect
        /// 0.75, source 1280x720 (ratio 0.5625, scale 1.333 from DecideVideoScale). The limit is
        /// abs(400 - 300 / 0.5625) / 1.333 / 2 = 133.3 / 1.333 / 2 = 50.
        /// </summary>
        private void DecideMoveWidthAndHeight(VideoViewModel vm)
        {
            // Exact double equality: equal ratios leave no overflow, so both the limits and their
            // defaults become 0.
            if (vm.ResourceVideoAspectRatio==vm.VideoAspect) {
                vm.MoveMaxHeightDefault = 0.0;
                vm.MoveMaxWidthDefault = 0.0;                
                vm.MoveMaxHeight = 0;
                vm.MoveMaxWidth = 0;
                return;
            }
            if (vm.ResourceVideoAspectRatio < vm.VideoAspect)
            {
                var maxWidthDefault = Math.Abs((vm.ImageWidth -
                    (vm.ImageHeight / vm.ResourceVideoAspectRatio)) / vm.VideoScaleX / 2);
                // When the view reports a real rendered size, the overflow comes from it instead:
                // half the difference between the tile width and the rendered width times the
                // scale.
                if (!vm.ActualRenderedImageSize.IsEmpty
                    && vm.ActualRenderedImageSize.Height > 0
                    && vm.ActualRenderedImageSize.Width > 0 ) {
                    maxWidthDefault = Math.Abs((vm.ImageWidth - vm.ActualRenderedImageSize.Width * vm.VideoScaleX) / 2);
                }


                vm.MoveMaxHeightDefault = 0.0;
                vm.MoveMaxWidthDefault = maxWidthDefault;

                vm.MoveMaxHeight = 0;
                vm.MoveMaxWidth = maxWidthDefault;
            }
            else
            {
                // For a taller source the tile height is compared with the width times the source
                // ratio. Example: tile 400x300, VideoAspect 0.75, source 640x640 (ratio 1.0, scale
                // 1.333). The limit is abs(300 - 400 * 1.0) / 1.333 / 2 = 37.5.
                var maxHeightDefault = Math.Abs((vm.ImageHeight - vm.ImageWidth *
                    (vm.ResourceVideoAspectRatio)) / vm.VideoScaleX / 2);
                if (!vm.ActualRenderedImageSize.IsEmpty
                 && vm.ActualRenderedImageSize.Height > 0
                 && vm.ActualRenderedImageSize.Width > 0)
                {
                    maxHeightDefault = Math.Abs((vm.ImageHeight - vm.ActualRenderedImageSize.Height*vm.VideoScaleX) / 2);
                }
                vm.MoveMaxHeightDefault = maxHeightDefault;
                vm.MoveMaxWidthDefault = 0.0;

                vm.MoveMaxHeight = maxHeightDefault;
                vm.MoveMaxWidth = 0;
            }
        }

        /// <summary>
        /// Fits the single visible tile into the panel while keeping the frame's height/width
        /// ratio, choosing the side that limits. Example: panel 800x600 with ratio 0.5625. 600 /
        /// 0.5625 = 1066.7 is not below 800, so the tile becomes 800 x 450. Pan offsets are reset.
        /// A tile that is not visible keeps its size but is still logged.
        /// </summary>
        private void OneVideoSizeChange(VideoViewModel vm, double width, double height)
        {
            if (vm == null)
            {
                return;
            }

            if (vm.ImageVisibility == Visibility.Visible)
            {
                double VideoAspectRatio = vm.ResourceVideoAspectRatio;

                // Both branches test the same condition in two forms, namely whether the
                // width-limited height fits. A 300x800 panel with ratio 0.75 gives 300 * 0.75 =
                // 225 < 800, so the tile becomes 300 x 225.
                if (width < height)
                {
                    if (width * vm.ResourceVideoAspectRatio < height)
                    {
                        SetImageWidthAndHight(vm, width, width * VideoAspectRatio);
                    }
                    else
                    {
                        SetImageWidthAndHight(vm, (height / VideoAspectRatio), height);
                    }
                }
                else
                {
                    if (((height / VideoAspectRatio) < width))
                    {
                        SetImageWidthAndHight(vm, (height / VideoAspectRatio), height);
                    }
                    else
                    {
                        SetImageWidthAndHight(vm, width, width * VideoAspectRatio);
                    }
                }
                vm.MoveWidth = 0;
                vm.MoveHeight = 0;
            }
            App.logger.DebugFormat("OneVideoSizeChange>>W*H:{0}*{1}, Aspect:{2}, Visibility:{3}, UserName:{4}, ScaleX:{5}, width:{6}, height:{7}",
                vm.ImageWidth, vm.ImageHeight, vm.VideoAspect, vm.ImageVisibility, vm.UserName,vm.VideoScaleX, width, height);
        }

        /// <summary>
        /// Stores the frame's height/width ratio on the tile and reports through needRefresh
        /// whether it changed. It then derives the scale that makes the frame cover the tile's
        /// VideoAspect. A lone visible tile gets scale 1, because OneVideoSizeChange already sized
        /// it to the frame ratio. VideoScaleX is overwritten only when the computed default differs
        /// from the stored VideoScaleDefualt.
        /// </summary>
        private void DecideVideoScale(int imageWidth, int imageHeight, VideoViewModel vm, out bool needRefresh)
        {
            double ratio =  1.0* imageHeight / imageWidth;
            // Exact comparison of doubles, so any size change that alters the ratio, even by one
            // line, requests a relayout.
            needRefresh = (vm.ResourceVideoAspectRatio != ratio);
            vm.ResourceVideoAspectRatio = ratio;
            // Counts this tile as visible even when it is not, so a tile becoming visible next to
            // one other visible tile already counts as two.
            int cnt = RefreshVideoDisplayCount(vm);
            double videoScale = 1d;
            if (cnt == 1)
            {
                if (vm.VideoScaleDefualt != videoScale)
                {
                    vm.VideoScaleDefualt = videoScale;
                    vm.VideoScaleX = videoScale;
                }
                return;
            }

            // For a wider frame, scale = width * VideoAspect / height: 1280x720 with VideoAspect
            // 0.75 gives 1280 * 0.75 / 720 = 1.333. For a taller or equal frame, scale = (height /
            // VideoAspect) / width, so 640x640 also gives 1.333.
            if (ratio < vm.VideoAspect)
            {
                
                videoScale = ((imageWidth * vm.VideoAspect) / imageHeight);
                if (vm.VideoScaleDefualt != videoScale)
                {
                    vm.VideoScaleDefualt = videoScale;
                    vm.VideoScaleX = videoScale;
                    return;
                }
            }
            else
            {
                videoScale = (imageHeight / vm.VideoAspect) / imageWidth;
                if (vm.VideoScaleDefualt != videoScale)
                {
                    vm.VideoScaleDefualt = videoScale;
                    vm.VideoScaleX = videoScale;
                }
                return;
            }
        }
        /// <summary>
        /// Records one peer energy sample for a channel, stamped with the current local time. When
        /// the channel already has three samples, the whole list is first reordered oldest-first
        /// and that channel's oldest sample is removed. The new sample then becomes the channel's
        /// third and newest, and the weighted average is refreshed afterwards.
        /// </summary>
        public void OperationPeerEnergyList(int channelID, int peerEnergy)
        {
            //display sequence time
            string dateTimeNow = DateTime.Now.ToString(DateTimeFormat);

            //Adding Peer Energy
            if (peerEnergyList.Where(a => a.ChannelID == channelID).Count() >= PEER_ENERGY_MAX_COUNT)
            {
                // Sorting first makes First() below pick the channel's oldest sample.
                peerEnergyList = new ObservableCollection<VideoPeerEnergyItem>(peerEnergyList.OrderBy(a => a.CurrentDateTime));
                peerEnergyList.Remove(peerEnergyList.Where(a => a.ChannelID == channelID).First());
            }

            peerEnergyList.Add(new VideoPeerEnergyItem
            {
                ChannelID = channelID,
                PeerEnergy = peerEnergy,
                CurrentDateTime = dateTimeNow
            });
            UpdatePeerEnergyAverage(channelID);
        }
        /// <summary>
        /// Averages a channel's samples only when it has exactly three. The weights follow list
        /// position, which runs from oldest to newest: the first counts 1, the second 2 and the
        /// third 4, and the sum is divided by 7 with integer division. Example: samples 70, 80, 90
        /// give (90*4 + 80*2 + 70) / 7 = 590 / 7 = 84. The result goes to the first VideoList entry
        /// with that channel; with no such entry nothing is stored.
        /// </summary>
        private void UpdatePeerEnergyAverage(int channelID)
        {
            int thirdLowestPeerEnergy = 0;
            int secondLowestPeerEnergy = 0;
            int lowestPeerEnergy = 0;
            if (peerEnergyList.Where(a => a.ChannelID == channelID).Count() == PEER_ENERGY_MAX_COUNT)
            {
                foreach (var item in peerEnergyList.Where(a => a.ChannelID == channelID).Select((value, index) => new { value, index }))
                {
                    switch (item.index)
                    {
                        case (0):
                            lowestPeerEnergy = item.value.PeerEnergy;
                            break;
                        case (1):
                            secondLowestPeerEnergy = item.value.PeerEnergy;
                            break;
                        case (2):
                            thirdLowestPeerEnergy = item.value.PeerEnergy;
                            break;
                        default:
                            App.logger.ErrorFormat("UpdatePeerEnergyAverage>>item.index:{0}, item.value.PeerEnergy:{1}", item.index, item.value.PeerEnergy);
                            continue;
                    }
                    
                }
                var li = voiceControlViewModel.VideoList.Where(a => a.ChannelID == channelID);
                if (li.Count() != 0)
                {
                    li.First().PeerEnergyAverage = (thirdLowestPeerEnergy * 4 + secondLowestPeerEnergy * 2 + lowestPeerEnergy) / 7;
                }
            }
        }

        /// <summary>
        /// Zeroes a channel's average when its newest sample is at least 15 s old, which drops it
        /// to the bottom of the talker ranking. The channel must have at least one sample, because
        /// Last() throws otherwise. As a side effect the list is re-sorted oldest-first.
        /// </summary>
        private void ClearPeerEnergyAverageNoRTCP(int channelID)
        {
            peerEnergyList = new ObservableCollection<VideoPeerEnergyItem>(peerEnergyList.OrderBy(a => a.CurrentDateTime));
            string dateTimeNow = DateTime.Now.ToString(DateTimeFormat);
            string orgDateTime = peerEnergyList.Where(a => a.ChannelID == channelID).Last().CurrentDateTime;
            // Both times pass through the string format and back, so the comparison has the
            // format's resolution. A sample taken 15.0 s ago or earlier counts as stale.
            if ((DateTime.ParseExact(dateTimeNow, DateTimeFormat, null) - DateTime.ParseExact(orgDateTime, DateTimeFormat, null)) >= THRESH)
            {
                var li = voiceControlViewModel.VideoList.Where(a => a.ChannelID == channelID);
                if (li.Count() != 0) 
                {
                    li.First().PeerEnergyAverage = 0;
                    App.logger.InfoFormat("ClearPeerEnergyAverageNoRTCP>>UserName:{0}, ChannelID:{1}, VideoNumber:{2}", 
                        li.First().UserName, li.First().ChannelID, li.First().VideoNumber);
                }
            }
        }

        /// <summary>
        /// Moves the channel with the highest PeerEnergyAverage to the first slot. It stops when
        /// the list is empty, when its first entry is null, when the top average is below 70, or
        /// when the top channel is already first. Otherwise the two entries swap VideoNumber values
        /// and then swap list positions on the UI thread. Example: [A #0, B #1, C #2] with C
        /// highest gives A #2, C #0 and the list [C, B, A]. The stale check runs first but does not
        /// stop the swap in the same call.
        /// </summary>
        private void ChangeVideoNumberAboutTalker()
        {
            // OrderByDescending is stable, so among equal averages the earlier list entry ranks
            // first.
            ObservableCollection<VideoViewModel> PeerEnergyList
                        = new ObservableCollection<VideoViewModel>(voiceControlViewModel.VideoList.OrderByDescending(n => n.PeerEnergyAverage));
            if (PeerEnergyList.Count == 0)
            {
                return;
            }

            //Synchronous processing
            if ((PeerEnergyList.Count != 0) && (PeerEnergyList.First() == null))
            {
                return;
            }
            //Determine whether the threshold has been exceeded
            if (PeerEnergyList.First().PeerEnergyAverage < 70)
            {
                return;
            }
            //Determine Is this person already talking.
            if (PeerEnergyList.First().ChannelID == voiceControlViewModel.VideoList.First().ChannelID)
            {
                return;
            }
            //If all conditions are met, increase the priority.
            ClearPeerEnergyAverageNoRTCP(PeerEnergyList.First().ChannelID);
            // M is the talker's tile and N the current first tile; First requires the talker's
            // channel to be present in VideoList.
            var OrgVideoModelM = voiceControlViewModel.VideoList.Where(a => a.ChannelID == PeerEnergyList.First().ChannelID ).First();//put at first
            var OrgVideoModelN = voiceControlViewModel.VideoList.First();
            var OrgVMNo = OrgVideoModelN.VideoNumber;
            OrgVideoModelN.VideoNumber = OrgVideoModelM.VideoNumber;
            voiceControlViewModel.VideoList.Where(a => a.ChannelID == PeerEnergyList.First().ChannelID).First().VideoNumber = OrgVMNo;
            // Only list slots are replaced here. The loop puts the talker at index 0 and the
            // former first entry where the talker was, then requests a relayout.
            App.Current.Dispatcher.Invoke(() =>
            {
                for (int i = 0; i < voiceControlViewModel.VideoList.Count; i++)
                {
                    if (i == 0)
                    {
                        voiceControlViewModel.VideoList[0] = OrgVideoModelM;
                    }
                    else
                    {
                        if (voiceControlViewModel.VideoList[i].ChannelID == PeerEnergyList.First().ChannelID)
                        {
                            voiceControlViewModel.VideoList[i] = OrgVideoModelN;
                        }
                    }
                }
                RefreshAbsLocateWindow();
            });

        }

        /// <summary>
        /// Replaces VideoList with a new collection ordered by VideoNumber; OrderBy is stable, so
        /// entries with equal numbers keep their previous order.
        /// </summary>
        public void SortVideoListFromVideoNumber()
        {
            voiceControlViewModel.VideoList = new ObservableCollection<VideoViewModel>(voiceControlViewModel.VideoList.OrderBy(n => n.VideoNumber));
            RefreshAbsLocateWindow();
        }

        /// <summary>
        /// Replaces VideoList with a new collection ordered by ChannelID, then requests a relayout.
        /// </summary>
        public void SortVideoListFromChannelID()
        {
            voiceControlViewModel.VideoList = new ObservableCollection<VideoViewModel>(voiceControlViewModel.VideoList.OrderBy(n => n.ChannelID));
            RefreshAbsLocateWindow();
        }

        /// <summary>
        /// Processes one frame for every tile. The small self view is drawn first, into the
        /// panel-level image. Each tile that CanDisplay is then rendered from its source by
        /// ChannelID: 0 is the main video, Int32.MaxValue the self view, and any other id N the sub
        /// video at index N - 1. A tile whose image was updated gets its scale, pan limits and
        /// visibility recomputed. Exceptions are logged, and the tiles after a failing one wait for
        /// the next tick.
        /// </summary>
        private void SetVideoList()
        {
           
            if (voiceControlViewModel.SelfViewButtonViewModel.CurrentSelfViewStatus == SelfViewStatus.Small)
            {
                VideoRender(null, true, voiceControlModel.SelfViewVideoModel, SELFVIEW_ASPECT_DEFALUT, false);
            }

            try
            {
                // ToList takes a snapshot, so another thread replacing or changing VideoList does
                // not break this enumeration.
                foreach (var item in voiceControlViewModel.VideoList.Where(x => x.CanDisplay).ToList())
                {
                    if (item.ChannelID == 0)
                    {    //Main
                         // For the main tile, the scale work also requires the server to report at
                         // least one video.
                         if (VideoRender(item, false, voiceControlModel.MainVideoModel, REV_ASPECT_DEFAULT, true)
                            && voiceControlViewModel.VideoCountFromServer > 0)
                        {
                            bool refresh = false;
                            DecideVideoScale(item.ImageSourceWidth, item.ImageSourceHeight, item, out refresh);
                            DecideMoveWidthAndHeight(item);
                            RefreshFromImageVisibilityChanged(item, refresh);
                        }

                    }
                else if (item.ChannelID == Int32.MaxValue)
                    {    //SelfView
                        if (VideoRender(item, false, voiceControlModel.SelfViewVideoModel, SELFVIEW_ASPECT_DEFALUT, false))
                        {
                            bool refresh = false;
                            DecideVideoScale(item.ImageSourceWidth, item.ImageSourceHeight, item, out refresh);
                            DecideMoveWidthAndHeight(item);
                            RefreshFromImageVisibilityChanged(item, refresh);
                        }
                    }
                    else
                    {  //Sub
                        // The sub video is looked up at ChannelID - 1, while VideoRender receives
                        // ChannelID itself to find the tile and its receive layer.
                        var subVideo = voiceControlModel.GetSubVideo(item.ChannelID - 1);

                        if (VideoRender(item, false, subVideo, REV_ASPECT_DEFAULT, true, item.ChannelID))
                        {
                            // A tile marked as having no stream that receives a new frame is first
                            // collapsed and unmarked. Because it still CanDisplay,
                            // RefreshFromImageVisibilityChanged shows it again below and forces a
                            // relayout.
                            if (item.IsNoVideoStream)
                            {
                                item.ImageVisibility = Visibility.Collapsed;
                                item.IsNoVideoStream = false;
                                App.logger.Info("Restored to new video frame");
                            }
                            bool refresh = false;
                            DecideVideoScale(item.ImageSourceWidth, item.ImageSourceHeight, item, out refresh);
                            DecideMoveWidthAndHeight(item);
                            RefreshFromImageVisibilityChanged(item, refresh);
                        }

                    }
                
                }
            }

            catch (Exception ex)
            {
                App.logger.Warn(ex.Message);
                App.logger.Warn(ex.StackTrace);
            }

        }

        /// <summary>
        /// Pins or unpins a favorite user when the config allows it. The previous favorite's tile
        /// first gets its stored VideoNumber back. Choosing the current favorite again clears the
        /// pin. Choosing anyone else stores e as the favorite and pins that user at VideoNumber 0.
        /// The list is then re-sorted by VideoNumber.
        /// </summary>
        public void ChangeVideoNumberAboutFavorite(FavoriteVideoInfo e)
        {
            if (!this.voiceControlModel.Repository.ConfigModel.EnableSelectFavoriteUser)
            {
                return;
            }

            CancelFavoriteVideo();
            IsFavoriteCancel(e.UserGuid);
            if (FavoriteCancel)
            {
                // VideoNumber -1 serves only as a marker here; CancelFavoriteVideo ignores the
                // entry while UserGuid is Guid.Empty.
                currentFavoriteVideo.UserGuid = Guid.Empty;
                currentFavoriteVideo.VideoNumber = -1;
            }
            else
            {
            currentFavoriteVideo.UserGuid = e.UserGuid;
                currentFavoriteVideo = e;
                SetFavoriteVideo();
            }
            SortVideoListFromVideoNumber();
        }
        /// <summary>
        /// Gives the first tile of the favorite user VideoNumber 0 and shows its mark. A user who
        /// has no tile is left unpinned but stays stored as the favorite.
        /// </summary>
        private void SetFavoriteVideo()
        {
            if (currentFavoriteVideo == null)
            {
                return;
            }
            var OrgVideoModel = voiceControlViewModel.VideoList.FirstOrDefault(x => x.UserGuid == currentFavoriteVideo.UserGuid);
            if (OrgVideoModel != null)
            {
                OrgVideoModel.VideoNumber = 0;
                Console.WriteLine($"SetVideoNumber:UserName:{OrgVideoModel.UserName}, VideoNumber:{OrgVideoModel.VideoNumber}");
                OrgVideoModel.FavoriteMarkVisibility = Visibility.Visible;
            }

        }
        /// <summary>
        /// Sets FavoriteCancel when userGuid is the current favorite and that user still has a
        /// tile. A favorite who has left VideoList is treated as a new choice, not as a toggle.
        /// </summary>
        private void IsFavoriteCancel(Guid userGuid)
        {
            this.FavoriteCancel = false;
            if (currentFavoriteVideo == null)
            {
                return;
            }
            for (int i = 0; i < voiceControlViewModel.VideoList.Count; i++)
            {
                if (voiceControlViewModel.VideoList[i].UserGuid == currentFavoriteVideo.UserGuid && currentFavoriteVideo.UserGuid == userGuid)
                {
                    this.FavoriteCancel = true;
                    return;
                }
            }

        }
        /// <summary>
        /// Writes the favorite's stored VideoNumber back to the first tile matching its UserGuid or
        /// ChannelID, and hides that tile's mark. Only that one tile is changed, and nothing
        /// happens when no favorite is set.
        /// </summary>
        private void CancelFavoriteVideo()
        {

            if (currentFavoriteVideo != null && currentFavoriteVideo.UserGuid != Guid.Empty)
            {
                for (int i = 0; i < voiceControlViewModel.VideoList.Count; i++)
                {
                    if (voiceControlViewModel.VideoList[i].UserGuid == currentFavoriteVideo.UserGuid ||
                    voiceControlViewModel.VideoList[i].ChannelID == currentFavoriteVideo.ChannelID)
                    {
                        voiceControlViewModel.VideoList[i].VideoNumber = currentFavoriteVideo.VideoNumber;
                        Console.WriteLine($"RevertVideoNumber:UserName:{voiceControlViewModel.VideoList[i].UserName}, VideoNumber:{voiceControlViewModel.VideoList[i].VideoNumber}");
                        voiceControlViewModel.VideoList[i].FavoriteMarkVisibility = Visibility.Collapsed;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Removes the pin and then sorts as the current mode requires. The stored VideoNumber is
        /// kept, but the Guid.Empty check in CancelFavoriteVideo stops it from being written back
        /// again.
        /// </summary>
        public void ClearFavoriteVideo()
        {
            if (!this.voiceControlModel.Repository.ConfigModel.EnableSelectFavoriteUser)
            {
                return;
            }

            CancelFavoriteVideo();
            currentFavoriteVideo.UserGuid = Guid.Empty;
            DecideVideoSortType();
        }
        /// <summary>
        /// In follow-talker mode the list is sorted by VideoNumber while a favorite is pinned, and
        /// by ChannelID otherwise. Other modes sort by ChannelID in the equal-size layout and by
        /// VideoNumber in the rest.
        /// </summary>
        private void DecideVideoSortType()
        {
            if (voiceControlModel.VideoControlMode == VideoControlMode.FollowTalkerMode)
            {
                if (currentFavoriteVideo != null && currentFavoriteVideo.UserGuid != Guid.Empty)
                {
                    SortVideoListFromVideoNumber();
                }
                else
                { 
                    SortVideoListFromChannelID();
                }
            }
            else if (this.voiceControlViewModel.LayoutChangeButtonViewModel.CurrentLayoutType == LayoutType.EqualSizeRegion)
            {
                SortVideoListFromChannelID();
            }
            else
            {
                SortVideoListFromVideoNumber();
            }
}
        /// <summary>
        /// Picks the layout for one large tile and smallVidCount small tiles. It lists row/column
        /// pairs for the small tiles, capped at 10, with a first value of 1 replaced by 2. Example:
        /// smallVidCount 3 yields (3,1) and (2,2); the third pass gives (1,3), which the duplicate
        /// check drops because (3,1) exists. Each pair is tried in both orders, and the best
        /// candidate's sizes, pattern and aspect are returned. With smallVidCount 0 no pair exists,
        /// and zero sizes, pattern 1 and aspect 0 come back.
        /// </summary>
        private void OneLargeVideoCalculation(int smallVidCount, double panelWidth, double panelHeight, out System.Windows.Size largeVideoSize, out System.Windows.Size smallVideoSize, out int patternLayout, out double aspect)
        {
            var RowColCombinationList = new List<RowColCombination>();
            var computedWidthAspectRatioList = new List<ComputedWidthAspectRatio>();

            int maxRowCol = 10;
            int maxVidCount = smallVidCount < maxRowCol ? smallVidCount : maxRowCol;
            patternLayout = 1;
            aspect = 0.75;

            for (int loopCnt = 1; loopCnt <= maxVidCount; loopCnt++)
            {
                double val;
                int rowCol1;
                val = smallVidCount / (double)loopCnt;
                // Skips shapes with more than maxVidCount tiles along one side. With 12 small
                // tiles, 12 / 1 = 12 is skipped, and the list starts at (6,2).
                if (val > maxVidCount)
                {
                    continue;
                }

                rowCol1 = (int)Math.Ceiling(val);
                // The duplicate check uses the value from before the 1-to-2 replacement below.
                if (RowColCombinationList.Exists((comb) => (comb.RowCol1 == rowCol1 && comb.RowCol2 == loopCnt) || (comb.RowCol1 == loopCnt && comb.RowCol2 == rowCol1)))
                {
                    continue;
                }

                if (rowCol1 == 1 && loopCnt > 5)
                {
                    continue;
                }

                RowColCombinationList.Add(new RowColCombination { RowCol1 = rowCol1 == 1 ? 2 : rowCol1, RowCol2 = loopCnt });
            }
            System.Windows.Size videoSizeOfLargeVideo;
            videoSizeOfLargeVideo = new System.Windows.Size();
            System.Windows.Size videoSizeOfSmallVideo;
            videoSizeOfSmallVideo = new System.Windows.Size();
            int videPatternLayout = 1;
            double aspectLayout = 0;
            double maxTotalArea = panelWidth * panelHeight;
            double videoSizeOfSmallVideoArea = 0;
            double tmpTotalArea = 0;
            double selectedAttainableTotalArea = 0;
            double attainableTotalArea = 0;

            System.Windows.Size videoSizeOfLargeVideo2;
            videoSizeOfLargeVideo2 = new System.Windows.Size();
            System.Windows.Size videoSizeOfSmallVideo2;
            videoSizeOfSmallVideo2 = new System.Windows.Size();
            int PatternNum2 = 1;
            double aspectLayout2 = 0;

            // Candidate choice: the first candidate evaluated is taken, because the stored small
            // size starts at 0x0 and the stored leftover area is seeded from that candidate. After
            // that, a pattern 3 candidate wins when it leaves no more unused panel area than the
            // current choice. Any other pattern wins when its small tile is at least as large, or
            // strictly larger in the swapped pass.
            foreach (var item in RowColCombinationList)
            {
                //Computation pattern 1 and 4
                if (item.RowCol1 != 1)
                {
                    // The first value of the pair is passed as M and the second as a here. The
                    // block below passes them swapped, and only when they differ and the second is
                    // not 1.
                    videoSizeOfLargeVideo2 = GetVideoSizeOfLargeVideo(panelWidth, panelHeight, maxTotalArea, out PatternNum2, item.RowCol1, item.RowCol2, out aspectLayout2);
                    videoSizeOfSmallVideo2 = GetVideoSizeOfSmallVideo(panelWidth, panelHeight, PatternNum2, item.RowCol1, item.RowCol2, aspectLayout2);

                    var largeVideoArea = videoSizeOfLargeVideo2.Height * videoSizeOfLargeVideo2.Width;
                    videoSizeOfSmallVideoArea = videoSizeOfSmallVideo2.Height * videoSizeOfSmallVideo2.Width;
                    tmpTotalArea = largeVideoArea + (videoSizeOfSmallVideoArea * smallVidCount);
                    attainableTotalArea = maxTotalArea - tmpTotalArea;

                    // A stored leftover of exactly 0 is also treated as unset and is seeded again
                    // from the current candidate.
                    if (selectedAttainableTotalArea == 0)
                    {
                        selectedAttainableTotalArea = attainableTotalArea;
                    }

                    //Pattern 3: least remaining area, other patterns: largest small video
                    if ((PatternNum2 == 3 && attainableTotalArea <= selectedAttainableTotalArea)
                        || (PatternNum2 != 3 && videoSizeOfSmallVideo2.Width * videoSizeOfSmallVideo2.Height >= videoSizeOfSmallVideo.Width * videoSizeOfSmallVideo.Height))
                    {
                        selectedAttainableTotalArea = attainableTotalArea;
                        videoSizeOfLargeVideo = videoSizeOfLargeVideo2;
                        videoSizeOfSmallVideo = videoSizeOfSmallVideo2;
                        videPatternLayout = PatternNum2;
                        aspectLayout = aspectLayout2;
                    }
                }

                //Computation pattern 2 and 3
                if (item.RowCol1 != item.RowCol2 && item.RowCol2 != 1)
                {
                    videoSizeOfLargeVideo2 = GetVideoSizeOfLargeVideo(panelWidth, panelHeight, maxTotalArea, out PatternNum2, item.RowCol2, item.RowCol1, out aspectLayout2);
                    videoSizeOfSmallVideo2 = GetVideoSizeOfSmallVideo(panelWidth, panelHeight, PatternNum2, item.RowCol2, item.RowCol1, aspectLayout2);

                    var largeVideoArea = videoSizeOfLargeVideo2.Height * videoSizeOfLargeVideo2.Width;
                    videoSizeOfSmallVideoArea = videoSizeOfSmallVideo2.Height * videoSizeOfSmallVideo2.Width;
                    tmpTotalArea = largeVideoArea + (videoSizeOfSmallVideoArea * smallVidCount);
                    attainableTotalArea = maxTotalArea - tmpTotalArea;

                    if (selectedAttainableTotalArea == 0)
                    {
                        selectedAttainableTotalArea = attainableTotalArea;
                    }

                    //Pattern 3: least remaining area, other patterns: largest small video
                    if ((PatternNum2 == 3 && attainableTotalArea <= selectedAttainableTotalArea)
                        || (PatternNum2 != 3 && videoSizeOfSmallVideo2.Width * videoSizeOfSmallVideo2.Height > videoSizeOfSmallVideo.Width * videoSizeOfSmallVideo.Height))
                    {
                        selectedAttainableTotalArea = attainableTotalArea;
                        videoSizeOfLargeVideo = videoSizeOfLargeVideo2;
                        videoSizeOfSmallVideo = videoSizeOfSmallVideo2;
                        videPatternLayout = PatternNum2;
                        aspectLayout = aspectLayout2;
                    }
                }
            }
            largeVideoSize = videoSizeOfLargeVideo;
            smallVideoSize = videoSizeOfSmallVideo;
            patternLayout = videPatternLayout;
            aspect = aspectLayout;
        }
        /// <summary>
        /// Patterns 1 and 2 stack the tiles vertically, and patterns 3 and 4 horizontally; any
        /// other value leaves the orientation unchanged.
        /// </summary>
        private void SetVideoPatternLayout(int patternLayout)
        {
            if (patternLayout == 1 || patternLayout == 2)
            {
                voiceControlViewModel.VidLayoutOrientation = System.Windows.Controls.Orientation.Vertical;
            }
            else if (patternLayout == 3 || patternLayout == 4)
            {
                voiceControlViewModel.VidLayoutOrientation = System.Windows.Controls.Orientation.Horizontal;
            }
        }

        /// <summary>
        /// Clamps a height/width ratio into [0.5625, 1.0]: 1.25 becomes 1.0 and 0.4 becomes 0.5625.
        /// </summary>
        private double DecideAspectInLargeImage(double aspect)
        {
            if (aspect > VIDEO_ASPECT_MAX)
            {
                aspect = VIDEO_ASPECT_MAX;
            }
            else if (aspect < VIDEO_ASPECT_MIN)
            {
                aspect = VIDEO_ASPECT_MIN;
            }

            return aspect;
        }

        /// <summary>
        /// Scores four arrangements and returns the large tile size of the best one. Pattern 1: a
        /// full-height large tile with a columns of M stacked small tiles beside it. Pattern 2: the
        /// width split into M + a parts, M for the large tile. Pattern 3: the height split into M +
        /// a parts, M for the large tile, with a rows of small tiles. Pattern 4: a full-width large
        /// tile with rows of M small tiles below it. A pattern that exceeds the panel scores 0.
        /// </summary>
        private System.Windows.Size GetVideoSizeOfLargeVideo(double widthPanel, double heightPanel, double maxArea, out int patternNum, double M, int a, out double aspect)
        {
            aspect = 0.75;
            App.logger.DebugFormat("maxArea:{0}", maxArea);
            #region Pattern 1

            System.Windows.Size videoSizeOfLargeVideo1;
            videoSizeOfLargeVideo1 = new System.Windows.Size();
            // Ratio at which a full-height large tile plus a columns of width H / M / ratio
            // exactly fills the panel width. Example: panel 1000x600, M 3, a 1 gives (600 + 200) /
            // 1000 = 0.8. The large tile is then 750 x 600 and the small tiles 250 x 200, filling
            // 1000.
            double aspect1 = (heightPanel + ((heightPanel / M) * a)) / widthPanel;
            App.logger.DebugFormat("aspect1:{0}", aspect1);
            aspect1 = DecideAspectInLargeImage(aspect1);
            videoSizeOfLargeVideo1.Width = heightPanel / aspect1;
            videoSizeOfLargeVideo1.Height = heightPanel;

            //Area adjustment
            double area1 = (heightPanel * heightPanel * (M + 1)) / (aspect1 * M);
            App.logger.DebugFormat("aspect1:{0}, area1:{1}", aspect1, area1);
            area1 = AdjustmentImageArea(videoSizeOfLargeVideo1.Width + ((videoSizeOfLargeVideo1.Width / M) * a), videoSizeOfLargeVideo1.Height, widthPanel, heightPanel, area1, maxArea);
            #endregion

            #region Pattern 2

            System.Windows.Size videoSizeOfLargeVideo2;
            videoSizeOfLargeVideo2 = new System.Windows.Size();
            // Width share of the large tile when M + a equal parts span the panel width; pattern 2
            // reuses the clamped aspect1. Example: 1000 * 3 / 4 = 750 wide and 750 * 0.8 = 600
            // high.
            double computation1 = widthPanel * M / (a + M);
            videoSizeOfLargeVideo2.Width = computation1;
            videoSizeOfLargeVideo2.Height = computation1 * aspect1;

            //Area adjustment
            double area2 = (widthPanel * widthPanel * M * (M + 1) * aspect1) / (a + M) / (a + M);
            App.logger.DebugFormat("aspect2:{0}, area2:{1}", aspect1, area2);
            area2 = AdjustmentImageArea(videoSizeOfLargeVideo2.Width + ((videoSizeOfLargeVideo2.Width / M) * a), videoSizeOfLargeVideo2.Height, widthPanel, heightPanel, area2, maxArea);
            #endregion

            #region Pattern 3

            System.Windows.Size videoSizeOfLargeVideo3;
            videoSizeOfLargeVideo3 = new System.Windows.Size();
            // Height share of the large tile when M + a equal parts span the panel height; its
            // ratio to the full width, after clamping, sets the tile's shape. Example: 600 * 3 / 4
            // = 450 and 450 / 1000 = 0.45, clamped to 0.5625, so the tile is 800 x 450.
            double computation2 = heightPanel * M / (M + a);
            double aspect2 = computation2 / widthPanel;
            App.logger.DebugFormat("aspect3:{0}", aspect2);
            aspect2 = DecideAspectInLargeImage(aspect2);
            videoSizeOfLargeVideo3.Width = computation2 / aspect2;
            videoSizeOfLargeVideo3.Height = computation2;

            //Area adjustment
            double area3 = heightPanel * computation2 / aspect2;
            App.logger.DebugFormat("aspect3:{0}, area3:{1}", aspect2, area3);
            area3 = AdjustmentImageArea(videoSizeOfLargeVideo3.Width, videoSizeOfLargeVideo3.Height + ((videoSizeOfLargeVideo3.Height / M) * a), widthPanel, heightPanel, area3, maxArea);
            #endregion

            #region Pattern 4

            System.Windows.Size videoSizeOfLargeVideo4;
            videoSizeOfLargeVideo4 = new System.Windows.Size();
            // Full-width large tile using pattern 3's clamped ratio, with a rows of height H_large
            // / M beneath it.
            videoSizeOfLargeVideo4.Width = widthPanel;
            videoSizeOfLargeVideo4.Height = widthPanel * aspect2;

            //Area adjustment
            double area4 = widthPanel * widthPanel * aspect2 * (1 + (1 / M));
            App.logger.DebugFormat("aspect4:{0}, area4:{1}", aspect2, area4);
            area4 = AdjustmentImageArea(videoSizeOfLargeVideo4.Width, videoSizeOfLargeVideo4.Height + ((videoSizeOfLargeVideo4.Height / M) * a), widthPanel, heightPanel, area4, maxArea);
            #endregion

            // Max returns one of these values, so an exact equality finds the winning pattern, and
            // ties go to the lower pattern number. When all four fail the panel check, all scores
            // are 0 and pattern 1 is returned.
            double[] results = new double[4] { area1, area2, area3, area4 };
            double Maxvalue = Max(results);

            if (Maxvalue == area1)
            {
                patternNum = 1;
                aspect = aspect1;
                App.logger.DebugFormat("patternNum:{0}, aspect:{1}", patternNum, aspect);
                return videoSizeOfLargeVideo1;
            }
            else if (Maxvalue == area2)
            {
                patternNum = 2;
                aspect = aspect1;
                App.logger.DebugFormat("patternNum:{0}, aspect:{1}", patternNum, aspect);
                return videoSizeOfLargeVideo2;
            }
            else if (Maxvalue == area3)
            {
                patternNum = 3;
                aspect = aspect2;
                App.logger.DebugFormat("patternNum:{0}, aspect:{1}", patternNum, aspect);
                return videoSizeOfLargeVideo3;
            }
            else if (Maxvalue == area4)
            {
                patternNum = 4;
                aspect = aspect2;
                App.logger.DebugFormat("patternNum:{0}, aspect:{1}", patternNum, aspect);
                return videoSizeOfLargeVideo4;
            }

            patternNum = 1;
            aspect = aspect1;
            App.logger.DebugFormat("else patternNum:{0}, aspect:{1}", patternNum, aspect);
            return videoSizeOfLargeVideo1;
        }

        /// <summary>
        /// Returns imageArea, or 0 when the arrangement's width, height or area exceeds the panel.
        /// The values are compared after rounding to 4 places, so a width of 1000.00000001 left by
        /// floating-point division still fits a 1000-wide panel.
        /// </summary>
        private double AdjustmentImageArea(double imageWidth, double imageHeight, double widthPanel, double heightPanel, double imageArea, double maxArea)
        {
            //Round off
            double round_imageWidth = Math.Round(imageWidth, 4, MidpointRounding.AwayFromZero);
            double round_imageHeight = Math.Round(imageHeight, 4, MidpointRounding.AwayFromZero);
            double round_imageArea = Math.Round(imageArea, 4, MidpointRounding.AwayFromZero);
            double round_widthPanel = Math.Round(widthPanel, 4, MidpointRounding.AwayFromZero);
            double round_heightPanel = Math.Round(heightPanel, 4, MidpointRounding.AwayFromZero);
            double round_maxArea = Math.Round(maxArea, 4, MidpointRounding.AwayFromZero);

            //Round the image and the panel to 4 decimal places before comparing the image with the panel
            if (
                round_imageWidth > round_widthPanel
                || round_imageHeight > round_heightPanel
                || round_imageArea > round_maxArea
                )
            {
                imageArea = 0.0;
                App.logger.DebugFormat("area:{0}", imageArea);
            }

            return imageArea;
        }

        /// <summary>
        /// Small tile size for a given pattern, floored to whole units; smallVidCount carries M and
        /// smallVidColRowCount carries a. An unknown pattern gives 0 x 0.
        /// </summary>
        private System.Windows.Size GetVideoSizeOfSmallVideo(double widthPanel, double heightPanel, int patternNum, double smallVidCount, int smallVidColRowCount, double aspect)
        {
            System.Windows.Size videoSizeOfSmallVideo;
            videoSizeOfSmallVideo = new System.Windows.Size();

            switch (patternNum)
            {
                case (1):
                    videoSizeOfSmallVideo.Width = Math.Floor(heightPanel / smallVidCount / aspect);
                    videoSizeOfSmallVideo.Height = Math.Floor(heightPanel / smallVidCount);
                    break;
                case (2):
                    videoSizeOfSmallVideo.Width = Math.Floor(widthPanel / (smallVidCount + (double)smallVidColRowCount));
                    videoSizeOfSmallVideo.Height = Math.Floor(widthPanel / (smallVidCount + (double)smallVidColRowCount) * aspect);
                    break;
                case (3):
                    videoSizeOfSmallVideo.Width = Math.Floor(heightPanel / (smallVidCount + (double)smallVidColRowCount) / aspect);
                    videoSizeOfSmallVideo.Height = Math.Floor(heightPanel / (smallVidCount + (double)smallVidColRowCount));
                    break;
                case (4):
                    videoSizeOfSmallVideo.Width = Math.Floor(widthPanel / smallVidCount);
                    videoSizeOfSmallVideo.Height = Math.Floor(widthPanel / smallVidCount * aspect);
                    break;
                default:
                    break;
            }

            return videoSizeOfSmallVideo;
        }

        /// <summary>
        /// Returns the largest value; an empty call returns double.MinValue, the most negative
        /// finite double.
        /// </summary>
        public double Max(params double[] nums)//It should work with more than one value.
        {
            if (nums.Length == 0)
            {
                return double.MinValue;
            }
            double value = nums[0];
            for (int i = 1; i < nums.Length; i++)
            {
                //Compare values using the peek condition operator.
                value = (value > nums[i]) ? value : nums[i];
            }
            return value;
        }

        /// <summary>
        /// Chooses the tile width for an equal grid of videoListDisplayCount tiles. It lists pairs
        /// (ceil(n / k), k) for k from 1 to 10, skipping pairs with more than 10 on a side and
        /// pairs already listed in either order. Each pair is evaluated with its rows and columns
        /// oriented to the panel's shape. The widest result wins, and its ratio is returned through
        /// imageAspect.
        /// </summary>
        private double CalculationMaxWidth(double imageViewWidth, double imageViewHeight, int videoListDisplayCount, out double imageAspect)
        {
            imageAspect = 0.75;
            var RowColCombinationList = new List<RowColCombination>();
            var computedWidthAspectRatioList = new List<ComputedWidthAspectRatio>();

            int maxRowCol = 10;
            for (int loopCnt = 1; loopCnt <= maxRowCol; loopCnt++)
            {
                double val = videoListDisplayCount / (double)loopCnt;
                if (val > maxRowCol)
                {
                    continue;
                }

                int rowCol1 = (int)Math.Ceiling(val);
                if (RowColCombinationList.Exists((comb) => (comb.RowCol1 == rowCol1 && comb.RowCol2 == loopCnt) || (comb.RowCol1 == loopCnt && comb.RowCol2 == rowCol1)))
                {
                    continue;
                }

                RowColCombinationList.Add(new RowColCombination { RowCol1 = rowCol1, RowCol2 = loopCnt });
            }

            // Example: 4 tiles in an 800x600 panel. (2,2) gives 400x300 cells, ratio 0.75 and
            // width 400. (2,3) gives ratio 1.125, clamped to 1.0, and width 266.7. (4,1) as 1 row
            // of 4 gives ratio 3, clamped, and width 200. The result is 400 with ratio 0.75, so
            // each tile becomes 400 x 300.
            foreach (var item in RowColCombinationList)
            {
                // height/width > 1 x(vertical conversion rate)
                if (((item.RowCol1 >= item.RowCol2) && (imageViewHeight >= imageViewWidth))
                // height/width ≤ 1 x(transversal conversion rate)
                    || ((item.RowCol2 >= item.RowCol1) && (imageViewWidth >= imageViewHeight)))
                {
                    // If the image row is less than or equal to the column
                    double aspectFormLargeVideoArea;
                    var widthFormLargeVideoArea = DecideVideoAspect(imageViewWidth, imageViewHeight, item.RowCol1, item.RowCol2, out aspectFormLargeVideoArea);
                    computedWidthAspectRatioList.Add(new ComputedWidthAspectRatio { AspectRatio = aspectFormLargeVideoArea, Width = widthFormLargeVideoArea });
                }
                if (((item.RowCol2 > item.RowCol1) && (imageViewHeight >= imageViewWidth))
                    || ((item.RowCol1 >= item.RowCol2) && (imageViewWidth >= imageViewHeight)))
                {   // If the number of image rows is larger than the number of columns
                    double aspectFormLargeVideoArea;
                    var widthFormLargeVideoArea = DecideVideoAspect(imageViewWidth, imageViewHeight, item.RowCol2, item.RowCol1, out aspectFormLargeVideoArea);
                    computedWidthAspectRatioList.Add(new ComputedWidthAspectRatio { AspectRatio = aspectFormLargeVideoArea, Width = widthFormLargeVideoArea });
                }
            }
            // OrderByDescending is stable, so among equal widths the pair evaluated first wins.
            var resultOfCalc = computedWidthAspectRatioList.OrderByDescending(wd => wd.Width).FirstOrDefault();
            imageAspect = resultOfCalc.AspectRatio;

            return resultOfCalc.Width;
        }

        /// <summary>
        /// Treats the panel as Hn rows by Wn columns and returns the tile width. A cell ratio above
        /// 1.0 is clamped and the cell width is kept. A ratio below 0.5625 is clamped and the width
        /// is recomputed from the row height. Either way the tile fits in its cell: a 1200x300
        /// panel with 1 row and 1 column has ratio 0.25, which becomes 0.5625, giving a width of
        /// 300 / 0.5625 = 533.3.
        /// </summary>
        private double DecideVideoAspect(double imageViewWidth, double imageViewHeight, int Hn, int Wn, out double imageAspect)
        {
            imageAspect = (imageViewHeight / Hn) / (imageViewWidth / Wn);
            double ret;

            if (imageAspect > VIDEO_ASPECT_MAX)
            {
                imageAspect = VIDEO_ASPECT_MAX;
                ret = imageViewWidth / Wn;
            }
            else if (imageAspect < VIDEO_ASPECT_MIN)
            {
                imageAspect = VIDEO_ASPECT_MIN;
                ret = (imageViewHeight / imageAspect) / Hn;
            }
            else
            {
                ret = imageViewWidth / Wn;
            }

            return ret;
        }

        private int RefreshVideoDisplayCount(VideoViewModel vm)
        {
            // Counts the visible tiles other than vm and adds one, so vm is counted whether it is
            // visible or not.
            return voiceControlViewModel.VideoList.Count(x => x.ImageVisibility == Visibility.Visible && x.ChannelID != vm.ChannelID) + 1;
        }

        private int RefreshVideoDisplayCount()
        {
            // Counts only tiles whose ImageVisibility is Visible; Hidden and Collapsed tiles are
            // not counted.
            return voiceControlViewModel.VideoList.Count(x => x.ImageVisibility == Visibility.Visible);
        }

        public void RefreshAbsLocateWindow()
        {
            // In the MenuOnly screen the view is repositioned at once; otherwise only the
            // RefreshVideoView flag is set.
            if (voiceControlViewModel.ScreenChangeButtonViewModel.CurrentScreenType.Equals(VPanelSizeType.MenuOnly))
            {

                if (this.voiceControlViewModel.VideoConferenceView != null)
                {
                    this.voiceControlViewModel.VideoConferenceView.AbsLocateWindow(false);
                }
            }
            else
            {
                voiceControlViewModel.RefreshVideoView = true;
            }
        }
        /// <summary>
        /// Possible conversion structure
        /// </summary>
        /// <param name="imageViewWidth"></param>
        /// <param name="imageViewHeight"></param>
        public void VideoSizeChanged(double imageViewWidth, double imageViewHeight)
        {
            // Sizes the tiles for the panel. With no visible tile nothing changes, and a single
            // visible tile is fitted by OneVideoSizeChange. With more tiles, the large-plus-small
            // layout is used when LargerSizeRegion is selected, and the equal grid otherwise.
            int videoDisplyCount = RefreshVideoDisplayCount();

            if (videoDisplyCount == 1)
            {
                // The single visible tile is looked up again by its visibility and fitted to the
                // whole panel.
                var displayVideo = voiceControlViewModel.VideoList.FirstOrDefault(x => x.ImageVisibility == Visibility.Visible);
                OneVideoSizeChange(displayVideo, imageViewWidth, imageViewHeight);
            }
            else if (videoDisplyCount > 1)
            {
                if (this.voiceControlViewModel.LayoutChangeButtonViewModel.CurrentLayoutType == MelviNor.Client.Desktop.Application.ViewModel.Button.LayoutType.LargerSizeRegion)
                {
                    System.Windows.Size videoSizeOfLargeVideo;
                    videoSizeOfLargeVideo = new System.Windows.Size();
                    System.Windows.Size videoSizeOfSmallVideo;
                    videoSizeOfSmallVideo = new System.Windows.Size();
                    int videPatternLayout = 0, S_videPatternLayout = 0;
                    double aspectLayout = 0.75;
                    // One tile is large, so the small-tile count is the visible count minus one.
                    OneLargeVideoCalculation(videoDisplyCount - 1, imageViewWidth, imageViewHeight, out videoSizeOfLargeVideo, out videoSizeOfSmallVideo, out videPatternLayout, out aspectLayout);
                    SetVideoPatternLayout(videPatternLayout);

                // In the case of adaptive, the imageVisibility of this channel is NG (reconnection, volume decrease),
                // but if only subchannel is received, it is counted as videoDisplyCount and is assigned to the generation of a large image (main channel)
                //	Therefore, the number of image counters is refreshed and the subchannel disconnect (subchannel infrastructure is assigned to a large image)
                    if (voiceControlViewModel.VideoList[0].ImageVisibility == Visibility.Collapsed)
                    {
                        // S_videPatternLayout holds the index of the large tile. It is 0 unless
                        // entry 0 is collapsed, in which case it is the first entry that is not
                        // collapsed; if every entry is collapsed it stays 0.
                        for (int i = 0; i < voiceControlViewModel.VideoList.Count; i++)
                        {
                            if (voiceControlViewModel.VideoList[i].ImageVisibility != Visibility.Collapsed)
                            {
                                S_videPatternLayout = i;
                                break;
                            }
                        }
                    }
                // The large tile also takes the layout ratio, and its pan offsets are reset.
                voiceControlViewModel.VideoList[S_videPatternLayout].ImageWidth = videoSizeOfLargeVideo.Width;
                voiceControlViewModel.VideoList[S_videPatternLayout].ImageHeight = videoSizeOfLargeVideo.Height;
                voiceControlViewModel.VideoList[S_videPatternLayout].VideoAspect = aspectLayout;
                    voiceControlViewModel.VideoList[S_videPatternLayout].MoveWidth = 0;
                    voiceControlViewModel.VideoList[S_videPatternLayout].MoveHeight = 0;
                    // Every entry after the large tile gets the small size, whether visible or
                    // not; entries before it keep their old size.
                    for (int i = S_videPatternLayout + 1; i < voiceControlViewModel.VideoList.Count; i++)
                    {
                    voiceControlViewModel.VideoList[i].ImageWidth = videoSizeOfSmallVideo.Width;
                    voiceControlViewModel.VideoList[i].ImageHeight = videoSizeOfSmallVideo.Height;
                    voiceControlViewModel.VideoList[i].VideoAspect = aspectLayout;
                    voiceControlViewModel.VideoList[i].MoveWidth = 0;
                    voiceControlViewModel.VideoList[i].MoveHeight = 0;
                    }
                }
                else
                {
                    double maxWidth = 0;
                    double imageAspects = 0.75;
                //Calculate optimal column UI size 
                maxWidth = CalculationMaxWidth(imageViewWidth, imageViewHeight, videoDisplyCount, out imageAspects);

                    // Every entry gets the grid size, hidden entries included, and each height
                    // follows from the width times the chosen ratio.
                    for (int i = 0; i < voiceControlViewModel.VideoList.Count; i++)// images to display
                    {
                        voiceControlViewModel.VideoList[i].ImageWidth = maxWidth;
                        voiceControlViewModel.VideoList[i].ImageHeight = maxWidth * imageAspects;
                        voiceControlViewModel.VideoList[i].MoveWidth = 0;
                        voiceControlViewModel.VideoList[i].MoveHeight = 0;
                        voiceControlViewModel.VideoList[i].VideoAspect = imageAspects;
                    }
                }
            }
        }


        /// <summary>
        /// While no share is on, applies the camera-off picture to the panel-level image of videoVM
        /// and advances the counter, even when loading the picture fails. With a share on it only
        /// resets the counter to 0. When called at the stall limit, the increment moves the counter
        /// past the limit, so the picture is applied once per stall until a new frame resets the
        /// counter. Returns true only when the picture was assigned.
        /// </summary>
        private bool NoCameraDisp(VoiceControlViewModel videoVM ,ref int Norecv)
        {
            bool imageSourceIsUpdated = false;
            try
            {
                if (!this.voiceControlModel.IsShareOn)
                {
                    try
                    {
                        if (this.cameraoffBitmapImage == null)
                        {
                            // The picture file is looked up in a folder next to the executing
                            // assembly.
                            string sPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                            sPath = System.IO.Path.GetDirectoryName(sPath);
                            sPath += "\\share\\linphone\\cameraoff.jpg";
                            this.cameraoffBitmapImage = new BitmapImage();
                            cameraoffBitmapImage.BeginInit();
                            cameraoffBitmapImage.UriSource = new Uri(sPath);
                            cameraoffBitmapImage.EndInit();
                            cameraoffBitmapImage.Freeze();// call Freeze to make this object available to share across threads
                        }

                                videoVM.MyImageSource = cameraoffBitmapImage;
                                // The source size fields take the picture's size in
                                // device-independent units, truncated to int.
                                videoVM.ImageSourceWidth = (int)cameraoffBitmapImage.Width;
                                videoVM.ImageSourceHeight = (int)cameraoffBitmapImage.Height;
                                videoVM.IsWriteableBitmap = false;
                                imageSourceIsUpdated = true;
                            
                    }// recycle Cameraoff image
                    catch (Exception ex)
                    {
                        App.logger.Warn("NoCameraDisp error");
                    }
                    Norecv++;
                }
                else
                {
                    Norecv = 0;
                }
            }
            catch (Exception ex)
            {
                App.logger.Warn(ex.Message);
                App.logger.Warn(ex.StackTrace);
            }

            return imageSourceIsUpdated;
        }

        /// <summary>
        /// Applies the same counter rule as NoCameraDisp without touching any image: plus one while
        /// no share is on, reset to 0 while a share is on.
        /// </summary>
        private void UpdateNorecvCount(ref int Norecv)
        {
            try
            {
                if (!this.voiceControlModel.IsShareOn)
                {
                    Norecv++;
                }
                else
                {
                    Norecv = 0;
                }
            }
            catch (Exception ex)
            {
                App.logger.Warn(ex.Message);
                App.logger.Warn(ex.StackTrace);
            }
        }

        /// <summary>
        /// Collects five series of render step durations. On the first call after five seconds have
        /// passed, it logs min, max and average for each series and starts over. Negative inputs
        /// are not recorded.
        /// </summary>
        public class ExcuteTimeInfo
        {
            List<long> TimeList1 = new List<long>();
            List<long> TimeList2 = new List<long>();
            List<long> TimeList3 = new List<long>();
            List<long> TimeList4 = new List<long>();
            List<long> TimeList5 = new List<long>();
            Stopwatch stopWatch = null;

            /// <summary>
            /// min and max are seeded from the first value. An empty series gives -1 for all three
            /// results, and a sum of 0 gives an average of 0. Example: 3, 7, 5 give 3, 7 and 5.0.
            /// </summary>
            private void cal(List<long> data, out long min, out long max, out double average)
            {
                if (data.Count == 0)
                {
                    min = max = -1L;
                    average = -1d;
                    return;
                }
                long mi = -1L, ma = -1L;
                long sum = 0L;
                foreach (var a in data)
                {
                    if (mi == -1L)
                    {
                        mi = ma = a;
                    }
                    if (a > ma)
                    {
                        ma = a;
                    }

                    if (a < mi)
                    {
                        mi = a;
                    }

                    sum += a;
                }
                min = mi;
                max = ma;
                if (sum > 0L)
                {
                    average = ((1.0d * sum) / data.Count);
                }
                else
                {
                    average = 0d;
                }
            }

            /// <summary>
            /// Stops and drops the window stopwatch; the next AddExcuteTime creates and starts a
            /// new one.
            /// </summary>
            public void Dispose()
            {
                if (stopWatch != null)
                {
                    stopWatch.Stop();
                    stopWatch = null;
                }
            }

            public void AddExcuteTime(long time1, long time2, long time3, long time4, long time5)
            {
                long min = 0L;
                long max = 0L;
                double averate = 0;
                if (stopWatch == null)
                { 
                    stopWatch = new Stopwatch();
                    stopWatch.Start();
                }
                // The window is checked before this call's values are added, so those values count
                // toward the next window.
                if (stopWatch.ElapsedMilliseconds >= 5 * 1000L)
                {
                    cal(TimeList1, out min, out max, out averate);
                    App.logger.InfoFormat("RenderTime_TimeOfCreateOrUpdateCheck: {0},{1},{2}", min, max , averate.ToString("F2"));
                    cal(TimeList2, out min, out max, out averate);
                    App.logger.InfoFormat("RenderTime_TimeOfLockWithCreate: {0},{1},{2}", min, max, averate.ToString("F2"));
                    cal(TimeList3, out min, out max, out averate);
                    App.logger.InfoFormat("RenderTime_TimeOfLockWithUpdate: {0},{1},{2}", min, max, averate.ToString("F2"));
                    cal(TimeList4, out min, out max, out averate);
                    App.logger.InfoFormat("RenderTime_TimeOfDataCopy: {0},{1},{2}", min, max, averate.ToString("F2"));
                    cal(TimeList5, out min, out max, out averate);
                    App.logger.InfoFormat("RenderTime_TimeOfUnlock: {0},{1},{2}", min, max, averate.ToString("F2"));
                    TimeList1.Clear();
                    TimeList2.Clear();
                    TimeList3.Clear();
                    TimeList4.Clear();
                    TimeList5.Clear();
                    stopWatch.Restart();
                }
                if (time1 >= 0L)
                {
                    TimeList1.Add(time1);
                }
                if (time2 >= 0L)
                {
                    TimeList2.Add(time2);
                }
                if (time3 >= 0L)
                {
                    TimeList3.Add(time3);
                }
                if (time4 >= 0L)
                {
                    TimeList4.Add(time4);
                }
                if (time5 >= 0L)
                {
                    TimeList5.Add(time5);
                }
            }
        }

        /// <summary>
        /// main and sub time of generation
        /// </summary>
        /// <param name="videoVM"></param>
        /// <param name="isSmallSelfView"></param>
        /// <param name="videoModel"></param>
        /// <param name="defaspectratio"></param>
        /// <param name="isPeer"></param>
        /// <param name="subVideoNo"></param>
        private bool VideoRender(VideoViewModel videoVM, bool isSmallSelfView, VideoModel videoModel, double defaspectratio, bool isPeer = true,int subVideoNo=0)
        {
            // Handles one frame source for one tile and returns true when an image source was
            // updated. A new header version resets the stall counter and copies the pixels on the
            // UI thread. An unchanged version means a stalled tick. For peers, once the counter
            // reaches its limit, it can hide the tile, mark it as having no stream or step the
            // receive layer down, and it returns false. For the self view it shows the camera-off
            // picture at the limit.
            bool rendered = false;
            bool imageSourceIsUpdated = false;
            if (!voiceControlModel.ShowVideoImage)
            { return rendered; }
            if (videoModel == null)
            { return rendered; }

            int versionNo = 0;
            int imageWidth = 0;
            int imageHeight = 0;

            // The header supplies the frame version and size; without it nothing is drawn on this
            // tick.
            if (!videoModel.CopyImageHeader(ref versionNo, ref imageWidth, ref imageHeight))
            { return rendered; }

            // A changed version means a new frame, so the counter restarts at 0 and the version is
            // remembered.
            if (versionNo != videoModel.LastVideoImageUpdatedCountNo)
            {
                videoModel.VideoImageNotUpdatedCount = 0;
                videoModel.LastVideoImageUpdatedCountNo = versionNo;
            }
            else
            {
                if (isPeer)
                {
                    // 通話していない場合落とさない
                    if (voiceControlViewModel.VideoCountFromServer == 0)
                    {
                        // With no video from the server, only the main channel is handled: its
                        // counter goes up, and when VideoList is not empty the main tile is
                        // collapsed and marked as having no stream. Sub channels do nothing in
                        // this case, and their counters do not advance.
                        App.logger.DebugFormat("voiceControlViewModel.VideoCountFromServer == 0");
                        if (subVideoNo == 0)//main
                        {
                            if (!this.voiceControlViewModel.MainChanelVM.IsNoVideoStream)
                            {
                                App.logger.InfoFormat("NO_VIDEO_STREAM_1 voiceControlViewModel.VideoCountFromServer == 0, subVideoNo == 0");
                            }
                            this.UpdateNorecvCount(ref videoModel.VideoImageNotUpdatedCount);
                            if (voiceControlViewModel.VideoList.Count > 0)
                            {
                                this.voiceControlViewModel.MainChanelVM.IsNoVideoStream = true;
                                this.voiceControlViewModel.MainChanelVM.ImageVisibility = Visibility.Collapsed;
                            }
                        }
                    }
                    else if (videoModel.VideoImageNotUpdatedCount == videoModel.VideoImageNotUpdatedLimitCount)
                    {
                        // At the limit while viewing another client's share, the counters are
                        // cleared instead of acting, so the stall count starts over.
                        if (!this.voiceControlModel.IsAppShareHost
                           && this.voiceControlModel.IsShareOn)
                        {
                            this.voiceControlModel.ClearMainAndSubVideoImageNotUpdatedCount();
                            App.logger.DebugFormat("Stoped layer down logic if image stoped 15s on appsharing");
                        }
                        else
                        {
                            // The tile is found by ChannelID equal to subVideoNo, which is 0 for
                            // the main video. The layer step runs only in the MenuOnly screen and
                            // only while that tile is visible.
                            var videoViewModels = voiceControlViewModel.VideoList.Where(a => a.ChannelID == subVideoNo).FirstOrDefault();
                            if (voiceControlViewModel.ScreenChangeButtonViewModel.CurrentScreenType.Equals(VPanelSizeType.MenuOnly)
                                && videoViewModels != null
                                && videoViewModels.ImageVisibility == Visibility.Visible)
                            {
                                var VideoListDisplayCount = RefreshVideoDisplayCount();
                                if (this.voiceControlModel.VideoControlMode == VideoControlMode.FollowTalkerMode)
                                {
                                    // In follow-talker mode a tile with no user is not stepped
                                    // down. It is marked as having no stream when it is the only
                                    // view, and collapsed with a relayout otherwise.
                                    if (videoViewModels.UserGuid == Guid.Empty)
                                    {
                                        //並び順が発言順の場合、発言者ではない参加者の映像を落とさない
                                        if (this.voiceControlViewModel.IsOnlyMainViewInVideoPanel || VideoListDisplayCount == 1)
                                        {
                                            App.logger.InfoFormat("NO_VIDEO_STREAM_2 VideoList.Count:{0} VideoListDisplayCount:{1} voiceControlViewModel.VideoCountFromServer:[{2}]",
                                                    voiceControlViewModel.VideoList.Count, VideoListDisplayCount, voiceControlViewModel.VideoCountFromServer);
                                            this.UpdateNorecvCount(ref videoModel.VideoImageNotUpdatedCount);
                                            videoViewModels.IsNoVideoStream = true;
                                            return imageSourceIsUpdated;
                                        }

                                        videoViewModels.ImageVisibility = Visibility.Collapsed;
                                        RefreshAbsLocateWindow();
                                        return imageSourceIsUpdated;
                                    }
                                }

                                long connecttimelong = -1;
                                // The loss section is derived from the tile's Deltaqual and the
                                // value UnixTimeChange returns for its VSRrcvTime.
                                connecttimelong = voiceControlViewModel.UnixTimeChange(videoViewModels.VSRrcvTime);
                                videoViewModels.CurrentLossSection = voiceControlViewModel.DicisionLossSection(videoViewModels.Deltaqual
                                                                                    , connecttimelong);

                                // The receive layer goes down one step per handled stall, from L3
                                // to L2, L2 to L1 or L1 to L0. Each step lowers the download
                                // bandwidth to the lower layer's rate and shows that rate in the
                                // tooltip. At L0 there is no lower layer, so the tile is hidden or
                                // marked, or the connection count is limited.
                                if (voiceControlViewModel.GetVideoReceiveQuality(subVideoNo) == VoiceControlViewModel.VideoRecieveLayerStatus.L3)
                                {
                                    voiceControlModel.LinphoneInformationModel.SetImageStopped(subVideoNo, "Video receive layer down from L3 to L2, LossSection is:" + videoViewModels.CurrentLossSection.ToString());

                                    // 引数L3ベースであるため、L2REVレートで申告を抑える
                                    voiceControlModel.SetDownLoadBandwidthAsync(subVideoNo, voiceControlModel.VideoConfigModel.L2_RECEIVE_RATE_SETTING);
                                    videoViewModels.ReceivingRateToolTip = voiceControlModel.VideoConfigModel.L2_RECEIVE_RATE_SETTING.ToString();
                                }
                                else if (voiceControlViewModel.GetVideoReceiveQuality(subVideoNo) == VoiceControlViewModel.VideoRecieveLayerStatus.L2)
                                {
                                    voiceControlModel.LinphoneInformationModel.SetImageStopped(subVideoNo, "Video receive layer down from L2 to L1, LossSection is:" + videoViewModels.CurrentLossSection.ToString());

                                    // 引数L2ベースであるため、L1REVレートで申告を抑える
                                    voiceControlModel.SetDownLoadBandwidthAsync(subVideoNo, voiceControlModel.VideoConfigModel.L1_RECEIVE_RATE_SETTING);
                                    videoViewModels.ReceivingRateToolTip = voiceControlModel.VideoConfigModel.L1_RECEIVE_RATE_SETTING.ToString();
                                }
                                else if (voiceControlViewModel.GetVideoReceiveQuality(subVideoNo) == VoiceControlViewModel.VideoRecieveLayerStatus.L1)
                                {
                                    voiceControlModel.LinphoneInformationModel.SetImageStopped(subVideoNo, "Video receive layer down from L1 to L0, LossSection is:" + videoViewModels.CurrentLossSection.ToString());

                                    // 引数L1ベースであるため、L0REVレートで申告を抑える
                                    voiceControlModel.SetDownLoadBandwidthAsync(subVideoNo, voiceControlModel.VideoConfigModel.L0_RECEIVE_RATE_SETTING);
                                    videoViewModels.ReceivingRateToolTip = voiceControlModel.VideoConfigModel.L0_RECEIVE_RATE_SETTING.ToString();
                                }
                                else if (voiceControlViewModel.GetVideoReceiveQuality(subVideoNo) == VoiceControlViewModel.VideoRecieveLayerStatus.L0)
                                {
                                    //LossSectionCodeのUIでの分岐
                                    voiceControlModel.LinphoneInformationModel.SetImageStopped(subVideoNo, "Target layer is L0, No layer down, LossSection is:" + videoViewModels.CurrentLossSection.ToString());
                                    // At L0 with loss section Others, the tile is marked as having
                                    // no stream when it is the only view, and collapsed otherwise.
                                    if (videoViewModels.CurrentLossSection == VideoConnectionItem.LossSection.Others)//other
                                    {
                                        App.logger.InfoFormat("Channel[{0}]: Target layer is L0, LossSection is {1}. Will hide the video image", subVideoNo, videoViewModels.CurrentLossSection);
                                        if (this.voiceControlViewModel.IsOnlyMainViewInVideoPanel || VideoListDisplayCount == 1)
                                        {
                                            App.logger.InfoFormat("NO_VIDEO_STREAM_3 VideoList.Count:{0} VideoListDisplayCount:{1}", voiceControlViewModel.VideoList.Count, VideoListDisplayCount);
                                            this.UpdateNorecvCount(ref videoModel.VideoImageNotUpdatedCount);
                                            videoViewModels.IsNoVideoStream = true;
                                        }
                                        else
                                        {
                                            videoViewModels.ImageVisibility = Visibility.Collapsed;
                                            RefreshAbsLocateWindow();
                                        }
                                    }
                                    else
                                    {//endpoint
                                        App.logger.InfoFormat("Channel[{0}]: Target layer is L0, LossSection is {1}. Will disconnect one sub channel.", subVideoNo, videoViewModels.CurrentLossSection);
                                        // Any other loss section limits the number of video
                                        // connections: to 1 when there is no true sub video, and
                                        // otherwise to the current TrueSubVideoCount.
                                        // SetVideoCount is called afterwards.
                                        if (voiceControlViewModel.TrueSubVideoCount == 0)
                                        {
                                            App.logger.InfoFormat("NO_VIDEO_STREAM_4 VideoList.Count:{0} VideoListDisplayCount:{1} TrueSubVideoCount:0", voiceControlViewModel.VideoList.Count, VideoListDisplayCount);
                                            this.UpdateNorecvCount(ref videoModel.VideoImageNotUpdatedCount);
                                            videoViewModels.IsNoVideoStream = true;

                                            voiceControlViewModel.MaxVideoConnectionCount = 1;
                                        }
                                        else
                                        {
                                            // Video receive is re-enabled unless screen share with
                                            // video is enabled and this client is hosting a share
                                            // that is on.
                                            if (!this.voiceControlModel.Repository.ConfigModel.EnableScreenshareWithVideo
                                                     || (!this.voiceControlModel.IsAppShareHost || !this.voiceControlModel.IsShareOn))
                                            {
                                                voiceControlModel.SetVideoReceiveStatus(VideoReceiveStatus.Enable, true);
                                            }
                                            voiceControlViewModel.MaxVideoConnectionCount = voiceControlViewModel.TrueSubVideoCount;
                                        }
                                        App.logger.InfoFormat("Channel[{0}]: Set the limitation of channel count. MaxVideoConnectionCount:{1}", subVideoNo, voiceControlViewModel.MaxVideoConnectionCount);

                                        //Limit threshold for VideoCount acquired immediately before disconnecting
                                        voiceControlViewModel.SetVideoCount();
                                    }
                                }

                                //Clear send and recieve the count by synchro
                                voiceControlModel.ClearMainAndSubVideoImageNotUpdatedCount();
                                //Count video connect information from video list view model   
                                VideoViewModel item = voiceControlViewModel.VideoList.Where(x => x.ChannelID == subVideoNo).FirstOrDefault();
                                // Each handled stall is recorded as a VideoConnectionItem holding
                                // the UTC time, loss section, main or sub type, user, current
                                // layer and server video count. The tile is flagged as having had
                                // its layer lowered.
                                if (item != null)
                                {
                                    VideoConnectionItem vitem = new VideoConnectionItem();
                                    
                                    //status
                                    vitem.CurrentDateTime = DateTime.UtcNow;

                                    //Set LossSection
                                    vitem.LossSectionStatus = item.CurrentLossSection;

                                    //threadInformation
                                    if (subVideoNo == 0)
                                    {
                                        vitem.ConnectionTypeStatus = VideoConnectionItem.ConnectionType.Main;
                                    }
                                    else
                                    {
                                        vitem.ConnectionTypeStatus = VideoConnectionItem.ConnectionType.Sub;
                                    }

                                    vitem.ParticipantGuid = item.UserGuid;
                                    vitem.VideoRecieveLayer = voiceControlViewModel.GetVideoReceiveQuality(subVideoNo);

                                    //ConnectionCount
                                    vitem.ConnectionCount = voiceControlViewModel.VideoCountFromServer;

                                    voiceControlViewModel.VideoConnectionList.Add(vitem);
                                    // 接続不良Video情報を取得する。
                                    item.IsReceiveLayerDown = true;


                                    App.logger.DebugFormat(string.Format("ParticipantGuid is:{0}, LossSection is:{1}, " +
                                         "DownLoadBandwidth is:{2}, vSRrcvTime:{3}, BitRateSub.vSRrcvtime:{5}, Deltaqual:{4}, ConnectionCount:{6}",
                                        vitem.ParticipantGuid, vitem.LossSectionStatus,
                                        voiceControlModel.GetDownLoadBandwidth(subVideoNo), connecttimelong, item.Deltaqual, item.VSRrcvTime,vitem.ConnectionCount));
                                }
                            }
                        }
                    }
                    else if (videoModel.VideoImageNotUpdatedCount < videoModel.VideoImageNotUpdatedLimitCount)
                    {
                        // Below the limit, the counter grows by one per stalled tick; past the
                        // limit it stays where it is, so the limit branch runs only on exact
                        // equality. Example with a limit of 3: stalled ticks give 1, 2 and 3, and
                        // the fourth stalled tick takes the limit branch.
                        videoModel.VideoImageNotUpdatedCount += 1;
                    }
                    return imageSourceIsUpdated;
                }

                // On a self view stall at the limit, the camera-off picture is set on the UI
                // thread and NoCameraDisp moves the counter past the limit; below the limit the
                // counter grows.
                if (videoModel.VideoImageNotUpdatedCount == videoModel.VideoImageNotUpdatedLimitCount)
                {
                    App.Current.Dispatcher.Invoke(() => 
                    {
                        imageSourceIsUpdated = NoCameraDisp(voiceControlViewModel, ref videoModel.VideoImageNotUpdatedCount);
                    });
                }
                else if (videoModel.VideoImageNotUpdatedCount < videoModel.VideoImageNotUpdatedLimitCount)
                {
                    videoModel.VideoImageNotUpdatedCount += 1;
                }

                // A zero header size returns false even when the camera-off picture was just set.
                if (imageWidth == 0 || imageHeight == 0)
                {
                    return rendered;
                }
                return imageSourceIsUpdated;
            }

            // A new frame with zero width or height is not copied, although the counter has
            // already been reset above.
            if (imageWidth == 0 || imageHeight == 0)
            {
                return rendered;
            }

            try
            {
                // The pixels are copied on the UI thread, into either the panel-level self image
                // or the tile, through a callback that calls CopyImageData with the header's size.
                // The loop thread waits until this Invoke has finished.
                if (isSmallSelfView)
                {
                    App.Current.Dispatcher.Invoke(() =>
                    {
                        imageSourceIsUpdated = voiceControlViewModel.CreateOrUpdateImageSource(imageWidth, imageHeight,
                            (IntPtr ptr) => videoModel.CopyImageData(imageWidth, imageHeight, ptr));
                    });
                }
                else
                {
                    App.Current.Dispatcher.Invoke(() =>
                    {
                        imageSourceIsUpdated = videoVM.CreateOrUpdateImageSource(imageWidth, imageHeight,
                        (IntPtr ptr) => videoModel.CopyImageData(imageWidth, imageHeight, ptr));
                            
                    });
                }
            }
            catch (System.Runtime.InteropServices.ExternalException eEx)
            {

                App.logger.ErrorFormat("<== VideoInternalModel, VideoRender, ExternalException");
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("<== VideoInternalModel, VideoRender, error: {0}", ex.ToString());
            }

            rendered = imageSourceIsUpdated;
            return rendered;
        }

        /// <summary>
        /// Runs on a thread-pool thread once a second. It acts only when the panel is started, the
        /// larger layout is shown, follow-talker mode is on and no favorite is pinned. In that case
        /// it suspends the timer, moves the talker and then restores the one-second period, so no
        /// new tick is scheduled while it works. An exception also restores the period.
        /// </summary>
        private void PeerEnergyRefereshTimer_Tick(object sender)
        {
            try
            {
                if (voiceControlModel != null
                    && voiceControlModel.VoicePanelStatus == VoicePanelStatusType.vStarted
                    && voiceControlViewModel.LayoutChangeButtonViewModel.CurrentLayoutType == LayoutType.LargerSizeRegion
                    && voiceControlModel.VideoControlMode == VideoControlMode.FollowTalkerMode
                    && currentFavoriteVideo != null
                    && currentFavoriteVideo.UserGuid == Guid.Empty)
                {
                    PeerEnergyRefereshTimer.Change(-1, -1);
                    ChangeVideoNumberAboutTalker();
                    PeerEnergyRefereshTimer.Change(TIMER_INTERVAL, TIMER_INTERVAL);
                }
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("PeerEnergyRefereshTimer_Tick has exception, mesage is:{0}", ex.Message);
                PeerEnergyRefereshTimer.Change(TIMER_INTERVAL, TIMER_INTERVAL);
            }
        }
        /// <summary>
        /// The self view is shown at 80 x 60 while small, and takes no space otherwise.
        /// </summary>
        public void RefreshMyImage()
        {
            if (this.voiceControlViewModel.SelfViewButtonViewModel.CurrentSelfViewStatus == SelfViewStatus.Small)
            {
                this.voiceControlViewModel.MyImageWidth = normalWidth;
                this.voiceControlViewModel.MyImageHeight = normalHeight;
            }
            else
            {
                this.voiceControlViewModel.MyImageWidth = 0;
                this.voiceControlViewModel.MyImageHeight = 0;
            }
        }

        /// <summary>
        /// Width and height/width ratio of one evaluated equal-grid arrangement.
        /// </summary>
        private class ComputedWidthAspectRatio
        {
            public double AspectRatio { get; set; }
            public double Width { get; set; }
        }

        /// <summary>
        /// One row/column pair; which of the two values counts as rows depends on the panel
        /// orientation when the pair is evaluated.
        /// </summary>
        private class RowColCombination
        {
            public int RowCol1 { get; set; }
            public int RowCol2 { get; set; }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using log4net;

namespace VideoInformation
{
    /// <summary>
    /// Writes the video statistics to the log while a call's video runs: each interval it
    /// refreshes the information window's figures and logs the report with the video counts and
    /// image states that the program hands in. The connection addresses it is given are shown in
    /// the window as well.
    /// </summary>
    public class VideoLogModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(VideoLogModel));

        private static readonly TimeSpan LogInterval = TimeSpan.FromSeconds(10);

        private readonly VideoInformationWindowViewModel viewModel;

        private DispatcherTimer informationTimer;

        private int maxVideoCount;

        private int videoCountFromServer;

        private List<Visibility> imageVisibilityList = new List<Visibility>();

        public VideoLogModel(VideoInformationWindowViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        /// <summary>
        /// Starts (or restarts) the interval log on the calling thread's dispatcher.
        /// </summary>
        public void VideoStatisticsLogStart()
        {
            DisposeInformationTimers();
            informationTimer = new DispatcherTimer(LogInterval, DispatcherPriority.Background,
                (sender, e) => WriteVideoStatistics(), Dispatcher.CurrentDispatcher);
        }

        public void DisposeInformationTimers()
        {
            if (informationTimer != null)
            {
                informationTimer.Stop();
                informationTimer = null;
            }
        }

        private void WriteVideoStatistics()
        {
            viewModel.GetVideoInformation();
            StringBuilder sb = viewModel.CombinationString();
            sb.AppendLine(string.Format("ConnectionPath:{0}", viewModel.ConnectionPath));
            sb.AppendLine(string.Format("ServerAddr:{0}", viewModel.ServerAddr));
            sb.AppendLine(string.Format("ProxyAddr:{0}", viewModel.ProxyAddr));
            sb.AppendLine(string.Format("TunnelAddr:{0}", viewModel.TunnelAddr));
            sb.AppendLine(string.Format("MaxVideoCount:{0}", maxVideoCount));
            sb.AppendLine(string.Format("VideoCountFromServer:{0}", videoCountFromServer));
            sb.AppendLine(string.Format("ImageVisibility:{0}", string.Join(", ", imageVisibilityList)));
            logger.Info(sb.ToString());
        }

        public void SetMaxVideoCount(int maxVideoCount)
        {
            this.maxVideoCount = maxVideoCount;
        }

        public void SetVideoCountFromServer(int count)
        {
            videoCountFromServer = count;
        }

        /// <summary>
        /// One entry per received video, in the order of the video list.
        /// </summary>
        public void SetImageVisibilityList(List<Visibility> list)
        {
            imageVisibilityList = list;
        }

        public void SetImageStopped(int videoIndex, string message)
        {
            logger.InfoFormat("[VideoLog] Video[{0}] image stopped: {1}", videoIndex, message);
        }

        public void SetConnectionLocation(string location)
        {
            viewModel.ConnectionPath = location;
        }

        public void SetTunnelInfo(string uri, string port, bool useProxy)
        {
            viewModel.TunnelAddr = string.Format("{0}:{1}{2}", uri, port, useProxy ? " (proxy)" : "");
        }

        public void SetProxyInfo(string uri, string port)
        {
            viewModel.ProxyAddr = string.Format("{0}:{1}", uri, port);
        }

        public void SetAsteriskInfo(string uri)
        {
            viewModel.ServerAddr = uri;
        }
    }
}

using System;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// VideoViewModelEventArgs are used in events that raise a VideoViewModel.
    /// </summary>
    internal class VideoViewModelEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the event arguments for the given video view model.
        /// </summary>
        /// <param name="viewModel"></param>
        public VideoViewModelEventArgs(VideoViewModel viewModel)
        {
            // Carries the view model given at construction; the instance itself does not check it
            // for null.
            this.viewModel = viewModel;
        }

        private VideoViewModel viewModel;
        /// <summary>
        /// VideoViewModel to resolve.
        /// </summary>
        public VideoViewModel ViewModel
        {
            get { return viewModel; }
        }

        /// <summary>
        /// Receive rate is set separately by whoever raises the event, not through the constructor.
        /// </summary>
        public int ReceiveRate { get; set; }
    }

    internal class FavoriteVideoInfo : EventArgs
    {
        /// <summary>
        /// Empty GUID and -1 numbers remain when the parameterless constructor is used.
        /// </summary>
        public System.Guid UserGuid = System.Guid.Empty;
        public int VideoNumber = -1;
        public int ChannelID = -1;

        public FavoriteVideoInfo(System.Guid userGuid, int videoNumber, int channelID)
        {
            this.UserGuid = userGuid;
            this.VideoNumber = videoNumber;
            this.ChannelID = channelID;
        }

        public FavoriteVideoInfo()
        {

        }
    }
}

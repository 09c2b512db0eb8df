using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.ViewModel;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// Interaction logic for MediaFileView.xaml: the video of a media file (MediaFileViewModel) in
    /// the HLS player. The player takes its source and play/pause as calls, so they are handed
    /// over here; its end and duration go back to the view model.
    /// </summary>
    public partial class MediaFileView : UserControl
    {
        private MediaFileViewModel viewModel;

        public MediaFileView()
        {
            InitializeComponent();
            DataContextChanged += MediaFileView_DataContextChanged;
            Player.MediaEnded += Player_MediaEnded;
            Player.MediaDurationChanged += Player_MediaDurationChanged;
        }

        private void MediaFileView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }

            viewModel = DataContext as MediaFileViewModel;
            if (viewModel == null)
            {
                return;
            }

            viewModel.PropertyChanged += ViewModel_PropertyChanged;
            SetSource();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(MediaFileViewModel.Source):
                case nameof(MediaFileViewModel.SourceHTTPLiveStreamingUri):
                    SetSource();
                    break;
                case nameof(MediaFileViewModel.PlayState):
                    if (viewModel.PlayState == MediaPlayState.Play)
                    {
                        Player.Play();
                    }
                    else
                    {
                        Player.Pause();
                    }
                    break;
            }
        }

        private void SetSource()
        {
            string source = viewModel.SourceHTTPLiveStreamingUri ?? viewModel.Source;
            if (!string.IsNullOrEmpty(source))
            {
                Player.Source = new Uri(source);
            }
        }

        private void Player_MediaEnded(object sender, EventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.IsTitleEnd = true;
            }
        }

        private void Player_MediaDurationChanged(object sender, EventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.TotalDuration = Player.Duration;
            }
        }
    }
}

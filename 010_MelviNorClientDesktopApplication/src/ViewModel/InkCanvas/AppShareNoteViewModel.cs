/*
 * Background page for an app-share note, sized from a FilePage and able to carry a VideoViewModel.
 * Content width and height are copied from the page in the constructor and notify on every set,
 * even an unchanged one.
 */
using System.Windows;
using Model = MelviNor.Client.Desktop.Application.Model;
using UIFramework = MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel.InkCanvas
{
    class AppShareNoteViewModel : BackgroundPageViewModel
    {
        private double contentHeight;
        public override double ContentHeight
        {
            get { return contentHeight; }
            set { contentHeight = value; OnPropertyChanged("ContentHeight"); }
        }

        private double contentWidth;
        public override double ContentWidth
        {
            get { return contentWidth; }
            set { contentWidth = value; OnPropertyChanged("ContentWidth"); }
        }

        /// <summary>
        /// Raises a change on every assignment, even for an equal rectangle.
        /// </summary>
        private Rect pageVisibleLocation;
        public Rect PageVisibleLocation
        {
            get { return pageVisibleLocation; }
            set
            {
                pageVisibleLocation = value;
                OnPropertyChanged("PageVisibleLocation");
            }
        }

        public AppShareNoteViewModel(Model.Data.FilePage page)
        {
            ContentHeight = page.Height;
            ContentWidth = page.Width;
        }

        /// <summary>
        /// Always false; no code here changes it.
        /// </summary>
        public bool IsTileLoading
        {
            get { return false; }
        }

        private VideoViewModel _VideoViewModel;

        public VideoViewModel VideoViewModel
        {
            get
            {
                return _VideoViewModel;
            }
        }

        /// <summary>
        /// The only way to set the video model; it raises a VideoViewModel change on each call,
        /// even with the same instance.
        /// </summary>
        public void SetVideoViewModel(VideoViewModel videoViewModel)
        {
            _VideoViewModel = videoViewModel;
            OnPropertyChanged("VideoViewModel");
        }
    }
}

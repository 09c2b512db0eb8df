/*
 * Background page for a video note whose content width and height come from a FilePage at
 * construction. It reports no tile loading and holds the visible part of the page as
 * PageVisibleLocation.
 */
using System.Windows;
using Model = MelviNor.Client.Desktop.Application.Model;
using UIFramework = MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel.InkCanvas
{
    class VideoNoteViewModel : BackgroundPageViewModel
    {
        private double contentHeight;
        /// <summary>
        /// Notifies on every set, even when the value is unchanged.
        /// </summary>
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

        /// <summary>
        /// A null page throws NullReferenceException here, since both sizes are read from it.
        /// </summary>
        public VideoNoteViewModel(Model.Data.FilePage page)
        {
            ContentHeight = page.Height;
            ContentWidth = page.Width;
        }

        public bool IsTileLoading
        {
            get { return false; }
        }
    }
}

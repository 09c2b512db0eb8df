/*
 * Background page for a plain note with a fixed 1280 by 960 content area; the size cannot be
 * changed, and setting it throws NotSupportedException.
 */
using System;
using System.Windows;
using Model = MelviNor.Client.Desktop.Application.Model;
using UIFramework = MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel.InkCanvas
{
    class NoteViewModel : BackgroundPageViewModel
    {
        /// <summary>
        /// Always false for this page type.
        /// </summary>
        public bool IsTileLoading
        {
            get { return false; }
        }

        public override double ContentHeight
        {
            get { return 960; }
            set { throw new NotSupportedException(); }
        }

        public override double ContentWidth
        {
            get { return 1280; }
            set { throw new NotSupportedException(); }
        }

        Rect pageVisibleLocation;
        /// <summary>
        /// Raises a change on every set, even when the rectangle is the same.
        /// </summary>
        public Rect PageVisibleLocation
        {
            get { return pageVisibleLocation; }
            set
            {
                pageVisibleLocation = value;
                OnPropertyChanged("PageVisibleLocation");
            }
        }
    }
}

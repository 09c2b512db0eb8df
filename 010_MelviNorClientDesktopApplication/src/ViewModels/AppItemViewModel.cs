/*
 * Holds the display state of one application entry: an integer handle, a thumbnail window handle,
 * an icon and a name. Each setter raises a property-change notification so bound views refresh.
 */
using System;
using System.Windows.Media.Imaging;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModels
{
    public class AppItemViewModel : ModelBase
    {
        private int appIntPtr;
        private IntPtr appThumbnailHwnd;
        private BitmapImage appIcon;
        private string appName;

        /// <summary>
        /// The handle is stored as an int, not an IntPtr, and notifies only when the new value
        /// differs from the stored one.
        /// </summary>
        public int AppIntPtr
        {
            get => appIntPtr;
            set
            {
                if(appIntPtr != value)
                {
                    appIntPtr = value;
                    OnPropertyChanged(nameof(AppIntPtr));
                }
            }
        }

        public IntPtr AppThumbnailHwnd
        {
            get => appThumbnailHwnd;
            set => SetProperty<IntPtr>(ref appThumbnailHwnd, value, nameof(AppThumbnailHwnd));
        }

        public BitmapImage AppIcon
        {
            get => appIcon;
            set
            {
                // BitmapImage is compared by reference, so assigning a different instance with
                // identical pixels still raises a notification.
                if(appIcon != value)
                {
                    appIcon = value;
                    OnPropertyChanged(nameof(AppIcon));
                }
            }
        }

        public string AppName
        {
            get => appName;
            set
            {
                // Strings compare by value here, so assigning equal text raises no notification.
                if(appName != value)
                {
                    appName = value;
                    OnPropertyChanged(nameof(AppName));
                }
            }
        }
    }
}

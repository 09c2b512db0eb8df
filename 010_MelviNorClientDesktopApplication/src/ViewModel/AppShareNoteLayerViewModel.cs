/*
 * Drives a screen-sized, always-on-top overlay window for drawing notes on a shared screen. The
 * constructor and `ResetDesktopSize` take the window's position, size and desktop size from a
 * `Screen`. The constructor also subscribes to ink-mode changes and to laser-pointer
 * notifications, and every handler marshals its work to the WPF dispatcher. Ink-mode changes
 * switch the background between null and an almost transparent brush. Laser-pointer messages add,
 * move or remove a per-sender pointer on the selected page of `AppShareNoteFileVM`. `OnDispose`
 * unsubscribes the handlers and disposes the file view model and ink model.
 */
#pragma warning disable 618

using log4net;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.ViewModel.InkCanvas;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class AppShareNoteLayerViewModel : ModelBase
    {
        static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Width and Height hold the note size passed in, not the screen size. Like the other bound
        /// properties here, they notify only on an actual change.
        /// </summary>
        private double _Width;
        public double Width
        {
            get { return _Width; }
            set
            {
                if (_Width != value)
                {
                    _Width = value;
                    OnPropertyChanged(nameof(Width));
                }
            }
        }
        private double _Height;
        public double Height
        {
            get { return _Height; }
            set
            {
                if (_Height != value)
                {
                    _Height = value;
                    OnPropertyChanged(nameof(Height));
                }
            }
        }

        /// <summary>
        /// Starts true; the constructor also sets it to true explicitly.
        /// </summary>
        private bool _TopMost = true;
        public bool TopMost
        {
            get => _TopMost;
            set
            {
                if (_TopMost != value)
                {
                    _TopMost = value;
                    OnPropertyChanged(nameof(TopMost));
                }
            }
        }

        private double top;
        public double Top
        {
            get { return top; }
            set
            {
                if (top != value)
                {
                    top = value;
                    OnPropertyChanged(nameof(Top));
                }
            }
        }
        private double left;
        public double Left
        {
            get { return left; }
            set
            {
                if (left != value)
                {
                    left = value;
                    OnPropertyChanged(nameof(Left));
                }
            }
        }

        /// <summary>
        /// Pixel size of the target screen's bounds, refreshed by `ResetDesktopSize`.
        /// </summary>
        private System.Windows.Size deskTopSize;
        public System.Windows.Size DeskTopSize
        {
            get { return deskTopSize; }
            set
            {
                if (deskTopSize != value)
                {
                    deskTopSize = value;
                    OnPropertyChanged("DeskTopSize");
                }
            }
        }
        private Brush _Background;
        public Brush Background
        {
            get
            {
                return _Background;
            }
            set
            {
                if (_Background != value)
                {
                    _Background = value;
                    OnPropertyChanged(nameof(Background));
                }
            }
        }

        /// <summary>
        /// Set from outside after construction. The laser-pointer handlers return early while it is
        /// null, but `OnDispose` dereferences it without a check.
        /// </summary>
        public AppShareNoteFileViewModel AppShareNoteFileVM { get; set; }

        public InkModel InkModel { get; private set; }

        /// <summary>
        /// ARGB brush with alpha 1, so it looks invisible. WPF still hit-tests a non-null brush,
        /// unlike a null background.
        /// </summary>
        private static SolidColorBrush SIMILAR_TRANSPARENT = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#01000000"));

        private readonly IRepository Repository;

        /// <summary>
        /// Kept so the same instance can be unsubscribed in `OnDispose` and asked for participant
        /// display names.
        /// </summary>
        private ILaserPointerEventListener LaserPointerEventListener;
        /// <summary>
        /// `ResetDesktopSize` already sets `Left` and `Top` from the screen bounds, so the
        /// assignments below repeat the same values before logging them.
        /// `CloseToolbarWithMouseMode` runs before the `PropertyChanged` subscription, so any mode
        /// change it raises does not reach `InkModel_PropertyChanged`.
        /// </summary>
        public AppShareNoteLayerViewModel(System.Windows.Size noteSize, InkModel inkModel, IRepository repository, AppSharingToolbarViewModel appShareToolbar, ILaserPointerEventListener laserPointerListener, Screen screen)
        {
            ResetDesktopSize(noteSize, screen);
            TopMost = true;

            Left = screen.Bounds.Location.X;
            Top = screen.Bounds.Location.Y;

            App.logger.InfoFormat("Screen Share Note computed Left: {0} & Top: {1}, GraphicsWrapper.DpiXRatio: {2}", Left, Top, GraphicsWrapper.DpiXRatio);
            InkModel = inkModel;
            InkModel.CloseToolbarWithMouseMode();
            InkModel.PropertyChanged += InkModel_PropertyChanged;

            Repository = repository;
            LaserPointerEventListener = laserPointerListener;
            LaserPointerEventListener.PlaceLaserPointerNotificationReceived += LaserPointerEventListener_PlaceLaserPointerNotificationReceived;
            LaserPointerEventListener.StopLaserPointerNotificationReceived += LaserPointerEventListener_StopLaserPointerNotificationReceived;
        }

        /// <summary>
        /// May be raised on any thread, so the work is queued on the UI dispatcher. The `InkModel`
        /// null check covers callbacks that run after `OnDispose` has cleared it.
        /// </summary>
        private void InkModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    try
                    {
                        if (this.InkModel == null || this == null)
                            return;

                        if (e.PropertyName == nameof(InkModel.OperationMode))
                        {
                            SetBackground(this.InkModel.OperationMode);
                        }
                    }
                    catch (Exception ex)
                    {
                        App.logger.ErrorFormat(
                           "Failed to update background for Screen Share note. \r\n\t\t\t {0} \r\n\t\t\t {1}",
                           ex.Message, ex.StackTrace);
                    }
                }));
        }

        /// <summary>
        /// Call this when the target screen or note size changes; it also moves the window to the
        /// screen's top-left. Example: a secondary screen at (1920, 0) sized 1280x1024 gives `Left`
        /// 1920, `Top` 0 and `DeskTopSize` 1280x1024.
        /// </summary>
        public void ResetDesktopSize(System.Windows.Size noteSize, Screen screen)
        {
            DeskTopSize = new System.Windows.Size(screen.Bounds.Size.Width, screen.Bounds.Size.Height);
            Width = noteSize.Width;
            Height = noteSize.Height;

            Left = screen.Bounds.Location.X;
            Top = screen.Bounds.Location.Y;

            App.logger.InfoFormat("Screen Share Note screen.Bounds: {0} Width: {1} & Height: {2}, Left: {3}. Top: {4}, ",
                screen.Bounds, Width, Height, Left, Top);
        }

        /// <summary>
        /// In mouse mode a null background lets WPF skip hit-testing on the empty area. In any
        /// other mode the near-transparent brush makes the whole surface hit-testable, so ink input
        /// can be captured.
        /// </summary>
        private void SetBackground(OperationMode mode)
        {
            if (mode == OperationMode.Mouse)
            {
                this.Background = null;
            }
            else
            {
                this.Background = SIMILAR_TRANSPARENT;
            }
        }

        /// <summary>
        /// Handles a pointer update only when it targets this file and the selected page. Each
        /// sender has at most one pointer, matched by `OwnerId`, which is created on first use and
        /// moved on later updates.
        /// </summary>
        private void LaserPointerEventListener_PlaceLaserPointerNotificationReceived(object sender, PlaceLaserPointerNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {


                if (AppShareNoteFileVM == null)
                {
                    return;
                }
                var page = AppShareNoteFileVM.SelectedPage.SelectedItem;
                if (page == null)
                {
                    return;
                }
                if (page.InkViewModel == null)
                {
                    return;
                }
                if (e.FileId != AppShareNoteFileVM.File.FileGuid || e.PageId != page.Page.PageGuid)
                {
                    return;
                }
                var laserPointers = page.InkViewModel.LaserPointers;
                var laserPointer = laserPointers.FirstOrDefault(l => (l as LaserPointerViewModel).OwnerId == e.SenderId);

                // The pointer keeps a constant on-screen size by dividing by the page zoom.
                // Example: at `Scale` 2, size is 30 / 2 = 15, font 6, and the box is centred by
                // subtracting 7.5 from X and Y.
                double Scale = page.Scale;

                // Both coordinates are multiplied by `LinphoneScaleX`; no separate Y factor is
                // used. The incoming event's position is modified in place.
                e.Position.Y *= AppShareNoteFileVM.File.CurrentShareNote.LinphoneScaleX;
                e.Position.X *= AppShareNoteFileVM.File.CurrentShareNote.LinphoneScaleX;
                double size = 30 / Scale;
                if (laserPointer == null)
                {
                    laserPointer = new LaserPointerViewModel()
                    {
                        OwnerId = e.SenderId,
                        OwnerDisplayName = LaserPointerEventListener.GetParticipantDisplayName(e.SenderId),
                        Top = e.Position.Y - size * 0.5,
                        Left = e.Position.X - size * 0.5,
                        Width = size,
                        Height = size,
                        FontSize = size * 0.4,
                        ShowDisplayName = Settings.Default.LaserPointerNameTag
                    };

                    laserPointers.Add(laserPointer);
                }
                else
                {
                    laserPointer.Height = laserPointer.Width = size;
                    laserPointer.Left = e.Position.X - size * 0.5;
                    laserPointer.Top = e.Position.Y - size * 0.5;
                    laserPointer.FontSize = size * 0.4;
                }
            }));
        }

        /// <summary>
        /// Removes the sender's pointer from the selected page, if present. The file check uses the
        /// selected page's own `File` rather than `AppShareNoteFileVM.File`.
        /// </summary>
        private void LaserPointerEventListener_StopLaserPointerNotificationReceived(object sender, StopLaserPointerNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {

                if (AppShareNoteFileVM == null)
                {
                    return;
                }
                var page = AppShareNoteFileVM.SelectedPage.SelectedItem;
                if (page == null)
                {
                    return;
                }
                if (page.InkViewModel == null)
                {
                    return;
                }
                if (e.FileId != AppShareNoteFileVM.SelectedPage.SelectedItem.File.FileGuid || e.PageId != page.Page.PageGuid)
                {
                    return;
                }
                var laserPointers = page.InkViewModel.LaserPointers;
                var laserPointer = laserPointers.FirstOrDefault(l => (l as LaserPointerViewModel).OwnerId == e.SenderId);
                if (laserPointer != null)
                {
                    laserPointers.Remove(laserPointer);
                }

            }));

        }


        /// <summary>
        /// Disposes the file view model first, then detaches both event sources, then disposes the
        /// ink model. Clearing `InkModel` makes any dispatcher callback still queued return early.
        /// </summary>
        protected override void OnDispose()
        {
            App.logger.WarnFormat("AppShareNoteLayerVM, OnDispose, set IsShowToolbar = false");
            AppShareNoteFileVM.Dispose();
            InkModel.PropertyChanged -= InkModel_PropertyChanged;

            LaserPointerEventListener.PlaceLaserPointerNotificationReceived -= LaserPointerEventListener_PlaceLaserPointerNotificationReceived;
            LaserPointerEventListener.StopLaserPointerNotificationReceived -= LaserPointerEventListener_StopLaserPointerNotificationReceived;

            InkModel.Dispose();
            InkModel = null;
            base.OnDispose();
        }

    }
}

/*
 * Base view model for a screen capture window that covers one selected screen. The constructor
 * stores that screen's pixel rectangle and ScreenDpiX. It then derives the window's size and
 * position by dividing the pixel values by that DPI, and finally positions the guide text. Each
 * bindable property raises PropertyChanged only when its value actually changes. The guide text
 * position is computed from Width and Height, so it has to be set after them.
 */
using System.Windows;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.UIFramework;
using MelviNor.Client.ViewModel;

namespace MelviNor.Client.Desktop.Application.ViewModel.Window
{
    abstract class AbstractScreenCaptureWindow : ModelBase
    {
        /// <summary>
        /// Holds the screen's location and size as given, without the DPI division applied to Left,
        /// Top, Width and Height.
        /// </summary>
        internal Rect ScreenRect { get; set; }
        /// <summary>
        /// Only the X DPI is stored, and the vertical values are divided by it too.
        /// </summary>
        internal double ScreenDPI { get; set; }
        public AbstractScreenCaptureWindow(WindowStateModel windowStateModel, ApplicationViewModel selectedScreen)
        {
            this.WindowStateModel = windowStateModel;
            this.ScreenRect = new Rect(selectedScreen.Location, selectedScreen.Size);
            this.ScreenDPI = selectedScreen.ScreenDpiX;
            App.logger.InfoFormat("ascw: ScreenRect: {0}, Dpi: {1}", ScreenRect, selectedScreen.ScreenDpiX);
            // Adjust left/top since window with WindowStyle none will position at zero top left corner
            this.Width = selectedScreen.Size.Width / ScreenDPI;
            this.Height = selectedScreen.Size.Height / ScreenDPI;
            // Example: a 1920x1080 screen at (1920, 0) with ScreenDpiX 1.5 gives Width 1280,
            // Height 720, Left 1280 and Top 0.
            this.Left = selectedScreen.Location.X / ScreenDPI;
            this.Top = selectedScreen.Location.Y / ScreenDPI;
            App.logger.InfoFormat("ascw: Left: {0}, Top: {1}, Width: {2}, Height: {3}", Left, Top, Width, Height);
            // Adjust guide text position to middle of the panel (text width = 500px, text height = 100)
            SetGuideTextPosition();
        }

        private WindowStateModel _WindowStateModel;

        /// <summary>
        /// Gets or sets the <see cref="Model.WindowStateModel"/> for this window.
        /// </summary>
        public WindowStateModel WindowStateModel
        {
            get { return _WindowStateModel; }
            set
            {
                // Assigning the current value again raises no notification.
                if (_WindowStateModel != value)
                {
                    _WindowStateModel = value;
                    OnPropertyChanged("WindowStateModel");
                }
            }
        }

        private double _Width;
        public double Width
        {
            get { return _Width; }
            set
            {
                // Exact double comparison, so the smallest difference counts as a change and
                // raises a notification.
                if (_Width != value)
                {
                    _Width = value;
                    OnPropertyChanged("Width");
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
                    OnPropertyChanged("Height");
                }
            }
        }

        private double _Left;
        public double Left
        {
            get { return _Left; }
            set
            {
                if (_Left != value)
                {
                    _Left = value;
                    OnPropertyChanged("Left");
                }
            }
        }


        private double _Top;
        public double Top
        {
            get { return _Top; }
            set
            {
                if (_Top != value)
                {
                    _Top = value;
                    OnPropertyChanged("Top");
                }
            }
        }

        private double _GuideTextLeft;
        public double GuideTextLeft
        {
            get { return _GuideTextLeft; }
            set
            {
                if (_GuideTextLeft != value)
                {
                    _GuideTextLeft = value;
                    OnPropertyChanged("GuideTextLeft");
                }
            }
        }

        private double _GuideTextTop;
        public double GuideTextTop
        {
            get { return _GuideTextTop; }
            set
            {
                if (_GuideTextTop != value)
                {
                    _GuideTextTop = value;
                    OnPropertyChanged("GuideTextTop");
                }
            }
        }

        /// <summary>
        /// Starts as Visibility.Visible, the enum's default value, until a caller changes it.
        /// </summary>
        private Visibility _GuideTextVisibility;
        public Visibility GuideTextVisibility
        {
            get
            {
                return _GuideTextVisibility;
            }
            set
            {
                if (_GuideTextVisibility != value)
                {
                    _GuideTextVisibility = value;
                    OnPropertyChanged("GuideTextVisibility");
                }
            }
        }

        /// <summary>
        /// Subtracts half of the fixed text box size from the window center. Example: Width 1280
        /// and Height 720 give GuideTextLeft 390 and GuideTextTop 310; called before Width and
        /// Height are set, it would give -250 and -50.
        /// </summary>
        private void SetGuideTextPosition()
        {
            GuideTextLeft = (double)(this.Width / 2) - 250;
            GuideTextTop = (double)(this.Height / 2) - 50;
            App.logger.InfoFormat("SetGuideTextPosition Left: {0}, Top: {1}", GuideTextLeft, GuideTextTop);
        }
    }
}

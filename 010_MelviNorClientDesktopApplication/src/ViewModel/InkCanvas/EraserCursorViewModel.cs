/*
 * Tracks an eraser cursor that follows the mouse over the ink canvas, centered on the pointer.
 * Changing the width, height or mouse position recomputes Left and Top so the cursor's middle sits
 * at MousePosition.
 */
using System.Windows;
using System.Windows.Controls;
using UIFramework = MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel.InkCanvas
{
    public class EraserCursorViewModel : AdornerItemViewModel
    {
        /// <summary>
        /// Kept in this class's own field rather than the base one; every real change also
        /// recenters the cursor.
        /// </summary>
        private double _Width;
        public override double Width
        {
            get { return _Width; }
            set
            {
                if (_Width != value)
                {
                    _Width = value;
                    OnPropertyChanged("Width");

                    UpdateTopLeft();
                }
            }
        }

        private double _Height;
        public override double Height
        {
            get { return _Height; }
            set
            {
                if (_Height != value)
                {
                    _Height = value;
                    OnPropertyChanged("Height");

                    UpdateTopLeft();
                }
            }
        }

        /// <summary>
        /// Starts collapsed, so the cursor is hidden until a caller makes it visible.
        /// </summary>
        private Visibility _Visibility = Visibility.Collapsed;
        public Visibility Visibility
        {
            get { return _Visibility; }
            set
            {
                if (_Visibility != value)
                {
                    _Visibility = value;
                    OnPropertyChanged("Visibility");
                }
            }
        }

        private Point _MousePosition;
        public Point MousePosition
        {
            get { return _MousePosition; }
            set
            {
                if (_MousePosition != value)
                {
                    _MousePosition = value;
                    OnPropertyChanged("MousePosition");

                    UpdateTopLeft();
                }
            }
        }

        /// <summary>
        /// Example: the mouse at (100, 40) with the default 5 by 5 size gives Left 97.5 and Top
        /// 37.5.
        /// </summary>
        private void UpdateTopLeft()
        {
            Left = MousePosition.X - (Width * 0.5);
            Top = MousePosition.Y - (Height * 0.5);
        }

        private bool _IsTapDown;
        public bool IsTapDown
        {
            get { return _IsTapDown; }
            set
            {
                if (_IsTapDown != value)
                {
                    _IsTapDown = value;
                    OnPropertyChanged("IsTapDown");
                }
            }
        }

        private bool isHover;
        /// <summary>
        /// Whether the ink canvas is being hovered over by the mouse.
        /// </summary>
        public bool IsHover
        {
            get { return isHover; }
            set { SetProperty(ref isHover, value, "IsHover"); }
        }

        /// <summary>
        /// The fields are set directly, so no change is raised, and Left and Top stay at zero until
        /// the first size or mouse-position change.
        /// </summary>
        public EraserCursorViewModel()
        {
            _Width = 5;
            _Height = 5;
        }
    }
}

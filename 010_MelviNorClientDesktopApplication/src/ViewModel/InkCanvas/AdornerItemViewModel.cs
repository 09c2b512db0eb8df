/*
 * Abstract base for items drawn over the ink canvas. Each item has a position, a size and a font
 * size that raise a change only when the value differs.
 */
using UIFramework = MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel.InkCanvas
{
    public abstract class AdornerItemViewModel : UIFramework.ModelBase
    {
        private double _Left;
        /// <summary>
        /// Left and Top give the item's top-left corner; EraserCursorViewModel derives them from a
        /// center point.
        /// </summary>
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

        private double _Width;
        /// <summary>
        /// Virtual so derived items can react to size changes; EraserCursorViewModel overrides it
        /// to recenter itself.
        /// </summary>
        public virtual double Width
        {
            get { return _Width; }
            set
            {
                if (_Width != value)
                {
                    _Width = value;
                    OnPropertyChanged("Width");
                }
            }
        }

        private double _Height;
        public virtual double Height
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

        private double fontSize;
        public double FontSize
        {
            get { return fontSize; }
            set
            {
                if (fontSize != value)
                {
                    fontSize = value;
                    OnPropertyChanged("FontSize");
                }
            }
        }

        /// <summary>
        /// Protected, so instances exist only as derived item types.
        /// </summary>
        protected AdornerItemViewModel()
        {
        }
    }
}

/*
 * Holds a toolbar button's display state: its drawing-brush icon, the pen color and size, and
 * whether the pen size is shown. Every setter compares with the stored value and raises a change
 * only when the value differs.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;
using UIFramework = MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel.Button
{
    class ToolbarButtonViewModel : UIFramework.ModelBase
    {
        private object drawingBrushIcon;
        private bool _ShowPenSize;
        private Color _PenColor;
        /// <summary>
        /// PenSize starts at zero and PenColor at the default Color until a caller sets them.
        /// </summary>
        private double _PenSize;

        public ToolbarButtonViewModel()
        {
            // The initial icon is assigned through the UI dispatcher, not in the constructor. It
            // reads the "Mouse" entry of AbstractToolbarViewModel.TOIcons only when the queued
            // work runs, so DrawingBrushIcon is null until then.
            App.Current.Dispatcher.BeginInvoke(new Action(
                () =>
            {
                DrawingBrushIcon = AbstractToolbarViewModel.TOIcons["Mouse"];
            }));
        }

        public object DrawingBrushIcon
        {
            get { return drawingBrushIcon; }
            set
            {
                if (drawingBrushIcon != value)
                {
                    drawingBrushIcon = value;
                    OnPropertyChanged("DrawingBrushIcon");
                }
            }
        }

        public bool ShowPenSize
        {
            get { return _ShowPenSize; }
            set
            {
                if (_ShowPenSize != value)
                {
                    _ShowPenSize = value;
                    OnPropertyChanged("ShowPenSize");
                }
            }
        }

        public Color PenColor
        {
            get { return _PenColor; }
            set
            {
                if (_PenColor != value)
                {
                    _PenColor = value;
                    OnPropertyChanged("PenColor");
                }
            }
        }

        public double PenSize
        {
            get { return _PenSize; }
            set
            {
                if (_PenSize != value)
                {
                    _PenSize = value;
                    OnPropertyChanged("PenSize");
                }
            }
        }
    }
}

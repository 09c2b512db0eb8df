/*
 * Button view model with no checked handling of its own: a RelayButton with a null icon string
 * whose visual is held in DrawingBrushIcon, raising a change only when a different object is set.
 */
using System;

using UIFramework = MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel.Button
{
    class StatelessButtonViewModel : RelayButton
    {
        object _DrawingBrushIcon;
        public StatelessButtonViewModel(string name, object drawingBrushIcon, Action<object> execute, Predicate<object> canExecute = null) :
            base(name, null, execute, canExecute)
        {
            DrawingBrushIcon = drawingBrushIcon;
        }

        public object DrawingBrushIcon
        {
            get { return _DrawingBrushIcon; }
            set
            {
                if (_DrawingBrushIcon != value)
                {
                    _DrawingBrushIcon = value;
                    OnPropertyChanged("DrawingBrushIcon");
                }
            }
        }
    }
}

/*
 * Radio-style button view model whose visual is a drawing-brush object. It passes a null icon
 * string to RelayButton and keeps the visual in DrawingBrushIcon instead.
 */
using System;
using System.Windows;
using UIFramework = MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel.Button
{
    class RadioButtonViewModel : RelayButton
    {
        object _DrawingBrushIcon;
        public RadioButtonViewModel(string name, object drawingBrushIcon, Action<object> execute, Predicate<object> canExecute = null) : 
            base(name, null, execute, canExecute)
        {
            DrawingBrushIcon = drawingBrushIcon;
        }

        public override bool IsChecked
        {
            get { return isChecked; }
            set
            {
                // A request to uncheck is turned into checked, so a click or binding can select
                // the button but never clear it.
                if (value == false)
                    value = !value;
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Bypasses the setter's rule so code can uncheck the button; it notifies even when the
        /// value is unchanged.
        /// </summary>
        public void SetIsChecked(bool value)
        {
            isChecked = value;
            OnPropertyChanged("IsChecked");
        }

        public object DrawingBrushIcon
        {
            get { return _DrawingBrushIcon; }
            set
            {
                if (_DrawingBrushIcon != value)
                {
                    _DrawingBrushIcon = value;
                    // Raised only when a different object is assigned.
                    OnPropertyChanged("DrawingBrushIcon");
                }
            }
        }
    }
}

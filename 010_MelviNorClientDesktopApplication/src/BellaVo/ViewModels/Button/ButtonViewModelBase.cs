/*
 * Holds bindable button state for WPF views. Each property setter stores its value and raises a
 * change notification carrying the property's name, so bound controls refresh. Derived classes
 * supply the button's command by overriding ClickCommand, and IsHitTestVisible asks that command
 * whether it can run.
 */
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.UIFramework;

namespace BellaVo.ViewModels.Button
{
    public class ButtonViewModelBase : ModelBase
    {
        private string _buttonImage;
        private bool _buttonEnable = true;
        private string _ContentText;
        private bool _IsButtonModeOn;

        private Visibility _visibility;
        /// <summary>
        /// Derived classes can keep their command instance here and return it from their
        /// ClickCommand override.
        /// </summary>
        protected RelayCommand _clickCommand;

        public string ButtonImage
        {
            get => _buttonImage;
            set
            {
                // Returning early on an equal value avoids a notification, and a view refresh,
                // when nothing changed.
                if (_buttonImage == value)
                {
                    return;
                }

                _buttonImage = value;
                OnPropertyChanged("ButtonImage");
            }
        }

        public string ContentText
        {
            get => _ContentText;
            set
            {
                if (_ContentText != value)
                {
                    _ContentText = value;
                    OnPropertyChanged("ContentText");
                }
            }
        }

        public bool ButtonEnable
        {
            get => _buttonEnable;
            set
            {
                // This setter has no equality check, so assigning the current value again still
                // notifies bound views.
                _buttonEnable = value;
                OnPropertyChanged("ButtonEnable");
            }
        }

        public bool IsButtonModeOn
        {
            get => _IsButtonModeOn;
            set
            {
                if (_IsButtonModeOn != value)
                {
                    _IsButtonModeOn = value;
                    OnPropertyChanged("IsButtonModeOn");
                }
            }
        }

        public Visibility Visibility
        {
            get => _visibility;
            set
            {
                if (_visibility == value)
                {
                    return;
                }

                _visibility = value;
                OnPropertyChanged("Visibility");

            }
        }

        /// <summary>
        /// The base returns null, so a derived class has to override this before IsHitTestVisible
        /// is read, because that property calls CanExecute on the returned command.
        /// </summary>
        public virtual ICommand ClickCommand => null;
        /// <summary>
        /// This is re-evaluated on every read from the current command's CanExecute(null), but no
        /// change notification is raised for it.
        /// </summary>
        public bool IsHitTestVisible => ClickCommand.CanExecute(null);
    }
}

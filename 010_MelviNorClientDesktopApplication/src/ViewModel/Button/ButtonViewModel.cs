/*
 * Base view model for buttons, holding a name, an icon, and checked and enabled flags. Its lazily
 * built ClickCommand routes to the overridable Click and CanExecute, so a subclass changes
 * behavior by overriding those two methods.
 */
using System;
using System.Windows;
using System.Windows.Input;
using UIFramework = MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel.Button
{
    abstract class ButtonViewModel : UIFramework.ModelBase
    {
        string name;
        public virtual string Name
        {
            get { return name; }
            protected set { name = value; OnPropertyChanged("Name"); }
        }

        string icon;
        public object Icon
        {
            // A null or empty icon is reported as DependencyProperty.UnsetValue, which lets a WPF
            // binding fall back to its FallbackValue or the target's default.
            get { return string.IsNullOrEmpty(icon) ? DependencyProperty.UnsetValue : icon; }
            set
            {
                // Values that are not strings are ignored, with no change and no notification.
                if (value is string)
                {
                    icon = value.ToString();
                    OnPropertyChanged("Icon");
                }
            }
        }

        protected bool isChecked = false;
        public virtual bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        bool isEnabled = true;
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        UIFramework.RelayCommand clickCommand;
        public ICommand ClickCommand
        {
            get
            {
                // Built once and cached; a subclass that does not override Click makes every
                // execution throw NotImplementedException.
                return clickCommand ?? (clickCommand = new UIFramework.RelayCommand(Click, CanExecute));
            }
        }

        protected virtual void Click(object param)
        {
            throw new NotImplementedException("ButtonViewModel#Click");
        }

        protected virtual bool CanExecute(object obj)
        {
            return true;
        }
    }
}

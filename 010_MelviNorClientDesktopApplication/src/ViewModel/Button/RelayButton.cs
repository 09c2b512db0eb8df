/*
 * Button view model that forwards Click and CanExecute to an ICommand, either supplied directly or
 * built from delegates.
 */
using System;
using UIFramework = MelviNor.Client.UIFramework;
using Windows = System.Windows;
using Input = System.Windows.Input;

namespace MelviNor.Client.Desktop.Application.ViewModel.Button
{
    class RelayButton : ButtonViewModel
    {
        private readonly Input.ICommand command;

        private Func<string> getName;
        /// <summary>
        /// With a name getter, Name is recomputed on every read. Each CultureChanged raises a Name
        /// change, so bindings pick up the localized text.
        /// </summary>
        public RelayButton(Func<string> getName, Input.ICommand command)
        {
            this.getName = getName;
            this.command = command;

            App.Resource.CultureChanged += (s, e) => OnPropertyChanged("Name");
        }

        public override string Name
        {
            get
            {
                if (getName == null)
                {
                    return base.Name;
                }
                return getName();
            }
        }

        /// <summary>
        /// Stores a fixed name and icon and wraps execute and canExecute in a RelayCommand; Name
        /// then falls back to the stored base name.
        /// </summary>
        public RelayButton(string name, string icon, Action<object> execute, Predicate<object> canExecute = null)
        {
            base.Name = name;
            this.Icon = icon;
            command = new UIFramework.RelayCommand(execute, canExecute);
        }

        protected override void Click(object param)
        {
            command.Execute(param);
        }

        protected override bool CanExecute(object obj)
        {
            return command.CanExecute(obj);
        }
    }
}

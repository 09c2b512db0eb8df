/*
 * Backs the screen where a user picks between user login and guest login for a server. Two lazily
 * created commands each raise a matching event and leave the navigation to whoever subscribes.
 * MeetingKeyLoginArgs records that the flow came from this selection screen and whether the tenant
 * matches the saved credentials.
 */
using System;
using System.Windows.Input;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel.State
{
    public class MeetingKeyLoginArgs
    {
        public bool FromUserTypeSelection { get; set; }

        public bool SameTenantWithSaveCredentials { get; set; }
    }

    internal class LoginUserTypeSelectionStateViewModel : BaseMainViewModel
    {
        RelayCommand goToUserLoginScreenCommand;
        RelayCommand goToGuestLoginScreenCommand;

        /// <summary>
        /// sameTenant defaults to true. The args object is built once here, and its private setter
        /// keeps it tied to the constructor values.
        /// </summary>
        public LoginUserTypeSelectionStateViewModel(string server, bool sameTenant = true)
        {
            ServerName = server;
            this.MeetingKeyLoginArgs = new MeetingKeyLoginArgs() { FromUserTypeSelection = true, SameTenantWithSaveCredentials = sameTenant };
        }

        public event EventHandler GotoUserLoginClicked;

        public event EventHandler GotoGuestLoginClicked;

        public string ServerName { get; set; }

        public MeetingKeyLoginArgs MeetingKeyLoginArgs { get; private set; }

        public ICommand GoToUserLoginScreenCommand
        {
            get
            {
                if (goToUserLoginScreenCommand == null)
                {
                    // Created on first read and reused afterwards. Its action raises
                    // GotoUserLoginClicked through EventHandlerHelper with this view model as
                    // sender.
                    goToUserLoginScreenCommand = new RelayCommand(p => MelviNor.Client.Utilities.EventHandlerHelper.RaiseEvent(GotoUserLoginClicked, this));
                }

                return goToUserLoginScreenCommand;
            }
        }

        public ICommand GoToGuestLoginScreenCommand
        {
            get
            {
                if (goToGuestLoginScreenCommand == null)
                {
                    // Same pattern as the user command, raising GotoGuestLoginClicked instead.
                    goToGuestLoginScreenCommand = new RelayCommand(p => MelviNor.Client.Utilities.EventHandlerHelper.RaiseEvent(GotoGuestLoginClicked, this));
                }

                return goToGuestLoginScreenCommand;
            }
        }
    }
}

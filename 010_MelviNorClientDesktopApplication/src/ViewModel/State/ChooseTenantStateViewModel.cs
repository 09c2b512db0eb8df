using System;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel.State
{
    /// <summary>
    /// The screen where the user names the server (tenant) to sign in to, typed or picked from the
    /// servers used before. A server is taken only when it answers; it is then saved, put first in
    /// the history and reported through TenantChosen.
    /// </summary>
    class ChooseTenantStateViewModel : BaseMainViewModel
    {
        private readonly Repository repository;
        private string serverName;
        private bool isExecuting;
        private RelayCommand chooseTenantCommand;
        private RelayCommand gotoGuestLoginCommand;

        public event EventHandler<string> TenantChosen;
        public event EventHandler GotoGuestLoginClicked;

        public ChooseTenantStateViewModel(Repository repository, string serverName = null) : base(false)
        {
            Title = Strings.WindowTitle_ChooseTenant;
            this.repository = repository;
            PrepareTenantHistoryList();
            this.serverName = serverName;
        }

        public string ServerName
        {
            get { return serverName; }
            set { SetProperty(ref serverName, value); }
        }

        public bool IsExecuting
        {
            get { return isExecuting; }
            private set
            {
                if (SetProperty(ref isExecuting, value))
                {
                    // Buttons bound to the commands re-evaluate CanExecute at once, so they are
                    // disabled while a server is checked.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// The parameter, when it is a server name (a history entry), is taken as the server.
        /// </summary>
        public ICommand ChooseTenantCommand
        {
            get
            {
                return chooseTenantCommand ?? (chooseTenantCommand = new RelayCommand(async p =>
                {
                    // A history entry given as the parameter replaces whatever was typed.
                    if (p is string)
                    {
                        ServerName = (string)p;
                    }

                    string server = ServerName.Trim();
                    IsExecuting = true;
                    try
                    {
                        // Cleared before checking, so a response from an earlier server cannot
                        // remain once this one is set.
                        repository.VerifyServerResponse = null;
                        repository.SetServer(server);
                        await repository.VerifyServer();
                    }
                    catch (Exception ex)
                    {
                        App.logger.ErrorFormat("ChooseTenantVM: server {0} did not answer: {1}", server, ex.Message);
                        repository.VerifyServerResponse = null;
                        // The error dialog is awaited inside catch, before finally runs, so the
                        // commands stay disabled until the dialog is closed.
                        await TOErrorDialog.ShowError(Title, Strings.InvalidServerName_Or_NetworkProblem);
                        return;
                    }
                    finally
                    {
                        IsExecuting = false;
                    }

                    // The server is saved and put in the history only after it has answered; a
                    // failed name is never stored.
                    Settings.Default.ServerName = server;
                    AddTenantToHistoryList(server);
                    App.SaveSettings();
                    // Raised last, once the settings are saved.
                    EventHandlerHelper.RaiseEvent(TenantChosen, this, server);
                }, p => !IsExecuting && (p is string || !string.IsNullOrWhiteSpace(ServerName))));
            }
        }

        public ICommand GotoGuestLoginCommand
        {
            get
            {
                return gotoGuestLoginCommand ?? (gotoGuestLoginCommand = new RelayCommand(p =>
                {
                    EventHandlerHelper.RaiseEvent(GotoGuestLoginClicked, this);
                }, p => !IsExecuting));
            }
        }
    }
}

/*
 * Builds the main window title from Title and a format string, controls main menu visibility, and
 * keeps a tenant history list that mirrors the user settings collection. PrepareTenantHistoryList
 * copies the saved settings into the bindable TenantHistoryList. AddTenantToHistoryList and the
 * remove command change the settings collection and save it. AddTenantToHistoryList changes only
 * the settings, so the bindable list shows its changes after the next PrepareTenantHistoryList.
 * Failures while reading or saving the settings are logged through App.logger and swallowed.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal abstract class BaseMainViewModel : ModelBase
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public const string DEFALULT_TITLE_FORMATER = "{0} - MelviNor";
        public const string NONE_TITLE_FORMATER = "";
        public const string BIGPAG_MEETING_TITLE = "MeetingClient";
        private string title;
        public string Title
        {
            get { return this.title; }
            set
            {
                // DispayWindowTitle is computed from Title, so bindings to it are told to re-read
                // it as well.
                SetProperty(ref this.title, value, "Title");
                this.OnPropertyChanged("DispayWindowTitle");
            }
        }

        private string titleFormater = DEFALULT_TITLE_FORMATER;
        public string TitleFormater
        {
            get
            {
                return this.titleFormater;
            }
            set
            {
                // The value is stored directly and the change is raised on every set, even when
                // the value is the same.
                this.titleFormater = value;
                this.OnPropertyChanged("DispayWindowTitle");
            }
        }
        public string DispayWindowTitle
        {
            get
            {
                // An empty formatter yields the fixed title; otherwise Title is put into the
                // format, e.g. "{0} - MelviNor" with "Meetings" gives "Meetings - MelviNor".
                if (string.IsNullOrEmpty(this.TitleFormater))
                    return BIGPAG_MEETING_TITLE;
                else
                    return string.Format(this.TitleFormater, this.Title);
            }
        }

        private bool isMainMenuVisible = true;
        public bool IsMainMenuVisible
        {
            get { return this.isMainMenuVisible; }
            set
            {
                this.isMainMenuVisible = value;
                OnPropertyChanged("IsMainMenuVisible");
            }
        }

        /// <summary>
        /// Stays null until PrepareTenantHistoryList runs; the remove command reads it without a
        /// null check.
        /// </summary>
        private ObservableCollection<string> _tenantHistoryList;
        public ObservableCollection<string> TenantHistoryList
        {
            get { return _tenantHistoryList; }
            set
            {
                SetProperty(ref _tenantHistoryList, value, "TenantHistoryList");
            }
        }

        private RelayCommand removeTenantFromListCommand;

        public ICommand RemoveTenantFromListCommand
        {
            get
            {
                // Built on first read and then cached, so every binding shares one command
                // instance.
                return this.removeTenantFromListCommand ??
                    (this.removeTenantFromListCommand = new RelayCommand((p) =>
                    {
                        // Null or non-string parameters are ignored without logging.
                        if (p == null)
                            return;
                        if (p is string == false)
                            return;
                        try
                        {
                            string removedTenant = (string)p;
                            // The settings are changed and saved only when the entry was in the
                            // bindable list and the settings collection exists; && stops at the
                            // first false.
                            if (this.TenantHistoryList.Remove(removedTenant)
                                && Settings.Default.TenantHistoryList != null)
                            {
                                Settings.Default.TenantHistoryList.Remove(removedTenant);
                                App.SaveSettings();
                            }
                        }
                        catch (Exception ex)
                        {
                            App.logger.ErrorFormat("Failed to remove tenant in user.config history list. \r\n\t\t\t {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
                        }

                    }));
            }
        }


        public AutoSendCrashLogModel AutoCrashLogSendModel { get; set; }

        public BaseMainViewModel()
        { }

        public BaseMainViewModel(bool isMainMenuVisible)
        {
            this.IsMainMenuVisible = isMainMenuVisible;
        }

        /// <summary>
        /// The crash log model is disposed before the base cleanup runs.
        /// </summary>
        protected override void OnDispose()
        {
            if (object.ReferenceEquals(this.AutoCrashLogSendModel, null) == false)
            {
                this.AutoCrashLogSendModel.Dispose();
            }
            base.OnDispose();
        }



        internal void PrepareTenantHistoryList()
        {
            try
            {
                // A new collection replaces the old one, and SetProperty notifies bindings of the
                // swap.
                this.TenantHistoryList = new ObservableCollection<string>();
                if (Settings.Default.TenantHistoryList == null)
                {
                    // A missing settings collection is replaced by an empty one so that later adds
                    // have a target; the bindable list stays empty.
                    Settings.Default.TenantHistoryList = new StringCollection();
                }
                else
                {
                    foreach (string tenant in Settings.Default.TenantHistoryList)
                    {
                        this.TenantHistoryList.Add(tenant);
                    }
                }
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Failed to prepare list for Tenant History: {0} \r\n {1}", ex.Message, ex.StackTrace);
            }
        }

        internal void AddTenantToHistoryList(string serverName)
        {
            try
            {
                if (Settings.Default.TenantHistoryList == null)
                {
                    Settings.Default.TenantHistoryList = new StringCollection();
                }
               
                // History is capped at 10 entries, with the most recent entry at index 0.
                int length = 10;
                int index = Settings.Default.TenantHistoryList.IndexOf(serverName);
                // An entry that is already first is left alone and nothing is saved. Example with
                // a full list: a new name drops index 9 and is inserted at 0, so the count stays
                // 10. Example with an existing entry: [a,b,c] plus c finds index 2, removes it and
                // gives [c,a,b].
                if (index == 0)
                {
                    return;
                }
                else if (index < 0 && Settings.Default.TenantHistoryList.Count == length)
                {
                    Settings.Default.TenantHistoryList.RemoveAt(length - 1);
                }
                else if (index > 0)
                {
                    Settings.Default.TenantHistoryList.RemoveAt(index);
                }
                Settings.Default.TenantHistoryList.Insert(0, serverName);
                App.SaveSettings();
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Failed to get Tenant History List in user.config: \r\n\t\t\t {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
            }
        }

    }
}

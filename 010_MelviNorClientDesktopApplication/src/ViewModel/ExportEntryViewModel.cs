/*
 * Wraps a single DownloadEntry as a bindable item for the view, with cached commands for its
 * buttons. Cancel forwards to the entry, Delete only raises the Deleted event for whoever owns the
 * item to act on, and Pause has an empty body.
 */
using System;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    using Utilities = MelviNor.Client.Utilities;
    internal class ExportEntryViewModel : ModelBase, MelviNor.Client.Utilities.IDeletable
    {

        DownloadEntry downloadEntry;
        public DownloadEntry DownloadEntry
        {
            get { return downloadEntry; }
            set
            {
                SetProperty(ref downloadEntry, value);
            }
        }

        public event EventHandler Deleted;


        RelayCommand cancelCommand;
        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(p =>
                {
                    // DownloadEntry must be set before this runs; the parameterless constructor
                    // leaves it null.
                    DownloadEntry.Cancel();
                }));
            }
        }

        RelayCommand deleteCommand;
        public System.Windows.Input.ICommand DeleteCommand
        {
            get
            {
                return deleteCommand ?? (deleteCommand = new RelayCommand(p =>
                {
                    // The item does not remove itself; handlers attached to Deleted receive this
                    // instance as the sender.
                    Utilities.EventHandlerHelper.RaiseEvent(Deleted, this);
                }));
            }
        }

        RelayCommand pauseCommand;
        public System.Windows.Input.ICommand PauseCommand
        {
            get
            {
                return pauseCommand ?? (pauseCommand = new RelayCommand(p =>
                {
                }));
            }
        }

        public ExportEntryViewModel()
        {
        }

        public ExportEntryViewModel(DownloadEntry downloadEntry)
        {
            DownloadEntry = downloadEntry;
        }
    }
}

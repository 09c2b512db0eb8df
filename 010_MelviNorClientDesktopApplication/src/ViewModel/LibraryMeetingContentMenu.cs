using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// A library menu with the documents and reference files of one meeting; a file opens with
    /// the notes of that meeting.
    /// </summary>
    internal class LibraryMeetingContentMenu : ModelBase, ILibraryMenu
    {
        private readonly Appointment appointment;
        private readonly ILibraryControl libraryControl;
        private RelayCommand viewCommand;

        public LibraryMeetingContentMenu(Appointment appointment, ILibraryControl libraryControl)
        {
            this.appointment = appointment;
            this.libraryControl = libraryControl;
            Files = new ObservableCollection<SelectableFileViewModel>();
            ReferenceFiles = new ObservableCollection<SelectableFileViewModel>();
        }

        public Guid MeetingId
        {
            get { return appointment.MeetingId; }
        }

        public string Title
        {
            get { return appointment.MeetingTitle; }
        }

        public ObservableCollection<SelectableFileViewModel> Files { get; private set; }

        public ObservableCollection<SelectableFileViewModel> ReferenceFiles { get; private set; }

        /// <summary>
        /// Opens the file given as parameter.
        /// </summary>
        public ICommand ViewCommand
        {
            get
            {
                // The command is built on first use and reused afterwards.
                return viewCommand ?? (viewCommand = new RelayCommand(p =>
                {
                    // The can-execute check below lets only a SelectableFileViewModel through.
                    var file = ((SelectableFileViewModel)p).File;
                    // The file opens with this meeting as its source, so the viewer is tied to
                    // this meeting and its appointment.
                    libraryControl.ViewContent(new ViewContentArgs(file, ContentFrom.MeetingContentFiles)
                    {
                        SourceMeeting = MeetingId.ToString(),
                        MeetingTitle = appointment.MeetingTitle,
                        MeetingStatus = appointment.Status,
                        Appointment = appointment
                    });
                }, p => p is SelectableFileViewModel));
            }
        }

        /// <summary>
        /// Lists the meeting's files again.
        /// </summary>
        public void OnActive()
        {
            // Both lists are emptied and refilled on every activation, so they follow the
            // appointment's current files. ToList enumerates a snapshot rather than the live
            // collection.
            Files.Clear();
            foreach (var file in appointment.Files.ToList())
            {
                // Entries come from the library control keyed by file and meeting, not built here.
                Files.Add(libraryControl.GetOrCreateSelectableFileViewModel(file, MeetingId));
            }

            ReferenceFiles.Clear();
            foreach (var file in appointment.ReferenceFiles.ToList())
            {
                ReferenceFiles.Add(libraryControl.GetOrCreateSelectableFileViewModel(file, MeetingId));
            }
        }
    }
}

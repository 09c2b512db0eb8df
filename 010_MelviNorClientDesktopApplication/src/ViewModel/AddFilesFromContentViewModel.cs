using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The panel that adds library files to a meeting or a room: the library in add-file mode,
    /// where the files already there come ticked and locked. Done hands the files newly ticked to
    /// the screen that opened the panel.
    /// </summary>
    internal class AddFilesFromContentViewModel : ModelBase
    {
        private readonly Action<IEnumerable<SelectableFileViewModel>> selectFiles;
        private bool isVisible;
        private string addFilePanelTitle = Strings.DialogTitle_SelectMeetingFileFromLibrary_Document;
        private RelayCommand doneCommand;
        private RelayCommand cancelCommand;

        public AddFilesFromContentViewModel(Repository repository, Action<IEnumerable<SelectableFileViewModel>> selectFiles)
        {
            this.selectFiles = selectFiles;
            LibraryViewModel = new LibraryViewModel(repository, true);
        }

        public LibraryViewModel LibraryViewModel { get; private set; }

        /// <summary>
        /// The meeting the files are added to, when there is one.
        /// </summary>
        public Guid? MeetingId { get; private set; }

        public bool IsVisible
        {
            get { return isVisible; }
            set { SetProperty(ref isVisible, value); }
        }

        public string AddFilePanelTitle
        {
            get { return addFilePanelTitle; }
            set { SetProperty(ref addFilePanelTitle, value); }
        }

        public ICommand DoneCommand
        {
            get
            {
                return doneCommand ?? (doneCommand = new RelayCommand(p =>
                {
                    var files = LibraryViewModel.GetNewlySelectedFiles().ToList();
                    IsVisible = false;
                    selectFiles(files);
                    LibraryViewModel.UpdateContentList();
                }));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(p =>
                {
                    IsVisible = false;
                    LibraryViewModel.UpdateContentList();
                }));
            }
        }

        /// <summary>
        /// Starts the picker again over the files the meeting or room already has; with
        /// lockExistingFiles those come ticked and cannot be unticked.
        /// </summary>
        public void ResetFile(IEnumerable<FileBase> existingFiles, bool lockExistingFiles, Guid? meetingId = null)
        {
            MeetingId = meetingId;
            if (lockExistingFiles)
            {
                LibraryViewModel.LockFiles(existingFiles);
            }
            else
            {
                LibraryViewModel.Reset();
            }
        }

        protected override void OnDispose()
        {
            LibraryViewModel.Dispose();
            base.OnDispose();
        }
    }
}

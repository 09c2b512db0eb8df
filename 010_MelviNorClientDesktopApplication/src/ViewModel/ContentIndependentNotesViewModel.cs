/*
 * A library view model for standalone notes. Its create command records where the click came from,
 * asks the user for a name in a dialog, creates the note through the API service, adds its first
 * page, and then adds the resulting file to the list. Activation drops the previous search state
 * and the listed files. Searching goes to the base class with the Notes category.
 */
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using System;
using System.Windows;
using DesktopApplicationStrings = MelviNor.Client.Desktop.Application.Resources.Strings;
using System.Windows.Input;
using System.Windows.Media;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class ContentIndependentNotesViewModel : ContentAbstractFilesViewModel, ILibraryMenu
    {
        public override string Title => "ホワイトボード";
        public override void OnActive()
        {
            // Activation resets the cached search state and empties the list, so the next search
            // starts from nothing.
            latestSearchState = null;
            this.files.Clear();
        }
        public ContentIndependentNotesViewModel(IRepository repository, ILibraryControl libraryControl) : base(repository, libraryControl)
        {
        }
        RelayCommand _CreateCommand;
        public ICommand CreateCommand
        {
            get
            {
                if (_CreateCommand == null)
                {
                    // The command parameter is read as an object array: item 0 is the originating
                    // element and item 1 is the clicked visual. The origin computed from them is
                    // stored before note creation starts.
                    _CreateCommand = new RelayCommand((p) =>
                    {
                        object[] parameters = p as object[];
                        FrameworkElement origin = parameters[0] as FrameworkElement;
                        Visual clickPosition = parameters[1] as Visual;
                        this.ContentOrigin = this.GetOrigin(origin, clickPosition);
                        this.CreateIndependentNote();
                    });
                }
                return _CreateCommand;
            }
        }

        /// <summary>
        /// The steps run in order: name dialog, note creation, first page. A cancel, or an error
        /// from either API call, stops the sequence, and errors show a message dialog. The file
        /// reaches the list only after both calls succeed.
        /// </summary>
        private async void CreateIndependentNote()
        {
            var inputOption = new InputOption
            {
                InputTitle = DesktopApplicationStrings.NotesEdit_InputNoteName
            };

            TOWindow window = System.Windows.Application.Current.MainWindow as TOWindow;
            InputDialog inputDialog = new InputDialog(window, inputOption);
            var result = await DialogManager.ShowMessageAsync(window, inputDialog);

            if (result != MessageDialogResult.Affirmative)
            {
                return;
            }
            // The dialog writes the entered name into the same option object, so the text is read
            // from it after an affirmative result.
            var newNoteName = inputOption.InputText;
            var noteMetaResult = await this.repository.ApiService.CreateNote(newNoteName);
            if (noteMetaResult.HasError)
            {
                await DialogManager.ShowMessageAsync(Strings.Note_CreateFailed, MessageDialogStyle.Affirmative);
                return;
            }
            string newNoteId = noteMetaResult.Result.NoteId;
            // The new note gets one page, with both optional arguments null, before it is listed.
            var createPageResult = await this.repository.ApiService.AddNotePage(newNoteId, null, null);
            if (createPageResult.HasError)
            {
                await DialogManager.ShowMessageAsync(Strings.Create_NotePage_ErrorMessage, MessageDialogStyle.Affirmative);
                return;
            }
            // Name and owner are set on the returned metadata before conversion, and the owner
            // comes from the current profile ID.
            noteMetaResult.Result.Name = newNoteName;
            noteMetaResult.Result.OwnerId = this.repository.ProfileModel.UserProfile.ID.ToString();
            // UserID must be a GUID string, because the Guid constructor throws on any other
            // format.
            NoteFile noteFile = NoteFile.FromMeta(noteMetaResult.Result, new Guid(this.repository.ApiService.UserID));
            this.AddFile(noteFile, false);
        }
        public override void Search(string keyword, DateTime? startTime = null, DateTime? endTime = null)
        {
            this.Search(keyword, FileCategory.Notes, startTime, endTime);
        }
    }
}

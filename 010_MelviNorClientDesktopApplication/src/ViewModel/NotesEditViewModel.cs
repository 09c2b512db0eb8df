/*
 * Manages the notes attached to one file. It loads them through the repository's API service and
 * shows them in a collection view sorted by upload time and filtered by search. Create, rename and
 * delete each go through an input or confirmation dialog before the API call, and Notes is updated
 * only after the call succeeds. The constructor builds the collection on the dispatcher and starts
 * the first load, and each search event replaces the view's filter. When the selected note is
 * renamed, the new name is also copied to the file's current private or share note, chosen by the
 * note type given at construction.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.Desktop.Application.ViewModel.Control;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class NotesEditViewModel : ModelBase
	{
		private readonly Model.Repository.IRepository repo;
		private readonly FileBase orignalFile;
		/// <summary>
		/// Backing field for SelectedNote; rename, copy and delete act on it, and their CanExecute
		/// checks whether it is null.
		/// </summary>
		private NoteFile selectedNote;

		private RelayCommand _CreateCommand;
		private RelayCommand _RenameCommand;
		private RelayCommand _CopyCommand;
		private RelayCommand _DeleteCommand;
		/// <summary>
		/// Newest uploads first; LoadNotes adds this to the view's sort descriptions.
		/// </summary>
		private SortDescription dateSortDescription = new SortDescription("UploadAt", ListSortDirection.Descending);

		/// <summary>
		/// Picks which of the parent file's current notes, private or share, takes the new name
		/// after the selected note is renamed.
		/// </summary>
		private readonly NoteType editNoteType;

		public SearchControlViewModel NoteSearchControlViewModel { get; private set; }

		public ListCollectionView NoteCollectionView { get; private set; }

		public ObservableCollection<NoteFile> Notes { get; set; }

		public NoteFile SelectedNote
		{
			get
			{
				return this.selectedNote;
			}
			set
			{
				if (this.selectedNote != value)
				{
					this.selectedNote = value;
					this.OnPropertyChanged("SelectedNote");
					// Makes WPF re-run CanExecute at once, so rename, copy and delete turn on or
					// off as soon as the selection changes.
					System.Windows.Application.Current.Dispatcher.Invoke(CommandManager.InvalidateRequerySuggested);
				}
			}
		}

		public ICommand CreateCommand
		{
			get
			{
				if (_CreateCommand == null)
				{
					_CreateCommand = new RelayCommand(p => CreatNote());
				}
				return _CreateCommand;
			}
		}

		public ICommand RenameCommand
		{
			get
			{
				if (_RenameCommand == null)
				{
					_RenameCommand = new RelayCommand(p => RenameNote(), p => SelectedNote != null);
				}
				return _RenameCommand;
			}
		}

		public ICommand CopyCommand
		{
			get
			{
				if (_CopyCommand == null)
				{
					_CopyCommand = new RelayCommand(p => CopyNote(), p => SelectedNote != null);
				}
				return _CopyCommand;
			}
		}

		public ICommand DeleteCommand
		{
			get
			{
				if (_DeleteCommand == null)
				{
					_DeleteCommand = new RelayCommand(p => DeleteNote(), p => SelectedNote != null);
				}
				return _DeleteCommand;
			}
		}

		public NotesEditViewModel(Model.Repository.IRepository repo, FileBase file, bool isEditable = true, NoteType editNoteType = NoteType.Share)
		{
			this.repo = repo;
			this.orignalFile = file;
			this.IsEditable = isEditable;
			this.editNoteType = editNoteType;

			// The search control allows dates from 1 Jan 2000 to ten years after today, and
			// auto-searches once the input reaches three bytes.
			this.NoteSearchControlViewModel = new SearchControlViewModel(true, 
				new DateTime(2000, 1, 1),
				DateTime.Today.AddYears(10),
				minimumBytesToAutoSearch: 3)
			{
				InputMemo = Strings.SEARCH_NOTE
			};

			NoteSearchControlViewModel.SearchExecuted += NoteSearchControlViewModel_SearchExecuted;

			// The collection, its default view and the first load are built through the dispatcher
			// at DataBind priority. The lock object lets Notes be changed off the UI thread. Bound
			// controls share this default view, so they share its filter and sort.
			this.GetDispatcher().Invoke(() =>
			{
				this.Notes = new ObservableCollection<NoteFile>();
				BindingOperations.EnableCollectionSynchronization(this.Notes, new object());
				this.NoteCollectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(this.Notes);

				// LoadNotes is async void, so the constructor returns before the notes arrive, and
				// the list starts empty.
				LoadNotes();
			}, DispatcherPriority.DataBind);
		}

		protected override void OnDispose()
		{
			base.OnDispose();

			// Unsubscribing stops the search control from calling into this view model after
			// disposal.
			NoteSearchControlViewModel.SearchExecuted -= NoteSearchControlViewModel_SearchExecuted;
		}

		private void NoteSearchControlViewModel_SearchExecuted(object sender, SearchInfo e)
		{
			// Each search replaces the filter. A term takes priority, and the dates are then
			// ignored. For example, the term "Plan" keeps only names containing "Plan",
			// case-sensitive. With no term, the date bounds are inclusive. A start of 1 March with
			// no end keeps notes uploaded on or after 1 March.
			NoteCollectionView.Filter = note =>
			{
				if (string.IsNullOrEmpty(e.Term) && !e.StartTime.HasValue && !e.EndTime.HasValue)
				{
					return true;
				}
				// Items that are not NoteFile are never hidden.
				if (!(note is NoteFile fileNote))
				{
					return true;
				}
				if (!string.IsNullOrEmpty(e.Term))
				{
					return fileNote.FileName.IndexOf(e.Term) >= 0;
				}
				if (e.StartTime.HasValue && e.EndTime.HasValue)
				{
					return fileNote.UploadAt >= e.StartTime.Value && fileNote.UploadAt <= e.EndTime.Value;
				}
				if (e.StartTime.HasValue)
				{
					return fileNote.UploadAt >= e.StartTime.Value;
				}
				return !e.EndTime.HasValue || fileNote.UploadAt <= e.EndTime.Value;
			};

			NoteCollectionView.Refresh();
		}

		/// <summary>
		/// Returns null after showing an error message when the API call fails. Callers check for
		/// null and leave Notes unchanged. An empty list means there are no notes.
		/// </summary>
		private async Task<IEnumerable<NoteFile>> FetchAllNotes()
		{
			var files = new List<NoteFile>();

			AsyncResult<IEnumerable<NoteMeta>> noteResult = await repo.ApiService.GetFileNotes(orignalFile.FileGuid.ToString());
			if (noteResult.HasError)
			{
				await DialogManager.ShowMessageAsync(Strings.NoteListLoadFailed);
				return null;
			}

			// Throws if UserID is not in GUID format. The same user GUID is passed to FromMeta for
			// every note.
			Guid userGuid = new Guid(repo.ApiService.UserID);
			foreach (var item in noteResult.Result)
			{
				NoteFile note = NoteFile.FromMeta(item, userGuid);
				files.Add(note);
			}

			return files;
		}

		private async void LoadNotes()
		{
			var files = await FetchAllNotes();
			if (files == null)
			{
				return;
			}
			// Replaces the whole contents, so reloading never duplicates entries.
			this.Notes.Clear();
			foreach (var item in files)
			{
				this.Notes.Add(item);
			}

			NoteCollectionView.SortDescriptions.Add(dateSortDescription);
			NoteCollectionView.Refresh();
		}

		private async void CreatNote()
		{
			var option = new InputOption
			{
				InputTitle  = Strings.NotesEdit_InputNoteName
			};

			var window = System.Windows.Application.Current.MainWindow as TOWindow;

			var inputDialog = new InputDialog(window, option);
			// Anything but Affirmative, such as a cancel, leaves everything unchanged.
			var result = await DialogManager.ShowMessageAsync(window, inputDialog);
			if (result != MessageDialogResult.Affirmative)
			{
				return;
			}

			var newName = option.InputText;
			var outer = await repo.ApiService.CreateNote(orignalFile.FileGuid.ToString(), newName);
			if (outer.HasError)
			{
				await DialogManager.ShowMessageAsync(Strings.Note_CreateFailed);
				return;
			}
			// After the note is created, the full list is fetched again to get the new note as a
			// NoteFile. Only the entry whose GUID string matches the returned NoteId is added and
			// selected; the other fetched entries are discarded.
			var files = await FetchAllNotes();
			if (files == null)
			{
				return;
			}
			var newFile = files.FirstOrDefault(p => p.FileGuid.ToString() == outer.Result.NoteId);
			Notes.Add(newFile);
			SelectedNote = newFile;
		}

		private async void RenameNote()
		{
			// The name and id are captured before the dialog is awaited, because the selection can
			// change while the dialog is open.
			var originalName = SelectedNote.FileName;
			var noteId = SelectedNote.FileGuid;
			var option = new InputOption
			{
				InputTitle = Strings.NotesEdit_InputNewNoteName,
				InputText = SelectedNote.FileName
			};

			var window = System.Windows.Application.Current.MainWindow as TOWindow;

			var inputDialog = new InputDialog(window, option);
			var result = await DialogManager.ShowMessageAsync(window, inputDialog);
			if (result != MessageDialogResult.Affirmative)
			{
				return;
			}

			var newName = option.InputText;
			// An unchanged name skips the API call.
			if (newName == originalName)
				return;

			var output = await repo.ApiService.UpdateNote(orignalFile.FileGuid.ToString(), noteId.ToString(), newName);
			if (output.HasError)
			{
				await DialogManager.ShowMessageAsync(Strings.NotesEdit_RenameNoteFailed);
				return;
			}

			// The note is looked up by id rather than through SelectedNote, because the selection
			// may have changed during the awaits.
			var toChange = Notes.FirstOrDefault(n => n.FileGuid == noteId);
			if (toChange == null)
			{
				return;
			}

			toChange.FileName = newName;
			// The name is mirrored to orignalFile only if the renamed note is still selected. It
			// goes to the private note when editNoteType is Private and to the share note
			// otherwise.
			if (SelectedNote != null && SelectedNote.FileGuid == noteId)
			{
				if (editNoteType == NoteType.Private)
				{
					orignalFile.CurrentPrivateNote.Name = newName;
				}
				else
				{
					orignalFile.CurrentShareNote.Name = newName;
				}
			}
		}

		private async void CopyNote()
		{
			await DialogManager.ShowMessageAsync("No Copy note rest api");
		}

		private async void DeleteNote()
		{
			MessageDialogResult result = await DialogManager.ShowDialogAsync(string.Format(Strings.NotesEdit_ConfirmDeleteNote, SelectedNote.FileName));
			if (result != MessageDialogResult.Affirmative)
			{
				return;
			}

			Guid noteId = SelectedNote.FileGuid;
			var output = await repo.ApiService.DeleteNote(orignalFile.FileGuid.ToString(), noteId.ToString());
			if (output.HasError)
			{
				await DialogManager.ShowMessageAsync(Strings.NotesEdit_DeleteNoteFailed);
				return;
			}

			// The local entry is removed only after the API succeeds. Clearing the selection
			// disables rename, copy and delete through the SelectedNote setter.
			var toRemove = Notes.Where(p => p.FileGuid == noteId).FirstOrDefault();
			if (toRemove != null)
			{
				Notes.Remove(toRemove);
				SelectedNote = null;
			}
		}


		/// <summary>
		/// Set only by the constructor, where it defaults to true.
		/// </summary>
		public bool IsEditable { get; private set; }
	}
}

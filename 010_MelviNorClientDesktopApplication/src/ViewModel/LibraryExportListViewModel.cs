/*
 * Mirrors the repository's DownloadEntries as ExportEntryViewModel items and turns a selection of
 * library files into plain download entries or note-export entries. TryRequestExport sends chat
 * files straight to a chosen folder. For other files it builds one ExportOption per file and may
 * show an options dialog. It then drops requests whose notes are already being exported and asks
 * for a single file path or a target folder. NeedsClosingConfirmation and OnClosing count
 * unfinished entries so the user can be warned before closing. The repository passed to the
 * constructor is the shared state that every command, callback and export request reads and
 * changes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using log4net;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;
using System;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class LibraryExportListViewModel : ModelBase, ILibraryMenu, IDisposable
    {
        public string Title
        {
            get { return Strings.Content_Export; }
        }

        /// <summary>
        /// Converted view of repository.DownloadEntries; it is set only by the constructor that
        /// takes a repository.
        /// </summary>
        private ConvertedObservableCollection<DownloadEntry, ExportEntryViewModel> exportEntryVMs;

        public ConvertedObservableCollection<DownloadEntry, ExportEntryViewModel> ExportEntryVMs
        {
            get { return exportEntryVMs; }
            set { SetProperty(ref exportEntryVMs, value); }
        }

        private RelayCommand clearCommand;
        private readonly Repository repository;
        private readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public ICommand ClearCommand
        {
            get
            {
                // The command is created on first access and reused. It removes every entry whose
                // status is neither Downloading nor NotStarted, so finished and failed entries go
                // while running and queued ones stay.
                return clearCommand ?? (clearCommand = new RelayCommand(p =>
                {
                    repository.DownloadEntries.Remove((e) => (e.DownloadStatus != DownloadStatusType.Downloading && e.DownloadStatus != DownloadStatusType.NotStarted));
                }));
            }
        }

        public LibraryExportListViewModel(Repository repository)
        {
            this.repository = repository;
            // Each DownloadEntry gets its own view model, whose Deleted event removes that same
            // entry from the repository. The third lambda pairs a view model with its source entry
            // by reference equality.
            this.ExportEntryVMs = new ConvertedObservableCollection<DownloadEntry, ExportEntryViewModel>(repository.DownloadEntries, (m) =>
            {
                var vm = new ExportEntryViewModel(m);
                vm.Deleted += (t, a) => repository.DownloadEntries.Remove(m);
                return vm;
            },
            (source, target) => target.DownloadEntry == source);
        }

        /// <summary>
        /// Leaves repository and ExportEntryVMs null, so members that read them need the
        /// constructor taking a repository.
        /// </summary>
        public LibraryExportListViewModel()
        {
        }

        /// <summary>
        /// Returns true when entries were queued or the whole request was already pending, and null
        /// when the user cancelled the dialog or chose no location. It returns false when an
        /// exception was caught and logged.
        /// </summary>
        public async Task<bool?> TryRequestExport(IEnumerable<SelectableFileViewModel> files)
        {
            var options = new List<ExportOption>();
            try
               {
                // All returns true for an empty selection, so an empty files list also takes this
                // chat path. If a folder is chosen, it adds nothing but still shows the
                // notification and returns true.
                if (files.All(f => f.File.FileType == FileType.Chat))
                {
                    string path;
                    if (FileBase.GetDownloadFolder(out path))
                    {
                        // make it into folder
                        path = path + "\\";
                        foreach (var file in files)
                        {
                            repository.AddDownloadEntry(file.File.Download(repository.ApiService, path));
                        }

                        repository.ShowExportNotification();
                        return true;
                    }

                    return null;
                }

                foreach (var file in files)
                {
                    // The share-note checkbox is offered only for DocumentFile. For other types
                    // with an exportable share note, IncludeShareNote is preset to true with no
                    // option shown, e.g. a NoteFile with HasShareNote and AllowExport gets
                    // IncludeShareNote true and ShowShareNoteOption false.
                    options.Add(new ExportOption()
                    {
                        Name = file.File.FileName,
                        ThumbnailUrl = file.File.ThumbnailUrl,
                        ShowShareNoteOption = file.File is DocumentFile && file.File.HasShareNote && file.File.AllowExport,
                        IncludeShareNote = !(file.File is DocumentFile) && file.File.HasShareNote && file.File.AllowExport,
                        ShowPrivateNoteOption = file.File.HasPrivateNote && file.File.AllowExport,
                        Tag = file,
                        AllowExport = file.File.AllowExport,
                        CanExport = file.File.CanExport
                    });
                }

                // The dialog appears only when an exportable file has notes to choose: a NoteFile
                // with a private note, or a DocumentFile with a private or share note. Otherwise
                // the preset option values are used as they are.
                if (files.Where(f => f.File.AllowExport && ((f.File is NoteFile && f.File.HasPrivateNote) || (f.File is DocumentFile && (f.File.HasPrivateNote || f.File.HasShareNote)))).Count() > 0)
                {
                    var owner = System.Windows.Application.Current.MainWindow as TOWindow;
                    var dialog = new ExportOptionDialog(owner);
                    // The options list is handed over as the same list object, so the later
                    // lookups by Tag read the same ExportOption instances the dialog view model
                    // holds.
                    dialog.DataContext = new ExportOptionDialogViewModel()
                    {
                        Options = options
                    };
                    // Any result other than Affirmative ends the request with null and adds
                    // nothing.
                    var v = await DialogManager.ShowMessageAsync(owner, dialog);
                    if (v != MessageDialogResult.Affirmative)
                    {
                        return null;
                    }
                }
                
                //filter out additional export requests if the download entry with note id to export already exist in the repository
                var exportListItems = ExportEntryVMs.Where((exportFile) => exportFile.DownloadEntry is ExportEntry).Select((exportFile) => exportFile.DownloadEntry as ExportEntry);                                
                // Only exports still in progress count as possible duplicates; completed or
                // errored entries are ignored so the same notes can be exported again.
                exportListItems = exportListItems.Where((exportFile) => (!exportFile.ExportStatus.Equals(ExportStatusType.ExportCompleted)) && (!exportFile.ExportStatus.Equals(ExportStatusType.Error)));                              
                List<SelectableFileViewModel> duplicatesNoteExport = new List<SelectableFileViewModel>();
                if (exportListItems != null && exportListItems.Count() > 0)
                {
                    foreach (var currentExportItem in exportListItems)
                    {
                        if (currentExportItem == null)
                        {
                            App.logger.InfoFormat("Download Entry item not Export Entry Type");
                            continue;
                        }

                        // Pending export entries are matched to the current selection by FileGuid;
                        // entries for unselected files are skipped.
                        SelectableFileViewModel fileInExportList = files.FirstOrDefault(item => item.File.FileGuid.Equals(currentExportItem.FileGuid));
                        if (fileInExportList == null)
                        {
                            App.logger.InfoFormat("File Export Entry no existing request");
                            continue;
                        }

                        var optionProvided = options.FirstOrDefault(o => o.Tag == fileInExportList);
                        bool currentShareNoteToExport = optionProvided != null && optionProvided.IncludeShareNote;
                        bool currentPrivateNoteToExport = optionProvided != null && optionProvided.IncludePrivateNote;
                     
                        // Collects the note ids this request would export, e.g. both share and
                        // private chosen gives two ids, neither gives an empty list.
                        List<Guid> currentNotesIdToExport = new List<Guid>(); 
                        if (currentShareNoteToExport)
                        {
                            currentNotesIdToExport.Add(fileInExportList.File.CurrentShareNote.NoteId);
                        }
                        if (currentPrivateNoteToExport)
                        {
                            currentNotesIdToExport.Add(fileInExportList.File.CurrentPrivateNote.NoteId);
                        }

                        var availableNotesIDinExportRequest = currentExportItem.Notes.Select(n => n.NoteId);                        
                        // When the repository reports a duplicate, the file's option is removed
                        // and the file is recorded so the folder loop below skips it.
                        if(repository.IsNoteIDRequestDuplicate(availableNotesIDinExportRequest,currentNotesIdToExport))
                        {                            
                                App.logger.InfoFormat("Duplicate Note Export Request");
                                options.Remove(optionProvided);
                                duplicatesNoteExport.Add(fileInExportList);                                                                                            
                        }
                    }
                   
                    //once we remove the duplicates from export options if the entire request is duplicate we can come out.
                    if (options.Count == 0)
                    {                      
                        return true;
                    }                   
                }

                // A single file gets a save path built from its suggested export name, which
                // depends on the chosen notes. If that one file was a duplicate, the method
                // already returned above.
                if (files.Count() == 1)
                {
                    var file = files.First();

                    // optionProvided is null only when no option exists for this file; both note
                    // flags are then false and the file is downloaded plainly.
                    var optionProvided = options.FirstOrDefault(o => o.Tag == file);
                    bool currentShareNoteToExport = optionProvided != null && optionProvided.IncludeShareNote;
                    bool currentPrivateNoteToExport = optionProvided != null && optionProvided.IncludePrivateNote;

                    string path;
                    if (FileBase.GetDownloadPath(file.File.GetSuggestedExportFileName(currentShareNoteToExport, currentPrivateNoteToExport), out path))
                    {
                        //If selected option includes export note add extra entry to the repository
                        if (currentShareNoteToExport || currentPrivateNoteToExport)
                        {
                            // Note exports are added through AddNoteExportInDownloadEntries with
                            // the selected meeting and meeting room ids. Plain files go through
                            // Download with the API service.
                            var exportFile = file.File.CreateNoteExportEntry(currentShareNoteToExport, currentPrivateNoteToExport, path);
                            repository.AddNoteExportInDownloadEntries(exportFile, file.GetSelectedFileMeetingId(), file.GetSelectedFileMeetingRoomId(), null);                                                      
                        }                        
                        else
                        {                                                       
                            repository.AddDownloadEntry(file.File.Download(repository.ApiService, path));
                        }
                        repository.ShowExportNotification();
                        return true;
                    }
                }
                else
                {
                    // Several files share one folder picked once, and each gets its own name
                    // inside it from GetSuggestedPath.
                    string path;
                    if (FileBase.GetDownloadFolder(out path))
                    {
                        foreach (var file in files)
                        {
                            //avoid adding duplicate items when the file is already added to an export entry
                            if (duplicatesNoteExport.Contains(file))
                            {
                                continue;

                            }
                            
                            var optionProvided = options.FirstOrDefault(o => o.Tag == file);
                            bool currentShareNoteToExport = optionProvided != null && optionProvided.IncludeShareNote;
                            bool currentPrivateNoteToExport = optionProvided != null && optionProvided.IncludePrivateNote;

                            string p = FileBase.GetSuggestedPath(file.File.GetSuggestedExportFileName(currentShareNoteToExport, currentPrivateNoteToExport), path);

                            //create empty file
                            using (var stream = System.IO.File.Create(p))
                            {
                            }

                            if (currentShareNoteToExport || currentPrivateNoteToExport)
                            {
                                var downloadEntry = file.File.CreateNoteExportEntry(currentShareNoteToExport, currentPrivateNoteToExport, p);
                                repository.AddNoteExportInDownloadEntries(downloadEntry, file.GetSelectedFileMeetingId(), file.GetSelectedFileMeetingRoomId(), null);                                
                            }
                            
                            else
                            {                                                               
                                repository.AddDownloadEntry(file.File.Download(repository.ApiService, p));
                            }
                        }

                        repository.ShowExportNotification();
                        return true;
                    }
                }
            }
            catch (Exception exc)
            {
                // Entries added before the failure stay in the repository; the caller only sees
                // false.
                Console.WriteLine(exc.Message);
                log.Error(exc);
                return false;
            }
            // Reached when GetDownloadPath or GetDownloadFolder returns false, meaning no location
            // was chosen.
            return null;
        }

        public void OnActive()
        {
        }

        private int GetRemainingExportCount()
        {
            // Counts entries whose IsDone is false, i.e. queued or still running.
            return this.ExportEntryVMs.Count(vm => vm.DownloadEntry.IsDone == false);
        }

        public bool NeedsClosingConfirmation
        {
            get { return GetRemainingExportCount() > 0; }
        }

        public async Task<bool?> OnClosing()
        {
            var remainCount = GetRemainingExportCount();

            if (remainCount > 0)
            {
                var setting = new MetroDialogSettings
                {
                    AffirmativeButtonText = Strings.Dialog_ButtonContent_YesCloseMelviNor,
                    NegativeButtonText = Strings.NO,
                    AnimateHide = false
                };
                // The message switches on the count, e.g. one pending export shows the
                // single-export text and two or more show the plural text.
                var result = await DialogManager.ShowMessageAsync(remainCount > 1 ? Strings.Dialog_ExportsInProcessMessage : Strings.Dialog_AnExportInProcessMessage, MessageDialogStyle.AffirmativeAndNegative, setting);
                // True means the user agreed to close despite pending exports, false means they
                // declined, and null means nothing was pending.
                if (result == MessageDialogResult.Affirmative)
                {
                    return true;
                }

                return false;
            }
            return null;
        }

        public Rect? ContentOrigin
        {
            // Always null; this list supplies no origin rectangle.
            get { return null; }
        }
    }
}

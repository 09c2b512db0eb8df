/*
 * Drives a side panel that shows one file's chapter list and moves it between View, Add, Edit,
 * Editing and Reorder modes, saving changes through the repository's API service. PrepareUI must
 * run first: it stores the file view model that later API calls, page lookups and chapter builds
 * read, fills the observable list from chapter metadata, and snapshots that list into
 * beforeListMeta. Chapters are added or changed through a child add/edit view model whose events
 * add or update list items. An edit save sends the snapshot together with the current list, then
 * rebuilds both from the server's answer. Every add, remove or reset of the list re-checks whether
 * the auto-split button may show, using a cached PDF check and a configuration flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.DragDrop;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class FileChapterListViewModel : ModelBase
    {
        #region Declarations
        /// <summary>
        /// Called with the new mode after each real mode change; it may be null, and the setter
        /// checks for that.
        /// </summary>
        private Action<FileChapterMode> FileChapterModeChangeCallback;
        private readonly IRepository _repository;
        /// <summary>
        /// Assigned only in PrepareUI; FileName, chapter building, saves, page lookups and
        /// auto-splitting all read through it.
        /// </summary>
        private AbstractFileViewModel FileViewModel;
        /// <summary>
        /// Metadata of the chapters as last loaded or saved. SaveEditChange sends it next to the
        /// current list, and it is rebuilt after each load and each successful save.
        /// </summary>
        private List<FileChapterMeta> beforeListMeta;

        private Utilities.FileChapterDragHandler FileChapterItemDragHandler;
        private readonly IDialogPerWindow _DialogPerWindow;

        private const string PDFExtension = ".pdf";
        /// <summary>
        /// Null means the PDF check has not produced an answer yet, and PrepareAutoSplittingButton
        /// does nothing while it is null.
        /// </summary>
        private bool? isPDFFile = null;
        #endregion

        #region Constructors
        public FileChapterListViewModel(IRepository repository, Action<FileChapterMode> fileChapterModeChangeCallback = null, IDialogPerWindow dialogPerWindow = null)
        {
            _repository = repository;
            FileChapterList = new ObservableCollection<FileChapterListItemViewModel>();
            // Registers a lock object that WPF uses to synchronize binding access to the list when
            // it is changed off the UI thread.
            BindingOperations.EnableCollectionSynchronization(FileChapterList, new object());

            // The view binds to this default view, so the backing collection itself can stay
            // private.
            FileChapterListCollectionView = CollectionViewSource.GetDefaultView(FileChapterList);

            FileChapterItemDragHandler = new Utilities.FileChapterDragHandler();
            FileChapterModeChangeCallback = fileChapterModeChangeCallback;
            _DialogPerWindow = dialogPerWindow;

            // Every add, remove or reset re-evaluates the auto-split button; the handler is
            // detached in OnDispose.
            FileChapterList.CollectionChanged += FileChapterList_CollectionChanged;
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised by ViewPageOfSelectedChapter with the file's guid and the guid of the chapter's
        /// first page.
        /// </summary>
        public event EventHandler<ViewFileChapterArgs> ViewFileChapterNotification;
        #endregion

        #region Properties
        private ObservableCollection<FileChapterListItemViewModel> FileChapterList { get; set; }

        /// <summary>
        /// Read through FileViewModel, so it is only meaningful after PrepareUI, which raises its
        /// change notification by hand.
        /// </summary>
        public string FileName
        {
            get { return this.FileViewModel.File.FileName; }
        }

        /// <summary>
        /// Guards AutoSplitFileChapterCommand against overlapping requests. It raises no change
        /// notification; the command's CanExecute reads it directly.
        /// </summary>
        public bool IsRequestingAutoSplitFileChapter { get; private set; } = false;

        private ICollectionView fileChapterListCollectionView;
        public ICollectionView FileChapterListCollectionView
        {
            get { return fileChapterListCollectionView; }
            set { SetProperty<ICollectionView>(ref fileChapterListCollectionView, value, () => this.FileChapterListCollectionView); }
        }

        private Visibility panelVisibility = Visibility.Collapsed;
        public Visibility PanelVisibility
        {
            get { return panelVisibility; }
            set { SetProperty<Visibility>(ref panelVisibility, value, () => this.PanelVisibility); }
        }

        private bool canCreateEditViewingInLibraryMeeting;
        public bool CanCreateEditViewingInLibraryMeeting
        {
            get { return canCreateEditViewingInLibraryMeeting; }
            set { SetProperty<bool>(ref canCreateEditViewingInLibraryMeeting, value, () => this.CanCreateEditViewingInLibraryMeeting); }
        }

        private bool isSaving;
        public bool IsSaving
        {
            get { return isSaving; }
            set { SetProperty<bool>(ref isSaving, value, () => this.IsSaving); }
        }

        private bool isPinnedPanel = false;
        public bool IsPinnedPanel
        {
            get { return isPinnedPanel; }
            set { SetProperty<bool>(ref isPinnedPanel, value, () => this.IsPinnedPanel); }
        }

        private FileChapterAddEditViewModel fileChapterAddEditVM;
        public FileChapterAddEditViewModel FileChapterAddEditVM
        {
            get { return fileChapterAddEditVM; }
            set { SetProperty<FileChapterAddEditViewModel>(ref fileChapterAddEditVM, value, () => this.FileChapterAddEditVM); }
        }

        private FileChapterMode currentMode;
        public FileChapterMode CurrentMode
        {
            get { return currentMode; }
            set
            {
                // The flag is set before SetProperty runs, so any move from a non-View mode into
                // View raises it; this class never sets it back to false.
                if (!currentMode.Equals(FileChapterMode.View)
                    && value.Equals(FileChapterMode.View))
                {
                    ChapterChangedToViewMode = true;
                }

                // SetProperty returns false when the value is unchanged, so the callback below
                // only fires on a real mode change.
                if (!SetProperty<FileChapterMode>(ref currentMode, value, () => this.CurrentMode))
                { return; }

                if (FileChapterModeChangeCallback != null)
                {
                    FileChapterModeChangeCallback(currentMode);
                }
            }
        }

        private bool chapterChangedToViewMode = false;
        public bool ChapterChangedToViewMode
        {
            get { return chapterChangedToViewMode; }
            set { SetProperty<bool>(ref chapterChangedToViewMode, value, () => this.ChapterChangedToViewMode); }
        }

        private bool canDisplayAutoSplitBTN = false;
        public bool CanDisplayAutoSplitBTN
        {
            get { return canDisplayAutoSplitBTN; }
            set { SetProperty<bool>(ref canDisplayAutoSplitBTN, value, () => this.CanDisplayAutoSplitBTN); }
        }

        /// <summary>
        /// Starts from the saved user setting; the setter writes back and saves the settings only
        /// when the value actually changes.
        /// </summary>
        private bool toFillChapterName = Settings.Default.FileChapterAutoSplitFillName;
        public bool ToFillChapterName
        {
            get => toFillChapterName;
            set
            {
                if (SetProperty<bool>(ref toFillChapterName, value, () => this.ToFillChapterName))
                {
                    Settings.Default.FileChapterAutoSplitFillName = toFillChapterName;
                    Settings.Default.Save();
                }
            }
        }

        /// <summary>
        /// Same pattern as ToFillChapterName, backed by its own saved setting.
        /// </summary>
        private bool toFillChapterMemo = Settings.Default.FileChapterAutoSplitFillMemo;
        public bool ToFillChapterMemo
        {
            get => toFillChapterMemo;
            set
            {
                if (SetProperty<bool>(ref toFillChapterMemo, value, () => this.ToFillChapterMemo))
                {
                    Settings.Default.FileChapterAutoSplitFillMemo = toFillChapterMemo;
                    Settings.Default.Save();
                }
            }
        }

        private Visibility autoSplitProgressPanelVisibility = Visibility.Collapsed;
        public Visibility AutoSplitProgressPanelVisibility
        {
            get { return autoSplitProgressPanelVisibility; }
            set => SetProperty<Visibility>(ref autoSplitProgressPanelVisibility, value, () => AutoSplitProgressPanelVisibility);
        }
        #endregion

        #region Commands

        private RelayCommand backCommand;
        public ICommand BackCommand
        {
            get
            {
                // Only hides the panel; mode, list and snapshot are left as they are.
                return backCommand ?? (backCommand = new RelayCommand(p =>
                {
                    this.PanelVisibility = Visibility.Collapsed;
                }));
            }
        }

        private RelayCommand viewEditFileChapterCommand;
        public ICommand ViewEditFileChapterCommand
        {
            get
            {
                return viewEditFileChapterCommand ?? (viewEditFileChapterCommand = new RelayCommand(p =>
                {
                    // The view passes an object array, laid out as the comment below describes;
                    // any other parameter is ignored.
                    if (p == null) { return; }

                    if (!(p is object[])) { return; }

                    try
                    {
                        FileChapterListItemViewModel selectedChapter = null;
                        var parameters = p as object[];
                        //parameters[0] = the selected chapter item
                        //parameters[1] = the main grid, used to get the relative position
                        //parameters[2] = the Edit button
                        //see DisplayEditChapterDialog for details

                        selectedChapter = parameters[0] as FileChapterListItemViewModel;
                        // A first element that is not a list item view model ends the click
                        // silently.
                        if (selectedChapter == null) { return; }


                        // In every mode but View, a click opens the edit dialog beside the button;
                        // in View mode it navigates to the chapter's first page instead.
                        if (!CurrentMode.Equals(FileChapterMode.View))
                        {
                            DisplayEditChapterDialog(parameters, selectedChapter);
                            return;
                        }

                        ViewPageOfSelectedChapter(selectedChapter);
                    }
                    catch (Exception ex)
                    {
                        // Any failure while reading the parameters or placing the dialog is
                        // logged, and the click has no further effect.
                        App.logger.ErrorFormat("Add Chapter Control failed to get initial left position. {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
                    }
                }));
            }
        }

        private RelayCommand refreshFileChapterListCommand;
        public ICommand RefreshFileChapterListCommand
        {
            get
            {
                return refreshFileChapterListCommand ?? (refreshFileChapterListCommand = new RelayCommand(p =>
                {
                    GetFileChapterList();
                }, p =>
                {
                    // Only allowed in View mode, because GetFileChapterList clears and rebuilds
                    // the list, which would drop unsaved edits.
                    return CurrentMode.Equals(FileChapterMode.View);
                }));
            }
        }

        private RelayCommand addFileChapterCommand;
        public ICommand AddFileChapterCommand
        {
            get
            {
                return addFileChapterCommand ?? (addFileChapterCommand = new RelayCommand(p =>
                {
                    // The mode is set to Add before any earlier child view model is disposed, so
                    // its handlers are already detached when the new one is built.
                    CurrentMode = FileChapterMode.Add;
                    DisposeFileChapterAddEditVM();

                    // Here the array is [0] the button and [1] the main grid. The left position is
                    // the button's X within the grid plus its width; for example X 120 and width
                    // 30 give 150. A null parameter or any failure leaves it at 0.
                    int initLeftPosition = 0;
                    if (p != null)
                    {
                        try {
                            object[] parameters = p as object[];
                            FrameworkElement editButton = parameters[0] as FrameworkElement;
                            FrameworkElement grdMain = parameters[1] as FrameworkElement;
                            Point leftPosPoint = editButton.TranslatePoint(new Point(0, 0), grdMain);
                            initLeftPosition = (int)(leftPosPoint.X + editButton.Width);
                        }catch(Exception ex)
                        {
                            App.logger.ErrorFormat("Add Chapter Control failed to get initial left position. {0} \r\n\t\t\t {1}"
                                ,ex.Message, ex.StackTrace);
                        }
                        
                    }

                    FileChapterAddEditVM = new FileChapterAddEditViewModel(FileViewModel) { LeftPosition = initLeftPosition }; // create Add VM

                    // The Add view model is wired to add and close events only;
                    // DoneUpdateChapterItemNotification is used for Editing.
                    FileChapterAddEditVM.AddChapterItemNotification += FileChapterAddVM_AddChapterItemNotification;
                    FileChapterAddEditVM.CloseAddChapterViewNotification += FileChapterAddVM_CloseAddChapterViewNotification;
                }, p =>
                {
                    // Available only in Edit mode, so adding starts from Edit, and closing the
                    // child returns to Edit.
                    return CurrentMode.Equals(FileChapterMode.Edit);
                }));
            }
        }

        private RelayCommand editFileChapterListCommand;
        public ICommand EditFileChapterListCommand
        {
            get
            {
                // Toggles: from View it enters Edit; from Edit it saves and, depending on the
                // result, returns to View or stays in Edit.
                return editFileChapterListCommand ?? (editFileChapterListCommand = new RelayCommand(async p =>
                {
                    if (CurrentMode.Equals(FileChapterMode.Edit))
                    {
                        //Save changes
                        var result = await SaveEditChange();
                        // SaveEditChange sets IsSaving to true, so it is cleared here and command
                        // states are requeried to re-enable the buttons.
                        IsSaving = false;
                        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                        // A null result means nothing was sent (no file loaded, or no chapters
                        // before or after), so the panel simply returns to View.
                        if(result != null)
                        {
                            if( result.Exception != null || result.HasError)
                            {
                                // Authorization or not-found errors remove edit rights and then
                                // reload. Bad request or server errors return at once, keeping
                                // Edit mode and the unsaved list; SaveEditChange has already shown
                                // the message.
                                if(result.Exception is AuthorizationException|| result.Exception is NotFoundException)
                                {
                                    CanCreateEditViewingInLibraryMeeting = false;
                                }else if(result.Exception is BadRequestException || result.Exception is ServerErrorException)
                                {
                                    return;
                                }
                                // Any other failure, including HasError with no exception, reloads
                                // from the server in View mode, discarding local changes.
                                RefreshAndChangeModeToView();

                            }
                            else
                            {
                                // On success the server's returned chapters replace the local
                                // list. The list is cleared before the mode changes, and the
                                // snapshot is rebuilt after, so the next save compares against
                                // what was saved.
                                FileChapterList.Clear();
                                CurrentMode = FileChapterMode.View;
                                this.CreateFileChapterList(result.Result);
                                this.CreateBeforeMetaList();
                            }
                        }
                        else
                        {
                            CurrentMode = FileChapterMode.View;
                        }
                    }
                    else
                    {
                        CurrentMode = FileChapterMode.Edit;
                    }
                }, p =>
                {
                    // Disabled while a save runs and in Add, Editing or Reorder modes.
                    if (IsSaving ) { return false; }

                    return CurrentMode.Equals(FileChapterMode.View)
                        || CurrentMode.Equals(FileChapterMode.Edit);
                }));
            }
        }

        private RelayCommand reOrderingCommand;
        public ICommand ReOrderingCommand
        {
            get
            {
                return reOrderingCommand ?? (reOrderingCommand = new RelayCommand(async p =>
                {
                    // Toggles the same way as EditFileChapterListCommand, but for the order of the
                    // chapters.
                    if (CurrentMode.Equals(FileChapterMode.Reorder)) // if in reorder mode, save it.
                    {
                        var result = await SaveReorderChange();
                        IsSaving = false;
                        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                        if(result != null)
                        {
                            // A false Result counts as a failure just as an error does. Only a
                            // server error keeps Reorder mode; a bad request falls through to the
                            // reload, unlike the edit save.
                            if (result.Exception != null || result.HasError || !result.Result)
                            {
                                if (result.Exception is AuthorizationException || result.Exception is NotFoundException)
                                {
                                    CanCreateEditViewingInLibraryMeeting = false;
                                }else if (result.Exception is ServerErrorException)
                                {
                                    return;
                                }
                                RefreshAndChangeModeToView();

                            }
                            else
                            {
                                // On success the local order is already what the server stored, so
                                // only the snapshot is rebuilt.
                                this.CreateBeforeMetaList();
                                CurrentMode = FileChapterMode.View;
                            }
                        }
                        else
                        {
                            CurrentMode = FileChapterMode.View;
                        }
                        
                    }
                    else // update the mode to Reorder and set all to draggable.
                    {
                        CurrentMode = FileChapterMode.Reorder;
                        // Entering Reorder marks every current item as draggable.
                        FileChapterList.ToList().ForEach(item =>
                        {
                            item.IsDraggable = true;
                        });
                    }
                }, p =>
                {
                    // Disabled while saving, and outside View and Reorder modes.
                    if (IsSaving) { return false; }

                    return CurrentMode.Equals(FileChapterMode.View)
                    || CurrentMode.Equals(FileChapterMode.Reorder);
                }));
            }
        }




        private IDragSource fileChapterItemDragCommand;
        public IDragSource FileChapterItemDragCommand
        {
            get
            {
                // Created once and handed to the view; each drag start is passed to the shared
                // drag handler.
                return fileChapterItemDragCommand ?? (fileChapterItemDragCommand = new RelayDragCommand(
                    (DragInfo param) =>
                    {
                        FileChapterItemDragHandler.StartDrag(param);

                    }));
            }
        }

        private RelayCommand deleteChapterItemCommand;
        public ICommand DeleteChapterItemCommand
        {
            get
            {
                return deleteChapterItemCommand ?? (deleteChapterItemCommand = new RelayCommand(p =>
                {
                    // A null parameter is ignored; the command is enabled only in Edit mode.
                    if (p == null) { return; }
                    FileChapterBase selectedChapter = p as FileChapterBase;
                    // A chapter with an empty ChapterId has not been saved yet and has no server
                    // id, so it is matched by the hash code of its detail object; saved chapters
                    // are matched by id.
                    if (selectedChapter.ChapterId.Equals(Guid.Empty))
                    {
                        FileChapterList.Remove(c => c.FileChapterDetail.GetHashCode().Equals(selectedChapter.GetHashCode()));
                    }
                    else
                    {
                        FileChapterList.Remove(c => c.FileChapterDetail.ChapterId.Equals(((FileChapterBase)p).ChapterId));
                    }
                   
                }, p =>
                {
                    return CurrentMode.Equals(FileChapterMode.Edit);
                }));
            }
        }

        private RelayCommand clearChapterListCommand;
        public ICommand ClearChapterListCommand
        {
            get
            {
                return clearChapterListCommand ?? (clearChapterListCommand = new RelayCommand(async p =>
                {
                    // Animations are turned off, and both buttons get the panel's own texts.
                    var metroSetttings = new MetroDialogSettings()
                    {
                        AnimateHide = false,
                        AnimateShow = false,
                        AffirmativeButtonText = Strings.FileChapter_ClearAll_OK_BTN,
                        NegativeButtonText = Strings.CancelButtonText,
                    };

                    var result = await _DialogPerWindow.ShowMessage(Strings.FileChapter_ClearAll_Confirmation, MessageDialogStyle.AffirmativeAndNegative, metroSetttings);
                    // Anything but the affirmative answer leaves the list untouched.
                    if (!result.Equals(MessageDialogResult.Affirmative))
                    {
                        return;
                    }

                    // Only the local list is cleared; the server learns of it when the edit save
                    // sends the old snapshot with an empty current list.
                    FileChapterList.Clear();
                }, p =>
                {
                    // Disabled when there is nothing to clear, and outside Edit mode.
                    if (FileChapterList.Count == 0)
                    {
                        return false;
                    }

                    return CurrentMode.Equals(FileChapterMode.Edit);
                }));
            }
        }

        private RelayCommand autoSplitFileChapterCommand;
        public ICommand AutoSplitFileChapterCommand
        {
            get => autoSplitFileChapterCommand ?? (autoSplitFileChapterCommand = new RelayCommand(async p =>
            {
                // Blocks re-entry on top of CanExecute, which reads the same flag.
                if (IsRequestingAutoSplitFileChapter)
                {
                    return;
                }

                AutoSplitProgressPanelVisibility = Visibility.Visible;

                IsRequestingAutoSplitFileChapter = true;
                // Asks the server to split the current file using the NursingCareCertificate
                // splitting type, filling chapter names and memos as the user's saved choices say.
                var result = await _repository.ApiService.AutoSplittingFileChapter(
                    FileViewModel.File.FileGuid.ToString(),
                    SplittingType.NursingCareCertificate.ToString(),
                    null,
                    toFillName: ToFillChapterName,
                    toFillMemo: ToFillChapterMemo);

                AutoSplitProgressPanelVisibility = Visibility.Collapsed;

                // Errors get auto-split-specific messages. On success the list is reloaded through
                // GetFileChapterList, which also rebuilds the snapshot.
                if (result.HasError)
                {
                    DisplayErrorMessageForAutoSplitting(result.Exception);
                }
                else
                {
                    GetFileChapterList();
                }

                // The flag is only cleared after the whole request and its handling finish, so the
                // command stays disabled until then.
                IsRequestingAutoSplitFileChapter = false;
            }, p => !IsRequestingAutoSplitFileChapter));
        }
        #endregion

        #region Public Methods
        public void PrepareUI(AbstractFileViewModel fileViewModel, List<FileChapterMeta> listMeta)
        {
            // A panel that is in the middle of Add, Edit, Editing or Reorder is not replaced; the
            // View assignment that follows then changes nothing.
            if (!CurrentMode.Equals(FileChapterMode.View)) // if this wasn't in "View" Mode, return.
            { return; }

            //backup some of the data value.
            this.CurrentMode = FileChapterMode.View;
            FileChapterList.Clear();
            FileViewModel = fileViewModel;
            // CheckFileIsPDF caches its answer in isPDFFile, so the cached value and the button
            // state are cleared here for each newly prepared file.
            isPDFFile = null;
            // The button is hidden for each new file until PrepareAutoSplittingButton, at the end
            // of this method, decides again.
            CanDisplayAutoSplitBTN = false;
            CheckFileIsPDF(fileViewModel.File.FileName);

            // Editing rights start from whether the current user owns the file; a failed save can
            // later revoke them.
            CanCreateEditViewingInLibraryMeeting = fileViewModel.File.IsMyOwnFile;

            // FileName is computed from FileViewModel, so its change must be raised by hand.
            OnPropertyChanged(() => this.FileName);

            // Display Chapter List in Panel
            CreateFileChapterList(listMeta);

            //Show Panel
            PanelVisibility = Visibility.Visible;
            
            //Create the list of the chapter list before editing for the Modification Flag.
            CreateBeforeMetaList();

            //Check if target file can display autosplitting button
            PrepareAutoSplittingButton();
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Always creates a fresh list, even when empty, so SaveEditChange can count it after
        /// PrepareUI has run.
        /// </summary>
        private void CreateBeforeMetaList()
        {
            beforeListMeta = new List<FileChapterMeta>();
            if (this.FileChapterList.Count == 0)
            {
                return;
            }

            // Each item is converted to metadata, giving a copy of its state at this moment for
            // the next save to compare against.
            foreach (FileChapterListItemViewModel item in FileChapterList)
            {
                beforeListMeta.Add(item.FileChapterDetail.ToMeta());
            }
        }

        /// <summary>
        /// Appends and does not clear; each caller clears the list first. The file's page count is
        /// handed to FromMeta for every chapter.
        /// </summary>
        private void CreateFileChapterList(List<FileChapterMeta> metaList)
        {
            foreach (var item in metaList)
            {
                var viewModel = new FileChapterListItemViewModel(FileChapterBase.FromMeta(item, FileViewModel.File.Pages.Count));
                FileChapterList.Add(viewModel);
            }
        }

        /// <summary>
        /// Sets IsSaving to true and leaves resetting it to the caller. It returns null when there
        /// is no file or when both the old and the new list are empty, and on failure it logs,
        /// shows the error dialog and still returns the result.
        /// </summary>
        private async Task<AsyncResult<List<FileChapterMeta>>> SaveEditChange()
        {
            IsSaving = true;
            if (FileViewModel == null) { return null; }
            // Assumes beforeListMeta was created by CreateBeforeMetaList, which PrepareUI and each
            // reload call.
            if (FileChapterList.Count == 0 && beforeListMeta.Count == 0) { return null; }
            List<FileChapterMeta> afterListMeta = new List<FileChapterMeta>();

            foreach (FileChapterListItemViewModel item in FileChapterList)
            {
                afterListMeta.Add(item.FileChapterDetail.ToMeta());
            }

            // Both the before and after lists go to the server in one call, together with the
            // file's guid.
            var result = await _repository.ApiService.CreateOrEditFileChapters(beforeListMeta, afterListMeta, FileViewModel.File.FileGuid.ToString());

            if (result.HasError)
            {
                App.logger.ErrorFormat("FileChapterListVM: Save Chapter Create/Edit Failed: {0} \r\n\t\t\t {1}", result.ErrorMessage, result.Exception);

                await DisplayErrorMessage(result.Exception);
                return result;
            }

            return result;
        }

        /// <summary>
        /// Like SaveEditChange, it sets IsSaving and leaves resetting it to the caller.
        /// </summary>
        private async Task<AsyncResult<bool>> SaveReorderChange()
        {
            IsSaving = true;
            if (FileViewModel == null) { return null; }
            // With fewer than two chapters no order change is possible, so nothing is sent.
            if (FileChapterList.Count <= 1) { return null; }

            List<string> chapterIdStringList = new List<string>();
            // The ids are sent in the current list order, which drag-and-drop has rearranged.
            chapterIdStringList = FileChapterList.Select(item => item.FileChapterDetail.ChapterId.ToString()).ToList();
            FileChapterGuidListMeta newChapterOrder = new FileChapterGuidListMeta() { ChapterIds = chapterIdStringList };

            var result = await _repository.ApiService.ChangeFileChapterOrderList(newChapterOrder, FileViewModel.File.FileGuid.ToString());

            if (result.HasError || !result.Result)
            {
                App.logger.ErrorFormat("FileChapterListVM: Save Chapter Order Failed: {0} \r\n\t\t\t {1}", result.ErrorMessage, result.Exception);
                await DisplayErrorMessage(result.Exception);
                return result;
            }

            return result;
        }

        /// <summary>
        /// Saves whatever is pending in the current mode and reports true only when that save
        /// succeeds. Unlike the toggle commands it changes neither the mode nor the list. View mode
        /// returns false, and a null result also counts as false.
        /// </summary>
        internal async Task<bool> SaveChanges()
        {
            Exception exc = null;
            try
            {
                if (CurrentMode.Equals(FileChapterMode.Reorder))
                {
                    var result = await SaveReorderChange();
                    if (result == null) { return false; }
                    if (result.HasError || result.Exception != null || !result.Result) { return false; }
                }else if (CurrentMode.Equals(FileChapterMode.Edit)
                    || CurrentMode.Equals(FileChapterMode.Editing)
                    || CurrentMode.Equals(FileChapterMode.Add))
                {
                    var result = await SaveEditChange();
                    if (result == null) { return false; }
                    if (result.HasError || result.Exception != null) { return false; }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The exception is kept so the method returns false after the finally block has
                // cleared IsSaving.
                exc = ex;
                App.logger.ErrorFormat("FileChapter Failed to saved. {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
            }
            finally
            {
                // Runs on every exit path, including the early returns, so the buttons are always
                // re-enabled.
                IsSaving = false;
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            }

            if (exc != null)
            {
                return false;
            }
            return true;
        }

        private void RefreshAndChangeModeToView()
        {
            // View is set first because the refresh command's CanExecute requires View mode.
            CurrentMode = FileChapterMode.View;
            RefreshFileChapterListCommand.Execute(null);
        }


        /// <summary>
        /// Disposes the child view model, then detaches all three handlers whichever kind of child
        /// it was; removing a handler that was never added has no effect.
        /// </summary>
        private void DisposeFileChapterAddEditVM()
        {
            if (FileChapterAddEditVM == null) { return; }

            FileChapterAddEditVM.Dispose();

            //Unbind Events
            FileChapterAddEditVM.AddChapterItemNotification -= FileChapterAddVM_AddChapterItemNotification;
            FileChapterAddEditVM.CloseAddChapterViewNotification -= FileChapterAddVM_CloseAddChapterViewNotification;
            FileChapterAddEditVM.DoneUpdateChapterItemNotification -= FileChapterAddEditVM_DoneUpdateChapterItemNotification;

            FileChapterAddEditVM = null;
        }

        private void ViewPageOfSelectedChapter(FileChapterListItemViewModel selectedChapter)
        {
            // The first page is the one whose PageOrder equals the chapter's start page number; if
            // none matches, no event is raised.
            FilePage firstPageOfCurrentChapter = FileViewModel.File.Pages.FirstOrDefault(fp => fp.PageOrder.Equals(selectedChapter.FileChapterDetail.StartPageNum));

            if (firstPageOfCurrentChapter == null) { return; }

            EventHandlerHelper.RaiseEvent<ViewFileChapterArgs>(ViewFileChapterNotification, this,
                new ViewFileChapterArgs()
                {
                    FileID = FileViewModel.File.FileGuid,
                    PageID = firstPageOfCurrentChapter.PageGuid
                });
        }

        /// <summary>
        /// objArr holds [0] the chapter, [1] the main grid and [2] the edit button; the left
        /// position is the button's X in the grid plus its width, as in AddFileChapterCommand.
        /// </summary>
        private void DisplayEditChapterDialog(object[] objArr, FileChapterListItemViewModel selectedChapter)
        {
            FrameworkElement gridMain = objArr[1] as FrameworkElement;
            FrameworkElement generatedEditButton = objArr[2] as FrameworkElement;

            Point leftPositionPoint = generatedEditButton.TranslatePoint(new Point(0, 0), gridMain);
            int leftPosition = (int)(leftPositionPoint.X + generatedEditButton.Width);

            DisposeFileChapterAddEditVM();

            // Editing mode disables the add, delete, clear, edit toggle, reorder and refresh
            // commands, because each requires Edit, View or Reorder mode.
            CurrentMode = FileChapterMode.Editing;

            FileChapterAddEditVM = new FileChapterAddEditViewModel(FileViewModel, selectedChapter) { LeftPosition = leftPosition };
            // The edit view model is wired to done and close events, not to the add event.
            FileChapterAddEditVM.DoneUpdateChapterItemNotification += FileChapterAddEditVM_DoneUpdateChapterItemNotification;
            FileChapterAddEditVM.CloseAddChapterViewNotification += FileChapterAddVM_CloseAddChapterViewNotification;
        }

        /// <summary>
        /// Fire-and-forget: callers continue without waiting. On an error the current list and
        /// snapshot stay as they were, and the failure is logged at info level.
        /// </summary>
        private async void GetFileChapterList()
        {
            var result = await _repository.ApiService.GetFileChapters(FileViewModel.File.FileGuid.ToString());
            if (result.HasError)
            {
                App.logger.InfoFormat("Failed to refresh File Chapter List. {0} \r\n\t\t\t {1}", result.ErrorMessage, result.Exception);
                return;
            }

            // The list is cleared, refilled and snapshotted together, so the snapshot matches what
            // the server returned.
            FileChapterList.Clear();
            CreateFileChapterList(result.Result);
            CreateBeforeMetaList();
        }

        #endregion

        #region ModelBase
        /// <summary>
        /// Detaches the child view model and the list handler before the base class runs its own
        /// disposal.
        /// </summary>
        protected override void OnDispose()
        {
            DisposeFileChapterAddEditVM();

            FileChapterList.CollectionChanged -= FileChapterList_CollectionChanged;

            base.OnDispose();
        }
        #endregion

        #region Event Handlers
        private void FileChapterAddVM_AddChapterItemNotification(object sender, FileChapterBase fileChapterDetail)
        {
            //Add new chapter to List
            FileChapterListItemViewModel newItem = new FileChapterListItemViewModel(fileChapterDetail);
            // The new chapter has an empty ChapterId until a save gives it one, which is why
            // deletes and updates fall back to hash codes.
            FileChapterList.Add(newItem);
        }

        private void FileChapterAddVM_CloseAddChapterViewNotification(object sender, EventArgs e)
        {
            // Closing the child from Add or Editing always returns to Edit.
            CurrentMode = FileChapterMode.Edit;

            //Unbind Events
            FileChapterAddEditVM.AddChapterItemNotification -= FileChapterAddVM_AddChapterItemNotification;
            FileChapterAddEditVM.CloseAddChapterViewNotification -= FileChapterAddVM_CloseAddChapterViewNotification;

            DisposeFileChapterAddEditVM();
        }

        private void FileChapterAddEditVM_DoneUpdateChapterItemNotification(object sender, DoneUpdateChapterItemArgs updatedChapterArgs)
        {
            // The mode returns to Edit even when no arguments arrive.
            CurrentMode = FileChapterMode.Edit;

            if (updatedChapterArgs == null) { return; }

            //New added Chapter
            if (updatedChapterArgs.updatedDetails.ChapterId.Equals(Guid.Empty))
            {
                FileChapterListItemViewModel updatedItem = FileChapterList.FirstOrDefault(c => c.GetHashCode().Equals(updatedChapterArgs.ListItemHashCode));
                if (updatedItem != null)
                {
                    updatedItem.FileChapterDetail.UpdateDetails(updatedChapterArgs.updatedDetails);
                }
            }
            else
            {
                var updatedItem = FileChapterList.FirstOrDefault(c => c.FileChapterDetail.ChapterId.Equals(updatedChapterArgs.updatedDetails.ChapterId));
                updatedItem.FileChapterDetail.UpdateDetails(updatedChapterArgs.updatedDetails);
            }

            // The child view model is disposed only after the update has been applied.
            DisposeFileChapterAddEditVM();
        }

        /// <summary>
        /// Maps the exception type to a message; any other type, including null, keeps the default
        /// message. Returns the dialog result.
        /// </summary>
        private async Task<MessageDialogResult> DisplayErrorMessage(Exception apiException)
        {
            string message = Strings.Survey_Err_500;

            if (apiException is BadRequestException)
            {
                message = Strings.Error_400;
            }
            else if (apiException is InvalidSessionException)
            {
                message = Strings.Survey_Err_401;
            }
            else if (apiException is AuthorizationException)
            {
                message = Strings.UNAUTHORIZED_OPERATION;
            }
            else if (apiException is NotFoundException)
            {
                message = Strings.Error_404;
            }

            return await _DialogPerWindow.ShowMessage(message, MessageDialogStyle.Affirmative);
        }

        private void FileChapterList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Move and Replace leave the count unchanged, so they are not passed on; the button
            // depends on whether the list is empty.
            if(e.Action == NotifyCollectionChangedAction.Add
                || e.Action == NotifyCollectionChangedAction.Remove
                || e.Action == NotifyCollectionChangedAction.Reset)
            {
                PrepareAutoSplittingButton();
            }
        }

        /// <summary>
        /// Caches whether the name ends in ".pdf", compared in lower case. For example "Report.PDF"
        /// gives ".PDF", then ".pdf", which is true, and a name without an extension gives an empty
        /// string, which is false. If anything throws, isPDFFile stays null and the button stays
        /// hidden.
        /// </summary>
        private void CheckFileIsPDF(string fileName)
        {
            try
            {
                // Once known, the answer is kept until PrepareUI clears it for the next file.
                if (isPDFFile != null)
                {
                    return;
                }

                var extension = System.IO.Path.GetExtension(fileName);
                isPDFFile = extension.ToLower().Equals(PDFExtension);
                App.logger.InfoFormat("FileChapterListVM: IsFilePDF Assign Value to isPDFFile");
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Failed to Check if File is PDF: {0} \r\n -->{1} \r\n -->{2}", ex.Message, ex.InnerException, ex.StackTrace);
            }
        }

        /// <summary>
        /// The button shows only for a PDF, with auto-splitting enabled in configuration, and when
        /// the list is empty. In the first three early returns the current value is left as is, so
        /// PrepareUI sets it to false beforehand.
        /// </summary>
        private void PrepareAutoSplittingButton()
        {
            if(isPDFFile == null)
            {
                return;
            }
            if (!isPDFFile.Value)
            {
                return;
            }

            if (!_repository.ConfigModel.IsAutoSplittingFileChapter)
            {
                return;
            }

            if (FileChapterList.Count != 0)
            {
                CanDisplayAutoSplitBTN = false;
                return;
            }

            CanDisplayAutoSplitBTN = true;
        }

        /// <summary>
        /// Fire-and-forget, called from the auto-split command.
        /// </summary>
        private async void DisplayErrorMessageForAutoSplitting(Exception exception)
        {
            if (exception is BadRequestException)
            {
                var badReqEx = exception as BadRequestException;

                string errMessage = Strings.FileChapter_Error_AutoSplit_400;
                // A bad request's cause is compared with the enum names, ignoring case; for
                // example "notargetchapters" matches NoTargetChapters. A missing or unknown cause
                // keeps the general auto-split bad-request message.
                if (badReqEx.ErrorCause != null)
                {
                    if (badReqEx.ErrorCause.Cause.ToLower().Equals(BadRequestFileChapterCause.NoTargetChapters.ToString().ToLower()))
                    {
                        errMessage = Strings.FileChapter_Error_AutoSplit_400_NoTargetChapters;
                    }
                    else if(badReqEx.ErrorCause.Cause.ToLower().Equals(BadRequestFileChapterCause.FilesizeExceededLimit.ToString().ToLower()))
                    {
                        errMessage = Strings.FileChapter_Error_AutoSplit_400_FileSizeExceed;
                    }
                }

                await _DialogPerWindow.ShowMessage(errMessage, MessageDialogStyle.Affirmative);
                return;
            }
            else if (exception is AuthorizationException || exception is NotFoundException)
            {
                await _DialogPerWindow.ShowMessage(Strings.FileChapter_Error_AutoSplit_403_404, MessageDialogStyle.Affirmative);
                return;
            }
            else
            {
                await DisplayErrorMessage(exception);
            }
        }

        #endregion
    }
}

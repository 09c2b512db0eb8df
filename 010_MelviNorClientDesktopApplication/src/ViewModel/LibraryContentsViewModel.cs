/*
 * Combines three library-content panels (original files, independent notes and reference files)
 * behind one menu view model, keeping one of them selected and passing file operations to it. Only
 * the original-files and notes panels go into LibraryContentMenu; the reference-files panel is
 * selected only through the IsReferenceFileListToDisplay flag. Each panel's PropertyChanged is
 * relayed: ContentOrigin changes are raised again here, and a panel's reference-list flag switches
 * the selection. The relays are attached in the constructor and removed in OnDispose. AddFile,
 * ResetFile and Search act on the selected panel, so a panel must be selected first, for example
 * through OnActive.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using log4net;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class LibraryContentsViewModel : ModelBase, ILibraryMenu, IDisposable
    {
        #region Field

        private readonly IRepository repository;
        private readonly ILibraryControl libraryControl;
        private readonly ContentOriginalFilesViewModel contentOriginalFilesViewModel;
        private readonly ContentIndependentNotesViewModel contentIndependentNotesViewModel;
        private readonly ContentReferenceFilesViewModel contentReferenceFileViewModel;
        private bool isReferenceFileListToDisplay;
        /// <summary>
        /// Null until DisplayListPanel or the property setter assigns a panel; the forwarding
        /// methods read this field directly.
        /// </summary>
        private ContentAbstractFilesViewModel selectedLibraryContentMenu;
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion Field

        #region Properties

        public string Title
        {
            get { return Strings.Content_AllContents; }
        }

        /// <summary>
        /// Null while no panel is selected; otherwise the selected panel's own origin.
        /// </summary>
        public Rect? ContentOrigin
        {
            get
            {
                if (SelectedLibraryContentMenu != null)
                    return SelectedLibraryContentMenu.ContentOrigin;
                return null;
            }
        }

        public bool IsAddFileMode
        {
            get { return libraryControl.IsAddFileMode; }
        }

        public bool IsReferenceFileEnabled
        {
            get { return libraryControl.IsReferenceFileEnabled; }
        }

        /// <summary>
        /// The setter stores the flag and selects the matching panel before raising its own change,
        /// so SelectedLibraryContentMenu changes first.
        /// </summary>
        public bool IsReferenceFileListToDisplay
        {
            get { return isReferenceFileListToDisplay; }
            set
            {
                isReferenceFileListToDisplay = value;
                DisplayListPanel(value);
                OnPropertyChanged("IsReferenceFileListToDisplay");
            }
        }

        public ObservableCollection<ILibraryMenu> LibraryContentMenu { get; private set; }

        public ContentAbstractFilesViewModel SelectedLibraryContentMenu
        {
            get { return selectedLibraryContentMenu; }
            // Calls OnActive on every assignment, even when the same panel is assigned again; a
            // null value throws here.
            set
            {
                selectedLibraryContentMenu = value;
                value.OnActive();
                OnPropertyChanged("SelectedLibraryContentMenu");
            }
        }

        #endregion Properties

        #region Constructors and Destructor

        public LibraryContentsViewModel(IRepository repository, ILibraryControl libraryControl)
        {
            this.repository = repository;
            this.libraryControl = libraryControl;
            contentOriginalFilesViewModel = new ContentOriginalFilesViewModel(repository, libraryControl);
            contentIndependentNotesViewModel = new ContentIndependentNotesViewModel(repository, libraryControl);
            contentReferenceFileViewModel = new ContentReferenceFilesViewModel(repository, libraryControl);
            // The reference-files panel is left out of this collection, so it never appears as a
            // menu entry.
            LibraryContentMenu = new ObservableCollection<ILibraryMenu>
            {
                contentOriginalFilesViewModel,
                contentIndependentNotesViewModel
            };
            contentOriginalFilesViewModel.PropertyChanged += contentOriginalFilesViewModel_PropertyChanged;
            contentIndependentNotesViewModel.PropertyChanged += contentIndependentNotesViewModel_PropertyChanged;
            contentReferenceFileViewModel.PropertyChanged += contentReferenceFileViewModel_PropertyChanged;
        }

        #endregion Constructors and Destructor

        #region Event Handlers

        private void contentIndependentNotesViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(sender, e);
        }

        private void contentOriginalFilesViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(sender, e);
        }

        private void contentReferenceFileViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(sender, e);
        }

        #endregion Event Handlers

        #region Private Method

        /// <summary>
        /// Only two property names are acted on; every other change from a panel is dropped here.
        /// </summary>
        private void RaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ContentOrigin")
            {
                OnPropertyChanged("ContentOrigin");
            }
            if (e.PropertyName == "IsReferenceFileListToDisplay")
            {
                var filesViewModel = (ContentAbstractFilesViewModel)sender;
                if (filesViewModel != null)
                {
                    // Copying the panel's flag goes through the setter, which selects the
                    // reference or original panel to match it.
                    IsReferenceFileListToDisplay = filesViewModel.IsReferenceFileListToDisplay;
                    DisplayListPanel(filesViewModel.IsReferenceFileListToDisplay);
                }
            }
        }

        #endregion Private Method

        #region Protected Method

        /// <summary>
        /// Detaches the three relays so later changes in the panels no longer reach this instance,
        /// then lets the base class finish disposal.
        /// </summary>
        protected override void OnDispose()
        {
            contentOriginalFilesViewModel.PropertyChanged -= contentOriginalFilesViewModel_PropertyChanged;
            contentIndependentNotesViewModel.PropertyChanged -= contentIndependentNotesViewModel_PropertyChanged;
            contentReferenceFileViewModel.PropertyChanged -= contentReferenceFileViewModel_PropertyChanged;
            base.OnDispose();
        }

        #endregion Protected Method

        #region Public Method

        /// <summary>
        /// Reapplies the stored flag, so with false the original-files panel is selected and
        /// activated again.
        /// </summary>
        public void OnActive()
        {
            DisplayListPanel(IsReferenceFileListToDisplay);
        }

        /// <summary>
        /// True selects the reference-files panel and false the original-files panel; the notes
        /// panel is never chosen here.
        /// </summary>
        public void DisplayListPanel(bool toDisplayReferenceFileList)
        {
            if (toDisplayReferenceFileList)
            {
                SelectedLibraryContentMenu = contentReferenceFileViewModel;
                return;
            }
            SelectedLibraryContentMenu = contentOriginalFilesViewModel;
        }

        /// <summary>
        /// Passes the file and isRefFile unchanged to whichever panel is currently selected and
        /// returns that panel's result.
        /// </summary>
        public SelectableFileViewModel AddFile(FileBase file, bool isRefFile = false)
        {
            return selectedLibraryContentMenu.AddFile(file, isRefFile);
        }

        public void ResetFile()
        {
            selectedLibraryContentMenu.ResetFile();
        }

        /// <summary>
        /// The keyword and optional time range go only to the selected panel; other panels keep
        /// their previous search state.
        /// </summary>
        public void Search(string keyword, DateTime? startTime = null, DateTime? endTime = null)
        {
            selectedLibraryContentMenu.Search(keyword, startTime, endTime);
        }

        /// <summary>
        /// Cancels uploads on the original-files and reference-files panels whichever is selected;
        /// the notes panel is not called.
        /// </summary>
        public void CancelUploadOnLogout()
        {
            contentOriginalFilesViewModel.CancelUploadOnLogout();
            contentReferenceFileViewModel.CancelUploadOnLogout();
        }

        #endregion Public Method
    }
}

/*
 * Edits one file's name and two download restrictions, talking to the repository's API service for
 * the current user's profile. SetFile fetches the file's properties, fills the two per-format
 * flags and derives the combined flag from them. The three flag properties keep each other in
 * step: setting the combined flag copies it into both others, and setting either one recomputes
 * the combined flag. UpdateCommand sends the edited values back as allow flags, applies the
 * returned settings to the file and hides the panel. A failing request shows a dialog and a log
 * entry instead.
 */
using Microsoft.Win32;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MelviNor.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    public class FilePropertyPanelViewModel : ModelBase
    {
        /// <summary>
        /// Supplies both the API service and the profile whose user ID goes with every request.
        /// </summary>
        private IRepository _repository;
        /// <summary>
        /// Assigned by SetFile before it fetches, so it stays set even when the fetch fails;
        /// UpdateCommand reads its FileGuid and needs SetFile to have run.
        /// </summary>
        private FileBase fileBase;

        #region Properties

        private Visibility panelVisibility = Visibility.Collapsed;
        public Visibility PanelVisibility
        {
            get => panelVisibility;
            set => SetProperty(ref panelVisibility, value);
        }

        private string fileName;
        public string FileName
        {
            get => fileName;
            set => SetProperty(ref fileName, value);
        }

        private bool prohibitDownload;
        public bool ProhibitDownload
        {
            get => prohibitDownload;
            set
            {
                // Writes both backing fields directly instead of through their setters, so the
                // per-flag recompute and UpdateShowDetailsVisibility do not run here. Setting true
                // makes both flags true, and setting false clears both.
                if (SetProperty(ref prohibitDownload, value))
                {
                    {
                        prohibitDownloadOriginalFile = prohibitDownload;
                        prohibitDownloadPDFFile = prohibitDownload;
                        OnPropertyChanged(nameof(ProhibitDownloadOriginalFile));
                        OnPropertyChanged(nameof(ProhibitDownloadPDFFile));
                    }
                }
            }
        }

        private bool prohibitDownloadOriginalFile;
        public bool ProhibitDownloadOriginalFile
        {
            get => prohibitDownloadOriginalFile;
            set
            {
                // The two branches amount to original AND PDF: differing flags give false, and
                // matching flags give their shared value. The result goes to the backing field so
                // it is not copied back into the two flags.
                if (SetProperty(ref prohibitDownloadOriginalFile, value))
                {
                    if (prohibitDownloadOriginalFile != prohibitDownloadPDFFile)
                    {
                        prohibitDownload = false;
                    }
                    else
                    {
                        prohibitDownload = prohibitDownloadOriginalFile;
                    }
                    OnPropertyChanged(nameof(ProhibitDownload));

                    // Runs after every change to a single flag, because the details button depends
                    // on whether the two flags agree.
                    UpdateShowDetailsVisibility();
                }
            }
        }

        private bool prohibitDownloadPDFFile;
        public bool ProhibitDownloadPDFFile
        {
            get => prohibitDownloadPDFFile;
            set
            {
                // Mirrors ProhibitDownloadOriginalFile with the roles of the two flags swapped.
                if (SetProperty(ref prohibitDownloadPDFFile, value))
                {
                    if (prohibitDownloadPDFFile != prohibitDownloadOriginalFile)
                    {
                        prohibitDownload = false;
                    }
                    else
                    {
                        prohibitDownload = prohibitDownloadPDFFile;
                    }
                    OnPropertyChanged(nameof(ProhibitDownload));

                    UpdateShowDetailsVisibility();
                }
            }
        }

        private bool isShowDetails;
        public bool IsShowDetails
        {
            get => isShowDetails;
            set => SetProperty(ref isShowDetails, value);
        }

        private Visibility showDetailsButtonVisibility = Visibility.Collapsed;
        public Visibility ShowDetailsButtonVisibility
        {
            get => showDetailsButtonVisibility;
            set => SetProperty(ref showDetailsButtonVisibility, value);
        }

        private Visibility errorMessageDialogGridCoverVisibility = Visibility.Collapsed;
        public Visibility ErrorMessageDialogGridCoverVisibility
        {
            get => errorMessageDialogGridCoverVisibility;
            set => SetProperty(ref errorMessageDialogGridCoverVisibility, value);
        }

        #endregion

        #region Commands

        private RelayCommand updateCommand;
        public ICommand UpdateCommand
        {
            get
            {
                if (updateCommand == null)
                {
                    updateCommand = new RelayCommand(async p =>
                    {
                        // The panel stores prohibitions and the API takes permissions, so each
                        // flag is inverted: prohibiting the PDF file sends AllowExport = false.
                        FilePropertyMeta meta = new FilePropertyMeta
                        {
                            FileName = FileName,
                            AllowDownload = !ProhibitDownloadOriginalFile,
                            AllowExport = !ProhibitDownloadPDFFile
                        };

                        // The user ID and the file GUID are sent as strings.
                        var res = await _repository.ApiService.PutFileProperties(_repository.ProfileModel.UserProfile.ID.ToString(), fileBase.FileGuid.ToString(), meta);
                        if(res.HasError == true)
                        {
                            // The cover is shown only while the overlapping dialog is open and is
                            // collapsed again once the dialog is awaited.
                            ErrorMessageDialogGridCoverVisibility = Visibility.Visible;
                            MetroDialogSettings ds = new MetroDialogSettings
                            {
                                AnimateHide = false,
                                AnimateShow = false,
                                AffirmativeButtonText = Strings.OKButtonText,
                                NegativeButtonText = Strings.CancelButtonText,
                            };
                            await DialogManager.ShowOverlappingMessageAsync(string.Empty, Strings.FileProperty_Err_FailToUpdate, MessageDialogStyle.Affirmative, ds);
                            ErrorMessageDialogGridCoverVisibility = Visibility.Collapsed;
                            // The entry is logged after the dialog closes. The return leaves the
                            // panel visible with the user's edits, so Update can be pressed again.
                            App.logger.ErrorFormat("Failed to update the file properties. {0} \r\n\t\t\t {1} \r\n\t\t\t {2}", meta.FileName, res.ErrorMessage, res.Exception);
                            return;
                        }

                        // update setting for content
                        fileBase.UpdatePropertySettingMyContents(res.Result);

                        // The panel is hidden only after a successful update.
                        PanelVisibility = Visibility.Collapsed;
                    });
                }
                return updateCommand;
            }
        }
        private RelayCommand cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new RelayCommand(p =>
                    {
                        // Only hides the panel; the edited values stay in the fields until the
                        // next SetFile reloads them.
                        PanelVisibility = Visibility.Collapsed;
                    });
                }
                return cancelCommand;
            }
        }

        private RelayCommand showDetailsCommand;
        public ICommand ShowDetailsCommand
        {
            get
            {
                if (showDetailsCommand == null)
                {
                    showDetailsCommand = new RelayCommand(p =>
                    {
                        // Re-raising ProhibitDownload makes bindings read the combined flag again
                        // after the toggle, although its value is unchanged.
                        IsShowDetails = !IsShowDetails;
                        OnPropertyChanged(nameof(ProhibitDownload));
                    });
                }
                return showDetailsCommand;
            }
        }
        #endregion

        #region Public Methods

        public FilePropertyPanelViewModel(IRepository repository) : base()
        {
            _repository = repository;
        }
        /// <summary>
        /// Returns false for a null file or a failed fetch and true once the properties are loaded;
        /// the caller decides whether to show the panel.
        /// </summary>
        internal async Task<bool> SetFile(FileBase selectedFile)
        {
            if(selectedFile == null)
            {
                return false;
            }
            fileBase = selectedFile;
            var res = await _repository.ApiService.GetFileProperties(_repository.ProfileModel.UserProfile.ID.ToString(), fileBase.FileGuid.ToString());

            // On failure FileName still holds the previously loaded file's name, because it is
            // assigned only at the end, so that name is what gets logged.
            if (res.HasError == true)
            {
                await DialogManager.ShowMessageAsync(Strings.FileProperty_Err_FailToRetrieve, MessageDialogStyle.Affirmative);
                App.logger.ErrorFormat("Failed to retrieve the file properties. {0}. \r\n\t\t\t {1} \r\n\t\t\t {2}", FileName, res.ErrorMessage, res.Exception);
                return false;
            }

            // A missing value leaves the flag as it was for the previously loaded file instead of
            // resetting it.
            if (res.Result.AllowDownload.HasValue)
            {
                // Backing fields are written so the setters' cross-updates do not fire midway; the
                // notifications below announce all three values at once.
                prohibitDownloadOriginalFile = !res.Result.AllowDownload.Value;
            }
            if (res.Result.AllowExport.HasValue)
            {
                prohibitDownloadPDFFile = !res.Result.AllowExport.Value;
            }

            OnPropertyChanged(nameof(ProhibitDownloadOriginalFile));
            OnPropertyChanged(nameof(ProhibitDownloadPDFFile));
            // Example: original true and PDF false give false. Written to the backing field, so
            // nothing is fanned out to the two flags.
            prohibitDownload = prohibitDownloadOriginalFile && prohibitDownloadPDFFile;
            OnPropertyChanged(nameof(ProhibitDownload));

            // Recomputed here because the setters, which normally call it, were bypassed.
            UpdateShowDetailsVisibility();

            // Set last and through the property, so the panel is notified of the new name.
            FileName = res.Result.FileName;
            return true;
        }
        #endregion

        #region Private Methods
        private void UpdateShowDetailsVisibility()
        {
            // Visible when the two flags agree, for example both true, and collapsed when one is
            // true and the other false.
            ShowDetailsButtonVisibility = prohibitDownloadOriginalFile == prohibitDownloadPDFFile ? Visibility.Visible : Visibility.Collapsed;
            if (!ShowDetailsButtonVisibility.Equals(Visibility.Visible))
            {
                // When the flags differ the button is hidden and details are forced on. Nothing
                // here switches details back off when the flags agree again.
                IsShowDetails = true;
            }
        }
        #endregion

    }
}

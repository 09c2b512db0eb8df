/*
 * Backs the profile edit window: it loads the user's editable profile through ProfileModel,
 * exposes its fields, culture, subscriptions and focus flags for binding, and sends changes back
 * through IAPIService. The constructor starts the asynchronous profile load and the language
 * fetch, so computed properties return defaults until GetProfileInfo raises their change
 * notifications. Two User objects are kept: _userProfile, passed in, is the baseline for picture
 * comparison and cancel, while UpdateProfile is the loaded profile being edited. Saving validates
 * the fields, then uploads a new local picture or removes the server picture before calling
 * Update; a picked picture is first turned into a JPEG in a temp folder by CheckFile.
 */
namespace MelviNor.Client.Desktop.Application.ViewModel
{
    using Microsoft.Win32;
    using Model;
    using Model.Data;
    using Model.Repository;
    using RestApiClient;
    using RestApiClient.MetaData;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using UIFramework.View.Controls.Dialogs;
    using UIFramework;
    using Utilities;
    using Application = System.Windows.Application;

    /// <summary>
    /// Menu Packet: Profile Menu
    /// Main View:   Profile Edit Window
    /// </summary>
    internal class ProfileEditViewModel : SubViewModel
    {
        private const long MAX_PHOTO_BYTES = 204800;
        /// <summary>
        /// Name of the temp subfolder that CheckFile writes converted and resized pictures into,
        /// and that the delete helpers remove as a whole.
        /// </summary>
        private const string TempFolderName = "TO_Thumbnail";
        /// <summary>
        /// The bounding box for a picked picture: images wider or taller than this are resized to
        /// fit within 320 by 240 before upload.
        /// </summary>
        private const double MAX_THUMBNAIL_WIDTH = 320.0;
        private const double MAX_THUMBNAIL_HEIGHT = 240.0;
        /// <summary>
        /// Relative path appended to the API URL by ResetPictureCommand; a URL containing the API
        /// URL is what OnSaveProfile treats as a request to remove the server picture.
        /// </summary>
        private const string DefaultProfilePicImage = "Images/defaultUserThumbnail.jpg";

        /// <summary>
        /// The profile being edited, filled from ProfileModel once GetProfileInfo completes; null
        /// before that, which is why several getters fall back to defaults.
        /// </summary>
        private User _updateProfile;
        private ObservableCollection<CultureInfo> _availableLanguages = new ObservableCollection<CultureInfo>();
        /// <summary>
        /// The user passed to the constructor, kept as the reference for focus order, department,
        /// role, and the picture URL restored on cancel.
        /// </summary>
        private User _userProfile;
        private UserQuota _quota;
        private ChangeProfileMeta ChangeProfile;

        private readonly ProfileModel _profileModel;
        private readonly IAPIService _apiService;
        private readonly IRepository _repository;
        private CultureInfo _culture;
        private bool _subscription;
        private string _departmentName;
        private bool _isFirstNameFocus;
        private bool _isLastNameFocus;
        private string _errorMessage;
        private bool? _subscribeICalendar;
        private ICommand _modifyProfileCommand;
        private ICommand _cancelUpdateProfileCommand;
        private ICommand _pictureUploadCommand;
        private RelayCommand _resetPictureCommand;

        public User UpdateProfile
        {
            get
            {
                return _updateProfile;
            }
            set
            {
                _updateProfile = value;
                OnPropertyChanged("UpdateProfile");
            }
        }

        public UserQuota Quota
        {
            get
            {
                return _quota;
            }
            private set
            {
                _quota = value;
                OnPropertyChanged("Quota");
            }
        }

        /// <summary>
        /// Raised after the profile has loaded and all dependent property notifications have been
        /// sent.
        /// </summary>
        public event EventHandler ProfileEditView;

        /// <summary>
        /// The repository supplies configuration and the API URL, while the API service handles
        /// every server call, both directly and through ProfileModel.
        /// </summary>
        public ProfileEditViewModel(IRepository repo, IAPIService apiService, User user, UserQuota quota)
        {
            Title = "ProfileEdit";
            _repository = repo;
            _userProfile = user;
            Quota = quota;
            _apiService = apiService;
            _profileModel = new ProfileModel(apiService);
            // Async void, so the constructor continues as soon as the load reaches its first
            // await; the profile arrives later on.
            GetProfileInfo();
            RetrieveAvailableLanguages();
            SetIsFocus();
        }

        /// <summary>
        /// Loads the profile, points the picture URL at a cache-busting form so an updated picture
        /// is refetched, then notifies the view. Any failure is logged and swallowed, leaving
        /// UpdateProfile unset.
        /// </summary>
        private async void GetProfileInfo()
        {
            try
            {
                // The iCalendar setting from configuration is passed so the model knows whether to
                // load the iCalendar subscription.
                await _profileModel.LoadProfileInfo(IsICalendarEnabled);
                UpdateProfile = _profileModel.UserProfile;
                if (!string.IsNullOrEmpty(_profileModel.UserProfile.PictureUrl))
                {
                    UpdateProfile.PictureUrl = ThumbnailURIMeta.GetDecoratedUriForInvalidatingCache(new Uri(_profileModel.UserProfile.PictureUrl)).ToString();
                }
                // These properties are computed from UpdateProfile, so their bindings must be told
                // to re-read now that it is set.
                OnPropertyChanged("CurrentCulture");
                OnPropertyChanged("KanaVisibility");
                OnPropertyChanged("Subscription");
                OnPropertyChanged("IsICalendarEnabled");
                OnPropertyChanged("SubscribeICalendar");

                // Copying the delegate to a local before the null check keeps a concurrent
                // unsubscribe from leaving a null to invoke.
                var handler = ProfileEditView;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                // Message, inner exception and stack trace are joined into one log entry.
                App.logger.InfoFormat(string.Format("Failed to Get Profile Info for Editing: {0} \r\n --> {1} \r\n --> {2}", ex.Message, ex.InnerException, ex.StackTrace));
            }
        }

        /// <summary>
        /// Sets isFocus value after load user data
        /// </summary>
        private void SetIsFocus()
        {
            // Uses the constructor's user, so it can run before the profile load finishes; a rank
            // of 0 focuses the first-name field, any other value the last-name field.
            if (_userProfile.FirstNameRank == 0)
            {
                IsFirstNameFocus = true;
                IsLastNameFocus = false;
            }
            else
            {
                IsLastNameFocus = true;
                IsFirstNameFocus = false;
            }
        }

        /// <summary>
        /// Sets Username's and Username's Kana culture based on set language
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get
            {
                // Rebuilt from the profile's language code on every read, so the binding always
                // reflects UpdateProfile.Language.
                if (_updateProfile != null)
                {
                    _culture = new CultureInfo(UpdateProfile.Language);
                }
                else
                {
                    // Before the profile loads there is no language to read, so en-US is shown.
                    _culture = new CultureInfo("en-US");
                }
                return _culture;
            }

            set
            {
                // Writes the culture's Name, for example "ja-JP", back into the profile so it is
                // sent on save and checked by KanaVisibility.
                _culture = value;
                if (UpdateProfile != null)
                {
                    UpdateProfile.Language = _culture.Name;
                }
                OnPropertyChanged("CurrentCulture");
                // Kana fields depend on the language, so changing the culture must also refresh
                // their visibility.
                OnPropertyChanged("KanaVisibility");
            }
        }

        public bool Subscription
        {
            get
            {
                if (_updateProfile != null)
                {
                    // Read straight from the profile's subscription each time; the setter writes
                    // there too and needs a loaded profile.
                    _subscription = UpdateProfile.UserSubscription.IsSubscribedToMeetingNotesMail;
                }
                else
                {
                    _subscription = false;
                }
                return _subscription;
            }

            set
            {
                _subscription = value;
                UpdateProfile.UserSubscription.IsSubscribedToMeetingNotesMail = _subscription;
                OnPropertyChanged("Subscription");
            }
        }

        public string DepartmentName
        {
            get
            {
                // The department value "None" is shown as an empty field.
                if (_userProfile.Department.Equals("None"))
                {
                    return "";
                }
                return _userProfile.Department;
            }

            set
            {
                _departmentName = value;
                OnPropertyChanged("DepartmentName");
            }
        }

        public bool IsFirstNameFocus
        {
            get
            {
                return _isFirstNameFocus;
            }
            set
            {
                _isFirstNameFocus = value;
                OnPropertyChanged("IsFirstNameFocus");
            }
        }

        public bool IsLastNameFocus
        {
            get
            {
                return _isLastNameFocus;
            }
            set
            {
                _isLastNameFocus = value;
                OnPropertyChanged("IsLastNameFocus");
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                _errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        public bool? SubscribeICalendar
        {
            get
            {
                if (_updateProfile != null)
                {
                    // Nullable because the profile's iCalSend is nullable; false is returned until
                    // the profile is loaded.
                    _subscribeICalendar = UpdateProfile.UserSubscription.iCalSend;
                }
                else
                {
                    _subscribeICalendar = false;
                }

                return _subscribeICalendar;
            }
            set
            {
                _subscribeICalendar = value;
                UpdateProfile.UserSubscription.iCalSend = _subscribeICalendar;
                OnPropertyChanged("SubscribeICalendar");
            }
        }

        public Visibility LimitedUserLabelVisibility
        {
            get
            {
                if (_userProfile != null && _userProfile.UserRole == UserRole.LimitedUser)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public Visibility KanaVisibility
        {
            get
            {
                // Kana name fields are shown only when the language code is exactly "ja-JP"; the
                // comparison is ordinal and case sensitive.
                if (_updateProfile != null && _updateProfile.Language.Equals("ja-JP"))
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public string TenantURL
        {
            get
            {
                return _apiService.ServerName;
            }
        }

        public bool IsICalendarEnabled
        {
            get
            {
                // Comes from configuration at each read and is also passed into the profile load.
                return _repository.ConfigModel.IsEnableICalendarSetting;
            }
        }

        public ICommand ModifyProfileCommand
        {
            get
            {
                if (_modifyProfileCommand == null)
                {
                    // Created once on first access; the command can always execute and all checks
                    // happen inside OnSaveProfile.
                    _modifyProfileCommand = new RelayCommand(param => OnSaveProfile(), param => true);
                }
                return _modifyProfileCommand;
            }
        }

        public ICommand CancelUpdateProfileCommand
        {
            get
            {
                if (_cancelUpdateProfileCommand == null)
                {
                    _cancelUpdateProfileCommand = new RelayCommand(param => OnRequestCancelUpdateProfile(), param => true);
                }
                return _cancelUpdateProfileCommand;
            }
        }

        public ICommand PictureUploadCommand
        {
            get
            {
                if (_pictureUploadCommand == null)
                {
                    _pictureUploadCommand = new RelayCommand(param => OnRequestUpload(), param => true);
                }
                return _pictureUploadCommand;
            }
        }

        public ICommand ResetPictureCommand
        {
            get
            {
                // Lazily created once; the reset only changes the bound URL, and the server
                // picture is removed later when the profile is saved.
                return _resetPictureCommand ?? (_resetPictureCommand = new RelayCommand(
                    p =>
                    {
                        // Produces ApiUrl + "/Images/defaultUserThumbnail.jpg", which contains the
                        // API URL and so routes the save through RemoveUserThumbnail.
                        UpdateProfile.PictureUrl = string.Format(_repository.ApiService.ApiUrl + "/" + DefaultProfilePicImage);
                        
                    }));
            }
        }

        /// <summary>
        /// Raised when the user cancels, before the picture URL is restored.
        /// </summary>
        public event EventHandler ProfileUpdateCancelled;

        private void OnRequestCancelUpdateProfile()
        {
            var handler = ProfileUpdateCancelled;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

            // Supposed to remove changes made to picture, while not saving change
            // as we dont allow to enter edit mode to change user photo
            UpdateProfile.PictureUrl = _userProfile.PictureUrl;
        }

        /// <summary>
        /// Accepts only characters from U+30A0 to U+30FF, the Katakana block, so "タナカ" passes while
        /// Hiragana, Latin letters or a space fail; an empty string passes because All is true for
        /// no characters.
        /// </summary>
        private bool IsValidKana(string Name)
        {
            return Name.All((char charCode) => charCode >= '\u30A0' && charCode <= '\u30FF');
        }

        /// <summary>
        /// Raised only after the server accepts the update and the application culture has been
        /// switched.
        /// </summary>
        public event EventHandler ProfileUpdated;

        /// <summary>
        /// To Update Profile
        /// </summary>
        private async Task Update()
        {
            // Transform the User data into the change profile metadata, and attempt to update the user with the 
            // change profile information
            ChangeProfile = ToChangeProfileMeta(_updateProfile);
            // The picture URL is not part of the change metadata; picture changes travel through
            // the upload and remove calls made before this.
            AsyncResult<bool> result = await _apiService.UpdateUser(_updateProfile.ID, ChangeProfile);
            // If there is no error updating the profile, 
            // then set the current culture for the application to the language that the user's profile is set to
            if (result.HasError == false)
            {
                // Awaited on the UI dispatcher so the application culture is switched on the UI
                // thread before listeners of ProfileUpdated run.
                await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        App.SetCulture(new CultureInfo(_updateProfile.Language));
                    }));

                var handler = ProfileUpdated;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
            else
            {
                // A duplicate e-mail gets a localized message; any other failure shows the
                // exception's own message.
                if (result.Exception is DuplicateEmailException)
                {
                    ErrorMessage = Desktop.Application.Resources.Strings.Profile_DuplicateEmailAddress;
                }
                else
                {
                    ErrorMessage = result.Exception.Message;
                }
            }
        }

        /// <summary>
        /// Save handler: validates, shows a progress dialog, picks a picture path by the kind of
        /// picture URL, runs Update, and closes the dialog. ErrorMessage from a failed validation
        /// or call stays set for the view.
        /// </summary>
        private async void OnSaveProfile()
        {
            // On a validation failure ErrorMessage is already set and no dialog is shown.
            if (ProfileValuesChecker())
            {
                ProgressDialogController controller = await DialogManager.ShowProgressAsync(Desktop.Application.Resources.Strings.PROFILE, Desktop.Application.Resources.Strings.UPDATING, false);
                // A picture step is needed only when the URL is set and differs from the
                // constructor user's URL; otherwise just the profile fields are sent.
                if (!String.IsNullOrEmpty(_updateProfile.PictureUrl) && !_updateProfile.PictureUrl.Equals(_userProfile.PictureUrl))
                {
                    // A local path from CheckFile or the file dialog parses as a file URI, while
                    // server URLs do not.
                    if (new Uri(_updateProfile.PictureUrl).IsFile)
                    {
                        // After a successful upload the returned server URI replaces the local
                        // path so Update and the view use the uploaded picture.
                        AsyncResult<Uri> result = await _apiService.UploadUserThumnail(_updateProfile.PictureUrl, null);
                        if (!result.HasError)
                        {
                            _updateProfile.PictureUrl = result.Result.AbsoluteUri;
                            await Update();
                            // Temp pictures are removed only after the upload and update, at idle
                            // priority, so the upload has finished reading the file.
                            await Application.Current.Dispatcher.InvokeAsync(() =>
                                DeleteTempImageInBackground(), DispatcherPriority.SystemIdle);
                        }
                        else
                        {
                            ErrorMessage = Desktop.Application.Resources.Strings.Upload_Error_Unknown;
                        }
                    }
                    else if(_updateProfile.PictureUrl.Contains(_repository.ApiService.ApiUrl))
                    {
                        // A URL containing the API URL comes from ResetPictureCommand, so the
                        // server picture is removed instead of uploading a file.
                        var removeReslt = await _apiService.RemoveUserThumbnail();
                        // Both the call and its boolean result must succeed; otherwise the profile
                        // update is not sent.
                        if (!removeReslt.Result || removeReslt.HasError)
                        {
                            App.logger.ErrorFormat("Failed to Reset Profile Picture: " + removeReslt.ErrorMessage);
                            ErrorMessage = Desktop.Application.Resources.Strings.Upload_Error_Unknown;
                        }
                        else
                        {
                            // The URL is rebuilt in the cache-invalidating form from the profile
                            // model's picture URL before the update.
                            _updateProfile.PictureUrl = ThumbnailURIMeta.GetDecoratedUriForInvalidatingCache(new Uri(_profileModel.UserProfile.PictureUrl)).ToString();
                            await Update();
                        }
                    }
                    else
                    {
                        // Any other changed URL, such as a server URL, is saved with the profile
                        // fields only.
                        await Update();
                    }
                }
                else
                {
                    await Update();
                }
                // Reached on every branch, including upload or remove failures, so the progress
                // dialog closes after an error too.
                await controller.CloseAsync();
            }
        }

        /// <summary>
        /// Given a user, returns the user in ChangeProfileMeta object format
        /// </summary>
        /// <param name="user">User's profile information</param>
        /// <returns>The user's profile information with
        /// the properties set for changing user's profile</returns>
        private ChangeProfileMeta ToChangeProfileMeta(User user)
        {
            // Copies the editable fields, including the subscription object, into the shape the
            // update call expects.
            ChangeProfileMeta result = new ChangeProfileMeta
            {
                FirstName = user.FirstName,
                FirstNameKana = user.FirstNameKana,
                LastName = user.LastName,
                LastNameKana = user.LastNameKana,
                EMail = user.Email,
                UserSubscription = user.UserSubscription
            };
            // A null language is left out, so the metadata keeps its own default for Language.
            if (user.Language != null)
            {
                result.Language = user.Language;
            }

            return result;
        }

        private void RetrieveAvailableLanguages()
        {
            // Requests the LANGUAGES entry of the CTG_PUBLIC category; the callback may run off
            // the UI thread.
            _apiService.GetServerConfigurations(args =>
            {
                if (args.HasError == false)
                {
                    // The collection is bound to the view, so it is rebuilt on the UI dispatcher.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        // Only the first returned entry is used, and its value is a
                        // comma-separated list of culture names.
                        var languagesVal = args.Result.FirstOrDefault().Value;
                        // Spaces are removed and the text lowercased before splitting, so "en-US,
                        // ja-JP" yields "en-us" and "ja-jp", two cultures.
                        var languages = languagesVal.Replace(" ", "").ToLower().Split(',');
                        
                        // Cleared first so a repeated fetch replaces the list rather than
                        // appending duplicates.
                        AvailableLanguages.Clear();
                        foreach (var lang in languages)
                        {
                            AvailableLanguages.Add(new CultureInfo(lang));
                        }
                    }));
                }
            }, "CTG_PUBLIC", new List<string> { "LANGUAGES" });
        }

        public ObservableCollection<CultureInfo> AvailableLanguages
        {
            get { return _availableLanguages; }
            private set
            {
                _availableLanguages = value;
                OnPropertyChanged("AvailableLanguages");
            }
        }

        /// <summary>
        /// Verify if the Values being updated are Valid
        /// </summary>
        /// <returns></returns>
        private bool ProfileValuesChecker()
        {
            // The blank checks use trimmed text, so a name of only spaces counts as blank; they
            // run before the length checks so each failure shows one specific message.
            if (string.IsNullOrEmpty(UpdateProfile.FirstName.Trim()))
            {
                ErrorMessage = Desktop.Application.Resources.Strings.Profile_BlankFirstName;
                return false;
            }
            if (string.IsNullOrEmpty(UpdateProfile.LastName.Trim()))
            {
                ErrorMessage = Desktop.Application.Resources.Strings.Profile_BlankLastName;
                return false;
            }
            if (UpdateProfile.FirstName.Trim().Length > 50)
            {
                ErrorMessage = Desktop.Application.Resources.Strings.Profile_InvalidFirstNameLengthError;
                return false;
            }
            // Kana is optional: the character check runs only when a value is present, and the
            // first failing check sets the message and stops.
            if (!String.IsNullOrEmpty(UpdateProfile.FirstNameKana) &&
                !IsValidKana(UpdateProfile.FirstNameKana))
            {
                ErrorMessage = Desktop.Application.Resources.Strings.Profile_InvalidFirstNameKanaChar;
                return false;
            }
            // Reached only with valid kana, so this is the length limit of 50 characters after
            // trimming.
            if (!String.IsNullOrEmpty(UpdateProfile.FirstNameKana) && 
                IsValidKana(UpdateProfile.FirstNameKana) && 
                UpdateProfile.FirstNameKana.Trim().Length > 50)
            {
                ErrorMessage = Desktop.Application.Resources.Strings.Profile_InvalidFirstNameKanaLengthError;
                return false;
            }
            if (UpdateProfile.LastName.Trim().Length > 50)
            {
                ErrorMessage = Desktop.Application.Resources.Strings.Profile_InvalidLastNameLengthError;
                return false;
            }
            if (!String.IsNullOrEmpty(UpdateProfile.LastNameKana) &&
                !IsValidKana(UpdateProfile.LastNameKana))
            {
                ErrorMessage = Desktop.Application.Resources.Strings.Profile_InvalidLastNameKanaChar;
                return false;
            }
            if (!String.IsNullOrEmpty(UpdateProfile.LastNameKana) && 
                IsValidKana(UpdateProfile.LastNameKana) && 
                UpdateProfile.LastNameKana.Trim().Length > 50)
            {
                ErrorMessage = Desktop.Application.Resources.Strings.Profile_InvalidLastNameKanaLengthError;
                return false;
            }
            // E-mail is optional; when present it must pass the regex check and be at most 257
            // characters after trimming.
            if (!String.IsNullOrEmpty(UpdateProfile.Email))
            {
                        if (!MelviNor.Utilities.RegexValidation.IsValidEmailNoASCII(UpdateProfile.Email) || UpdateProfile.Email.Trim().Length > 257)
            {        
                ErrorMessage = Desktop.Application.Resources.Strings.Profile_InvalidEmailAddress;
                return false;
            }
			}
			

			// Every check passed and ErrorMessage was left unchanged.
			return true;
        }

        /// <summary>
        /// Acquires user count based on user email.
        /// </summary>
        /// 
        private async Task EmailCheck()
        {
            if (_updateProfile.Email != _userProfile.Email)
            {
                AsyncResult<int> result = await _apiService.GetUserCount(null, null, null, _updateProfile.Email);
                if (!result.HasError)
                {
                    if (result.Result == 0)
                    {
                        await Update();
                    }
                    else
                    {
                        ErrorMessage = Desktop.Application.Resources.Strings.Profile_EmailAlreadyExists;
                    }
                }
                else
                {
                    await TOErrorDialog.ShowError(Desktop.Application.Resources.Strings.PROFILE, result.Exception);
                }
            }
            else
            {
                await Update();
            }
        }

        private void OnRequestUpload()
        {
            // Single selection, filtered to image types from configuration or the built-in
            // default.
            OpenFileDialog fileDialog = new OpenFileDialog()
            {
                Multiselect = false,
                Filter = GetImageFiler()
            };

            // ShowDialog returns a nullable bool, and only true means a file was chosen.
            var result = fileDialog.ShowDialog();
            if (result == true)
            {
                string FileName = fileDialog.FileName;
                // CheckFile may replace the chosen path with a converted or resized temp copy, or
                // return an empty string when processing fails.
                UpdateProfile.PictureUrl = CheckFile(FileName);
            }
        }

        private string GetImageFiler()
        {
            // A configured filter wins; the default covers jpg, jpeg, png, gif and bmp in
            // OpenFileDialog's "description|patterns" form.
            string imageFilterStr = _repository.ConfigModel.ImageFilter;
            if (string.IsNullOrEmpty(imageFilterStr))
            {
                imageFilterStr = Desktop.Application.Resources.Strings.AddContents_ImageFiles + " (*.jpg;*.jpeg;*.png;*.gif;*.bmp)|*.jpg;*.jpeg;*.png;*.gif;*.bmp";
            }
            return imageFilterStr;
        }

        /// <summary>
        /// Resize image
        /// </summary>
        /// <param name="thumbnailPath"></param>
        /// <returns></returns>
        private string CheckFile(string thumbnailPath)
        {
            // Stays empty if processing throws, and that empty value is what the caller stores as
            // the picture URL.
            string tempPath = string.Empty;
           
            string fileName = Path.GetFileName(thumbnailPath);
            
            string ext = Path.GetExtension(thumbnailPath);
            
            // Creates the temp subfolder that all converted or resized copies are written into.
            string tempThumbnailFolder = TempPathHandler.CreateTempPath(TempFolderName);
            string newFilePath;
            Exception exception = null;
            try
            {
                // Any extension other than .jpg or .jpeg, compared without regard to case, is
                // first saved as a JPEG copy, so "photo.png" becomes "photo.jpg" in the temp
                // folder.
                if (!ext.ToLower().Equals(".jpeg") && !ext.ToLower().Equals(".jpg"))
                {
                    string filenNameWithoutEx = Path.GetFileNameWithoutExtension(thumbnailPath);
                    newFilePath = Path.Combine(tempThumbnailFolder, filenNameWithoutEx + ".jpg");
                    // Avoids overwriting an earlier copy with the same name in the temp folder.
                    newFilePath = CheckExistingFileName(newFilePath, tempThumbnailFolder);

                    // The using block disposes the image so the source file is released before it
                    // is read again below.
                    using (Image image = Image.FromFile(thumbnailPath))
                    {
                        image.Save(newFilePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                }
                else
                {
                    newFilePath = Path.Combine(tempThumbnailFolder, fileName);
                    newFilePath = CheckExistingFileName(newFilePath, tempThumbnailFolder);
                }

                // The original file is read again for the size check, so any resize starts from
                // the source picture, not the converted copy.
                using (Image image = Image.FromFile(thumbnailPath))
                {
                    // Example: a 1024 by 768 picture exceeds 320 by 240, so it is rotated per its
                    // EXIF data, resized to fit, and saved over newFilePath as JPEG.
                    if (image.Width > MAX_THUMBNAIL_WIDTH || image.Height > MAX_THUMBNAIL_HEIGHT)
                    {
                        Desktop.Application.Helper.ImageHelper.ExifRotate(image);
                        using (Image resizedImage = Desktop.Application.Helper.ImageHelper.ResizeImageWithSize(image, MAX_THUMBNAIL_WIDTH, MAX_THUMBNAIL_HEIGHT))
                        {
                            resizedImage.Save(newFilePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                        }
                    }
                }

                // A file exists here only if a conversion or a resize wrote one; a small jpg
                // leaves nothing written.
                if (File.Exists(newFilePath))
                {
                    tempPath = newFilePath; //picture has changed and will need to be uploaded
                }
                else
                {
                    tempPath = thumbnailPath; //picture hasn't changed so point to it's current URL
                }
            }
            catch (Exception err)
            {
                // The error is logged and a notification is shown after the catch, and the empty
                // path is returned.
                exception = err;
                App.logger.ErrorFormat("Failed to Upload profile picture: \r\n\t\t\t {0} \r\n\t\t\t {1}", err.Message, err.StackTrace);
            }
            if (exception != null)
            {
                Window.MaskBackgroundSettingWindowViewModel.ErrorMessageNotification();
            }
            return tempPath;
        }

        public static void DeleteTempImageInBackground()
        {
            // The deletion runs on a BackgroundWorker so removing the folder does not block the UI
            // thread that calls this.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s2, e2) =>
            {
                try
                {
                    string tempFolderPath = TempPathHandler.GetTempPath(TempFolderName);
                    if (Directory.Exists(tempFolderPath))
                    {
                        // Recursive delete removes the whole temp folder with every converted and
                        // resized picture in it; errors are only logged.
                        Directory.Delete(tempFolderPath, true);
                    }
                }
                catch (Exception exp)
                {
                    App.logger.Error(exp);
                }
            };
            worker.RunWorkerAsync();
        }

        public static void DeleteTempImageAsync()
        {
            // Runs on the caller's thread and hands removal of the thumbnail temp folder to
            // TempPathHandler.
            TempPathHandler.DeleteFolderInTempFolder(TempFolderName);
        }
        /// <summary>
        /// Returns the path unchanged when no file is there; otherwise a timestamp is added to the
        /// name. Only one such check is made.
        /// </summary>
        private static string CheckExistingFileName(string filePath, string directory)
        {
            if (File.Exists(filePath))
            {
                // For "photo.jpg" this yields "photo" + a timestamp in the form
                // "_yyyy.M.dd_H.mm.ss" + ".jpg", kept in the same directory.
                string newFileName = string.Format("{0}{1}{2}", Path.GetFileNameWithoutExtension(filePath), DateTime.Now.ToString("_yyyy.M.dd_H.mm.ss"), Path.GetExtension(filePath));
                filePath = Path.Combine(directory, newFileName);
            }
            return filePath;
        }
    }
}

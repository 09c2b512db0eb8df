/*
 * Backs a panel that issues a guest link for a meeting. The user gives an optional email and
 * display name, one of three languages, and encryption and email options, and DoneCommand sends
 * them to the API for the meeting in MeetingId. On success the browser and native URLs are shown
 * and AddedGuestSuccessfullyToMeeting is raised; on failure the panel is hidden and an error
 * message shown. Two Visibility properties switch between the input part and the result part, and
 * ClearGuestInfo resets the inputs for the next guest.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;
using MelviNor.Utilities;
using EventHandlerHelper = MelviNor.Client.Utilities.EventHandlerHelper;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// 临时会议功能创建访客链接画面的ViewModel
    /// </summary>
    internal class IssueGuestLinkViewModel : ModelBase
    {
        /// <summary>
        /// Supplies the ApiService and the current UserID that DoneCommand sends with each request.
        /// </summary>
        private IRepository repository;

        public ObservableCollection<CultureInfo> Languages { get; set; }
        public string MeetingId { get; set; }
        // 出行签发 可以跳过 等待页面 自动加入
        private bool AutoJoin { get ; set; }

        /// <summary>
        /// 被搜索选中的系统语言
        /// </summary>
        private CultureInfo _SelectedLanguage;
        public CultureInfo SelectedLanguage
        {
            get
            {
                return _SelectedLanguage;
            }
            set
            {
                if (_SelectedLanguage != value)
                {
                    this._SelectedLanguage = value;
                    this.OnPropertyChanged("SelectedLanguage");
                }
            }
        }
        private string email;
        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                email = value;
                this.OnPropertyChanged("Email");
            }
        }
        private string displayName;
        /// <summary>
        /// Guestの表示名
        /// </summary>
        public string DisplayName
        {
            get
            {
                return displayName;
            }
            set
            {
                displayName = value;
                this.OnPropertyChanged("DisplayName");
            }
        }
        /// <summary>
        /// Encryption is requested by default. DoneCommand reads this field directly.
        /// </summary>
        private bool toEncrypt = true;

        public bool ToEncrypt
        {
            get
            {
                return toEncrypt;
            }
            set
            {
                toEncrypt = value;
                this.OnPropertyChanged("ToEncrypt");
            }
        }

        private bool toSendEmail;

        public bool ToSendEmail
        {
            get
            {
                return toSendEmail;
            }
            set
            {
                toSendEmail = value;
                this.OnPropertyChanged("ToSendEmail");
            }
        }

        private string browserURL;

        /// <summary>
        /// WebブラウザーのURL
        /// </summary>
        public string BrowserURL
        {
            get
            {
                return browserURL;
            }
            // Private setter: only a successful DoneCommand fills the URLs.
            private set
            {
                browserURL = value;
                this.OnPropertyChanged("BrowserURL");
            }
        }
        private string nativeURL;

        /// <summary>
        /// ネイティブURL
        /// </summary>
        public string NativeURL
        {
            get
            {
                return nativeURL;
            }
            private set
            {
                nativeURL = value;
                this.OnPropertyChanged("NativeURL");
            }
        }
        /// <summary>
        /// Both parts start collapsed; the constructor then shows the input part.
        /// </summary>
        private Visibility addGuestVisibility = Visibility.Collapsed;

        public Visibility AddGuestVisibility
        {
            get
            {
                return addGuestVisibility;
            }
            set
            {
                addGuestVisibility = value;
                this.OnPropertyChanged("AddGuestVisibility");
            }
        }

        private Visibility showResultVisibility = Visibility.Collapsed;

        public Visibility ShowResultVisibility
        {
            get
            {
                return showResultVisibility;
            }
            set
            {
                showResultVisibility = value;
                this.OnPropertyChanged("ShowResultVisibility");
            }
        }

        public IssueGuestLinkViewModel(IRepository repo)
        {
            repository = repo;

            // Fixed choice of three cultures. SelectedLanguage is matched by culture name against
            // the resource culture.
            Languages = new ObservableCollection<CultureInfo>
            {
                new CultureInfo("ja-JP"),
                new CultureInfo("en-US"),
                new CultureInfo("zh-CN")
            };
            // Null when the UI culture is not one of the three listed; DoneCommand then uses the
            // first listed language.
            SelectedLanguage = Languages.FirstOrDefault(c => c.Name == Strings.Culture.Name);

            AddGuestVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Disables DoneCommand while a request runs. Both the success and the failure path set it
        /// back to false.
        /// </summary>
        bool IsAddingGuest { get; set; }
        #region Commands

        RelayCommand doneCommand;
        public System.Windows.Input.ICommand DoneCommand
        {
            get
            {
                // Enabled only when no request is running and the email is null, empty, or passes
                // RegexValidation.IsValidEmailNoASCII. So the email is optional, but any other
                // text must validate.
                return doneCommand ?? (doneCommand = new RelayCommand(async p =>
                {
                    IsAddingGuest = true;

                    // Progress dialog with no cancel button and no animations, via
                    // progressDialogSettings.
                    var progress = await DialogManager.ShowProgressAsync(Strings.IssueGuestLink_IssuingLink_Label, string.Empty, false, null, progressDialogSettings, false);

                    // Email and DisplayName are sent as entered. Autojoin is true only when
                    // DisplayName has non-whitespace text. The language falls back to the first
                    // listed culture, ja-JP, when none is selected.
                    GuestAddToMeetingOrRoomMeta info = new GuestAddToMeetingOrRoomMeta()
                    {
                        GuestEmail = Email,
                        DisplayName = DisplayName,
                        Language = (SelectedLanguage ?? Languages.First()).Name,
                        Autojoin = !String.IsNullOrWhiteSpace(DisplayName),
                        EnableEncryption = toEncrypt,
                        SendEmail = ToSendEmail
                    };

                    var result = await repository.ApiService.AddGuestToMeeting(info, MeetingId, repository.ApiService.UserID);

                    // Progress may be null, so it is closed only when present. It is closed before
                    // the result is checked, so it does not stay open over the result or the
                    // error.
                    if (progress != null)
                    {
                        await progress.CloseAsync();
                    }

                    if (!result.HasError)
                    {
                        BrowserURL = result.Result.BrowserUrl;
                        NativeURL = result.Result.NativeUrl;

                        ShowResultVisibility = Visibility.Visible;

                        // The event argument is always true, and the failure path raises nothing.
                        EventHandlerHelper.RaiseEvent(AddedGuestSuccessfullyToMeeting, this, true);
                    }
                    else
                    {
                        // Hides both parts before the error dialog; the entered values are kept.
                        HidePanel();

                        await DialogManager.ShowMessageAsync(Strings.UNKNOWN_ERROR, MessageDialogStyle.Affirmative);
                    }

                    IsAddingGuest = false;
                },
                p => !IsAddingGuest && ((string.IsNullOrEmpty(Email) && string.IsNullOrWhiteSpace(Email)) || RegexValidation.IsValidEmailNoASCII(Email))
                ));
            }
        }

        RelayCommand cancelCommand;
        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(p =>
                {
                  // Collapses only the input part. ShowResultVisibility and the entered values are
                  // left as they were.
                  AddGuestVisibility = Visibility.Collapsed;
                }
                ));
            }
        }

        RelayCommand oKCommand;

        public System.Windows.Input.ICommand OKCommand
        {
            get
            {
                return oKCommand ?? (oKCommand = new RelayCommand(p =>
               {
                   // Collapses both the result and the input part.
                   HidePanel();

               }
                ));
            }
        }

        RelayCommand copyCommand;
        public System.Windows.Input.ICommand CopyCommand
        {
            get
            {
                return copyCommand ?? (copyCommand = new RelayCommand(
                    p =>
                    {
                        // The parameter comes from the view. Anything other than a string is
                        // ignored, so a null URL copies nothing.
                        if (p is string)
                        {
                            ClipboardHelper.CopyTextToClipboard(p as string);
                        }
                    }
                ));
            }
        }
        #endregion

        internal void ClearGuestInfo()
        {
            // Resets the inputs but leaves ToEncrypt, the URLs and both visibilities unchanged.
            DisplayName = String.Empty;
            Email = String.Empty;
            // Re-matched to the resource culture, so it becomes null when that culture is not
            // listed.
            SelectedLanguage = Languages.FirstOrDefault(c => c.Name == Strings.Culture.Name);
            ToSendEmail = false;
        }

        /// <summary>
        /// Guest招待成功時に、イベントを発生
        /// </summary>
        public event EventHandler<bool> AddedGuestSuccessfullyToMeeting;

        private void HidePanel()
        {
            ShowResultVisibility = Visibility.Collapsed;
            AddGuestVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shared by all instances; turns off the show and hide animations of the progress dialog.
        /// </summary>
        static readonly MetroDialogSettings progressDialogSettings = new MetroDialogSettings { AnimateHide = false, AnimateShow = false };
    }
}

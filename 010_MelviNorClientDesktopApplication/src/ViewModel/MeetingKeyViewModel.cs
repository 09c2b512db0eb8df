using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.Helper;
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// This class is viewmodel class of meetingkey and meetingroomkey.
    /// It calls Rest API depending on view flag change and property edit.
    /// </summary>
    public class MeetingKeyViewModel : ModelBase
    {
        #region Fields
        private IRepository repository;
        private string MeetingRoomId;
        private bool IsRoom;
        private MeetingKey originalMeetingKey;
        private bool isEditingPin = false;
        private Visibility confirmMessageGridCoverVisibility = Visibility.Collapsed;
        private Visibility meetingKeyPanelVisibility = Visibility.Collapsed;
        private bool ViewingFromInMeeting;
        private bool isProcessing = false;
        private Visibility pinRowVisibility = Visibility.Collapsed;
        private Visibility setSecurityCodeButtonVisibility = Visibility.Collapsed;
        private Visibility setSecurityCodeTextBoxVisibility = Visibility.Collapsed;
        private Visibility displaySecurityCodeVisibility = Visibility.Collapsed;
        private Visibility failedMessageVisibility = Visibility.Collapsed;
        private MeetingKey meetingKey;
        private bool isDetailedView = false;
        private string guestCountString = string.Empty;
        private bool guestCountEditing = false;
        private bool isSecurityCodeTextBoxFocused = false;
        #region Allowance Check Boxes
        private bool allowPin = false;
        private bool allowGuestAccount = false;
        private bool isAllClient = false;
        private bool isAppClient = false;
        private bool isBrowserClient = false;
        #endregion Allowance Check Boxes

        #region Commands
        private RelayCommand closeCommand;
        private RelayCommand showAboutMeetingKeyURLToolTipCommand;
        private RelayCommand issueMeetingKeyURLCommand;
        private RelayCommand setSecurityCodeCommand;
        private RelayCommand applySecurityCodeCommand;
        private RelayCommand copyToClipboardCommand;
        private RelayCommand switchViewCommand;
        private RelayCommand applyChangesDetailedViewCommand;
        private RelayCommand decreaseGuestCountCommand;
        private RelayCommand increaseGuestCountCommand;
        private RelayCommand editPinCommand;
        private RelayCommand panelClickedCommand;
        #endregion
        #endregion Fields

        #region Constructor
        /// <summary>
        /// Takes a snapshot clone of the key before any edit, so MeetingKeyDataEdited and the
        /// detailed save can compare against it. PrepareViewModel runs before the id and flags are
        /// stored; it only reads MeetingKey, IsDetailedView and the repository config, so it does
        /// not depend on them.
        /// </summary>
        public MeetingKeyViewModel(MeetingKey mk, IRepository repo, string meetingOrRoomId, bool isRoom = false, bool viewingFromInMeeting = false)
        {
            MeetingKey = mk;
            // The clone must be taken before PrepareViewModel, because PrepareUserTypeRowValues
            // can overwrite MaxKeyGuestNumber with the tenant maximum. Cloning afterwards would
            // hide that change from the comparison.
            originalMeetingKey = (MeetingKey)mk.Clone();
            repository = repo;
            PrepareViewModel();

            MeetingRoomId = meetingOrRoomId;
            IsRoom = isRoom;
            ViewingFromInMeeting = viewingFromInMeeting;
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// We need this property to bind in metro dialog control.
        /// MetroDialogs that inherit dialog manager can not bind with repository property.
        /// </summary>
        public int TenantMaxKeyGuestNumber
        {
            get
            {
                return repository.ConfigModel.MaxNumberOfKeyGuest;
            }
        }

        /// <summary>
        /// The visibility of overlapping control grid.
        /// </summary>
        public Visibility ConfirmMessageGridCoverVisibility
        {
            get
            {
                return confirmMessageGridCoverVisibility;
            }
            set
            {
                SetProperty(ref confirmMessageGridCoverVisibility, value);
            }
        }
        /// <summary>
        /// Property to change button status.
        /// </summary>
        public bool IsProcessing
        {
            get { return isProcessing; }
            set { SetProperty(ref isProcessing, value); }
        }
        /// <summary>
        /// Store bound meetingkey data. 
        /// This is loaded from json file in repository.
        /// </summary>
        public MeetingKey MeetingKey
        {
            get
            {
                return meetingKey;
            }
            set
            {
                SetProperty(ref meetingKey, value);
            }
        }
        /// <summary>
        /// Visibility of entire view.
        /// </summary>
        public Visibility MeetingKeyPanelVisibility
        {
            get
            {
                return meetingKeyPanelVisibility;
            }
            set
            {
                SetProperty(ref meetingKeyPanelVisibility, value);
            }
        }
        /// <summary>
        /// Visibility of security code, and client type row.
        /// </summary>
        public Visibility PinRowVisibility
        {
            get
            {
                return pinRowVisibility;
            }
            set
            {
                SetProperty(ref pinRowVisibility, value);
            }
        }
        /// <summary>
        /// Visibility of "Edit Security Code" button
        /// </summary>
        public Visibility SetSecurityCodeButtonVisibility
        {
            get
            {
                return setSecurityCodeButtonVisibility;
            }
            set
            {
                SetProperty(ref setSecurityCodeButtonVisibility, value);
            }
        }
        /// <summary>
        /// Visibility of textbox to set security code.
        /// </summary>
        public Visibility SetSecurityCodeTextBoxVisibility
        {
            get
            {
                return setSecurityCodeTextBoxVisibility;
            }
            set
            {
                SetProperty(ref setSecurityCodeTextBoxVisibility, value);
            }
        }
        /// <summary>
        /// Visibility of security code textbox filled with Pin, 
        /// to show security code value. 
        /// </summary>
        public Visibility DisplaySecurityCodeVisibility
        {
            get
            {
                return displaySecurityCodeVisibility;
            }
            set
            {
                SetProperty(ref displaySecurityCodeVisibility, value);
            }
        }
        /// <summary>
        /// Visibility of error message.
        /// </summary>
        public Visibility FailedMessageVisibility
        {
            get
            {
                return failedMessageVisibility;
            }
            set
            {
                SetProperty(ref failedMessageVisibility, value);                
            }
        }
        /// <summary>
        /// Property to indicate this meeting key viewmodel has simple view or detailed view
        /// </summary>
        public bool IsDetailedView
        {
            get
            {
                return isDetailedView;
            }
            set
            {
                SetProperty(ref isDetailedView, value);
            }
        }

        public string GuestCountString
        {
            get
            {
                return guestCountString;
            }
            set
            {
                // Only a string that parses as an integer reaches MeetingKey.MaxKeyGuestNumber. An
                // empty or non-numeric entry leaves the last parsed value in place and does not
                // clear it.
                if (SetProperty(ref guestCountString, value))
                {
                    int tempValue;
                    if (int.TryParse(GuestCountString, out tempValue))
                    {
                        MeetingKey.MaxKeyGuestNumber = tempValue;
                    }
                }
            }
        }
        /// <summary>
        /// Property to indicate whether guest count text box is in edit mode.
        /// </summary>
        public bool GuestCountEditing
        {
            get
            {
                return guestCountEditing;
            }
            set
            {
                SetProperty(ref guestCountEditing, value);
            }
        }
        /// <summary>
        /// Property to indicate that meetingkey data is edited before it is saved.
        /// It is used in SwitchView command.
        /// </summary>
        public bool MeetingKeyDataEdited
        {
            get
            {
                if (!IsDetailedView)
                {
                    return false;
                }

                // This getter has side effects. It can collapse the pin row, reset the pin and
                // client type through ResetValuesForPinAndClient, and rewrite the guest count, so
                // every CanExecute query of ApplyChangesDetailedViewCommand may change state.
                PrepareSecurityCodeAndClientTypeRowVisibility();
                PrepareUserTypeRowValues();

                // whether user allow changed, guest account changed, pin code changed, client type changed.
                bool canJoin;
                bool guestsAllowed;
                bool pinChanged;

                // user allow
                canJoin = originalMeetingKey.UserAllowed != MeetingKey.UserAllowed;

                // if value is empty, then the original api response returns null and is shown as user allow unchecked. 
                // if the user does not edit it, send api request is not called, otherwise a conflict issue occurs.
                if (originalMeetingKey.UserAllowed == null && MeetingKey.UserAllowed == false)
                {
                    canJoin = false;
                }

                // max guest count
                guestsAllowed = originalMeetingKey.MaxKeyGuestNumber != MeetingKey.MaxKeyGuestNumber;

                // A cleared guest box (null) against an original of 0 counts as unchanged, because
                // the save sends null as 0 anyway. For example, original 0 and current null do not
                // enable Apply.
                if (MeetingKey.MaxKeyGuestNumber == null && originalMeetingKey.MaxKeyGuestNumber == 0)
                {
                    guestsAllowed = false;
                }

                // pin
                pinChanged = originalMeetingKey.Pin != MeetingKey.Pin;
                
                // originally Pin is null, but now it is empty, not need to call set api request.
                if (string.IsNullOrEmpty(originalMeetingKey.Pin) && string.IsNullOrEmpty(MeetingKey.Pin))
                {
                    pinChanged = false;
                }

                // ClientType is compared directly. It only changes when one of the client check
                // boxes is set to true.
                if (canJoin || guestsAllowed || pinChanged || originalMeetingKey.ClientType != MeetingKey.ClientType)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Property to indicate security code textbox is focused or not.
        /// If it is not focused, update ui.
        /// </summary>
        public bool IsSecurityCodeTextBoxFocused
        {
            get
            {
                return isSecurityCodeTextBoxFocused;
            }
            set
            {
                // Work happens only on a real change to false while in detailed view. Losing focus
                // then either locks in a typed pin or unchecks AllowPin when the box is still
                // empty.
                if (SetProperty(ref isSecurityCodeTextBoxFocused, value))
                {
                    if (isSecurityCodeTextBoxFocused)
                    {
                        return;
                    }
                    if(IsDetailedView)
                    {
                        SecurityCodeTextBoxIsNotFocused();
                    }
                }
            }
        }

        /// <summary>
        /// This check box is bound as two-way in UI.
        /// </summary>
        public bool AllowPin
        {
            get
            {
                return allowPin;
            }
            set
            {
                // Unchecking clears the pin immediately. Checking with no existing pin opens the
                // edit box on the next layout pass. Passing false means detailed view follows
                // isEditingPin and simple view is not forced into edit mode.
                if (SetProperty(ref allowPin, value))
                {
                    if (!value)
                    {
                        MeetingKey.Pin = null;
                    }
                    else if(string.IsNullOrEmpty(MeetingKey.Pin))
                    {
                        isEditingPin = true;
                    }

                    PrepareSecurityCodeRowVisibleItems(false);
                }
            }
        }
        /// <summary>
        /// This check box is bound as two-way in UI.
        /// </summary>
        public bool AllowGuestAccount
        {
            get
            {
                return allowGuestAccount;
            }
            set
            {
                if (SetProperty(ref allowGuestAccount, value))
                {
                    // Unchecking clears the guest limit to null. Checking does not set a number
                    // here; PrepareUserTypeRowValues fills in the tenant maximum later.
                    if (!value)
                    {
                        MeetingKey.MaxKeyGuestNumber = null;
                    }
                }
            }
        }
        /// <summary>
        /// This check box is bound as two-way in UI.
        /// </summary>
        public bool IsAllClient
        {
            get
            {
                return isAllClient;
            }
            set
            {
                if (SetProperty(ref isAllClient, value))
                {
                    // The three client-type setters only act on true, so the view must make them
                    // mutually exclusive, for example as radio buttons. Setting one to false never
                    // resets ClientType.
                    if (value)
                    {
                        MeetingKey.ClientType = ClientTypeMeetingKey.All;
                    }
                }
            }
        }
        /// <summary>
        /// This check box is bound as two-way in UI.
        /// </summary>
        public bool IsAppClient
        {
            get
            {
                return isAppClient;
            }
            set
            {
                if (SetProperty(ref isAppClient, value))
                {
                    if (value)
                    {
                        MeetingKey.ClientType = ClientTypeMeetingKey.App;
                    }
                }
            }
        }
        /// <summary>
        /// This check box is bound as two-way in UI.
        /// </summary>
        public bool IsBrowserClient
        {
            get
            {
                return isBrowserClient;
            }
            set
            {
                if (SetProperty(ref isBrowserClient, value))
                {
                    if (value)
                    {
                        MeetingKey.ClientType = ClientTypeMeetingKey.Browser;
                    }
                }
            }
        }
        /// <summary>
        /// This is bound to infomation icon of allow join user info
        /// </summary>
        public bool IsUserAllowed
        {
            get
            {
                return repository.ConfigModel.AllowJoinMeetingByKey;
            }
        }
        /// <summary>
        /// This is bound to infomation icon of allow guest info
        /// </summary>
        public bool IsGuestAllowed
        {
            get
            {
                // Guests count as allowed at tenant level whenever the configured maximum is above
                // 0. With 0 or a negative value the guest option is shown as disabled.
                return repository.ConfigModel.MaxNumberOfKeyGuest > 0;
            }
        }
        #endregion Properties

        #region Commands
        /// <summary>
        /// Hides entire view, simple/detailed view.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return closeCommand ?? (closeCommand = new RelayCommand(p =>
                {
                    // A Visibility parameter of Visible is ignored. This lets the same command be
                    // bound to a visibility change and still close only on hide. Null or any other
                    // parameter closes the panel.
                    if (p != null)
                    {
                        if (p is Visibility)
                        {
                            if ((Visibility)p == Visibility.Visible)
                            {
                                return;
                            }
                        }
                    }
                    HintManager.Instance.AboutMeetingKeyURLHelp.IsVisible = false;
                    MeetingKeyPanelVisibility = Visibility.Collapsed;
                }));
            }
        }
        /// <summary>
        /// Show tool tip that explains meeting key.
        /// Tool tip does not work with template popup.
        /// In command, its visibility is toggled.
        /// </summary>
        public ICommand ShowAboutMeetingKeyURLToolTipCommand
        {
            get
            {
                return showAboutMeetingKeyURLToolTipCommand ?? (showAboutMeetingKeyURLToolTipCommand = new RelayCommand(p =>
                {
                    HintManager.Instance.AboutMeetingKeyURLHelp.IsVisible = true;
                    // tooltip works after dialog is closed
                    HintManager.Instance.IsDialogOpen = false;
                }));
            }
        }
        /// <summary>
        /// This command calls API request to create(update) meeting key/room key. 
        /// It is bound to issue meeting key url button and issue meeting room key url button.
        /// Only simple view uses these buttons. 
        /// In simple view, user changes valus according to view flags.
        /// When the buttons are clicked, create api is requested with changed view flags(allowance checkbox in view)
        /// Then it gets response ang set meetingkey with new key and the others are same.
        /// And it changes view by prepare meeting key view.
        /// </summary>
        public ICommand IssueMeetingKeyURLCommand
        {
            get
            {
                return issueMeetingKeyURLCommand ?? (issueMeetingKeyURLCommand = new RelayCommand(async p =>
                {
                    IsProcessing = true;

                    // Simple-view issue sends only tenant defaults with no pin. After success,
                    // CallRestAPI has already replaced MeetingKey and the snapshot, so
                    // PrepareViewModel rebuilds every flag from the server's reply.
                    var result = await CreateMeetingKeySimpleView();

                    if (result)
                    {
                        PrepareViewModel();
                    }

                    // InvalidateRequerySuggested forces WPF to re-evaluate CanExecute after the
                    // await. Without it, button states can stay stale until the next input event.
                    IsProcessing = false;
                    CommandManager.InvalidateRequerySuggested();
                }, p => 
                {
                    if (IsDetailedView)
                    {
                        return false;
                    }
                    return true;
                }));
            }
        }
        /// <summary>
        /// Set visibility property of security row items.
        /// </summary>
        public ICommand SetSecurityCodeCommand
        {
            get
            {
                return setSecurityCodeCommand ?? (setSecurityCodeCommand = new RelayCommand(p =>
                {
                    isEditingPin = true;
                    PrepareSecurityCodeRowVisibleItems(isEditingPin);
                }, p => 
                {
                    if (IsDetailedView)
                    {
                        return false;
                    }
                    return true;
                }));
            }
        }
        /// <summary>
        /// This command calls API request to create(update) meeting key/room key. 
        /// It is bound to apply changes button of pin text box.
        /// Only simple view uses these buttons. 
        /// Then it gets response ang set meetingkey with new key and the others are same.
        /// </summary>
        public ICommand ApplySecurityCodeCommand
        {
            get
            {
                return applySecurityCodeCommand ?? (applySecurityCodeCommand = new RelayCommand(async p =>
                {
                    IsProcessing = true;

                    // In simple view the other fields are always reset to tenant defaults; only
                    // the typed pin is carried into the request.
                    var result = await CreateMeetingKeySimpleView(MeetingKey.Pin);

                    if (result)
                    {
                        PrepareSecurityCodeRowVisibleItems();
                    }

                    IsProcessing = false;
                    CommandManager.InvalidateRequerySuggested();

                }, p => 
                {
                    if (string.IsNullOrEmpty(MeetingKey.Pin))
                    {
                        return false;
                    }
                    if (IsDetailedView)
                    {
                        return false;
                    }

                    return true;
                }));
            }
        }
        /// <summary>
        /// Copy to clipboard command.
        /// Bound to meeting key url box and meeting key guest url box.
        /// </summary>
        public ICommand CopyToClipboardCommand
        {
            get
            {
                return copyToClipboardCommand ?? (copyToClipboardCommand = new RelayCommand(p => 
                {
                    var param = p as string;

                    App.logger.Info("Meeting Key Copy data to Clipboard");

                    ClipboardHelper.CopyTextToClipboard(param);
                }));
            }
        }
        /// <summary>
        /// Switch view command.
        /// Simple view property is toggled when detailed view is in edited mode,
        /// meetingkey save help message appears.
        /// Otherwise, it just changes view by preparing property values.
        /// </summary>
        public ICommand SwitchViewCommand
        {
            get
            {
                return switchViewCommand ?? (switchViewCommand = new RelayCommand(p =>
                {
                    // Leaving detailed view with unsaved edits is blocked. The save hint is shown
                    // instead, and the edits stay on MeetingKey without being reverted.
                    if (IsDetailedView && MeetingKeyDataEdited)
                    {
                        HintManager.Instance.MeetingKeySaveHelp.IsVisible = true;
                        // tooltip works after dialog is closed
                        HintManager.Instance.IsDialogOpen = false;
                    }
                    else
                    {
                        IsDetailedView = !IsDetailedView;

                        PrepareViewModel();
                    }
                }));
            }
        }
        /// <summary>
        /// This command calls API request to create(update) meeting key/room key. 
        /// It is bound to apply changes button of detailed view.
        /// </summary>
        public ICommand ApplyChangesDetailedViewCommand
        {
            get
            {
                return applyChangesDetailedViewCommand ?? (applyChangesDetailedViewCommand = new RelayCommand(async p =>
                {
                    IsProcessing = true;
                    HintManager.Instance.MeetingKeySaveHelp.IsVisible = false;
                    // The result is ignored. On a cancelled confirmation or a failed request the
                    // edited values stay in MeetingKey, and Apply remains enabled because they
                    // still differ from the snapshot.
                    await CreateMeetingKeyDetailView();
                    IsProcessing = false;
                    isEditingPin = false;
                    CommandManager.InvalidateRequerySuggested();
                }, p => 
                {
                    // Processing is not checked before edits, so Apply stays enabled while a
                    // request is running as long as the data differs.
                    if (MeetingKeyDataEdited)
                    {
                        return true;
                    }
                    else if (IsProcessing)
                    {
                        return false;
                    }

                    return false;
                }));
            }
        }
        /// <summary>
        /// This command decrease guest count value in text box
        /// and the original meetingkey.
        /// It only works in simple view. 
        /// </summary>
        public ICommand DecreaseGuestCountCommand
        {
            get
            {
                return decreaseGuestCountCommand ?? (decreaseGuestCountCommand = new RelayCommand(p => 
                {
                    int count;
                    if (int.TryParse(GuestCountString, out count))
                    {
                        // The count never goes below 1 through this command. A zero-guest key is
                        // reached only by unchecking AllowGuestAccount.
                        if (count > 1)
                        {
                            count--;
                            GuestCountString = count.ToString();
                            MeetingKey.MaxKeyGuestNumber = count;
                        }
                    }
                }));
            }
        }
        /// <summary>
        /// This command increase guest count value in text box
        /// and the original meetingkey.
        /// It only works in simple view. 
        /// </summary>
        public ICommand IncreaseGuestCountCommand
        {
            get
            {
                return increaseGuestCountCommand ?? (increaseGuestCountCommand = new RelayCommand(p =>
                {
                    int count;
                    int maxCount;
                    if (int.TryParse(GuestCountString, out count))
                    {
                        bool success;
                        // The tenant maximum is round-tripped through a string only to get an int,
                        // and that always succeeds for an int. For example, count 3 and maximum 4
                        // gives 4, then the button stops.
                        success = int.TryParse(TenantMaxKeyGuestNumber.ToString(), out maxCount);

                        //  compare should be made between same type 
                        if (success && count < maxCount)
                        {
                            // if count is 3 and max is 4, then we can increase value within max value.
                            count++;
                            GuestCountString = count.ToString();
                            MeetingKey.MaxKeyGuestNumber = count;
                        }
                    }
                }));
            }
        }
        /// <summary>
        /// Let Security code textbox editable
        /// </summary>
        public ICommand EditPinCommand
        {
            get
            {
                return editPinCommand ?? (editPinCommand = new RelayCommand(p =>
                {
                    isEditingPin = true;
                    PrepareSecurityCodeRowVisibleItems(isEditingPin);
                }));
            }
        }
        /// <summary>
        /// To prepare view when textbox is edited. 
        /// </summary>
        public ICommand PanelClickedCommand
        {
            get
            {
                return panelClickedCommand ?? (panelClickedCommand = new RelayCommand(p =>
                {
                    if (!IsDetailedView)
                    {
                        return;
                    }
                    IsSecurityCodeTextBoxFocused = false;
                }));
            }
        }
        #endregion Commands

        #region Methods
        /// <summary>
        /// When new meeting key url is issued or meeting key url is deleted, then prepare viewmodel.
        /// </summary>
        private void PrepareViewModel()
        {
            HintManager.Instance.AboutMeetingKeyURLHelp.IsVisible = false;
            HintManager.Instance.MeetingKeySaveHelp.IsVisible = false;
            MeetingKeyPanelVisibility = Visibility.Visible;
            ConfirmMessageGridCoverVisibility = Visibility.Collapsed;

            // if simple view is changed to detailed view, then alllowance property should be set correctly.
            SetFlags();
            PrepareUserTypeRowValues();
            PrepareSecurityCodeAndClientTypeRowVisibility();
            PrepareSecurityCodeRowVisibleItems();
        }

        /// <summary>
        /// When user issues meeting key url or checks the allowance checkboxes,
        /// then this visibility is changed.
        /// </summary>
        private void PrepareSecurityCodeAndClientTypeRowVisibility()
        {
            if (IsDetailedView)
            {
                // In detailed view the pin and client row appears when members may join or guests
                // are checked. "MaxKeyGuestNumber > 0" is false when the value is null. Otherwise
                // the pin and client type are reset to defaults.
                if (MeetingKey.UserAllowed == true 
                    || (AllowGuestAccount 
                        && (MeetingKey.MaxKeyGuestNumber > 0 || TenantMaxKeyGuestNumber > 0)) // guest is checked and the value is greater than 0.
                    )
                {
                    PinRowVisibility = Visibility.Visible;
                }
                else
                {
                    PinRowVisibility = Visibility.Collapsed;
                    // This resets pin and client type on MeetingKey, so hiding the row can itself
                    // make MeetingKeyDataEdited true against the snapshot.
                    ResetValuesForPinAndClient();
                }
            }
            else
            {
                // In simple view the row depends only on whether a key URL has been issued.
                if (!string.IsNullOrEmpty(MeetingKey.URL))
                {
                    PinRowVisibility = Visibility.Visible;
                }
                else
                {
                    PinRowVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// When user issues meeting key url or checks the allowance checkboxes,
        /// then this value in prepared.
        /// </summary>
        private void PrepareUserTypeRowValues()
        {
            if (AllowGuestAccount)
            {
                // While the user is typing in the guest box, the count is left alone so their
                // input is not overwritten.
                if (!GuestCountEditing)
                {
                    // A positive stored limit is kept. Otherwise, for null or 0, the tenant
                    // maximum becomes the new limit; for example, checking guests on a key with no
                    // limit fills in the tenant maximum.
                    if (MeetingKey.MaxKeyGuestNumber > 0)
                    {
                        // This assignment passes through the GuestCountString setter, which parses
                        // the string back into MaxKeyGuestNumber.
                        GuestCountString = MeetingKey.MaxKeyGuestNumber.ToString();
                        // update MaxKeyGuestNumber
                        MeetingKey.MaxKeyGuestNumber = MeetingKey.MaxKeyGuestNumber;
                    }
                    else
                    {
                        GuestCountString = TenantMaxKeyGuestNumber.ToString();
                        MeetingKey.MaxKeyGuestNumber = TenantMaxKeyGuestNumber;
                    }
                }
            }
            else
            {
                GuestCountString = string.Empty;
                MeetingKey.MaxKeyGuestNumber = null;
            }
        }

        /// <summary>
        /// When textbox related property is changed, then prepare ui in
        /// SecurityCodeRow section.
        /// </summary>
        private void SecurityCodeTextBoxIsNotFocused()
        {
            if (IsSecurityCodeTextBoxFocused)
            {
                return;
            }

            // A non-empty pin ends editing and switches to display mode. An empty pin with
            // AllowPin set unchecks AllowPin, which also sets the pin to null.
            if (!string.IsNullOrEmpty(MeetingKey.Pin))
            {
                // hide setting border and changing buttons, only property is shown.
                isEditingPin = false;
                DisplaySecurityCodeVisibility = Visibility.Visible;
                SetSecurityCodeTextBoxVisibility = Visibility.Collapsed;
                SetSecurityCodeButtonVisibility = Visibility.Collapsed;
            }
            else if(string.IsNullOrEmpty(MeetingKey.Pin) && AllowPin)
            {
                // if user select allow security code, but the pin remains empty,
                // no visibility is changed and pin row which is control bar of setting block
                // should be unchecked.
                isEditingPin = false;
                AllowPin = false;
                DisplaySecurityCodeVisibility = Visibility.Collapsed;
                SetSecurityCodeTextBoxVisibility = Visibility.Collapsed;
                SetSecurityCodeButtonVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Prepare pin and client type row item visibility.
        /// </summary>
        private void PrepareSecurityCodeRowVisibleItems(bool toEditSecurityCode = false)
        {
            #region detailed view
            if (IsDetailedView)
            {
                if (AllowPin)
                {
                    if (isEditingPin)
                    {
                        isEditingPin = true;
                        SetSecurityCodeTextBoxVisibility = Visibility.Visible;
                        SetSecurityCodeButtonVisibility = Visibility.Collapsed;
                        DisplaySecurityCodeVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        // With AllowPin set, not editing, and an empty pin, visibilities are left
                        // as they were.
                        if (!string.IsNullOrEmpty(MeetingKey.Pin))
                        {
                            DisplaySecurityCodeVisibility = Visibility.Visible;
                            SetSecurityCodeTextBoxVisibility = Visibility.Collapsed;
                            SetSecurityCodeButtonVisibility = Visibility.Collapsed;
                        }
                    }
                }
                else
                {
                    SetSecurityCodeTextBoxVisibility = Visibility.Collapsed;
                    SetSecurityCodeButtonVisibility = Visibility.Collapsed;
                    DisplaySecurityCodeVisibility = Visibility.Collapsed;
                }
            }
            #endregion detailed view
            #region simple view
            else
            {
                if (toEditSecurityCode)
                {
                    SetSecurityCodeTextBoxVisibility = Visibility.Visible;
                    SetSecurityCodeButtonVisibility = Visibility.Collapsed;
                    DisplaySecurityCodeVisibility = Visibility.Collapsed;
                }
                else
                {
                    if (string.IsNullOrEmpty(MeetingKey.Pin))
                    {
                        SetSecurityCodeButtonVisibility = Visibility.Visible;
                        SetSecurityCodeTextBoxVisibility = Visibility.Collapsed;
                        DisplaySecurityCodeVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        isEditingPin = false;
                        DisplaySecurityCodeVisibility = Visibility.Visible;
                        SetSecurityCodeButtonVisibility = Visibility.Collapsed;
                        SetSecurityCodeTextBoxVisibility = Visibility.Collapsed;
                    }
                }
            }
            #endregion simple view
        }

        /// <summary>
        /// This api request is used when new key is issued or pin code is applied in metroTextBox.
        /// </summary>
        /// <returns>Whether Create(Patch) Meeting Key request succeeds.</returns>
        private async Task<bool> CreateMeetingKeySimpleView(string pin = null)
        {
            /* AllowJoinMeetingByKey should be checked from Admin Setting(ConfigData) */
            MeetingKeyMeta beforeMeta = new MeetingKeyMeta
            {
                // it has value null
            };

            // should not allow user to viewer by configData value
            MeetingKeyMeta afterMeta = new MeetingKeyMeta
            {
                Pin = pin,
                UserAllowed = repository.ConfigModel.AllowJoinMeetingByKey,
                MaxKeyGuestNum = TenantMaxKeyGuestNumber,
                ClientType = repository.ConfigModel.ClientTypeMeetingKey.ToString().ToLower()
            };

            var result = await CallRestAPI(beforeMeta, afterMeta);

            return result;
        }

        /// <summary>
        /// This api request is used when property values are edited in detailed view.
        /// Edited values are compared with original values to make request.
        /// </summary>
        /// <returns>Whether Create(Patch) Meeting Key request succeeds.</returns>
        private async Task<bool> CreateMeetingKeyDetailView()
        {
            // Both metas come from the same converter, so only the fields that differ between the
            // snapshot and the current values change on the server.
            MeetingKeyMeta beforeMeta = MeetingKey.ToMeta(originalMeetingKey);
            MeetingKeyMeta afterMeta = MeetingKey.ToMeta(MeetingKey);

            // value should not be null.
            if (!MeetingKey.MaxKeyGuestNumber.HasValue)
            {
                afterMeta.MaxKeyGuestNum = 0;
            }

            // value should not be null
            if (!MeetingKey.UserAllowed.HasValue)
            {
                afterMeta.UserAllowed = false;
            }

            // Confirmation is asked only when the key moves from usable (members allowed or guests
            // above 0) to fully closed (members false and guests 0). Any other change is saved
            // without asking.
            if ((beforeMeta.UserAllowed.HasValue && beforeMeta.UserAllowed.Value)
                || (beforeMeta.MaxKeyGuestNum.HasValue && beforeMeta.MaxKeyGuestNum.Value > 0))
            {
                if (afterMeta.UserAllowed.HasValue && !afterMeta.UserAllowed.Value
                && afterMeta.MaxKeyGuestNum.HasValue && afterMeta.MaxKeyGuestNum.Value == 0)
                {
                    // if user allow(guest) property is changed from true to false
                    // confirmation message dialog appears.
                    // then it cancel event or calls api request.           

                    MetroDialogSettings settings = new MetroDialogSettings
                    {
                        AnimateHide = false,
                        AnimateShow = false,
                        AffirmativeButtonText = Strings.OKButtonText,
                        NegativeButtonText = Strings.CancelButtonText
                    };
                    MessageDialogResult result;
                    if (ViewingFromInMeeting)
                    {
                        result = await DialogManager.ShowMessageAsync(Strings.MeetingKey_Off_Confirmation, MessageDialogStyle.AffirmativeAndNegative, settings);
                    }
                    else
                    {
                        // Outside a meeting, a cover grid is shown behind the overlapping dialog
                        // and always collapsed again after the user answers.
                        ConfirmMessageGridCoverVisibility = Visibility.Visible;
                        result = await DialogManager.ShowOverlappingMessageAsync(string.Empty, Strings.MeetingKey_Off_Confirmation, MessageDialogStyle.AffirmativeAndNegative, settings);
                        ConfirmMessageGridCoverVisibility = Visibility.Collapsed;
                    }

                    if (result == MessageDialogResult.Affirmative)
                    {
                        // nothing has to be done.
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return await CallRestAPI(beforeMeta, afterMeta);
        }

        /// <summary>
        /// Prepare viewmodel with meetingkey meta info from api response,
        /// and set pin to null. because only user allow and maxkeyguestnum properties are bound to meetingkeyviewmodel.
        /// </summary>
        /// <param name="beforeMeta">Actually it does not need before as api request body.</param>
        /// <param name="afterMeta">changed property data and the others are all same.</param>
        /// <returns>Whether request action succeeds.</returns>
        private async Task<bool> CallRestAPI(MeetingKeyMeta beforeMeta, MeetingKeyMeta afterMeta)
        {
            var result = IsRoom ?
                        await repository.ApiService.PatchMeetingRoomKey(beforeMeta, afterMeta, MeetingRoomId) :
                        await repository.ApiService.PatchMeetingKey(beforeMeta, afterMeta, MeetingRoomId);

            // On failure the snapshot is not touched, so the edits remain and can be retried.
            if (result.HasError)
            {
                App.logger.ErrorFormat("Failed to Patch Meeting Key. \r\n {0} \r\n {1}", result.ErrorMessage, result.Exception);
                FailedMessageVisibility = Visibility.Visible;
                return false;
            }

            FailedMessageVisibility = Visibility.Collapsed;
            // On success both the bound key and the snapshot are replaced with the server's reply,
            // so after saving nothing counts as edited. The check-box flags are not recomputed
            // here.
            MeetingKey = MeetingKey.FromMeta(result.Result);
            originalMeetingKey = (MeetingKey)MeetingKey.Clone();
            return true;
        }

        /// <summary>
        /// Reset values used in request body in item visibility section.
        /// </summary>
        private void ResetValuesForPinAndClient()
        {
            AllowPin = false;
            // The client type goes back to the tenant default, and SetFlags then rebuilds the
            // check boxes from the now-empty pin.
            MeetingKey.ClientType = repository.ConfigModel.ClientTypeMeetingKey;
            SetFlags();
        }

        /// <summary>
        /// Set flag according to changed state.
        /// </summary>
        public void SetFlags()
        {
            // The guest flag is true only for a limit above 0, so null and 0 both leave guests
            // unchecked. The client-type switch only ever sets one flag to true and never clears
            // the others.
            AllowPin = !string.IsNullOrEmpty(MeetingKey.Pin);
            AllowGuestAccount = MeetingKey.MaxKeyGuestNumber > 0;
            switch(MeetingKey.ClientType)
            {
                case ClientTypeMeetingKey.App:
                    IsAppClient = true;
                    break;
                case ClientTypeMeetingKey.Browser:
                    IsBrowserClient = true;
                    break;
                default:
                    IsAllClient = true;
                    break;
            }
        }
        #endregion Methods
    }
}

/*
 * Exposes the appointment detail screen's actions as commands, each built once on first access and
 * then cached in a backing field so bindings keep getting the same instance. Most commands pair an
 * action with a can-execute predicate that checks isLoaded, isEnableDrag, the appointment's status
 * and whether the current user is the organizer or holds the facilitator role. File commands
 * branch on isReferenceFileListDisplayed to work on either the reference-file tab or the normal
 * file tab. Guest commands act on the Guest passed as the command parameter, using TempName and
 * TempEmail as an edit buffer.
 */
using System.Windows;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.Utilities;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.DragDrop;
using MelviNor.Client.UIFramework.Helper;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Linq;
using System.Windows.Input;
using System.Windows.Controls;


namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal partial class AppointmentDetailViewModel : BaseOutMeetingViewModel, IDesktopCaptureEventListener
    {
        #region Commands

        /// <summary>
        /// Clears the restrictions on the selected files in the visible tab: each file view model
        /// is deselected and unmarked confidential, sharing is turned back on, and its prohibition
        /// is reset.
        /// </summary>
        public ICommand SetNoneCommand
        {
            get
            {
                return setNoneCommand ?? (setNoneCommand = new RelayCommand(p =>
                {
                    // The reference tab and the normal tab have separate selections, so only the
                    // selection of the tab on screen is reset.
                    IEnumerable<AppointmentFileViewModel> fileVMList = isReferenceFileListDisplayed ? GetSelectedReferenceFileVM() : GetSelectedFileVM();
                    foreach (AppointmentFileViewModel fvm in fileVMList)
                    {
                        fvm.IsSelected = false;
                        fvm.File.IsConfidential = false;
                        fvm.File.ShareEnabled = true;
                        // The change is repeated on the appointment's model entry with the same
                        // FileGuid. First throws InvalidOperationException when no entry matches,
                        // so every file view model needs a counterpart in
                        // Appointment.ReferenceFiles or Appointment.Files. FileProhibition is
                        // reset only through that lookup.
                        if (fvm.File.FileCategory == FileCategory.ReferenceFile)
                        {
                            Appointment.ReferenceFiles.First(rf => rf.FileGuid == fvm.File.FileGuid).IsConfidential = false;
                            Appointment.ReferenceFiles.First(rf => rf.FileGuid == fvm.File.FileGuid).ShareEnabled = true;
                            Appointment.ReferenceFiles.First(rf => rf.FileGuid == fvm.File.FileGuid).FileProhibition = FileProhibition.None;
                        }
                        else
                        {
                            Appointment.Files.First(f => f.FileGuid == fvm.File.FileGuid).IsConfidential = false;
                            Appointment.Files.First(f => f.FileGuid == fvm.File.FileGuid).ShareEnabled = true;
                            Appointment.Files.First(f => f.FileGuid == fvm.File.FileGuid).FileProhibition = FileProhibition.None;
                        }
                    }
                }, p =>
                {
                    // Disabled until loaded, while drag-reorder mode is on, and when nothing is
                    // selected in the visible tab.
                    if (!isLoaded)
                        return false;
                    if (!AnySelectedFileVM() && !isReferenceFileListDisplayed)
                        return false;
                    if (isEnableDrag)
                        return false;
                    if (!AnySelectedReferenceFileVM() && isReferenceFileListDisplayed)
                        return false;
                    // The reference tab stays editable during a live meeting. For example, with
                    // the reference tab shown, one reference file selected and status Started,
                    // this returns true even when IsEnableEditing is false; in every other case
                    // IsEnableEditing decides.
                    if (IsReferenceFileListDisplayed == true)
                        if (Appointment.Status == AppointmentStatusType.Started || Appointment.Status == AppointmentStatusType.Joined)
                            return true;
                    return IsEnableEditing;
                }));
            }
        }

        /// <summary>
        /// Sets the flag to true rather than toggling it and has no predicate of its own.
        /// </summary>
        public ICommand SelectVoiceMeetingCommand
        {
            get
            {
                return selectVoiceMeetingCommand ?? (selectVoiceMeetingCommand = new RelayCommand(p => this.IsSelectVoiceMeeting = true));
            }
        }

        public ICommand SelectVidyoMeetingCommand
        {
            get
            {
                return selectVidyoMeetingCommand ?? (selectVidyoMeetingCommand = new RelayCommand(p => this.IsSelectVidyoMeeting = true));
            }
        }

        /// <summary>
        /// Toggles guest auto-join. Organizer is dereferenced directly here, so it must be set once
        /// isLoaded is true.
        /// </summary>
        public ICommand SelectGuestAutoJoinCommand
        {
            get
            {
                return selectGuestAutoJoinCommand ?? (selectGuestAutoJoinCommand = new RelayCommand(p => this.IsSelectGuestAutoJoin = !this.IsSelectGuestAutoJoin, p =>
                {
                    if (!isLoaded)
                        return false;
                    return Appointment.Organizer.IsCurrentUser || (CurrentUserMeetingRole == MeetingRoleType.Facilitator);
                }));
            }
        }

        /// <summary>
        /// Starts a drag by passing the drag parameter to FileDragHandler.StartDrag.
        /// </summary>
        public IDragSource FileDragCommand
        {
            get
            {
                return fileDragCommand ?? (fileDragCommand = new RelayDragCommand(param => FileDragHandler.StartDrag(param)));
            }
        }

        /// <summary>
        /// Pairs the file list's drag-over check with its drop handler.
        /// </summary>
        public IDropTarget FileDropCommand
        {
            get
            {
                return fileDropCommand ?? (fileDropCommand = new RelayDropCommand(OnDragOver2FileList, OnDrop2FileList));
            }
        }

        /// <summary>
        /// Drop target for the participant list, with its own drag-over and drop handlers.
        /// </summary>
        public IDropTarget EmailDropCommand
        {
            get
            {
                return emailDropCommand ?? (emailDropCommand = new RelayDropCommand(OnDragOver2ParticipantList, OnDrop2ParticipantList));
            }
        }

        /// <summary>
        /// The async lambda is an async void delegate, so the command returns when
        /// PickStartDateTime first awaits, and callers cannot wait for the picker to finish.
        /// </summary>
        public ICommand PickStartDateTimeCommand
        {
            get
            {
                if (pickStartDateTimeCommand == null)
                {
                    pickStartDateTimeCommand = new RelayCommand(async p =>
                    {
                        await PickStartDateTime();
                    });
                }
                return pickStartDateTimeCommand;
            }
        }
        public ICommand PickEndDateTimeCommand
        {
            get
            {
                if (pickEndDateTimeCommand == null)
                {
                    pickEndDateTimeCommand = new RelayCommand(async p =>
                    {
                        await PickEndDateTime();
                    });
                }
                return pickEndDateTimeCommand;
            }
        }
        /// <summary>
        /// Toggles drag-reorder mode. While it is on, the commands that test !isEnableDrag report
        /// false. Unlike several others, this predicate checks that Organizer is non-null before
        /// using it.
        /// </summary>
        public ICommand ReorderCommand
        {
            get
            {
                return reorderCommand ?? (reorderCommand = new RelayCommand(p =>
                {
                    IsEnableDrag = !IsEnableDrag;
                }, p => (Appointment.Status != AppointmentStatusType.Obsolete && Appointment.Organizer != null && (Appointment.Organizer.IsCurrentUser || CurrentUserMeetingRole == MeetingRoleType.Facilitator))));
            }
        }
        /// <summary>
        /// Passes the command parameter straight to SortFileListView and uses the same rule as
        /// reordering: meeting not obsolete, organizer known, user is organizer or facilitator.
        /// </summary>
        public ICommand SortFileViewCommand
        {
            get
            {
                return sortFileViewCommand ?? (sortFileViewCommand = new RelayCommand(p =>
                {
                    SortFileListView(p);
                }, p => (Appointment.Status != AppointmentStatusType.Obsolete && Appointment.Organizer != null && (Appointment.Organizer.IsCurrentUser || CurrentUserMeetingRole == MeetingRoleType.Facilitator))));
            }
        }

        /// <summary>
        /// Switches to the reference-file tab. This command and the one below both depend only on
        /// IsReferenceFileEnabled.
        /// </summary>
        public ICommand ShowReferenceFileListCommand
        {
            get
            {
                return showReferenceFileListCommand ?? (showReferenceFileListCommand = new RelayCommand(p => IsReferenceFileListDisplayed = true, p => IsReferenceFileEnabled));
            }
        }

        public ICommand ShowFileListCommand
        {
            get
            {
                return showFileListCommand ?? (showFileListCommand = new RelayCommand(p => IsReferenceFileListDisplayed = false, p => IsReferenceFileEnabled));
            }
        }

        /// <summary>
        /// Acts as a toggle: if every file in the visible tab is selected, all are deselected;
        /// otherwise all are selected. For example, with 3 files of which 2 are selected, All
        /// returns false, isSelected becomes true, and all 3 end up selected. The predicate
        /// requires the visible tab to hold at least one file, so the empty case, where All would
        /// return true, is not reached. It requires the facilitator role without an organizer
        /// check, and the normal tab also needs IsEnableEditMeetingDetails.
        /// </summary>
        public ICommand SelectUnselectAllFileCommand
        {
            get
            {
                return selectUnselectAllFileCommand ?? (selectUnselectAllFileCommand = new RelayCommand(p =>
                {
                    if (isReferenceFileListDisplayed)
                    {
                        bool isSelected = AppointmentReferenceFileViewModel.All(a => a.IsSelected) ? false : true;
                        SelectUnselectAllFilesInCurrentTab(isSelected);
                    }
                    else
                    {
                        bool isSelected = AppointmentFileViewModels.All(a => a.IsSelected) ? false : true;
                        SelectUnselectAllFilesInCurrentTab(isSelected);
                    }
                }, p => (Appointment.Status != AppointmentStatusType.Obsolete
                        && Appointment.Organizer != null
                        && isLoaded
                        && !isEnableDrag
                        && (AppointmentFileViewModels.Count() != 0 || IsReferenceFileListDisplayed == true)
                        && (AppointmentReferenceFileViewModel.Count() != 0 || IsReferenceFileListDisplayed != true)
                        && CurrentUserMeetingRole == MeetingRoleType.Facilitator
                        && (IsReferenceFileListDisplayed == false ? this.IsEnableEditMeetingDetails : true))));
            }
        }

        /// <summary>
        /// Imports participants from CSV. It is disabled when CanAddMoreParticipant(false) reports
        /// that no more can be added, as well as under the usual load, drag, status and role
        /// checks.
        /// </summary>
        public ICommand UploadingCSVCommand
        {
            get
            {
                return uploadingCSVCommand ?? (uploadingCSVCommand = new RelayCommand(p => DoProcessCSV(), p => (isLoaded && !isEnableDrag && Appointment.Status != AppointmentStatusType.Obsolete && IsEnableParticipantsCSV && CanAddMoreParticipant(false) && (Appointment.Organizer.IsCurrentUser || CurrentUserMeetingRole == MeetingRoleType.Facilitator))));
            }
        }

        /// <summary>
        /// The command parameter is turned into a string with ToString, so a null parameter throws
        /// NullReferenceException instead of exporting.
        /// </summary>
        public ICommand ExportCSVCommand
        {
            get
            {
                return exportCSVCommand ?? (exportCSVCommand = new RelayCommand(p => DoExportParticipantCSV(p.ToString()), p => (isLoaded && !isEnableDrag && Appointment.Status != AppointmentStatusType.Obsolete && IsEnableParticipantsCSV && (Appointment.Organizer.IsCurrentUser || CurrentUserMeetingRole == MeetingRoleType.Facilitator))));
            }
        }

        /// <summary>
        /// Toggles the participant display option, with the same enable rule as guest auto-join.
        /// </summary>
        public ICommand SelectParticipantListDisplayCommand
        {
            get
            {
                return selectParticipantListDisplayCommand ?? (selectParticipantListDisplayCommand = new RelayCommand(p => this.IsParticipantDisplayControlChecked = !this.IsParticipantDisplayControlChecked, p =>
                {
                    if (!isLoaded)
                        return false;
                    return Appointment.Organizer.IsCurrentUser || (CurrentUserMeetingRole == MeetingRoleType.Facilitator);
                }));
            }
        }

        /// <summary>
        /// Makes the panel visible and then loads the appointment's current chat, join, screen-size
        /// and video-count settings into it, so the panel opens with the saved values.
        /// </summary>
        public ICommand ConferenceControlCommand
        {
            get
            {
                return conferenceControlCommand ?? (conferenceControlCommand = new RelayCommand(p =>
                {
                    ConferenceControlVM.IsVisible = true;
                    ConferenceControlVM.DoSetValue(
                        Appointment.ChatControl, Appointment.ConferenceJoinControl, Appointment.VideoScreenSizeControl,
                        Appointment.VideoDisplayNumberForFacilitator, Appointment.VideoDisplayNumberForParticipant
                    );
                }, p =>
                {
                    if (!isLoaded)
                        return false;
                    // Conference controls can only be changed before the meeting is started or
                    // joined, and never for an obsolete meeting. Only the facilitator role (the organizer's) passes.
                    if (Appointment.Status == AppointmentStatusType.Started || Appointment.Status == AppointmentStatusType.Joined || Appointment.Status == AppointmentStatusType.Obsolete)
                        return false;
                    if (CurrentUserMeetingRole != MeetingRoleType.Facilitator)
                        return false;

                    // For example, when IsLimitedUserCanEditMeeting is false, the command stays
                    // disabled even if IsConferenceScreenControlEnabled is true.
                    return IsLimitedUserCanEditMeeting ? IsConferenceScreenControlEnabled : false;  // Limited User cannot change options
                }));
            }
        }

        /// <summary>
        /// Enabled only when at least one participant is selected and the user directory feature is
        /// on; no role check is made.
        /// </summary>
        public ICommand AddParticipantsToAcquaintanceCommand
        {
            get
            {
                return addParticipantsToAcquaintanceCommand ?? (addParticipantsToAcquaintanceCommand = new RelayCommand(p =>
                {
                    AddParticipantToAcquaintanceList();
                }, p => {
                    if (!isLoaded)
                        return false;
                    if (!AnySelectedParticipant())
                        return false;
                    if (!IsUserDirectoryEnabled)
                        return false;
                    return true; 
                }));
            }
        }

        /// <summary>
        /// The parameter is either an object[] that may carry a Rect, or a control whose bounds are
        /// measured. PrepareWebPageCaptureWindow runs before either path, so the window is prepared
        /// before it is shown.
        /// </summary>
        public ICommand AddFilesFromWebCaptureCommand
        {
            get
            {
                return addFilesFromWebCaptureCommand ?? (addFilesFromWebCaptureCommand = new RelayCommand(p =>
                {
                    var xParameter = p as object[];
                    PrepareWebPageCaptureWindow();
                    // A room id or an array parameter selects the room path
                    // (ScreenRequester.EditRoom). Anything else selects the meeting path, which
                    // measures the parameter as a control.
                    if (RoomId != null || xParameter != null)
                    {
                        var xBoundary = new Rect();
                        if (xParameter != null)
                        {
                            // Only items whose runtime type is exactly Rect count, and a later
                            // Rect replaces an earlier one. Without any Rect the boundary stays
                            // the default empty Rect.
                            foreach (var xItem in xParameter)
                            {
                                if (xItem.GetType() == typeof(System.Windows.Rect))
                                    xBoundary = (System.Windows.Rect)xItem;
                            }
                        }
                        // An untitled room is shown under the generic meeting-room label.
                        var title = string.IsNullOrEmpty(Appointment.MeetingTitle) ? Strings.MeetingRoom_Label : Appointment.MeetingTitle;
                        Repository.WebPageCaptureModel.DisplayWebPageCaptureWindow(ScreenRequester.EditRoom, IsReferenceFileListDisplayed, title, xBoundary);
                    }
                    else
                    {
                        // An untitled meeting uses a different fallback title from the room path.
                        var rect = ViewHelper.GetControlRect(p);
                        var title = string.IsNullOrEmpty(Appointment.MeetingTitle) ? Strings.WebPageCapture_WV2_EmptyMeetingTitle : Appointment.MeetingTitle;
                        Repository.WebPageCaptureModel.DisplayWebPageCaptureWindow(ScreenRequester.EditMeeting, IsReferenceFileListDisplayed, title, rect);
                    }
                }, p => (isLoaded && !isEnableDrag && Appointment.Status != AppointmentStatusType.Obsolete && Repository.ConfigModel.IsEnableWebCapture && (Appointment.Organizer.IsCurrentUser || CurrentUserMeetingRole == MeetingRoleType.Facilitator))));
            }
        }

        /// <summary>
        /// Logs the call, then checks pending meeting edits before the survey creation is shown.
        /// </summary>
        public ICommand SurveyCommand
        {
            get
            {
                return surveyCommand ?? (surveyCommand = new RelayCommand(p =>
                {
                    this.DebugLogger("SurveyCommand");
                    CheckMeetingEditsToDisplayCreateSurvey();
                }, p => {
                    if (!isLoaded)
                        return false;
                    return (Appointment.Organizer.IsCurrentUser || (CurrentUserMeetingRole == MeetingRoleType.Facilitator));
                }));
            }
        }

        /// <summary>
        /// Opens the guest library settings panel for the organizer or a facilitator of a meeting
        /// that is not obsolete.
        /// </summary>
        public ICommand GuestLibrarySettingCommand
        {
            get
            {
                return guestLibrarySettingCommand ?? (guestLibrarySettingCommand = new RelayCommand(p =>
                {
                    OpenGuestLibrarySettingsPanel();
                }, p =>
                {
                    if (!isLoaded)
                        return false;
                    return (Appointment.Status != AppointmentStatusType.Obsolete && (Appointment.Organizer.IsCurrentUser || (CurrentUserMeetingRole == MeetingRoleType.Facilitator)));
                }));
            }
            
        }

        /// <summary>
        /// Puts the guest row into edit mode. A parameter that is not a Guest is ignored.
        /// </summary>
        public ICommand EditGuestNameCommand
        {
            get
            {
                return editGuestNameCommand ?? (editGuestNameCommand = new RelayCommand(p =>
                {
                    var guest = p as Guest;
                    if (guest == null)
                        return;
                    guest.EditGuestMode = true;
                }));
            }
        }

        /// <summary>
        /// Cancels editing by copying the saved Email and Name back into the temporary fields, so
        /// the next edit starts from the stored values.
        /// </summary>
        public ICommand ExitEditGuestNameCommand
        {
            get
            {
                return exitEditGuestNameCommand ?? (exitEditGuestNameCommand = new RelayCommand(p =>
                {
                    var guest = p as Guest;
                    if (guest == null)
                        return;
                    guest.TempEmail = guest.Email;
                    guest.TempName = guest.Name;
                    guest.EditGuestMode = false;
                }));
            }
        }

        /// <summary>
        /// Commits only the edited name. TempEmail is not copied to Email here.
        /// </summary>
        public ICommand UpdateGuestNameCommand
        {
            get
            {
                return updateGuestNameCommand ?? (updateGuestNameCommand = new RelayCommand(p =>
                {
                    var guest = p as Guest;
                    if (guest == null)
                        return;
                    guest.Name = guest.TempName;
                    guest.EditGuestMode = false;
                }));
            }
        }

        /// <summary>
        /// Shows a guest participant's name, email and access code in a dialog owned by the main
        /// window. The cast of guestP.User to Guest throws InvalidCastException if the user is not
        /// a Guest, and mainWindow is null when the main window is not a TOWindow.
        /// </summary>
        public ICommand ViewGuestInformationCommand
        {
            get
            {
                return viewGuestInformationCommand ?? (viewGuestInformationCommand = new RelayCommand(async p =>
                {
                    var guestP = p as GuestParticipant;
                    if (guestP == null)
                        return;

                    var details = new GuestParticipantInfoDialog.GuestParticipantDetails()
                    {
                        Name = ((Guest)guestP.User).Name,
                        Email = guestP.User.Email,
                        AccessCode = guestP.AccessCode
                    };

                    TOWindow mainWindow = System.Windows.Application.Current.MainWindow as TOWindow;
                    GuestParticipantInfoDialog dialog = new GuestParticipantInfoDialog(mainWindow, details);
                    await UIFramework.View.Controls.Dialogs.DialogManager.ShowMessageAsync(mainWindow, dialog);
                }));
            }
        }

        /// <summary>
        /// Hides the survey type chooser without choosing a type.
        /// </summary>
        public ICommand CloseSurveyListTypeCommand
        {
            get
            {
                return closeSurveyListTypeCommand ?? (closeSurveyListTypeCommand = new RelayCommand(p =>
                {
                    SurveyListTypeVisibility = Visibility.Collapsed;
                }));
            }
        }

        /// <summary>
        /// Hides the chooser first, then builds the in-meeting survey panel.
        /// </summary>
        public ICommand SurveyInsideMeetingCommand
        {
            get
            {
                return surveyInsideMeetingCommand ?? (surveyInsideMeetingCommand = new RelayCommand(p =>
                {
                    SurveyListTypeVisibility = Visibility.Collapsed;
                    CreateSurveyPanelVM();
                }));
            }
        }

        /// <summary>
        /// Hides the chooser, then shows the survey group for a survey held outside the meeting.
        /// </summary>
        public ICommand SurveyOutsideMeetingCommand
        {
            get
            {
                return surveyOutsideMeetingCommand ?? (surveyOutsideMeetingCommand = new RelayCommand(p =>
                {
                    SurveyListTypeVisibility = Visibility.Collapsed;
                    DisplaySurveyGroup();
                }));
            }
        }
        
        #endregion
    }
}

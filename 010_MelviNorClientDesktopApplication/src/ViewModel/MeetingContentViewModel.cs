/*
 * Drives the in-meeting content panel by mirroring the meeting model's file list as content view
 * models and tracking which one is selected. It reacts to server navigation, ink-model requests,
 * laser pointer notifications and bookmark or chapter picks by changing the selected file, page
 * and viewbox. Every selection change passes through SelectedFile_SelectionChanged, which handles
 * user picks and application or server picks differently before activating the new content. An
 * optional right-hand split view holds its own content view model from the same factory, and
 * several flags keep the two sides' selected-view and same-page state in step. It also exposes
 * commands for adding, previewing and uploading files, external and panel windows, and the library
 * and edit screens, and OnDispose undoes the subscriptions made in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Model.State.PartcipantMode;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.Desktop.Application.View.Window;
using MelviNor.Client.Desktop.Application.ViewModel.InkCanvas;
using MelviNor.Client.MeetingController.Data;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.MeetingController.Helper;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Helper;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
	using Utilities = MelviNor.Client.Utilities;
	/// <summary>
	/// View model for the meeting's file list and viewer; it also acts as the split-view controller
	/// that the meeting model and ink model receive through SetSplitViewInMeetingController.
	/// </summary>
	class MeetingContentViewModel : ModelBase, ISplitViewInMeetingController
	{
		private readonly Model.MeetingModel _meetingModel;
		private readonly Model.Repository.Repository _repository;
		private readonly Model.Data.INavigateEventListener _navigateEventListener;
		private readonly Model.ILinkEventListener _linkEventListner;
		/// <summary>
		/// Builds the view models for the main list and for the right split side, so both sides are
		/// wired to the same meeting and ink listeners.
		/// </summary>
		private readonly ContentViewModelFactory contentViewModelFactory;
		/// <summary>
		/// Points to the meeting model itself; it is kept so the laser pointer handlers can be
		/// removed again in OnDispose.
		/// </summary>
		private Model.ILaserPointerEventListener laserPointerEventListener;
		private InkModel inkModel;

		public AddFilesFromContentViewModel AddFilesFromContentViewModel { get; private set; }

		public InterObservable<FileBase> MeetingAddingFiles
		{
			get
			{
				return _meetingModel.AddingFiles;
			}
		}

		/// <summary>
		/// Kept in step with meetingModel.Files; each FileBase becomes a ContentViewModel through
		/// the converter set up in the constructor.
		/// </summary>
		public ConvertedObservableCollection<FileBase, ContentViewModel> MeetingFiles { get; private set; }

		/// <summary>
		/// Selection over MeetingFiles keyed by file GUID; its SelectionChanged event carries
		/// whether the change came from the user or the application.
		/// </summary>
		public CollectionSelector<Guid, ContentViewModel, ContentOperationMode> SelectedFile { get; private set; }

		public Model.MeetingModel MeetingModel
		{
			get
			{
				return _meetingModel;
			}
		}

		public bool IsExternalFileViewEnabled
		{
			get { return this._repository.ConfigModel.IsExternalFileViewEnabled; }
		}

		public LocalConfig LocalConfig
		{
			get
			{
				return _repository.LocalConfig;
			}
		}

		public bool IsGuestUser
		{
			get
			{
				return this._repository.ProfileModel.IsGuest;
			}
		}

		public bool IsLibraryFeatureSupported
		{
			get { return this._repository.ConfigModel.IsLibraryFeatureSupported; }
		}

		/// <summary>
		/// True only when the appointment has a guest library end date that is not yet past in UTC;
		/// a missing meeting, appointment or end date gives false.
		/// </summary>
		public bool GuestCanViewLibrary
		{
			get
			{
				if (_meetingModel != null && _meetingModel.Appointment != null)
				{
					if (_meetingModel.Appointment.GuestLibraryEndDate != null && _meetingModel.Appointment.GuestLibraryEndDate >= DateTime.UtcNow)
					{
						return true;
					}
				}

				return false;
			}
		}

		private bool isEditPopupOpened;
		public bool IsEditPopupOpened
		{
			get
			{
				return isEditPopupOpened;
			}
			set
			{
				this.SetProperty(ref isEditPopupOpened, value, "IsEditPopupOpened");
			}
		}

		private Visibility meetingEditVisibility = Visibility.Collapsed;
		public Visibility MeetingEditVisibility
		{
			get
			{
				return meetingEditVisibility;
			}
			set
			{
				this.SetProperty(ref meetingEditVisibility, value, "MeetingEditVisibility");
			}
		}

		/// <summary>
		/// Starts true, so the meeting documents tab is the one shown first.
		/// </summary>
		private bool meetingDocumentsSelected = true;
		public bool MeetingDocumentsSelected
		{
			get
			{
				return meetingDocumentsSelected;
			}
			set
			{
				this.SetProperty(ref meetingDocumentsSelected, value, "MeetingDocumentsSelected");
			}
		}

		private bool bookmarkSelected;
		public bool BookmarkSelected
		{
			get
			{
				return bookmarkSelected;
			}
			set
			{
				// Runs only when the value actually changes; the bookmark list view model is
				// created on first use and then reused, and each change refreshes its list.
				if (SetProperty(ref bookmarkSelected, value, "BookmarkSelected"))
				{
					if (BookmarkListVM == null)
					{
						this.BookmarkListVM = new BookmarkListViewModel(_repository.ApiService,
																		this.MeetingModel,
																		BookmarkScreenDisplayed.InMeetingScreen,
																		null);

						this.BookmarkListVM.ViewBookmarkNotification += this.BookmarkListVM_ViewBookmarkNotification;
					}
					this.BookmarkListVM.DisplayBookmarkListView();
				}
			}
		}

		private BookmarkListViewModel bookmarkListVM;
		public BookmarkListViewModel BookmarkListVM
		{
			get
			{
				return bookmarkListVM;
			}
			set
			{
				this.SetProperty(ref bookmarkListVM, value, "BookmarkListVM");
			}
		}

		public Visibility WebCaptureButtonVisibility
		{
			get
			{
				if (_repository.ConfigModel.IsEnableWebCapture)
				{
					return Visibility.Visible;
				}
				else
				{
					return Visibility.Collapsed;
				}
			}
		}

		public bool IsBookmarkEnabled
		{
			get
			{
				return _repository.ConfigModel.EnableBookmark;
			}
		}
      
		public AddWhiteboardPanelViewModel AddWhiteboardPanelVM { get; private set; }

		public MeetingContentViewModel(Model.Repository.Repository repo, InkModel inkModel, Model.MeetingModel meetingModel)
		{
			// The meeting model is passed for most listener and controller roles, so notes,
			// navigation, media, page guide, file operations, footnotes and bookmarks of created
			// content all report back to this meeting.
			contentViewModelFactory = new ContentViewModelFactory(repo, inkModel, meetingModel, meetingModel, meetingModel, meetingModel, meetingModel, meetingModel, meetingModel, (System.Windows.Application.Current as App).DialogPerWindowManager, meetingModel, null, null, null, meetingModel);

			this._repository = repo;
			this._meetingModel = meetingModel;
			this._meetingModel.SetSplitViewInMeetingController(this);
			this.inkModel = inkModel;
			this.inkModel.SetSplitViewInMeetingController(this);

			// The converter runs once per file added to the meeting; the second delegate matches
			// an existing view model to a file by FileGuid, so files are recognised by identity
			// and not by reference.
			this.MeetingFiles = new ConvertedObservableCollection<FileBase, ContentViewModel>(meetingModel.Files, f =>
			{
				DebugLogger("creating fileList");
				ContentViewModel filevm = contentViewModelFactory.CreateContent(f);
				filevm.GotoBackFile = this.GotoBackFile;
				filevm.IsDefaultHomeFile = this.IsDefaultHomeFile;
				filevm.UpdateSpecialContentsViewerDefination(MeetingModel.SpecialContentsViewerModel, LocalConfig.SpecialContentsViewerMode);
				// Queued on the UI dispatcher so the return destination is reset against every
				// meeting file after the current batch of list changes has been applied, not while
				// the collection is still being built.
				System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					foreach (FileBase files in meetingModel.Files)
					{
						filevm.ResetReturnDestination(files);
					}
				}));
				return filevm;
			}, (f, v) =>
			{
				return f.FileGuid == v.File.FileGuid;
			});

			// Lets WPF bindings observe MeetingFiles while it is changed from threads other than
			// the UI thread, using a private lock object.
			System.Windows.Data.BindingOperations.EnableCollectionSynchronization(this.MeetingFiles, new Object());

			// A null item maps to Guid.Empty; DefaultSelectorForFile decides which index to pick
			// when items are removed.
			this.SelectedFile = new CollectionSelector<Guid, ContentViewModel, ContentOperationMode>(this.MeetingFiles, f => f == null ? Guid.Empty : f.File.FileGuid, DefaultSelectorForFile);
			this.SelectedFile.SelectionChanged += this.SelectedFile_SelectionChanged;

			this._navigateEventListener = meetingModel;
			this._navigateEventListener.ServerNavigated += this.navigateEventListener_NavigateChanged;

			this._meetingModel.RequestUpdateFreezePane += this._meetingModel_RequestUpdateFreezePane;
			this._meetingModel.ShowPhotoShootFileEvent += this._meetingModel_ShowPhotoShootFileEvent;
			this._meetingModel.PropertyChanged += this._meetingModel_PropertyChanged;
			this._meetingModel.RemovingFileNotification += this._meetingModel_RemovingFileNotification;

			this.laserPointerEventListener = meetingModel;
			this.laserPointerEventListener.PlaceLaserPointerNotificationReceived += this.laserPointerEventListener_PlaceLaserPointerNotificationReceived;
			this.laserPointerEventListener.StopLaserPointerNotificationReceived += this.laserPointerEventListener_StopLaserPointerNotificationReceived;

			// Watches the application settings so the laser pointer name tags and the whiteboard
			// button follow setting changes during the meeting.
			Settings.Default.PropertyChanged += this.Setting_PropertyChanged;
			this.inkModel.OnNavigateRequested += this.inkModel_OnNavigateRequested;
			this.inkModel.OnOpenReferenceFileRequested += this.InkModel_OnOpenReferenceFileRequested;

			// Guests never get the add-from-content view model here; AddFromContentCommand creates
			// it on demand.
			if (!this._repository.ProfileModel.IsGuest)
			{
				this.InitAddFilesFromContentViewModel();
			}

			// The same mapping is repeated in Setting_PropertyChanged so later changes to the
			// setting are reflected too.
			if (Settings.Default.ShowWhiteboadButton)
			{
				this.WhiteboadButtonVisibility = Visibility.Visible;
			}
			else
			{
				this.WhiteboadButtonVisibility = Visibility.Collapsed;
			}

			this._linkEventListner = meetingModel;
			this._linkEventListner.ActionNotificationReceived += this._linkEventListner_ActionNotificationReceived;

			// The callback passed here lets the whiteboard panel report adds back through
			// AddWhiteboardNotificationRaiseEvent.
			AddWhiteboardPanelVM = new AddWhiteboardPanelViewModel(_repository, this.AddWhiteboardNotificationRaiseEvent);
			
		}

		/// <summary>
		/// Handles actions broadcast by other participants; only reference-file openings with a
		/// non-empty file id are acted on, and they are opened locally on a worker thread without
		/// rebroadcasting.
		/// </summary>
		private void _linkEventListner_ActionNotificationReceived(object sender, ActionNotificationEventArgs e)
		{
			if (e.ActionType == CommonActionType.OpenReferenceFile)
			{
				if (e.FileId != Guid.Empty)
				{
					Task.Run(() => inkModel.OpenRefereceFile(e.FileId, MeetingModel.MeetingId, null));
				}
			}
		}

		/// <summary>
		/// Opens the reference file locally first, then, for non-guests allowed to navigate,
		/// broadcasts an "openreferencefile$&lt;guid&gt;" action so other clients open it through
		/// _linkEventListner_ActionNotificationReceived.
		/// </summary>
		private async void InkModel_OnOpenReferenceFileRequested(object sender, Guid e)
		{
			await Task.Run(() => inkModel.OpenRefereceFile(e, MeetingModel.MeetingId, null));

			if (_repository.ProfileModel.IsGuest)
			{
				return;
			}

			if (MeetingModel.ParticipantMode.CanNavigate == false)
			{
				return;
			}

			// The action text is the prefix and the file GUID joined by "$"; a non-success result
			// is only logged as a warning.
			var actionContent = "openreferencefile$" + e.ToString();
			var rareArgs = await _linkEventListner.RequestActionAsync(actionContent);
			if (rareArgs.ActionResult != ProtoBuf.Message.RequestActionResponse.RequestActionResult.Success)
			{
				logger.Warn("RequestActionAsync failed :" + "\r\n ActionContent=" + actionContent + "\r\n Result=" + rareArgs.ActionResult.ToString());
			}
		}

		private void _meetingModel_ShowPhotoShootFileEvent(object sender, Guid e)
		{
			this.ShowNewPhotoshootFile(e);
		}

		/// <summary>
		/// Picks the index to select after files are removed. Example: old index 2 with 5 items
		/// left gives 3; old index 4 with 4 left equals the count and gives 3; old index 3 with 4
		/// left gives 4, clamped to 3.
		/// </summary>
		private int? DefaultSelectorForFile(int oldStartingIndex, int oldItemsCount, int newItemsCount)
		{
			// While a removal notified through _meetingModel_RemovingFileNotification is in
			// progress, automatic selection is suppressed; the handler picks the index itself once
			// removal ends.
			if (SelectedIndexBeforeRemove != null)
			{
				return null;
			}

			if (newItemsCount == 0)
			{
				return null;
			}

			// The removed item was past the end of the shrunken list, so the last remaining item
			// is chosen.
			if (oldStartingIndex == newItemsCount)
			{
				return newItemsCount - 1;
			}

			var newselectedIndex = oldStartingIndex + 1;
			if (newselectedIndex >= newItemsCount)
			{
				return newItemsCount - 1;
			}

			return newselectedIndex;
		}

		/// <summary>
		/// Snapshot taken when the meeting model announces a removal; non-null means a removal is
		/// in progress.
		/// </summary>
		private int? SelectedIndexBeforeRemove = null;
		private int OldItemsCount = 0;
		/// <summary>
		/// Expects a true notification before the matching false one: true records the current
		/// index and count, false restores a selection. A false without a prior true leaves
		/// SelectedIndexBeforeRemove null, and .Value then throws.
		/// </summary>
		private  void _meetingModel_RemovingFileNotification(object sender, bool isRemovingFile)
		{
			if(isRemovingFile)
			{
				SelectedIndexBeforeRemove = SelectedFile.SelectedIndex;
				OldItemsCount = MeetingFiles.Count;
				return;
			}

			// Cleared before calling DefaultSelectorForFile, because that method returns null
			// while the snapshot is still set.
			var selectedIndex = SelectedIndexBeforeRemove.Value;
			SelectedIndexBeforeRemove = null;

			// If the removal left something selected there is nothing to restore.
			if (SelectedFile.SelectedItem != null)
			{
				return;
			}

			// Reapplied as an application-driven change, so SelectionChanged navigates without
			// resetting the viewbox.
			var index = DefaultSelectorForFile(selectedIndex, OldItemsCount, MeetingFiles.Count);
			if (index != null)
			{
				SelectedFile.SetSelectedIndex(index.Value, ContentOperationMode.FromApplication);
			}
		}

		private void inkModel_OnNavigateRequested(object sender, NavigateArgs e)
		{
			DebugLogger("inkModel_OnNavigateRequested");
			if (e.CurrentNavicateType == NavigateType.DocumentFile)
			{
				this.ChangeFile(e.FileGuid, e.Viewbox, e.PageGuid);
			}
			else if (e.CurrentNavicateType == NavigateType.MediaFile)
			{
				ChangeMediaFile(e.FileGuid, e.Position, e.PlayState);
			}
		}

		/// <summary>
		/// Page currently shown on the main side; null when nothing is selected or the selection is
		/// a media file without notes. Media files with notes expose their note page.
		/// </summary>
		private DocumentPageViewModel SelectedPageViewModel
		{
			get
			{
				if (this.SelectedFile.SelectedItem == null)
				{
					DebugLogger("SelectedPageViewModel, .SelectedItem == null");
					return null;
				}

				if (this.SelectedFile.SelectedItem is MediaFileViewModel && !(this.SelectedFile.SelectedItem.File as Model.Data.MediaFile).IsMediaWithNote)
				{
					DebugLogger("SelectedPageViewModel, .mediafile && no note");
					return null;
				}

				if (this.SelectedFile.SelectedItem is MediaFileViewModel &&
					(this.SelectedFile.SelectedItem.File as Model.Data.MediaFile).IsMediaWithNote)
				{
					DebugLogger("SelectedPageViewModel, .mediafile && with note");
					return (this.SelectedFile.SelectedItem as MediaFileViewModel).SelectedPage.SelectedItem;
				}

				DebugLogger("SelectedPageViewModel,");
				return (this.SelectedFile.SelectedItem as AbstractFileViewModel).SelectedPage.SelectedItem;
			}
		}

		/// <summary>
		/// Removes the sender's laser pointer from the current page; the work runs on the UI
		/// dispatcher because the adorner collection is bound to the view.
		/// </summary>
		private void laserPointerEventListener_StopLaserPointerNotificationReceived(object sender, StopLaserPointerNotificationEventArgs e)
		{
			System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				DocumentPageViewModel documentPageViewModel = SelectedPageViewModel;
				if (documentPageViewModel == null)
				{
					return;
				}
				if (documentPageViewModel.InkViewModel == null)
				{
					return;
				}

				// Ignored unless the notification is for the file and page currently displayed;
				// pointers on other pages are never drawn.
				if (e.FileId != this.SelectedFile.SelectedItem.File.FileGuid ||
					e.PageId != documentPageViewModel.Page.PageGuid)
				{
					return;
				}

				var adorners = documentPageViewModel.InkViewModel.LaserPointers;
				AdornerItemViewModel adornerItemViewModel = null;
				// When the meeting uses a multiple-join client ID, the same participant can have
				// pointers from several clients, so the match also compares client IDs as strings.
				if (MeetingModel.MultipleJoinClientID != null)
				{
					adornerItemViewModel = adorners.FirstOrDefault(l => (l as LaserPointerViewModel).OwnerId == e.SenderId && (l as LaserPointerViewModel).ClientID != null && (l as LaserPointerViewModel).ClientID.ToString() == e.SenderClientId.ToString());
				}
				else
				{
					adornerItemViewModel = adorners.FirstOrDefault(l => (l as LaserPointerViewModel).OwnerId == e.SenderId);
				}

				if (adornerItemViewModel != null)
				{
					adorners.Remove(adornerItemViewModel);
				}
			}));
		}

		/// <summary>
		/// Places or moves the sender's laser pointer on the current page, using the same file,
		/// page and owner matching as the stop handler.
		/// </summary>
		private void laserPointerEventListener_PlaceLaserPointerNotificationReceived(object sender, PlaceLaserPointerNotificationEventArgs e)
		{
			System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				DocumentPageViewModel documentPageViewModel = SelectedPageViewModel;
				if (documentPageViewModel == null)
				{
					return;
				}
				if (documentPageViewModel.InkViewModel == null)
				{
					return;
				}

				if (e.FileId != this.SelectedFile.SelectedItem.File.FileGuid ||
					e.PageId != documentPageViewModel.Page.PageGuid)
				{
					return;
				}

				var adorners = documentPageViewModel.InkViewModel.LaserPointers;

				AdornerItemViewModel adornerItemViewModel = null;
				if (MeetingModel.MultipleJoinClientID != null)
				{
					adornerItemViewModel = adorners.FirstOrDefault(l => (l as LaserPointerViewModel).OwnerId == e.SenderId && (l as LaserPointerViewModel).ClientID != null && (l as LaserPointerViewModel).ClientID.ToString() == e.SenderClientId.ToString());
				}
				else
				{
					adornerItemViewModel = adorners.FirstOrDefault(l => (l as LaserPointerViewModel).OwnerId == e.SenderId);
				}

				double documentScale = documentPageViewModel.Scale;

				// The pointer size is divided by the page scale: at scale 2 it is 15, at 0.5 it is
				// 60, and Top and Left subtract half of it so the pointer is centered on the
				// reported position.
				double adornerWidth = 30 / documentScale;

				// The first notification from a sender creates the adorner; later ones only move
				// and resize it, keeping its name tag and owner.
				if (adornerItemViewModel == null)
				{
					adornerItemViewModel = new InkCanvas.LaserPointerViewModel()
					{
						OwnerId = e.SenderId,
						OwnerDisplayName = laserPointerEventListener.GetParticipantDisplayName(e.SenderId),
						Top = e.Position.Y - adornerWidth * 0.5,
						Left = e.Position.X - adornerWidth * 0.5,
						Width = adornerWidth,
						Height = adornerWidth,
						FontSize = adornerWidth * 0.4,
						ShowDisplayName = Properties.Settings.Default.LaserPointerNameTag,
						ClientID = e.SenderClientId
					};

					adorners.Add(adornerItemViewModel);
				}
				else
				{
					adornerItemViewModel.Height = adornerItemViewModel.Width = adornerWidth;
					adornerItemViewModel.Left = e.Position.X - adornerWidth * 0.5;
					adornerItemViewModel.Top = e.Position.Y - adornerWidth * 0.5;
					adornerItemViewModel.FontSize = adornerWidth * 0.4;
				}
			}));
		}

		/// <summary>
		/// Fills the outgoing Navigation message passed as sender with the shared freeze pane of
		/// the current page; nothing is written when no file or a media file is selected.
		/// </summary>
		private void _meetingModel_RequestUpdateFreezePane(object sender, EventArgs e)
		{
			if (this.SelectedFile.SelectedItem == null)
			{
				return;
			}

			if (this.SelectedFile.SelectedItem is MediaFileViewModel)
			{
				return;
			}

			var pageVM = (this.SelectedFile.SelectedItem as AbstractFileViewModel).SelectedPage.SelectedItem;
			// The private freeze pane is copied into the shared one first, so the value sent
			// matches what this user currently sees.
			pageVM.UpdateShareFreezePaneFromPrivate();
			(sender as ProtoBuf.Message.Navigation).FreezePane = DataConvertHelper.ToProtoRect(pageVM.ShareFreezePane);
		}

		/// <summary>
		/// Every selection change closes the screen capture tool window first. User changes reset
		/// the viewbox and then fall into the application branch with goto; application changes
		/// only navigate and activate.
		/// </summary>
		private void SelectedFile_SelectionChanged(object sender, PropertyChangedArgs<ContentViewModel, ContentOperationMode> e)
		{
			DebugLogger("SelectedFile_SelectionChanged");
			// Close ScreenCaptureToolWindow
			_repository.ScreenCaptureModel.CloseScreenCaptureToolWindow();
			// Any mode other than FromUser or FromApplication throws NotSupportedException.
			switch (e.State)
			{
				// User operation from gui
				case ContentOperationMode.FromUser:
					_meetingModel.OnUserOperated(false);
					DebugLogger("SelectedFile_SelectionChanged, FromUser");
					// When leaving a non-media document with ToMainZoomView set, the new file
					// keeps the old page's viewbox instead of the whole-page default.
					if (e.OldValue != null && !(e.OldValue.File is Model.Data.MediaFile))
					{
						if (inkModel.ToMainZoomView)
						{
							App.logger.InfoFormat("MeetingContentVM, SelectedFile_SelectionChanged, ToMainZoomView");
							var currentViewBox = (e.OldValue as AbstractFileViewModel).SelectedPage.SelectedItem.Viewbox;
							Reset(e.NewValue, currentViewBox);
							goto case ContentOperationMode.FromApplication;
						}
					}
					Reset(e.NewValue);
					goto case ContentOperationMode.FromApplication;
				// Event from server
				case ContentOperationMode.FromApplication:
					// Runs for both modes; the old content is deactivated only after the new one
					// has navigated.
					Navigate(e.NewValue);

					if (e.OldValue != null)
					{						
						DebugLogger(string.Format("SelectedFile_SelectionChanged,e.OldValue != null: filename: {0} ", e.OldValue.File.FileName));
						e.OldValue.Deactivate();
					}
					if (e.NewValue != null)
					{
						DebugLogger(string.Format("SelectedFile_SelectionChanged,e.NewValue != null filename: {0} ", e.NewValue.File.FileName));
						e.NewValue.Activate();
						
						// Footnotes are loaded in the background only when the configured
						// per-file, per-meeting maximum is above zero.
						if (MeetingModel.ConfigModel.MaxFootnotePerFilePerMeeting > 0)
						{
							Task.Run(async () =>
							{
								await e.NewValue.File.SetFootnotes(_repository.ApiService, MeetingModel.MeetingId, MeetingModel.RoomID, e.NewValue.LoadFileFootnotes);
							});
						}
						
						if (e.OldValue != null)
						{
							e.OldValue.File.IsSelected = false;
						}

						// The old file's flag is cleared before the new one is set, so at most one
						// file in the list shows as selected.
						e.NewValue.File.IsSelected = true;

						// Media files hide the private note and drop Text or Image ink modes back
						// to Mouse; documents reload their private note when needed.
						Model.Data.MediaFile mediaFile = e.NewValue.File as Model.Data.MediaFile;
						if (mediaFile != null)
						{
							e.NewValue.InkModel.IsShowPrivateNote = false;
							if (inkModel.OperationMode == Model.OperationMode.Text ||
							inkModel.OperationMode == Model.OperationMode.Image)
							{
								inkModel.OperationMode = OperationMode.Mouse;
							}
						}
						else
						{
							ReloadPrivateNoteForSelectedFile(e.NewValue);
						}

						// Only user picks move the active split side back to the main view; server
						// picks keep the active side and just refresh flags.
						if (e.State.Equals(ContentOperationMode.FromUser))
						{
							DebugLogger("SelectedFile_SelectionChanged, call UpdateActiveView");
							SplitViewChangedActiveViewByUser(mediaFile != null);
						}

						// A server-driven change while split view is on updates the main side's
						// selected-view flag and recomputes whether both sides show the same page.
						if (IsSplitViewInMeetingOn && (e.State == ContentOperationMode.FromApplication))
						{
							DebugLogger("SelectedFile_SelectionChanged, call CheckSamePageViewedOnBothSides, server action and split view is on");
							SplitViewMainViewFileChanged();
							CheckSamePageViewedOnBothSides();
						}
					}
					RaiseAddBookmarkViewModelProperty();
					// Deferred to the dispatcher so overlap buttons are hidden and command
					// CanExecute states are requeried after the new content has settled.
					System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						inkModel.ShowOverlapButtons = false;
						CommandManager.InvalidateRequerySuggested();
					}));
					break;
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Settings raise one event per property, so each interesting name is checked separately.
		/// </summary>
		private void Setting_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals("LaserPointerNameTag"))
			{
				var setting = sender as Settings;
				if (setting != null)
				{
					DocumentPageViewModel documentPageViewModel = SelectedPageViewModel;
					if (documentPageViewModel != null)
					{
						// Only pointers that have a display name are updated; ToList snapshots the
						// set before changing it.
						documentPageViewModel.InkViewModel.LaserPointers.Where(lp => (lp as LaserPointerViewModel).OwnerDisplayName != null)
																		.ToList()
																		.ForEach(lp =>
																		{
                                                                            (lp as LaserPointerViewModel).ShowDisplayName = setting.LaserPointerNameTag;
                                                                        });
					}
				}
			}

			if (e.PropertyName.Equals("ShowWhiteboadButton"))
			{
				if (Settings.Default.ShowWhiteboadButton)
				{
					this.WhiteboadButtonVisibility = Visibility.Visible;
				}
				else
				{
					this.WhiteboadButtonVisibility = Visibility.Collapsed;
				}
			}
		}

		private Visibility whiteboadButtonVisibility;
		public Visibility WhiteboadButtonVisibility
		{
			get
			{
				return whiteboadButtonVisibility;
			}
			set
			{
				// Raises PropertyChanged only on an actual change, the same rule SetProperty
				// applies elsewhere.
				if (this.whiteboadButtonVisibility != value)
				{
					this.whiteboadButtonVisibility = value;
					OnPropertyChanged("WhiteboadButtonVisibility");
				}
			}
		}

		/// <summary>
		/// Preview of a library file shown in a dialog; it has its own ink model and is torn down
		/// by ClosePreviewingContent.
		/// </summary>
		private ContentViewModel previewContentViewModel;
		private InkModel previewInkModel;

		/// <summary>
		/// Jumps to the first file whose category is Notes, using the full-page viewbox; logs an
		/// error when there is none.
		/// </summary>
		public void ShowWhiteboard()
		{
			ContentViewModel content = this.MeetingFiles.FirstOrDefault(f => f.File.FileCategory == FileCategory.Notes);
			if (content == null)
			{
				logger.ErrorFormat("whiteboad not exist");
				return;
			}

			ChangeFile(content.File.FileGuid, new Rect(0, 0, 1, 1));
		}

		/// <summary>
		/// Raised by the meeting model after a photo is taken, so the new file is shown at once;
		/// unknown GUIDs are only logged.
		/// </summary>
		public void ShowNewPhotoshootFile(Guid fileGuid)
		{
			ContentViewModel content = this.MeetingFiles.FirstOrDefault(f => f.File.FileGuid == fileGuid);
			if (content == null)
			{
				logger.ErrorFormat("Photoshoot file not exist");
				return;
			}
			ChangeFile(content.File.FileGuid, new Rect(0, 0, 1, 1));
		}

		/// <summary>
		/// Puts the current page of a document view model back to the unit viewbox, or to the given
		/// viewbox when zoom is kept; media and empty documents are left alone.
		/// </summary>
		private static void Reset(ContentViewModel content, Rect? currentViewBox = null)
		{
			DebugLogger("Reset");
			AbstractFileViewModel fileViewModel = content as AbstractFileViewModel;
			if (fileViewModel != null && fileViewModel.SelectedPage.SelectedItem != null)
			{
				var destViewbox = new Rect(0, 0, 1, 1);
				if (currentViewBox != null)
				{
					destViewbox = currentViewBox.Value;
					App.logger.InfoFormat("Reset, maintainZoom: ViewBox: {0}", destViewbox);
				}
				fileViewModel.SelectedPage.SelectedItem.Viewbox = destViewbox;
			}
		}

		/// <summary>
		/// Makes sure the content shows a page: with no page selected the first one is chosen,
		/// otherwise the current page navigates again so the meeting sees it.
		/// </summary>
		private static void Navigate(ContentViewModel content)
		{
			DebugLogger("Navigate");
			AbstractFileViewModel fileViewModel = content as AbstractFileViewModel;
			if (fileViewModel != null)
			{
				if (fileViewModel.SelectedPage.SelectedItem == null)
				{
					DebugLogger("Navigate, SelectedItem == null");
					fileViewModel.SelectedPage.SetSelectedIndex(0, ContentOperationMode.FromApplication);
				}
				else
				{
					DebugLogger("Navigate, SelectedItem != null");
					fileViewModel.SelectedPage.SelectedItem.Navigate();
				}
			}

			// Media files are handled only when they carry notes, since only those have pages to
			// navigate.
			MediaFileViewModel mediaFileViewModel = content as MediaFileViewModel;
			if (mediaFileViewModel != null && (mediaFileViewModel.File as Model.Data.MediaFile).IsMediaWithNote)
			{
				if (mediaFileViewModel.SelectedPage.SelectedItem == null)
				{
					DebugLogger("Navigate, mediaFileVM, SelectedItem == null");
					mediaFileViewModel.SelectedPage.SetSelectedIndex(0, ContentOperationMode.FromApplication);
				}
				else
				{
					DebugLogger("Navigate, mediaFileVM, SelectedItem != null");
					mediaFileViewModel.SelectedPage.SelectedItem.Navigate();
				}
			}
		}

		/// <summary>
		/// Server navigation can arrive on any thread, so the file change is marshalled to the UI
		/// dispatcher.
		/// </summary>
		private void navigateEventListener_NavigateChanged(object sender, NavigateData e)
		{
			DebugLogger("navigateEventListener_NavigateChanged");
			System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				this.ChangeFile(e.File, e.Page, e.Viewbox, e.FreezePane);
			}));
		}

		/// <summary>
		/// Applies a server navigation with an application-mode selection, so SelectionChanged does
		/// not reset the viewbox, then sets the exact page, viewbox and freeze pane.
		/// </summary>
		private void ChangeFile(FileBase file, FilePage page, Rect viewbox, Rect? freezePane)
		{
			DebugLogger("ChangeFile, FileBase file");
			if (this.SelectedFile.SelectedIndex >= 0)
			{
				FileBase currentFile = this.SelectedFile.SelectedItem.File;
			}

			// Unlike the GUID overloads, this one does not check CanAccess; a file not in the list
			// selects null.
			var selectFile = this.MeetingFiles.FirstOrDefault(f => f.File.FileGuid == file.FileGuid);
			this.SelectedFile.SetSelectedItem(selectFile, ContentOperationMode.FromApplication);

			AbstractFileViewModel fileViewModel = this.SelectedFile.SelectedItem as AbstractFileViewModel;
			if (fileViewModel != null)
			{
				fileViewModel.ChangePage(page, viewbox, freezePane);
			}

			MediaFileViewModel mediaFileViewModel = this.SelectedFile.SelectedItem as MediaFileViewModel;
			if (mediaFileViewModel != null)
			{
				DebugLogger("ChangeFile, mediaFileViewModel, change page");
				mediaFileViewModel.ChangePage(page);
			}

			// Page changes from the server can make both split sides show the same page, so that
			// flag is recomputed.
			SplitViewPageChange();
		}

		/// <summary>
		/// Selects a media file as if the user picked it, then sets the play position and pauses.
		/// </summary>
		private void ChangeMediaFile(Guid fileGuid, TimeSpan position, MediaPlayState state)
		{
			DebugLogger("ChangeMediaFile");
			if (this.SelectedFile.SelectedIndex >= 0)
			{
				FileBase currentFile = this.SelectedFile.SelectedItem.File;
			}

			// Files the user cannot access are never selected; the call then does nothing.
			var selectFile = this.MeetingFiles.FirstOrDefault(f => f.File.FileGuid == fileGuid && f.File.CanAccess);
			if (selectFile == null)
			{
				return;
			}
			DebugLogger("ChangeMediaFile, 1");
			this.SelectedFile.SetSelectedItem(selectFile, ContentOperationMode.FromUser);

			MediaFileViewModel mediaFileViewModel = this.SelectedFile.SelectedItem as MediaFileViewModel;
			if (mediaFileViewModel != null)
			{
				mediaFileViewModel.PlayPosition = position;
				mediaFileViewModel.PlayState = MediaPlayState.Pause;
			}
		}

		/// <summary>
		/// Local navigation by GUID; the default pageGuid is Guid.Empty, which keeps whatever page
		/// the file selects by itself.
		/// </summary>
		private void ChangeFile(Guid fileGuid, Rect viewbox, Guid pageGuid = new Guid())
		{
			DebugLogger("ChangeFile, fileGuid");
			if (this.SelectedFile.SelectedIndex >= 0)
			{
				FileBase currentFile = this.SelectedFile.SelectedItem.File;
			}

			var selectFile = this.MeetingFiles.FirstOrDefault(f => f.File.FileGuid == fileGuid && f.File.CanAccess);
			if (selectFile == null)
			{
				return;
			}

			// Uses FromUser, so SelectionChanged resets the viewbox and reports the operation;
			// ChangePage below then applies the requested page and viewbox.
			this.SelectedFile.SetSelectedItem(selectFile, ContentOperationMode.FromUser);

			AbstractFileViewModel fileViewModel = this.SelectedFile.SelectedItem as AbstractFileViewModel;
			if (fileViewModel != null)
			{
				if (pageGuid != new Guid())
				{
					fileViewModel.ChangePage(pageGuid, viewbox);
				}
			}
		}

		/// <summary>
		/// Return-navigation callback given to every content view model. A null argument means go
		/// to the default home file at its first page with the full-page viewbox.
		/// </summary>
		private void GotoBackFile(NavigateArgs args)
		{
			var pageGuid = Guid.Empty;
			var fileGuid = Guid.Empty;
			var viewbox = new Rect(0, 0, 1, 1);

			if (args == null)
			{
				var defaultHomeFile = GetDefaultHomeFile();
				if (defaultHomeFile == null)
				{
					return;
				}

				fileGuid = defaultHomeFile.File.FileGuid;
				if (defaultHomeFile is AbstractFileViewModel)
				{
					// Assumes the home document has at least one page; FirstOrDefault on an empty
					// page list would give null here.
					pageGuid = (defaultHomeFile as AbstractFileViewModel).File.Pages.FirstOrDefault().PageGuid;
				}
			}
			else
			{
				fileGuid = args.FileGuid;
				pageGuid = args.PageGuid;
				viewbox = args.Viewbox;
			}

			// A null argument always takes the document path, even if the home file is media.
			if (args == null || args.CurrentNavicateType == NavigateType.DocumentFile)
			{
				this.ChangeFile(fileGuid, viewbox, pageGuid);
			}
			else if (args.CurrentNavicateType == NavigateType.MediaFile)
			{
				ChangeMediaFile(fileGuid, args.Position, args.PlayState);
			}
		}

		/// <summary>
		/// Home is the first accessible file that is not a note file, else the first accessible
		/// file of any kind, else null.
		/// </summary>
		private ContentViewModel GetDefaultHomeFile()
		{
			var home = this.MeetingFiles.FirstOrDefault(f => f.File.CanAccess && !(f is NoteFileViewModel));
			if (home == null)
			{
				home = this.MeetingFiles.FirstOrDefault(f => f.File.CanAccess);
			}

			return home;
		}

		/// <summary>
		/// Given to each content view model; false when no file is accessible.
		/// </summary>
		private bool IsDefaultHomeFile(Guid fileGuid)
		{
			var home = GetDefaultHomeFile();
			if (home == null)
			{
				return false;
			}

			return home.File.FileGuid == fileGuid;
		}

		/// <summary>
		/// Rebuilds the preview list from the current meeting files each time, so the
		/// add-from-content dialog marks what is already in the meeting.
		/// </summary>
		private void InitAddFilesFromContentViewModel()
		{
			InterObservable<Model.Data.FileBase> previewingFiles = new InterObservable<FileBase>();

			foreach (var f in MeetingFiles.Select(f => f.File))
			{
				var pf = f.CreatePreviewFile();

				previewingFiles.Add(pf);
			}

			// The view model and its library subscription are created once; later calls only reset
			// its files.
			if (this.AddFilesFromContentViewModel == null)
			{
				this.AddFilesFromContentViewModel = new AddFilesFromContentViewModel(_repository,
																						async fs =>
																						{
																							await SelectFiles(fs);
																						});

				this.AddFilesFromContentViewModel.LibraryViewModel.RequestViewContent += LibraryViewModel_RequestViewContent;
			}

			// Null when the meeting has no appointment.
			Guid? meetingID = null;
			if (MeetingModel.Appointment != null)
			{
				meetingID = MeetingModel.Appointment.MeetingId;
			}

			this.AddFilesFromContentViewModel.ResetFile(previewingFiles, true, meetingID);
		}

		/// <summary>
		/// Opens a library file in a modal preview dialog, isolated from the meeting: it gets its
		/// own ink model, a disabled toolbar and listeners that do nothing.
		/// </summary>
		private async void LibraryViewModel_RequestViewContent(object sender, ViewContentArgs args)
		{
			FileBase fb = args.File;
			var window = System.Windows.Application.Current.MainWindow as TOWindow;
			this.previewInkModel = new InkModel(_repository, new DisableToolbarController());

			// Note files with a shared note show that shared note instead of the private one in
			// the preview.
			if (fb is NoteFile && fb.HasShareNote)
			{
				this.previewInkModel.IsShowShareNote = true;
				this.previewInkModel.IsShowPrivateNote = false;
			}

			if(fb.HasShareNote)
			{
				fb.CurrentShareNote.IsPreviewingFile = true;
			}

			var contentViewModelFactory = new ContentViewModelFactory(this._repository,
																	  this.previewInkModel,
																	  new DefaultNoteEventListener(),
																	  new NullNavigateEventListener(),
																	  new NullMediaNavigateEventListener(),
																	  new DefaultPageGuideController(),
																	  new NullTOPageViewListener(),
																	  new DefaultFileOperationModelEventListener(),
																	  new DisableFootnoteController(),
																	  new NoWindowDialogPerWindow(),
																	  null);

			this.previewContentViewModel = contentViewModelFactory.CreateContent(fb);
			// Documents start at their first page with the full viewbox, so the file must have at
			// least one page.
			if (!(fb is Model.Data.MediaFile))
			{
				(this.previewContentViewModel as AbstractFileViewModel)
										.ChangePage(fb.Pages.First(),
													new Rect(0, 0, 1, 1), null);
			}

			// Waits until the dialog closes before releasing the link refresher and the preview
			// objects.
			await DialogManager.ShowMessageAsync(new Desktop.Application.View.Controls.ContentViewerDialog(window, this.previewContentViewModel));

			if(args.mediaFileLinkUrlRefresher != null)
			{
				args.mediaFileLinkUrlRefresher.Dispose();
			}

			await this.ClosePreviewingContent();
		}

		/// <summary>
		/// Closes the preview view model before disposing its ink model; both fields are nulled so
		/// a second call returns at once.
		/// </summary>
		private async Task ClosePreviewingContent()
		{
			if (this.previewContentViewModel == null)
			{
				return;
			}

			await this.previewContentViewModel.CloseAsync();
			this.previewContentViewModel = null;

			if (this.previewInkModel == null)
			{
				return;
			}

			this.previewInkModel.Dispose();
			this.previewInkModel = null;
		}

		/// <summary>
		/// Null or empty selections send no request to the meeting model.
		/// </summary>
		private async Task SelectFiles(IEnumerable<SelectableFileViewModel> selectedFiles)
		{
			if(selectedFiles == null)
			{
				return;
			}

			if(!selectedFiles.Any())
			{
				return;
			}

			await _meetingModel.RequestAddFiles(selectedFiles);
		}

		private bool canAddFileFromContent;
		public bool CanAddContent
		{
			get
			{
				return this.canAddFileFromContent;
			}
			private set
			{
				if (this.canAddFileFromContent != value)
				{
					this.canAddFileFromContent = value;
					this.OnPropertyChanged("CanAddContent");
				}

			}
		}

		/// <summary>
		/// Set while the confirmation dialog is open so a second click neither opens another dialog
		/// nor passes CanExecute.
		/// </summary>
		private bool isNominating;
		private ICommand nominatePresenterCommand;
		public ICommand NominatePresenterCommand
		{
			get
			{
				return nominatePresenterCommand ?? (nominatePresenterCommand = new RelayCommand(
				async p =>
				{
					if (isNominating)
					{
						return;
					}
					// Reset in finally, so cancelling the dialog or an exception also allows
					// nominating again.
					isNominating = true;

					try
					{
						ContentViewModel contentVM = p as ContentViewModel;
						contentVM.MenuIsOpen = false;
						// The file owner is nominated only after an affirmative answer.
						if (await DialogManager.ShowDialogAsync(Resources.Strings.Confirm_NominatePresenterWithFile) != MessageDialogResult.Affirmative)
						{
							return;
						}
						_meetingModel.RequestDirectNominateFileOwner(contentVM.File);
					}
					finally
					{
						isNominating = false;
					}
				},
				p =>
				{
					// Enabled only for a ContentViewModel whose file the meeting model allows
					// nominating, and never while a nomination is running.
					if (isNominating)
					{
						return false;
					}

					if (p == null)
					{
						return false;
					}

					if (!(p is ContentViewModel))
					{
						return false;
					}

					var file = (p as ContentViewModel).File;
					return _meetingModel.CanRequestDirectNominateFileOwner(file);
				}));
			}
		}

		/// <summary>
		/// Setting this always raises PropertyChanged, even when the value is unchanged, so the
		/// popup can be reopened.
		/// </summary>
		private bool isAddPopupOpend;
		public bool IsAddPopupOpened
		{
			get
			{
				return this.isAddPopupOpend;
			}
			set
			{
				this.isAddPopupOpend = value;
				OnPropertyChanged("IsAddPopupOpened");
			}
		}

		private ICommand addContentCommand;
		public ICommand AddContentCommand
		{
			get
			{
				return addContentCommand ?? (addContentCommand = new RelayCommand(p => 
				{
					// With the library feature, the add popup offers a choice; without it the
					// command uploads local files directly.
					if (_repository.ConfigModel.IsLibraryFeatureSupported)
					{
						IsAddPopupOpened = true;
						return;
					}

					_meetingModel.RequestUploadFiles();
				},
				p =>
				{
					return _meetingModel.ParticipantMode.CanUploadFiles;
				}));
			}
		}

		private ICommand addFromContentCommand;
		public ICommand AddFromContentCommand
		{
			get
			{
				return addFromContentCommand ?? (addFromContentCommand = new RelayCommand(p =>
				{
					this.IsAddPopupOpened = false;
					// Refreshed first so the dialog reflects the current meeting files, then
					// shown.
					this.InitAddFilesFromContentViewModel();
					this.AddFilesFromContentViewModel.IsVisible = true;
				},
				p =>
				{
					return this._meetingModel.ParticipantMode.CanAddContent;
				}));
			}
		}

		private ICommand addFromLocalCommand;
		public ICommand AddFromLocalCommand
		{
			get
			{
				return addFromLocalCommand ?? (addFromLocalCommand = new RelayCommand(p => 
				{
					_meetingModel.RequestUploadFiles();
				},
				p =>
				{
					return _meetingModel.ParticipantMode.CanUploadFiles;
				}));
			}
		}

		private ICommand precacheZoomTileCommand;
		public ICommand PrecacheZoomTileCommand
		{
			get
			{
				return precacheZoomTileCommand ?? (precacheZoomTileCommand = new RelayCommand(p => 
				{
					StartPrecacheZoomTile();
				},
				p =>
				{
					return LocalConfig.EnablePrecacheZoomTile;
				}));
			}
		}

		/// <summary>
		/// Shows a progress dialog and closes it from the completion callback one second after
		/// precaching finishes.
		/// </summary>
		private async void StartPrecacheZoomTile()
		{
			var progressController = await DialogManager.ShowProgressAsync
				("MelviNor", "precaching deep zoom tiles, wait for a moment.");

			await MeetingModel.StartPrecacheZoomTile(MeetingModel.Files, async () =>
			{
				await Task.Delay(1000);
				await progressController.CloseAsync();
			});
		}

		private RelayCommand privateNoteCommand;
		public ICommand PrivateNoteCommand
		{
			get
			{
				return privateNoteCommand ?? (privateNoteCommand = new RelayCommand(async p =>
				{
					// Only fetches when the selected file has no private note yet; the note is
					// matched by comparing the file GUID with the list's string FileId.
					if (SelectedFile.SelectedItem.File.CurrentPrivateNote.NoteId == Guid.Empty)
					{
						var privateNoteList = await MeetingModel.FeachPrivateNoteList(MeetingModel.Appointment.MeetingId);
						var pn = privateNoteList.FirstOrDefault(p1 => p1.FileId == SelectedFile.SelectedItem.File.FileGuid.ToString());
						if(pn != null)
						{
							this.SelectedFile.SelectedItem.File.CurrentPrivateNote.NoteId = new Guid(pn.NoteId);
							this.SelectedFile.SelectedItem.File.CurrentPrivateNote.Name = pn.Name;
							await this.SelectedFile.SelectedItem.ReloadNotePageDetail(NoteType.Private);
						}
					}
				},
				p =>
				{
					// Enabled only for a selected non-media file while the meeting status is
					// Started.
					return ((this.SelectedFile.SelectedItem != null) && (!(this.SelectedFile.SelectedItem is MediaFileViewModel))) && (MeetingModel.MeetingStatus == MeetingStatusType.Started);
				}));
			}
		}

		public event EventHandler<ViewExternalContentInMeeting> RequestExternalFileView;

		private ICommand requestExternalFileViewCommand;
		public ICommand RequestExternalFileViewCommand
		{
			get
			{
				return requestExternalFileViewCommand ?? (requestExternalFileViewCommand = new RelayCommand(p =>
				{
					// The parameter is an object array holding the content view model and the
					// control that asked; items can come in any order, and a later item of the
					// same kind replaces an earlier one.
					var args = p as object[];
					if (args == null)
					{
						return;
					}

					ContentViewModel contentVM = null;
					Rect controlRect = new Rect();
					foreach (var arg in args)
					{
						if (arg is ContentViewModel)
						{
							contentVM = arg as ContentViewModel;
						}
						else if (arg is FrameworkElement)
						{
							controlRect = ViewHelper.GetControlRect(arg);
						}
					}

					if (contentVM == null)
					{
						return;
					}

					contentVM.MenuIsOpen = false;
					var viewExternalContentArgs = this.CreateViewExternalArgs(contentVM.File.FileGuid);
					viewExternalContentArgs.ControlRectRequestingView = controlRect;
					Utilities.EventHandlerHelper.RaiseEvent(RequestExternalFileView,
																this,
																viewExternalContentArgs);
				},
				p =>
				{
					// Disabled in seminar mode and when external file view is turned off in
					// configuration.
					if (_meetingModel.MeetingMode == MeetingMode.Seminar)
					{
						return false;
					}

					if (_repository.ConfigModel.IsExternalFileViewEnabled)
					{
						return true;
					}

					return false;
				}));
			}
		}

		private ICommand requestExternalFileSplitViewCommand;
		public ICommand RequestExternalFileSplitViewCommand
		{
			get
			{
				return requestExternalFileSplitViewCommand ?? (requestExternalFileSplitViewCommand = new RelayCommand(p =>
				{
					var contentVM = p as ContentViewModel;
					if (contentVM == null)
					{
						return;
					}

					contentVM.MenuIsOpen = false;

					var viewExternalContentArgs = this.CreateViewExternalArgs(contentVM.File.FileGuid);
					// Same event as the external view command, flagged for split view and without
					// the requesting control's rectangle.
					viewExternalContentArgs.ForSplitView = true;

					Utilities.EventHandlerHelper.RaiseEvent(this.RequestExternalFileView,
																	this,
																	viewExternalContentArgs);
				},
				p =>
				{
					if (_meetingModel.MeetingMode == MeetingMode.Seminar)
					{
						return false;
					}

					if (_repository.ConfigModel.IsExternalFileViewEnabled)
					{
						return true;
					}

					return false;
				}));
			}
		}

		private ICommand addFromWebCaptureCommand;
		public ICommand AddFromWebCaptureCommand
		{
			get
			{
				return addFromWebCaptureCommand ?? (addFromWebCaptureCommand = new RelayCommand(
				p =>
				{
					if (!_repository.ConfigModel.IsEnableWebCapture)
					{
						return;
					}

					this.IsAddPopupOpened = false;
					Rect controlRect = ViewHelper.GetControlRect(p);

					this.PrepareWebPageCaptureWindow();
					// The capture window is told whether the separate content panel window is
					// open.
					Model.ScreenRequester requester = this.ContentPanelWindowIsOpened ? ScreenRequester.InMeetingContentWindowMode : ScreenRequester.InMeeting;
					
					string title;
					// Meetings with a room ID fall back to the meeting room label for an empty
					// title; others use the dedicated empty-title string.
					if (MeetingModel.RoomID != null)
					{
						title = string.IsNullOrEmpty(MeetingModel.Appointment.MeetingTitle) ? Desktop.Application.Resources.Strings.MeetingRoom_Label : MeetingModel.Appointment.MeetingTitle;
						_repository.WebPageCaptureModel.DisplayWebPageCaptureWindow(requester, false, title, controlRect);

					}
					else
					{
						title = string.IsNullOrEmpty(MeetingModel.Appointment.MeetingTitle) ? Desktop.Application.Resources.Strings.WebPageCapture_WV2_EmptyMeetingTitle : MeetingModel.Appointment.MeetingTitle;
						_repository.WebPageCaptureModel.DisplayWebPageCaptureWindow(requester, false, title, controlRect);
					}
				}));
			}
		}

		public event EventHandler GoToLibraryEvent;

		private RelayCommand goToLibraryCommand;
		public ICommand GoToLibraryCommand
		{
			get
			{
				return goToLibraryCommand ?? (goToLibraryCommand = new RelayCommand(async p =>
				{
					// Guests inside their library period open a guest library URL in the default
					// browser; an API error shows a message. Everyone else raises GoToLibraryEvent
					// for the host to handle.
					if (IsGuestUser && GuestCanViewLibrary)
					{
						var guestLibraryInfo = await _repository.ApiService.GetGuestLibraryURL(_meetingModel.Appointment.MeetingId.ToString(), _repository.ProfileModel.GuestProfile.GuestId.ToString());
						if (guestLibraryInfo.HasError)
						{
							await DialogManager.ShowMessageAsync(Strings.Guest_FailedAccessToLibrary, MessageDialogStyle.Affirmative);
							return;
						}

						OpenLinksInDefaultBrowser.OpenLink(guestLibraryInfo.Result.Url);
						return;
					}

					Utilities.EventHandlerHelper.RaiseEvent(GoToLibraryEvent, this);
				}));
			}
		}

		public event EventHandler GoToEditScreenEvent;

		private RelayCommand goToEditScreenCommand;
		public ICommand GoToEditScreenCommand
		{
			get
			{
				return goToEditScreenCommand ?? (goToEditScreenCommand = new RelayCommand(p =>
				{
					Utilities.EventHandlerHelper.RaiseEvent(GoToEditScreenEvent, null);
				}));
			}
		}

		private RelayCommand editCommand;
		public ICommand EditCommand
		{
			get
			{
				return editCommand ?? (editCommand = new RelayCommand(p =>
				{
					// Guests without library access get nothing, guests with it go to the library,
					// members without the library feature go to the edit screen, and members with
					// it see the edit popup.
					if (IsGuestUser && !GuestCanViewLibrary)
					{
						return;
					}

					if (IsGuestUser && GuestCanViewLibrary)
					{
						GoToLibraryCommand.Execute(null);
						return;
					}

					if (!IsGuestUser && !IsLibraryFeatureSupported)
					{
						GoToEditScreenCommand.Execute(null);
						return;
					}

					IsEditPopupOpened = true;
				}));
			}
		}

		private RelayCommand showAddWhiteboardCommand;
		public ICommand ShowAddWhiteboardCommand
		{
			get
			{
				return showAddWhiteboardCommand ?? (showAddWhiteboardCommand = new RelayCommand(p =>
				{
					AddWhiteboardPanelVM.AssignId(MeetingModel.MeetingId.ToString(), null);
					// A Visibility parameter other than Visible only applies that visibility; any
					// other parameter opens the panel with cleared fields and closes the add
					// popup.
					if (p != null && p is Visibility && ((Visibility)p != Visibility.Visible))
					{
						AddWhiteboardPanelVM.AddWhiteboardVisibility = (Visibility)p;
						return;
					}
					this.IsAddPopupOpened = false;
					AddWhiteboardPanelVM.AddWhiteboardVisibility = Visibility.Visible;
					AddWhiteboardPanelVM.ClearFieldsAddWhiteboardPanel();

				}));
			}
		}

		private ICommand panelWindowFileDropCommand;
		public ICommand PanelWindowFileDropCommand
		{
			get
			{
				return this.panelWindowFileDropCommand ??
					(this.panelWindowFileDropCommand = new RelayCommand(p =>
					{
						if (!MeetingModel.ParticipantMode.CanUploadFiles)
						{
							return;
						}

						string[] draggedData = p as string[];
						// The parameter is the array of dropped paths; the upload count is checked
						// before filtering to supported extensions.
						if (!FileHelper.IsFileUploadCountValid(draggedData.Length))
						{
							return;
						}

						var files = FileHelper.GetSupportedFilePathListForDragDrop(draggedData, _repository.ConfigModel.SupportedFileExtensions, false, contentPanelDialogPerWindow, true);
						MeetingModel.RequestUploadFiles(files, false);
					},
					p =>
					{
						if (!MeetingModel.ParticipantMode.CanUploadFiles)
						{
							return false;
						}

						// CanExecute repeats the upload-rights check and also rejects
						// non-string-array data or unsupported files.
						string[] draggedData = p as string[];
						if (draggedData == null)
						{
							return false;
						}

						return FileHelper.CheckFilePathListSupportedForDragDrop(draggedData, _repository.ConfigModel.SupportedFileExtensions, false, contentPanelDialogPerWindow, true);
					}));
			}
		}

		/// <summary>
		/// Closes the preview and the selected content before Dispose, which runs OnDispose.
		/// </summary>
		public async Task CloseAsync()
		{
			await this.ClosePreviewingContent();
			ContentViewModel file = this.SelectedFile.SelectedItem;
			if (file != null)
			{
				await file.CloseAsync();
			}

			this.Dispose();
		}

		private string editStringDisplay = Strings.WindowTitle_Library;
		public string EditStringDisplay
		{
			get
			{
				return editStringDisplay;
			}
			set
			{
				this.SetProperty(ref this.editStringDisplay, value, "EditStringDisplay");
			}
		}

		/// <summary>
		/// Removes every handler the constructor added, plus those added later for web capture,
		/// bookmarks and file chapters.
		/// </summary>
		protected override void OnDispose()
		{
			this.inkModel.OnNavigateRequested -= this.inkModel_OnNavigateRequested;
			this.inkModel.OnOpenReferenceFileRequested -= this.InkModel_OnOpenReferenceFileRequested;
			this._navigateEventListener.ServerNavigated -= this.navigateEventListener_NavigateChanged;

			_meetingModel.RequestUpdateFreezePane -= this._meetingModel_RequestUpdateFreezePane;
			_meetingModel.ShowPhotoShootFileEvent -= this._meetingModel_ShowPhotoShootFileEvent;
			_meetingModel.PropertyChanged -= this._meetingModel_PropertyChanged;
			_meetingModel.RemovingFileNotification -= this._meetingModel_RemovingFileNotification;

			laserPointerEventListener.PlaceLaserPointerNotificationReceived -= this.laserPointerEventListener_PlaceLaserPointerNotificationReceived;
			laserPointerEventListener.StopLaserPointerNotificationReceived -= this.laserPointerEventListener_StopLaserPointerNotificationReceived;

			this._linkEventListner.ActionNotificationReceived -= this._linkEventListner_ActionNotificationReceived;			

			if (AddFilesFromContentViewModel != null)
			{
				AddFilesFromContentViewModel.Dispose();
			}

			Settings.Default.PropertyChanged -= Setting_PropertyChanged;

			this._repository.WebPageCaptureModel.ImagePathNotificationForInMeeting -= WebPageCaptureModel_ImagePathNotificationForInMeeting;

			if (this.BookmarkListVM != null)
			{
				this.BookmarkListVM.ViewBookmarkNotification -= this.BookmarkListVM_ViewBookmarkNotification;
			}

			if(FileChapterListVM != null)
			{
				FileChapterListVM.ViewFileChapterNotification -= this.FileChapterListVM_ViewFileChapterNotification;
				FileChapterListVM.Dispose();
				FileChapterListVM = null;
			}

			// Tells the web capture model that editing for this room or meeting has closed.
			if (MeetingModel.RoomID != null)
			{
				this._repository.WebPageCaptureModel.EditRoomClosed(MeetingModel.RoomID.Value);
			}
			else
			{
				this._repository.WebPageCaptureModel.EditMeetingClosed(MeetingModel.MeetingId);
			}

			base.OnDispose();
		}

		/// <summary>
		/// Pauses the selected media only when the wait screen is shown, the participant is in
		/// WaitMode and a media file is selected.
		/// </summary>
		public void WaitScreenDisplayed(bool waitScreenDisplayed)
		{
			if (!waitScreenDisplayed)
			{
				return;
			}

			if (!(MeetingModel.ParticipantMode is Model.State.PartcipantMode.WaitMode))
			{
				return;
			}

			if (this.SelectedFile == null)
			{
				return;
			}

			if (this.SelectedFile.SelectedItem == null)
			{
				return;
			}

			if (!(this.SelectedFile.SelectedItem is MediaFileViewModel))
			{
				return;
			}

			(this.SelectedFile.SelectedItem as MediaFileViewModel).PlayState = MediaPlayState.Pause;
		}

		/// <summary>
		/// Reevaluated on demand because GuestCanViewLibrary depends on the current time and raises
		/// no change event of its own.
		/// </summary>
		public void PrepareView()
		{
			OnPropertyChanged("GuestCanViewLibrary");
		}

		private void _meetingModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// Once the self participant is known, non-guests get the edit entry, labelled for
				// the library or for meeting editing.
				case "Self":
					if(IsGuestUser)
					{
						break;
					}

					if (_repository.ConfigModel.IsLibraryFeatureSupported)
					{
						EditStringDisplay = Strings.Label_JumpTo;
					}
					else
					{
						EditStringDisplay = Strings.Label_EditMeeting;
					}

					MeetingEditVisibility = Visibility.Visible;

					break;
				case "MeetingMode":
				case "ParticipantMode":
					// In seminar mode, a participant who cannot operate content has the content
					// panel window hidden, and the split view closes.
					if (_meetingModel.MeetingMode == MeetingMode.Seminar &&
						!_meetingModel.ParticipantMode.CanOperateContentInSeminarMode)
					{
						this.CloseContentPanelWindow();
					}
					// Split view is closed in any seminar, whatever the participant's rights.
					if (_meetingModel.MeetingMode.Equals(MeetingMode.Seminar))
					{
						CloseRightSide();
					}
					break;
				// Guests get the edit entry only once the meeting has started and their library
				// period is still valid.
				case "MeetingStatus":
					if (_meetingModel.MeetingStatus.Equals(MeetingStatusType.Started))
					{
						if (IsGuestUser && GuestCanViewLibrary)
						{
							MeetingEditVisibility = Visibility.Visible;
						}
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Reports the result to the meeting model; when metadata comes back, the new whiteboard
		/// file is built from it and added.
		/// </summary>
		public void AddWhiteboardNotificationRaiseEvent(bool isAdded, FileMeta fileMeta = null)
		{
			_meetingModel.AddWhiteboardNotificationRaiseEvent(isAdded);
			if (fileMeta != null)
			{
				var file = FileBase.FromMeta(fileMeta, _repository.ApiService);
				_meetingModel.AddingWhiteboard(file);
			}				
		}

		/// <summary>
		/// Only facilitators receive captured images for upload; the handler is removed before it
		/// is added so repeated captures do not subscribe twice.
		/// </summary>
		private void PrepareWebPageCaptureWindow()
		{
			if (this._meetingModel == null)
			{
				return;
			}

			if (this._meetingModel.Self == null)
			{
				return;
			}

			if (!this._meetingModel.Self.IsFacilitator)
			{
				return;
			}

			this._repository.WebPageCaptureModel.ImagePathNotificationForInMeeting -= WebPageCaptureModel_ImagePathNotificationForInMeeting;
			this._repository.WebPageCaptureModel.ImagePathNotificationForInMeeting += WebPageCaptureModel_ImagePathNotificationForInMeeting;
		}

		/// <summary>
		/// Each captured image path is uploaded as a single-file request; empty paths are ignored.
		/// </summary>
		private void WebPageCaptureModel_ImagePathNotificationForInMeeting(object sender, string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return;
			}

			if (this._meetingModel == null)
			{
				return;
			}

			var files = new List<string>();
			files.Add(path);

			this._meetingModel.RequestUploadFiles(files, false);
		}

		/// <summary>
		/// A bookmark with a play position targets a media file, otherwise a document page; when
		/// the right split side is active, the bookmark opens there instead of changing the main
		/// selection.
		/// </summary>
		private void BookmarkListVM_ViewBookmarkNotification(object sender, ViewBookmarkArgs e)
		{
			if (e.PlayTimePosition != null)
			{
				if (IsRightSideViewActive)
				{
					RightSideBookmarkViewMedia(e.FileID, e);
				}
				else
				{
					var playPosition = e.PlayTimePosition;
					this.ChangeMediaFile(e.FileID, playPosition.Value, MediaPlayState.Pause);
				}
			}
			else
			{
				if (IsRightSideViewActive)
				{
					RightSideBookmarkViewFile(e);
				}
				else
				{
					this.ChangeFile(e.FileID, e.Viewbox, e.PageID);
					// Deferred to the dispatcher and applied only when it differs, so the
					// bookmark's viewbox wins over any viewbox set by work already queued.
					System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						var afvm = this.SelectedFile.SelectedItem as AbstractFileViewModel;
						if (afvm != null)
						{
							if (afvm.SelectedPage.SelectedItem.Viewbox != e.Viewbox)
							{
								App.logger.Info("MeetingContentVM, ViewBookmarkNotification, update viewbox");
								afvm.SelectedPage.SelectedItem.Viewbox = e.Viewbox;
							}
						}
					}));
				}
			}
		}

		/// <summary>
		/// Does nothing when bookmarks are disabled or the list has never been opened.
		/// </summary>
		public void RefreshBookmarkList()
		{
			if (!this.IsBookmarkEnabled)
			{
				return;
			}

			if (this.BookmarkListVM == null)
			{
				return;
			}

			this.BookmarkListVM.DisplayBookmarkListView();
		}

		public AddBookmarkViewModel ActiveViewAddBookmarkViewModel
		{
			get
			{
				if (this.SelectedFile.SelectedItem == null)
				{
					return null;
				}

				// When split view is on and the right side is active, bookmarks are added to the
				// right-side content.
				if (IsSplitViewInMeetingOn && (SplitViewActiveView == InMeetingSplitViewActive.SubView))
				{
					return this.RightSideContentVM.AddBookmarkViewModel;
				}
				else
				{
					return this.SelectedFile.SelectedItem.AddBookmarkViewModel;
				}
			}
		}

		private void RaiseAddBookmarkViewModelProperty()
		{
			OnPropertyChanged("ActiveViewAddBookmarkViewModel");
		}

		/// <summary>
		/// Loads the private note for a document that shows private notes but has no note id yet;
		/// media and content that already has an id are left alone.
		/// </summary>
		private async void ReloadPrivateNoteForSelectedFile(ContentViewModel content)
		{
			if (content is MediaFileViewModel)
			{
				return;
			}

			if (content.InkModel.IsShowPrivateNote == false)
			{
				return;
			}

			AbstractFileViewModel fileVM = content as AbstractFileViewModel;

			if (!fileVM.File.CurrentPrivateNote.NoteId.Equals(Guid.Empty))
			{
				return;
			}

            var privateNoteList = await MeetingModel.FeachPrivateNoteList(MeetingModel.Appointment.MeetingId);
			var pn = privateNoteList.FirstOrDefault(p1 => p1.FileId == fileVM.File.FileGuid.ToString());
			if(pn != null)
			{
				fileVM.File.CurrentPrivateNote.NoteId = new Guid(pn.NoteId);
                fileVM.File.CurrentPrivateNote.Name = pn.Name;
                await fileVM.ReloadNotePageDetail(NoteType.Private);
			}
		}

		public event EventHandler ShowPageGuidePanelNotification;
		public event EventHandler ContentPanelWindowNotification;
		/// <summary>
		/// Raises ContentPanelWindowNotification only when the value actually changes.
		/// </summary>
		public bool ContentPanelWindowIsOpened
		{
			get
			{
				return contentPanelWindowIsOpened;
			}
			set
			{
				if (SetProperty(ref contentPanelWindowIsOpened, value, "ContentPanelWindowIsOpened"))
				{
					Utilities.EventHandlerHelper.RaiseEvent(ContentPanelWindowNotification, this);
				}
			}
		}

		private TOWindow contentPanelWindow = null;
		private DialogPerWindowManager contentPanelDialogPerWindow = null;
		private bool contentPanelWindowIsOpened = false;

		private RelayCommand showContentPanelWindowCommand;
		public ICommand ShowContentPanelWindowCommand
		{
			get
			{
				return showContentPanelWindowCommand ?? (showContentPanelWindowCommand = new RelayCommand(p =>
				{
					// The window is created lazily with its own dialog manager, owned by the main
					// window, and placed to the right of the requesting control at a fixed default
					// size.
					if (contentPanelWindow == null)
					{
						Rect controlRect = ViewHelper.GetControlRect(p);

						contentPanelWindow = new ContentPanelWindow();
						contentPanelDialogPerWindow = new DialogPerWindowManager(contentPanelWindow);
						contentPanelWindow.Owner = System.Windows.Application.Current.MainWindow;

						Size size = new Size(496, 700);
						Rect defaultPosition = new Rect(controlRect.Right, controlRect.Y, size.Width, size.Height);

						Helper.WindowHelper.PositionWithinCurrentScreen(contentPanelWindow, defaultPosition, controlRect);
					}

					if (!ContentPanelWindowIsOpened)
					{
						contentPanelWindow.DataContext = this;
						// Removed before being added so reshowing the same window never doubles
						// the Closed handler.
						contentPanelWindow.Closed -= contentPanelWindow_Closed;
						contentPanelWindow.Closed += contentPanelWindow_Closed;
						contentPanelWindow.Show();
						ContentPanelWindowIsOpened = true;
					}
				}));
			}
		}

		/// <summary>
		/// Clearing the window fields makes the next show command create a new window.
		/// </summary>
		private void contentPanelWindow_Closed(object sender, EventArgs e)
		{
			ContentPanelWindowIsOpened = false;
			Utilities.EventHandlerHelper.RaiseEvent(ShowPageGuidePanelNotification, this);
			contentPanelWindow.DataContext = null;
			contentPanelWindow = null;
			contentPanelDialogPerWindow = null;
		}

		private RelayCommand showPageGuideCommand;
		public ICommand ShowPageGuideCommand
		{
			get
			{
				return showPageGuideCommand ?? (showPageGuideCommand = new RelayCommand(p =>
				{
					Utilities.EventHandlerHelper.RaiseEvent(ShowPageGuidePanelNotification, this);
				}));
			}
		}

		public void ShowContentPanelWindow()
		{
			if (contentPanelWindow == null)
			{
				return;
			}

			contentPanelWindow.Show();
		}

		/// <summary>
		/// Only hides the window; it stays alive and ContentPanelWindowIsOpened remains true.
		/// </summary>
		public void CloseContentPanelWindow()
		{
			if (contentPanelWindow == null)
			{
				return;
			}

			contentPanelWindow.Hide();
		}

		private bool shownDocList;

		/// <summary>
		/// Runs at most once per instance: the flag is set before the first await, so later or
		/// overlapping calls return at once.
		/// </summary>
		public async void GetFileChapterLists()
		{
			if (!IsFileChapterEnabled)
			{
				return;
			}

			if (shownDocList)
			{
				return;
			}
			shownDocList = true;
			try
			{
				foreach(var file in MeetingFiles)
				{
					// Only document files are queried; a failed call for one file is logged and
					// the loop goes on, while an exception ends the whole loop.
					if (file is DocumentFileViewModel)
					{
						var apiRes = await _repository.ApiService.GetFileChapters(file.File.FileGuid.ToString(), null);
						if(apiRes.HasError)
						{
							App.logger.ErrorFormat("GetFileChapterList per File: Failed to get chapters for: {0}", file.File.FileName);
						}
						else
						{
							(file as DocumentFileViewModel).HaveFileChaptersInMeetingOnListDisplay = apiRes.Result.Count > 0;
						}
					}
				}
			}
			catch (Exception e)
			{
				App.logger.ErrorFormat(string.Format("MeetingContentVM: Failed to get File Chapter List for the files: {0}\r\n-->{1}\r\n-->{2}", e.Message, e.InnerException, e.StackTrace));
			}
		}

		public bool IsFileChapterEnabled
		{
			get { return this._repository.ConfigModel.IsFileChapterEnabled; }
		}

		private FileChapterListViewModel fileChapterListVM;
		public FileChapterListViewModel FileChapterListVM
		{
			get
			{
				return fileChapterListVM;
			}
			set
			{
				this.SetProperty(ref fileChapterListVM, value, "FileChapterListVM");
			}
		}

		private RelayCommand viewFileChapterCommand;
		public ICommand ViewFileChapterCommand
		{
			get
			{
				return viewFileChapterCommand ?? (viewFileChapterCommand = new RelayCommand(async p =>
				{
					if(p == null)
					{ return; }

					DocumentFileViewModel docFileVM = p as DocumentFileViewModel;
					if(docFileVM == null)
					{
						return;
					}

					var res = await _repository.ApiService.GetFileChapters(docFileVM.File.FileGuid.ToString(), null);
					if (res.HasError)
					{
						App.logger.ErrorFormat("Failed to get File chapters for: {0}", docFileVM.File.FileName);
						return;
					}
					// The chapter list view model is created once and refilled for each document;
					// the handler is removed before being added to avoid duplicates.
					if (this.FileChapterListVM == null)
					{
						this.FileChapterListVM = new FileChapterListViewModel(_repository);
					}
					this.FileChapterListVM.PrepareUI(docFileVM, res.Result);
					this.FileChapterListVM.ViewFileChapterNotification -= this.FileChapterListVM_ViewFileChapterNotification;
					this.FileChapterListVM.ViewFileChapterNotification += this.FileChapterListVM_ViewFileChapterNotification;
				}));
			}
		}

		/// <summary>
		/// A chapter always opens at its page with the full-page viewbox.
		/// </summary>
		private void FileChapterListVM_ViewFileChapterNotification(object sender, ViewFileChapterArgs fileChapterArgs)
		{
			this.ChangeFile(fileChapterArgs.FileID, new Rect(0, 0, 1, 1), fileChapterArgs.PageID);
		}

		public event EventHandler<bool> SplitViewInMeetingOnChanged;
		public event EventHandler<bool> SplitViewActiveViewChangedEvent;
		private bool isSplitViewInMeetingOn;
		public bool IsSplitViewInMeetingOn
		{
			get
			{
				return isSplitViewInMeetingOn;
			}
			set
			{
				// Nothing happens unless the value changes.
				if (!SetProperty(ref isSplitViewInMeetingOn, value, "IsSplitViewInMeetingOn"))
				{
					return;
				}

				// On, the two columns split the width equally; off, the right column collapses to
				// zero and its content is deactivated and dropped.
				if (value == true)
				{
					LeftSideViewGridLength = new GridLength(1, GridUnitType.Star);
					RightSideViewGridLength = new GridLength(1, GridUnitType.Star);
				}
				else
				{
					LeftSideViewGridLength = new GridLength(1, GridUnitType.Star);
					RightSideViewGridLength = new GridLength(0, GridUnitType.Pixel);

					if (RightSideContentVM != null)
					{
						RightSideContentVM.Deactivate();
						RightSideContentVM = null;
					}
					// Closing the split always makes the main view active again.
					SplitViewChangedActiveViewByUser(this.SelectedFile.SelectedItem is MediaFileViewModel);
				}

				if (SplitViewInMeetingOnChanged != null)
				{
					Utilities.EventHandlerHelper.RaiseEvent(SplitViewInMeetingOnChanged, this, value);
				}
			}
		}

		private GridLength leftSideViewGridLength = new GridLength(1, GridUnitType.Star);
		public GridLength LeftSideViewGridLength 
		{
			get
			{
				return leftSideViewGridLength;
			}
			set
			{
				SetProperty(ref leftSideViewGridLength, value, "LeftSideViewGridLength");
			}
		}

		private GridLength rightSideViewGridLength = new GridLength(0, GridUnitType.Pixel);
		public GridLength RightSideViewGridLength 
		{
			get
			{
				return rightSideViewGridLength;
			}
			set
			{
				SetProperty(ref rightSideViewGridLength, value, "RightSideViewGridLength");
			}
		}

		private ContentViewModel rightSideContentVM;
		public ContentViewModel RightSideContentVM
		{
			get
			{
				return rightSideContentVM;
			}
			set
			{
				SetProperty(ref rightSideContentVM, value, "RightSideContentVM");
			}
		}

		private ContentViewModel rightViewSelectedFile;
		public ContentViewModel RightViewSelectedFile
		{
			get
			{
				return rightViewSelectedFile;
			}
			set
			{
				// Setting a new right-side file runs the split view command with it; the command
				// writes the backing field directly, so the setter does not run again.
				if (SetProperty(ref rightViewSelectedFile, value, "RightViewSelectedFile"))
				{
					RequestInMeetingSplitViewCommand.Execute(value);
				}
			}
		}

		public bool IsRightSideMediaViewActive
		{
			get
			{
				return IsSplitViewInMeetingOn && (SplitViewActiveView == InMeetingSplitViewActive.SubView) && RightSideContentVM is MediaFileViewModel;
			}
		}

		private bool isRightSideViewActive;
		public bool IsRightSideViewActive
		{
			get
			{
				return isRightSideViewActive;
			}
			set
			{
				SetProperty(ref isRightSideViewActive, value, "IsRightSideViewActive");
			}
		}

		private bool isSamePageViewedOnBothSides;
		public bool IsSamePageViewedOnBothSides
		{
			get
			{
				return isSamePageViewedOnBothSides;
			}
			set
			{
				SetProperty(ref isSamePageViewedOnBothSides, value, "IsSamePageViewedOnBothSides");
			}
		}

		private InMeetingSplitViewActive splitViewActiveView;
		public InMeetingSplitViewActive SplitViewActiveView
		{
			get
			{
				return splitViewActiveView;
			}
			set
			{
				SetProperty(ref splitViewActiveView, value, "SplitViewActiveView");
			}
		}

		private ICommand requestInMeetingSplitViewCommand;
		/// <summary>
		/// Accepts a ContentViewModel, or an array of the content and the place it was opened from;
		/// selecting the file already shown on the right does nothing.
		/// </summary>
		public ICommand RequestInMeetingSplitViewCommand
		{
			get
			{
				return requestInMeetingSplitViewCommand ?? (requestInMeetingSplitViewCommand = new RelayCommand(p =>
				{
					ContentViewModel selectedContent = null;
					InMeetingSplitViewOpenedFrom opendFrom = InMeetingSplitViewOpenedFrom.MeetingFileListSelection;
					if (p is object[])
					{
						var objs = p as object[];
						selectedContent = objs[0] as ContentViewModel;
						opendFrom = (InMeetingSplitViewOpenedFrom)Enum.ToObject(typeof(InMeetingSplitViewOpenedFrom), objs[1]);
					}
					else
					{
						selectedContent = p as ContentViewModel;
					}


					if (selectedContent == null)
					{
						return;
					}

					selectedContent.MenuIsOpen = false;

					if (IsSplitViewInMeetingOn)
					{
						if (RightSideContentVM != null)
						{
							if (RightSideContentVM.File.FileGuid.Equals(selectedContent.File.FileGuid))
							{
								//既に同一ファイルを表示中
								return;
							}
						}
					}

					// Requires a selected main file, whose selected-view flag is cleared because
					// the right side becomes active.
					this.SelectedFile.SelectedItem.IsSelectedView = false;
					IsSplitViewInMeetingOn = true;
					SplitViewActiveView = InMeetingSplitViewActive.SubView;

					if (RightSideContentVM != null)
					{
						RightSideContentVM.Deactivate();
					}

					// Always a new view model for the right side, even for the file open on the
					// left, so both sides can show different pages.
					RightSideContentVM = contentViewModelFactory.CreateContent(selectedContent.File, true);
					RightSideContentVM.IsSelectedView = true;
					RightSideContentVM.Activate();

					//ここはツールバーからための実装
					if (opendFrom == InMeetingSplitViewOpenedFrom.Toolbar && RightSideContentVM is AbstractFileViewModel)
					{
						var rightAFVM = ((AbstractFileViewModel)RightSideContentVM);
						var leftPageGuid = ((AbstractFileViewModel)selectedContent).SelectedPage.SelectedItem.Page.PageGuid;
						rightAFVM.ChangePage(leftPageGuid, new Rect(0, 0, 1, 1));
					}

					// Picks from the file list already set RightViewSelectedFile, so only other
					// sources update it and raise the change.
					if (opendFrom != InMeetingSplitViewOpenedFrom.MeetingFileListSelection)
					{
						rightViewSelectedFile = selectedContent;
						OnPropertyChanged("RightViewSelectedFile");
					}
					
					ReloadPrivateNoteForSelectedFile(selectedContent);

					this.CheckSamePageViewedOnBothSides();
				},
				p =>
				{
					if (_meetingModel.MeetingMode == MeetingMode.Seminar)
					{
						return false;
					}

					return true;
				}));
			}
		}

		public void RightViewSelectedAction()
		{
			if (IsSplitViewInMeetingOn == false)
			{
				return;
			}

			SplitViewChangedActiveViewByUser(RightSideContentVM is MediaFileViewModel, InMeetingSplitViewActive.SubView);
		}

		public void LeftViewSelectedAction()
		{
			if (IsSplitViewInMeetingOn == false)
			{
				return;
			}

			SplitViewChangedActiveViewByUser(this.SelectedFile.SelectedItem is MediaFileViewModel);
		}

		public void CloseRightSide()
		{
			IsSplitViewInMeetingOn = false;
		}

		public void SplitViewPageChange()
		{
			CheckSamePageViewedOnBothSides();
		}

		/// <summary>
		/// Moves the active side: selected-view flags, edit rights and the right-side flag follow;
		/// the main side also reports user operation when not in Mouse mode; listeners, the private
		/// note state and bookmark binding are refreshed.
		/// </summary>
		private void SplitViewChangedActiveViewByUser(bool isMediaFile, InMeetingSplitViewActive activeViewToChange = InMeetingSplitViewActive.MainView)
		{
			SplitViewActiveView = activeViewToChange;
			// True only when split view is on and the sub view is active.
			IsRightSideViewActive = IsSplitViewInMeetingOn && SplitViewActiveView == InMeetingSplitViewActive.SubView;

			if (activeViewToChange == InMeetingSplitViewActive.SubView)
			{
				this.SelectedFile.SelectedItem.IsSelectedView = false;
				RightSideContentVM.IsSelectedView = true;
				if (isMediaFile == false)
				{
					(RightSideContentVM as AbstractFileViewModel).UpdateEditRights();
				}
			}
			else
			{
				if (RightSideContentVM != null)
				{
					RightSideContentVM.IsSelectedView = false;
				}
				this.SelectedFile.SelectedItem.IsSelectedView = true;
				if (isMediaFile == false)
				{
					(this.SelectedFile.SelectedItem as AbstractFileViewModel).UpdateEditRights();
				}

				if (this.inkModel.OperationMode.Equals(OperationMode.Mouse) == false)
				{
					_meetingModel.OnUserOperated(false);
				}

			}

			//動画が選択されたらテキストインクは無効にする
			if (isMediaFile == true)
			{
				if (inkModel.OperationMode == OperationMode.Text)
				{
					inkModel.OperationMode = OperationMode.Mouse;
				}
			}

			// Listeners receive whether the newly active content is a media file.
			if (SplitViewActiveViewChangedEvent != null)
			{
				Utilities.EventHandlerHelper.RaiseEvent(SplitViewActiveViewChangedEvent, null, isMediaFile);
			}
			inkModel.RefreshPrivateNoteState();
			RaiseAddBookmarkViewModelProperty();
		}

		/// <summary>
		/// Keeps the main side's selected-view flag consistent after a server-driven file change.
		/// </summary>
		private void SplitViewMainViewFileChanged()
		{
			this.SelectedFile.SelectedItem.IsSelectedView = SplitViewActiveView == InMeetingSplitViewActive.MainView;
		}

		/// <summary>
		/// True only when split view is on, both sides have content, the left shows a page, both
		/// show the same non-media file, and both page GUIDs match.
		/// </summary>
		private void CheckSamePageViewedOnBothSides()
		{
			if (IsSplitViewInMeetingOn == false)
			{
				IsSamePageViewedOnBothSides = false;
				return;
			}

			if (RightSideContentVM == null)
			{
				IsSamePageViewedOnBothSides = false;
				return;
			}

			if (SelectedPageViewModel == null)
			{
				IsSamePageViewedOnBothSides = false;
				return;
			}

			if (this.SelectedFile.SelectedItem.File.FileGuid != RightSideContentVM.File.FileGuid)
			{
				IsSamePageViewedOnBothSides = false;
				return;
			}

			if (RightSideContentVM is MediaFileViewModel)
			{
				IsSamePageViewedOnBothSides = false;
				return;
			}

			IsSamePageViewedOnBothSides = SelectedPageViewModel.Page.PageGuid == ((AbstractFileViewModel)RightSideContentVM).SelectedPage.SelectedItem.Page.PageGuid;
		}

		/// <summary>
		/// Opens a bookmark on the right side, reusing the current right view model when it already
		/// shows the same file, then makes the right side active.
		/// </summary>
		private void CreateRightSideContentVMForBookmarkView(ContentViewModel content, ViewBookmarkArgs bookmarkArgs)
		{
			DebugLogger("CreateRightSideContentVMForBookmarkView");
			if (RightSideContentVM != null && RightSideContentVM.File.FileGuid == content.File.FileGuid)
			{
				App.logger.InfoFormat("CreateRightSideContentVMForBookmarkView same file with the current View");
				//同一ファイルの場合はインスタンス作り直さない						
			}
			else
			{
				RightSideContentVM = contentViewModelFactory.CreateContent(content.File, true);
				RightSideContentVM?.Activate();
			}

			if(RightSideContentVM == null)
			{
				return;
			}

			// Media bookmarks set the play position if given and pause; documents change page and
			// reapply the viewbox on the dispatcher.
			bool isMediaFile = RightSideContentVM as MediaFileViewModel != null;
			if (RightSideContentVM as MediaFileViewModel != null)
			{
				var mediaVM = (RightSideContentVM as MediaFileViewModel);
				if (bookmarkArgs.PlayTimePosition != null)
				{
					mediaVM.PlayPosition = (TimeSpan)bookmarkArgs.PlayTimePosition;
				}
				mediaVM.PlayState = MediaPlayState.Pause;
			}
			else
			{
				var abstractFileViewModel = (RightSideContentVM as AbstractFileViewModel);
				abstractFileViewModel.ChangePage(bookmarkArgs.PageID, bookmarkArgs.Viewbox);					

				System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					abstractFileViewModel.SelectedPage.SelectedItem.Viewbox = bookmarkArgs.Viewbox;
				}));
			}

			SplitViewChangedActiveViewByUser(isMediaFile, InMeetingSplitViewActive.SubView);
			this.CheckSamePageViewedOnBothSides();
			// Assigned to the field directly so the setter does not run the split view command
			// again.
			rightViewSelectedFile = content;
			OnPropertyChanged("RightViewSelectedFile");
		}

		private void RightSideBookmarkViewMedia(Guid fileGuid, ViewBookmarkArgs mediaViewBookmarkArgs)
		{
			DebugLogger("RightSideBookmarkViewMedia");
			var selectFile = this.MeetingFiles.FirstOrDefault(f => f.File.FileGuid == fileGuid && f.File.CanAccess);
			if (selectFile == null)
			{
				return;
			}

			CreateRightSideContentVMForBookmarkView(selectFile, mediaViewBookmarkArgs);			
		}

		private void RightSideBookmarkViewFile(ViewBookmarkArgs fileViewBookmarkArgs)
		{
			DebugLogger("RightSideBookmarkViewFile");
			var selectFile = MeetingFiles.FirstOrDefault(f => f.File.FileGuid == fileViewBookmarkArgs.FileID && f.File.CanAccess);
			if (selectFile == null)
			{
				return;
			}

			CreateRightSideContentVMForBookmarkView(selectFile, fileViewBookmarkArgs);
		}

		public bool IsDocumentExistInList(Guid fileID)
		{
			return MeetingFiles.Any(f => f.File.FileGuid.Equals(fileID));
		}

		/// <summary>
		/// Share notes are editable in the external view only when library note editing is enabled
		/// and the user is a facilitator.
		/// </summary>
		private ViewExternalContentInMeeting CreateViewExternalArgs(Guid fileGuid)
		{
			return new ViewExternalContentInMeeting()
			{
				FileGuid = fileGuid,
				MeetingGuid = this._meetingModel.Appointment.MeetingId,
				MeetingTitle = this._meetingModel.Appointment.MeetingTitle,
				CanEditPrivateNote = this._repository.ConfigModel.IsNoteEditAtLibraryEnabled,
				CanEditShareNote = (this._repository.ConfigModel.IsNoteEditAtLibraryEnabled && this._meetingModel.Self.IsFacilitator),
				CanEditFootnote = this._meetingModel.CanEditFootnote,
				CanViewFootnote = this._meetingModel.CanViewFootnote,
				BookmarkController = this._meetingModel
			};
		}
        
		public static void DebugLogger(string msg)
		{
		}

		private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
	}
}

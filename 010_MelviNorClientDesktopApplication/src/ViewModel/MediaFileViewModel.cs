/*
 * Drives playback of one media file and keeps its play state and position in step with the
 * navigate listener. Changes to PlayState or IsTitleEnd are sent out from their setters. Incoming
 * MediaNavigateChanged events are merged back with a three-second drift tolerance. A two-second
 * timer, started in Activate and stopped in Deactivate, resends the current state. Note pages
 * attached to the video become DocumentPageViewModel items, and SelectedPage is rebuilt whenever
 * that page collection is rebuilt. When the HLS player is used, the API session id is set as a
 * cookie and a WebView2 audio recording controller is kept to follow the player's process id.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Utilities;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Desktop.Application.HLSPlayer;
using MelviNor.Client.Desktop.Application.Resources;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// Views created with isRightSide true only receive navigation: the setters, the timer,
    /// Activate and OnUserOperated all skip their outgoing navigate calls for them.
    /// </summary>
    internal class MediaFileViewModel : ContentViewModel
    {
        private string source;

        public string Source
        {
            get { return source; }
            set { SetProperty(ref source, value); }
        }

        private string sourceHTTPLiveStreamingUri;

        public string SourceHTTPLiveStreamingUri
        {
            get { return sourceHTTPLiveStreamingUri; }
            set { SetProperty(ref sourceHTTPLiveStreamingUri, value); }
        }

        private string thumbnailUri;

        public string ThumbnailUri
        {
            get { return thumbnailUri; }
            set { SetProperty(ref thumbnailUri, value); }
        }

        /// <summary>
        /// Starts paused, so the first PlayCommand switches to Play.
        /// </summary>
        private MediaPlayState playState = MediaPlayState.Pause;

        public MediaPlayState PlayState
        {
            get { return playState; }
            set
            {
                // Sends only when the value really changes. Before the title end, the new state
                // goes out with the current position. At the title end, a state is sent only when
                // looping is on, and then from position zero so playback starts over. At the title
                // end without looping, nothing is sent.
                if (SetProperty(ref playState, value))
                {
                    if (IsRightSideView) return;
                    if (!IsTitleEnd)
                    {
                        this.navigateListener.NavigateMedia(value, this.File.FileGuid, this.PlayPosition);
                    }
                    else if (IsTitleEnd && IsLoop)
                    {
                        this.OnUserOperated();
                        this.navigateListener.NavigateMedia(value, this.File.FileGuid, TimeSpan.Zero);
                    }
                }
            }
        }

        private TimeSpan playPosition;

        public TimeSpan PlayPosition
        {
            get { return playPosition; }
            set { SetProperty(ref playPosition, value); }
        }

        private TimeSpan totalDuration;

        public TimeSpan TotalDuration
        {
            get { return totalDuration; }
            set { SetProperty(ref totalDuration, value); }
        }

        private bool isTitleEnd;

        public bool IsTitleEnd
        {
            get { return isTitleEnd; }
            set
            {
                // Only a change to true sends anything: Play at the current position. Going back
                // to false sends nothing.
                if (SetProperty(ref isTitleEnd, value))
                {
                    if (IsRightSideView) return;
                    if (isTitleEnd)
                    {
                        this.navigateListener.NavigateMedia(MediaPlayState.Play, this.File.FileGuid, this.PlayPosition);
                    }
                }
            }
        }

        /// <summary>
        /// Built by the converter from the file's Pages. TargetValue holds the page view models
        /// that ChangePage and DoReloadNotePageDetail search.
        /// </summary>
        private ConvertedModel<ObservableCollection<FilePage>, ObservableCollection<DocumentPageViewModel>> pages;

        public ConvertedModel<ObservableCollection<FilePage>, ObservableCollection<DocumentPageViewModel>> Pages
        {
            get { return pages; }
            protected set { SetProperty(ref pages, value); }
        }

        private CollectionSelector<Guid, DocumentPageViewModel, ContentOperationMode> selectedPage;

        public CollectionSelector<Guid, DocumentPageViewModel, ContentOperationMode> SelectedPage
        {
            get { return selectedPage; }
            protected set { SetProperty(ref selectedPage, value); }
        }

        /// <summary>
        /// Page navigation buttons are always hidden for media files.
        /// </summary>
        public Visibility ShowPageNavigationRowButtons
        {
            get { return Visibility.Collapsed; }
        }

        public Brush Background
        {
            get { return null; }
        }

        private bool isLoop;

        public bool IsLoop
        {
            get { return isLoop; }
            set { SetProperty(ref isLoop, value); }
        }

        public bool UseHLSPlayer
        {
            get
            {
                // Older Windows versions, with major at most 6 and minor at most 3, never use the
                // HLS player. For example, 6.3 returns false here, while 10.0 goes on to the
                // config checks because its major is 10.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major <= 6 &&
                    Environment.OSVersion.Version.Minor <= 3)
                {
                    return false;
                }

                // With the local switch off, the server's configured streaming format decides.
                // With it on, HLS is used whatever the server reports.
                if (!InkModel.LocalConfig.UseHLSPlayer)
                {
                    return this.repository is not null &&
                           this.repository.ConfigModel.StreamingFormat == StreamingFormat.HLS;
                }

                return true;
            }
        }

        public WV2HLSPlayerModel WV2HLSPlayerModel
        {
            // Reads through repository with no null check, so it needs a repository, unlike
            // UseHLSPlayer.
            get { return this.repository.WV2HLSPlayerModel; }
        }

        /// <summary>
        /// One channel for outgoing play commands and incoming MediaNavigateChanged events. It is
        /// subscribed in the constructor and unsubscribed in OnDispose.
        /// </summary>
        private readonly IMediaNavigateEventListener navigateListener;
        private readonly INoteEventListener noteEventListener;
        /// <summary>
        /// Assigned only when UseHLSPlayer is true during construction. Otherwise it stays null and
        /// WV2InitializedCommand does nothing.
        /// </summary>
        private readonly IWV2AudioRecordingController _wv2AudioRecordingController;

        public IFileOperationModelEventListener FileOperationListener { get; private set; }

        public MediaFileViewModel(MediaFile file, InkModel inkModel, IRepository repository,
            IMediaNavigateEventListener navigateListener, IFootnoteController footnoteController,
            INoteEventListener noteEventListener, IFileOperationModelEventListener fileOperationListener,
            IDialogPerWindow dialogPerWindow,
            IPreviewContentExternalViewController previewContentExternalViewController = null,
            IBookmarkListController bookmarkListController = null, bool? isRightSide = null,
            IWV2AudioRecordingController wv2AudioRecordingController = null
        )
            : base(inkModel, repository, dialogPerWindow, previewContentExternalViewController, bookmarkListController)
        {
            this.File = file;
            this.FootnoteViewModel = new FootnoteViewModel(file, repository, footnoteController);

            this.Source = file.SmoothStreamingUri;
            this.ThumbnailUri = file.ThumbnailUrl;
            this.SourceHTTPLiveStreamingUri = file.HTTPLiveStreamingUri;

            App.DebugLog("<===== MediaFileVM, MediaFile: " + this.File.FileName);
            App.DebugLog("<===== MediaFileVM, SourceHTTPLiveStreamingUri: " + this.SourceHTTPLiveStreamingUri);

            this.navigateListener = navigateListener;
            this.navigateListener.MediaNavigateChanged += navigateListener_MediaNavigateChanged;

            // Ticks every two seconds once Activate starts it. Each tick may resend play state and
            // position.
            this.watchPositionTimer = new DispatcherTimer()
            {
                Interval = TimeSpan.FromMilliseconds(2000)
            };
            this.watchPositionTimer.Tick += timer_Tick;

            this.noteEventListener = noteEventListener;
            FileOperationListener = fileOperationListener;
            // Only a true value is copied, so null and false leave IsRightSideView as the base
            // class set it.
            if (isRightSide.HasValue && isRightSide.Value)
            {
                IsRightSideView = isRightSide.Value;
            }

            this.Pages = new ConvertedModel<ObservableCollection<FilePage>, ObservableCollection<DocumentPageViewModel>>(
                file, nameof(file.Pages),
                pages =>
                {
                    // Page view models are paired with FilePage items by PageGuid, so the
                    // converted collection can match existing entries to source pages.
                    var result = new ConvertedObservableCollection<FilePage, DocumentPageViewModel>(pages,
                        page => this.CreatePage(file, page),
                        (page, pageViewModel) => page.PageGuid == pageViewModel.Page.PageGuid);
                    // Gives the collection its own lock object, so WPF bindings accept changes
                    // raised on other threads.
                    BindingOperations.EnableCollectionSynchronization(result, new object());
                    // Each rebuilt page collection gets a fresh selector, so SelectedPage follows
                    // the latest collection.
                    this.CreateSelectedPage(result);
                    return result;
                });

            //if video have note,creat new page for it
            ((MediaFile)this.File).UpdateVideoNote += (s, o) =>
            {
                // Selects the file's last page, then resizes it for the video note. If the file
                // has no pages, ChangePage logs and returns, and the resize applies to whatever
                // was already selected.
                this.ChangePage(this.File.Pages.LastOrDefault());
                if (null != this.SelectedPage.SelectedItem)
                {
                    this.SelectedPage.SelectedItem.UpdateVideoNotePageSize();
                }
            };

            if (this.UseHLSPlayer)
            {
                // Registers the API session id as a process-wide cookie for the https root of the
                // server before the HLS player is used.
                Uri uri = new Uri("https://" + repository.ApiService.ServerName + "/");
                Cookie cookie = new Cookie("sessionid", repository.ApiService.SessionID, "/", uri.ToString());
                System.Windows.Application.SetCookie(uri, cookie.ToString());
                this._wv2AudioRecordingController = wv2AudioRecordingController;
            }

            CreateAddBookmarkPanelVM();
        }

        private void navigateListener_MediaNavigateChanged(object sender, MediaNavigateData e)
        {
            // An event for another file stops this view's timer and is otherwise ignored. An event
            // with no file is treated as meant for this file.
            if (e.File != null && this.File.FileGuid != e.File.FileGuid)
            {
                this.StopWatchPosition();
                return;
            }

            // d is local minus remote position. Only its absolute size matters below.
            TimeSpan d = this.PlayPosition - e.Position;

            // The remote state is taken unless this view is at TitleEnd and the remote says Play
            // within three seconds. Example: local TitleEnd at 60 s and remote Play at 58.5 s
            // gives d = 1.5, so the view stays ended. Setting PlayState here also runs its
            // broadcasting setter.
            if (this.PlayState != MediaPlayState.TitleEnd || e.PlayState != MediaPlayState.Play ||
                Math.Abs(d.TotalSeconds) >= 3)
            {
                this.PlayState = e.PlayState;
            }

            // Position is copied when paused (tested after the state update above) or when the
            // drift is three seconds or more. For example, a 1 s gap while playing is left alone.
            if (this.PlayState == MediaPlayState.Pause || Math.Abs(d.TotalSeconds) >= 3)
            {
                this.PlayPosition = e.Position;
            }

            // Syncing with the presenter switches looping off.
            if (e.ToSyncWithPresenter)
            {
                if (this.IsLoop)
                {
                    this.IsLoop = false;
                }
            }
        }

        private void StartWatchPosition()
        {
            this.watchPositionTimer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Right-side views and views at the title end never resend from the timer.
            if (IsRightSideView) return;
            //if this content first playing state is not TitleEnd, that could check title's play state,else check video's playstate and position.
            if (!this.IsTitleEnd)
            {
                // While playing in the last three seconds, for example at 118 s of 120 s, the tick
                // sends nothing and leaves the ending to the IsTitleEnd setter.
                if (playState == MediaPlayState.Play
                    && (TotalDuration - PlayPosition).TotalSeconds < 3)
                {
                    return;
                }

                // We don't need to notify position, duration, position changed events should do it.
                navigateListener.NavigateMedia(playState, this.File.FileGuid, this.PlayPosition);
            }
        }

        private void StopWatchPosition()
        {
            this.watchPositionTimer.Stop();
        }

        protected override void OnDispose()
        {
            // Unsubscribing here stops a disposed view from reacting to other files' navigation
            // events.
            navigateListener.MediaNavigateChanged -= navigateListener_MediaNavigateChanged;
            this.DisposeAddBookmark();
        }

        public override void Activate()
        {
            if (!IsRightSideView)
            {
                // With notes, the announcement carries the selected page's guid and the share note
                // id, so SelectedPage.SelectedItem must be set by now.
                if (((MediaFile)this.File).IsMediaWithNote)
                {
                    this.navigateListener.UserMediaNavigated(this.File.FileGuid, this.SelectedPage.SelectedItem.Page.PageGuid, this.File.CurrentShareNote.NoteId);
                }
                else
                {
                    this.navigateListener.UserMediaNavigated(this.File.FileGuid, Guid.Empty, Guid.Empty);
                }
            }

            // The timer is started even for right-side views, but timer_Tick returns at once for
            // them.
            this.StartWatchPosition();
            if (this.Pages != null)
            {
                // Pages is checked before the last page's share note detail is reloaded.
                this.DoReloadNotePageDetail();
            }
            // Removing before adding keeps repeated activations from stacking bookmark panel
            // handlers.
            RemoveListenerAddBookmarkPanel();
            AddListenerAddBookmarkPanel();
        }

        public override async void Deactivate()
        {
            this.StopWatchPosition();

            // The backing fields are reset directly. This skips property notifications and the
            // setters' broadcasts, so deactivating sends no pause to the navigate listener.
            this.playPosition = TimeSpan.Zero;
            this.playState = MediaPlayState.Pause;
            this.isLoop = false;
            if (this.SelectedPage != null && this.SelectedPage.SelectedItem is not null)
            {
                // async void: the caller does not wait, and the listener removal below runs only
                // after the page has deactivated.
                await this.SelectedPage.SelectedItem.Deactivate();
            }

            RemoveListenerAddBookmarkPanel();
            ResetIsSelectedView();
        }

        private Action userOperateCommand;

        public Action UserOperationCommand
        {
            // Created once and cached, so bindings always get the same delegate.
            get { return userOperateCommand ?? (userOperateCommand = () => this.OnUserOperated()); }
        }

        private RelayCommand playCommand;

        public ICommand PlayCommand
        {
            get
            {
                return playCommand ?? (playCommand = new RelayCommand(
                           (p) =>
                           {
                               this.OnUserOperated();
                               // Pause goes to Play, while Play and TitleEnd go to Pause. Any
                               // other state is left unchanged. The setter then sends the new
                               // state out.
                               switch (this.PlayState)
                               {
                                   case MediaPlayState.Pause:
                                       this.PlayState = MediaPlayState.Play;
                                       break;
                                   case MediaPlayState.Play:
                                   case MediaPlayState.TitleEnd:
                                       this.PlayState = MediaPlayState.Pause;
                                       break;
                               }
                           },
                           (p) => true));
            }
        }

        private RelayCommand loopCommand;

        public ICommand LoopCommand
        {
            get
            {
                return loopCommand ?? (loopCommand = new RelayCommand(
                           (p) =>
                           {
                               // The user-operated notice goes out only when looping is being
                               // turned on.
                               if (!this.IsLoop) this.OnUserOperated();
                               this.IsLoop = !this.IsLoop;
                               App.logger.InfoFormat("MediaFileVM, loopCommand: isLoop: {0}", this.IsLoop);
                           },
                           (p) => true));
            }
        }

        private RelayCommand wv2InitializedCommand;

        public ICommand WV2InitializedCommand
        {
            get
            {
                return wv2InitializedCommand ?? (wv2InitializedCommand = new RelayCommand(
                           (p) =>
                           {
                               // p is the player's WebView2 process id; null means that WebView2
                               // is gone. The (uint)p unboxing needs a boxed uint, or it throws
                               // InvalidCastException.
                               if (IsRightSideView) return;
                               if (_wv2AudioRecordingController == null) return;

                               if (p != null) // 設定 Player 的 WebView2 Process ID.
                               {
                                   App.logger.InfoFormat("MediaFileVM: Update Process ID");

                                   // Recording tied to the previous process is stopped before the
                                   // id is replaced.
                                   if (_wv2AudioRecordingController.HLSWV2ProcessID.HasValue)
                                   {
                                       _wv2AudioRecordingController.StopWV2AudioRecording();
                                   }

                                   _wv2AudioRecordingController.HLSWV2ProcessID = (uint)p;

                                   // 刷新新的 Player 的WebView2 已經包含正在進行中的錄音。
                                   if (_wv2AudioRecordingController.IsUserLocalRecording)
                                   {
                                       _wv2AudioRecordingController.StartWV2AudioRecording();
                                   }
                               }
                               else // 清除 Player 的 WebView2 Process ID.
                               {
                                   App.logger.InfoFormat("MediaFileVM: Reset Process ID");

                                   // Clearing the id comes first; a running local recording is
                                   // then stopped because no player process remains to capture.
                                   _wv2AudioRecordingController.HLSWV2ProcessID = null;

                                   // 刷新新的 Player 的WebView2 不包含正在進行中的錄音。
                                   if (_wv2AudioRecordingController.IsUserLocalRecording)
                                   {
                                       _wv2AudioRecordingController.StopWV2AudioRecording();
                                   }
                               }
                           })
                );
            }
        }

        /// <summary>
        /// Comes from the local configuration, so it is the same for every media view.
        /// </summary>
        public bool ShowPlayButton
        {
            get { return InkModel.LocalConfig.ShowPlayButton; }
        }

        /// <summary>
        /// Started in Activate. Stopped in Deactivate and when an event targets another file.
        /// </summary>
        private readonly DispatcherTimer watchPositionTimer;

        protected DocumentPageViewModel CreatePage(FileBase file, FilePage page)
        {
            // Share and private note pages are found by the same PageGuid and used without null
            // checks, so both must exist. Each is resized to the file page's width and height.
            var sharedNotePage = file.CurrentShareNote.Pages.FirstOrDefault(p => p.PageGuid == page.PageGuid);
            sharedNotePage.UpdateSize(page.Width, page.Height);
            page.ShareNotePage = sharedNotePage;

            var privateNotePage = file.CurrentPrivateNote.Pages.FirstOrDefault(p => p.PageGuid == page.PageGuid);
            privateNotePage.UpdateSize(page.Width, page.Height);
            page.PrivateNotePage = privateNotePage;

            // The ink canvas is sized to the page's maximum zoom size, not its base size.
            Func<DocumentPageViewModel, InkViewModel> createInkViewModel = parent =>
            {
                var vm = InkViewModel.CreateInkViewModel(this.InkModel, parent, this.noteEventListener.NotePageEventListener, null, null);
                vm.Width = page.MaxZoomWidth;
                vm.Height = page.MaxZoomHeight;
                return vm;
            };

            // Arguments follow the same order as NoteFileViewModel.CreatePage. Here the fourth
            // slot is null and the media navigate listener goes in the last slot.
            return new DocumentPageViewModel(
                file,
                page,
                this.InkModel,
                null,
                this.FileOperationListener,
                createInkViewModel,
                repository,
                navigateListener);
        }

        private async void DoReloadNotePageDetail()
        {
            // Only the last page's share note detail is reloaded; an empty collection does
            // nothing.
            if (this.Pages.TargetValue.LastOrDefault() is null)
            {
                return;
            }

            await this.Pages.TargetValue.LastOrDefault().
                ReloadPageNoteDetail(NoteType.Share);
        }

        //create SelectedPage
        protected void CreateSelectedPage(ConvertedObservableCollection<FilePage, DocumentPageViewModel> collection)
        {
            if (this.SelectedPage != null)
            {
                var selectedItem = this.SelectedPage.SelectedItem;
            }

            // The previous selector is disposed before it is replaced, so it does not linger over
            // the old collection.
            this.DisposeSelectedPage();
            this.SelectedPage =
                new CollectionSelector<Guid, DocumentPageViewModel, ContentOperationMode>(collection,
                    p => p == null || p.Page == null ? Guid.Empty : p.Page.PageGuid);

            // The last page is preselected only when the collection has items and the file's first
            // page has a non-empty guid. Otherwise nothing is selected.
            if (collection.Count > 0 && this.File.Pages.FirstOrDefault().PageGuid != Guid.Empty)
            {
                this.SelectedPage.SelectedItem = collection.LastOrDefault();
            }
        }

        protected void DisposeSelectedPage()
        {
            if (this.SelectedPage != null)
            {
                this.SelectedPage.Dispose();
            }
        }

        //it is used to change page in media file with note 
        public void ChangePage(FilePage page)
        {
            // A file without notes and a null page log the same error and return.
            if (!((MediaFile)this.File).IsMediaWithNote || page == null)
            {
                App.logger.ErrorFormat("NewPage is null in video");
                return;
            }

            // The search uses the current converted collection by PageGuid. A page not yet
            // converted logs and returns.
            var viewModel = this.Pages.TargetValue.FirstOrDefault(p => p.Page.PageGuid == page.PageGuid);

            if (viewModel == null)
            {
                App.logger.ErrorFormat("NewPage is null in video");
                return;
            }

            this.SelectedPage.SetSelectedItem(viewModel, ContentOperationMode.FromApplication);
        }

        public override Task CloseAsync()
        {
            if (this.InkModel != null)
            {
                // Hides the ink toolbar before the base close runs.
                this.InkModel.IsShowToolbar = false;
            }

            return base.CloseAsync();
        }

        private void OnUserOperated()
        {
            if (IsRightSideView) return;
            this.navigateListener.OnUserOperated(false);
        }

        public override void DisplayAddBookmarkPanel()
        {
            // The bookmark records the play position at the moment the panel opens.
            var media = new MediaBookmark()
            {
                FileId = File.FileGuid,
                PlayTimePosition = PlayPosition
            };
            this.AddBookmarkViewModel.DisplayAddBookmark(media);
            base.DisplayAddBookmarkPanel();
        }
    }
}

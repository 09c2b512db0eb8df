/*
 * Holds the state of a survey question list panel and the child panels it opens for one meeting or
 * room. The question list is loaded through the API service, which uses room or meeting endpoints
 * depending on the controller's IsFromRoom flag. Rows live in an observable collection that views
 * bind to through its default collection view. Three child panels are each kept in a property: the
 * answer detail, the settings or create detail, and the summary graph. Each is subscribed to when
 * it is created and unsubscribed when it is closed, while controller notifications and user
 * commands open and close them. ArrangeOverlap sets the z-order, and a browser key builds an
 * answer-check link that is cached for an hour; OnDispose must run to unhook the controller and
 * settings events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.Utilities;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.DragDrop;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;
using System.Threading.Tasks;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// Most actions end by replacing one of the three child panel properties, and ArrangeOverlap is
    /// then called so that the new panel is drawn above the others.
    /// </summary>
    class SurveyQuestionListViewModel : ModelBase
    {
        /// <summary>
        /// Raised by CloseCommand after the list has been hidden.
        /// </summary>
        public event EventHandler Close;
        /// <summary>
        /// Raised at the start of every ArrangeOverlap call, so it fires whenever a panel opens and
        /// whenever the list is reloaded through GetSurveyQuestionLists.
        /// </summary>
        public event EventHandler SurveyPanelOpened;

        private readonly Repository _repository;
        /// <summary>
        /// Provides the meeting or room id, the room-or-meeting switch, the role flags and the four
        /// survey notifications. Every method except IsFacilitator and IsClosedRoom uses it without
        /// a null check.
        /// </summary>
        private readonly ISurveyClientController SurveyClientController;

        /// <summary>
        /// Set to true by the answer and settings commands and cleared in GetQuestionDetails once
        /// the API call returns, so a second click while a detail is loading is ignored.
        /// </summary>
        private bool IsGettingQuestionDetail = false;
        /// <summary>
        /// Created in the constructor; OptionDragCommand forwards each drag start to it.
        /// </summary>
        private SurveyQuestionDragHandler SurveyQuestionDragHandler;
        /// <summary>
        /// Has three placeholders, filled in order with the server name, the meeting or room id,
        /// and the browser key from GetBrowserKeyForSurveyGroupAnswer.
        /// </summary>
        private const string CheckSurveyAnswerLinkFormat = "https://{0}/tob/ManageMeeting/SurveyAnswer?meetingId={1}&view=confirmAnswer&key={2}";

        /// <summary>
        /// Created on the dispatcher in the constructor, then cleared and refilled by
        /// GetSurveyQuestionList. Its current order is the new order sent by
        /// UpdateSurveyListOrderCommand.
        /// </summary>
        private ObservableCollection<SurveyQuestionViewModel> SurveyQuestionViewModelList { get; set; }

        /// <summary>
        /// Question ids captured when reordering starts; they are sent as the original order next
        /// to the rearranged one.
        /// </summary>
        private List<string> OriginalSurveyOrderList { get; set; }

        /// <summary>
        /// Non-null only while an answer panel is open; CloseAnswerDisplay unsubscribes it and sets
        /// it back to null.
        /// </summary>
        private SurveyQuestionDetailViewModel answerQuestionDetailVM;
        public SurveyQuestionDetailViewModel AnswerQuestionDetailVM
        {
            get { return answerQuestionDetailVM; }
            private set
            {
                answerQuestionDetailVM = value;
                OnPropertyChanged("AnswerQuestionDetailVM");
            }
        }

        /// <summary>
        /// Holds the panel for creating, viewing or editing a question; CloseSettingsQuestion
        /// removes all four handlers that DisplayQuestionSettings may have attached.
        /// </summary>
        private SurveyQuestionDetailViewModel surveyQuestionSettingVM;
        public SurveyQuestionDetailViewModel SurveyQuestionSettingVM
        {
            get { return surveyQuestionSettingVM; }
            private set
            {
                surveyQuestionSettingVM = value;
                OnPropertyChanged("SurveyQuestionSettingVM");
            }
        }

        /// <summary>
        /// DisplaySurveySummary reuses this instance when the same question is shown again and
        /// replaces it for a different question.
        /// </summary>
        private SurveyQuestionSummaryGraphViewModel summaryGraphVM;
        public SurveyQuestionSummaryGraphViewModel SummaryGraphVM
        {
            get { return summaryGraphVM; }
            set
            {
                summaryGraphVM = value;
                OnPropertyChanged("SummaryGraphVM");
            }
        }

        /// <summary>
        /// Returns false when there is no controller; it also serves as the CanExecute test for
        /// SettingsSurveyQuestionCommand.
        /// </summary>
        public bool IsFacilitator
        {
            get
            {
                if (SurveyClientController == null) return false;
                return SurveyClientController.IsFacilitator;
            }
        }

        public bool IsClosedRoom
        {
            get
            {
                if (SurveyClientController == null) return false;
                return SurveyClientController.IsClosedRoom;
            }
        }

        /// <summary>
        /// The list's own layer. ArrangeOverlap lowers it to 1, GetSurveyQuestionLists raises it to
        /// 5 after loading, and ResetZIndex drops it to 0.
        /// </summary>
        private int zIndex;
        public int ZIndex
        {
            get { return zIndex; }
            set
            {
                zIndex = value;
                OnPropertyChanged("ZIndex");
            }
        }

        /// <summary>
        /// Changed only through DisplaySurveyQuestionList.
        /// </summary>
        private bool isVisible;
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Mode given at construction (Setting by default). It selects the branches in
        /// GetQuestionDetails, DisplayQuestionSettings and CloseSettingsQuestion, and decides
        /// whether load errors are shown to the user.
        /// </summary>
        private SurveyViewType surveyViewType;
        public SurveyViewType SurveyViewType
        {
            get { return surveyViewType; }
            set
            {
                surveyViewType = value;
                OnPropertyChanged("SurveyViewType");
            }
        }

        /// <summary>
        /// True from ReOrderSurveyListCommand until the new order is saved successfully or
        /// reordering is cancelled.
        /// </summary>
        private bool isReOrder;
        public bool IsReOrder
        {
            get { return isReOrder; }
            set
            {
                isReOrder = value;
                this.OnPropertyChanged("IsReOrder");
            }
        }

        private ICollectionView surveyQuestionListView;
        public ICollectionView SurveyQuestionListView
        {
            get { return surveyQuestionListView; }
            private set
            {
                surveyQuestionListView = value;
                this.OnPropertyChanged("SurveyQuestionListView");
            }
        }

        /// <summary>
        /// CanExecute test for reordering; with one question or none it returns false. The
        /// collection does not raise this property itself, so GetSurveyQuestionList notifies it
        /// after each load.
        /// </summary>
        public bool SurveyItemsIsGreaterThan1
        {
            get
            {
                if (SurveyQuestionViewModelList == null)
                    return false;
                return SurveyQuestionViewModelList.Count > 1;
            }
        }

        /// <summary>
        /// Shared by every instance; both animations are turned off for the progress dialog shown
        /// while the order is saved.
        /// </summary>
        private static MetroDialogSettings progressDialogSettings = new MetroDialogSettings
        {
            AnimateHide = false,
            AnimateShow = false
        };

        /// <summary>
        /// Layout values for the answer-check panel, exposed for binding; nothing in this class
        /// changes them after construction.
        /// </summary>
        private double surveyCheckPanelLeft = 290;
        public double SurveyCheckPanelLeft
        {
            get { return surveyCheckPanelLeft; }
            set { SetProperty(ref surveyCheckPanelLeft, value); }
        }

        private double surveyCheckPanelTop = 55;
        public double SurveyCheckPanelTop
        {
            get { return surveyCheckPanelTop; }
            set { SetProperty(ref surveyCheckPanelTop, value); }
        }

        private double currentWidth = 400;
        public double CurrentWidth
        {
            get { return currentWidth; }
            set { SetProperty(ref currentWidth, value); }
        }

        private double currentHeight = 450;
        public double CurrentHeight
        {
            get { return currentHeight; }
            set { SetProperty(ref currentHeight, value); }
        }

        /// <summary>
        /// Bound by the answer-check overlay; set from urlCache just before the overlay becomes
        /// visible.
        /// </summary>
        private string surveyAnswerCheckURL;

        public string SurveyAnswerCheckURL
        {
            get { return surveyAnswerCheckURL; }
            set { SetProperty(ref surveyAnswerCheckURL, value); }
        }

        /// <summary>
        /// Starts at DateTime's default value, so the first age check already counts as expired. It
        /// is reset each time a key is fetched.
        /// </summary>
        private DateTime createdBrowserKeyTime;

        /// <summary>
        /// Blocks a second key request while one is pending, both inside the command and through
        /// its CanExecute test.
        /// </summary>
        private bool isRequestingBrowserKey;

        private Visibility surveyAnswerCheckPanelVisibility = Visibility.Collapsed;
        public Visibility SurveyAnswerCheckPanelVisibility
        {
            get { return surveyAnswerCheckPanelVisibility; }
            set { SetProperty(ref surveyAnswerCheckPanelVisibility, value); }
        }

        /// <summary>
        /// Shown alongside the overlay when it opens in full-screen mode while the
        /// software-rendering setting is on.
        /// </summary>
        private Visibility surveyAnswerMessageSoftwareRenderingONVisibility = Visibility.Collapsed;
        public Visibility SurveyAnswerMessageSoftwareRenderingONVisibility
        {
            get { return surveyAnswerMessageSoftwareRenderingONVisibility; }
            set { SetProperty(ref surveyAnswerMessageSoftwareRenderingONVisibility, value); }
        }

        /// <summary>
        /// Computed by PrepareConfirmSurvey from the server config, the software-rendering setting
        /// and full-screen mode.
        /// </summary>
        private Visibility confirmSurveyGroupButtonVisibility = Visibility.Collapsed;
        public Visibility ConfirmSurveyGroupButtonVisibility
        {
            get { return confirmSurveyGroupButtonVisibility; }
            set { SetProperty(ref confirmSurveyGroupButtonVisibility, value); }
        }

        /// <summary>
        /// The last link that was built; it is reused until it is more than one hour old.
        /// </summary>
        private string urlCache = string.Empty;

        #region Commands

        private RelayCommand answerSurveyQuestionCommand;
        public ICommand AnswerSurveyQuestionCommand
        {
            get
            {
                // Each command is created on first access and then cached, so bindings always
                // receive the same instance.
                return answerSurveyQuestionCommand ?? (answerSurveyQuestionCommand = new RelayCommand(param =>
                {
                    if (param == null)
                        return;

                    if (IsGettingQuestionDetail)
                        return;

                    DebugLogger("AnswerSurveyQuestionCommand");

                    // Set before the request so repeated clicks return early until
                    // GetQuestionDetails clears the flag.
                    IsGettingQuestionDetail = true;
                    // Closing the current answer panel first detaches its IsClosed handler before
                    // it is replaced.
                    if (AnswerQuestionDetailVM != null)
                    {
                        DebugLogger("AnswerSurveyQuestionCommand, SurveyQuestionDetailVM != null");
                        CloseAnswerDisplay();
                    }

                    SurveyQuestion q = param as SurveyQuestion;
                    // Closing the graph also makes any settings panel visible again through
                    // DisplaySurveyEditView.
                    CloseSummaryGraph();
                    // isAnswering keeps its default of true here, so the result normally opens as
                    // an answer panel.
                    GetQuestionDetails(q.QuestionId.ToString());
                }));
            }
        }

        private RelayCommand settingsSurveyQuestionCommand;
        public ICommand SettingsSurveyQuestionCommand
        {
            get
            {
                return settingsSurveyQuestionCommand ?? (settingsSurveyQuestionCommand = new RelayCommand(param =>
                {
                    if (param == null)
                        return;
                    if (IsGettingQuestionDetail)
                        return;
                    DebugLogger("SettingsSurveyQuestionCommand");
                    IsGettingQuestionDetail = true;
                    if (SurveyQuestionSettingVM != null)
                    {
                        DebugLogger("SettingsSurveyQuestionCommand, SurveyQuestionSettingVM != null");
                        CloseSettingsQuestion();
                    }
                    SurveyQuestion q = param as SurveyQuestion;
                    // Passing false asks GetQuestionDetails for a settings panel instead of an
                    // answer panel, in Setting and Create modes.
                    GetQuestionDetails(q.QuestionId.ToString(), false);
                }, param => this.IsFacilitator));
            }
        }

        private RelayCommand closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                return closeCommand ?? (closeCommand = new RelayCommand(param =>
                {
                    DebugLogger("CloseCommand");
                    DisplaySurveyQuestionList(false);
                    EventHandlerHelper.RaiseEvent(Close, this);
                }));
            }
        }

        private RelayCommand createSurveyQuestionCommand;
        public ICommand CreateSurveyQuestionCommand
        {
            get
            {
                return createSurveyQuestionCommand ?? (createSurveyQuestionCommand = new RelayCommand(param =>
                {
                    DebugLogger("createSurveyQuestionCommand");
                    // A null question with the Create view type produces a blank new question;
                    // whether the list is hidden depends on this instance's mode.
                    DisplayQuestionSettings(null, SurveyViewType.Create);
                }));
            }
        }

        private RelayCommand reOrderSurveyListCommand;
        public ICommand ReOrderSurveyListCommand
        {
            get
            {
                return reOrderSurveyListCommand ?? (reOrderSurveyListCommand = new RelayCommand(param =>
                {
                    DebugLogger("ReOrderSurveyListCommand");
                    // Records the ids in their current order and makes each row draggable. For
                    // example, rows A, B, C give a snapshot of [A, B, C].
                    IsReOrder = true;
                    OriginalSurveyOrderList = new List<string>();
                    foreach (SurveyQuestionViewModel item in SurveyQuestionViewModelList)
                    {
                        OriginalSurveyOrderList.Add(item.SurveyQuestion.QuestionId.ToString());
                        item.IsDraggable = IsReOrder;
                    }
                }, param => SurveyItemsIsGreaterThan1));
            }
        }

        private IDragSource optionDragCommand;
        public IDragSource OptionDragCommand
        {
            get
            {
                return this.optionDragCommand ?? (this.optionDragCommand = new RelayDragCommand(
                 param =>
                 {
                     SurveyQuestionDragHandler.StartDrag(param);
                 }));
            }
        }

        private RelayCommand updateSurveyListOrderCommand;
        public ICommand UpdateSurveyListOrderCommand
        {
            get
            {
                // The handler is an async lambda, so an exception thrown after the first await is
                // not returned to the command's caller.
                return updateSurveyListOrderCommand ?? (updateSurveyListOrderCommand = new RelayCommand(async param =>
                {
                    DebugLogger("UpdateSurveyListOrderCommand");

                    ProgressDialogController progress = await DialogManager.ShowProgressAsync(Strings.UPDATING, null, false, null, progressDialogSettings);

                    // The snapshot is sent together with the current collection order. Dragging C
                    // to the top turns [A, B, C] into [C, A, B], and both lists go to the server.
                    SurveyQuestionGuidListMeta originalMeta = new SurveyQuestionGuidListMeta()
                    {
                        QuestionID = this.OriginalSurveyOrderList
                    };

                    var newOrderMeta = new SurveyQuestionGuidListMeta();

                    newOrderMeta.QuestionID = new List<string>();

                    foreach (SurveyQuestionViewModel item in SurveyQuestionViewModelList)
                    {
                        newOrderMeta.QuestionID.Add(item.SurveyQuestion.QuestionId.ToString());
                    }

                    AsyncResult<SurveyQuestionGuidListMeta> result;

                    // Room and meeting use different endpoints that take the same arguments.
                    if (SurveyClientController.IsFromRoom)
                    {
                        result = await _repository.ApiService.ChangeQuestionOrderListAsyncForMeetingRoom(originalMeta, newOrderMeta, SurveyClientController.MeetingOrRoomID);
                    }
                    else
                    {
                        result = await _repository.ApiService.ChangeQuestionOrderListAsync(originalMeta, newOrderMeta, SurveyClientController.MeetingOrRoomID);
                    }
                    // On failure the progress dialog closes and an error message appears, while
                    // IsReOrder stays true so the user can try again or cancel.
                    if (result.HasError)
                    {
                        await progress.CloseAsync();
                        await TOErrorDialog.ShowError(null, Strings.Survey_Err_500);
                        return;
                    }
                    else
                    {
                        // On success reordering ends, and the list is reloaded from the server
                        // before the progress dialog closes.
                        IsReOrder = false;
                        await GetSurveyQuestionList();
                        await progress.CloseAsync();
                    }

                }));
            }
        }

        private RelayCommand cancelReOrderSurveyListCommand;
        public ICommand CancelReOrderSurveyListCommand
        {
            get
            {
                return cancelReOrderSurveyListCommand ?? (cancelReOrderSurveyListCommand = new RelayCommand(async param =>
                {
                    DebugLogger("CancelReOrderSurveyListCommand");
                    // Reloading from the server discards local drag changes by rebuilding the rows
                    // from the server order.
                    await GetSurveyQuestionList();
                    IsReOrder = false;
                }));
            }
        }

        private RelayCommand checkSurveyOutsideMeetingCommand;
        public ICommand CheckSurveyOutsideMeetingCommand
        {
            get
            {
                return checkSurveyOutsideMeetingCommand ?? (checkSurveyOutsideMeetingCommand = new RelayCommand(async param =>
                {
                    if (isRequestingBrowserKey)
                    {
                        return;
                    }
                    isRequestingBrowserKey = true;
                    // A key counts as expired once it is a full hour old: 59 minutes after
                    // fetching gives 0.98 hours and the link is reused, while at 60 minutes a new
                    // key is requested.
                    bool isTimeOutOfValidate = DateTime.Now.Subtract(createdBrowserKeyTime).TotalHours >= 1;
                    if (string.IsNullOrEmpty(urlCache) || isTimeOutOfValidate)
                    {
                        var result = await _repository.ApiService.GetBrowserKeyForSurveyGroupAnswer();
                        // Cleared right after the request returns, so an error return does not
                        // leave the command disabled.
                        isRequestingBrowserKey = false;
                        // On error the panel is hidden and no link is built, so urlCache keeps its
                        // previous value.
                        if (result.HasError)
                        {
                            App.logger.ErrorFormat("CheckSurveyOutMeeting: Failed to get browser key for Survey Group Answer.");
                            SurveyAnswerCheckPanelVisibility = Visibility.Collapsed;
                            return;
                        }
                        createdBrowserKeyTime = DateTime.Now;
                        var link = string.Format(SurveyQuestionListViewModel.CheckSurveyAnswerLinkFormat, _repository.ApiService.ServerName, SurveyClientController.MeetingOrRoomID, result.Result.Key);
                        urlCache = link;
                    }
                    isRequestingBrowserKey = false;
                    // The default browser is used only when the setting asks for it and the app is
                    // not in full-screen mode; full-screen mode always uses the in-app overlay.
                    if (Settings.Default.SurveyGroupAnswerOpenWithBrowser && !_repository.LocalConfig.IsFullScreenMode)
                    {
                        OpenLinksInDefaultBrowser.OpenLink(urlCache);
                    }
                    else
                    {
                        if (_repository.LocalConfig.IsFullScreenMode && Convert.ToBoolean(Settings.Default.SoftwareRenderingV01))
                        {
                            SurveyAnswerMessageSoftwareRenderingONVisibility = Visibility.Visible;
                        }
                        SurveyAnswerCheckURL = urlCache;
                        SurveyAnswerCheckPanelVisibility = Visibility.Visible;
                        // The page (SurveyGroupAnswerTemplate) is shown over the main window.
                        var mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
                        if (mainWindow != null)
                        {
                            // Hosting this view model in the main window's content control lets
                            // the answer-check template render over the whole window.
                            mainWindow.SurveyGroupAnswerViewContentControl.Content = this;
                        }
                    }

                }, param => {
                    if (isRequestingBrowserKey)
                    {
                        return false;
                    }
                    return true;
                }));
            }
        }

        private RelayCommand closeSurveyAnswerCheckPanelCommand;
        public ICommand CloseSurveyAnswerCheckPanelCommand
        {
            get
            {
                return closeSurveyAnswerCheckPanelCommand ?? (closeSurveyAnswerCheckPanelCommand = new RelayCommand(param =>
                {
                    // The software-rendering message is hidden together with the panel so that it
                    // does not appear the next time the panel opens.
                    SurveyAnswerCheckPanelVisibility = Visibility.Collapsed;
                    SurveyAnswerMessageSoftwareRenderingONVisibility = Visibility.Collapsed;
                }));
            }
        }

        #endregion
        public SurveyQuestionListViewModel(Repository repo, ISurveyClientController surveyClientController, SurveyViewType surveyViewType = SurveyViewType.Setting)
        {
            DebugLogger("constructor");
            SurveyClientController = surveyClientController;
            _repository = repo;
            SurveyViewType = surveyViewType;

            // Invoke is synchronous, so the collection exists on the UI thread before the next
            // line uses it.
            this.GetDispatcher().Invoke(() =>
            {
                SurveyQuestionViewModelList = new ObservableCollection<SurveyQuestionViewModel>();
            }, DispatcherPriority.DataBind);
            // Registering a lock object allows the bound collection to be cleared and filled from
            // non-UI threads after an await.
            BindingOperations.EnableCollectionSynchronization(SurveyQuestionViewModelList, new object());

            // The default view is the same instance that views get for this collection, so sorting
            // or filtering applied to it is shared.
            SurveyQuestionListView = CollectionViewSource.GetDefaultView(SurveyQuestionViewModelList);

            // All four subscriptions are removed in OnDispose; without that, the controller would
            // keep this instance reachable and it would keep reacting.
            SurveyClientController.StartSurveyNotification += SurveyClientController_StartSurveyNotification;
            SurveyClientController.EndSurveyNotification += SurveyClientController_EndSurveyNotification;
            SurveyClientController.ShowSummaryNotification += SurveyClientController_ShowSummaryNotification;
            SurveyClientController.CloseSummaryNotification += SurveyClientController_CloseSummaryNotification;

            SurveyQuestionDragHandler = new SurveyQuestionDragHandler();

            // Settings.Default is static, so this subscription also keeps the instance alive until
            // OnDispose removes it.
            Settings.Default.PropertyChanged += SettingsDefault_PropertyChanged;
            PrepareConfirmSurvey();
        }

        /// <summary>
        /// A started survey closes the graph and opens the question for answering; the
        /// IsGettingQuestionDetail guard is not set on this path.
        /// </summary>
        private void SurveyClientController_StartSurveyNotification(object sender, Guid e)
        {
            DebugLogger("SurveyClientController_StartSurveyNotification");
            CloseSummaryGraph();
            GetQuestionDetails(e.ToString());
        }

        /// <summary>
        /// Passing the id means only the panel for the ended question closes. An end for question B
        /// leaves an open question A in place.
        /// </summary>
        private void SurveyClientController_EndSurveyNotification(object sender, Guid e)
        {
            DebugLogger("SurveyClientController_EndSurveyNotification");
            CloseAnswerDisplay(e);
        }

        /// <summary>
        /// Any answer panel is closed first. If the summary request fails, the null result makes
        /// DisplaySurveySummary close the graph.
        /// </summary>
        private async void SurveyClientController_ShowSummaryNotification(object sender, Guid e)
        {
            DebugLogger("SurveyClientController_ShowSummaryNotification");
            CloseAnswerDisplay();
            SurveyQuestionMeta resultMeta = await GetSurveySummary(e.ToString());
            DisplaySurveySummary(resultMeta, e);
        }

        private void SurveyClientController_CloseSummaryNotification(object sender, Guid e)
        {
            DebugLogger("SurveyClientController_CloseSummaryNotification");
            CloseSummaryGraph();
        }

        private void AnswerQuestionDetailVM_IsClosed(object sender, bool e)
        {
            DebugLogger("AnswerQuestionDetailVM_IsClosed");
            CloseAnswerDisplay();
        }

        private void SurveyQuestionSettingVM_IsClosed(object sender, bool e)
        {
            DebugLogger("SurveyQuestionSettingVM_IsClosed");
            CloseSettingsQuestion();
        }

        /// <summary>
        /// Follows the same steps as the controller's show-summary handler, but is triggered from
        /// the settings panel.
        /// </summary>
        private async void SurveyQuestionSettingVM_ViewSummaryGraph(object sender, Guid e)
        {
            DebugLogger("SurveyQuestionSettingVM_ViewSummaryGraph");
            CloseAnswerDisplay();
            SurveyQuestionMeta result = await GetSurveySummary(e.ToString());
            DisplaySurveySummary(result, e);
        }

        private void SummaryGraphVM_IsClosed(object sender, bool e)
        {
            CloseSummaryGraph();
        }

        /// <summary>
        /// After a question is created, the settings panel closes and the list is shown again and
        /// reloaded so that it includes the new question.
        /// </summary>
        private void SurveyQuestionCreateEditVM_CreatedQuestionNotification(object sender, EventArgs e)
        {
            DebugLogger("SurveyQuestionCreateEditVM_CreateQuestionRequest");
            CloseSettingsQuestion();
            DisplaySurveyQuestionList();
            GetSurveyQuestionLists();
        }

        private void SurveyQuestionCreateEditVM_IsClosed(object sender, bool e)
        {
            DebugLogger("SurveyQuestionCreateEditVM_IsClosed");
            CloseSettingsQuestion();
            DisplaySurveyQuestionList();
            GetSurveyQuestionLists();
        }

        /// <summary>
        /// Unlike the other two summary handlers, this one leaves any answer panel open.
        /// </summary>
        private async void SurveyQuestionCreateEditVM_ViewSummaryGraph(object sender, Guid e)
        {
            DebugLogger("SurveyQuestionCreateEditVM_ViewSummaryGraph");
            SurveyQuestionMeta result = await GetSurveySummary(e.ToString());
            DisplaySurveySummary(result, e);
        }

        /// <summary>
        /// After a deletion, the list is shown again and reloaded so that the deleted question
        /// disappears.
        /// </summary>
        private void SurveyQuestionSettingVM_IsDeletedNotification(object sender, EventArgs e)
        {
            CloseSettingsQuestion();
            DisplaySurveyQuestionList();
            GetSurveyQuestionLists();
        }

        private void SettingsDefault_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the software-rendering setting affect the confirm button and the
            // answer-check overlay.
            if (e.PropertyName == nameof(Settings.Default.SoftwareRenderingV01))
            {
                PrepareConfirmSurvey();
            }
        }

        /// <summary>
        /// The list is cleared once the request returns, whatever the result. A result with
        /// HasError leaves the list empty but still returns true; only a thrown exception returns
        /// false.
        /// </summary>
        private async Task<bool> GetSurveyQuestionList()
        {
            DebugLogger("GetSurveyQuestionList async");
            Exception err = null;

            try
            {
                AsyncResult<IEnumerable<SurveyQuestionMeta>> result;

                if (SurveyClientController.IsFromRoom)
                {
                    result = await _repository.ApiService.GetQuestionsForMeetingRoom(SurveyClientController.MeetingOrRoomID);
                }
                else
                {
                    result = await _repository.ApiService.GetQuestions(SurveyClientController.MeetingOrRoomID);
                }
                SurveyQuestionViewModelList.Clear();

                if (AnswerQuestionDetailVM != null)
                {
                    Guid questionId = AnswerQuestionDetailVM.SurveyQuestion.QuestionId;
                }

                // An empty result leaves the list empty; otherwise each meta becomes one row, in
                // the order the server sent them.
                if (result != null && !result.HasError && result.Result.Count() > 0)
                {
                    foreach (SurveyQuestionMeta item in result.Result)
                    {
                        SurveyQuestion curQuestion = SurveyQuestion.FromMeta(item);
                        SurveyQuestionViewModelList.Add(new SurveyQuestionViewModel(curQuestion));
                    }
                }
            }
            catch (Exception e)
            {
                err = e;
            }

            // Runs on success and on failure alike, so the reorder button and other CanExecute
            // tests always reflect the new row count.
            OnPropertyChanged("SurveyItemsIsGreaterThan1");
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });

            if (err != null)
            {
                // In Setting mode the error is not shown and the method simply returns false.
                if (SurveyViewType != SurveyViewType.Setting)
                {
                    await DisplayErrorMessage(err);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Chooses the panel after loading. With isAnswering false in Setting or Create mode, a
        /// settings panel opens. Every other case opens an answer panel, including isAnswering
        /// false in any other mode.
        /// </summary>
        private async void GetQuestionDetails(string questionId, bool isAnswering = true)
        {
            DebugLogger("GetQuestionDetails");
            AsyncResult<SurveyQuestionMeta> result;
            if (SurveyClientController.IsFromRoom)
            {
                result = await _repository.ApiService.GetQuestionForMeetingRoom(SurveyClientController.MeetingOrRoomID, questionId);
            }
            else
            {
                result = await _repository.ApiService.GetQuestion(SurveyClientController.MeetingOrRoomID, questionId);
            }

            // Cleared before the error check so that a failed request does not block later clicks.
            IsGettingQuestionDetail = false;
            if (result.HasError)
            {
                await DisplayErrorMessage(result.Exception);
                return;
            }

            if (!isAnswering && SurveyViewType == SurveyViewType.Setting)
            {
                DebugLogger("GetQuestionDetails, !isAnswering");
                DisplayQuestionSettings(result.Result, SurveyViewType.Setting);
            }
            else if (!isAnswering && SurveyViewType == SurveyViewType.Create)
            {
                DisplayQuestionSettings(result.Result, SurveyViewType.Setting);
            }
            else
            {
                DebugLogger("GetQuestionDetails, isAnswering");
                DisplayQuestionToAnswer(result.Result);
            }
        }

        /// <summary>
        /// Returns null on error and shows the message only outside Setting mode; callers pass the
        /// null on to DisplaySurveySummary, which then closes the graph.
        /// </summary>
        private async Task<SurveyQuestionMeta> GetSurveySummary(string questionId)
        {
            AsyncResult<SurveyQuestionMeta> result;
            if (SurveyClientController.IsFromRoom)
            {
                result = await _repository.ApiService.GetQuestionSummaryForMeetingRoom(SurveyClientController.MeetingOrRoomID, questionId);
            }
            else
            {
                result = await _repository.ApiService.GetQuestionSummary(SurveyClientController.MeetingOrRoomID, questionId);
            }

            if (result.HasError)
            {
                if (SurveyViewType != SurveyViewType.Setting)
                {
                    await DisplayErrorMessage(result.Exception);
                }
                return null;
            }

            return result.Result;
        }

        private void DisplayQuestionToAnswer(SurveyQuestionMeta meta)
        {
            DebugLogger("DisplayQuestionToAnswer");
            // The answer panel always uses the Answer view type and receives the API service so it
            // can submit answers.
            AnswerQuestionDetailVM = new SurveyQuestionDetailViewModel(SurveyQuestion.FromMeta(meta), SurveyViewType.Answer, SurveyClientController, _repository.ApiService);
            AnswerQuestionDetailVM.IsClosed += AnswerQuestionDetailVM_IsClosed;
            ArrangeOverlap(AnswerQuestionDetailVM);
        }

        /// <summary>
        /// Handles four cases. In Create mode with no question, the list is hidden and a blank
        /// question opens. In Setting mode with the Create view type and no question, a blank
        /// question opens beside the list. In Create mode with a question, the list is hidden and
        /// the question opens in View type with delete notification. Otherwise the question opens
        /// in this instance's mode with no API service.
        /// </summary>
        private void DisplayQuestionSettings(SurveyQuestionMeta meta, SurveyViewType viewType = SurveyViewType.Setting)
        {
            DebugLogger($"DisplayQuestionSettings, viewType: {viewType}");
            if (viewType == SurveyViewType.Create && SurveyViewType == SurveyViewType.Create && meta == null)
            {
                DebugLogger("DisplayQuestionSettings, viewType == SurveyViewType.Create && SurveyViewType == SurveyViewType.Create && meta == null");
                DisplaySurveyQuestionList(false);
                SurveyQuestionSettingVM = new SurveyQuestionDetailViewModel(SurveyQuestion.CreateNew(), SurveyViewType.Create, SurveyClientController,
                    _repository.ApiService);
                SurveyQuestionSettingVM.CreatedQuestionNotification += SurveyQuestionCreateEditVM_CreatedQuestionNotification;
            }
            else if (viewType == SurveyViewType.Create && SurveyViewType == SurveyViewType.Setting && meta == null)
            {
                DebugLogger("DisplayQuestionSettings, viewType == SurveyViewType.Create && SurveyViewType == SurveyViewType.Setting && meta == null");
                SurveyQuestionSettingVM = new SurveyQuestionDetailViewModel(SurveyQuestion.CreateNew(), SurveyViewType.Create, SurveyClientController,
                    _repository.ApiService);
                SurveyQuestionSettingVM.CreatedQuestionNotification += SurveyQuestionCreateEditVM_CreatedQuestionNotification;

            }
            else if (SurveyViewType == SurveyViewType.Create && meta != null)
            {
                DebugLogger("DisplayQuestionSettings, SurveyViewType == SurveyViewType.Create && meta != null");
                DisplaySurveyQuestionList(false);
                SurveyQuestionSettingVM = new SurveyQuestionDetailViewModel(SurveyQuestion.FromMeta(meta), SurveyViewType.View, SurveyClientController, _repository.ApiService);
                SurveyQuestionSettingVM.IsDeletedNotification += SurveyQuestionSettingVM_IsDeletedNotification;
            }
            else
            {
                DebugLogger("DisplayQuestionSettings, else");
                SurveyQuestionSettingVM = new SurveyQuestionDetailViewModel(SurveyQuestion.FromMeta(meta), SurveyViewType, SurveyClientController, null);
            }
            // Every case then goes on top and gets the close and summary-graph handlers; only the
            // blank-question cases also listen for CreatedQuestionNotification.
            ArrangeOverlap(SurveyQuestionSettingVM);
            SurveyQuestionSettingVM.IsClosed += SurveyQuestionSettingVM_IsClosed;
            SurveyQuestionSettingVM.ViewSummaryGraph += SurveyQuestionSettingVM_ViewSummaryGraph;

        }

        private void CreateSurveySummaryVM(SurveyQuestionMeta meta, Guid questionId)
        {
            DebugLogger("CreateSurveySummaryVM");
            // The graph receives the view model's mode, the controller and the API service along
            // with the question id that DisplaySurveySummary compares against.
            SummaryGraphVM = new SurveyQuestionSummaryGraphViewModel(SurveySummaryGraph.FromMeta(meta),
                SurveyClientController, questionId, _repository.ApiService, SurveyViewType);
            SummaryGraphVM.IsClosed += SummaryGraphVM_IsClosed;
            ArrangeOverlap(SummaryGraphVM);
        }

        /// <summary>
        /// A null summary closes the graph. The same question id updates the existing graph in
        /// place and raises it. A different id replaces it: a graph for A followed by a summary for
        /// B closes A and creates B.
        /// </summary>
        private void DisplaySurveySummary(SurveyQuestionMeta meta, Guid questionId)
        {
            if (meta == null)
            {
                CloseSummaryGraph();
                return;
            }
            DebugLogger("DisplaySurveySummary");

            if (SummaryGraphVM == null)
            {
                DebugLogger("DisplaySurveySummary, SummaryGraphVM == null");
                CreateSurveySummaryVM(meta, questionId);
            }
            else
            {
                if (SummaryGraphVM.SummaryGraph.QuestionId == questionId)
                {
                    DebugLogger("DisplaySurveySummary, SummaryGraphVM.SummaryGraph.QuestionId == questionId");
                    SummaryGraphVM.UpdateGraphInfo(meta);
                    ArrangeOverlap(SummaryGraphVM);
                }
                else
                {
                    DebugLogger("DisplaySurveySummary, SummaryGraphVM.SummaryGraph.QuestionId != questionId");
                    CloseSummaryGraph();
                    CreateSurveySummaryVM(meta, questionId);
                }
            }
        }

        /// <summary>
        /// With no id, any open answer panel closes. With an id, it closes only when the id matches
        /// the displayed question.
        /// </summary>
        private void CloseAnswerDisplay(Guid? questionId = null)
        {
            DebugLogger("CloseAnswerDisplay");
            if (AnswerQuestionDetailVM == null) return;
            if (questionId.HasValue)
            {
                Guid curQuestionId = AnswerQuestionDetailVM.SurveyQuestion.QuestionId;
                if (curQuestionId != questionId.Value)
                {
                    return;
                }
            }
            DebugLogger("CloseAnswerDisplay 2");
            AnswerQuestionDetailVM.IsClosed -= AnswerQuestionDetailVM_IsClosed;
            AnswerQuestionDetailVM = null;
        }

        /// <summary>
        /// In Create mode the list is shown again and reloaded even when no settings panel is open,
        /// which includes calls from OnDispose.
        /// </summary>
        private void CloseSettingsQuestion()
        {
            DebugLogger("CloseSettingsQuestion");
            if (SurveyViewType == SurveyViewType.Create)
            {
                DisplaySurveyQuestionList();
                GetSurveyQuestionLists();
            }

            if (SurveyQuestionSettingVM == null) return;
            // All four handlers are removed whichever ones were attached; removing a handler that
            // was never added does nothing in C#.
            SurveyQuestionSettingVM.CreatedQuestionNotification -= SurveyQuestionCreateEditVM_CreatedQuestionNotification;
            SurveyQuestionSettingVM.IsClosed -= SurveyQuestionSettingVM_IsClosed;
            SurveyQuestionSettingVM.ViewSummaryGraph -= SurveyQuestionSettingVM_ViewSummaryGraph;
            SurveyQuestionSettingVM.IsDeletedNotification -= SurveyQuestionSettingVM_IsDeletedNotification;
            SurveyQuestionSettingVM = null;
        }

        /// <summary>
        /// Both paths end in DisplaySurveyEditView, so closing the graph always makes a remaining
        /// settings panel visible again.
        /// </summary>
        private void CloseSummaryGraph()
        {
            DebugLogger("CloseSummaryGraph");
            if (SummaryGraphVM == null)
            {
                DisplaySurveyEditView();
                return;
            }
            SummaryGraphVM.IsClosed -= SummaryGraphVM_IsClosed;
            SummaryGraphVM = null;
            DisplaySurveyEditView();
        }

        /// <summary>
        /// The list and each visible panel go to layer 1, and the given panel goes to layer 5. For
        /// example, with an answer panel open, opening a graph leaves the answer panel at 1 and
        /// puts the graph at 5. Hidden panels keep their current value.
        /// </summary>
        private void ArrangeOverlap(AbstractSurveyViewModel vm = null)
        {
            EventHandlerHelper.RaiseEvent(SurveyPanelOpened, this);
            DebugLogger("ArrangeOverlap");
            ZIndex = 1;
            if (AnswerQuestionDetailVM != null)
            {
                if (AnswerQuestionDetailVM.IsVisible)
                {
                    AnswerQuestionDetailVM.ZIndex = 1;
                }
            }

            if (SurveyQuestionSettingVM != null)
            {
                if (SurveyQuestionSettingVM.IsVisible)
                {
                    SurveyQuestionSettingVM.ZIndex = 1;
                }
            }

            if (SummaryGraphVM != null)
            {
                if (SummaryGraphVM.IsVisible)
                {
                    SummaryGraphVM.ZIndex = 1;
                }
            }

            if (vm != null)
            {
                vm.ZIndex = 5;
            }
        }

        /// <summary>
        /// Called with no panel argument, ArrangeOverlap first puts everything at layer 1. After
        /// the load finishes, the list moves to 5 and sits above every open panel.
        /// </summary>
        public async void GetSurveyQuestionLists()
        {
            DebugLogger("GetSurveyQuestionLists void");
            ArrangeOverlap();
            await GetSurveyQuestionList();
            ZIndex = 5;
        }

        /// <summary>
        /// Unhooks the external events first so that no notification can reopen a panel while the
        /// three panels are being closed.
        /// </summary>
        protected override void OnDispose()
        {
            DebugLogger("OnDispose");

            SurveyClientController.StartSurveyNotification -= SurveyClientController_StartSurveyNotification;
            SurveyClientController.EndSurveyNotification -= SurveyClientController_EndSurveyNotification;
            SurveyClientController.ShowSummaryNotification -= SurveyClientController_ShowSummaryNotification;
            SurveyClientController.CloseSummaryNotification -= SurveyClientController_CloseSummaryNotification;

            Settings.Default.PropertyChanged -= SettingsDefault_PropertyChanged;

            CloseAnswerDisplay();
            CloseSettingsQuestion();
            CloseSummaryGraph();
        }

        /// <summary>
        /// Does nothing when no settings panel exists.
        /// </summary>
        private void DisplaySurveyEditView()
        {
            if (SurveyQuestionSettingVM == null) { return; }
            DebugLogger("DisplaySurveyEditView");
            SurveyQuestionSettingVM.IsVisible = true;
        }

        /// <summary>
        /// An invalid session shows the 401 message and an authorization failure the 403 message.
        /// Any other exception, including null, shows the 500 message.
        /// </summary>
        public static async Task DisplayErrorMessage(Exception exception)
        {
            if (exception is InvalidSessionException)
            {
                await DialogManager.ShowMessageAsync(Strings.Survey_Err_401);
            }
            else if (exception is AuthorizationException)
            {
                await DialogManager.ShowMessageAsync(Strings.Survey_Err_403);
            }
            else
            {
                await DialogManager.ShowMessageAsync(Strings.Survey_Err_500);
            }
        }

        /// <summary>
        /// Called with no argument it shows the list; callers pass false to hide it.
        /// </summary>
        private void DisplaySurveyQuestionList(bool toDisplay = true)
        {
            IsVisible = toDisplay;
        }

        /// <summary>
        /// Layer 0 puts the list below any panel that ArrangeOverlap has placed at 1 or 5.
        /// </summary>
        public void ResetZIndex()
        {
            ZIndex = 0;
        }

        /// <summary>
        /// When the feature is disabled in the config, the button is hidden. With software
        /// rendering on in full-screen mode, the button is hidden and the overlay is closed. With
        /// software rendering on in a window while the overlay is open, the overlay is closed and
        /// the button keeps its current visibility. In every other case the message is hidden and
        /// the button is shown.
        /// </summary>
        private void PrepareConfirmSurvey()
        {
            if (!_repository.ConfigModel.IsEnabledSurveyGroupAnswerConfirm)
            {
                ConfirmSurveyGroupButtonVisibility = Visibility.Collapsed;
                return;
            }

            if (Convert.ToBoolean(Settings.Default.SoftwareRenderingV01))
            {
                if (_repository.LocalConfig.IsFullScreenMode)
                {
                    ConfirmSurveyGroupButtonVisibility = Visibility.Collapsed;
                    // Runs the close command directly so that both the overlay and its
                    // software-rendering message are hidden together.
                    CloseSurveyAnswerCheckPanelCommand.Execute(null);
                    return;
                }
                else
                {
                    if (SurveyAnswerCheckPanelVisibility.Equals(Visibility.Visible))
                    {
                        CloseSurveyAnswerCheckPanelCommand.Execute(null);
                        return;
                    }
                }

            }
            SurveyAnswerMessageSoftwareRenderingONVisibility = Visibility.Collapsed;
            ConfirmSurveyGroupButtonVisibility = Visibility.Visible;
        }

        private void DebugLogger(string msg)
        {
        }
    }
}

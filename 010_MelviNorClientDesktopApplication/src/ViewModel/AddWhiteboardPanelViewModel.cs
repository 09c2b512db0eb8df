/*
 * Drives a panel for creating a whiteboard note in a room or in a meeting. AssignId must be called
 * before AddWhiteboardCommand runs, because that command uses the room when RoomId is non-empty
 * and the meeting otherwise. The command builds a NoteMeta from the name and the page-count text
 * and awaits the repository's API call. It then reports success or failure through the optional
 * callback given to the constructor and resets the form with ClearFieldsAddWhiteboardPanel. The
 * page-count buttons step the same text field and keep it between 1 and MaxPage.
 */
using System;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    public class AddWhiteboardPanelViewModel : ModelBase
    {
        private readonly IRepository _repository;
        private string MeetingId;
        private string RoomId;
        /// <summary>
        /// Optional result callback that receives (true, created file metadata) on success and
        /// (false, null) on failure; when it is null, results are not reported.
        /// </summary>
        Action<bool, FileMeta> _AddWhiteboardNotificationResultEvent;

        public AddWhiteboardPanelViewModel(IRepository repo, Action<bool, FileMeta> addWhiteboardResultEvent = null)
        {            
            _repository = repo;

            _AddWhiteboardNotificationResultEvent = addWhiteboardResultEvent;
        }

        #region Ui Properties

        /// <summary>
        /// Visibility of add whiteboard panel
        /// </summary>        
        public Visibility AddWhiteboardVisibility
        {
            get { return addWhiteboardVisiblility; }
            set { SetProperty(ref addWhiteboardVisiblility, value, "AddWhiteboardVisibility"); }
        }

        /// <summary>
        /// Show whiteboard advanced details if toggled
        /// </summary>
        public bool IsAddWhiteboardShowDetails
        {
            get { return isAddWhiteboardShowDetails; }
            set { SetProperty(ref isAddWhiteboardShowDetails, value, "IsAddWhiteboardShowDetails"); }
        }

        /// <summary>
        /// whiteboard name
        /// </summary>
        public string WhiteboardName
        {
            get { return whiteboardName;}
            set { SetProperty(ref whiteboardName, value, "WhiteboardName"); }
        }

        /// <summary>
        /// Default number of pages to create
        /// </summary>
        public string WhiteboardPageCount
        {
            get { return whiteboardPageCount; }
            set { SetProperty(ref whiteboardPageCount, value, "WhiteboardPageCount"); }
        }
        #endregion

        #region Commands
        public ICommand AddWhiteboardCommand
        {
            get
            {
                // The panel is collapsed before the await, so it is already hidden while the
                // request is in progress.
                return addWhiteboardCommand ?? (addWhiteboardCommand = new RelayCommand(async p =>
                {
                    //hide panel
                    AddWhiteboardVisibility = Visibility.Collapsed;

                    //assemble metadata information to create whiteboard
                    NoteMeta noteMetaInfo = new NoteMeta();                    
                    // A blank or whitespace-only name is sent as null rather than as an empty
                    // string.
                    noteMetaInfo.Name = string.IsNullOrWhiteSpace(WhiteboardName) ? null : WhiteboardName;

                    int convertedPageCount = 1;
                    // If the text does not parse, pageCount is left unassigned on NoteMeta, and
                    // the bad text stays until ClearFieldsAddWhiteboardPanel resets it to "1".
                    // Typed values are passed through without comparing them to MaxPage, so "150"
                    // is sent as 150.
                    if (Int32.TryParse(WhiteboardPageCount, out convertedPageCount))
                    {
                        // Example: "0" parses to 0, which is below 1, so the text box is rewritten
                        // to "1" and the request uses 1; "5" reaches the next branch and sends 5.
                        if(convertedPageCount < defaultWhiteboardPageCount)
                        {
                            //If the convertedPageCount is 0 or invalid number such as -1, set to default pagecount
                            WhiteboardPageCount = defaultWhiteboardPageCount.ToString();
                            noteMetaInfo.pageCount = defaultWhiteboardPageCount;
                        }else if(convertedPageCount != defaultWhiteboardPageCount)
                        {
                            //Set page count if page count has been modified
                            noteMetaInfo.pageCount = convertedPageCount;
                        }
                        else
                        {
                            //if page count is equal to default, do not assign WhiteboardPageCount value
                            noteMetaInfo.pageCount = convertedPageCount;
                        }                        
                    }

                    bool hasError = false;

                    AsyncResult<FileMeta> result = null;
                    // A null or empty RoomId routes the request to the meeting endpoint, which
                    // expects MeetingId to have been assigned through AssignId.
                    if (!string.IsNullOrEmpty(RoomId))//add wb to room
                    {
                        result = await _repository.ApiService.AddWhiteboardNoteToRoom(noteMetaInfo, RoomId.ToString());
                        // Failures are logged together with the exception, and reporting to the
                        // user is left to the callback.
                        if (result.HasError)
                        {
                            App.logger.Error("Failed to add whiteboard for Room");
                            App.logger.Error(result.Exception);
                            hasError = true;
                        }
                    }
                    else//add wb to meeting
                    {
                        result = await _repository.ApiService.AddWhiteboardNoteToMeeting(noteMetaInfo, MeetingId.ToString());
                        if (result.HasError)
                        {
                            App.logger.Error("Failed to add whiteboard for Meeting");
                            App.logger.Error(result.Exception);
                            hasError = true;
                        }
                    }

                    if (hasError)
                    {
                        if (_AddWhiteboardNotificationResultEvent != null)
                        {
                            _AddWhiteboardNotificationResultEvent.Invoke(false, null);
                        }
                    }
                    else
                    {
                        if (_AddWhiteboardNotificationResultEvent != null)
                        {
                            // result is non-null here, because both branches assign it before
                            // hasError is checked.
                            _AddWhiteboardNotificationResultEvent.Invoke(true, result.Result);
                        }
                    }
                   
                   // Runs after both success and failure, so the form reopens with its defaults;
                   // visibility is not changed here because it was collapsed at the start.
                   ClearFieldsAddWhiteboardPanel();
                }
                ));
            }
        }

        public ICommand CancelAddWhiteboardCommand
        {
            get
            {
                return cancelAddWhiteboardCommand ?? (cancelAddWhiteboardCommand = new RelayCommand(p =>
                {
                    AddWhiteboardVisibility = Visibility.Collapsed;
                    ClearFieldsAddWhiteboardPanel();
                }));
            }
        }

        public ICommand ShowWhiteboardDetailsCommand
        {
            get
            {
                return showWhiteboardDetailsCommand ?? (showWhiteboardDetailsCommand = new RelayCommand(p =>
                {
                    IsAddWhiteboardShowDetails = !IsAddWhiteboardShowDetails;
                }));
            }
        }
        

        public ICommand DecreasePageCountCommand
        {
            get
            {
                return decreasePageCountCommand ?? (decreasePageCountCommand = new RelayCommand(p =>
                {
                    // Steps down only while the parsed value is above 1, so this button never goes
                    // below one page; unparseable text is left as it is.
                    Int32 countter = 0;
                    if (Int32.TryParse(WhiteboardPageCount, out countter))
                    {
                        if (countter > defaultWhiteboardPageCount)
                        {
                            countter--;
                            WhiteboardPageCount = countter.ToString();
                        }
                    }
                }
                ));
            }
        }

        public ICommand IncreasePageCountCommand
        {
            get
            {
                return increasePageCountCommand ?? (increasePageCountCommand = new RelayCommand(p =>
                {
                    Int32 countter = 0;
                    if (Int32.TryParse(WhiteboardPageCount, out countter))
                    {
                        // Stops at MaxPage (100); this bound applies to the button only, not to
                        // text typed directly into the field.
                        if (countter < MaxPage)
                        {
                            countter++;
                            WhiteboardPageCount = countter.ToString();
                        }
                    }
                }
                ));
            }
        }
        #endregion

        #region Methods        

        /// <summary>
        /// Stores both ids; when the whiteboard is added, a non-empty roomId takes precedence over
        /// meetingId.
        /// </summary>
        internal void AssignId(string meetingId, string roomId)
        {
            MeetingId = meetingId;
            RoomId = roomId;
        }

        /// <summary>
        /// Restores the defaults: an empty name, one page and the details section collapsed.
        /// AddWhiteboardVisibility is left unchanged.
        /// </summary>
        internal void ClearFieldsAddWhiteboardPanel()
        {
            WhiteboardName = string.Empty;
            WhiteboardPageCount = "1";
            IsAddWhiteboardShowDetails = false;
        }

        #endregion


        #region Private Members

        //upper limit for the whiteboard page count
        private const int MaxPage = 100;

        //show details, false if not toggled
        private bool isAddWhiteboardShowDetails = false;

        //whiteboard name
        private string whiteboardName;

        //total of whiteboard pages to be created in a meeting
        private int defaultWhiteboardPageCount = 1;
        /// <summary>
        /// Kept as text because the field is edited as a string and parsed when used;
        /// defaultWhiteboardPageCount is the numeric floor it is compared against.
        /// </summary>
        private string whiteboardPageCount = "1";

        //add whiteboard command
        private RelayCommand addWhiteboardCommand;
        //cancel add whiteboard command
        private RelayCommand cancelAddWhiteboardCommand;
        //show whiteboard details command
        private RelayCommand showWhiteboardDetailsCommand;
        //decrease page count command
        private RelayCommand decreasePageCountCommand;
        //increase page count command
        private RelayCommand increasePageCountCommand;

        //Toggle add whiteboard panel's visibility
        private Visibility addWhiteboardVisiblility = Visibility.Collapsed;

        #endregion
    }
}

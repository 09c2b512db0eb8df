/*
 * Drives one scripted meeting participant through a REST API session. It logs in through
 * TestLoginModel, joins a meeting through a TestMeetingModel, and then lets two timers send random
 * laser-pointer positions and stroke annotations through the model's MCClient. The expected order
 * is: construct, LoginAsync, one of the Do*Join methods, the Activate methods, the Deactivate
 * methods, then DoLogout. The state shared by the public methods and the timer handlers is
 * meetingModel, joinStatus and the two send flags. The handlers read them on timer threads at each
 * tick.
 */
using ProtoBuf.Message;
using System;
using System.Collections.Generic;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.MeetingController.Helper;
using MelviNor.Client.RestApiClient;
using NoteItem = ProtoBuf.Message.NoteItem;

namespace MelviNor.Client.Desktop.Application.TestClient
{
    public class TestClient
    {
        private TestLoginModel loginModel;
        private TestMeetingModel meetingModel;
        /// <summary>
        /// Set true only when Logout returns no error; nothing in this class resets it to false.
        /// </summary>
        public bool logoffOk = false;
        private System.Timers.Timer laserPointerjobTimer;
        private System.Timers.Timer annotationjobTimer;
        /// <summary>
        /// Result of the latest join. TryLeave calls LeaveMeeting only when this is JoinSuccess,
        /// and then resets it.
        /// </summary>
        public JoinStatus joinStatus = JoinStatus.UnknownJoinStatus;
        public bool sendLaserpointer;
        /// <summary>
        /// Gates the annotation ticks. ActivateAnnotationJobTimer does not set this, so ticks send
        /// nothing until a caller sets this field to true.
        /// </summary>
        public bool sendAnnotation;
        private System.Random r = new System.Random();

        private LocalConfig LocalConfig;
        private IAPIService apiService;
        
        public string Username = string.Empty;
        private string password = string.Empty;
        private int annotationSent = 0;
        private int limitAnnotation = 1000;

        public TestClient(string server, string username, string password)
        {
            // Setup Local Config.
            LocalConfig = new LocalConfig();

            // API Service setup
            apiService = RestApiHelper.NewRestApi(LocalConfig.UserAgent, LocalConfig);
            // TestLoginModel passes this server name to Login, so it must be set before
            // LoginAsync.
            apiService.ServerName = server;

            loginModel = new TestLoginModel(apiService);

            this.Username = username;
            this.password = password;

            // The laser pointer ticks every 200 ms and annotation every 500 ms. Neither timer runs
            // until its Activate method is called.
            laserPointerjobTimer = new System.Timers.Timer();
            laserPointerjobTimer.Interval = 200; // in miliseconds
            laserPointerjobTimer.Elapsed += new System.Timers.ElapsedEventHandler(jobTimer_Elapsed);
            laserPointerjobTimer.Stop();
            laserPointerjobTimer.Enabled = false;

            annotationjobTimer = new System.Timers.Timer();
            annotationjobTimer.Interval = 500; // in miliseconds                        
            annotationjobTimer.Elapsed += new System.Timers.ElapsedEventHandler(annotationjobTimer_Elapsed);
            annotationjobTimer.Stop();
            annotationjobTimer.Enabled = false;
        }

        public async System.Threading.Tasks.Task<bool> LoginAsync()
        {
            // Device type and credential type are passed as null.
            bool loginOk = await loginModel.Login(this.Username, this.password, null, null);
            return loginOk;
        }

        public async System.Threading.Tasks.Task DoLogout()
        {
            // Any joined meeting is left before the session is logged out.
            TryLeave();
            var logoffResult = await apiService.Logout();

            if (!logoffResult.HasError)
            {
                logoffOk = true;
            }
        }

        public async System.Threading.Tasks.Task DoJoin(Guid meetingId)
        {
            TryLeave();
            // Each join first leaves the previous meeting, then replaces the model with a fresh
            // one on the same API service. The timer handlers pick up the new model on their next
            // tick.
            this.meetingModel = new TestMeetingModel(apiService);

            this.joinStatus = await meetingModel.JoinMeeting(meetingId);
        }

        public async System.Threading.Tasks.Task DoJoinGuest(string email, string accessCode)
        {
            TryLeave();
            this.meetingModel = new TestMeetingModel(apiService);

            this.joinStatus = await meetingModel.JoinMeetingGuest(email, accessCode);
        }

        public async System.Threading.Tasks.Task DoJoinKeyGuest(string guestName, string meetingKey)
        {
            TryLeave();
            this.meetingModel = new TestMeetingModel(apiService);

            this.joinStatus = await meetingModel.JoinMeetingKeyGuest(guestName, meetingKey);
        }

        public void TryLeave()
        {
            // LeaveMeeting is called only after a successful join. The model is dropped in every
            // case, so a failed join still clears it.
            if (meetingModel != null && joinStatus == JoinStatus.JoinSuccess)
            {
                meetingModel.LeaveMeeting();
                joinStatus = JoinStatus.UnknownJoinStatus;
            }
            if (meetingModel != null)
            {
                meetingModel = null;
            }
        }

        public void ActivateLaserPointerJobTimer()
        {
            // Starting the timer alone is not enough, because jobTimer_Elapsed places the pointer
            // only while this flag is true.
            this.sendLaserpointer = true;
            laserPointerjobTimer.Start();
        }

        public void ActivateAnnotationJobTimer()
        {
            annotationjobTimer.Start();
        }

        public void DectivateAnnotationJobTimer()
        {
            // stop timer
            annotationjobTimer.Stop();
            // Only clears the flag; unlike the laser pointer, no stop message is sent for
            // annotations.
            if (meetingModel != null && sendAnnotation == true)
            {
                sendAnnotation = false;
            }
        }

        public void DectivateLaserPointerJobTimer()
        {
            laserPointerjobTimer.Stop();
            // A single stop message is sent, and only if the pointer had been activated. The call
            // is not awaited.
            if (meetingModel != null && sendLaserpointer == true)
            {                
                // Without any shared file, fresh random ids are used. Otherwise the first file and
                // its first page are used.
                Guid fId = Guid.NewGuid();
                Guid pId = Guid.NewGuid();
                if (meetingModel.Files != null && meetingModel.Files.Count > 0)
                {
                    fId = meetingModel.Files[0].FileGuid;
                    pId = meetingModel.Files[0].Pages[0].PageGuid;
                }
                meetingModel.MCClient.StopLaserPointerAsync(fId, pId);
                sendLaserpointer = false;
            }
        }

        public void BringBackTopMost10NoteItems()
        {
            if (this.meetingModel != null)
            {
                Guid fId = Guid.NewGuid();
                Guid pId = Guid.NewGuid();
                int noteItemsSize = 0;
                if (meetingModel.Files != null && meetingModel.Files.Count > 0)
                {
                    fId = meetingModel.Files[0].FileGuid;
                    pId = meetingModel.Files[0].Pages[0].PageGuid;
                    // ShareNotes is checked for null and emptiness and NoteItems for null here; an
                    // empty Pages list throws instead of being skipped.
                    if (meetingModel.Files[0].ShareNotes != null &&
                        meetingModel.Files[0].ShareNotes.Count > 0 &&
                        meetingModel.Files[0].ShareNotes[0] != null &&
                        meetingModel.Files[0].ShareNotes[0].Pages[0] != null &&
                        meetingModel.Files[0].ShareNotes[0].Pages[0].NoteItems != null)
                    {
                        noteItemsSize = meetingModel.Files[0].ShareNotes[0].Pages[0].NoteItems.Count;
                    }
                }

                // Worked example: with 25 items, i = 0 picks index 15 and i = 9 picks index 24.
                // The last ten items therefore get z-indices 0 to 9 in list order. With ten or
                // fewer items, nothing is sent.
                if (noteItemsSize > 10)
                {
                    // re-set the zETA for the top 10 elements.
                    List<NoteOperation> ops = new List<NoteOperation>();
                    int zize = 0;
                    for (int i = 0; i < 10; i++)
                    {
                        // Assumes each of these last ten items is a ToStroke; any other type
                        // throws on the cast.
                        ToStroke stokeToModify = (ToStroke)meetingModel.Files[0].ShareNotes[0].Pages[0].NoteItems[(noteItemsSize - (10 - i))];

                        NoteOperation op = new NoteOperation();
                        op.NoteItem = stokeToModify.ToProtoBufNoteItem();
                        op.Type = NoteOperation.OperationType.MoveZIndex;
                        op.ZIndex = zize;
                        ops.Add(op);
                        zize = zize + 1;
                    }
                    this.meetingModel.MCClient.UpdateNotePageItems(fId, pId, ops, null, false);
                }
            }
        }

        private void annotationjobTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (this.meetingModel != null)
            {
                // Same target choice as the other handlers: the first file's first page, or new
                // random ids on each tick when there are no files.
                Guid fId = Guid.NewGuid();
                Guid pId = Guid.NewGuid();
                if (meetingModel.Files != null && meetingModel.Files.Count > 0)
                {
                    fId = meetingModel.Files[0].FileGuid;
                    pId = meetingModel.Files[0].Pages[0].PageGuid;
                }
                // The check is <=, so strokes go out while the counter is 0 through 1000, which
                // gives 1001 strokes in total.
                if (sendAnnotation == true && annotationSent <= limitAnnotation)
                {
                    annotationSent++;

                    // The start point falls in 0–1079 by 0–959, because Random.Next excludes its
                    // upper bound.
                    int x = this.r.Next(0, 1080);
                    int y = this.r.Next(0, 960);

                    List<NoteOperation> ops = new List<NoteOperation>();
                    NoteOperation op = new NoteOperation();
                    op.Type = NoteOperation.OperationType.Insert;

                    op.NoteItem = new NoteItem();
                    op.NoteItem.Id = DataConvertHelper.ToProtoGuid(Guid.NewGuid());
                    op.NoteItem.Height = 1;
                    op.NoteItem.Width = 1;
                    op.NoteItem.Creator = DataConvertHelper.ToProtoGuid(meetingModel.Self.ParticipantId);
                    op.NoteItem.LastAuthor = DataConvertHelper.ToProtoGuid(meetingModel.Self.ParticipantId);
                    op.NoteItem.NoteStroke = new NoteStrokeItem();
                    // The stroke uses a 10 by 10 opaque blue pen. Width and height of the note
                    // item itself are set to 1.
                    System.Windows.Ink.DrawingAttributes att = new System.Windows.Ink.DrawingAttributes();
                    att.Color = System.Windows.Media.Color.FromArgb(255, 0, 0, 255);
                    att.Height = 10;
                    att.Width = 10;
                    op.NoteItem.NoteStroke.DrawingAttributes = att.ToProtoBufDrawingAttributes();

                    // Adds the 70 points of a short diagonal that begins at (x, y).
                    foreach (System.Windows.Point p in CreateListOfPoints(x, y))
                    {
                        NoteStylusPoint nsp = new NoteStylusPoint();
                        nsp.X = p.X;
                        nsp.Y = p.Y;
                        nsp.PressureFactor = 1;
                        op.NoteItem.NoteStroke.StylusPoints.Add(nsp);
                    }

                    // Position repeats the start point, while the stylus points carry absolute
                    // coordinates.
                    op.NoteItem.Position = new TOPoint() { X = x, Y = y };
                    op.NoteItem.Type = NoteItem.NoteItemType.Stroke;
                    op.ZIndex = 0;
                    ops.Add(op);
                    this.meetingModel.MCClient.UpdateNotePageItems(fId, pId, ops, null, false);
                }
                else
                {
                    // Once past the limit, this message prints on every tick for as long as the
                    // timer runs.
                    if (annotationSent > limitAnnotation)
                    {
                        System.Console.WriteLine("Annotation limit reached.");
                    }
                }
            }
        }

        /// <summary>
        /// Builds a 45-degree line of 70 points: the start point plus 69 unit steps in both x and
        /// y. Each axis turns back toward zero if going forward would pass 1080 or 960.
        /// </summary>
        private List<System.Windows.Point> CreateListOfPoints(int x, int y)
        {
            List<System.Windows.Point> pointList = new List<System.Windows.Point>();
            bool xSumValid = true;
            // Example: x = 1050 gives 1120 > 1080, so x steps down to 981. x = 1010 gives exactly
            // 1080, which is allowed, so x steps up to 1079.
            if (x + 70 > 1080)
            {
                xSumValid = false;
            }
            bool ySumValid = true;
            if (y + 70 > 960) {
                ySumValid = false;
            }
         
            int acum_x = x;
            int acum_y = y;
            pointList.Add(new System.Windows.Point(acum_x, acum_y));
            for (int i = 0; i < 69; i++)
            {
                if(xSumValid)
                {
                    acum_x++;
                }
                else
                {
                    acum_x--;
                }
                
                if(ySumValid) {
                    acum_y++;
                }
                else
                {
                    acum_y--;
                }
                pointList.Add(new System.Windows.Point(acum_x, acum_y));
            }
            return pointList;
        }

/// <summary>
/// Laser-pointer tick: while sendLaserpointer is true, places the pointer at a random point in
/// 0–1079 by 0–959 on the first file's first page. Without files, new random ids are used. The call
/// is not awaited.
/// </summary>
private void jobTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (this.meetingModel != null)
            {
                Guid fId = Guid.NewGuid();
                Guid pId = Guid.NewGuid();
                if (meetingModel.Files != null && meetingModel.Files.Count > 0)
                {
                    fId = meetingModel.Files[0].FileGuid;
                    pId = meetingModel.Files[0].Pages[0].PageGuid;
                }

                if (sendLaserpointer)
                {                    
                    int x = this.r.Next(0, 1080);
                    int y = this.r.Next(0, 960);
                    this.meetingModel.MCClient.PlaceLaserPointerAsync(new System.Windows.Point() { X = x, Y = y }, fId, pId);                    
                }
            }
        }
    }
}

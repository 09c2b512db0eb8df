// Stand-in for the meeting service's REST API, which cannot be had: a small in-memory
// HttpListener server on 127.0.0.1, written from the client's side (RESTAPIService of part 009).
// It serves the calls of sign-in (with each user's activation steps), user, device registration,
// meeting (with its participants and files), meeting controller reservation, configuration and
// library file jobs, with request and response bodies shaped as the client's MetaData classes,
// and keeps what it is sent. It starts the meeting controller stand-in and tells it the sessions'
// users and each reserved meeting, its participants and files, as they change, and takes the
// upload tokens that it hands out.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Utilities;
using MeetingFile = ProtoBuf.Message.MeetingFile;

namespace RestApiServer
{
    public class RestApiServer : IDisposable
    {
        private class User
        {
            public string Id, Name, Password, EMail, FirstName, LastName, RegistrationKey;

            /// <summary>
            /// The activation steps the user has still to take, in the order sign-in reports them.
            /// </summary>
            public List<string> Causes;
        }

        private const string LicenseAgreementRequired = "licenseAgreementRequired";
        private const string PasswordUpdateRequired = "passwordUpdateRequired";
        private const string DeviceRegistrationRequired = "deviceRegistrationRequired";
        private const string SelfAllowedDeviceRegistrationRequired = "selfAllowedDeviceRegistrationRequired";

        private class Session
        {
            public string UserId;
            public DateTime Expires;
            public string Upload;
        }

        private class StoredFile
        {
            public string OwnerId;
            public FileMeta Meta;
            public byte[] Bytes;
        }

        private class FormPart
        {
            public string FileName;
            public byte[] Content;
        }

        private class Request
        {
            public HttpListenerContext Context;
            public string Method;
            public string[] Path;
            public User User;

            public string Query(string name)
            {
                return Context.Request.QueryString[name];
            }
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly TimeSpan sessionLifetime;
        private readonly object sync = new object();
        private readonly List<User> users = new List<User>();
        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        // The meeting controller's upload tokens, told under its own lock (so not under sync).
        private readonly ConcurrentDictionary<string, Session> tokens = new ConcurrentDictionary<string, Session>();
        private readonly Dictionary<string, MeetingMeta> meetings = new Dictionary<string, MeetingMeta>();
        private readonly Dictionary<string, StoredFile> files = new Dictionary<string, StoredFile>();
        private readonly Dictionary<string, Guid> encryptionKeys = new Dictionary<string, Guid>();

        public int Port { get; private set; }

        /// <summary>
        /// The server's configuration values, by category and key (GET configurations); a category
        /// with no value is unknown to the server. Starts with the plainest working values.
        /// </summary>
        public List<ServerConfigurationMeta> Configurations { get; private set; }

        /// <summary>
        /// The file extensions the server takes for upload, each with its category (Document,
        /// Video, Image or another) (GET configurations/filetypes).
        /// </summary>
        public List<UploadFileTypeMeta> FileTypes { get; private set; }

        /// <summary>
        /// The meeting controller that a reservation names (see StartMeetingController); while
        /// none runs, a reservation is refused as not ready yet (406).
        /// </summary>
        public MeetingControllerServer.MeetingControllerServer MeetingController { get; private set; }

        /// <summary>
        /// Told of a device registration key made for a user (user name, key), as an administrator
        /// hands it out or the service mails it.
        /// </summary>
        public Action<string, string> RegistrationKeySent { get; set; }

        /// <summary>
        /// What the client takes as its ServerName to reach this server.
        /// </summary>
        public string ServerName
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        /// <param name="port">0 picks a free port</param>
        /// <param name="sessionLifetime">how long a session is accepted after sign-in</param>
        public RestApiServer(int port, TimeSpan sessionLifetime)
        {
            if (port == 0)
            {
                var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            this.sessionLifetime = sessionLifetime;
            listener.Prefixes.Add(ServerName + "/api/");
            Configurations = new List<ServerConfigurationMeta>
            {
                // English; the library kept until its owner deletes it; chat on; the meeting
                // controller reached over TCP; one client per user; no multimedia conference.
                // The client takes its own defaults for every other key.
                NewConfiguration("CTG_PUBLIC", "LANGUAGES", "en-US"),
                NewConfiguration("CTG_DEFAULT", "MEETING_DATA_STORAGE_RULE", "Manual"),
                NewConfiguration("CTG_DEFAULT", "UPLOAD_FILESIZE_LIMIT", "104857600"),
                NewConfiguration("CTG_DEFAULT", "CHAT_ENABLE", "true"),
                NewConfiguration("CTG_TOC", "MC_CONNECTION_TYPE_WIN", "TCP"),
                NewConfiguration("CTG_MEETING", "MAX_CLIENT_PER_USER", "1"),
                NewConfiguration("CTG_CONFERENCE_CONFIG", "MULTIMEDIA_CONFERENCE_TYPE", "")
            };
            FileTypes = new List<UploadFileTypeMeta>
            {
                new UploadFileTypeMeta { extension = "pdf", extensionCategory = "Document" },
                new UploadFileTypeMeta { extension = "png", extensionCategory = "Image" },
                new UploadFileTypeMeta { extension = "jpg", extensionCategory = "Image" },
                new UploadFileTypeMeta { extension = "mp4", extensionCategory = "Video" }
            };
        }

        /// <summary>
        /// Sets a configuration value, replacing the one stored under the same category and key.
        /// </summary>
        public void Configure(string categoryId, string key, string value)
        {
            lock (sync)
            {
                Configurations.RemoveAll(c => c.CategoryID == categoryId && c.Key == key);
                Configurations.Add(NewConfiguration(categoryId, key, value));
            }
        }

        private static ServerConfigurationMeta NewConfiguration(string categoryId, string key, string value)
        {
            return new ServerConfigurationMeta { CategoryID = categoryId, Key = key, Value = value, Description = "" };
        }

        /// <summary>
        /// Registers a user who can sign in, with the activation steps still required of the user
        /// (licenseAgreementRequired, passwordUpdateRequired, deviceRegistrationRequired: the
        /// administrator's key is made at once, selfAllowedDeviceRegistrationRequired: the user asks
        /// for a key); returns the user's ID.
        /// </summary>
        public string AddUser(string name, string password, string email, params string[] causes)
        {
            var user = new User { Id = Guid.NewGuid().ToString(), Name = name, Password = password, EMail = email, FirstName = name, LastName = "", Causes = causes.ToList() };
            lock (sync)
            {
                users.Add(user);
                if (user.Causes.Contains(DeviceRegistrationRequired))
                    SendRegistrationKey(user);
            }
            return user.Id;
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    ThreadPool.QueueUserWorkItem(_ => Handle(context));
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Starts the meeting controller stand-in on 127.0.0.1 (port 0 picks a free one).
        /// </summary>
        public void StartMeetingController(int port, TextWriter log = null)
        {
            MeetingController = new MeetingControllerServer.MeetingControllerServer(port) { Log = log ?? TextWriter.Null };
            MeetingController.TokenGiven = (token, userId, meetingId) => tokens[token.ToString()] =
                new Session { UserId = userId.ToString(), Expires = DateTime.MaxValue, Upload = "POST meetings/" + meetingId + "/files" };
            MeetingController.Start();
        }

        public void Dispose()
        {
            listener.Close();
            MeetingController?.Dispose();
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                var request = new Request
                {
                    Context = context,
                    Method = context.Request.HttpMethod,
                    Path = context.Request.Url.AbsolutePath.Substring("/api/".Length).TrimEnd('/').Split('/')
                };
                lock (sync)
                    Route(request);
            }
            catch (SerializationException)
            {
                Send(context, HttpStatusCode.BadRequest, new ErrorCauseMeta { Cause = "InvalidBody" }.ToJSON());
            }
            catch (Exception e)
            {
                Send(context, HttpStatusCode.InternalServerError, e.Message);
            }
        }

        private void Route(Request r)
        {
            string[] p = r.Path;
            if (r.Method == "GET" && p[0] == "version")
            {
                Send(r.Context, HttpStatusCode.OK, new VersionMeta { Version = "1.0", ProtocolVersion = "1" }.ToJSON());
                return;
            }
            if (r.Method == "POST" && p[0] == "sessions" && p.Length == 1)
            {
                SignIn(r);
                return;
            }
            r.User = Authorize(r.Context.Request.Headers["Authorization"], r.Method + " " + string.Join("/", p));
            if (r.User == null)
            {
                Send(r.Context, HttpStatusCode.Unauthorized, "");
                return;
            }
            switch (p[0])
            {
                case "sessions":
                    if (r.Method == "DELETE" && p.Length == 2 && sessions.Remove(p[1]))
                        Send(r.Context, HttpStatusCode.OK, "");
                    else
                        Send(r.Context, HttpStatusCode.NotFound, "");
                    return;
                case "users":
                    Users(r);
                    return;
                case "meetings":
                    Meetings(r);
                    return;
                case "files":
                    Files(r);
                    return;
                case "meetingcontrollers":
                    ReserveMeetingController(r);
                    return;
                case "configurations":
                    Configuration(r);
                    return;
                case "devices":
                    Devices(r);
                    return;
            }
            Send(r.Context, HttpStatusCode.NotFound, "");
        }

        #region Sign-in and users

        /// <summary>
        /// A password sign-in opens a session, activated when the user has no activation step left;
        /// a wrong user or password is refused with 401.
        /// </summary>
        private void SignIn(Request r)
        {
            var login = Read<LoginRequestMeta>(r);
            User user = users.FirstOrDefault(u => u.Name == login.UserName && u.Password == login.Password);
            if (user == null)
            {
                Send(r.Context, HttpStatusCode.Unauthorized, "");
                return;
            }
            string sessionId = Guid.NewGuid().ToString("N");
            sessions[sessionId] = new Session { UserId = user.Id, Expires = DateTime.UtcNow + sessionLifetime };
            MeetingController?.AddUser(new Guid(sessionId), new Guid(user.Id), user.FirstName);
            var response = new LoginResponseMeta
            {
                UserId = user.Id,
                SessionID = sessionId,
                ActivationStatus = new ActivationStatusMeta { Activated = user.Causes.Count == 0, Causes = new List<string>(user.Causes) }
            };
            Send(r.Context, HttpStatusCode.OK, response.ToJSON());
        }

        /// <summary>
        /// The user of a "MelviNor &lt;session&gt;" header whose session has not expired, or of a
        /// meeting controller's token for the upload (request) it is for.
        /// </summary>
        private User Authorize(string header, string request)
        {
            const string scheme = "MelviNor ";
            Session session;
            if (header == null || !header.StartsWith(scheme) || (!sessions.TryGetValue(header.Substring(scheme.Length), out session)
                && !tokens.TryGetValue(header.Substring(scheme.Length), out session)) || (session.Upload ?? request) != request)
                return null;
            if (session.Expires < DateTime.UtcNow)
            {
                sessions.Remove(header.Substring(scheme.Length));
                return null;
            }
            return users.First(u => u.Id == session.UserId);
        }

        private void Users(Request r)
        {
            string[] p = r.Path;
            User user = p.Length > 1 ? users.FirstOrDefault(u => u.Id == p[1]) : null;
            if (user == null)
            {
                Send(r.Context, HttpStatusCode.NotFound, "");
            }
            else if (r.Method == "GET" && p.Length == 2)
            {
                var meta = new UserMeta { UserID = user.Id, FirstName = user.FirstName, LastName = user.LastName, DisplayName = user.Name, EMail = user.EMail };
                Send(r.Context, HttpStatusCode.OK, meta.ToJSON());
            }
            else if (r.Method == "PUT" && p.Length == 3 && p[2] == "password")
            {
                var change = Read<ChangePasswordMeta>(r);
                if (user != r.User)
                    Send(r.Context, HttpStatusCode.Forbidden, "");
                else if (change.OldPassword != user.Password || string.IsNullOrEmpty(change.NewPassword))
                    SendCause(r, HttpStatusCode.BadRequest, "WrongPassword");
                else
                {
                    user.Password = change.NewPassword;
                    user.Causes.Remove(PasswordUpdateRequired);
                    Send(r.Context, HttpStatusCode.OK, "");
                }
            }
            else if (r.Method == "PUT" && p.Length == 3 && p[2] == "serviceAgreementAccepted" && user == r.User)
            {
                user.Causes.Remove(LicenseAgreementRequired);
                Send(r.Context, HttpStatusCode.OK, "");
            }
            else
            {
                Send(r.Context, HttpStatusCode.NotFound, "");
            }
        }

        /// <summary>
        /// POST devices/registrationKey mails the signed-in user a new key, when the user may
        /// register a device without an administrator (else 406); POST devices/registration
        /// registers the device with the user's key, which ends the device registration step (a
        /// wrong key: 400).
        /// </summary>
        private void Devices(Request r)
        {
            string[] p = r.Path;
            if (r.Method == "POST" && p.Length == 2 && p[1] == "registrationKey")
            {
                if (!r.User.Causes.Contains(SelfAllowedDeviceRegistrationRequired))
                {
                    Send(r.Context, HttpStatusCode.NotAcceptable, "");
                    return;
                }
                SendRegistrationKey(r.User);
                Send(r.Context, HttpStatusCode.OK, "");
            }
            else if (r.Method == "POST" && p.Length == 2 && p[1] == "registration")
            {
                var registration = Read<DeviceRegistrationMeta>(r);
                if (r.User.RegistrationKey == null || registration.RegistrationKey != r.User.RegistrationKey)
                {
                    SendCause(r, HttpStatusCode.BadRequest, "InvalidKey");
                    return;
                }
                r.User.RegistrationKey = null;
                r.User.Causes.Remove(DeviceRegistrationRequired);
                r.User.Causes.Remove(SelfAllowedDeviceRegistrationRequired);
                Send(r.Context, HttpStatusCode.OK, "");
            }
            else
            {
                Send(r.Context, HttpStatusCode.NotFound, "");
            }
        }

        private void SendRegistrationKey(User user)
        {
            user.RegistrationKey = Guid.NewGuid().ToString("N").Substring(0, 8);
            RegistrationKeySent?.Invoke(user.Name, user.RegistrationKey);
        }

        #endregion

        #region Meetings

        private void Meetings(Request r)
        {
            string[] p = r.Path;
            if (p.Length == 1 && r.Method == "POST")
            {
                CreateMeeting(r);
                return;
            }
            if (ListOrCount(r, FindMeetings(r), m => m.StartTime, r.Query("ascending") != "False"))
                return;
            MeetingMeta meeting;
            if (!meetings.TryGetValue(p.Length > 1 ? p[1] : "", out meeting) || !Attends(r.User, meeting))
            {
                Send(r.Context, HttpStatusCode.NotFound, "");
                return;
            }
            if (p.Length == 2 && r.Method == "GET")
            {
                Send(r.Context, HttpStatusCode.OK, meeting.ToJSON());
            }
            else if (p.Length == 2 && r.Method == "PATCH")
            {
                PatchMeeting(r, meeting);
            }
            else if (p.Length > 2 && p[2] == "files")
            {
                MeetingFiles(r, meeting);
            }
            else if (p.Length == 2 && r.Method == "DELETE")
            {
                if (meeting.OrganizerID != r.User.Id)
                {
                    Send(r.Context, HttpStatusCode.Forbidden, "");
                    return;
                }
                meetings.Remove(meeting.MeetingID);
                Send(r.Context, HttpStatusCode.OK, "");
            }
            else
            {
                Send(r.Context, HttpStatusCode.NotFound, "");
            }
        }

        private void CreateMeeting(Request r)
        {
            var meeting = Read<MeetingMeta>(r);
            if (!CheckMeeting(r, meeting))
                return;
            meeting.MeetingID = Guid.NewGuid().ToString();
            meeting.OrganizerID = r.User.Id;
            meeting.OrganizerFirstName = r.User.FirstName;
            meeting.OrganizerLastName = r.User.LastName;
            meeting.CreatorID = r.User.Id;
            meeting.Participants = meeting.Participants ?? new List<ParticipantMeta>();
            meeting.Files = meeting.Files ?? new List<FileMeta>();
            meeting.ReferenceFiles = meeting.ReferenceFiles ?? new List<FileMeta>();
            meetings[meeting.MeetingID] = meeting;
            Send(r.Context, HttpStatusCode.OK, meeting.ToJSON());
        }

        /// <summary>
        /// A meeting needs a title and a period that ends after it starts; else 400 with the cause.
        /// </summary>
        private bool CheckMeeting(Request r, MeetingMeta meeting)
        {
            if (string.IsNullOrEmpty(meeting.Title))
                SendCause(r, HttpStatusCode.BadRequest, "TitleRequired");
            else if (meeting.StartTime == null || meeting.EndTime == null || meeting.EndTime.Value.ToUniversalTime() <= meeting.StartTime.Value.ToUniversalTime())
                SendCause(r, HttpStatusCode.BadRequest, "InvalidPeriod");
            else
                return true;
            return false;
        }

        /// <summary>
        /// Applies each field the patch changes; a field whose before value no longer matches the
        /// stored meeting makes the whole patch a 409.
        /// </summary>
        private void PatchMeeting(Request r, MeetingMeta meeting)
        {
            var patch = Read<MeetingPatchMeta>(r);
            MeetingMeta before = patch.Before, after = patch.After;
            var fields = new List<Func<MeetingMeta, object>>
            {
                m => m.Title, m => m.Description, m => m.Type, m => m.StartTime?.ToUniversalTime(), m => m.EndTime?.ToUniversalTime(), ParticipantIds
            };
            if (fields.Any(f => !Equals(f(before), f(after)) && !Equals(f(before), f(meeting))))
            {
                Send(r.Context, HttpStatusCode.Conflict, "");
                return;
            }
            MeetingMeta patched = (MeetingMeta)meeting.Clone();
            if (!Equals(before.Title, after.Title)) patched.Title = after.Title;
            if (!Equals(before.Description, after.Description)) patched.Description = after.Description;
            if (!Equals(before.Type, after.Type)) patched.Type = after.Type;
            if (!Equals(before.StartTime, after.StartTime)) patched.StartTime = after.StartTime;
            if (!Equals(before.EndTime, after.EndTime)) patched.EndTime = after.EndTime;
            bool participantsChanged = ParticipantIds(before) != ParticipantIds(after);
            if (participantsChanged) patched.Participants = after.Participants ?? new List<ParticipantMeta>();
            if (!CheckMeeting(r, patched))
                return;
            meetings[meeting.MeetingID] = patched;
            if (participantsChanged)
                TellParticipants(patched);
            Send(r.Context, HttpStatusCode.OK, patched.ToJSON());
        }

        private static string ParticipantIds(MeetingMeta meeting)
        {
            return string.Join(",", (meeting.Participants ?? new List<ParticipantMeta>()).Select(p => p.UserID).OrderBy(id => id));
        }

        /// <summary>
        /// POST meetings/{id}/files uploads a file into the meeting, PUT meetings/{id}/files/{fileId}
        /// attaches one of the user's files and DELETE detaches it; the meeting's clients are told.
        /// </summary>
        private void MeetingFiles(Request r, MeetingMeta meeting)
        {
            string[] p = r.Path;
            StoredFile stored;
            FileMeta file = null;
            if (p.Length == 3 && r.Method == "POST")
            {
                file = UploadFile(r);
                if (file == null)
                    return;
                meeting.Files.Add(file);
            }
            else if (p.Length == 4 && r.Method == "PUT" && files.TryGetValue(p[3], out stored) && stored.OwnerId == r.User.Id)
            {
                file = stored.Meta;
                if (!meeting.Files.Any(f => f.FileID == file.FileID))
                    meeting.Files.Add(file);
            }
            else if (p.Length == 4 && r.Method == "DELETE" && meeting.Files.RemoveAll(f => f.FileID == p[3]) > 0)
            {
                TellFiles(meeting);
                Send(r.Context, HttpStatusCode.OK, "");
                return;
            }
            if (file == null)
            {
                Send(r.Context, HttpStatusCode.NotFound, "");
                return;
            }
            Send(r.Context, HttpStatusCode.OK, file.ToJSON());
            TellFiles(meeting);
        }

        private static bool Attends(User user, MeetingMeta meeting)
        {
            return meeting.OrganizerID == user.Id || meeting.Participants.Any(p => p.UserID == user.Id);
        }

        /// <summary>
        /// The signed-in user's meetings matching the query text and overlapping the time window
        /// (start and end are ticks of UTC times).
        /// </summary>
        private List<MeetingMeta> FindMeetings(Request r)
        {
            string query = r.Query("query");
            DateTime start = r.Query("start") == null ? DateTime.MinValue : new DateTime(long.Parse(r.Query("start")), DateTimeKind.Utc);
            DateTime end = r.Query("end") == null ? DateTime.MaxValue : new DateTime(long.Parse(r.Query("end")), DateTimeKind.Utc);
            return meetings.Values.Where(m => Attends(r.User, m)
                && (query == null || m.Title.IndexOf(query, StringComparison.CurrentCultureIgnoreCase) >= 0)
                && m.EndTime.Value.ToUniversalTime() >= start && m.StartTime.Value.ToUniversalTime() <= end).ToList();
        }

        /// <summary>
        /// Answers a GET of a whole collection with the ordered page asked for (pageNumber,
        /// pageSize) and a GET of "count" with the count; false for any other request.
        /// </summary>
        private static bool ListOrCount<T, TKey>(Request r, List<T> found, Func<T, TKey> orderKey, bool ascending)
        {
            if (r.Method == "GET" && r.Path.Length == 1)
            {
                int pageNumber = int.Parse(r.Query("pageNumber") ?? "1");
                int pageSize = int.Parse(r.Query("pageSize") ?? "20");
                var ordered = ascending ? found.OrderBy(orderKey) : found.OrderByDescending(orderKey);
                Send(r.Context, HttpStatusCode.OK, ordered.Skip((pageNumber - 1) * pageSize).Take(pageSize).ToList().ToJSON());
                return true;
            }
            if (r.Method == "GET" && r.Path.Length == 2 && r.Path[1] == "count")
            {
                Send(r.Context, HttpStatusCode.OK, new CountMeta { TotalCount = found.Count }.ToJSON());
                return true;
            }
            return false;
        }

        #endregion

        #region Meeting controller

        /// <summary>
        /// GET meetingcontrollers/{meetingId}: the meeting controller of a meeting the user attends,
        /// with the meeting's encryption key (made on the first reservation and kept after it).
        /// </summary>
        private void ReserveMeetingController(Request r)
        {
            MeetingMeta meeting;
            if (r.Method != "GET" || r.Path.Length != 2 || !meetings.TryGetValue(r.Path[1], out meeting) || !Attends(r.User, meeting))
            {
                Send(r.Context, HttpStatusCode.NotFound, "");
                return;
            }
            if (MeetingController == null)
            {
                Send(r.Context, HttpStatusCode.NotAcceptable, "");
                return;
            }
            Guid key;
            if (!encryptionKeys.TryGetValue(meeting.MeetingID, out key))
            {
                key = Guid.NewGuid();
                encryptionKeys[meeting.MeetingID] = key;
                MeetingController.AddMeeting(new Guid(meeting.MeetingID), key, meeting.Title);
                TellParticipants(meeting);
                TellFiles(meeting);
            }
            var controller = new MeetingControllerMeta
            {
                Host = "127.0.0.1",
                Port = MeetingController.Port.ToString(),
                MeetingId = meeting.MeetingID,
                EncryptionKey = key.ToString(),
                ProxyUrl = ""
            };
            Send(r.Context, HttpStatusCode.OK, controller.ToJSON());
        }

        /// <summary>
        /// Tells the meeting controller a reserved meeting's participants (the organizer first).
        /// </summary>
        private void TellParticipants(MeetingMeta meeting)
        {
            if (!encryptionKeys.ContainsKey(meeting.MeetingID))
                return;
            var participants = new[] { new ParticipantMeta { UserID = meeting.OrganizerID, FirstName = meeting.OrganizerFirstName } }
                .Concat(meeting.Participants).Where(p => p.UserID != null).GroupBy(p => p.UserID).Select(g => g.First());
            MeetingController.SetParticipants(new Guid(meeting.MeetingID), participants.Select(p => new KeyValuePair<Guid, string>(new Guid(p.UserID),
                users.FirstOrDefault(u => u.Id == p.UserID)?.FirstName ?? p.DisplayName ?? p.FirstName)));
        }

        /// <summary>
        /// Tells the meeting controller a reserved meeting's files.
        /// </summary>
        private void TellFiles(MeetingMeta meeting)
        {
            if (!encryptionKeys.ContainsKey(meeting.MeetingID))
                return;
            MeetingController.SetFiles(new Guid(meeting.MeetingID), meeting.Files.Select(f => new MeetingFile
            {
                FileGuid = new Guid(f.FileID).GetBclGuid(),
                FileTitle = f.FileName,
                FileType = f.Type == "media" ? MeetingFile.MeetingFileType.Media : MeetingFile.MeetingFileType.Original,
                OriginalFile = f.Type == "media" ? null : new ProtoBuf.Message.MeetingOriginalFile { FileNameOriginal = f.FileName },
                MediaFile = f.Type == "media" ? new ProtoBuf.Message.MeetingMediaFile() : null,
                OwnerUserId = new Guid(f.OwnerId).GetBclGuid(),
                OwnerFirstName = f.OwnerFirstName,
                FileSize = (int)f.FileSize,
            }));
        }

        #endregion

        #region Configuration

        /// <summary>
        /// GET configurations/filetypes: the supported file types. GET configurations?categoryId=:
        /// the category's values, only those of the keys asked for when "keys" names some (joined
        /// with '+', which the query reads as a space); 404 for a category the server lacks.
        /// </summary>
        private void Configuration(Request r)
        {
            if (r.Method == "GET" && r.Path.Length == 2 && r.Path[1] == "filetypes")
            {
                Send(r.Context, HttpStatusCode.OK, FileTypes.ToJSON());
                return;
            }
            string[] keys = (r.Query("keys") ?? "").Split(new[] { ' ', '+' }, StringSplitOptions.RemoveEmptyEntries);
            List<ServerConfigurationMeta> category = Configurations.Where(c => c.CategoryID == r.Query("categoryId")).ToList();
            if (r.Method != "GET" || r.Path.Length != 1 || category.Count == 0)
            {
                Send(r.Context, HttpStatusCode.NotFound, "");
                return;
            }
            Send(r.Context, HttpStatusCode.OK, category.Where(c => keys.Length == 0 || keys.Contains(c.Key)).ToList().ToJSON());
        }

        #endregion

        #region Files

        private void Files(Request r)
        {
            string[] p = r.Path;
            if (p.Length == 1 && r.Method == "POST")
            {
                FileMeta uploaded = UploadFile(r);
                if (uploaded != null)
                    Send(r.Context, HttpStatusCode.OK, uploaded.ToJSON());
                return;
            }
            if (ListOrCount(r, FindFiles(r), f => f.Date, r.Query("ascending") == "True"))
                return;
            StoredFile file;
            if (!files.TryGetValue(p.Length > 1 ? p[1] : "", out file) || file.OwnerId != r.User.Id)
            {
                Send(r.Context, HttpStatusCode.NotFound, "");
            }
            else if (p.Length == 2 && r.Method == "GET")
            {
                Send(r.Context, HttpStatusCode.OK, file.Meta.ToJSON());
            }
            else if (p.Length == 3 && p[2] == "bytes" && r.Method == "GET")
            {
                r.Context.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + file.Meta.FileName + "\"");
                Send(r.Context, HttpStatusCode.OK, file.Bytes, "application/octet-stream");
            }
            else
            {
                Send(r.Context, HttpStatusCode.NotFound, "");
            }
        }

        /// <summary>
        /// Keeps the "fileData" part of a multipart upload in the signed-in user's library, as a
        /// system document, a reference file or an original, as its "isSystemFile" and
        /// "isReferenceFile" parts tell, of the type its extension has in FileTypes (a video is
        /// media, any other a document; an extension not listed is refused with 415). Returns
        /// the kept file, or null when the upload was refused.
        /// </summary>
        private FileMeta UploadFile(Request r)
        {
            string contentType = r.Context.Request.ContentType ?? "";
            int boundaryAt = contentType.IndexOf("boundary=");
            if (boundaryAt < 0)
            {
                SendCause(r, HttpStatusCode.BadRequest, "NoFile");
                return null;
            }
            Dictionary<string, FormPart> parts = ReadParts(ReadBytes(r), contentType.Substring(boundaryAt + "boundary=".Length));
            FormPart file;
            if (!parts.TryGetValue("fileData", out file) || file.FileName == null)
            {
                SendCause(r, HttpStatusCode.BadRequest, "NoFile");
                return null;
            }
            UploadFileTypeMeta fileType = FileTypes.FirstOrDefault(t => string.Equals("." + t.extension, Path.GetExtension(file.FileName), StringComparison.OrdinalIgnoreCase));
            if (fileType == null)
            {
                Send(r.Context, HttpStatusCode.UnsupportedMediaType, "");
                return null;
            }
            byte[] bytes = file.Content;
            string fileId = Guid.NewGuid().ToString();
            var meta = new FileMeta
            {
                FileID = fileId,
                FileName = file.FileName,
                Date = DateTime.UtcNow,
                FileSize = bytes.Length,
                Category = IsTrue(parts, "isSystemFile") ? "systemoriginal" : IsTrue(parts, "isReferenceFile") ? "referencefile" : "original",
                Type = fileType.extensionCategory == "Video" ? "media" : "document",
                ConversionStatus = "ConversionComplete",
                OwnerId = r.User.Id,
                OwnerFirstName = r.User.FirstName,
                Uri = new Uri(string.Format("{0}/api/files/{1}/bytes", ServerName, fileId))
            };
            files[fileId] = new StoredFile { OwnerId = r.User.Id, Meta = meta, Bytes = bytes };
            return meta;
        }

        /// <summary>
        /// Splits the body at "\r\n--boundary" into its parts by name, each with its file name
        /// (null for a plain field) and content.
        /// </summary>
        private static Dictionary<string, FormPart> ReadParts(byte[] body, string boundary)
        {
            var parts = new Dictionary<string, FormPart>();
            byte[] delimiter = Encoding.ASCII.GetBytes("\r\n--" + boundary);
            byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            int at = IndexOf(body, delimiter, 0);
            while (at >= 0)
            {
                int partStart = at + delimiter.Length;
                int next = IndexOf(body, delimiter, partStart);
                int contentStart = IndexOf(body, headerEnd, partStart);
                if (contentStart < 0)
                    break;
                string headers = Encoding.UTF8.GetString(body, partStart, contentStart - partStart);
                string name = HeaderValue(headers, " name=\"");
                if (name != null)
                {
                    contentStart += headerEnd.Length;
                    int contentEnd = next < 0 ? body.Length : next;
                    parts[name] = new FormPart { FileName = HeaderValue(headers, "filename=\""), Content = body.Skip(contentStart).Take(contentEnd - contentStart).ToArray() };
                }
                at = next;
            }
            return parts;
        }

        private static string HeaderValue(string headers, string prefix)
        {
            int at = headers.IndexOf(prefix);
            if (at < 0)
                return null;
            at += prefix.Length;
            return headers.Substring(at, headers.IndexOf('"', at) - at);
        }

        private static bool IsTrue(Dictionary<string, FormPart> parts, string name)
        {
            FormPart part;
            return parts.TryGetValue(name, out part) && Encoding.UTF8.GetString(part.Content) == bool.TrueString;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// The stored categories of the filters among the client's file categories ("All" takes
        /// every file); any other category the client sends is a stored category's name.
        /// </summary>
        private static readonly Dictionary<string, string[]> CategoryFilters = new Dictionary<string, string[]>
        {
            { "OriginalOnly", new[] { "original", "copiedfile" } },
            { "NoteOnly", new[] { "notes" } },
            { "SystemOnly", new[] { "systemoriginal" } }
        };

        private List<FileMeta> FindFiles(Request r)
        {
            string query = r.Query("query");
            string category = r.Query("category");
            string[] categories = null;
            if (category != null && category != "All" && !CategoryFilters.TryGetValue(category, out categories))
                categories = new[] { category.ToLowerInvariant() };
            return files.Values.Where(f => f.OwnerId == r.User.Id
                && (query == null || f.Meta.FileName.IndexOf(query, StringComparison.CurrentCultureIgnoreCase) >= 0)
                && (categories == null || categories.Contains(f.Meta.Category))).Select(f => f.Meta).ToList();
        }

        #endregion

        private static byte[] ReadBytes(Request r)
        {
            using (var body = new MemoryStream())
            {
                r.Context.Request.InputStream.CopyTo(body);
                return body.ToArray();
            }
        }

        private static T Read<T>(Request r)
        {
            using (var body = new MemoryStream(ReadBytes(r)))
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(body);
        }

        private static void SendCause(Request r, HttpStatusCode status, string cause)
        {
            Send(r.Context, status, new ErrorCauseMeta { Cause = cause }.ToJSON());
        }

        private static void Send(HttpListenerContext context, HttpStatusCode status, string json)
        {
            Send(context, status, Encoding.UTF8.GetBytes(json), "application/json; charset=utf-8");
        }

        private static void Send(HttpListenerContext context, HttpStatusCode status, byte[] body, string contentType)
        {
            context.Response.StatusCode = (int)status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}

/*
 * Turns one text message into a typed message object: ParseMessage reads it line by line, picks
 * out known "Key: value" prefixes, and builds the matching QUATELIOMessageBase subclass. Lines
 * with no known prefix are collected as active-user entries, which are used only when the event is
 * ActiveUserList. A recognised Event value replaces any Guid, Auto_ec_result or ScreenSharingError
 * result. When nothing is recognised, the whole text is handed to QUATELIOMessageJSON, which tries
 * to read it as an SBUpdateVideo JSON document. Each message constructor sets EventType first and
 * reports parse failures through ValidateMessage rather than throwing, so callers must check that
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;

namespace MelviNor.Client.QUATELIOControl.Model
{
    /// <summary>
    /// Root of the JSON read by QUATELIOMessageJSON; the "update" member holds the upstream limits
    /// and video count.
    /// </summary>
    [DataContract]
    public class SBUpdateVideo
    {
        [DataMember(Name = "update")]
        public SBUpdateInfo uinfo;
    }

    [DataContract]
    public class SBUpdateInfo
    {
        [DataMember(Name = "upstream")]
        public SBUpStream upstream;

        /// <summary>
        /// EmitDefaultValue only affects writing. DataContractJsonSerializer does not run field
        /// initializers when reading, so a document without video_count yields 0 here, not 1.
        /// </summary>
        [DataMember(Name = "video_count", EmitDefaultValue = true)]
        public int vcount = 1;
    }

    [DataContract]
    public class SBUpStream
    {
        /// <summary>
        /// These defaults (2400000 bandwidth, 1920x1200, 7 fps) apply only to instances created
        /// with new; deserialized instances get 0 or null for members absent from the JSON.
        /// </summary>
        [DataMember(Name = "max_bandwidth", EmitDefaultValue = true)]
        public int maxbw = 2400000;

        [DataMember(Name = "max_video_size", EmitDefaultValue = true)]
        public string maxvsize = "1920x1200";

        [DataMember(Name = "max_framerate", EmitDefaultValue = true)]
        public int maxfps = 7;
    }

    public class QUATELIOMessageParser
    {
        /// <summary>
        /// Line prefixes include the colon and trailing space, so Substring(prefix.Length) leaves
        /// just the value; matching with StartsWith is case-sensitive.
        /// </summary>
        public static string EVENT = "Event: ";
        public static string CONFERENCE = "Conference: ";
        public static string CHANNEL = "Channel: ";
        public static string TALKINGSTATUS = "TalkingStatus: ";
        public static string REASON = "Reason: ";
        public static string PEERGUID = "Guid: ";
        public static string AUTO_EC_RESULT = "Auto_ec_result: ";
        public static string SCREEN_SHARING_ERROR = "ScreenSharingError: ";

        // EVENT Type
        public static string CONFBRIDGESTART = "ConfbridgeStart";
        /// <summary>
        /// These are compared against the Event value with Equals, so they must match exactly, case
        /// included.
        /// </summary>
        public static string CONFBRIDGEEND = "ConfbridgeEnd";
        public static string CONFBRIDGEJOIN = "ConfbridgeJoin";
        public static string CONFBRIDGELEAVE = "ConfbridgeLeave";
        public static string CONFBRIDGETALKING = "ConfbridgeTalking";
        public static string ACTIVEUSERLIST = "ActiveUserList";
        public static string GOINGKICKALL = "GoingKickall";

        /// <summary>
        /// Returns a non-null message for every input. The callback is passed only to
        /// QUATELIOMessagePGUID, which calls it with a text when its line fails to parse.
        /// </summary>
        public static QUATELIOMessageBase ParseMessage(string message, Action<string> callback)
        {
            QUATELIOMessageBase retMessage = null;

            System.IO.StringReader strReader = new System.IO.StringReader(message);

            string line;
            // Header values stay null when their line is absent; the Guid-based constructors then
            // fail and set ValidateMessage to false.
            string eventStr = null;
            string conferenceStr = null;
            string channelStr = null;
            string talkingStatus = null;
            string reasonStr = null;

            // Receives every line that matches no prefix, including blank lines.
            List<string>  activeUserList = new List<string>();

            // Parse Message
            while ((line = strReader.ReadLine()) != null) 
            {
                // The if/else order only decides which prefix wins on a single line. Across lines,
                // a later Guid, Auto_ec_result or ScreenSharingError line replaces an earlier
                // result.
                if (line.StartsWith(QUATELIOMessageParser.PEERGUID))
                {
                    retMessage = new QUATELIOMessagePGUID(line.Substring(PEERGUID.Length, line.Length - PEERGUID.Length), callback);
                }
                else if (line.StartsWith(QUATELIOMessageParser.AUTO_EC_RESULT))
                {
                    // The value is "flag|delay": "True|120" gives NeedEC true and Delay 120. An
                    // unparsable flag stays false, and a missing or bad delay stays 0.
                    string[] eventStrList = line.Substring(AUTO_EC_RESULT.Length, line.Length - AUTO_EC_RESULT.Length).Split(new char[1] { '|' });
                    bool isNeedEC = false; 
                    int delay = 0;
                    bool.TryParse(eventStrList[0], out isNeedEC);
                    if (eventStrList.Length > 1)
                        int.TryParse(eventStrList[1], out delay);
                    retMessage = new QUATELIOMessageECResult(isNeedEC, delay);
                }
				else if (line.StartsWith(QUATELIOMessageParser.SCREEN_SHARING_ERROR))
				{
					retMessage = new QUATELIOMessageScreenSharingError(line.Substring(SCREEN_SHARING_ERROR.Length, line.Length - SCREEN_SHARING_ERROR.Length));
				}
				else if (line.StartsWith(QUATELIOMessageParser.EVENT))
                {
                    // Event, Conference, Channel, TalkingStatus and Reason are only stored here.
                    // They become a message after all lines are read, so their order in the text
                    // does not matter.
                    eventStr = line.Substring(QUATELIOMessageParser.EVENT.Length, line.Length - QUATELIOMessageParser.EVENT.Length);
                }
                else if (line.StartsWith(QUATELIOMessageParser.CONFERENCE))
                {
                    conferenceStr = line.Substring(QUATELIOMessageParser.CONFERENCE.Length, line.Length - QUATELIOMessageParser.CONFERENCE.Length);                
                }
                else if (line.StartsWith(QUATELIOMessageParser.CHANNEL))
                {
                    channelStr = line.Substring(QUATELIOMessageParser.CHANNEL.Length, line.Length - QUATELIOMessageParser.CHANNEL.Length);
                }
                else if (line.StartsWith(QUATELIOMessageParser.TALKINGSTATUS))
                {
                    talkingStatus = line.Substring(QUATELIOMessageParser.TALKINGSTATUS.Length, line.Length - QUATELIOMessageParser.TALKINGSTATUS.Length);
                }
                else if (line.StartsWith(QUATELIOMessageParser.REASON))
                {
                    reasonStr = line.Substring(QUATELIOMessageParser.REASON.Length, line.Length - QUATELIOMessageParser.REASON.Length);
                }
                else
                {
                    activeUserList.Add(line);
                }

            }

            
            // Get AMI Event Message
            if (eventStr != null)
            {
                // An Event value not in this list leaves retMessage as the loop set it, or null,
                // which falls through to the JSON branch.
                if (eventStr.Equals(QUATELIOMessageParser.CONFBRIDGETALKING))
                {
                    // The Channel value is parsed as UserGuid by the talking, join and leave
                    // constructors.
                    retMessage = new QUATELIOMessageConfbridgeTalking(conferenceStr, channelStr, talkingStatus);
                }
                else if (eventStr.Equals(QUATELIOMessageParser.CONFBRIDGESTART))
                {
                    retMessage = new QUATELIOMessageConfbridgeStart(conferenceStr);
                }
                else if (eventStr.Equals(QUATELIOMessageParser.CONFBRIDGEEND))
                {
                    retMessage = new QUATELIOMessageConfbridgeEnd(conferenceStr);
                }
                else if (eventStr.Equals(QUATELIOMessageParser.CONFBRIDGEJOIN))
                {
                    retMessage = new QUATELIOMessageConfbridgeJoin(conferenceStr, channelStr);
                }
                else if (eventStr.Equals(QUATELIOMessageParser.CONFBRIDGELEAVE))
                {
                    retMessage = new QUATELIOMessageConfbridgeLeave(conferenceStr, channelStr);
                }
                else if (eventStr.Equals(QUATELIOMessageParser.ACTIVEUSERLIST))
                {
                    // Uses every unprefixed line collected above, one user per line.
                    retMessage = new QUATELIOMessageActiveUserList(activeUserList);
                }
                else if (eventStr.Equals(QUATELIOMessageParser.GOINGKICKALL))
                {
                    retMessage = new QUATELIOMessageGoingKickall(reasonStr);
                }
            }
		
			// Fallback for text with no recognised line, such as a JSON update; non-JSON text here
			// yields a message with ValidateMessage false.
			if (retMessage==null)
			{
                retMessage = new QUATELIOMessageJSON(message);
			}


            return retMessage;
        }
    }

    /// <summary>
    /// Members after NONE number upward from 1 in declaration order, so inserting one in the middle
    /// changes the numeric values of those after it.
    /// </summary>
    public enum QUATELIOEventType
    {
        QUATELIO_EVENT_NONE = 0,

        QUATELIO_EVENT_CONFBRIDGESTART,
        QUATELIO_EVENT_CONFBRIDGEEND,
        QUATELIO_EVENT_CONFBRIDGEJOIN,
        QUATELIO_EVENT_CONFBRIDGELEAVE,
        QUATELIO_EVENT_CONFBRIDGETALKING,
        QUATELIO_EVENT_ACTIVEUSERLIST,
        QUATELIO_EVENT_GOINGKICKALL,

        QUATELIO_EVENT_JSON,

        QUATELIO_EVEMT_PGUID,
		
        QUATELIO_EVENT_SCREEN_SHARING_ERROR,

        QUATELIO_EVEMT_EC_RESULT
    }

    /// <summary>
    /// Common result type; a bare instance keeps EventType NONE and ValidateMessage false, since
    /// those are the property defaults.
    /// </summary>
    public class QUATELIOMessageBase
    {
        public QUATELIOEventType EventType { get; protected set; }

        public bool ValidateMessage { get; protected set; }

		/// <summary>
		/// ParseMessage never sets this, so it stays -1 unless a caller assigns it.
		/// </summary>
		public int subCallNumber = -1;
    }

    public class QUATELIOMessageConfbridgeStart : QUATELIOMessageBase
    {
        public Guid MeetingGuid { get; private set; }

        /// <summary>
        /// The Conference value is parsed as the meeting Guid. A null or malformed string makes new
        /// Guid throw; the catch leaves ValidateMessage false with EventType already set.
        /// </summary>
        public QUATELIOMessageConfbridgeStart(string guid)
        {
            try
            {
                EventType = QUATELIOEventType.QUATELIO_EVENT_CONFBRIDGESTART;
                MeetingGuid = new Guid(guid);

                ValidateMessage = true;
            }
            catch (Exception)
            {
                ValidateMessage = false;
            }
        }
    }

    public class QUATELIOMessageConfbridgeEnd : QUATELIOMessageBase
    {
        public Guid MeetingGuid { get; private set; }

        /// <summary>
        /// Same pattern as ConfbridgeStart: an unparsable Conference value leaves the message typed
        /// but invalid.
        /// </summary>
        public QUATELIOMessageConfbridgeEnd(string guid)
        {
            try
            {
                EventType = QUATELIOEventType.QUATELIO_EVENT_CONFBRIDGEEND;
                MeetingGuid = new Guid(guid);

                ValidateMessage = true;
            }
            catch (Exception)
            {
                ValidateMessage = false;
            }
        }
    }

    public class QUATELIOMessageJSON : QUATELIOMessageBase
    {
        public SBUpdateVideo UpdateVideo;
        public QUATELIOMessageJSON(string jsonmessage)
        {
            try
            {
                EventType = QUATELIOEventType.QUATELIO_EVENT_JSON;
                // Set before deserializing so that any exception from ReadObject flips it back to
                // false; UpdateVideo is then null.
                ValidateMessage = true;

                // The text is encoded as UTF-16 bytes for the serializer to read from the stream.
                MemoryStream ms = new MemoryStream(Encoding.Unicode.GetBytes(jsonmessage));
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(SBUpdateVideo));
                UpdateVideo = (SBUpdateVideo)serializer.ReadObject(ms);
            }
            catch (Exception)
            {
                ValidateMessage = false;
            }
        }
    }

    public class QUATELIOMessagePGUID : QUATELIOMessageBase
    {
        public Guid peerGuid;
        public int peerEnergy;
        public bool isTalking;

        /// <summary>
        /// messageString is the text after "Guid: ", split on spaces with empty entries dropped.
        /// Exactly three tokens such as "&lt;guid&gt; 42 1" also give peerEnergy 42 and isTalking
        /// true; one or two tokens set only peerGuid.
        /// </summary>
        public QUATELIOMessagePGUID(string messageString, Action<string> callback)
        {
            try
            {
                EventType = QUATELIOEventType.QUATELIO_EVEMT_PGUID;

                ValidateMessage = true;
                string[] split = messageString.Split(new Char[] {' '}, StringSplitOptions.RemoveEmptyEntries);

                // An empty value gives no tokens, so split[0] throws and is caught below.
                peerGuid = new Guid(split[0]);

                if (split.Count() == 3)
                {
                    peerEnergy = Int32.Parse(split[1]);
                    // Any token other than "1" counts as not talking.
                    isTalking = split[2] == "1" ? true : false;
                }
            }

            catch (Exception)
            {
                ValidateMessage = false;
                // Reports the bad text through the callback from ParseMessage, in addition to
                // clearing ValidateMessage.
                callback(String.Format("[VideoViewModel] Invalid message \"{0}\" from linphone", messageString));
            }
        }
    }

    public class QUATELIOMessageScreenSharingError : QUATELIOMessageBase
    {
        public string invalidHandle;
        /// <summary>
        /// Keeps the raw text after the prefix as the handle; nothing here can throw, so
        /// ValidateMessage is always true.
        /// </summary>
        public QUATELIOMessageScreenSharingError(string handleStr)
        {
            try
            {
                EventType = QUATELIOEventType.QUATELIO_EVENT_SCREEN_SHARING_ERROR;
                invalidHandle = handleStr;

                ValidateMessage = true;
            }
            catch (Exception)
            {
                ValidateMessage = false;
            }
        }
    }

    public class QUATELIOMessageECResult : QUATELIOMessageBase
    {
        public bool NeedEC;
        public int Delay;

        /// <summary>
        /// Values arrive already parsed by ParseMessage, so this only stores them; ValidateMessage
        /// is always true.
        /// </summary>
        public QUATELIOMessageECResult(bool needEc, int delay)
        {
            try
            {
                EventType = QUATELIOEventType.QUATELIO_EVEMT_EC_RESULT;
                
                ValidateMessage = true;
                NeedEC = needEc;
                Delay= delay;
            }
            catch (Exception)
            {
                ValidateMessage = false;
            }
        }
    }

    public class QUATELIOMessageConfbridgeJoin : QUATELIOMessageBase
    {
        public Guid MeetingGuid { get; private set; }
        public Guid UserGuid { get; private set; }

        /// <summary>
        /// Both Guids must parse. If the meeting Guid fails, UserGuid is never assigned and stays
        /// Guid.Empty.
        /// </summary>
        public QUATELIOMessageConfbridgeJoin(string mguid, string uguid)
        {
            try
            {             
                EventType = QUATELIOEventType.QUATELIO_EVENT_CONFBRIDGEJOIN;
                MeetingGuid = new Guid(mguid);
                UserGuid = new Guid(uguid);

                ValidateMessage = true;
            }
            catch (Exception)
            {
                ValidateMessage = false;
            }
        }
    }

    public class QUATELIOMessageConfbridgeLeave : QUATELIOMessageBase
    {
        public Guid MeetingGuid { get; private set; }
        public Guid UserGuid { get; private set; }

        public QUATELIOMessageConfbridgeLeave(string mguid, string uguid)
        {
            try
            {
                EventType = QUATELIOEventType.QUATELIO_EVENT_CONFBRIDGELEAVE;
                MeetingGuid = new Guid(mguid);
                UserGuid = new Guid(uguid);

                ValidateMessage = true;
            }
            catch (Exception)
            {
                ValidateMessage = false;
            }
        }
    }

    public class QUATELIOMessageConfbridgeTalking : QUATELIOMessageBase
    {
        public Guid MeetingGuid { get; private set; }
        public Guid UserGuid { get; private set; }
        public Boolean TalkingStatus { get; private set; }

        public QUATELIOMessageConfbridgeTalking(string mguid, string uguid, string talk)
        {
            try
            {
                EventType = QUATELIOEventType.QUATELIO_EVENT_CONFBRIDGETALKING;
                MeetingGuid = new Guid(mguid);
                UserGuid = new Guid(uguid);
                // Only the exact text "on" means talking. A missing TalkingStatus line makes talk
                // null, so Equals throws and the message is marked invalid.
                TalkingStatus = talk.Equals("on") ? true : false;

                ValidateMessage = true;
            }
            catch (Exception)
            {
                ValidateMessage = false;
            }
        }
    }

    /// <summary>
    /// Parses one "guid,flag" line such as "&lt;guid&gt;,1" into UserGuid and Talking; it does not
    /// derive from QUATELIOMessageBase and has no validity flag.
    /// </summary>
    public class QUATELIOMessageActiveUser
    {
        private static char[] delimiterChars = {','};

        public Guid UserGuid { get; private set; }
        public Boolean Talking { get; private set; }

        public QUATELIOMessageActiveUser(string activeUser)
        {
            string[] splitUserData = activeUser.Split(delimiterChars);
            // With fewer than two fields, such as a blank line, the entry is kept with Guid.Empty
            // and Talking false; fields beyond the second are ignored.
            if (splitUserData.Length >= 2)
            {
                // A malformed Guid throws out of this constructor and is caught by
                // QUATELIOMessageActiveUserList, which invalidates the whole list.
                this.UserGuid = new Guid(splitUserData[0]);
                this.Talking = splitUserData[1].Equals("1") ? true : false;
            }
        }
    }

    public class QUATELIOMessageActiveUserList : QUATELIOMessageBase
    {
        public List<QUATELIOMessageActiveUser> UserList { get; private set; }

        public QUATELIOMessageActiveUserList(List<string> activeUserList)
        {
            try
            {
                EventType = QUATELIOEventType.QUATELIO_EVENT_ACTIVEUSERLIST;

                UserList = new List<QUATELIOMessageActiveUser>();

                // One bad line stops the loop, leaving UserList with only the entries before it
                // and ValidateMessage false.
                foreach (string activeUser in activeUserList)
                {
                    UserList.Add(new QUATELIOMessageActiveUser(activeUser));
                }

                ValidateMessage = true;
            }
            catch (Exception)
            {
                ValidateMessage = false;
            }
        }
    }

    public class QUATELIOMessageGoingKickall : QUATELIOMessageBase
    {
        public string reason { get; private set; }
        /// <summary>
        /// reason is null when no Reason line was sent, and the message is still marked valid.
        /// </summary>
        public QUATELIOMessageGoingKickall(string reason)
        {
            try
            {
                EventType = QUATELIOEventType.QUATELIO_EVENT_GOINGKICKALL;
                this.reason = reason;

                ValidateMessage = true;
            }
            catch (Exception)
            {
                ValidateMessage = false;
            }
        }
    }
}

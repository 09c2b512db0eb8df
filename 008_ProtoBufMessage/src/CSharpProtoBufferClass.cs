/*
 * Defines protobuf-net message contracts for meeting, video conference, recording, join control
 * and keep-alive traffic. Each class only holds data: its properties map to numbered protocol
 * buffer fields through ProtoMember tags, and the protobuf-net runtime reads those attributes to
 * write and parse the bytes. A value equal to a member's DefaultValue is left off the wire, and a
 * field that is absent on read keeps whatever its field initializer set, so the initializer and
 * the DefaultValue have to agree. Every class implements IExtensible and keeps fields it does not
 * recognise in a lazily created extension object, so a relayed message keeps newer fields. Some
 * contracts embed others: participant lists, media channel status entries and lists of bcl.Guid
 * values are repeated fields held in get-only lists.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
namespace ProtoBuf.Message {

    /// <summary>
    /// Message to notify to the MCU Host that there a participant send a StepBack message
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"StepBackNotification")]
    public class StepBackNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Read and written through ParticipantID as tag 1, while ClientID below uses tag 2. Both
        /// tags must stay distinct and unchanged, or peers built against these numbers would decode
        /// each other's bytes into the wrong property.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _ParticipantID;
        private ProtoBuf.Message.bcl.Guid _ClientID;
        
    
        /// <summary>
        /// Stores fields found while parsing that no ProtoMember here claims. It stays null until
        /// protobuf-net asks for it with createIfMissing set, so a message that never carried
        /// unknown fields costs no extra allocation.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        
    
    
        /// <summary>
        /// The client Guid that sends the StepBack message
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ParticipantID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ParticipantID
        {
            get { return _ParticipantID; }
            set { _ParticipantID = value; }
        }
    
        /// <summary>
        /// The client Guid of the MCU Host
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ClientID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ClientID
        {
            get { return _ClientID; }
            set { _ClientID = value; }
        }
    
        /// <summary>
        /// Explicit interface implementation, so this method is reachable only through an
        /// IExtensible reference, which is how protobuf-net calls it. Extensible.GetExtensionObject
        /// creates the store in extensionObject on first need when createIfMissing is true.
        /// Otherwise it returns the current value, which may be null.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    }
  
    /// <summary>
    /// Message to notify that a Meeting has been started or ended
    ///   Needed to start or stop things like the audio testing or the OPO loudest speaker 
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TOMeetingNotification")]
    public class TOMeetingNotification : global::ProtoBuf.IExtensible
    {
      /// <summary>
      /// Parameterless constructor that the serializer uses to create an instance before filling
      /// fields from the wire. The field initializers run here, and they supply the values for any
      /// tags the sender left out.
      /// </summary>
      public TOMeetingNotification() {}


        /// <summary>
        /// Values are sent as varints under tag 1 of the outer message. Start is 0, which is also
        /// the CLR default for the enum, so a fresh message already means Start and writes nothing
        /// for MessageType. End goes out as the two bytes 0x08 0x01: the key for field 1 as a
        /// varint, then the value 1.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"TOMeetingMessageType")]
        public enum TOMeetingMessageType
        {
            
            [global::ProtoBuf.ProtoEnum(Name=@"Start", Value=0)]
            Start = 0,            
            /// <summary>
            /// Each ProtoEnum Value equals the C# value, and these numbers are what travel on the
            /// wire. Renumbering a member would change the meaning of bytes that existing senders
            /// already produce.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name=@"End", Value=1)]
            End = 1
        }


        /// <summary>
        /// No initializer, so the field starts at 0, which is Start and matches the DefaultValue on
        /// MessageType. A Start message therefore round-trips without ever writing tag 1.
        /// </summary>
        private TOMeetingMessageType _MessageType;
        /// <summary>
        /// Starting at "" keeps reads non-null when the sender omitted tag 2. An empty string
        /// equals DefaultValue("") and is never written, so an unset meeting id and an empty one
        /// look the same to a reader.
        /// </summary>
        private string _MeetingGuid = "";
        /// <summary>
        /// Sent as a plain varint under tag 3. Zero is the default and is left out, so a reader
        /// cannot tell version 0 apart from a sender that never set a version.
        /// </summary>
        private int _Version;
        /// <summary>
        /// Lazily created store for unknown fields, handed out by GetExtensionObject below.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;

        /// <summary>
        /// Message type can be Start or End
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(TOMeetingMessageType.Start)]
        public TOMeetingMessageType MessageType
        {
            get { return _MessageType; }
            set { _MessageType = value; }
        }

        /// <summary>
        /// The meeting unique id
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"MeetingGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string MeetingGuid
        {
            get { return _MeetingGuid; }
            set { _MeetingGuid = value; }
        }

        /// <summary>
        /// Protocol version
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Version", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int Version
        {
            get { return _Version; }
            set { _Version = value; }
        }
        /// <summary>
        /// Same lazy extension lookup as StepBackNotification: the store is created only when
        /// protobuf-net requests it with createIfMissing.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    }

    /// <summary>
    /// Message to notify the participant list in the OPO
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TOParticipantNotification")]
    public class TOParticipantNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Empty by default and omitted when empty, so a notification without a meeting id still
        /// parses and reads back as "".
        /// </summary>
        private string _MeetingGuid = "";
        /// <summary>
        /// Repeated field 2. Each participant is written as its own length-prefixed tag 2 entry, in
        /// list order, and parsing appends to this existing list, which is why the property has no
        /// setter. The readonly initializer means callers never see null, and an empty list writes
        /// nothing. Merging bytes into an instance that already holds participants adds to them
        /// rather than replacing them.
        /// </summary>
        private readonly List<TOParticipantInformation> _Participant = new List<TOParticipantInformation>();
        /// <summary>
        /// Unknown-field store for the outer notification; nested entries keep their own.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        
        /// <summary>
        /// Meeting unique id
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MeetingGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string MeetingGuid
        {
            get { return _MeetingGuid; }
            set { _MeetingGuid = value; }
        }
    
        /// <summary>
        /// Participant List
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name=@"Participant", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<TOParticipantInformation> Participant
        {
            // Callers add or remove participants on the returned list itself, because there is no
            // way to replace the list.
            get { return _Participant; }
        }

        /// <summary>
        /// Extension lookup for the outer message only; unknown fields inside a participant entry
        /// go to that entry's own store.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
      
      /// <summary>
      /// Declared inside TOParticipantNotification, so code outside must name it
      /// TOParticipantNotification.TOParticipantInformation. On the wire it is just the embedded
      /// message inside each tag 2 entry of the outer list.
      /// </summary>
      [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TOParticipantInformation")]
      public class TOParticipantInformation : global::ProtoBuf.IExtensible
      {
          /// <summary>
          /// All three strings start empty and are omitted when empty. A participant with nothing
          /// set still counts as one list element and is written as 0x12 0x00 (tag 2, zero length).
          /// An entry whose FirstName is "Ab" becomes 0x12 0x04, then 0x12 0x02 'A' 'b' inside.
          /// </summary>
          private string _ParticipantGuid = "";
          private string _FirstName = "";
          private string _LastName = "";
          /// <summary>
          /// Unknown-field store for this single participant entry.
          /// </summary>
          private global::ProtoBuf.IExtension extensionObject;
          
          

          /// <summary>
          /// Participant Guid
          /// </summary>
          [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ParticipantGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
          [global::System.ComponentModel.DefaultValue("")]
          public string ParticipantGuid
          {
              get { return _ParticipantGuid; }
              set { _ParticipantGuid = value; }
          }

          /// <summary>
          /// Participant first name
          /// </summary>
          [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"FirstName", DataFormat = global::ProtoBuf.DataFormat.Default)]
          [global::System.ComponentModel.DefaultValue("")]
          public string FirstName
          {
              get { return _FirstName; }
              set { _FirstName = value; }
          }

          /// <summary>
          /// Participant last name
          /// </summary>
          [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"LastName", DataFormat = global::ProtoBuf.DataFormat.Default)]
          [global::System.ComponentModel.DefaultValue("")]
          public string LastName
          {
              get { return _LastName; }
              set { _LastName = value; }
          }

          /// <summary>
          /// Extension lookup for one participant entry, independent of the outer notification's
          /// store.
          /// </summary>
          global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
              => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

      }
  
    }
  
    /// <summary>
    /// Ping kind message
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TOPingNotification")]
    public class TOPingNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The only state is the extension store. A fresh instance therefore serializes to zero
        /// bytes, and nothing in the payload tells it apart from the other field-less contracts in
        /// this namespace.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;

        /// <summary>
        /// Unknown fields are the only content this message can carry; they are kept here so they
        /// survive a round trip.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    }
  
    /// <summary>
    /// Ping response message
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TOPingResponse")]
    public class TOPingResponse : global::ProtoBuf.IExtensible
    {
      /// <summary>
      /// Same empty shape as TOPingNotification. The two differ only in CLR type and contract name,
      /// so their bytes are identical.
      /// </summary>
      private global::ProtoBuf.IExtension extensionObject;

      /// <summary>
      /// Lazy extension lookup; returns null for a plain response that carried no fields at all.
      /// </summary>
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
  
    /// <summary>
    /// Message to notify that a Video Meeting has been started or ended
    ///   Needed to start or stop things like the audio testing or the OPO loudest speaker 
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"VideoMeetingEventNotification")]
    public class VideoMeetingEventNotification : global::ProtoBuf.IExtensible

    {
        /// <summary>
        /// Parameterless constructor for the serializer. Running it sets _Event to Start, which is
        /// the value a reader keeps when tag 1 is absent.
        /// </summary>
        public VideoMeetingEventNotification() {}

        /// <summary>
        /// Unlike TOMeetingMessageType, numbering starts at 1 and there is no member for 0. The
        /// field initializer below, not the CLR default, is what gives a new message a named event.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"VideoMeetingEventType")]
        public enum VideoMeetingEventType
        {
            
            [global::ProtoBuf.ProtoEnum(Name=@"Start", Value=1)]
            Start = 1,
            
            [global::ProtoBuf.ProtoEnum(Name=@"End", Value=2)]
            End = 2,
            
            [global::ProtoBuf.ProtoEnum(Name=@"Join", Value=3)]
            Join = 3,
            
            [global::ProtoBuf.ProtoEnum(Name=@"Leave", Value=4)]
            Leave = 4,            
            /// <summary>
            /// Talking is the event that the IsTalking flag is documented for. Other events
            /// normally leave that flag at false, which is not written.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name=@"Talking", Value=5)]
            Talking = 5
        }



        /// <summary>
        /// Set to Start so it matches the DefaultValue: a Start event is omitted from the wire, and
        /// a reader's new instance comes back as Start. End is sent as 0x08 0x02.
        /// </summary>
        private VideoMeetingEventType _Event = VideoMeetingEventType.Start;
        /// <summary>
        /// Empty by default and not written when empty, the same as ParticipantGuid below.
        /// </summary>
        private string _MeetingGuid = "";
        private string _ParticipantGuid = "";
        /// <summary>
        /// False is the default and is never written. True goes out as key 0x20 (field 4, varint)
        /// followed by 0x01.
        /// </summary>
        private bool _IsTalking;
        /// <summary>
        /// Store for unknown fields, created only on demand.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;

        /// <summary>
        /// Message type
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Event", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(VideoMeetingEventType.Start)]
        public VideoMeetingEventType Event
        {
            get { return _Event; }
            set { _Event = value; }
        }

        /// <summary>
        /// The meeting guid
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"MeetingGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string MeetingGuid
        {
            get { return _MeetingGuid; }
            set { _MeetingGuid = value; }
        }

        /// <summary>
        /// The participant guid
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ParticipantGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ParticipantGuid
        {
            get { return _ParticipantGuid; }
            set { _ParticipantGuid = value; }
        }

        /// <summary>
        /// If the message is related to a talking attribute this is true if start talking
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"IsTalking", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(false)]
        public bool IsTalking
        {
            get { return _IsTalking; }
            set { _IsTalking = value; }
        }

        /// <summary>
        /// Same lazy extension lookup as the other contracts; it is the only method the class has.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    }
  
    /// <summary>
    /// Message to notify that the Video Meeting is recorded
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RecordEventNotification")]
    public class RecordEventNotification : global::ProtoBuf.IExtensible

    {
        /// <summary>
        /// Parameterless constructor for the serializer; the initializers it runs give Start and Ok
        /// to any message that omits tags 1 and 2.
        /// </summary>
        public RecordEventNotification() {}
        

        /// <summary>
        /// Ok is 1 and is the default for Status, so only Error appears on the wire, as 0x10 0x02:
        /// the key for field 2 as a varint, then 2.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"RecordEventStatus")]
        public enum RecordEventStatus
        {
            
            [global::ProtoBuf.ProtoEnum(Name=@"Ok", Value=1)]
            Ok = 1,
            
            [global::ProtoBuf.ProtoEnum(Name=@"Error", Value=2)]
            Error = 2
        }

        /// <summary>
        /// Numbered from 1 with no member for 0, like the video meeting events. A new instance gets
        /// Start from its initializer.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"RecordEventType")]
        public enum RecordEventType
        {
            
            [global::ProtoBuf.ProtoEnum(Name=@"Start", Value=1)]
            Start = 1,
            
            [global::ProtoBuf.ProtoEnum(Name=@"End", Value=2)]
            End = 2
        }

        /// <summary>
        /// With Start and Ok as both initializers and DefaultValues, and both guids empty, a
        /// brand-new RecordEventNotification serializes to zero bytes. Each field appears only once
        /// it differs from its default.
        /// </summary>
        private RecordEventType _Event = RecordEventType.Start;
        private RecordEventStatus _Status = RecordEventStatus.Ok;
        private string _MeetingGuid = "";
        private string _ParticipantGuid = "";
        /// <summary>
        /// Unknown-field store, null until first requested with createIfMissing.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
            
        /// <summary>
        /// Event Type
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Event", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(RecordEventType.Start)]
        public RecordEventType Event
        {
            get { return _Event; }
            set { _Event = value; }
        }

        /// <summary>
        /// Status of the event
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(RecordEventStatus.Ok)]
        public RecordEventStatus Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        /// <summary>
        /// The meeting Guid
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"MeetingGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string MeetingGuid
        {
            get { return _MeetingGuid; }
            set { _MeetingGuid = value; }
        }

        /// <summary>
        /// The participant Guid
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"ParticipantGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ParticipantGuid
        {
            get { return _ParticipantGuid; }
            set { _ParticipantGuid = value; }
        }

        /// <summary>
        /// Lazy extension lookup shared in form with every other contract here.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    }
  
    /// <summary>
    /// Message to notify the transport video conference is created or deleted
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TVConferenceEventNotification")]
    public class TVConferenceEventNotification : global::ProtoBuf.IExtensible

    {
        /// <summary>
        /// Parameterless constructor for the serializer; field initializers run here and fill in
        /// anything the sender omitted.
        /// </summary>
        public TVConferenceEventNotification() {}
        

        /// <summary>
        /// Same numbers as RecordEventNotification's status enum but declared separately, so the
        /// two are distinct types. Moving a value between them needs an explicit cast.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"TVConferenceEventStatus")]
        public enum TVConferenceEventStatus
        {
            
            [global::ProtoBuf.ProtoEnum(Name=@"Ok", Value=1)]
            Ok = 1,
            
            [global::ProtoBuf.ProtoEnum(Name=@"Error", Value=2)]
            Error = 2
        }

        /// <summary>
        /// Start and End use 1 and 2; the initializer below picks Start, which is also the
        /// omitted-on-wire default.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"TVConferenceEventType")]
        public enum TVConferenceEventType
        {
            
            [global::ProtoBuf.ProtoEnum(Name=@"Start", Value=1)]
            Start = 1,
            
            [global::ProtoBuf.ProtoEnum(Name=@"End", Value=2)]
            End = 2
        }



        /// <summary>
        /// Start and Ok follow the same default scheme as RecordEventNotification: both are skipped
        /// on the wire and restored by these initializers when read.
        /// </summary>
        private TVConferenceEventType _Event = TVConferenceEventType.Start;
        private TVConferenceEventStatus _Status = TVConferenceEventStatus.Ok;
        private string _MeetingGuid = "";
        private string _ParticipantGuid = "";
        /// <summary>
        /// Repeated tag 5 of embedded MediaChannelStatus messages. The list is get-only and created
        /// up front, so it is never null. Each element becomes one length-delimited entry, written
        /// in list order, and parsing appends entries in the order they arrive.
        /// </summary>
        private readonly List<MediaChannelStatus> _TVConferenceMediaChannelStatusList = new List<MediaChannelStatus>();
        /// <summary>
        /// Unknown-field store for this event; embedded channel status entries keep their own.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
  

        /// <summary>
        /// Event type
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Event", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(TVConferenceEventType.Start)]
        public TVConferenceEventType Event
        {
            get { return _Event; }
            set { _Event = value; }
        }

        /// <summary>
        /// Status of the event
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(TVConferenceEventStatus.Ok)]
        public TVConferenceEventStatus Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        /// <summary>
        /// The meeting guid
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"MeetingGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string MeetingGuid
        {
            get { return _MeetingGuid; }
            set { _MeetingGuid = value; }
        }

        /// <summary>
        /// The participant guid
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"ParticipantGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ParticipantGuid
        {
            get { return _ParticipantGuid; }
            set { _ParticipantGuid = value; }
        }

        /// <summary>
        /// The medial channel list
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, Name=@"TVConferenceMediaChannelStatusList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<MediaChannelStatus> TVConferenceMediaChannelStatusList
        {
            // Callers fill or clear the returned list in place; it cannot be swapped for another
            // list.
            get { return _TVConferenceMediaChannelStatusList; }
        }

        /// <summary>
        /// Extension lookup; like the others, it creates the store only when protobuf-net passes
        /// createIfMissing as true.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    }
  
    /// <summary>
    /// Message to notify that the media channel status change
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TVConferenceMediaChannelStatusNotification")]
    public class TVConferenceMediaChannelStatusNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Meeting and participant ids start empty and are skipped when empty, so a reader always
        /// gets non-null strings.
        /// </summary>
        private string _MeetingGuid = "";
        private string _ParticipantGuid = "";
        /// <summary>
        /// A single embedded message, not a list. It starts as null and is written only once a
        /// caller assigns one. A reader that finds no tag 3 leaves it null, so handlers must check
        /// for null before use.
        /// </summary>
        private MediaChannelStatus _MediaChannelStatus;
        /// <summary>
        /// Created lazily by GetExtensionObject below.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;


        /// <summary>
        /// The meeting guid
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MeetingGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string MeetingGuid
        {
            get { return _MeetingGuid; }
            set { _MeetingGuid = value; }
        }

        /// <summary>
        /// The participant guid
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ParticipantGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ParticipantGuid
        {
            get { return _ParticipantGuid; }
            set { _ParticipantGuid = value; }
        }

        /// <summary>
        /// The media channel
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"MediaChannelStatus", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MediaChannelStatus MediaChannelStatus
        {
            get { return _MediaChannelStatus; }
            set { _MediaChannelStatus = value; }
        }

        /// <summary>
        /// Lazy extension lookup for the channel status notification.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    }
  
    /// <summary>
    /// Message to notify the host a request to move the BFCP and JalteVel server in the meeting video server
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TransferVideoConferenceServerNotification")]
    public class TransferVideoConferenceServerNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The only payload field. An empty guid is omitted, which leaves an empty payload just
        /// like the ping contracts.
        /// </summary>
        private string _MeetingGuid = "";
        /// <summary>
        /// Unknown-field store, null until needed.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;

        /// <summary>
        /// The meeting guid
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MeetingGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string MeetingGuid
        {
            get { return _MeetingGuid; }
            set { _MeetingGuid = value; }
        }

        /// <summary>
        /// Lazy extension lookup; unknown fields read here are kept if the message is written
        /// again.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    }
  
    /// <summary>
    /// Message to notify the All clients that the BFCP and JalteVel server switch the remote server from back to ACS on local server
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ReConnectionEventNotification")]
    public class ReConnectionEventNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// As in TransferVideoConferenceServerNotification, the meeting guid is the whole payload
        /// and is skipped when empty.
        /// </summary>
        private string _MeetingGuid = "";
        private global::ProtoBuf.IExtension extensionObject;


        /// <summary>
        /// The meeting guid
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MeetingGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string MeetingGuid
        {
            get { return _MeetingGuid; }
            set { _MeetingGuid = value; }
        }

        /// <summary>
        /// Extension lookup with the same lazy creation as every other contract.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    }
  
    /// <summary>
    /// Ping to keep alive the connection when the BFCP and JalteVel server are on remote server
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MCUPingNotification")]
    public class MCUPingNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// No data fields: the message is an empty payload apart from any extension fields it
        /// carries.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    }
  
    /// <summary>
    /// Ping response to keep alive connection when the BFCP and JalteVel server are on remote server
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MCUPingResponse")]
    public class MCUPingResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Mirrors MCUPingNotification with the same empty payload; only the CLR type tells the two
        /// apart once parsed.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
  
    /// <summary>
    /// to let the host / presenter join or leave the video meeting
    ///     this message is only sent to the host and presenter
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"JoinVideoMeetingNotification")]
    public class JoinVideoMeetingNotification : global::ProtoBuf.IExtensible
    {
        
        /// <summary>
        /// Tag 1 identifies the participant, and tag 2 below carries the join flag.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _ParticipantID;
        /// <summary>
        /// False is the default and is not written, so a message with false carries only
        /// ParticipantID. A reader cannot tell an explicit false from a missing field.
        /// </summary>
        private bool _JoinVideoMeeting;

        /// <summary>
        /// Unknown-field store, created on demand.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
      
    
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ParticipantID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ParticipantID
        {
            get { return _ParticipantID; }
            set { _ParticipantID = value; }
        }

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"JoinVideoMeeting", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool JoinVideoMeeting
        {
            get { return _JoinVideoMeeting; }
            set { _JoinVideoMeeting = value; }
        }
        /// <summary>
        /// Same lazy extension lookup, written on one line; the behaviour matches the other
        /// contracts.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Conference data information to limit local ACS change
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ConferenceData")]
    public class ConferenceData : global::ProtoBuf.IExtensible

    {
      
      /// <summary>
      /// Parameterless constructor for the serializer. It runs the initializers that set
      /// ConferenceType, MaxVideoCount and both display numbers to their non-zero defaults.
      /// </summary>
      public ConferenceData () {}


      /// <summary>
      /// False by default and omitted when false. A ConferenceData with no fields changed
      /// serializes without tag 1 and reads back as unsuccessful.
      /// </summary>
      private bool _ConferenceCreationSuccessful;
      /// <summary>
      /// The initializer and the DefaultValue both name DisabledConference, so that type is left
      /// off the wire and restored by the initializer on read.
      /// </summary>
      private ConferenceType _ConferenceType = global::ProtoBuf.Message.ConferenceType.DisabledConference;
      /// <summary>
      /// Starts at 1, matching DefaultValue(1): a value of 1 is not sent, while 4 goes out as 0x28
      /// 0x04 (field 5, varint). Zero is not the default here, so setting 0 is written explicitly.
      /// </summary>
      private int _MaxVideoCount = 1;
      /// <summary>
      /// Repeated tag 6, one entry per Guid, written in list order. Order survives the round trip,
      /// so index 0 on the sender is index 0 on the reader.
      /// </summary>
      private readonly List<ProtoBuf.Message.bcl.Guid> _VideoDisplayPriorityList = new List<ProtoBuf.Message.bcl.Guid>();
      /// <summary>
      /// Each of these flags starts false, equals its DefaultValue and is written only when true,
      /// as its key followed by 0x01.
      /// </summary>
      private bool _IsRequestOn;
      private bool _IsMutedByDefault;
      private bool _VideoAutoJoin;
      private bool _IsPresenterSyncModeEnable;
      /// <summary>
      /// A uint with TwosComplement is a plain varint. Zero is omitted, and 300 would be sent as
      /// 0x48 0xAC 0x02 (key for field 9, then 300 in two varint bytes).
      /// </summary>
      private uint _PresenterPriority;
      /// <summary>
      /// Serialized under tag 11. Tag 10 is not used in this contract, which protocol buffers allow
      /// because tags only need to be unique.
      /// </summary>
      private VideoScreenSizeType _VideoScreenSize;

      /// <summary>
      /// Like VideoScreenSize, this field has no initializer; whether tag 12 is written depends on
      /// comparing its value with the DefaultValue member.
      /// </summary>
      private ChatControlType _ChatControl;
      private bool _MeetingScreenControlEnable;
      private bool _AllowConferenceForceJoin;
      /// <summary>
      /// Embedded message under tag 15 that stays null until assigned. A reader that finds no tag
      /// 15 leaves it null.
      /// </summary>
      private VideoAutoSwitching _VideoAutoSwitching;
      /// <summary>
      /// Initializers of 8 pair with DefaultValue(8L), so 8 is what a reader ends up with when tags
      /// 16 and 17 are absent. Tags from 16 upward need a two-byte key: field 16 as a varint is
      /// 0x80 0x01, one byte more than fields 1 to 15.
      /// </summary>
      private uint _DisplayNumberForParticipant = 8;
      private uint _DisplayNumberForFacilitator = 8;


      /// <summary>
      /// Store for unknown fields, letting newer conference settings pass through unchanged.
      /// </summary>
      private global::ProtoBuf.IExtension extensionObject;
            

      /// <summary>
      /// True if the conference creation was successful
      /// </summary>
      [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ConferenceCreationSuccessful", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue(default(bool))]
      public bool ConferenceCreationSuccessful
      {
          get { return _ConferenceCreationSuccessful; }
          set { _ConferenceCreationSuccessful = value; }
      }


      [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"IsRequestOn", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue(default(bool))]
      public bool IsRequestOn
      {
          get { return _IsRequestOn; }
          set { _IsRequestOn = value; }
      }

      /// <summary>
      /// True if muted by default
      /// </summary>
      [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"IsMutedByDefault", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue(default(bool))]
      public bool IsMutedByDefault
      {
          get { return _IsMutedByDefault; }
          set { _IsMutedByDefault = value; }
      }

      /// <summary>
      /// Video Conference Type
      /// </summary>
      [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"ConferenceType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(global::ProtoBuf.Message.ConferenceType.DisabledConference)]
      public ConferenceType ConferenceType
      {
          get { return _ConferenceType; }
          set { _ConferenceType = value; }
      }

      /// <summary>
      /// Video Max Video count
      /// </summary>
      [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"MaxVideoCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(1)]
      public int MaxVideoCount
      {
          get { return _MaxVideoCount; }
          set { _MaxVideoCount = value; }
      }

      /// <summary>
      /// The display priority list
      /// </summary>
      [global::ProtoBuf.ProtoMember(6, Name=@"VideoDisplayPriorityList", DataFormat = global::ProtoBuf.DataFormat.Default)]
      public List<ProtoBuf.Message.bcl.Guid> VideoDisplayPriorityList
      {
          // Get-only, like the other repeated fields: callers add priorities to the returned list
          // in place.
          get { return _VideoDisplayPriorityList; }
      }


      [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"VideoAutoJoin", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue(default(bool))]
      public bool VideoAutoJoin
      {
          get { return _VideoAutoJoin; }
          set { _VideoAutoJoin = value; }
      }


      /// <summary>
      /// True if the presenter sync mode is enable
      /// </summary>
      [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"IsPresenterSyncModeEnable", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue(default(bool))]
      public bool IsPresenterSyncModeEnable
      {
          get { return _IsPresenterSyncModeEnable; }
          set { _IsPresenterSyncModeEnable = value; }
      }

      /// <summary>
      /// The presenter priority
      /// </summary>
      [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"PresenterPriority", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(uint))]
      public uint PresenterPriority
      {
          get { return _PresenterPriority; }
          set { _PresenterPriority = value; }
      }


      /// <summary>
      /// The desired video screen size
      /// </summary>
      [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"VideoScreenSize", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(global::ProtoBuf.Message.VideoScreenSizeType.VideoScreenSizeNone)]
      public VideoScreenSizeType VideoScreenSize
      {
          get { return _VideoScreenSize; }
          set { _VideoScreenSize = value; }
      }

      /// <summary>
      /// The desired chat control
      /// </summary>
      [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"ChatControl", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(global::ProtoBuf.Message.ChatControlType.ChatControlNone)]
      public ChatControlType ChatControl
      {
          get { return _ChatControl; }
          set { _ChatControl = value; }
      }


      /// <summary>
      /// True if the video conference software can modify the zoom/pip on the terminal screen
      /// </summary>
      [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"MeetingScreenControlEnable", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue(default(bool))]
      public bool MeetingScreenControlEnable
      {
          get { return _MeetingScreenControlEnable; }
          set { _MeetingScreenControlEnable = value; }
      }


      [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"AllowConferenceForceJoin", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue(default(bool))]
      public bool AllowConferenceForceJoin
      {
          get { return _AllowConferenceForceJoin; }
          set { _AllowConferenceForceJoin = value; }
      }


      [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"VideoAutoSwitching", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue(null)]
      public VideoAutoSwitching VideoAutoSwitching
      {
          get { return _VideoAutoSwitching; }
          set { _VideoAutoSwitching = value; }
      }

      /// <summary>
      /// Display number for participant
      /// </summary>
      [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"DisplayNumberForParticipant", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(8L)]
      public uint DisplayNumberForParticipant
      {
          get { return _DisplayNumberForParticipant; }
          set { _DisplayNumberForParticipant = value; }
      }

      /// <summary>
      /// Display number for host and presenter
      /// </summary>
      [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"DisplayNumberForFacilitator", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(8L)]
      public uint DisplayNumberForFacilitator
      {
          get { return _DisplayNumberForFacilitator; }
          set { _DisplayNumberForFacilitator = value; }
      }

      /// <summary>
      /// Lazy extension lookup for the conference settings message.
      /// </summary>
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Participant need to join the conference 
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ConferenceRequestJoin")]
    public class ConferenceRequestJoin : global::ProtoBuf.IExtensible
    {
      /// <summary>
      /// No data fields, so the message serializes to an empty payload unless extension fields were
      /// kept.
      /// </summary>
      private global::ProtoBuf.IExtension extensionObject;

      /// <summary>
      /// Extension lookup; the store is the only content this message can carry.
      /// </summary>
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    }
  
    /// <summary>
    /// Notification used by server to notify a request join
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ConferenceRequestJoinNotify")]
    public class ConferenceRequestJoinNotify : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Same empty shape as ConferenceRequestJoin, and the parsed CLR type is the only
        /// difference between them.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;

        /// <summary>
        /// Lazy extension lookup, identical in form to the other contracts.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    }

    /// <summary>
    /// Message used to join or leave the conference 
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ConferenceJoinControlRequest")]
    public class ConferenceJoinControlRequest : global::ProtoBuf.IExtensible
    {
      /// <summary>
      /// Tag 1, written only when non-zero. A request numbered 0 sends no MessageNo at all, so it
      /// reads back the same as a request with no number.
      /// </summary>
      private uint _MessageNo;
      private ProtoBuf.Message.bcl.Guid _ParticipantId;
      /// <summary>
      /// Varint under tag 3; the value equal to ConferenceJoinControlNone is omitted from the wire.
      /// </summary>
      private ConferenceJoinControlType _ConferenceJoinControl;
      private global::ProtoBuf.IExtension extensionObject;


      /// <summary>
      /// Client generated uniq control Id to avoid multiple join
      /// </summary>
      [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(uint))]
      public uint MessageNo
      {
          get { return _MessageNo; }
          set { _MessageNo = value; }
      }

      /// <summary>
      /// ParticipantId
      /// </summary>
      [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ParticipantId", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue(null)]
      public ProtoBuf.Message.bcl.Guid ParticipantId
      {
          get { return _ParticipantId; }
          set { _ParticipantId = value; }
      }

      /// <summary>
      /// Message to join or leave the conference 
      /// </summary>
      [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ConferenceJoinControl", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(ConferenceJoinControlType.ConferenceJoinControlNone)]
      public ConferenceJoinControlType ConferenceJoinControl
      {
          get { return _ConferenceJoinControl; }
          set { _ConferenceJoinControl = value; }
      }

      /// <summary>
      /// Lazy extension lookup for the join control request.
      /// </summary>
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
  
    /// <summary>
    /// Message used to join or leave the conference
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ConferenceJoinControlResponse")]
    public class ConferenceJoinControlResponse : global::ProtoBuf.IExtensible

    {
        /// <summary>
        /// Uses the same tag 1 and uint type as ConferenceJoinControlRequest.MessageNo, so a number
        /// copied from a request passes unchanged into the response.
        /// </summary>
        private uint _MessageNo;
        /// <summary>
        /// False by default and omitted when false. A reader that sees no tag 2 treats the result
        /// as unsuccessful.
        /// </summary>
        private bool _IsSuccessful;
        private global::ProtoBuf.IExtension extensionObject;

        /// <summary>
        /// Client generated uniq control Id to avoid multiple join
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get { return _MessageNo; }
            set { _MessageNo = value; }
        }

        /// <summary>
        /// True if the conference key and security code and not limit reach
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"IsSuccessful", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool IsSuccessful
        {
            get { return _IsSuccessful; }
            set { _IsSuccessful = value; }
        }

        /// <summary>
        /// Extension lookup; unknown fields in a response are kept until the store is released.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    }
  
    /// <summary>
    /// Message used to notify all clients a participant change join or leave conference status
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ConferenceJoinControlNotification")]
    public class ConferenceJoinControlNotification : global::ProtoBuf.IExtensible

    {
        /// <summary>
        /// The only field of the notification. A value matching ConferenceJoinControlNone is left
        /// off, which leaves an empty payload.
        /// </summary>
        private ConferenceJoinControlType _ConferenceJoinControl;

        /// <summary>
        /// Unknown-field store, null until protobuf-net requests it.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;

        /// <summary>
        /// Message to join or leave the conference 
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ConferenceJoinControl", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(ConferenceJoinControlType.ConferenceJoinControlNone)]
        public ConferenceJoinControlType ConferenceJoinControl
        {
            get { return _ConferenceJoinControl; }
            set { _ConferenceJoinControl = value; }
        }

        /// <summary>
        /// Same lazy extension lookup as every other contract; with createIfMissing false it may
        /// return null.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    }
}

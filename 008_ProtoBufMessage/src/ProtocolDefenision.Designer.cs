using System;
namespace ProtoBuf.Message{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RequestActionResponse")]
  public class RequestActionResponse : global::ProtoBuf.IExtensible
  {
    private uint _MessageNo;
    private RequestActionResponse.RequestActionResult _ActionResult;
    [global::ProtoBuf.ProtoContract(Name=@"RequestActionResult")]
    public enum RequestActionResult
    {
            
      [global::ProtoBuf.ProtoEnum(Name=@"ServerError", Value=-1)]
      ServerError = -1,
            
      [global::ProtoBuf.ProtoEnum(Name=@"Unknown", Value=0)]
      Unknown = 0,
            
      [global::ProtoBuf.ProtoEnum(Name=@"Success", Value=1)]
      Success = 1,
            
      [global::ProtoBuf.ProtoEnum(Name=@"NoRights", Value=2)]
      NoRights = 2
    }

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
      get { return _MessageNo; }
      set { _MessageNo = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ActionResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(RequestActionResponse.RequestActionResult.Unknown)]
    public RequestActionResponse.RequestActionResult ActionResult
    {
      get { return _ActionResult; }
      set { _ActionResult = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ActionNotification")]
  public class ActionNotification : global::ProtoBuf.IExtensible
  {
    private string _ActionContent = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ActionContent", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string ActionContent
    {
      get { return _ActionContent; }
      set { _ActionContent = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RequestChangeMeetingMode")]
  public class RequestChangeMeetingMode : global::ProtoBuf.IExtensible
  {
    private uint _MessageNo;
    private MeetingMode _Mode;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
      get { return _MessageNo; }
      set { _MessageNo = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Mode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(MeetingMode.UnknownMeetingMode)]
    public MeetingMode Mode
    {
      get { return _Mode; }
      set { _Mode = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RequestChangeMeetingModeResponse")]
  public class RequestChangeMeetingModeResponse : global::ProtoBuf.IExtensible
  {
    private uint _MessageNo;
    private ChangeMeetingModeResult _RequestResult = ChangeMeetingModeResult.ServerError;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
      get { return _MessageNo; }
      set { _MessageNo = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"RequestResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(ChangeMeetingModeResult.ServerError)]
    public ChangeMeetingModeResult RequestResult
    {
      get { return _RequestResult; }
      set { _RequestResult = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ChangeMeetingModeNotification")]
  public class ChangeMeetingModeNotification : global::ProtoBuf.IExtensible
  {
    private MeetingMode _Mode;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Mode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(MeetingMode.UnknownMeetingMode)]
    public MeetingMode Mode
    {
      get { return _Mode; }
      set { _Mode = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RequestCollaborate")]
  public class RequestCollaborate : global::ProtoBuf.IExtensible
  {
    private uint _MessageNo;
    private bool _Collaborate;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
      get { return _MessageNo; }
      set { _MessageNo = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Collaborate", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool Collaborate
    {
      get { return _Collaborate; }
      set { _Collaborate = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RequestCollaborateResponse")]
  public class RequestCollaborateResponse : global::ProtoBuf.IExtensible
  {
    private uint _MessageNo;
    private RequestCollaborateResult _OperationResult;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
      get { return _MessageNo; }
      set { _MessageNo = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(RequestCollaborateResult.Unknown)]
    public RequestCollaborateResult OperationResult
    {
      get { return _OperationResult; }
      set { _OperationResult = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CollaborateNotification")]
  public class CollaborateNotification : global::ProtoBuf.IExtensible
  {
    private bool _Collaborate;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Collaborate", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool Collaborate
    {
      get { return _Collaborate; }
      set { _Collaborate = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RequestNavigate")]
  public class RequestNavigate : global::ProtoBuf.IExtensible
  {
    private uint _MessageNo;
    private Navigation _Navigation;
    private bool _sync;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
      get { return _MessageNo; }
      set { _MessageNo = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Navigation", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public Navigation Navigation
    {
      get { return _Navigation; }
      set { _Navigation = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"sync", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool sync
    {
      get { return _sync; }
      set { _sync = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RequestNavigateResponse")]
  public class RequestNavigateResponse : global::ProtoBuf.IExtensible
  {
    private uint _MessageNo;
    private RequestNavigateResult _OperationResult;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
      get { return _MessageNo; }
      set { _MessageNo = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(RequestNavigateResult.Unknown)]
    public RequestNavigateResult OperationResult
    {
      get { return _OperationResult; }
      set { _OperationResult = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"NavigateNotification")]
  public class NavigateNotification : global::ProtoBuf.IExtensible
  {
    private Navigation _Navigation;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Navigation", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public Navigation Navigation
    {
      get { return _Navigation; }
      set { _Navigation = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }


  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RequestSyncAll")]
  public class RequestSyncAll : global::ProtoBuf.IExtensible
  {
    private uint _MessageNo;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
      get { return _MessageNo; }
      set { _MessageNo = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RequestSyncAllResponse")]
  public class RequestSyncAllResponse : global::ProtoBuf.IExtensible
  {
    private uint _MessageNo;
    private RequestSyncAllResult _RequestResult = RequestSyncAllResult.ServerError;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
      get { return _MessageNo; }
      set { _MessageNo = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"RequestResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(RequestSyncAllResult.ServerError)]
    public RequestSyncAllResult RequestResult
    {
      get { return _RequestResult; }
      set { _RequestResult = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SyncAllNotification")]
  public class SyncAllNotification : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RequestUndo")]
  public class RequestUndo : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.Message.bcl.Guid _NoteId;
    private global::ProtoBuf.Message.bcl.Guid _NotePageId;
    private bool _IsSubView;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"NoteId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid NoteId
    {
      get { return _NoteId; }
      set { _NoteId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"NotePageId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid NotePageId
    {
      get { return _NotePageId; }
      set { _NotePageId = value; }
    }

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"IsSubView", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsSubView
    {
      get { return _IsSubView; }
      set { _IsSubView = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RequestRedo")]
  public class RequestRedo : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.Message.bcl.Guid _NoteId;
    private global::ProtoBuf.Message.bcl.Guid _NotePageId;
    private bool _IsSubView;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"NoteId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid NoteId
    {
      get { return _NoteId; }
      set { _NoteId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"NotePageId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid NotePageId
    {
      get { return _NotePageId; }
      set { _NotePageId = value; }
    }

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"IsSubView", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsSubView
    {
      get { return _IsSubView; }
      set { _IsSubView = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ScreenSharingRequestUndo")]
  public class ScreenSharingRequestUndo : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ScreenSharingRequestRedo")]
  public class ScreenSharingRequestRedo : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DeleteNotePage")]
  public class DeleteNotePage : global::ProtoBuf.IExtensible
  {
    private uint _MessageNo;
    private global::ProtoBuf.Message.bcl.Guid _NoteId;
    private global::ProtoBuf.Message.bcl.Guid _NotePageId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
      get { return _MessageNo; }
      set { _MessageNo = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"NoteId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid NoteId
    {
      get { return _NoteId; }
      set { _NoteId = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"NotePageId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid NotePageId
    {
      get { return _NotePageId; }
      set { _NotePageId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DeleteNotePageResponse")]
  public class DeleteNotePageResponse : global::ProtoBuf.IExtensible
  {
    private uint _MessageNo;
    private DeleteNotePageResult _OperationResult;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
      get { return _MessageNo; }
      set { _MessageNo = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(DeleteNotePageResult.Unknown)]
    public DeleteNotePageResult OperationResult
    {
      get { return _OperationResult; }
      set { _OperationResult = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DeleteNotePageNotification")]
  public class DeleteNotePageNotification : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.Message.bcl.Guid _NoteId;
    private global::ProtoBuf.Message.bcl.Guid _NotePageId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"NoteId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid NoteId
    {
      get { return _NoteId; }
      set { _NoteId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"NotePageId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid NotePageId
    {
      get { return _NotePageId; }
      set { _NotePageId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Note")]
  public class Note : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.Message.bcl.Guid _Id;
    private global::ProtoBuf.Message.bcl.Guid _OriginalFileId;
    private string _Title = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Id", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid Id
    {
      get { return _Id; }
      set { _Id = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Title", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Title
    {
      get { return _Title; }
      set { _Title = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"OriginalFileId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid OriginalFileId
    {
      get { return _OriginalFileId; }
      set { _OriginalFileId = value; }
    }
    private readonly global::System.Collections.Generic.List<NotePage> _Pages = new global::System.Collections.Generic.List<NotePage>();
    [global::ProtoBuf.ProtoMember(4, Name=@"Pages", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<NotePage> Pages
    {
      get { return _Pages; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"NotePage")]
  public class NotePage : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.Message.bcl.Guid _Id;
    private NoteItemCollection _ItemCollection;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Id", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid Id
    {
      get { return _Id; }
      set { _Id = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ItemCollection", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public NoteItemCollection ItemCollection
    {
      get { return _ItemCollection; }
      set { _ItemCollection = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"NoteItemCollection")]
  public class NoteItemCollection : global::ProtoBuf.IExtensible
  {
    private readonly global::System.Collections.Generic.List<NoteItem> _Items = new global::System.Collections.Generic.List<NoteItem>();
    [global::ProtoBuf.ProtoMember(1, Name=@"Items", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<NoteItem> Items
    {
      get { return _Items; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"NoteItem")]
  public class NoteItem : global::ProtoBuf.IExtensible
  {
    private NoteItem.NoteItemType _Type;
    private global::ProtoBuf.Message.bcl.Guid _Id;
    private global::ProtoBuf.Message.bcl.Guid _Creator;
    private global::ProtoBuf.Message.bcl.Guid _LastAuthor;
    private TOPoint _Position;
    private double _Width;
    private double _Height;
    private double _Rotate;
    private NoteStrokeItem _NoteStroke;
    private NoteImageItem _NoteImage;
    private NoteTextItem _NoteText;
    private ActionItem _Action;
    [global::ProtoBuf.ProtoContract(Name=@"NoteItemType")]
    public enum NoteItemType
    {
            
      [global::ProtoBuf.ProtoEnum(Name=@"Unknown", Value=0)]
      Unknown = 0,
            
      [global::ProtoBuf.ProtoEnum(Name=@"Stroke", Value=1)]
      Stroke = 1,
            
      [global::ProtoBuf.ProtoEnum(Name=@"Image", Value=2)]
      Image = 2,
            
      [global::ProtoBuf.ProtoEnum(Name=@"Text", Value=3)]
      Text = 3
    }

    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public NoteItem.NoteItemType Type
    {
      get { return _Type; }
      set { _Type = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Id", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid Id
    {
      get { return _Id; }
      set { _Id = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Creator", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid Creator
    {
      get { return _Creator; }
      set { _Creator = value; }
    }

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"LastAuthor", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid LastAuthor
    {
      get { return _LastAuthor; }
      set { _LastAuthor = value; }
    }

    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"Position", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public TOPoint Position
    {
      get { return _Position; }
      set { _Position = value; }
    }
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"Width", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(double))]
    public double Width
    {
      get { return _Width; }
      set { _Width = value; }
    }
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"Height", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(double))]
    public double Height
    {
      get { return _Height; }
      set { _Height = value; }
    }
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"Rotate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(double))]
    public double Rotate
    {
      get { return _Rotate; }
      set { _Rotate = value; }
    }
    [global::ProtoBuf.ProtoMember(100, IsRequired = false, Name=@"NoteStroke", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public NoteStrokeItem NoteStroke
    {
      get { return _NoteStroke; }
      set { _NoteStroke = value; }
    }
    [global::ProtoBuf.ProtoMember(101, IsRequired = false, Name=@"NoteImage", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public NoteImageItem NoteImage
    {
      get { return _NoteImage; }
      set { _NoteImage = value; }
    }
    [global::ProtoBuf.ProtoMember(102, IsRequired = false, Name=@"NoteText", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public NoteTextItem NoteText
    {
      get { return _NoteText; }
      set { _NoteText = value; }
    }

    [global::ProtoBuf.ProtoMember(103, IsRequired = false, Name=@"Action", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ActionItem Action
    {
      get { return _Action; }
      set { _Action = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ActionItem")]
  public class ActionItem : global::ProtoBuf.IExtensible
  {
    private string _command = "";
    private string _parameter = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"command", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string command
    {
      get { return _command; }
      set { _command = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"parameter", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string parameter
    {
      get { return _parameter; }
      set { _parameter = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
}

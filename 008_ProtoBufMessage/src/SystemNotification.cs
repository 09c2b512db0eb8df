using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.Message
{
  /// <summary>
  /// This message is sent by the Meeting Controller to the participants of a meeting to notify of 
  /// simple text message.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SystemNotification")]
  public partial class SystemNotification : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Not nullable: an unset type reads back as the enum default, which matches the
    /// UnknownSystemNotificationType DefaultValue.
    /// </summary>
    private SystemNotificationType _SystemNotificationType;
    
    /// <summary>
    /// indicating kind of notification, e.g. UserJoinMeetingNotification
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"SystemNotificationType", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(global::ProtoBuf.Message.SystemNotificationType.UnknownSystemNotificationType)]
    public SystemNotificationType SystemNotificationType
    {
      get { return _SystemNotificationType; }
      set { _SystemNotificationType = value; }
    }
  
    /// <summary>
    /// Readonly and created eagerly so deserialization can append into it; the list is never null,
    /// and it is empty when no parameters arrive.
    /// </summary>
    private readonly global::System.Collections.Generic.List<string> _parameters = new global::System.Collections.Generic.List<string>();
    
    /// <summary>
    /// parameters if any
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"parameters", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<string> parameters
    {
      // There is no setter; callers add to or clear this list instead of replacing it, and its
      // order is the wire order.
      get { return _parameters; }
    }
  
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}

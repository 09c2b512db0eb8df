/*
 * A notification with a single flag that tells the receiver whether it may turn on conferencing
 * control.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace ProtoBuf.Message
{

    /// <summary>
    ///  管理方是否允许开启会议控制Notification
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"ControlConferencingNotification")]
    public class ControlConferencingNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// False is the default and is not written. A notification with EnableConferencing false
        /// therefore serializes to an empty message, and it still decodes as false.
        /// </summary>
        private bool _EnableConferencing = false;
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"EnableConferencing", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(false)]
        public bool EnableConferencing
        {
            get => _EnableConferencing;
            set => _EnableConferencing = value;
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006

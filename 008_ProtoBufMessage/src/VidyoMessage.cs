/*
 * Defines protobuf-net message contracts for a video room: a status, a request notification, an
 * information request with its response, and the two user-information shapes that the response can
 * carry. Each property keeps a fixed tag number and a DefaultValue equal to its field initializer,
 * so an unset optional field is left off the wire and reads back as that default. Each class keeps
 * an extension object that stores fields it does not recognize, which lets newer messages pass
 * through unchanged.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.Message
{
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = "VidyoStatus")]
    public partial class VidyoStatus : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// protobuf-net creates an instance through this parameterless constructor and then sets
        /// each field read from the stream.
        /// </summary>
        public VidyoStatus() { }

        /// <summary>
        /// Starts at the same value as the DefaultValue below, so a fresh instance writes no Status
        /// field.
        /// </summary>
        private VidyoStatusCode _Status = VidyoStatusCode.UnknownVidyoStatusCode;
        /// <summary>
        /// Tag 1; the enum is written as a plain varint through TwosComplement.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"Status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(VidyoStatusCode.UnknownVidyoStatusCode)]
        public VidyoStatusCode Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        /// <summary>
        /// An empty string matches DefaultValue, so an empty RoomId is not sent and the reader sees
        /// "" again.
        /// </summary>
        private string _RoomId = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"RoomId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string RoomId
        {
            get { return _RoomId; }
            set { _RoomId = value; }
        }

        /// <summary>
        /// Tag 3. Like the other strings here it starts as "", never null, on a freshly built
        /// instance.
        /// </summary>
        private string _PinCode = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"PinCode", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string PinCode
        {
            get { return _PinCode; }
            set { _PinCode = value; }
        }

        /// <summary>
        /// Defaults to false, so only a true value costs space on the wire.
        /// </summary>
        private bool _IsRequestOn;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"IsRequestOn", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool IsRequestOn
        {
            get { return _IsRequestOn; }
            set { _IsRequestOn = value; }
        }

        /// <summary>
        /// Tag 5 comes after the bool at tag 4; tags are fixed per member and do not follow
        /// declaration order.
        /// </summary>
        private string _RoomKey = "";
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"RoomKey", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string RoomKey
        {
            get { return _RoomKey; }
            set { _RoomKey = value; }
        }

        /// <summary>
        /// Tag 6, also omitted while false.
        /// </summary>
        private bool _IsMutedByDefault;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"IsMutedByDefault", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool IsMutedByDefault
        {
            get { return _IsMutedByDefault; }
            set { _IsMutedByDefault = value; }
        }

        /// <summary>
        /// Holds unrecognized fields read from the wire; it stays null until GetExtensionObject is
        /// asked to create it.
        /// </summary>
        private IExtension extensionObject;
        /// <summary>
        /// Explicit interface member, so it is reached only through IExtensible; it hands the field
        /// by ref so protobuf-net can fill it lazily.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = "VidyoRequestNotify")]
    public partial class VidyoRequestNotify : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Carries only the IsRequestOn flag, at tag 1 instead of tag 4 as in VidyoStatus.
        /// </summary>
        public VidyoRequestNotify() { }

        private bool _IsRequestOn;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"IsRequestOn", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool IsRequestOn
        {
            get { return _IsRequestOn; }
            set { _IsRequestOn = value; }
        }
        /// <summary>
        /// Keeps unknown fields for this message separately from VidyoStatus.
        /// </summary>
        private IExtension extensionObject;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = "GetVidyoInformation")]
    public partial class GetVidyoInformation : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Request message: a location string plus a MessageNo counter.
        /// </summary>
        public GetVidyoInformation() { }

        /// <summary>
        /// Tag 1, sent only when not empty.
        /// </summary>
        private string _VidyoLocation = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"VidyoLocation", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string VidyoLocation
        {
            get { return _VidyoLocation; }
            set { _VidyoLocation = value; }
        }

        /// <summary>
        /// Tag 2; as an unsigned varint, 0 is omitted and a value of 300 takes two bytes.
        /// </summary>
        private uint _MessageNo;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get { return _MessageNo; }
            set { _MessageNo = value; }
        }

        private IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = "GetVidyoInformationResponse")]
    public partial class GetVidyoInformationResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Response message carrying a success flag, the nested information and its own MessageNo.
        /// </summary>
        public GetVidyoInformationResponse() { }

        private bool _Successful;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"Successful", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool Successful
        {
            get { return _Successful; }
            set { _Successful = value; }
        }

        /// <summary>
        /// A nested message with a null default, so a response without information writes no tag 2
        /// at all.
        /// </summary>
        private VidyoInformation _VidyoInfo;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"VidyoInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public VidyoInformation VidyoInfo
        {
            get { return _VidyoInfo; }
            set { _VidyoInfo = value; }
        }

        /// <summary>
        /// Tag 3 here, while the request puts MessageNo at tag 2; tag numbers are scoped to each
        /// message.
        /// </summary>
        private uint _MessageNo;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get { return _MessageNo; }
            set { _MessageNo = value; }
        }

        private IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = "VidyoInformation")]
    public partial class VidyoInformation : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Holds a user type and two optional nested shapes; nothing in this class ties the type to
        /// which shape is filled, so readers must check each for null.
        /// </summary>
        public VidyoInformation() { }

        /// <summary>
        /// Unset until assigned; UnknownVidyoUserType is both the initializer and the default left
        /// off the wire.
        /// </summary>
        private VidyoUserType _UserType = VidyoUserType.UnknownVidyoUserType;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"UserType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(VidyoUserType.UnknownVidyoUserType)]
        public VidyoUserType UserType
        {
            get { return _UserType; }
            set { _UserType = value; }
        }

        /// <summary>
        /// Tag 2, null by default and written only when assigned.
        /// </summary>
        private SharedUser _SharedUserInformation;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"SharedUserInformation", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public SharedUser SharedUserInformation
        {
            get { return _SharedUserInformation; }
            set { _SharedUserInformation = value; }
        }

        /// <summary>
        /// Tag 3, the second optional shape, independent of tag 2.
        /// </summary>
        private NamedUser _NamedUserInformation;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"NamedUserInformation", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public NamedUser NamedUserInformation
        {
            get { return _NamedUserInformation; }
            set { _NamedUserInformation = value; }
        }

        private IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = "SharedUser")]
    public partial class SharedUser : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Two string fields at tags 1 and 2, each "" by default and omitted while empty.
        /// </summary>
        public SharedUser() { }

        private string _RoomKey = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"RoomKey", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string RoomKey
        {
            get { return _RoomKey; }
            set { _RoomKey = value; }
        }

        private string _PinCode = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"PinCode", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string PinCode
        {
            get { return _PinCode; }
            set { _PinCode = value; }
        }

        private IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = "NamedUser")]
    public partial class NamedUser : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The richer shape, with four string fields at tags 1 to 4.
        /// </summary>
        public NamedUser() { }

        private string _RoomId = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"RoomId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string RoomId
        {
            get { return _RoomId; }
            set { _RoomId = value; }
        }

        private string _PinCode = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"PinCode", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string PinCode
        {
            get { return _PinCode; }
            set { _PinCode = value; }
        }

        /// <summary>
        /// Tag 3; an empty value is not written.
        /// </summary>
        private string _VidyoUserName = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"VidyoUserName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string VidyoUserName
        {
            get { return _VidyoUserName; }
            set { _VidyoUserName = value; }
        }

        /// <summary>
        /// Tag 4; also left off the wire while empty.
        /// </summary>
        private string _VidyoUserPassword = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"VidyoUserPassword", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string VidyoUserPassword
        {
            get { return _VidyoUserPassword; }
            set { _VidyoUserPassword = value; }
        }

        /// <summary>
        /// Unknown-field store like the others, created only on demand.
        /// </summary>
        private IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}

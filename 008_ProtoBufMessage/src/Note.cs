/*
 * Defines protobuf-net contracts for note content: a stroke item made of drawing attributes and an
 * ordered list of stylus points, an image item referenced by identifier, a text item with font,
 * color and spacing settings, and an operation that pairs an operation type with an item and a
 * z-index. Each class only holds values. protobuf-net builds it through the parameterless
 * constructor and maps properties by field number, omitting members equal to their declared
 * defaults. Each class keeps an extension store, so fields it does not declare survive a read and
 * rewrite.
 */
using System;

using System.Collections.Generic;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [global::ProtoBuf.ProtoContract(Name=@"NoteStrokeItem")]
    [global::System.Serializable]
    public partial class NoteStrokeItem : global::ProtoBuf.IExtensible
    {
        public NoteStrokeItem() {}
        
        private DrawingAttributes _DrawingAttributes;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"DrawingAttributes", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public DrawingAttributes DrawingAttributes
        {
          get { return _DrawingAttributes; }
          set { _DrawingAttributes = value; }
        }
        /// <summary>
        /// The list is readonly and has only a getter. protobuf-net appends decoded points to this
        /// instance, so a stroke's points keep their wire order. An empty list writes no field 2,
        /// and callers add points with Add.
        /// </summary>
        private readonly List<NoteStylusPoint> _StylusPoints = new List<NoteStylusPoint>();
        /// <summary>
        /// Repeated member with no default. Each point is written as its own field 2 entry, in list
        /// order.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name=@"StylusPoints", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<NoteStylusPoint> StylusPoints
        {
          get { return _StylusPoints; }
        }
        private IExtension extensionObject;

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
    
    [global::ProtoBuf.ProtoContract(Name=@"NoteImageItem")]
    [global::System.Serializable]
    public partial class NoteImageItem : global::ProtoBuf.IExtensible
    {
        public NoteImageItem() {}
        
        /// <summary>
        /// Written as bcl.Guid because this file imports System but not the bcl namespace. A bare
        /// Guid here would bind to System.Guid instead.
        /// </summary>
        private bcl.Guid _ImageId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ImageId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public bcl.Guid ImageId
        {
          get { return _ImageId; }
          set { _ImageId = value; }
        }
        private IExtension extensionObject;

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
  
    [global::ProtoBuf.ProtoContract(Name=@"NoteTextItem")]
    [global::System.Serializable]
    public partial class NoteTextItem : global::ProtoBuf.IExtensible
    {
        public NoteTextItem() {}
        
        /// <summary>
        /// Starts as "" to match DefaultValue(""). Empty text is omitted, and an absent field 1
        /// reads back as "" rather than null.
        /// </summary>
        private string _Text = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Text", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Text
        {
          get { return _Text; }
          set { _Text = value; }
        }
        private int _FontSize;
        /// <summary>
        /// Int at field 2 as a varint. Size 0 is omitted, and a negative value would take ten
        /// bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"FontSize", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int FontSize
        {
          get { return _FontSize; }
          set { _FontSize = value; }
        }
        private Color _FontColor;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"FontColor", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Color FontColor
        {
          get { return _FontColor; }
          set { _FontColor = value; }
        }
        private Color _BackgroundColor;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"BackgroundColor", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Color BackgroundColor
        {
          get { return _BackgroundColor; }
          set { _BackgroundColor = value; }
        }
        /// <summary>
        /// Font name string at field 5. It follows the same empty-string default rule as Text.
        /// </summary>
        private string _Font = "";
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"Font", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Font
        {
          get { return _Font; }
          set { _Font = value; }
        }
        /// <summary>
        /// A LineSpacingRate of 0.0 equals the declared default and is not written, so 0.0 and an
        /// absent field read the same.
        /// </summary>
        private double _LineSpacingRate;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"LineSpacingRate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(double))]
        public double LineSpacingRate
        {
          get { return _LineSpacingRate; }
          set { _LineSpacingRate = value; }
        }
        private IExtension extensionObject;

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
  
    [global::ProtoBuf.ProtoContract(Name=@"NoteOperation")]
    [global::System.Serializable]
    public partial class NoteOperation : global::ProtoBuf.IExtensible
    {
        public NoteOperation() {}
        
        /// <summary>
        /// Unknown (0) is the declared default and is omitted. An operation whose type was never
        /// set arrives as Unknown.
        /// </summary>
        private OperationType _Type;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(OperationType.Unknown)]
        public OperationType Type
        {
          get { return _Type; }
          set { _Type = value; }
        }
        /// <summary>
        /// Carries a single item per operation. When it is unset, nothing is written for field 2.
        /// </summary>
        private NoteItem _NoteItem;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"NoteItem", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public NoteItem NoteItem
        {
          get { return _NoteItem; }
          set { _NoteItem = value; }
        }
        private int _ZIndex;
        /// <summary>
        /// Int varint at field 3. Zero is omitted, so z-index 0 and a missing field 3 both read as
        /// 0, and a negative z-index takes ten bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ZIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int ZIndex
        {
          get { return _ZIndex; }
          set { _ZIndex = value; }
        }

        /// <summary>
        /// Nested enum, referred to from outside as NoteOperation.OperationType. ProtoEnum pins the
        /// wire values 0 to 4, so reordering or renumbering members changes what peers decode.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"OperationType")]
        public enum OperationType
        {
            [global::ProtoBuf.ProtoEnum(Name=@"Unknown", Value=0)]
            Unknown = 0,
            [global::ProtoBuf.ProtoEnum(Name=@"Insert", Value=1)]
            Insert = 1,
            [global::ProtoBuf.ProtoEnum(Name=@"Modify", Value=2)]
            Modify = 2,
            [global::ProtoBuf.ProtoEnum(Name=@"Delete", Value=3)]
            Delete = 3,
            [global::ProtoBuf.ProtoEnum(Name=@"MoveZIndex", Value=4)]
            MoveZIndex = 4
        }

        private IExtension extensionObject;

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
}

#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using scg = global::System.Collections.Generic;
namespace ZentaRix {

  #region Messages

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBMsgItemUseSpecialRequest")]
  public partial class PBMsgItemUseSpecialRequest : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Three signed ints as fields 1 to 3, all plain varints. For example, slot 2, count 0 and
    /// logic_code 5 serialize as 08 02 18 05. Key 0x08 is field 1 with wire type 0, count is
    /// dropped because it equals its default of 0, and 0x18 is (3 &lt;&lt; 3) | 0 for field 3.
    /// </summary>
    public PBMsgItemUseSpecialRequest() {}

    private int _slot;
    /// <summary>
    /// TwosComplement on an int writes a negative value as a sign-extended varint, so a slot of -1
    /// costs ten bytes here, unlike the ZigZag fields later in the file.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"slot", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int slot {
      get { return _slot; }
      set { _slot = value; }
    }

    private int _count;
    /// <summary>
    /// A zero count is not written, so the receiver cannot tell zero from absent: both read back as
    /// 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int count {
      get { return _count; }
      set { _count = value; }
    }

    private int _logic_code;
    /// <summary>
    /// Renumbering this or any other tag changes the bytes, so peers still using the old number
    /// would put the value into another field or into the extension store.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"logic_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int logic_code {
      get { return _logic_code; }
      set { _logic_code = value; }
    }
    /// <summary>
    /// Starts null. protobuf-net fills it only when incoming bytes hold tags this class does not
    /// declare, and it writes those bytes back out when the object is serialized again, so unknown
    /// fields survive a round trip.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Passes the field by ref to Extensible.GetExtensionObject. With createIfMissing true, it
    /// allocates the backing store into extensionObject on first use; with false, it returns what
    /// is there, which may be null. Every class in this file repeats this same field and method
    /// pair.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBMsgGoldenBagTimesRequest")]
  public partial class PBMsgGoldenBagTimesRequest : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Declares no fields, so an instance serializes to zero bytes; only the message's type carries
    /// meaning.
    /// </summary>
    public PBMsgGoldenBagTimesRequest() {}
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBMsgGoldenBagTimesResponse")]
  public partial class PBMsgGoldenBagTimesResponse : global::ProtoBuf.IExtensible {
    /// <summary>
    /// A uint with TwosComplement is an ordinary varint: 0 is omitted, 127 takes one byte, and 128
    /// takes two (80 01).
    /// </summary>
    public PBMsgGoldenBagTimesResponse() {}

    private uint _times;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"times", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint times {
      get { return _times; }
      set { _times = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBMsgGoldenBagUseResponse")]
  public partial class PBMsgGoldenBagUseResponse : global::ProtoBuf.IExtensible {
    /// <summary>
    /// A bool, a count and a list of PBMsgItemQuantity. The list is tag 3 and is written as one
    /// length-delimited entry per element, in list order.
    /// </summary>
    public PBMsgGoldenBagUseResponse() {}

    private bool _result;
    /// <summary>
    /// A bool under DataFormat.Default is a 0/1 varint. False equals the default and is omitted, so
    /// a missing field reads back as false.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool result {
      get { return _result; }
      set { _result = value; }
    }

    /// <summary>
    /// Here times is tag 2, while PBMsgGoldenBagTimesResponse puts it at tag 1. As a result, the
    /// bytes 08 01 from that message would decode here as result true with times 0.
    /// </summary>
    private uint _times;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"times", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint times {
      get { return _times; }
      set { _times = value; }
    }

    /// <summary>
    /// Readonly and getter-only: senders add to this list rather than replace it, and protobuf-net
    /// appends each decoded element to it. An empty list writes nothing, and a missing field leaves
    /// the list empty, never null.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ZentaRix.PBMsgItemQuantity> _item_list = new global::System.Collections.Generic.List<ZentaRix.PBMsgItemQuantity>();
    [global::ProtoBuf.ProtoMember(3, Name=@"item_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ZentaRix.PBMsgItemQuantity> item_list {
      get { return _item_list; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBMsgCharNameChangeRequest")]
  public partial class PBMsgCharNameChangeRequest : global::ProtoBuf.IExtensible {
    /// <summary>
    /// A string and an int slot. The string goes on the wire as length-prefixed UTF-8 under key
    /// 0x0A, field 1 with wire type 2.
    /// </summary>
    public PBMsgCharNameChangeRequest() {}

    /// <summary>
    /// Initialized so that a new or decoded message with no field 1 yields an empty string rather
    /// than null. Because DefaultValue matches that initializer, the same value is left off when
    /// serializing.
    /// </summary>
    private string _new_name = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"new_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string new_name {
      get { return _new_name; }
      set { _new_name = value; }
    }

    private int _item_slot;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"item_slot", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int item_slot {
      // Field 2 with key byte 0x10. A slot of 0 is omitted, like the other defaulted ints.
      get { return _item_slot; }
      set { _item_slot = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBMsgCharNameChangeResponse")]
  public partial class PBMsgCharNameChangeResponse : global::ProtoBuf.IExtensible {
    /// <summary>
    /// A single signed code carried in ZigZag, so small negative codes stay as short as small
    /// positive ones.
    /// </summary>
    public PBMsgCharNameChangeResponse() {}

    private int _result_code;
    /// <summary>
    /// ZigZag maps n to (n &lt;&lt; 1) ^ (n &gt;&gt; 31): -1 becomes 1 and 1 becomes 2, so -1 costs
    /// one byte here versus ten under TwosComplement. Changing this DataFormat on one side only
    /// misreads values. For example, a 1 written as ZigZag arrives as 2 to a plain varint reader.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"result_code", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int result_code {
      get { return _result_code; }
      set { _result_code = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBPetMatrixSetCoreRequest")]
  public partial class PBPetMatrixSetCoreRequest : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Wraps one PBPetMatrixCore as an embedded, length-delimited message under field 1, key byte
    /// 0x0A.
    /// </summary>
    public PBPetMatrixSetCoreRequest() {}

    private ZentaRix.PBPetMatrixCore _matrix_core;
    /// <summary>
    /// Defaults to null, and a null value is not written. A receiver that gets no field 1 keeps
    /// matrix_core null, so readers must check it before dereferencing.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"matrix_core", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ZentaRix.PBPetMatrixCore matrix_core {
      get { return _matrix_core; }
      set { _matrix_core = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBPetMatrixSetCoreResponse")]
  public partial class PBPetMatrixSetCoreResponse : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Replies with a whole PBPetMatrix, so setting one core returns the matrix's ids, level, power
    /// and full core list rather than just the changed entry.
    /// </summary>
    public PBPetMatrixSetCoreResponse() {}

    private ZentaRix.PBPetMatrix _matrix;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"matrix", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ZentaRix.PBPetMatrix matrix {
      get { return _matrix; }
      set { _matrix = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBPetMatrixUseRequest")]
  public partial class PBPetMatrixUseRequest : global::ProtoBuf.IExtensible {
    public PBPetMatrixUseRequest() {}

    private int _matrix_id;
    /// <summary>
    /// Here matrix_id is a ZigZag int, while PBPetMatrix.matrix_id is an unsigned plain varint. The
    /// same number is encoded differently: 3 is sent as 6 here and as 3 there.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"matrix_id", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int matrix_id {
      get { return _matrix_id; }
      set { _matrix_id = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBPetMatrixUseResponse")]
  public partial class PBPetMatrixUseResponse : global::ProtoBuf.IExtensible {
    public PBPetMatrixUseResponse() {}

    private int _matrx_id;
    /// <summary>
    /// The property and its proto Name both read matrx_id. The wire carries only tag 1, so the
    /// spelling does not affect the encoded bytes, only schema names.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"matrx_id", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int matrx_id {
      get { return _matrx_id; }
      set { _matrx_id = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBPetMatrixLevelUpRequest")]
  public partial class PBPetMatrixLevelUpRequest : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Same single ZigZag tag-1 field as PBPetMatrixUseRequest and PBPetMatrixLevelDownRequest. A
    /// given matrix_id produces identical bytes in all three, so only the message type tells them
    /// apart.
    /// </summary>
    public PBPetMatrixLevelUpRequest() {}

    private int _matrix_id;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"matrix_id", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int matrix_id {
      get { return _matrix_id; }
      set { _matrix_id = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBPetMatrixLevelDownRequest")]
  public partial class PBPetMatrixLevelDownRequest : global::ProtoBuf.IExtensible {
    public PBPetMatrixLevelDownRequest() {}

    private int _matrix_id;
    /// <summary>
    /// A matrix_id of 0 equals the default and is omitted, so the payload is then empty and matches
    /// an instance that never set the field.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"matrix_id", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int matrix_id {
      get { return _matrix_id; }
      set { _matrix_id = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBPetMatrixInfoRequest")]
  public partial class PBPetMatrixInfoRequest : global::ProtoBuf.IExtensible {
    /// <summary>
    /// No fields; an instance serializes to zero bytes.
    /// </summary>
    public PBPetMatrixInfoRequest() {}
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBPetMatrixInfoResponse")]
  public partial class PBPetMatrixInfoResponse : global::ProtoBuf.IExtensible {
    public PBPetMatrixInfoResponse() {}

    /// <summary>
    /// Any number of PBPetMatrix entries under tag 1. Decoding appends them in arrival order, and
    /// duplicates are kept as separate entries.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ZentaRix.PBPetMatrix> _formation_info = new global::System.Collections.Generic.List<ZentaRix.PBPetMatrix>();
    [global::ProtoBuf.ProtoMember(1, Name=@"formation_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ZentaRix.PBPetMatrix> formation_info {
      get { return _formation_info; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBPetMatrix")]
  public partial class PBPetMatrix : global::ProtoBuf.IExtensible {
    /// <summary>
    /// The matrix record that PBPetMatrixSetCoreResponse, PBPetMatrixActiveInform and
    /// PBPetMatrixInfoResponse embed. Its tags are 1 through 6, but they are not declared in
    /// numeric order.
    /// </summary>
    public PBPetMatrix() {}

    private uint _sheet_id;
    /// <summary>
    /// An unsigned plain varint, as in PBPetItem, unlike the signed ZigZag sheet_id in
    /// PBPetExchangeRequest.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"sheet_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint sheet_id {
      get { return _sheet_id; }
      set { _sheet_id = value; }
    }

    private uint _matrix_id;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"matrix_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint matrix_id {
      get { return _matrix_id; }
      set { _matrix_id = value; }
    }

    private uint _matrix_level;
    /// <summary>
    /// A level of 0 equals the default and is not written, so a level-0 matrix and one with no
    /// level set decode the same.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"matrix_level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint matrix_level {
      get { return _matrix_level; }
      set { _matrix_level = value; }
    }

    /// <summary>
    /// Declared between tags 3 and 4 but numbered 6: the tag, not the position in the class,
    /// identifies it on the wire. Each core is its own length-delimited entry with key byte (6
    /// &lt;&lt; 3) | 2 = 0x32.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ZentaRix.PBPetMatrixCore> _matrix_core = new global::System.Collections.Generic.List<ZentaRix.PBPetMatrixCore>();
    [global::ProtoBuf.ProtoMember(6, Name=@"matrix_core", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ZentaRix.PBPetMatrixCore> matrix_core {
      get { return _matrix_core; }
    }

    private int _skill_state;
    /// <summary>
    /// Signed and ZigZag, unlike the three unsigned fields above, so a skill_state of -2 is sent as
    /// 3.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"skill_state", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int skill_state {
      get { return _skill_state; }
      set { _skill_state = value; }
    }

    private int _matrix_power;
    /// <summary>
    /// A power of 5 goes out as key byte 0x28, which is (5 &lt;&lt; 3) | 0, followed by the ZigZag
    /// value 10, or 0x0A.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"matrix_power", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int matrix_power {
      get { return _matrix_power; }
      set { _matrix_power = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBPetMatrixCore")]
  public partial class PBPetMatrixCore : global::ProtoBuf.IExtensible {
    /// <summary>
    /// A position paired with a 64-bit pet id. The same shape appears inside
    /// PBPetMatrix.matrix_core and alone in PBPetMatrixSetCoreRequest.
    /// </summary>
    public PBPetMatrixCore() {}

    private uint _pos_id;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"pos_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint pos_id {
      get { return _pos_id; }
      set { _pos_id = value; }
    }

    private ulong _pet_id;
    /// <summary>
    /// A ulong varint takes up to ten bytes. For example, 300 encodes as AC 02: the low seven bits
    /// with the continuation bit set, then the remaining bits. A pet_id of 0 is omitted.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"pet_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong pet_id {
      get { return _pet_id; }
      set { _pet_id = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBPetMatrixActiveInform")]
  public partial class PBPetMatrixActiveInform : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Embeds one PBPetMatrix under tag 1. With matrix_info left null, the message encodes as zero
    /// bytes and decodes with matrix_info still null.
    /// </summary>
    public PBPetMatrixActiveInform() {}

    private ZentaRix.PBPetMatrix _matrix_info;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"matrix_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ZentaRix.PBPetMatrix matrix_info {
      get { return _matrix_info; }
      set { _matrix_info = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBPetDecomposeRequest")]
  public partial class PBPetDecomposeRequest : global::ProtoBuf.IExtensible {
    /// <summary>
    /// A list of pet ids. No IsPacked is set, so each id is written with its own key byte 0x08;
    /// three ids cost three keys plus their varints.
    /// </summary>
    public PBPetDecomposeRequest() {}
    
    /// <summary>
    /// Decoding keeps ids in arrival order and keeps duplicates, since nothing here filters them.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ulong> _pet_id = new global::System.Collections.Generic.List<ulong>();
    [global::ProtoBuf.ProtoMember(1, Name=@"pet_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<ulong> pet_id {
      get { return _pet_id; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBPetExchangeRequest")]
  public partial class PBPetExchangeRequest : global::ProtoBuf.IExtensible {
    public PBPetExchangeRequest() {}

    private int _sheet_id;
    /// <summary>
    /// Here sheet_id is a signed ZigZag int, while PBPetItem and PBPetMatrix use an unsigned plain
    /// varint. A 5 sent here goes out as 10, and a reader expecting the other encoding would see
    /// 10.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"sheet_id", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int sheet_id {
      get { return _sheet_id; }
      set { _sheet_id = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBPetDebrisInfoRequest")]
  public partial class PBPetDebrisInfoRequest : global::ProtoBuf.IExtensible {
    /// <summary>
    /// No fields; an instance serializes to zero bytes.
    /// </summary>
    public PBPetDebrisInfoRequest() {}
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBResolveInfoResponse")]
  public partial class PBResolveInfoResponse : global::ProtoBuf.IExtensible {
    public PBResolveInfoResponse() {}

    /// <summary>
    /// A PBPetItem list under tag 1, the same tag and element type as
    /// PBPetDebrisInfoResponse.debris, so equal lists give equal bytes in both messages.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ZentaRix.PBPetItem> _item = new global::System.Collections.Generic.List<ZentaRix.PBPetItem>();
    [global::ProtoBuf.ProtoMember(1, Name=@"item", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ZentaRix.PBPetItem> item {
      get { return _item; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBPetItem")]
  public partial class PBPetItem : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Shared by PBResolveInfoResponse, PBPetDebrisInfoResponse and PBCallPetListResponse: an
    /// unsigned plain-varint sheet_id plus a signed ZigZag count.
    /// </summary>
    public PBPetItem() {}

    private uint _sheet_id;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"sheet_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint sheet_id {
      get { return _sheet_id; }
      set { _sheet_id = value; }
    }

    private int _count;
    /// <summary>
    /// ZigZag keeps a negative count short: -3 goes out as 5. A count of 0 is omitted and reads
    /// back as 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"count", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int count {
      get { return _count; }
      set { _count = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBExchangePetResponse")]
  public partial class PBExchangePetResponse : global::ProtoBuf.IExtensible {
    public PBExchangePetResponse() {}

    private ulong _pet_id;
    /// <summary>
    /// Same type, tag and encoding as PBPetMatrixCore.pet_id at tag 2, so a value taken from this
    /// reply can be stored there unchanged.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"pet_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong pet_id {
      get { return _pet_id; }
      set { _pet_id = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBPetDebrisInfoResponse")]
  public partial class PBPetDebrisInfoResponse : global::ProtoBuf.IExtensible {
    public PBPetDebrisInfoResponse() {}
    
    /// <summary>
    /// Appended to on decode like the other lists. An empty list encodes as an empty payload, which
    /// is the same as an instance that added nothing.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ZentaRix.PBPetItem> _debris = new global::System.Collections.Generic.List<ZentaRix.PBPetItem>();
    [global::ProtoBuf.ProtoMember(1, Name=@"debris", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ZentaRix.PBPetItem> debris {
      get { return _debris; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBPetCallInfoRequest")]
  public partial class PBPetCallInfoRequest : global::ProtoBuf.IExtensible {
    /// <summary>
    /// No fields; an instance serializes to zero bytes.
    /// </summary>
    public PBPetCallInfoRequest() {}
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBFreeCallRequest")]
  public partial class PBFreeCallRequest : global::ProtoBuf.IExtensible {
    public PBFreeCallRequest() {}

    private int _call_type;
    /// <summary>
    /// ZigZag int at tag 1. PBExpensiveCallRequest and PBExpensiveTipResponse use exactly this
    /// layout, so their bytes match for equal call_type values.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"call_type", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int call_type {
      get { return _call_type; }
      set { _call_type = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBExpensiveCallRequest")]
  public partial class PBExpensiveCallRequest : global::ProtoBuf.IExtensible {
    public PBExpensiveCallRequest() {}

    private int _call_type;
    /// <summary>
    /// A call_type of 0 is omitted, so a request of type 0 has an empty payload.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"call_type", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int call_type {
      get { return _call_type; }
      set { _call_type = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBExpensiveTipResponse")]
  public partial class PBExpensiveTipResponse : global::ProtoBuf.IExtensible {
    public PBExpensiveTipResponse() {}

    private int _call_type;
    /// <summary>
    /// Same single tag-1 ZigZag field as the two call requests above; for example, call_type 2 is
    /// sent as 08 04.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"call_type", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int call_type {
      get { return _call_type; }
      set { _call_type = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBCallPetListResponse")]
  public partial class PBCallPetListResponse : global::ProtoBuf.IExtensible {
    public PBCallPetListResponse() {}

    /// <summary>
    /// A PBPetItem list under tag 1, with the same append-on-decode behaviour as the other item
    /// lists.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ZentaRix.PBPetItem> _pet_item = new global::System.Collections.Generic.List<ZentaRix.PBPetItem>();
    [global::ProtoBuf.ProtoMember(1, Name=@"pet_item", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ZentaRix.PBPetItem> pet_item {
      get { return _pet_item; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBBattlefieldHarvestRequest")]
  public partial class PBBattlefieldHarvestRequest : global::ProtoBuf.IExtensible {
    public PBBattlefieldHarvestRequest() {}

    private uint _material_id;
    /// <summary>
    /// Two unsigned plain varints at tags 1 and 2.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"material_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint material_id {
      get { return _material_id; }
      set { _material_id = value; }
    }

    private uint _material_sheet_id;
    /// <summary>
    /// Tag 2 here but tag 1 in PBBattlefieldHarvestCancelRequest, so the same id produces different
    /// key bytes (0x10 versus 0x08) in the two messages.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"material_sheet_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint material_sheet_id {
      get { return _material_sheet_id; }
      set { _material_sheet_id = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBBattlefieldHarvestCancelRequest")]
  public partial class PBBattlefieldHarvestCancelRequest : global::ProtoBuf.IExtensible {
    public PBBattlefieldHarvestCancelRequest() {}

    private uint _material_sheet_id;
    /// <summary>
    /// The only field of the cancel message. An id of 0 is omitted, so the payload is then empty.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"material_sheet_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint material_sheet_id {
      get { return _material_sheet_id; }
      set { _material_sheet_id = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable]
  [global::ProtoBuf.ProtoContract(Name=@"PBBattlefieldHarvestStatusResponse")]
  public partial class PBBattlefieldHarvestStatusResponse : global::ProtoBuf.IExtensible {
    public PBBattlefieldHarvestStatusResponse() {}

    private int _harvest_status;
    /// <summary>
    /// Both fields are signed ZigZag ints, so a negative status stays short: -1 goes out as 1.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"harvest_status", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int harvest_status {
      get { return _harvest_status; }
      set { _harvest_status = value; }
    }

    private int _harvest_time;
    /// <summary>
    /// A harvest_time of 0 is omitted and reads back as 0, the same as a response that never set
    /// it.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"harvest_time", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int harvest_time {
      get { return _harvest_time; }
      set { _harvest_time = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  #endregion

}
#endregion Designer generated code

/*
 * Describes a protobuf-net message with seven fields, numbered 1 to 7. They are a PBMsgSlot, two
 * costs, two scores and two lists of PBMsgProp. The slot and the ints are optional, and a zero or
 * null value matches its DefaultValue, so it is left out when written. A reader therefore cannot
 * tell an absent field from one set to zero. The two lists are created with the object and are
 * exposed only through getters, so callers add items instead of replacing the list. Any undeclared
 * field that is read goes into the extension object.
 */
namespace ZentaRix
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMsgEchInfo")]
  public class PBMsgEchInfo : global::ProtoBuf.IExtensible
  {
    private PBMsgSlot _item_slot = null;
    /// <summary>
    /// The nested slot stays null until it is set or read from the wire, so code that reads
    /// item_slot must handle null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"item_slot", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public PBMsgSlot item_slot
    {
      get { return _item_slot; }
      set { _item_slot = value; }
    }
    private int _cost_lq;
    /// <summary>
    /// TwosComplement writes a negative value as a ten-byte varint, unlike the ZigZag fields in
    /// PBMoneyInfo. Sender and receiver must use the same format for each field number.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"cost_lq", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int cost_lq
    {
      get { return _cost_lq; }
      set { _cost_lq = value; }
    }
    private int _cost_my;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"cost_my", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int cost_my
    {
      get { return _cost_my; }
      set { _cost_my = value; }
    }
    private int _score_cur;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"score_cur", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int score_cur
    {
      get { return _score_cur; }
      set { _score_cur = value; }
    }
    private int _score_ech;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"score_ech", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int score_ech
    {
      get { return _score_ech; }
      set { _score_ech = value; }
    }
    private readonly global::System.Collections.Generic.List<PBMsgProp> _pro_cur = new global::System.Collections.Generic.List<PBMsgProp>();
    /// <summary>
    /// Each element goes out as its own field 6 entry, not packed. Deserializing into an object
    /// that already exists appends to this list rather than clearing it.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6, Name=@"pro_cur", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PBMsgProp> pro_cur
    {
      get { return _pro_cur; }
    }
  
    private readonly global::System.Collections.Generic.List<PBMsgProp> _pro_ech = new global::System.Collections.Generic.List<PBMsgProp>();
    /// <summary>
    /// Field 7 follows the same rules as pro_cur. Each element is written separately, and an empty
    /// list writes nothing, so it reads back as empty, not null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, Name=@"pro_ech", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PBMsgProp> pro_ech
    {
      get { return _pro_ech; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}

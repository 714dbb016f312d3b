/*
 * Carries the same seven fields, numbers and formats as PBMsgEchInfo: a PBMsgSlot, two costs, two
 * scores and two PBMsgProp lists. Only the contract name differs. Because protobuf names do not
 * travel on the wire, bytes written for either type parse as the other. Zero ints and a null slot
 * are not written and read back as 0 or null. The lists are fixed per object and receive items on
 * read. Unknown fields are held in the extension object.
 */
namespace ZentaRix
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMsgEvaInfo")]
  public class PBMsgEvaInfo : global::ProtoBuf.IExtensible
  {
    private PBMsgSlot _item_slot = null;
    /// <summary>
    /// Absent on the wire means null here, so check for null before using item_slot.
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
    /// This is a plain varint, so a negative cost costs ten bytes. Changing DataFormat here would
    /// break readers that still decode field 2 the old way.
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
    /// Read-only reference: deserializing or merging into an existing instance appends PBMsgProp
    /// items, and each item is its own field 6 record.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6, Name=@"pro_cur", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PBMsgProp> pro_cur
    {
      get { return _pro_cur; }
    }
  
    private readonly global::System.Collections.Generic.List<PBMsgProp> _pro_ech = new global::System.Collections.Generic.List<PBMsgProp>();
    /// <summary>
    /// This list behaves like pro_cur under field 7, and an empty list reads back as an empty list
    /// rather than null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, Name=@"pro_ech", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PBMsgProp> pro_ech
    {
      get { return _pro_ech; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Lazily creates the store for unknown fields only when createIfMissing is true, so objects
    /// that never see extra fields carry no extension store.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}

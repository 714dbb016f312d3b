/*
 * Groups a PBMsgSlot, a list of PBMsgVitBall, a list of PBMsgProp and an int score as protobuf-net
 * fields 1 to 4. The slot is null and the score is 0 when absent, and neither is written in those
 * states. Both lists are created with the object, exposed only by getter and filled by appending
 * in wire order.
 */
namespace ZentaRix
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMsgVitaInfo")]
  public class PBMsgVitaInfo : global::ProtoBuf.IExtensible
  {
    private PBMsgSlot _item_slot = null;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"item_slot", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public PBMsgSlot item_slot
    {
      get { return _item_slot; }
      set { _item_slot = value; }
    }
    private readonly global::System.Collections.Generic.List<PBMsgVitBall> _ball_info = new global::System.Collections.Generic.List<PBMsgVitBall>();
    /// <summary>
    /// Each PBMsgVitBall is written as its own field 2 record. Reading again into the same instance
    /// adds to the balls already there.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"ball_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PBMsgVitBall> ball_info
    {
      get { return _ball_info; }
    }
  
    private readonly global::System.Collections.Generic.List<PBMsgProp> _stat_prop = new global::System.Collections.Generic.List<PBMsgProp>();
    /// <summary>
    /// An empty stat_prop writes nothing and reads back as an empty list, not null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, Name=@"stat_prop", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PBMsgProp> stat_prop
    {
      get { return _stat_prop; }
    }
  
    private int _score;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int score
    {
      get { return _score; }
      set { _score = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}

/*
 * Holds seven optional TwosComplement ints as one protobuf-net message: slot, state, value,
 * quantity, cost_lq, cost_my and sus_ration. It is the element type of PBMsgVitaInfo.ball_info.
 * Every field defaults to 0, and a zero is not written, so a reader sees 0 for both zero and
 * absent fields. Unknown fields are kept in the extension object for a round trip.
 */
namespace ZentaRix
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMsgVitBall")]
  public class PBMsgVitBall : global::ProtoBuf.IExtensible
  {
    private int _slot;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"slot", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int slot
    {
      get { return _slot; }
      set { _slot = value; }
    }
    private int _state;
    /// <summary>
    /// A state of 0 is omitted on the wire and cannot be told apart from an unset state.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int state
    {
      get { return _state; }
      set { _state = value; }
    }
    private int _value;
    /// <summary>
    /// The property is named value, the same as the setter's implicit parameter. Inside the setter,
    /// value means the incoming argument, so _value = value stores the new value; reaching the
    /// property from inside its own setter would need this.value.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int value
    {
      get { return _value; }
      set { _value = value; }
    }
    private int _quantity;
    /// <summary>
    /// A negative quantity is written as a ten-byte TwosComplement varint. Zero is omitted.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"quantity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int quantity
    {
      get { return _quantity; }
      set { _quantity = value; }
    }
    private int _cost_lq;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"cost_lq", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int cost_lq
    {
      get { return _cost_lq; }
      set { _cost_lq = value; }
    }
    private int _cost_my;
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"cost_my", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int cost_my
    {
      get { return _cost_my; }
      set { _cost_my = value; }
    }
    private int _sus_ration;
    /// <summary>
    /// Field 7 is the last declared number. A field number that only a newer sender knows lands in
    /// the extension object instead of being lost.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"sus_ration", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int sus_ration
    {
      get { return _sus_ration; }
      set { _sus_ration = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}

/*
 * Holds one amount of one kind of money as a protobuf-net message with two optional signed fields.
 * It serves as the element type of both lists in PBMsgMoneyInform. Fields read from the wire but
 * not declared here are kept in the extension object, so they survive a round trip.
 */
namespace ZentaRix
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMoneyInfo")]
  public class PBMoneyInfo : global::ProtoBuf.IExtensible
  {
    private int _money_type;
    /// <summary>
    /// ZigZag keeps small negative numbers short on the wire. For example, -1 is written as 1,
    /// which takes one byte, while two's complement would take ten.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"money_type", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int money_type
    {
      get { return _money_type; }
      set { _money_type = value; }
    }
    private int _count;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"count", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int count
    {
      get { return _count; }
      set { _count = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}

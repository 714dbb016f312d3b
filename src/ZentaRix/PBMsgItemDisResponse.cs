/*
 * Returns one overall ret_code, a gain_lq amount and a list of PBMsgItemDisRet. Each element of
 * that list pairs a slot with its own err_code, so one response holds a single code plus a code
 * per slot. Zero values are not written and read back as 0. An empty ret_list reads back as empty,
 * not null.
 */
namespace ZentaRix
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMsgItemDisResponse")]
  public class PBMsgItemDisResponse : global::ProtoBuf.IExtensible
  {
    private int _ret_code;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ret_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ret_code
    {
      get { return _ret_code; }
      set { _ret_code = value; }
    }
    private int _gain_lq;
    /// <summary>
    /// A gain of 0 is omitted on the wire. A negative gain is encoded as a ten-byte TwosComplement
    /// varint.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"gain_lq", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int gain_lq
    {
      get { return _gain_lq; }
      set { _gain_lq = value; }
    }
    private readonly global::System.Collections.Generic.List<PBMsgItemDisRet> _ret_list = new global::System.Collections.Generic.List<PBMsgItemDisRet>();
    /// <summary>
    /// Items are appended on read, one field 3 record each, in wire order.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, Name=@"ret_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PBMsgItemDisRet> ret_list
    {
      get { return _ret_list; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}

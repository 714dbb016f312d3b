/*
 * Holds two optional counts, total and open, as a protobuf-net message. PBMsgInvInfoInform carries
 * one as bag_gird. A zero count equals its DefaultValue and is not written, so an unset field
 * reads back as zero.
 */
namespace ZentaRix
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMsgInvGrid")]
  public class PBMsgInvGrid : global::ProtoBuf.IExtensible
  {
    private int _total;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"total", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int total
    {
      get { return _total; }
      set { _total = value; }
    }
    private int _open;
    /// <summary>
    /// Field 2 uses the same TwosComplement varint as field 1. The numbers 1 and 2 are the wire
    /// contract and must not be swapped.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"open", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int open
    {
      get { return _open; }
      set { _open = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}

/*
 * Describes a move between two inventory types as a protobuf-net message. It has two int codes,
 * src_inv_type and dst_inv_type, and two optional PBMsgInvSlot messages, src_item and dsc_item.
 * Zero codes and null slots are not written, so on read an absent slot stays null.
 */
namespace ZentaRix
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMsgItemMoveInform")]
  public class PBMsgItemMoveInform : global::ProtoBuf.IExtensible
  {
    private int _src_inv_type;
    /// <summary>
    /// A value of 0 is skipped on the wire, so src_inv_type 0 and an unset src_inv_type read back
    /// the same.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"src_inv_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int src_inv_type
    {
      get { return _src_inv_type; }
      set { _src_inv_type = value; }
    }
    private int _dst_inv_type;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"dst_inv_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int dst_inv_type
    {
      get { return _dst_inv_type; }
      set { _dst_inv_type = value; }
    }
    private PBMsgInvSlot _src_item = null;
    /// <summary>
    /// Field 3 stays null when it is not on the wire, so readers must check it before use.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"src_item", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public PBMsgInvSlot src_item
    {
      get { return _src_item; }
      set { _src_item = value; }
    }
    private PBMsgInvSlot _dsc_item = null;
    /// <summary>
    /// The property name dsc_item is the wire name of field 4 as written. Only the number 4 is
    /// encoded, so renaming the property leaves the wire format unchanged. This field may also be
    /// null after a read.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"dsc_item", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public PBMsgInvSlot dsc_item
    {
      get { return _dsc_item; }
      set { _dsc_item = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}

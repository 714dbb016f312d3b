/*
 * Carries an oper_code, an inv_type and one optional PBMsgInvSlot as protobuf-net fields 1 to 3.
 * The two ints are omitted when 0, and the slot is omitted when null. Because of that, an absent
 * slot_info reads back as null and an absent code as 0.
 */
namespace ZentaRix
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMsgSlotInform")]
  public class PBMsgSlotInform : global::ProtoBuf.IExtensible
  {
    private int _oper_code;
    /// <summary>
    /// oper_code uses TwosComplement, while op_type in PBMsgMoneyInform uses ZigZag. Each field's
    /// format must match on both ends.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"oper_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int oper_code
    {
      get { return _oper_code; }
      set { _oper_code = value; }
    }
    private int _inv_type;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"inv_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int inv_type
    {
      get { return _inv_type; }
      set { _inv_type = value; }
    }
    private PBMsgInvSlot _slot_info = null;
    /// <summary>
    /// slot_info stays null when field 3 is missing, so callers must check it before reading the
    /// slot.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"slot_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public PBMsgInvSlot slot_info
    {
      get { return _slot_info; }
      set { _slot_info = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}

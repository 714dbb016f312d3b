/*
 * Carries two int codes, inv_type and op_type, with a list of PBMsgInvSlot and a list of
 * PBMsgItemQuantity as protobuf-net fields 1 to 4. Its layout matches PBMsgItemRemoveInform number
 * for number, so the two differ only by contract name. Zero codes are not written and read back as
 * 0. The lists are created with the object and only grow as items are read or added.
 */
namespace ZentaRix
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMsgItemAddInform")]
  public class PBMsgItemAddInform : global::ProtoBuf.IExtensible
  {
    private int _inv_type;
    /// <summary>
    /// An inv_type of 0 equals the DefaultValue, so it is skipped when writing and cannot be told
    /// apart from an unset field.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"inv_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int inv_type
    {
      get { return _inv_type; }
      set { _inv_type = value; }
    }
    private int _op_type;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"op_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int op_type
    {
      get { return _op_type; }
      set { _op_type = value; }
    }
    private readonly global::System.Collections.Generic.List<PBMsgInvSlot> _item_list = new global::System.Collections.Generic.List<PBMsgInvSlot>();
    /// <summary>
    /// Each slot is written as a separate field 3 entry, and item order in the list is kept on the
    /// wire.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, Name=@"item_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PBMsgInvSlot> item_list
    {
      get { return _item_list; }
    }
  
    private readonly global::System.Collections.Generic.List<PBMsgItemQuantity> _delta_list = new global::System.Collections.Generic.List<PBMsgItemQuantity>();
    /// <summary>
    /// This is a separate list from item_list with no link enforced between them. Nothing here
    /// checks that the two lists have the same length or order.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, Name=@"delta_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PBMsgItemQuantity> delta_list
    {
      get { return _delta_list; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}

/*
 * Carries inv_type and op_type codes with a list of PBMsgInvSlot and a list of PBMsgItemQuantity
 * under field numbers 1 to 4. Its layout is identical to PBMsgItemAddInform, and only the contract
 * name differs. Zero codes are omitted when written and read back as 0. The lists are never null
 * and receive items by appending.
 */
namespace ZentaRix
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMsgItemRemoveInform")]
  public class PBMsgItemRemoveInform : global::ProtoBuf.IExtensible
  {
    private int _inv_type;
    /// <summary>
    /// TwosComplement varint, so a negative inv_type takes ten bytes. The default 0 is omitted.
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
    /// Each slot is written as its own field 3 record. Reading into an object that already exists
    /// appends to any items left from before.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, Name=@"item_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PBMsgInvSlot> item_list
    {
      get { return _item_list; }
    }
  
    private readonly global::System.Collections.Generic.List<PBMsgItemQuantity> _delta_list = new global::System.Collections.Generic.List<PBMsgItemQuantity>();
    /// <summary>
    /// Nothing here ties delta_list to item_list. Their lengths and order are whatever the sender
    /// wrote.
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

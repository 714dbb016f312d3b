/*
 * Bundles two lists of PBMsgInvSlot, bag and equip, with an optional PBMsgInvGrid into one
 * protobuf-net message. The lists exist from construction and are read-only references, so a
 * message with no entries yields empty lists, not null.
 */
namespace ZentaRix
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMsgInvInfoInform")]
  public class PBMsgInvInfoInform : global::ProtoBuf.IExtensible
  {
    private readonly global::System.Collections.Generic.List<PBMsgInvSlot> _bag = new global::System.Collections.Generic.List<PBMsgInvSlot>();
    [global::ProtoBuf.ProtoMember(1, Name=@"bag", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PBMsgInvSlot> bag
    {
      get { return _bag; }
    }
  
    private readonly global::System.Collections.Generic.List<PBMsgInvSlot> _equip = new global::System.Collections.Generic.List<PBMsgInvSlot>();
    /// <summary>
    /// The equip list is filled on read by appending, exactly like bag. Reusing an instance for a
    /// second read would mix the old and new slots.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"equip", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PBMsgInvSlot> equip
    {
      get { return _equip; }
    }
  
    private PBMsgInvGrid _bag_gird = null;
    /// <summary>
    /// Field 3 is a nested message. When it is missing on the wire the property stays null, so
    /// readers check it before reading total or open.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"bag_gird", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public PBMsgInvGrid bag_gird
    {
      get { return _bag_gird; }
      set { _bag_gird = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}

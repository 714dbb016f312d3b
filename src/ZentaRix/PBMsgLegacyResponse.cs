/*
 * Carries ret_code with two PBMsgItem values, old_item as field 2 and new_item as field 3; either
 * may be null, and a null item is not written.
 */
namespace ZentaRix
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMsgLegacyResponse")]
  public class PBMsgLegacyResponse : global::ProtoBuf.IExtensible
  {
    private int _ret_code;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ret_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ret_code
    {
      get { return _ret_code; }
      set { _ret_code = value; }
    }
    /// <summary>
    /// Decoded separately from new_item: a message carrying only field 3 leaves old_item null, so
    /// each must be checked on its own.
    /// </summary>
    private PBMsgItem _old_item = null;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"old_item", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public PBMsgItem old_item
    {
      get { return _old_item; }
      set { _old_item = value; }
    }
    /// <summary>
    /// When both items are set they are written in field order, old_item before new_item, each as a
    /// length-prefixed nested message.
    /// </summary>
    private PBMsgItem _new_item = null;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"new_item", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public PBMsgItem new_item
    {
      get { return _new_item; }
      set { _new_item = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}

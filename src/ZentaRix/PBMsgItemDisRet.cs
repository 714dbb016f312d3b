/*
 * One element of PBMsgItemDisResponse.ret_list. It pairs a slot number with an err_code as two
 * optional TwosComplement ints. A zero in either field matches its DefaultValue and is not
 * written.
 */
namespace ZentaRix
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMsgItemDisRet")]
  public class PBMsgItemDisRet : global::ProtoBuf.IExtensible
  {
    private int _slot;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"slot", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int slot
    {
      get { return _slot; }
      set { _slot = value; }
    }
    private int _err_code;
    /// <summary>
    /// Because 0 is the default, a zero err_code and an absent err_code read back the same.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"err_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int err_code
    {
      get { return _err_code; }
      set { _err_code = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}

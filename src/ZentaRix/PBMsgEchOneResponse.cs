/*
 * The same two fields as PBMsgEchInfoResponse with the same numbers, so both encode the same
 * values to identical bytes and nothing in the bytes tells them apart.
 */
namespace ZentaRix
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMsgEchOneResponse")]
  public class PBMsgEchOneResponse : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// A negative ret_code is sign-extended and costs ten bytes: -1 encodes as nine 0xFF bytes then
    /// 0x01.
    /// </summary>
    private int _ret_code;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ret_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ret_code
    {
      get { return _ret_code; }
      set { _ret_code = value; }
    }
    private PBMsgEchInfo _ech_info = null;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ech_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public PBMsgEchInfo ech_info
    {
      get { return _ech_info; }
      set { _ech_info = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}

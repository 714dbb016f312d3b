/*
 * Pairs an int ret_code with an optional PBMsgVitaInfo as a protobuf-net message. A zero ret_code
 * is not written and reads back as 0. vita_info stays null when it is absent, so callers check it
 * before use.
 */
namespace ZentaRix
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMsgVitInfoResponse")]
  public class PBMsgVitInfoResponse : global::ProtoBuf.IExtensible
  {
    private int _ret_code;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ret_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ret_code
    {
      get { return _ret_code; }
      set { _ret_code = value; }
    }
    private PBMsgVitaInfo _vita_info = null;
    /// <summary>
    /// Field 2 is a nested message that may be null after a read.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"vita_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public PBMsgVitaInfo vita_info
    {
      get { return _vita_info; }
      set { _vita_info = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}

/*
 * Three fields, ret_code, oper and eva_info, numbered 1 to 3, in the same layout as
 * PBMsgEchResponse but with a PBMsgEvaInfo as field 3.
 */
namespace ZentaRix
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMsgEvaResponse")]
  public class PBMsgEvaResponse : global::ProtoBuf.IExtensible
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
    /// Two's-complement varint: 5 takes one byte, -5 takes ten, and 0 is not written.
    /// </summary>
    private int _oper;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"oper", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int oper
    {
      get { return _oper; }
      set { _oper = value; }
    }
    private PBMsgEvaInfo _eva_info = null;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"eva_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public PBMsgEvaInfo eva_info
    {
      get { return _eva_info; }
      set { _eva_info = value; }
    }
    /// <summary>
    /// Fields this class does not declare, such as a field 4, are kept here while decoding and
    /// written back on encode.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}

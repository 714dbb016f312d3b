/*
 * Carries ret_code, vit_slot and ration_hit as optional TwosComplement ints, plus an optional
 * PBMsgVitaInfo. It shares PBMsgVitaInfo with PBMsgVitInfoResponse but puts it under field 4
 * instead of 2. Code that handles both types must read each by its own type. Zero ints and a null
 * vita_info are not written.
 */
namespace ZentaRix
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMsgVitResponse")]
  public class PBMsgVitResponse : global::ProtoBuf.IExtensible
  {
    private int _ret_code;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ret_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ret_code
    {
      get { return _ret_code; }
      set { _ret_code = value; }
    }
    private int _vit_slot;
    /// <summary>
    /// A vit_slot of 0 is omitted. On read, an absent value and slot 0 are the same.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"vit_slot", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int vit_slot
    {
      get { return _vit_slot; }
      set { _vit_slot = value; }
    }
    private int _ration_hit;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ration_hit", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ration_hit
    {
      get { return _ration_hit; }
      set { _ration_hit = value; }
    }
    private PBMsgVitaInfo _vita_info = null;
    /// <summary>
    /// The field number 4 differs from PBMsgVitInfoResponse, where the same type is field 2, so the
    /// bytes of one response do not carry vita_info in the other.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"vita_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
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

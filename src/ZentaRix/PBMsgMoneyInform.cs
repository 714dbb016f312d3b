/*
 * Carries an op_type code and two lists of PBMoneyInfo, money_list and delta, as a protobuf-net
 * message. Unlike most messages here, op_type uses ZigZag encoding. The lists start empty, are
 * never null and are filled by appending as elements are read.
 */
namespace ZentaRix
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMsgMoneyInform")]
  public class PBMsgMoneyInform : global::ProtoBuf.IExtensible
  {
    private int _op_type;
    /// <summary>
    /// ZigZag maps 0, -1, 1 and -2 to 0, 1, 2 and 3, so small negative codes stay one byte. A zero
    /// code is not written.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"op_type", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int op_type
    {
      get { return _op_type; }
      set { _op_type = value; }
    }
    private readonly global::System.Collections.Generic.List<PBMoneyInfo> _money_list = new global::System.Collections.Generic.List<PBMoneyInfo>();
    [global::ProtoBuf.ProtoMember(2, Name=@"money_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PBMoneyInfo> money_list
    {
      get { return _money_list; }
    }
  
    private readonly global::System.Collections.Generic.List<PBMoneyInfo> _delta = new global::System.Collections.Generic.List<PBMoneyInfo>();
    /// <summary>
    /// This list holds PBMoneyInfo items just like money_list. Each item is its own field 3 record,
    /// and nothing here relates its entries to money_list.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, Name=@"delta", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PBMoneyInfo> delta
    {
      get { return _delta; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}

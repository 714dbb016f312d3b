/*
 * Pairs an int seq_id with a list of PBMsgItem as a protobuf-net message. A seq_id of 0 is not
 * written and reads back as 0. The item list is created with the object and is appended to when
 * read.
 */
namespace ZentaRix
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMsgItemInfoResponse")]
  public class PBMsgItemInfoResponse : global::ProtoBuf.IExtensible
  {
    private int _seq_id;
    /// <summary>
    /// The default is 0, so a sender that uses 0 as a real sequence value sends nothing for this
    /// field.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"seq_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int seq_id
    {
      get { return _seq_id; }
      set { _seq_id = value; }
    }
    private readonly global::System.Collections.Generic.List<PBMsgItem> _item_list = new global::System.Collections.Generic.List<PBMsgItem>();
    /// <summary>
    /// Each PBMsgItem is written as its own field 2 entry. An empty list writes nothing and reads
    /// back as an empty list.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"item_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PBMsgItem> item_list
    {
      get { return _item_list; }
    }
  
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}

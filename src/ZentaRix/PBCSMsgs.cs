/*
 * Defines protobuf-net message contracts: battlefield requests and responses, battlefield stat
 * reports, a goods shop tree, and small reward and goal records. Each class only holds data.
 * protobuf-net reads the ProtoContract and ProtoMember attributes to map each property to a
 * numbered wire field, and it fills the getter-only lists in place when decoding. The shop
 * messages nest as PBGoodsShopAll, then PBGoodsShopType, then PBGoodsShelfTmpl, then PBGoodsTmpl,
 * which holds two PBGoodsLimitCondition values. Both stat informs carry PBBattlefieldStatInfo
 * lists. Every class keeps an extension object, so fields it does not declare survive a decode and
 * re-encode.
 */
namespace ZentaRix
{

  /// <summary>
  /// The ProtoContract Name is the message name protobuf-net uses for this type, for example in a
  /// generated schema. The wire bytes hold only field numbers, so renaming the class does not
  /// change the encoding, but changing a ProtoMember tag does.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBBattlefieldDeliverMaterialRequest")]
  public class PBBattlefieldDeliverMaterialRequest : global::ProtoBuf.IExtensible
  {
    public PBBattlefieldDeliverMaterialRequest() {}
    
    /// <summary>
    /// The field starts at 0, and the DefaultValue attribute below is also 0, so protobuf-net does
    /// not write camp_id when it is 0. A receiver cannot tell an explicit 0 from a missing field;
    /// both decode to 0.
    /// </summary>
    private uint _camp_id = default(uint);
    /// <summary>
    /// With TwosComplement a uint is a plain varint of 7 bits per byte. Values up to 127 take one
    /// byte, and 300 takes two (0xAC 0x02). The field key for tag 1 is the single byte 0x08.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"camp_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint camp_id
    {
      get { return _camp_id; }
      set { _camp_id = value; }
    }
    /// <summary>
    /// This field stays null until GetExtensionObject is called with createIfMissing set. It then
    /// holds the bytes of any fields the decoder met that this class does not declare.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// The field is passed by ref so Extensible.GetExtensionObject can create the store once and
    /// keep it here. When createIfMissing is false and nothing was stored, the call returns null
    /// and allocates nothing.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// This message has no fields, so every instance encodes to an empty payload. The receiver can
  /// tell it apart from other empty messages only by the type it decodes into.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBBattlefieldDeliverMaterialResponse")]
  public class PBBattlefieldDeliverMaterialResponse : global::ProtoBuf.IExtensible
  {
    public PBBattlefieldDeliverMaterialResponse() {}
    /// <summary>
    /// Only unknown fields can be stored here, because the class declares none of its own.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// This message carries one unsigned field, inspire_type, under tag 1. The code gives no meaning
  /// to its values.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBBattlefieldInspireRequest")]
  public class PBBattlefieldInspireRequest : global::ProtoBuf.IExtensible
  {
    public PBBattlefieldInspireRequest() {}
    
    /// <summary>
    /// A value of 0 equals the DefaultValue, so it is not written. The receiver still reads 0
    /// because that is the field initializer.
    /// </summary>
    private uint _inspire_type = default(uint);
    /// <summary>
    /// The tag number 1 must match on both ends. Renumbering it makes existing senders' values land
    /// in some other field, or end up in the extension store.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"inspire_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint inspire_type
    {
      get { return _inspire_type; }
      set { _inspire_type = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// This is an empty response like PBBattlefieldDeliverMaterialResponse. The two encode to
  /// identical empty bytes.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBBattlefieldInspireResponse")]
  public class PBBattlefieldInspireResponse : global::ProtoBuf.IExtensible
  {
    public PBBattlefieldInspireResponse() {}
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// This message has no fields and encodes to nothing. PBBattlefieldMatchCancelRequest below is
  /// shaped the same, so bytes of one decode cleanly as the other.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBBattlefieldMatchRequest")]
  public class PBBattlefieldMatchRequest : global::ProtoBuf.IExtensible
  {
    public PBBattlefieldMatchRequest() {}
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// This message is empty. Whether it means cancel rather than match depends only on which type
  /// the caller picks for the payload.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBBattlefieldMatchCancelRequest")]
  public class PBBattlefieldMatchCancelRequest : global::ProtoBuf.IExtensible
  {
    public PBBattlefieldMatchCancelRequest() {}
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// All five fields here are signed ints with ZigZag encoding, under tags 1 to 5. A negative value
  /// stays short on the wire instead of taking ten bytes.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBBattlefieldMatchStatusResponse")]
  public class PBBattlefieldMatchStatusResponse : global::ProtoBuf.IExtensible
  {
    public PBBattlefieldMatchStatusResponse() {}
    
    /// <summary>
    /// The field starts at 0. Because of the DefaultValue attribute, a status of 0 is never written
    /// and reads back as 0.
    /// </summary>
    private int _match_status = default(int);
    /// <summary>
    /// ZigZag maps n to (n &lt;&lt; 1) ^ (n &gt;&gt; 31). So 0 becomes 0, -1 becomes 1, 1 becomes 2
    /// and -2 becomes 3, each fitting in one varint byte. Switching this to TwosComplement would
    /// break decoding against peers that still use ZigZag.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"match_status", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int match_status
    {
      get { return _match_status; }
      set { _match_status = value; }
    }
    
    /// <summary>
    /// This field is a separate signed value. The code does not tie it to match_status; each is set
    /// and read independently.
    /// </summary>
    private int _match_time = default(int);
    /// <summary>
    /// Tag 2 uses ZigZag, so a value of 63 still fits in one byte and 64 takes two.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"match_time", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int match_time
    {
      get { return _match_time; }
      set { _match_time = value; }
    }
    
    /// <summary>
    /// The counts in tags 3 to 5 are independent ints. Nothing here enforces an order such as
    /// member_count not exceeding max_count; any such check belongs to the code that sets or reads
    /// them.
    /// </summary>
    private int _member_count = default(int);
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"member_count", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int member_count
    {
      get { return _member_count; }
      set { _member_count = value; }
    }
    
    /// <summary>
    /// open_count is encoded like the other counts. A value of 0 is skipped on the wire.
    /// </summary>
    private int _open_count = default(int);
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"open_count", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int open_count
    {
      get { return _open_count; }
      set { _open_count = value; }
    }
    
    /// <summary>
    /// max_count is the last declared field, tag 5. Adding a new field needs a tag number not yet
    /// used, such as 6, so older decoders keep it as an unknown field.
    /// </summary>
    private int _max_count = default(int);
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"max_count", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int max_count
    {
      get { return _max_count; }
      set { _max_count = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// This message pairs a list of per-character stat rows with one unsigned score. The list is
  /// declared first but has tag 2. protobuf-net orders fields by tag number, not by declaration
  /// order.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBBattlefieldStatInform")]
  public class PBBattlefieldStatInform : global::ProtoBuf.IExtensible
  {
    public PBBattlefieldStatInform() {}
    
    /// <summary>
    /// The list is readonly and created with the instance, so it is never null. protobuf-net adds
    /// decoded elements to it. Merging bytes into an existing instance therefore appends rows to
    /// the ones already there.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ZentaRix.PBBattlefieldStatInfo> _stat_info = new global::System.Collections.Generic.List<ZentaRix.PBBattlefieldStatInfo>();
    /// <summary>
    /// This member has no DefaultValue. Each element is written as its own length-delimited entry
    /// with tag 2, and an empty list writes nothing. Decoding with no rows leaves an empty list,
    /// not null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"stat_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ZentaRix.PBBattlefieldStatInfo> stat_info
    {
      // The property is getter-only, so callers change the contents with Add or Clear but cannot
      // swap in another list.
      get { return _stat_info; }
    }
  
    /// <summary>
    /// A score of 0 equals the DefaultValue and is omitted, so it reads back as 0 either way.
    /// </summary>
    private uint _victory_score = default(uint);
    /// <summary>
    /// Tag 1 is a TwosComplement uint, the same number and format as winner_camp_id in
    /// PBBattlefieldEndStatInform. This is why the two messages can decode each other's bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"victory_score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint victory_score
    {
      get { return _victory_score; }
      set { _victory_score = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// This message has the same layout as PBBattlefieldStatInform: a tag-2 list of
  /// PBBattlefieldStatInfo and a tag-1 uint. Bytes of either decode as the other, with
  /// victory_score landing in winner_camp_id.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBBattlefieldEndStatInform")]
  public class PBBattlefieldEndStatInform : global::ProtoBuf.IExtensible
  {
    public PBBattlefieldEndStatInform() {}
    
    /// <summary>
    /// As in PBBattlefieldStatInform, this list is never null and decoding appends to it.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ZentaRix.PBBattlefieldStatInfo> _stat_info = new global::System.Collections.Generic.List<ZentaRix.PBBattlefieldStatInfo>();
    [global::ProtoBuf.ProtoMember(2, Name=@"stat_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ZentaRix.PBBattlefieldStatInfo> stat_info
    {
      get { return _stat_info; }
    }
  
    /// <summary>
    /// A winner_camp_id of 0 is not written. A receiver sees 0 whether or not the sender set it.
    /// </summary>
    private uint _winner_camp_id = default(uint);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"winner_camp_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint winner_camp_id
    {
      get { return _winner_camp_id; }
      set { _winner_camp_id = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// One stat row per character: ids and camp are unsigned TwosComplement, and kills, score and
  /// reward count are signed ZigZag. It is the element type of both stat inform lists.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBBattlefieldStatInfo")]
  public class PBBattlefieldStatInfo : global::ProtoBuf.IExtensible
  {
    public PBBattlefieldStatInfo() {}
    
    /// <summary>
    /// char_id 0 is omitted from the wire like any other default.
    /// </summary>
    private uint _char_id = default(uint);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"char_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint char_id
    {
      get { return _char_id; }
      set { _char_id = value; }
    }
    
    /// <summary>
    /// The field starts as an empty string, not null. With DefaultValue("") an empty name is not
    /// written, and a message without tag 2 decodes with char_name as "".
    /// </summary>
    private string _char_name = string.Empty;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"char_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string char_name
    {
      get { return _char_name; }
      set { _char_name = value; }
    }
    
    /// <summary>
    /// Camp ids in these rows use the same unsigned encoding as camp_id in
    /// PBBattlefieldDeliverMaterialRequest.
    /// </summary>
    private uint _char_camp_id = default(uint);
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"char_camp_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint char_camp_id
    {
      get { return _char_camp_id; }
      set { _char_camp_id = value; }
    }
    
    /// <summary>
    /// Kills are a signed int with ZigZag encoding. A value of 5 encodes as 10 and still takes one
    /// byte.
    /// </summary>
    private int _char_kills = default(int);
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"char_kills", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int char_kills
    {
      get { return _char_kills; }
      set { _char_kills = value; }
    }
    
    /// <summary>
    /// The score is signed and ZigZag-encoded like char_kills.
    /// </summary>
    private int _char_score = default(int);
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"char_score", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int char_score
    {
      get { return _char_score; }
      set { _char_score = value; }
    }
    
    /// <summary>
    /// reward_item_sheet_id is a uint with varint encoding. A value of 0 is omitted.
    /// </summary>
    private uint _reward_item_sheet_id = default(uint);
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"reward_item_sheet_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint reward_item_sheet_id
    {
      get { return _reward_item_sheet_id; }
      set { _reward_item_sheet_id = value; }
    }
    
    /// <summary>
    /// The reward count is signed. Nothing here rejects zero or negative counts.
    /// </summary>
    private int _reward_item_count = default(int);
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"reward_item_count", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int reward_item_count
    {
      get { return _reward_item_count; }
      set { _reward_item_count = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// This message carries one unsigned value in tag 1. An instance holding 0 encodes to empty
  /// bytes.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBSinglePvPTimes")]
  public class PBSinglePvPTimes : global::ProtoBuf.IExtensible
  {
    public PBSinglePvPTimes() {}
    
    private uint _times = default(uint);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"times", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint times
    {
      get { return _times; }
      set { _times = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// This is the root of the shop tree. It holds only a tag-1 list of PBGoodsShopType, so an empty
  /// catalogue encodes to zero bytes.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBGoodsShopAll")]
  public class PBGoodsShopAll : global::ProtoBuf.IExtensible
  {
    public PBGoodsShopAll() {}
    
    /// <summary>
    /// The list is never null and decoding appends to it. The order of shops on the wire is kept in
    /// the list.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ZentaRix.PBGoodsShopType> _shop_list = new global::System.Collections.Generic.List<ZentaRix.PBGoodsShopType>();
    [global::ProtoBuf.ProtoMember(1, Name=@"shop_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ZentaRix.PBGoodsShopType> shop_list
    {
      get { return _shop_list; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Each entry holds a list of shelves plus two strings. The list uses tag 1, followed by the
  /// bulletin and type name in tags 2 and 3.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBGoodsShopType")]
  public class PBGoodsShopType : global::ProtoBuf.IExtensible
  {
    public PBGoodsShopType() {}
    
    /// <summary>
    /// The shelf list is readonly and appended to on decode, like the other repeated fields in this
    /// file.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ZentaRix.PBGoodsShelfTmpl> _shelf_list = new global::System.Collections.Generic.List<ZentaRix.PBGoodsShelfTmpl>();
    [global::ProtoBuf.ProtoMember(1, Name=@"shelf_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ZentaRix.PBGoodsShelfTmpl> shelf_list
    {
      get { return _shelf_list; }
    }
  
    /// <summary>
    /// The bulletin defaults to "". An empty bulletin is not written and decodes as "".
    /// </summary>
    private string _bulletin = string.Empty;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"bulletin", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string bulletin
    {
      get { return _bulletin; }
      set { _bulletin = value; }
    }
    
    /// <summary>
    /// type_name follows the same empty-string default rule as bulletin.
    /// </summary>
    private string _type_name = string.Empty;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"type_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string type_name
    {
      get { return _type_name; }
      set { _type_name = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// A shelf groups a tag-1 list of PBGoodsTmpl with a tag-2 shelf name.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBGoodsShelfTmpl")]
  public class PBGoodsShelfTmpl : global::ProtoBuf.IExtensible
  {
    public PBGoodsShelfTmpl() {}
    
    /// <summary>
    /// goods_list is never null. Decoding a shelf with no goods leaves it empty.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ZentaRix.PBGoodsTmpl> _goods_list = new global::System.Collections.Generic.List<ZentaRix.PBGoodsTmpl>();
    [global::ProtoBuf.ProtoMember(1, Name=@"goods_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ZentaRix.PBGoodsTmpl> goods_list
    {
      get { return _goods_list; }
    }
  
    /// <summary>
    /// An empty shelf_name is omitted on the wire and reads back as "".
    /// </summary>
    private string _shelf_name = string.Empty;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"shelf_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string shelf_name
    {
      get { return _shelf_name; }
      set { _shelf_name = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// This is the widest message here, with 21 fields. Tags 1 to 15 use one-byte field keys. Tags 16
  /// to 21 need two bytes, because the key (tag &lt;&lt; 3 | wire type) for tag 16 is 128, which is
  /// above 127.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBGoodsTmpl")]
  public class PBGoodsTmpl : global::ProtoBuf.IExtensible
  {
    public PBGoodsTmpl() {}
    
    /// <summary>
    /// goods_id and item_sheet_id in tag 2 are both unsigned varints. The code does not relate them
    /// to each other.
    /// </summary>
    private uint _goods_id = default(uint);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"goods_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint goods_id
    {
      get { return _goods_id; }
      set { _goods_id = value; }
    }
    
    private uint _item_sheet_id = default(uint);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"item_sheet_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint item_sheet_id
    {
      get { return _item_sheet_id; }
      set { _item_sheet_id = value; }
    }
    
    /// <summary>
    /// pack_unit_num is a signed ZigZag int. Nothing here checks that it is positive.
    /// </summary>
    private int _pack_unit_num = default(int);
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"pack_unit_num", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int pack_unit_num
    {
      get { return _pack_unit_num; }
      set { _pack_unit_num = value; }
    }
    
    /// <summary>
    /// max_quantity is signed and encoded independently of left_quantity. Nothing here keeps
    /// left_quantity at or below max_quantity.
    /// </summary>
    private int _max_quantity = default(int);
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"max_quantity", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int max_quantity
    {
      get { return _max_quantity; }
      set { _max_quantity = value; }
    }
    
    /// <summary>
    /// left_quantity is set only through its property. Decoding writes whatever the sender sent,
    /// including negative values.
    /// </summary>
    private int _left_quantity = default(int);
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"left_quantity", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int left_quantity
    {
      get { return _left_quantity; }
      set { _left_quantity = value; }
    }
    
    /// <summary>
    /// buy_limit_per_char is signed. A value of 0 is the default and is not written, so 0 cannot be
    /// told apart from unset.
    /// </summary>
    private int _buy_limit_per_char = default(int);
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"buy_limit_per_char", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int buy_limit_per_char
    {
      get { return _buy_limit_per_char; }
      set { _buy_limit_per_char = value; }
    }
    
    /// <summary>
    /// price_type is unsigned, while both price fields are signed ZigZag ints. The code does not
    /// tie them together.
    /// </summary>
    private uint _price_type = default(uint);
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"price_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint price_type
    {
      get { return _price_type; }
      set { _price_type = value; }
    }
    
    /// <summary>
    /// original_price and price are separate signed fields. Nothing here derives one from the
    /// other.
    /// </summary>
    private int _original_price = default(int);
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"original_price", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int original_price
    {
      get { return _original_price; }
      set { _original_price = value; }
    }
    
    private int _price = default(int);
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"price", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int price
    {
      get { return _price; }
      set { _price = value; }
    }
    
    /// <summary>
    /// The bool fields are written as a one-byte varint 1 when true. Because the default is false,
    /// false values are omitted.
    /// </summary>
    private bool _active = default(bool);
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"active", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool active
    {
      get { return _active; }
      set { _active = value; }
    }
    
    private bool _binding = default(bool);
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"binding", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool binding
    {
      get { return _binding; }
      set { _binding = value; }
    }
    
    /// <summary>
    /// The property keeps the spelling persentable, which must match the Name used on the wire.
    /// </summary>
    private bool _persentable = default(bool);
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"persentable", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool persentable
    {
      get { return _persentable; }
      set { _persentable = value; }
    }
    
    private bool _lucky = default(bool);
    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"lucky", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool lucky
    {
      get { return _lucky; }
      set { _lucky = value; }
    }
    
    /// <summary>
    /// time_limited is a plain bool. No code here links it to the start, duration or end fields.
    /// </summary>
    private bool _time_limited = default(bool);
    [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"time_limited", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool time_limited
    {
      get { return _time_limited; }
      set { _time_limited = value; }
    }
    
    /// <summary>
    /// start_time, duration_hour and end_time are three independent uints. Setting one does not
    /// update the others, so the sender must keep them consistent.
    /// </summary>
    private uint _start_time = default(uint);
    [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"start_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint start_time
    {
      get { return _start_time; }
      set { _start_time = value; }
    }
    
    /// <summary>
    /// Tag 16 is the first field with a two-byte key, 0x80 0x01.
    /// </summary>
    private uint _duration_hour = default(uint);
    [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"duration_hour", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint duration_hour
    {
      get { return _duration_hour; }
      set { _duration_hour = value; }
    }
    
    /// <summary>
    /// end_time is encoded as an unsigned varint. A value of 0 is the default and is left off the
    /// wire.
    /// </summary>
    private uint _end_time = default(uint);
    [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"end_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint end_time
    {
      get { return _end_time; }
      set { _end_time = value; }
    }
    
    /// <summary>
    /// This nested message starts as null, and DefaultValue(null) means null is not written. When
    /// tag 18 is absent after decoding, the property is still null, so callers must check before
    /// reading char_level and the other fields.
    /// </summary>
    private ZentaRix.PBGoodsLimitCondition _visible_condition = null;
    [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"visible_condition", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ZentaRix.PBGoodsLimitCondition visible_condition
    {
      get { return _visible_condition; }
      set { _visible_condition = value; }
    }
    
    /// <summary>
    /// This field has the same type as visible_condition but a separate tag, 19. Each condition is
    /// null unless the sender included it.
    /// </summary>
    private ZentaRix.PBGoodsLimitCondition _sale_condition = null;
    [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"sale_condition", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ZentaRix.PBGoodsLimitCondition sale_condition
    {
      get { return _sale_condition; }
      set { _sale_condition = value; }
    }
    
    /// <summary>
    /// description defaults to "" and is omitted when empty.
    /// </summary>
    private string _description = string.Empty;
    [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"description", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string description
    {
      get { return _description; }
      set { _description = value; }
    }
    
    /// <summary>
    /// sale_tag is the last field, tag 21. Its two-byte key is 0xA8 0x01.
    /// </summary>
    private uint _sale_tag = default(uint);
    [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name=@"sale_tag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint sale_tag
    {
      get { return _sale_tag; }
      set { _sale_tag = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// This message holds three signed level thresholds, all ZigZag-encoded. It is used only as the
  /// two condition fields of PBGoodsTmpl.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBGoodsLimitCondition")]
  public class PBGoodsLimitCondition : global::ProtoBuf.IExtensible
  {
    public PBGoodsLimitCondition() {}
    
    /// <summary>
    /// A level of 0 equals the default and is not written. A condition object whose levels are all
    /// 0 encodes as an empty nested message, but it is still present, not null.
    /// </summary>
    private int _char_level = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"char_level", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int char_level
    {
      get { return _char_level; }
      set { _char_level = value; }
    }
    
    private int _vip_level = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"vip_level", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int vip_level
    {
      get { return _vip_level; }
      set { _vip_level = value; }
    }
    
    /// <summary>
    /// immortal_union_level uses tag 3 and is encoded like the two levels above it.
    /// </summary>
    private int _immortal_union_level = default(int);
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"immortal_union_level", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int immortal_union_level
    {
      get { return _immortal_union_level; }
      set { _immortal_union_level = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// This message is a pair of an unsigned sheet id and a signed ZigZag quantity. An instance with
  /// both set to 0 encodes to zero bytes.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBReward")]
  public class PBReward : global::ProtoBuf.IExtensible
  {
    public PBReward() {}
    
    private uint _sheet_id = default(uint);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"sheet_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint sheet_id
    {
      get { return _sheet_id; }
      set { _sheet_id = value; }
    }
    
    /// <summary>
    /// The quantity is signed. A value of -1 encodes as 1 and is not rejected here.
    /// </summary>
    private int _quantity = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"quantity", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int quantity
    {
      get { return _quantity; }
      set { _quantity = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// This message holds a nested PBDynStr and a plain string.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBGoal")]
  public class PBGoal : global::ProtoBuf.IExtensible
  {
    public PBGoal() {}
    
    /// <summary>
    /// When tag 1 is absent, dyn_str stays null after decoding, so callers must check it before
    /// use.
    /// </summary>
    private ZentaRix.PBDynStr _dyn_str = null;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"dyn_str", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ZentaRix.PBDynStr dyn_str
    {
      get { return _dyn_str; }
      set { _dyn_str = value; }
    }
    
    /// <summary>
    /// process_str defaults to "" and is not written when empty.
    /// </summary>
    private string _process_str = string.Empty;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"process_str", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string process_str
    {
      get { return _process_str; }
      set { _process_str = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}

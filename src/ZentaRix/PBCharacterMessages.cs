/*
 * Declares protobuf-net message contracts for character selection, job change, gem state and
 * character info. Each class holds a private IExtension that GetExtensionObject exposes, letting
 * fields with unknown tags be kept across a round trip. Optional scalars pair a ProtoMember tag
 * with a DefaultValue, so a value equal to its default is not written. Repeated fields are
 * readonly lists created up front, which the serializer fills. PBMsgCharInfo nests PBMsgCharBase,
 * PBMsgCharProperty and lists of PBMsgItem and PBGemState.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ZentaRix
{
    /// <summary>
    /// Has no members, so it encodes to zero bytes; only extension data can travel in it.
    /// </summary>
    [Serializable]
    [ProtoContract(Name = @"PBCommonNoParam")]
    public class PBCommonNoParam : IExtensible
    {
        /// <summary>
        /// Created lazily by Extensible.GetExtensionObject and stays null until some field it must
        /// hold is read, or a caller asks with createIfMissing true.
        /// </summary>
        private IExtension extensionObject;

        public PBCommonNoParam()
        {
        }

        /// <summary>
        /// Implemented explicitly, so it is reachable only through IExtensible; passing the field
        /// by ref lets the helper store a newly made extension back into this instance.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// A single unsigned slot number; a slot of 0 equals the default and so is left out of the
    /// encoding.
    /// </summary>
    [Serializable, ProtoContract(Name = @"PBCreateCharBaseInfoRequest")]
    public class PBCreateCharBaseInfoRequest : IExtensible
    {
        private uint _char_slot;
        private IExtension extensionObject;

        public PBCreateCharBaseInfoRequest() { }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        /// <summary>
        /// Tag 1 is this field's wire identity, and changing it breaks compatibility with whatever
        /// reads or writes these messages. TwosComplement on a uint is a plain varint, so 300 takes
        /// two bytes.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"char_slot", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
        public uint char_slot
        {
            get { return _char_slot; }
            set { _char_slot = value; }
        }

    }
    /// <summary>
    /// Same shape and tag as the create request, so the two encode to identical bytes for the same
    /// slot; only the message type they are sent under tells them apart.
    /// </summary>
    [Serializable, ProtoContract(Name = @"PBSelectCharRequest")]
    public class PBSelectCharRequest : IExtensible
    {
        private uint _char_slot;
        private IExtension extensionObject;

        public PBSelectCharRequest() { }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        /// <summary>
        /// Missing on the wire means 0, so a receiver cannot tell slot 0 from an absent field.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"char_slot", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
        public uint char_slot
        {
            get { return _char_slot; }
            set { _char_slot = value; }
        }
    }
    /// <summary>
    /// Carries back a slot number with the same layout as the request.
    /// </summary>
    [Serializable, ProtoContract(Name = @"PBSelectCharResponse")]
    public class PBSelectCharResponse : IExtensible
    {
        private uint _char_slot;
        private IExtension extensionObject;

        public PBSelectCharResponse() { }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        /// <summary>
        /// Decoding leaves 0 when the field is absent because of the DefaultValue pairing.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"char_slot", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
        public uint char_slot
        {
            get { return _char_slot; }
            set { _char_slot = value; }
        }
    }
    /// <summary>
    /// One more single-slot message; all four share tag 1 with the same format.
    /// </summary>
    [Serializable, ProtoContract(Name = @"PBStartPlayRequest")]
    public class PBStartPlayRequest : IExtensible
    {
        private uint _char_slot;
        private IExtension extensionObject;

        public PBStartPlayRequest() { }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired = false, Name = @"char_slot", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
        public uint char_slot
        {
            get { return _char_slot; }
            set { _char_slot = value; }
        }
    }
    /// <summary>
    /// Holds only a flag, and false is the default, so a false reply encodes to zero bytes.
    /// </summary>
    [Serializable, ProtoContract(Name = @"PBLoginGiftResponse")]
    public class PBLoginGiftResponse : IExtensible
    {
        private bool _ok;
        private IExtension extensionObject;

        public PBLoginGiftResponse() { }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        /// <summary>
        /// Bool with DataFormat.Default is one varint byte, either 0 or 1.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"ok", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(default(bool))]
        public bool ok
        {
            get { return _ok; }
            set { _ok = value; }
        }
    }

    /// <summary>
    /// Two signed ints, both using ZigZag so that small negative values stay short.
    /// </summary>
    [Serializable, ProtoContract(Name = @"PBChangeJobRequest")]
    public class PBChangeJobRequest : IExtensible
    {
        private int _role;
        private int _gender;
        private IExtension extensionObject;

        public PBChangeJobRequest() { }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        /// <summary>
        /// ZigZag maps -1 to 1 and 1 to 2, so -1 takes one byte, where TwosComplement would write
        /// ten.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"role", DataFormat = DataFormat.ZigZag)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int role
        {
            get { return _role; }
            set { _role = value; }
        }

        /// <summary>
        /// Tag 2 with the same encoding as role; the two differ only by tag.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"gender", DataFormat = DataFormat.ZigZag)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int gender
        {
            get { return _gender; }
            set { _gender = value; }
        }
    }
    /// <summary>
    /// Result flag; as with ok above, false is not written.
    /// </summary>
    [Serializable, ProtoContract(Name = @"PBChangeJobResponse")]
    public class PBChangeJobResponse : IExtensible
    {
        private bool _result;
        private IExtension extensionObject;

        public PBChangeJobResponse() { }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired = false, Name = @"result", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(default(bool))]
        public bool result
        {
            get { return _result; }
            set { _result = value; }
        }
    }
    /// <summary>
    /// One gem slot's state; all six fields are optional, so an all-default gem encodes to zero
    /// bytes.
    /// </summary>
    [Serializable, ProtoContract(Name = @"PBGemState")]
    public class PBGemState : IExtensible
    {
        private uint _gem_type;
        private uint _gem_index;
        /// <summary>
        /// Bool fields sit between uint fields, but on the wire only the tag numbers decide which
        /// is which, not declaration order.
        /// </summary>
        private bool _gem_enable;
        private bool _gem_unlockable;
        private uint _gem_sheet;
        private uint _gem_score;
        private IExtension extensionObject;

        public PBGemState() { }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        /// <summary>
        /// The uint fields use TwosComplement, which is the plain varint for unsigned values.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"gem_type", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
        public uint gem_type
        {
            get { return _gem_type; }
            set { _gem_type = value; }
        }

        [ProtoMember(2, IsRequired = false, Name = @"gem_index", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
        public uint gem_index
        {
            get { return _gem_index; }
            set { _gem_index = value; }
        }

        [ProtoMember(3, IsRequired = false, Name = @"gem_enable", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(default(bool))]
        public bool gem_enable
        {
            get { return _gem_enable; }
            set { _gem_enable = value; }
        }

        [ProtoMember(4, IsRequired = false, Name = @"gem_unlockable", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(default(bool))]
        public bool gem_unlockable
        {
            get { return _gem_unlockable; }
            set { _gem_unlockable = value; }
        }

        [ProtoMember(5, IsRequired = false, Name = @"gem_sheet", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
        public uint gem_sheet
        {
            get { return _gem_sheet; }
            set { _gem_sheet = value; }
        }

        [ProtoMember(6, IsRequired = false, Name = @"gem_score", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
        public uint gem_score
        {
            get { return _gem_score; }
            set { _gem_score = value; }
        }
    }
    /// <summary>
    /// Wraps a repeated PBGemState with no other fields.
    /// </summary>
    [Serializable, ProtoContract(Name = @"PBGemStateResponse")]
    public class PBGemStateResponse : IExtensible
    {
        private IExtension extensionObject;

        /// <summary>
        /// readonly with no setter: decoding adds to this existing list, and callers can change its
        /// contents but not swap in another list.
        /// </summary>
        private readonly List<PBGemState> _statelist = new List<PBGemState>();

        public PBGemStateResponse() { }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        /// <summary>
        /// Each element is written as its own tag 1 entry holding a nested message; an empty list
        /// writes nothing.
        /// </summary>
        [ProtoMember(1, Name = @"statelist", DataFormat = DataFormat.Default)]
        public List<PBGemState> statelist
        {
            get { return _statelist; }
        }
    }
    /// <summary>
    /// A sheet id plus a signed count.
    /// </summary>
    [Serializable, ProtoContract(Name = @"PBGemComposeRequest")]
    public class PBGemComposeRequest : IExtensible
    {
        private uint _sheetid;
        private int _count;
        private IExtension extensionObject;

        public PBGemComposeRequest() { }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired = false, Name = @"sheetid", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
        public uint sheetid
        {
            get { return _sheetid; }
            set { _sheetid = value; }
        }

        /// <summary>
        /// count is an int with ZigZag, so a negative count stays short instead of taking ten
        /// bytes.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"count", DataFormat = DataFormat.ZigZag)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int count
        {
            get { return _count; }
            set { _count = value; }
        }
    }
    /// <summary>
    /// Top-level character record: two optional nested messages plus two repeated lists.
    /// </summary>
    [Serializable, ProtoContract(Name = @"PBMsgCharInfo")]
    public class PBMsgCharInfo : IExtensible
    {
        private readonly List<PBMsgItem> _item_list = new List<PBMsgItem>();
        private readonly List<PBGemState> _gem_info = new List<PBGemState>();
        /// <summary>
        /// Nested messages default to null; when tag 1 or 2 is absent these stay null, so readers
        /// must check before use.
        /// </summary>
        private PBMsgCharBase _char_base = null;
        private PBMsgCharProperty _prop_info = null;
        private IExtension extensionObject;

        public PBMsgCharInfo()
        {
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        /// <summary>
        /// DefaultValue null means nothing is written while the property is null.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"char_base", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        public PBMsgCharBase char_base
        {
            get { return _char_base; }
            set { _char_base = value; }
        }

        [ProtoMember(2, IsRequired = false, Name = @"prop_info", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        public PBMsgCharProperty prop_info
        {
            get { return _prop_info; }
            set { _prop_info = value; }
        }

        /// <summary>
        /// Repeated nested items with no setter; decoding into an instance that already has items
        /// appends to them.
        /// </summary>
        [ProtoMember(3, Name = @"item_list", DataFormat = DataFormat.Default)]
        public List<PBMsgItem> item_list
        {
            get { return _item_list; }
        }

        /// <summary>
        /// Reuses PBGemState, so gem entries here decode the same way as in PBGemStateResponse.
        /// </summary>
        [ProtoMember(4, Name = @"gem_info", DataFormat = DataFormat.Default)]
        public List<PBGemState> gem_info
        {
            get { return _gem_info; }
        }
    }
    /// <summary>
    /// Five repeated int lists with tags 1 to 5 and no other fields.
    /// </summary>
    [Serializable, ProtoContract(Name = @"PBMsgCharProperty")]
    public class PBMsgCharProperty : IExtensible
    {
        /// <summary>
        /// None of these lists is marked packed, so each element is written with its own tag.
        /// </summary>
        private readonly List<int> _character_attribute = new List<int>();
        private readonly List<int> _character_scores = new List<int>();
        private readonly List<int> _character_battle_pro = new List<int>();
        private readonly List<int> _character_special_froce = new List<int>();
        private readonly List<int> _character_special_fend = new List<int>();
        private IExtension extensionObject;

        public PBMsgCharProperty()
        {
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        /// <summary>
        /// TwosComplement on an int writes each negative value as ten bytes, while 0 to 127 take
        /// one byte.
        /// </summary>
        [ProtoMember(1, Name = @"character_attribute", DataFormat = DataFormat.TwosComplement)]
        public List<int> character_attribute
        {
            get { return _character_attribute; }
        }

        [ProtoMember(2, Name = @"character_scores", DataFormat = DataFormat.TwosComplement)]
        public List<int> character_scores
        {
            get { return _character_scores; }
        }

        [ProtoMember(3, Name = @"character_battle_pro", DataFormat = DataFormat.TwosComplement)]
        public List<int> character_battle_pro
        {
            get { return _character_battle_pro; }
        }

        /// <summary>
        /// The field name is kept as it stands on both the property and the wire.
        /// </summary>
        [ProtoMember(4, Name = @"character_special_froce", DataFormat = DataFormat.TwosComplement)]
        public List<int> character_special_froce
        {
            get { return _character_special_froce; }
        }

        [ProtoMember(5, Name = @"character_special_fend", DataFormat = DataFormat.TwosComplement)]
        public List<int> character_special_fend
        {
            get { return _character_special_fend; }
        }
    }
    /// <summary>
    /// Character summary with tags 1 to 9; strings default to empty and the nested visual data to
    /// null.
    /// </summary>
    [Serializable, ProtoContract(Name = @"PBMsgCharBase")]
    public class PBMsgCharBase : IExtensible
    {
        private ulong _char_id;
        private uint _char_sheet_id;
        /// <summary>
        /// Starts as "" to match its DefaultValue, so an unset name is neither null nor written.
        /// </summary>
        private string _char_name = "";
        private int _level;
        private int _battle_score;
        private int _external_battle_score;
        private PBMsgVPInfo _visual_prop = null;
        private uint _title_sheet_id;
        private string _guild_name = "";
        private IExtension extensionObject;

        public PBMsgCharBase()
        {
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        /// <summary>
        /// ulong with TwosComplement is a varint of up to ten bytes; an id of 0 is left out.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"char_id", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(ulong))]
        public ulong char_id
        {
            get { return _char_id; }
            set { _char_id = value; }
        }

        [ProtoMember(2, IsRequired = false, Name = @"char_sheet_id", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
        public uint char_sheet_id
        {
            get { return _char_sheet_id; }
            set { _char_sheet_id = value; }
        }

        [ProtoMember(3, IsRequired = false, Name = @"char_name", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string char_name
        {
            get { return _char_name; }
            set { _char_name = value; }
        }

        /// <summary>
        /// Signed int under TwosComplement: a negative level would take ten bytes.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name = @"level", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int level
        {
            get { return _level; }
            set { _level = value; }
        }

        [ProtoMember(5, IsRequired = false, Name = @"battle_score", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int battle_score
        {
            get { return _battle_score; }
            set { _battle_score = value; }
        }

        [ProtoMember(6, IsRequired = false, Name = @"external_battle_score", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int external_battle_score
        {
            get { return _external_battle_score; }
            set { _external_battle_score = value; }
        }

        /// <summary>
        /// Nested message that stays null unless tag 7 is present.
        /// </summary>
        [ProtoMember(7, IsRequired = false, Name = @"visual_prop", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        public PBMsgVPInfo visual_prop
        {
            get { return _visual_prop; }
            set { _visual_prop = value; }
        }

        [ProtoMember(8, IsRequired = false, Name = @"title_sheet_id", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
        public uint title_sheet_id
        {
            get { return _title_sheet_id; }
            set { _title_sheet_id = value; }
        }

        /// <summary>
        /// Same empty-string default as char_name; an empty guild name is not written.
        /// </summary>
        [ProtoMember(9, IsRequired = false, Name = @"guild_name", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string guild_name
        {
            get { return _guild_name; }
            set { _guild_name = value; }
        }

    }
}

/*
 * Declares protobuf-net message contracts that turn into protocol buffer bytes and back. Each
 * class maps its properties to numbered fields. Messages nest by holding other contracts as single
 * members or as lists: PBStr sits inside PBChatContent, PBDynStr and PBParam sit inside PBStr,
 * PBMsgInvSlot and PBMsgProp sit inside PBMsgItem, and PBNPCInfo sits inside PBNPCInfoList. The
 * field numbers and data formats decide the bytes, not the C# names or Name strings, so both ends
 * must agree on them. Scalar and string members equal to their declared default are left out when
 * writing and read back as that default. Each class also keeps an extension object, so fields it
 * does not know survive a read followed by a write.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ZentaRix
{
	/// <summary>
	/// Carries three unsigned 64-bit values as fields 1 to 3. Each is a plain varint, so a 0 is not
	/// written at all, while the largest values take 10 bytes plus a one-byte tag; for field 1 that
	/// tag is 0x08.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBMsgVPInfo")]
	public class PBMsgVPInfo : global::ProtoBuf.IExtensible
	{
		
		/// <summary>
		/// The backing field starts at 0, which equals the DefaultValue below, so an unset value
		/// and an explicit 0 look the same on the wire and to a reader.
		/// </summary>
		private ulong _vpa_value;
		/// <summary>
		/// Field number 1 is what goes on the wire, and the Name only labels the field in schema
		/// output. Renaming the property is therefore harmless, while changing the number breaks
		/// every peer that reads this message.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="vpa_value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(ulong))]
		public ulong vpa_value
		{
			get { return _vpa_value; }
			set { _vpa_value = value; }
		}

		private ulong _vpb_value;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="vpb_value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(ulong))]
		public ulong vpb_value
		{
			get { return _vpb_value; }
			set { _vpb_value = value; }
		}

		private ulong _vpc_value;
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="vpc_value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(ulong))]
		public ulong vpc_value
		{
			get { return _vpc_value; }
			set { _vpc_value = value; }
		}
		/// <summary>
		/// Holds fields read from the wire that match no member of this class.
		/// Extensible.GetExtensionObject creates it lazily when createIfMissing is true and leaves
		/// it null otherwise. It is written back out when the object is serialized again, so
		/// unknown data passes through unchanged.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		/// <summary>
		/// protobuf-net calls this explicit IExtensible implementation while reading and writing.
		/// Passing the field by ref lets the helper store a newly created extension in this
		/// instance.
		/// </summary>
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// A request with a single 64-bit id in field 1. An id of 0 produces an empty message body,
	/// because the default is not written.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBMsgCharInfoResquest")]
	public class PBMsgCharInfoResquest : global::ProtoBuf.IExtensible
	{
		
		private ulong _char_id;
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="char_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(ulong))]
		public ulong char_id
		{
			get { return _char_id; }
			set { _char_id = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Pairs a signed result code with an optional nested PBMsgCharInfo. When char_info is null
	/// nothing is written for field 2 and a reader gets null back, so consumers must check it
	/// before use.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBMsgCharInfoResponse")]
	public class PBMsgCharInfoResponse : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// TwosComplement sign-extends a negative code to 64 bits, so it takes 10 bytes: -1 is nine
		/// 0xFF bytes followed by 0x01. A code of 0 is omitted entirely.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ret_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int ret_code {get; set;}
		
		/// <summary>
		/// The nested message is written length-prefixed under tag byte 0x12 (field 2, wire type 2)
		/// whenever the reference is non-null, even if every field inside it is at its default.
		/// </summary>
		private PBMsgCharInfo _char_info = null;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="char_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public PBMsgCharInfo char_info
		{
			get { return _char_info; }
			set { _char_info = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Reports a numeric code and its name as separate fields. A code of 0 with an empty name
	/// serializes to zero bytes, and reading empty input gives exactly that state.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBErrCodeResponse")]
	public class PBErrCodeResponse : global::ProtoBuf.IExtensible
	{
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ret_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int ret_code {get; set;}
		
		/// <summary>
		/// Starts as string.Empty to match the DefaultValue of "", so an absent field reads back as
		/// an empty string rather than null. Assigning null makes protobuf-net skip the field when
		/// writing.
		/// </summary>
		private string _ret_code_name = string.Empty;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="ret_code_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string ret_code_name
		{
			get { return _ret_code_name; }
			set { _ret_code_name = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// A position made of three varint coordinates, a 32-bit float and a map id. x, y and z use
	/// TwosComplement, so each negative coordinate costs 10 bytes, unlike the ZigZag coordinates in
	/// PBNPCInfo.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBCharPosition")]
	public class PBCharPosition : global::ProtoBuf.IExtensible
	{
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="x", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int x {get; set;}
		
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int y {get; set;}
		
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="z", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int z {get; set;}
		
		/// <summary>
		/// FixedSize writes the float as exactly 4 little-endian bytes under tag byte 0x25 (field
		/// 4, wire type 5). A value of 0.0 equals the default and is skipped.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="heading", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[global::System.ComponentModel.DefaultValueAttribute(default(float))]
		public float heading {get; set;}
		
		/// <summary>
		/// An unsigned 32-bit varint: values below 128 take one byte, and the maximum, 4294967295,
		/// takes five.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="map_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		public uint map_id {get; set;}
		
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// One parameter made of a numeric type code and a string value. Nothing in this class
	/// interprets param_type, so its meaning lies with whoever builds and reads these.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBParam")]
	public class PBParam : global::ProtoBuf.IExtensible
	{
		
		private uint _param_type;
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="param_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		public uint param_type
		{
			get { return _param_type; }
			set { _param_type = value; }
		}

		/// <summary>
		/// Strings are written as UTF-8 with a varint length prefix. A 3-character ASCII value
		/// costs 1 tag byte, 1 length byte and 3 data bytes.
		/// </summary>
		private string _param_str = string.Empty;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="param_str", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string param_str
		{
			get { return _param_str; }
			set { _param_str = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Names a string and lists the PBParam values that go with it. The wire keeps list order, so
	/// readers see the parameters in the sequence they were added.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBDynStr")]
	public class PBDynStr : global::ProtoBuf.IExtensible
	{
		
		private string _str_name = string.Empty;
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="str_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string str_name
		{
			get { return _str_name; }
			set { _str_name = value; }
		}
		
		/// <summary>
		/// A read-only list created with the object, so callers add to it instead of replacing it.
		/// Each element is written as its own length-prefixed entry with tag byte 0x12, and an
		/// empty list writes nothing.
		/// </summary>
		private readonly global::System.Collections.Generic.List<PBParam> _str_params = new global::System.Collections.Generic.List<PBParam>();
		[global::ProtoBuf.ProtoMember(2, Name="str_params", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<PBParam> str_params
		{
			// Returns the same list instance every time. protobuf-net fills it by adding decoded
			// elements, so reading into an object that already has entries appends to them rather
			// than clearing them.
			get { return _str_params; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Text given either directly in original_str or through the nested dyn_str, plus a separate
	/// is_dyn_str flag. The class does not tie the flag to which form is filled. Each of the three
	/// is written on its own whenever it differs from its default.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBStr")]
	public class PBStr : global::ProtoBuf.IExtensible
	{
		
		private bool _is_dyn_str;
		/// <summary>
		/// A bool goes out as a varint 0 or 1. false equals the default, so only true is written,
		/// as the two bytes 0x08 0x01.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="is_dyn_str", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool is_dyn_str
		{
			get { return _is_dyn_str; }
			set { _is_dyn_str = value; }
		}

		private string _original_str = string.Empty;
		/// <summary>
		/// Empty by default, and an empty string is never written, so a reader cannot tell empty
		/// text from text that was not sent.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="original_str", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string original_str
		{
			get { return _original_str; }
			set { _original_str = value; }
		}
		
		/// <summary>
		/// Null by default, so a PBStr without it carries no field 3 at all, and a reader gets null
		/// when the sender left it out.
		/// </summary>
		private PBDynStr _dyn_str = null;
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="dyn_str", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public PBDynStr dyn_str
		{
			get { return _dyn_str; }
			set { _dyn_str = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Chat text with a channel number. Channel 0 is the default and is not written, so a reader
	/// cannot tell an explicit 0 from a missing channel.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBChatRequire")]
	public class PBChatRequire : global::ProtoBuf.IExtensible
	{
		
		private uint _chat_channel;
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="chat_channel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		public uint chat_channel
		{
			get { return _chat_channel; }
			set { _chat_channel = value; }
		}

		private string _chat_content = string.Empty;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="chat_content", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string chat_content
		{
			get { return _chat_content; }
			set { _chat_content = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Sends chat text to a 64-bit role_id rather than a channel. It keeps PBChatRequire's layout
	/// of a varint in field 1 and a string in field 2, but field 1 here is 64-bit, so values above
	/// 4294967295 are possible.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBPrivateChat")]
	public class PBPrivateChat : global::ProtoBuf.IExtensible
	{
		
		private ulong _role_id;
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="role_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(ulong))]
		public ulong role_id
		{
			get { return _role_id; }
			set { _role_id = value; }
		}

		private string _chat_content = string.Empty;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="chat_content", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string chat_content
		{
			get { return _chat_content; }
			set { _chat_content = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// A chat line made of channel, sender id and name, two ZigZag integers, and the text as a
	/// PBStr, which can hold either plain text or a PBDynStr.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBChatContent")]
	public class PBChatContent : global::ProtoBuf.IExtensible
	{
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="chat_channel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		public uint chat_channel {get; set;}
		
		/// <summary>
		/// A 64-bit sender id stored as a plain varint. Ids below 128 fit in one byte, and the
		/// 64-bit maximum takes ten.
		/// </summary>
		private ulong _sender_id;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="sender_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(ulong))]
		public ulong sender_id
		{
			get { return _sender_id; }
			set { _sender_id = value; }
		}

		private string _sender_name = string.Empty;
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="sender_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string sender_name
		{
			get { return _sender_name; }
			set { _sender_name = value; }
		}
		/// <summary>
		/// ZigZag maps signed values to unsigned ones before the varint step (0→0, -1→1, 1→2,
		/// -2→3). Small negative numbers stay one byte instead of the 10 bytes TwosComplement would
		/// use, and 63 and -64 are the largest one-byte values.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="vip_level", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int vip_level {get; set;}
		
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="team_id", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int team_id {get; set;}
		
		/// <summary>
		/// The text is a whole nested message written under tag byte 0x32 (field 6, wire type 2).
		/// If left null, the line has no content field at all.
		/// </summary>
		private PBStr _chat_content = null;
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="chat_content", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public PBStr chat_content
		{
			get { return _chat_content; }
			set { _chat_content = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// A record with an alias number, a map id, two coordinates, a name and a welcome string.
	/// Unlike PBCharPosition, the coordinates use ZigZag, so -5 encodes as the single byte 9.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBNPCInfo")]
	public class PBNPCInfo : global::ProtoBuf.IExtensible
	{
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="npc_alias", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		public uint npc_alias {get; set;}
		
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="map_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		public uint map_id {get; set;}
		
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="pos_x", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int pos_x {get; set;}
		
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="pos_y", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int pos_y {get; set;}
		
		private string _npc_name = string.Empty;
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="npc_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string npc_name
		{
			get { return _npc_name; }
			set { _npc_name = value; }
		}

		private string _word_welcome = string.Empty;
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="word_welcome", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string word_welcome
		{
			get { return _word_welcome; }
			set { _word_welcome = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Wraps a list of PBNPCInfo so many entries travel in one message. Each entry is a separate
	/// field-1 record with tag byte 0x0A, and a reader rebuilds the list in the order the entries
	/// arrive.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBNPCInfoList")]
	public class PBNPCInfoList : global::ProtoBuf.IExtensible
	{
		
		/// <summary>
		/// Created once and never replaced. Reading two serialized PBNPCInfoList bodies joined end
		/// to end yields one list holding the entries of both, because repeated fields accumulate.
		/// </summary>
		private readonly global::System.Collections.Generic.List<PBNPCInfo> _npc_info = new global::System.Collections.Generic.List<PBNPCInfo>();
		[global::ProtoBuf.ProtoMember(1, Name="npc_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<PBNPCInfo> npc_info
		{
			get { return _npc_info; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Pairs a sheet id with a signed count. count uses ZigZag, so a negative quantity such as -3
	/// costs one byte (value 5).
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBMsgItemQuantity")]
	public class PBMsgItemQuantity : global::ProtoBuf.IExtensible
	{
		
		private uint _sheet_id;
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="sheet_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		public uint sheet_id
		{
			get { return _sheet_id; }
			set { _sheet_id = value; }
		}
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="count", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int count {get; set;}
		
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Locates a slot by inventory type and index, both plain varints. Slot 0 in inventory type 0
	/// serializes to an empty message, which a reader cannot tell apart from an unset one.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBMsgSlot")]
	public class PBMsgSlot : global::ProtoBuf.IExtensible
	{
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="inv_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int inv_type {get; set;}
		
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="slot", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int slot {get; set;}
		
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Uses the same first two fields and numbers as PBMsgSlot, plus a count in field 3. A
	/// PBMsgSlot body therefore reads as a PBMsgSlotQuantity with count 0. A PBMsgSlotQuantity body
	/// read as PBMsgSlot keeps the count in the extension object.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBMsgSlotQuantity")]
	public class PBMsgSlotQuantity : global::ProtoBuf.IExtensible
	{
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="inv_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int inv_type {get; set;}
		
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="slot", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int slot {get; set;}
		
		/// <summary>
		/// This count is TwosComplement rather than ZigZag as in PBMsgItemQuantity, so the same
		/// negative count encodes differently in the two messages: -3 takes 10 bytes here and one
		/// byte there.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int count {get; set;}
		
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Holds one slot's values in fields 1 to 10, all varints, so only fields that differ from 0
	/// reach the wire. A slot with only slot 4 and quantity 1 set encodes to four bytes: 0x08 0x04
	/// 0x20 0x01.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBMsgInvSlot")]
	public class PBMsgInvSlot : global::ProtoBuf.IExtensible
	{
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="slot", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int slot {get; set;}
		
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="bind", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int bind {get; set;}
		
		private uint _sheet_id;
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="sheet_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		public uint sheet_id
		{
			get { return _sheet_id; }
			set { _sheet_id = value; }
		}
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="quantity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int quantity {get; set;}
		
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="enchant_lv", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int enchant_lv {get; set;}
		
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="bat_score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int bat_score {get; set;}
		
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="sort_weight", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int sort_weight {get; set;}
		
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="prop_up_total", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int prop_up_total {get; set;}
		
		/// <summary>
		/// An unsigned 32-bit value whose default, 0, is not written, so an item with expired_time
		/// 0 and one that never set it look the same to a reader.
		/// </summary>
		private uint _expired_time;
		[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="expired_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		public uint expired_time
		{
			get { return _expired_time; }
			set { _expired_time = value; }
		}
		[global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="price", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int price {get; set;}
		
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// One property entry: a 64-bit id, value, max_value, and is_fixed, which is stored as an int
	/// rather than a bool so any integer can be sent in it. All four are plain varints defaulting
	/// to 0.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBMsgProp")]
	public class PBMsgProp : global::ProtoBuf.IExtensible
	{
		
		private ulong _prop_id;
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="prop_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(ulong))]
		public ulong prop_id
		{
			get { return _prop_id; }
			set { _prop_id = value; }
		}
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int value {get; set;}
		
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="max_value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int max_value {get; set;}
		
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="is_fixed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int is_fixed {get; set;}
		
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Bundles an inventory id, an optional PBMsgInvSlot and two PBMsgProp lists. stat_prop and
	/// add_prop share an element type, so only their field numbers, 3 and 4, keep them apart on the
	/// wire.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBMsgItem")]
	public class PBMsgItem : global::ProtoBuf.IExtensible
	{
		
		private uint _inv_id;
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="inv_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		public uint inv_id
		{
			get { return _inv_id; }
			set { _inv_id = value; }
		}
		
		/// <summary>
		/// Null unless assigned or read. When null, field 2 is skipped and a reader gets null, so
		/// code using slot_info must check it first.
		/// </summary>
		private PBMsgInvSlot _slot_info = null;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="slot_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public PBMsgInvSlot slot_info
		{
			get { return _slot_info; }
			set { _slot_info = value; }
		}
		
		/// <summary>
		/// Each PBMsgProp goes out as its own length-prefixed entry with tag byte 0x1A, and entries
		/// keep their order. Because there is no setter, protobuf-net adds decoded entries to this
		/// existing list.
		/// </summary>
		private readonly global::System.Collections.Generic.List<PBMsgProp> _stat_prop = new global::System.Collections.Generic.List<PBMsgProp>();
		[global::ProtoBuf.ProtoMember(3, Name="stat_prop", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<PBMsgProp> stat_prop
		{
			get { return _stat_prop; }
		}
		
		/// <summary>
		/// Uses tag byte 0x22 for field 4. Swapping the numbers of this list and stat_prop would
		/// make existing peers put each list's entries into the other.
		/// </summary>
		private readonly global::System.Collections.Generic.List<PBMsgProp> _add_prop = new global::System.Collections.Generic.List<PBMsgProp>();
		[global::ProtoBuf.ProtoMember(4, Name="add_prop", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<PBMsgProp> add_prop
		{
			get { return _add_prop; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}

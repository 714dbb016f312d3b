/*
 * Packs four unsigned 32-bit values into a protobuf-net message that PBEnterGameRequest and
 * PBPlayerEnterGame embed. Each field is an optional varint tagged 1 to 4, and any field left at 0
 * is not written.
 */
using System;
using ProtoBuf;

namespace ZentaRix
{
	[Serializable, ProtoContract(Name="PBLoginToken")]
	public class PBLoginToken : ProtoBuf.IExtensible
	{
		private uint _user_addr;
[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="user_addr", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint user_addr
		{
			get { return _user_addr; }
			set { _user_addr = value; }
		}

				/// <summary>
				/// Varint length grows with magnitude: 300 takes two bytes, while values from 2^28
				/// upward take five.
				/// </summary>
				private uint _user_key;
[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="user_key", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint user_key
		{
			get { return _user_key; }
			set { _user_key = value; }
		}

				private uint _game_id;
[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="game_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint game_id
		{
			get { return _game_id; }
			set { _game_id = value; }
		}

				private uint _user_id;
[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="user_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint user_id
		{
			get { return _user_id; }
			set { _user_id = value; }
		}
		/// <summary>
		/// Keeps unknown fields across a decode and re-encode, created on demand through
		/// Extensible.GetExtensionObject.
		/// </summary>
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}

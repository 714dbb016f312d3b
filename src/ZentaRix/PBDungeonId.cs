/*
 * Wraps a single unsigned dungeon identifier as a protobuf-net message, with field 1 written as a
 * varint under key byte 0x08.
 */
using System;
using ProtoBuf;

namespace ZentaRix
{
	[Serializable, ProtoContract(Name="PBDungeonId")]
	public class PBDungeonId : ProtoBuf.IExtensible
	{
		private uint _dungeon_id;
/// <summary>
/// Zero is the default and is omitted, so an id of 0 produces an empty message.
/// </summary>
[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="dungeon_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint dungeon_id
		{
			get { return _dungeon_id; }
			set { _dungeon_id = value; }
		}
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}

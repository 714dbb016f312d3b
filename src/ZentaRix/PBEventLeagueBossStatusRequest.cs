/*
 * Carries a single sheet_id as protobuf field 1, laid out like the open request, so for the same
 * sheet_id both encode to identical bytes and the receiver must know from elsewhere which one it
 * reads.
 */
using System;
using ProtoBuf;

namespace ZentaRix
{
	/// <summary>
	/// Asks for the state of the group boss of a sheet.
	/// </summary>
	[Serializable, ProtoContract(Name="PBEventLeagueBossStatusRequest")]
	public class PBEventLeagueBossStatusRequest : ProtoBuf.IExtensible
	{
		private uint _sheet_id;
/// <summary>
/// Written as an unsigned varint: 300 takes two bytes (0xAC 0x02) after the tag, and 0 is skipped.
/// </summary>
[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="sheet_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint sheet_id
		{
			get { return _sheet_id; }
			set { _sheet_id = value; }
		}
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}

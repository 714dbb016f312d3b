/*
 * Returns one unsigned status value as a protobuf-net message, with unknown fields kept through
 * the extension object.
 */
using System;
using ProtoBuf;

namespace ZentaRix
{
	[Serializable, ProtoContract(Name="PBSummonBossStatusResponse")]
	public class PBSummonBossStatusResponse : ProtoBuf.IExtensible
	{
		private uint _status;
/// <summary>
/// Status 0 equals the default and is not written, so on the wire it looks the same as a missing
/// field.
/// </summary>
[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint status
		{
			get { return _status; }
			set { _status = value; }
		}
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}

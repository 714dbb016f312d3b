/*
 * Carries one unsigned summon type as a protobuf-net message, with field 1 written as a varint.
 */
using System;
using ProtoBuf;

namespace ZentaRix
{
	[Serializable, ProtoContract(Name="PBSummonBossOpenRequest")]
	public class PBSummonBossOpenRequest : ProtoBuf.IExtensible
	{
		private uint _summon_type;
/// <summary>
/// Has the same shape and tag as PBSummonBossStatusRequest, so the two encode to identical bytes
/// for the same value, and 0 encodes as nothing.
/// </summary>
[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="summon_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint summon_type
		{
			get { return _summon_type; }
			set { _summon_type = value; }
		}
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}

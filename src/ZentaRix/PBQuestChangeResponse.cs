/*
 * Pairs an unsigned operation code with a repeated list of PBQuest messages in a protobuf-net
 * contract.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ZentaRix
{
	[Serializable, ProtoContract(Name="PBQuestChangeResponse")]
	public class PBQuestChangeResponse : ProtoBuf.IExtensible
	{
		private uint _op_type;
[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="op_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint op_type
		{
			get { return _op_type; }
			set { _op_type = value; }
		}
		/// <summary>
		/// A get-only, readonly list. Each quest is written as a separate length-delimited entry
		/// under key 0x12, and decoding appends them in the order received.
		/// </summary>
		private readonly List<global::ZentaRix.PBQuest> _quest_list = new List<global::ZentaRix.PBQuest>();
[global::ProtoBuf.ProtoMember(2, Name="quest_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<global::ZentaRix.PBQuest> quest_list
		{
			get { return _quest_list; }
		}

		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}

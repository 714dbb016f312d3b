/*
 * Pairs an unsigned operation code with a repeated list of unsigned mail ids in a protobuf-net
 * message.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ZentaRix
{
	[Serializable, ProtoContract(Name="PBMailRequire")]
	public class PBMailRequire : ProtoBuf.IExtensible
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
		/// A repeated uint field without IsPacked, so each id is written as its own varint under
		/// key 0x10. For example, ids 5 and 9 produce the bytes 10 05 10 09.
		/// </summary>
		private readonly List<uint> _mail_list = new List<uint>();
[global::ProtoBuf.ProtoMember(2, Name="mail_list", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public List<uint> mail_list
		{
			get { return _mail_list; }
		}

		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}

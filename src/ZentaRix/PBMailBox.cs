/*
 * Groups an owner id with a repeated list of PBMail messages in a protobuf-net contract.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ZentaRix
{
	[Serializable, ProtoContract(Name="PBMailBox")]
	public class PBMailBox : ProtoBuf.IExtensible
	{
		private uint _owner_id;
[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="owner_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint owner_id
		{
			get { return _owner_id; }
			set { _owner_id = value; }
		}
		/// <summary>
		/// The list is readonly and get-only. Decoding adds each mail to this existing list, so
		/// merging into an instance that already holds mails appends to them.
		/// </summary>
		private readonly List<global::ZentaRix.PBMail> _mail_list = new List<global::ZentaRix.PBMail>();
[global::ProtoBuf.ProtoMember(2, Name="mail_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<global::ZentaRix.PBMail> mail_list
		{
			get { return _mail_list; }
		}

		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}

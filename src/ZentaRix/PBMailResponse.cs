/*
 * Pairs an unsigned change code with a repeated list of full PBMail messages. It has the same
 * shape as PBMailBox, with change_type in place of owner_id.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ZentaRix
{
	[Serializable, ProtoContract(Name="PBMailResponse")]
	public class PBMailResponse : ProtoBuf.IExtensible
	{
		private uint _change_type;
[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="change_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint change_type
		{
			get { return _change_type; }
			set { _change_type = value; }
		}
		/// <summary>
		/// A get-only list that is never null. Decoded mails are appended in wire order, and an
		/// empty list contributes nothing to the output.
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

/*
 * Represents one mail as a protobuf-net message. It holds numeric mail and sender ids, a send
 * time, three text fields, a status value and a repeated list of PBAttachment entries. The list
 * property is get-only over a readonly list, so callers fill it with Add and the deserializer
 * appends decoded attachments into the same instance. PBMailBox and PBMailResponse carry lists of
 * these messages.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ZentaRix
{
	[Serializable, ProtoContract(Name="PBMail")]
	public class PBMail : ProtoBuf.IExtensible
	{
		private uint _mail_id;
[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="mail_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint mail_id
		{
			get { return _mail_id; }
			set { _mail_id = value; }
		}

				private uint _sender_id;
[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="sender_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint sender_id
		{
			get { return _sender_id; }
			set { _sender_id = value; }
		}
		/// <summary>
		/// Strings are length-prefixed UTF-8. An empty name equals the default and is left out.
		/// </summary>
		private string _sender_name = string.Empty;
[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="sender_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue("")]
		public string sender_name
		{
			get { return _sender_name; }
			set { _sender_name = value; }
		}
		private string _title = string.Empty;
[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="title", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue("")]
		public string title
		{
			get { return _title; }
			set { _title = value; }
		}
		private string _body = string.Empty;
[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="body", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue("")]
		public string body
		{
			get { return _body; }
			set { _body = value; }
		}

				private uint _send_time;
/// <summary>
/// Stored as an unsigned 32-bit varint, with 0 as the default, which is left out.
/// </summary>
[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="send_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint send_time
		{
			get { return _send_time; }
			set { _send_time = value; }
		}
		/// <summary>
		/// Created once and never replaced, so the list is never null. An empty list writes no
		/// bytes for field 7.
		/// </summary>
		private readonly List<global::ZentaRix.PBAttachment> _attachment = new List<global::ZentaRix.PBAttachment>();
/// <summary>
/// IsPacked is not set, so each attachment is written as its own length-delimited entry with key
/// 0x3A, in list order.
/// </summary>
[global::ProtoBuf.ProtoMember(7, Name="attachment", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<global::ZentaRix.PBAttachment> attachment
		{
			get { return _attachment; }
		}

			private uint _status;
[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint status
		{
			get { return _status; }
			set { _status = value; }
		}
		/// <summary>
		/// Holds fields outside this contract so they are re-emitted on the next serialisation.
		/// </summary>
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}

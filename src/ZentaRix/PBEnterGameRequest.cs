/*
 * Builds an enter-game request as a protobuf-net message. It combines account and language
 * strings, a gateway id, and two nested messages, PBLoginToken and PBClientDeviceInfo. The nested
 * members start null and are written only when set, each as a length-prefixed sub-message.
 * PBPlayerEnterGame carries the same data under different tag numbers.
 */
using System;
using ProtoBuf;

namespace ZentaRix
{
	[Serializable, ProtoContract(Name="PBEnterGameRequest")]
	public class PBEnterGameRequest : ProtoBuf.IExtensible
	{
		private string _account = string.Empty;
[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="account", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue("")]
		public string account
		{
			get { return _account; }
			set { _account = value; }
		}
		private string _language = string.Empty;
[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="language", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue("")]
		public string language
		{
			get { return _language; }
			set { _language = value; }
		}

				private uint _gateway_id;
/// <summary>
/// Field 3 is an unsigned varint, and a gateway id of 0 is not written.
/// </summary>
[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="gateway_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint gateway_id
		{
			get { return _gateway_id; }
			set { _gateway_id = value; }
		}
		/// <summary>
		/// Null by default, and a null value is not written. When set, its own fields are
		/// serialised inside a length-prefixed block under key 0x22.
		/// </summary>
		private global::ZentaRix.PBLoginToken _login_token = null;
[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="login_token", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue(null)]
		public global::ZentaRix.PBLoginToken login_token
		{
			get { return _login_token; }
			set { _login_token = value; }
		}
		/// <summary>
		/// Follows the same null-means-absent rule as login_token, under field 5 with key 0x2A.
		/// </summary>
		private global::ZentaRix.PBClientDeviceInfo _device_info = null;
[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="device_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue(null)]
		public global::ZentaRix.PBClientDeviceInfo device_info
		{
			get { return _device_info; }
			set { _device_info = value; }
		}
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}

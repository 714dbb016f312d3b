/*
 * Carries a player's entry data as a protobuf-net message: a 64-bit player id, account and
 * language strings, a gateway id, a privilege, and nested PBLoginToken and PBClientDeviceInfo. It
 * holds every field of PBEnterGameRequest plus player_id and privilege. The shared fields sit at
 * tags 2 to 7 here versus 1 to 5 there, so bytes of one do not map onto the same fields of the
 * other.
 */
using System;
using ProtoBuf;

namespace ZentaRix
{
	[Serializable, ProtoContract(Name="PBPlayerEnterGame")]
	public class PBPlayerEnterGame : ProtoBuf.IExtensible
	{
		private ulong _player_id;
/// <summary>
/// An unsigned 64-bit varint, so values of 2^63 and above still encode, taking ten bytes.
/// </summary>
[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="player_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(ulong))]
		public ulong player_id
		{
			get { return _player_id; }
			set { _player_id = value; }
		}
		private string _account = string.Empty;
[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="account", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue("")]
		public string account
		{
			get { return _account; }
			set { _account = value; }
		}
		private string _language = string.Empty;
[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="language", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue("")]
		public string language
		{
			get { return _language; }
			set { _language = value; }
		}

				private uint _gateway_id;
[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="gateway_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint gateway_id
		{
			get { return _gateway_id; }
			set { _gateway_id = value; }
		}

				private uint _privilege;
/// <summary>
/// Placed at field 5 here, while PBAccountInfo stores its privilege at field 1.
/// </summary>
[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="privilege", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint privilege
		{
			get { return _privilege; }
			set { _privilege = value; }
		}
		/// <summary>
		/// Null unless assigned, and a null value is not written. When present it is
		/// length-delimited under key 0x32.
		/// </summary>
		private global::ZentaRix.PBLoginToken _login_token = null;
[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="login_token", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue(null)]
		public global::ZentaRix.PBLoginToken login_token
		{
			get { return _login_token; }
			set { _login_token = value; }
		}
		/// <summary>
		/// Written under key 0x3A when present, while a null value leaves field 7 out.
		/// </summary>
		private global::ZentaRix.PBClientDeviceInfo _device_info = null;
[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="device_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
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

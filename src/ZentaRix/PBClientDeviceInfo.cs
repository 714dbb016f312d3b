/*
 * Holds client device details as a protobuf-net message: three strings, one 64-bit number and two
 * unsigned integers, each optional and tagged 1 to 6. PBEnterGameRequest and PBPlayerEnterGame
 * both embed it as a nested, length-delimited field.
 */
using System;
using ProtoBuf;

namespace ZentaRix
{
	[Serializable, ProtoContract(Name="PBClientDeviceInfo")]
	public class PBClientDeviceInfo : ProtoBuf.IExtensible
	{
		/// <summary>
		/// Starts as an empty string rather than null, so reading an unset field gives an empty
		/// string. An empty value equals the declared default and is not written.
		/// </summary>
		private string _mac_addr = string.Empty;
[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="mac_addr", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue("")]
		public string mac_addr
		{
			get { return _mac_addr; }
			set { _mac_addr = value; }
		}

				private ulong _phone_no;
/// <summary>
/// Uses the 64-bit unsigned varint form, so large values take up to ten bytes on the wire.
/// </summary>
[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="phone_no", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(ulong))]
		public ulong phone_no
		{
			get { return _phone_no; }
			set { _phone_no = value; }
		}
		private string _idfa = string.Empty;
[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="idfa", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue("")]
		public string idfa
		{
			get { return _idfa; }
			set { _idfa = value; }
		}
		private string _desc = string.Empty;
[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="desc", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue("")]
		public string desc
		{
			get { return _desc; }
			set { _desc = value; }
		}

				private uint _client_type;
[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="client_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint client_type
		{
			get { return _client_type; }
			set { _client_type = value; }
		}

				private uint _app_version;
[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="app_version", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint app_version
		{
			get { return _app_version; }
			set { _app_version = value; }
		}
		/// <summary>
		/// Holds fields that this contract does not know. Extensible.GetExtensionObject creates it
		/// lazily only when createIfMissing is true, and the fields are written back on
		/// re-serialisation.
		/// </summary>
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}

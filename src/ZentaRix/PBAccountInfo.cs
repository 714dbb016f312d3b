/*
 * Defines a one-field protobuf-net message that carries an unsigned privilege value. Fields it
 * does not know are kept aside, so they survive a decode and re-encode.
 */
using System;
using ProtoBuf;

namespace ZentaRix
{
	[Serializable, ProtoContract(Name="PBAccountInfo")]
	public class PBAccountInfo : ProtoBuf.IExtensible
	{
		private uint _privilege;
/// <summary>
/// Field 1 is written as a varint with key byte 0x08. A value of 0 equals the declared default and
/// is left out when written.
/// </summary>
[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="privilege", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint privilege
		{
			get { return _privilege; }
			set { _privilege = value; }
		}
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}

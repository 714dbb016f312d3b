/*
 * Defines a protobuf-net message with three optional fields: an unsigned sheet id, a signed
 * quantity and a bind flag. PBMail uses it as the element type of its attachment list.
 */
using System;
using ProtoBuf;

namespace ZentaRix
{
	[Serializable, ProtoContract(Name="PBAttachment")]
	public class PBAttachment : ProtoBuf.IExtensible
	{
		private uint _sheet_id;
[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="sheet_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint sheet_id
		{
			get { return _sheet_id; }
			set { _sheet_id = value; }
		}

				private int _quantity;
/// <summary>
/// ZigZag maps signed values to small varints, so -1 is written as 1 and 1 as 2. A negative
/// quantity therefore costs one byte instead of ten.
/// </summary>
[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="quantity", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
[global::System.ComponentModel.DefaultValue(default(int))]
		public int quantity
		{
			get { return _quantity; }
			set { _quantity = value; }
		}

			private bool _bind;
/// <summary>
/// Written as a varint 0 or 1. Only true is emitted, because false matches the default.
/// </summary>
[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="bind", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue(default(bool))]
		public bool bind
		{
			get { return _bind; }
			set { _bind = value; }
		}
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}

/*
 * Four scalar fields, numbered 1 to 4, that protobuf-net encodes as varints and skips when they
 * hold 0; unknown fields go to the extension store so a re-encode keeps them.
 */
using System;
using ProtoBuf;

namespace ZentaRix
{
	/// <summary>
	/// The state of one group boss: its activity sheet, whether it is open, its cost and the times
	/// it was opened.
	/// </summary>
	[Serializable, ProtoContract(Name="PBEventLeagueInfo")]
	public class PBEventLeagueInfo : ProtoBuf.IExtensible
	{
		private uint _sheet_id;
[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="sheet_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint sheet_id
		{
			get { return _sheet_id; }
			set { _sheet_id = value; }
		}
		private uint _open_status;
[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="open_status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint open_status
		{
			get { return _open_status; }
			set { _open_status = value; }
		}
		/// <summary>
		/// Signed but written in two's complement, not zigzag: a negative boss_cost such as -1
		/// takes ten bytes on the wire, while 1 takes one.
		/// </summary>
		private int _boss_cost;
[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="boss_cost", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(int))]
		public int boss_cost
		{
			get { return _boss_cost; }
			set { _boss_cost = value; }
		}
		/// <summary>
		/// Same encoding as boss_cost; because 0 is the default and is not written, a decoder
		/// cannot tell a zero count from a missing one.
		/// </summary>
		private int _boss_times;
[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="boss_times", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(int))]
		public int boss_times
		{
			get { return _boss_times; }
			set { _boss_times = value; }
		}
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}

/*
 * Records dungeon progress for one sheet id as a protobuf-net message: an unsigned id, three
 * signed counters and a reward flag, all optional. Every signed field uses ZigZag encoding while
 * the id uses plain varints, so values that may go negative stay compact.
 */
using System;
using ProtoBuf;

namespace ZentaRix
{
	[Serializable, ProtoContract(Name="PBDungeonState")]
	public class PBDungeonState : ProtoBuf.IExtensible
	{
		private uint _sheet_id;
[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="sheet_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint sheet_id
		{
			get { return _sheet_id; }
			set { _sheet_id = value; }
		}

				private int _best_star;
/// <summary>
/// ZigZag encoding writes 3 as 6 and -2 as 3, each in a single byte.
/// </summary>
[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="best_star", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
[global::System.ComponentModel.DefaultValue(default(int))]
		public int best_star
		{
			get { return _best_star; }
			set { _best_star = value; }
		}

				private int _clear_times;
[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="clear_times", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
[global::System.ComponentModel.DefaultValue(default(int))]
		public int clear_times
		{
			get { return _clear_times; }
			set { _clear_times = value; }
		}

				private int _fast_clean_time;
/// <summary>
/// Uses the same ZigZag form as the other counters, and 0 is the default, so it is skipped on
/// write.
/// </summary>
[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="fast_clean_time", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
[global::System.ComponentModel.DefaultValue(default(int))]
		public int fast_clean_time
		{
			get { return _fast_clean_time; }
			set { _fast_clean_time = value; }
		}

				private bool _reward_got;
/// <summary>
/// Written as a bool varint. Only true is written, since false matches the default.
/// </summary>
[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="reward_got", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue(default(bool))]
		public bool reward_got
		{
			get { return _reward_got; }
			set { _reward_got = value; }
		}
		/// <summary>
		/// Unknown fields read from the wire are parked here and emitted again, so extra fields
		/// survive a decode and re-encode.
		/// </summary>
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}

/*
 * Describes one quest as a protobuf-net message of fifteen optional fields. These are numeric ids,
 * state and type codes, title, description and two dialogue strings, a repeated list of PBReward,
 * a flag, a nested PBGoal, a signed weight and an award state. Unsigned values use plain varints,
 * the only signed field uses ZigZag, and strings and nested messages are length-delimited.
 * PBQuestChangeResponse carries lists of these.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ZentaRix
{
	[Serializable, ProtoContract(Name="PBQuest")]
	public class PBQuest : ProtoBuf.IExtensible
	{
		private uint _quest_id;
/// <summary>
/// Tags 1 to 15 are the only ones whose key fits in a single byte, so every field of this message
/// costs one key byte.
/// </summary>
[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="quest_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint quest_id
		{
			get { return _quest_id; }
			set { _quest_id = value; }
		}

				private uint _quest_state;
/// <summary>
/// Any uint value round-trips, and 0 is the default, so it is omitted.
/// </summary>
[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="quest_state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint quest_state
		{
			get { return _quest_state; }
			set { _quest_state = value; }
		}

				private uint _quest_type;
[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="quest_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint quest_type
		{
			get { return _quest_type; }
			set { _quest_type = value; }
		}

				private uint _quest_goal_type;
[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="quest_goal_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint quest_goal_type
		{
			get { return _quest_goal_type; }
			set { _quest_goal_type = value; }
		}
		private string _quest_title = string.Empty;
/// <summary>
/// A five-character ASCII title is written as key 0x2A, a length byte of 5, then 5 bytes.
/// </summary>
[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="quest_title", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue("")]
		public string quest_title
		{
			get { return _quest_title; }
			set { _quest_title = value; }
		}
		private string _quest_desc = string.Empty;
[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="quest_desc", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue("")]
		public string quest_desc
		{
			get { return _quest_desc; }
			set { _quest_desc = value; }
		}

				private uint _npc_accept;
/// <summary>
/// An unsigned varint under field 7. The companion npc_commit uses field 8 with the same encoding.
/// </summary>
[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="npc_accept", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint npc_accept
		{
			get { return _npc_accept; }
			set { _npc_accept = value; }
		}

				private uint _npc_commit;
[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="npc_commit", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint npc_commit
		{
			get { return _npc_commit; }
			set { _npc_commit = value; }
		}
		/// <summary>
		/// A readonly list that is never null. Decoded rewards are appended, each as its own
		/// length-delimited entry with key 0x4A, since IsPacked is not set.
		/// </summary>
		private readonly List<global::ZentaRix.PBReward> _rewards = new List<global::ZentaRix.PBReward>();
[global::ProtoBuf.ProtoMember(9, Name="rewards", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<global::ZentaRix.PBReward> rewards
		{
			get { return _rewards; }
		}

			private bool _may_giveup;
/// <summary>
/// Field 10 is a varint 0 or 1, written only when true.
/// </summary>
[global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="may_giveup", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue(default(bool))]
		public bool may_giveup
		{
			get { return _may_giveup; }
			set { _may_giveup = value; }
		}
		private string _dlg_accept = string.Empty;
/// <summary>
/// Both dialogue strings default to empty and are left out when empty.
/// </summary>
[global::ProtoBuf.ProtoMember(11, IsRequired = false, Name="dlg_accept", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue("")]
		public string dlg_accept
		{
			get { return _dlg_accept; }
			set { _dlg_accept = value; }
		}
		private string _dlg_commit = string.Empty;
[global::ProtoBuf.ProtoMember(12, IsRequired = false, Name="dlg_commit", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue("")]
		public string dlg_commit
		{
			get { return _dlg_commit; }
			set { _dlg_commit = value; }
		}
		/// <summary>
		/// Null until assigned, and a null goal is not written. A decoded message without field 13
		/// leaves it null, so callers must check before use.
		/// </summary>
		private global::ZentaRix.PBGoal _goal = null;
[global::ProtoBuf.ProtoMember(13, IsRequired = false, Name="goal", DataFormat = global::ProtoBuf.DataFormat.Default)]
[global::System.ComponentModel.DefaultValue(null)]
		public global::ZentaRix.PBGoal goal
		{
			get { return _goal; }
			set { _goal = value; }
		}

				private int _weight;
/// <summary>
/// The only signed field here, ZigZag encoded: a weight of -5 is written as 9 and 5 as 10.
/// </summary>
[global::ProtoBuf.ProtoMember(14, IsRequired = false, Name="weight", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
[global::System.ComponentModel.DefaultValue(default(int))]
		public int weight
		{
			get { return _weight; }
			set { _weight = value; }
		}

				private uint _award_state;
/// <summary>
/// Field 15 is the highest tag in this contract. It is unsigned, and the default 0 is omitted.
/// </summary>
[global::ProtoBuf.ProtoMember(15, IsRequired = false, Name="award_state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint award_state
		{
			get { return _award_state; }
			set { _award_state = value; }
		}

		/// <summary>
		/// Keeps unrecognised fields so they are written again when this quest is re-serialised.
		/// </summary>
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}

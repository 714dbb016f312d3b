/*
 * A protobuf-net container for a list of PBEventLeagueInfo, with unknown fields kept in the
 * extension store.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ZentaRix
{
	/// <summary>
	/// The states of the group bosses of the player's group.
	/// </summary>
	[Serializable, ProtoContract(Name="PBEventLeagueBossStatusResponse")]
	public class PBEventLeagueBossStatusResponse : ProtoBuf.IExtensible
	{
		/// <summary>
		/// Created once and never replaced: decoding appends each field-1 element, so an empty
		/// message gives an empty list, not null.
		/// </summary>
		private readonly List<global::ZentaRix.PBEventLeagueInfo> _event_info = new List<global::ZentaRix.PBEventLeagueInfo>();
[global::ProtoBuf.ProtoMember(1, Name="event_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<global::ZentaRix.PBEventLeagueInfo> event_info
		{
			get { return _event_info; }
		}
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}

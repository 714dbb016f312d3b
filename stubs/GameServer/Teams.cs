// Stands in for the game's server (game server): keeps the teams (three slots, a leader, an id, twenty applicant slots) and the invitations; answers invite, join, decline, apply, accept or decline an applicant, leave, kick, set leader and dismiss with the team's slots.
using System.Collections.Generic;
using System.Linq;
using ZentaRix;

namespace GameServer
{
    public static class Teams
    {
        const int Size = 3, Applyers = 20;
        const byte MemberBasic = 0, ClearMember = 3, ApplyerBasic = 4, ClearApplyer = 5, Flag = 6, Invite = 7;
        static ushort sLastId;

        /// <summary>A team: the character ids in its slots (0 is empty) and the leader's slot.</summary>
        public class Team
        {
            public readonly uint[] Slots = new uint[Size];
            public int Leader;
            public readonly ushort Id = ++sLastId;
            public readonly uint[] Applying = new uint[Applyers];
            public IEnumerable<uint> Members { get { return Slots.Where(id => id != 0); } }
        }

        static readonly Dictionary<uint, Team> sTeams = new Dictionary<uint, Team>();
        /// <summary>The team each invited character was invited to.</summary>
        static readonly Dictionary<uint, Team> sInvites = new Dictionary<uint, Team>();

        public static void Register()
        {
            GameConnection.OnGeneric("TEAM:TEAM_JOIN_PROPOSALEX", Propose);
            GameConnection.OnGeneric("TEAM:JOIN", Join);
            GameConnection.OnGeneric("TEAM:TEAM_APPLYEX", Apply);
            GameConnection.OnGeneric("TEAM:APPLY_ACCEPT", (c, r) => Applyer(c, r.U32(), true));
            GameConnection.OnGeneric("TEAM:APPLY_DECLINE", (c, r) => Applyer(c, r.U32(), false));
            GameConnection.OnGeneric("TEAM:JOIN_PROPOSAL_DECLINE", (c, r) => sInvites.Remove(c.Character?.Id ?? 0));
            GameConnection.OnGeneric("TEAM:LEAVE", (c, r) => { if (c.Character != null) Leave(c.Character.Id); });
            GameConnection.OnGeneric("TEAM:DISMISS", Dismiss);
            GameConnection.OnGeneric("TEAM:KICK", (c, r) => Led(c, r.U32(), Leave));
            GameConnection.OnGeneric("TEAM:SET_LEADER", (c, r) => Led(c, r.U32(), id => { Of(id).Leader = System.Array.IndexOf(Of(id).Slots, id); Flags(Of(id)); }));
        }

        /// <summary>The team of a character (by id), or null.</summary>
        public static Team Of(uint id)
        {
            return sTeams.GetValueOrDefault(id);
        }

        static void Send(uint id, byte type, System.Action<BitWriter> fields)
        {
            Friends.Session(id)?.SendGeneric("TEAM:TEAM_IMPULSE_EX", w => { w.U8(type); fields(w); });
        }

        /// <summary>Every member: the team flag and leader's slot, then each taken slot's character.</summary>
        static void Flags(Team t)
        {
            foreach (uint to in t.Members)
            {
                Send(to, Flag, w => { w.Bool(true); w.U8((byte)t.Leader); });
                for (int i = 0; i < Size; ++i)
                {
                    uint id = t.Slots[i];
                    if (id != 0)
                        Send(to, MemberBasic, w => { w.U8((byte)i); Basic(w, id); });
                }
            }
        }

        /// <summary>A character's data in a team slot: full id, name, level, honour, role and sex.</summary>
        static void Basic(BitWriter w, uint id)
        {
            Character ch = Accounts.All.SelectMany(a => a.Characters).First(x => x.Id == id);
            w.U64((ulong)ch.Id << 24);
            w.String(ch.Name);
            w.U32(ch.Level);
            w.U32((uint)ch.Info.GetValueOrDefault("HONOR"));
            w.U8(ch.Role);
            w.U8(ch.Sex);
        }

        /// <summary>
        /// An invitation to the character of the full id (role id above bit 24): not oneself, not one
        /// offline or in a team, not from a full team. One with no team leads a new one.
        /// </summary>
        static void Propose(GameConnection c, BitReader r)
        {
            uint to = (uint)(r.U64() >> 24);
            if (c.Character == null)
                return;
            uint me = c.Character.Id;
            Team t = Of(me);
            if (to == me)
                c.SendMsgKey("TEAM_INVITE_SELF");
            else if (Friends.Session(to) == null)
                c.SendMsgKey("FRIEND_OFFLINE");
            else if (Of(to) != null)
                c.SendMsgKey("TEAM_OTHER_IN_TEAM");
            else if (t != null && t.Members.Count() >= Size)
                c.SendMsgKey("TEAM_FULL");
            else
            {
                if (t == null)
                {
                    sTeams[me] = t = new Team();
                    t.Slots[0] = me;
                    Flags(t);
                }
                sInvites[to] = t;
                Send(to, Invite, w => { w.U64((ulong)me << 24); w.String(c.Character.Name); });
            }
        }

        /// <summary>The invited character takes the free slot of the team that invited it, while there is one.</summary>
        static void Join(GameConnection c, BitReader r)
        {
            uint me = c.Character?.Id ?? 0;
            if (!sInvites.Remove(me, out Team t) || Of(me) != null || !t.Members.Any())
                return;
            if (!Take(t, me))
                c.SendMsgKey("TEAM_FULL");
        }

        /// <summary>The character takes a free slot of the team, if there is one.</summary>
        static bool Take(Team t, uint id)
        {
            int free = System.Array.IndexOf(t.Slots, 0u);
            if (free < 0)
                return false;
            t.Slots[free] = id;
            sTeams[id] = t;
            Flags(t);
            return true;
        }

        /// <summary>
        /// An application to the team of the character of the full id, from one in no team, to a
        /// team that is not full: it waits in a free applicant slot, which the team's leader sees.
        /// </summary>
        static void Apply(GameConnection c, BitReader r)
        {
            Team t = Of((uint)(r.U64() >> 24));
            if (c.Character == null)
                return;
            uint me = c.Character.Id;
            int free = t == null ? -1 : System.Array.IndexOf(t.Applying, 0u);
            if (Of(me) != null)
                c.SendMsgKey("TEAM_SELF_IN_TEAM");
            else if (t == null || !t.Members.Any())
                c.SendMsgKey("TEAM_NOT_EXIST");
            else if (t.Members.Count() >= Size || free < 0)
                c.SendMsgKey("TEAM_FULL");
            else
            {
                if (!t.Applying.Contains(me))
                {
                    t.Applying[free] = me;
                    Send(t.Slots[t.Leader], ApplyerBasic, w => { w.U8((byte)free); Basic(w, me); });
                }
                c.SendMsgKey("TEAM_APPLY_SENT");
            }
        }

        /// <summary>The leader accepts (while the team has room) or declines the applicant of a slot, which empties.</summary>
        static void Applyer(GameConnection c, uint slot, bool accept)
        {
            Team t = Of(c.Character?.Id ?? 0);
            if (t == null || t.Slots[t.Leader] != c.Character.Id || slot >= Applyers || t.Applying[slot] == 0)
                return;
            uint id = t.Applying[slot];
            t.Applying[slot] = 0;
            Send(c.Character.Id, ClearApplyer, w => w.U32(slot));
            if (!accept)
                return;
            if (Friends.Session(id) == null)
                c.SendMsgKey("FRIEND_OFFLINE");
            else if (Of(id) != null)
                c.SendMsgKey("TEAM_OTHER_IN_TEAM");
            else if (!Take(t, id))
                c.SendMsgKey("TEAM_FULL");
        }

        /// <summary>The character leaves its team (its slot cleared for the others); a leader's slot passes to the next member.</summary>
        static void Leave(uint id)
        {
            Team t = Of(id);
            if (t == null)
                return;
            int slot = System.Array.IndexOf(t.Slots, id);
            t.Slots[slot] = 0;
            sTeams.Remove(id);
            Send(id, Flag, w => { w.Bool(false); w.U8(0); });
            if (slot == t.Leader && t.Members.Any())
                t.Leader = System.Array.FindIndex(t.Slots, s => s != 0);
            foreach (uint to in t.Members)
                Send(to, ClearMember, w => w.U8((byte)slot));
            Flags(t);
        }

        /// <summary>The leader's acts on a slot of its own team.</summary>
        static void Led(GameConnection c, uint slot, System.Action<uint> act)
        {
            Team t = Of(c.Character?.Id ?? 0);
            if (t != null && t.Slots[t.Leader] == c.Character.Id && slot < Size && t.Slots[slot] != 0)
                act(t.Slots[slot]);
        }

        static void Dismiss(GameConnection c, BitReader r)
        {
            Team t = Of(c.Character?.Id ?? 0);
            if (t == null || t.Slots[t.Leader] != c.Character.Id)
                return;
            foreach (uint id in t.Members.ToList())
            {
                sTeams.Remove(id);
                Send(id, Flag, w => { w.Bool(false); w.U8(0); });
            }
            System.Array.Clear(t.Slots);
        }
    }
}

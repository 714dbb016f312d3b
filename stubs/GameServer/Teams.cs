// Stands in for the game's server (game server): keeps the teams (three slots, a leader) and the invitations; answers invite, join, decline, leave, kick, set leader and dismiss with the team's slots.
using System.Collections.Generic;
using System.Linq;
using ZentaRix;

namespace GameServer
{
    public static class Teams
    {
        const int Size = 3;
        const byte MemberBasic = 0, ClearMember = 3, Flag = 6, Invite = 7;

        /// <summary>A team: the character ids in its slots (0 is empty) and the leader's slot.</summary>
        public class Team
        {
            public readonly uint[] Slots = new uint[Size];
            public int Leader;
            public IEnumerable<uint> Members { get { return Slots.Where(id => id != 0); } }
        }

        static readonly Dictionary<uint, Team> sTeams = new Dictionary<uint, Team>();
        /// <summary>The team each invited character was invited to.</summary>
        static readonly Dictionary<uint, Team> sInvites = new Dictionary<uint, Team>();

        public static void Register()
        {
            GameConnection.OnGeneric("TEAM:TEAM_JOIN_PROPOSALEX", Propose);
            GameConnection.OnGeneric("TEAM:JOIN", Join);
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

        static GameConnection Session(uint id)
        {
            return GameConnection.Sessions.FirstOrDefault(s => s.Character != null && s.Character.Id == id);
        }

        static void Send(uint id, byte type, System.Action<BitWriter> fields)
        {
            Session(id)?.SendGeneric("TEAM:TEAM_IMPULSE_EX", w => { w.U8(type); fields(w); });
        }

        /// <summary>Every member: the team flag and leader's slot, then each taken slot's character.</summary>
        static void Flags(Team t)
        {
            foreach (uint to in t.Members)
            {
                Send(to, Flag, w => { w.Bool(true); w.U8((byte)t.Leader); });
                for (int i = 0; i < Size; ++i)
                {
                    Character ch = t.Slots[i] == 0 ? null : Accounts.All.SelectMany(a => a.Characters).First(x => x.Id == t.Slots[i]);
                    if (ch != null)
                        Send(to, MemberBasic, w =>
                        {
                            w.U8((byte)i);
                            w.U64((ulong)ch.Id << 24);
                            w.String(ch.Name);
                            w.U32(ch.Level);
                            w.U32((uint)ch.Info.GetValueOrDefault("HONOR"));
                            w.U8(ch.Role);
                            w.U8(ch.Sex);
                        });
                }
            }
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
            else if (Session(to) == null)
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
            int free = System.Array.IndexOf(t.Slots, 0u);
            if (free < 0)
            {
                c.SendMsgKey("TEAM_FULL");
                return;
            }
            t.Slots[free] = me;
            sTeams[me] = t;
            Flags(t);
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

// Stands in for the game's server (game server): keeps the groups (immortal unions: name, leader, members, notice, capital); answers create, the group's information and members, the notice change, donations and the join condition.
using System.Collections.Generic;
using System.Linq;
using ZentaRix;

namespace GameServer
{
    public static class Groups
    {
        const int CreateMoney = 10000, MaxMembers = 50, MinName = 2;
        const int UnboundMoney = 1, BoundYuanbao = 2, UnboundYuanbao = 3;
        const uint Leader = 0, Member = 2;
        // The client's IuStatus codes (IMMORTAL_UNION:SEND_IU_ACT_STATUS).
        const uint NameTooShort = 30, Created = 22, NameTaken = 24, InGroup = 26, NoMoney = 20, NotLeader = 36, ConditionSet = 40, NoticeChanged = 42;

        public class Group
        {
            public string Name;
            public uint Leader;
            public readonly List<uint> Members = new List<uint>();
            public string Notice = string.Empty;
            public uint Level = 1;
            public long Capital;
            /// <summary>The honour an applicant needs.</summary>
            public uint PkLimit;
            public readonly Dictionary<uint, int> Donated = new Dictionary<uint, int>();
        }

        static readonly List<Group> sGroups = new List<Group>();

        public static void Register()
        {
            GameConnection.OnGeneric("IMMORTAL_UNION:CREATE", Create);
            GameConnection.OnGeneric("IMMORTAL_UNION:GET_IU_INFO", (c, r) => Info(c));
            GameConnection.OnGeneric("IMMORTAL_UNION:GET_IU_MEMBERS", (c, r) => Members(c));
            GameConnection.OnGeneric("IMMORTAL_UNION:CHANGE_NOTICE", ChangeNotice);
            GameConnection.OnGeneric("IMMORTAL_UNION:DONATE", Donate);
            GameConnection.OnGeneric("IMMORTAL_UNION:SET_APPLY_FOR_CONDITION", SetCondition);
        }

        /// <summary>The group of a character (by id), or null.</summary>
        public static Group Of(uint id)
        {
            return sGroups.FirstOrDefault(g => g.Members.Contains(id));
        }

        static Character ById(uint id)
        {
            return Accounts.All.SelectMany(a => a.Characters).First(ch => ch.Id == id);
        }

        /// <summary>The four fields every answer carries: code, an id, an amount and a needed amount.</summary>
        static void Status(GameConnection c, uint code, ulong id = 0)
        {
            c.SendGeneric("IMMORTAL_UNION:SEND_IU_ACT_STATUS", w => { w.U32(code); w.U64(id); w.U64(0); w.S64(0); });
        }

        /// <summary>
        /// The name, then how it is paid (0 unbound money, 1 bound yuanbao): refused for a short or
        /// taken name, a character already in a group, or too little money; the creator leads.
        /// </summary>
        static void Create(GameConnection c, BitReader r)
        {
            string name = r.String().Trim();
            int money = r.U32() == 0 ? UnboundMoney : BoundYuanbao;
            if (c.Character == null)
                return;
            if (name.Length < MinName)
                Status(c, NameTooShort);
            else if (sGroups.Any(g => g.Name == name))
                Status(c, NameTaken);
            else if (Of(c.Character.Id) != null)
                Status(c, InGroup);
            else if (Items.Money(c.Character, money) < CreateMoney)
                Status(c, NoMoney);
            else
            {
                Items.SetMoney(c, money, Items.Money(c.Character, money) - CreateMoney);
                Group g = new Group { Name = name, Leader = c.Character.Id };
                g.Members.Add(c.Character.Id);
                sGroups.Add(g);
                Status(c, Created);
            }
        }

        /// <summary>GroupInfo as the client reads it, with the asking member's own part.</summary>
        static void Info(GameConnection c)
        {
            Group g = Of(c.Character?.Id ?? 0);
            if (g == null)
                return;
            uint me = c.Character.Id;
            int given = g.Donated.GetValueOrDefault(me);
            c.SendGeneric("IMMORTAL_UNION:SEND_IU_INFO", w =>
            {
                w.String(g.Name);
                w.String(ById(g.Leader).Name);
                w.U32(g.Level);
                w.U32((uint)(sGroups.IndexOf(g) + 1));
                w.U32((uint)g.Members.Count);
                w.U32(MaxMembers);
                w.U32(0);
                w.U32(g.Level * 1000);
                w.U32(g.Level * 100);
                w.S64(g.Capital);
                w.U32(0);
                w.String(g.Notice);
                w.U32(0);
                w.U32(0);
                w.Bool(true);
                w.U32(me == g.Leader ? Leader : Member);
                w.S32(given);
                w.S32(given);
                w.U32(0);
            });
        }

        static void Members(GameConnection c)
        {
            Group g = Of(c.Character?.Id ?? 0);
            if (g == null)
                return;
            c.SendGeneric("IMMORTAL_UNION:SEND_IU_MEMBERS", w =>
            {
                w.U32((uint)g.Members.Count);
                foreach (uint id in g.Members)
                {
                    w.U64((ulong)id << 24);
                    w.String(ById(id).Name);
                    w.U32(id == g.Leader ? Leader : Member);
                    w.Bool(GameConnection.Sessions.Any(s => s.Character != null && s.Character.Id == id));
                }
            });
        }

        /// <summary>
        /// s32 amount, u32 how it is paid (0 unbound money, 1 unbound yuanbao): the amount goes from
        /// the member's purse to the group's capital and the member's contribution; the group's
        /// figures go back.
        /// </summary>
        static void Donate(GameConnection c, BitReader r)
        {
            int amount = r.S32(), money = r.U32() == 0 ? UnboundMoney : UnboundYuanbao;
            Group g = Of(c.Character?.Id ?? 0);
            if (g == null || amount <= 0 || Items.Money(c.Character, money) < amount)
                return;
            uint me = c.Character.Id;
            Items.SetMoney(c, money, Items.Money(c.Character, money) - amount);
            g.Capital += amount;
            g.Donated[me] = g.Donated.GetValueOrDefault(me) + amount;
            c.SendGeneric("IMMORTAL_UNION:SEND_DONATE_RESULT", w => w.S32(0));
            c.SendGeneric("IMMORTAL_UNION:UPDATE_INFO_IU", w =>
            {
                w.U32(g.Level);
                w.U32(0);
                w.U32(g.Level * 1000);
                w.U32(g.Level * 100);
                w.S64(g.Capital);
                w.S32(g.Donated[me]);
                w.S32(g.Donated[me]);
                w.U32((uint)g.Members.Count);
                w.U32(MaxMembers);
            });
        }

        /// <summary>s32 the honour an applicant needs, set by the leader alone.</summary>
        static void SetCondition(GameConnection c, BitReader r)
        {
            int limit = r.S32();
            Group g = Of(c.Character?.Id ?? 0);
            if (g == null || limit < 0)
                return;
            if (g.Leader != c.Character.Id)
            {
                Status(c, NotLeader);
                return;
            }
            g.PkLimit = (uint)limit;
            Status(c, ConditionSet);
            c.SendGeneric("IMMORTAL_UNION:PK_LIMIT_CHANGED", w => w.U32(g.PkLimit));
        }

        /// <summary>The leader's alone.</summary>
        static void ChangeNotice(GameConnection c, BitReader r)
        {
            string notice = r.String();
            Group g = Of(c.Character?.Id ?? 0);
            if (g == null)
                return;
            if (g.Leader != c.Character.Id)
            {
                Status(c, NotLeader);
                return;
            }
            g.Notice = notice;
            Status(c, NoticeChanged);
        }
    }
}

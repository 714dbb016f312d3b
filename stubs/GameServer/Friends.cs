// Stands in for the game's server (game server): keeps each character's friends, applicants and blacklist; answers find, apply, approve, refuse, delete, the blacklist's toggle, energy gifts (up to the VIP level's limit), flowers given and the recent chat.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ZentaRix;

namespace GameServer
{
    public static class Friends
    {
        const byte Add = 0, Delete = 1, Found = 2, Energy = 4, RecentChat = 5;
        const byte FriendList = 1, ApproveList = 2, BlackList = 3;

        /// <summary>Friends, applicants and blacklist of each character (by id).</summary>
        static readonly Dictionary<uint, List<uint>> sFriends = new Dictionary<uint, List<uint>>();
        static readonly Dictionary<uint, List<uint>> sApplicants = new Dictionary<uint, List<uint>>();
        static readonly Dictionary<uint, List<uint>> sBlacklists = new Dictionary<uint, List<uint>>();
        /// <summary>Energy given (giver, friend) and given energy taken.</summary>
        static readonly HashSet<(uint, uint)> sGiven = new HashSet<(uint, uint)>(), sTaken = new HashSet<(uint, uint)>();

        public static void Register()
        {
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, (c, pb) => Enter(c));
            GameConnection.OnGeneric("FRIEND:FIND", Find);
            GameConnection.OnGeneric("FRIEND:APPLY", Apply);
            GameConnection.OnGeneric("FRIEND:APPROVE", (c, r) => Answer(c, r.U64() >> 24, true));
            GameConnection.OnGeneric("FRIEND:REFUSE", (c, r) => Answer(c, r.U64() >> 24, false));
            GameConnection.OnGeneric("FRIEND:DELETE", Remove);
            GameConnection.OnGeneric("FRIEND:ADD_LAST_CHAT", LastChat);
            GameConnection.OnGeneric("FRIEND:BLACKLIST", Blacklist);
            GameConnection.OnGeneric("FRIEND:GIVE_ENERGY", Give);
            GameConnection.OnGeneric("FRIEND:GET_ENERGY", Take);
            GameConnection.OnGeneric("ITEM:GIVE_FLOWER", Flowers);
        }

        const string FlowerSheet = "xh_001_01.sitem";

        /// <summary>
        /// u16 bag slot, s16 count, u32 the receiver's role id: that many flowers of the slot go to
        /// a character online; it is told who gave how many, and so is the giver.
        /// </summary>
        static void Flowers(GameConnection c, BitReader r)
        {
            int slot = r.U16(), count = (short)r.U16();
            GameConnection to = Session(r.U32());
            Character ch = c.Character;
            if (ch == null || to == null || to == c || Items.Bag(ch).FirstOrDefault(i => i.slot == slot)?.sheet_id != World.SheetId(FlowerSheet))
                return;
            PBMsgInvSlot left = Items.Take(ch, slot, count);
            if (left == null)
                return;
            c.SendProto(EDalrotecMessageId.MSG_ItemRm_Response, new PBMsgItemRemoveInform { inv_type = (int)INVENTORY.TInventory.enBag, item_list = { left } });
            Notice(to, "FLOWER_RECEIVED", ch.Name, count);
            Notice(c, "FLOWER_GIVEN", to.Character.Name, count);
        }

        static void Notice(GameConnection c, string key, string name, int count)
        {
            c.SendProto(EDalrotecMessageId.MSG_DynamicNotice_Response, new PBDynStr
            {
                str_name = key,
                str_params = { new PBParam { param_type = (uint)param_type.param_str, param_str = name }, new PBParam { param_type = (uint)param_type.param_str, param_str = count.ToString() } },
            });
        }

        static List<uint> Of(Dictionary<uint, List<uint>> lists, uint id)
        {
            if (!lists.TryGetValue(id, out List<uint> list))
                lists[id] = list = new List<uint>();
            return list;
        }

        /// <summary>The character's friends.</summary>
        internal static IEnumerable<Character> FriendsOf(uint id)
        {
            return Of(sFriends, id).Select(f => ById(f)).Where(ch => ch != null);
        }

        static Character ById(ulong id)
        {
            return Accounts.All.SelectMany(a => a.Characters).FirstOrDefault(ch => ch.Id == id);
        }

        /// <summary>The session of the character (by id), null when it is not logged in.</summary>
        public static GameConnection Session(uint id)
        {
            return GameConnection.Sessions.FirstOrDefault(s => s.Character != null && s.Character.Id == id);
        }

        /// <summary>FriendInfo as the client reads it (energy as me sees it); the full id holds the role id above bit 24.</summary>
        static void Info(BitWriter w, Character ch, uint me)
        {
            w.U64((ulong)ch.Id << 24);
            w.U32(ch.Id);
            w.String(ch.Name);
            w.U32(ch.Level);
            w.U8(ch.Role);
            w.U8(ch.Sex);
            w.U32((uint)ch.Info.GetValueOrDefault("PVP_SCORE"));
            w.U32((uint)ch.Info.GetValueOrDefault("BATTLE_SCORE"));
            w.Bool(Session(ch.Id) != null);
            EnergyOf(w, ch.Id, me);
        }

        /// <summary>Energy that the friend gave me and I have not taken, energy I gave the friend.</summary>
        static void EnergyOf(BitWriter w, uint friend, uint me)
        {
            w.U32(sGiven.Contains((friend, me)) && !sTaken.Contains((friend, me)) ? 1u : 0u);
            w.U32(sGiven.Contains((me, friend)) ? 1u : 0u);
        }

        static void SendEnergy(GameConnection c, uint friend)
        {
            if (c != null)
                Send(c, Energy, w => { w.U64((ulong)friend << 24); EnergyOf(w, friend, c.Character.Id); });
        }

        /// <summary>Once to each friend, and no more gifts than the giver's VIP level gives (the VIP limit table's GiveEnergyValue).</summary>
        static void Give(GameConnection c, BitReader r)
        {
            uint me = c.Character?.Id ?? 0, friend = (uint)(r.U64() >> 24);
            if (!Of(sFriends, me).Contains(friend) || c.Character.Info.GetValueOrDefault("GIVE_ENERGY_NUM") >= GiveLimit(c.Character) || !sGiven.Add((me, friend)))
                return;
            Gm.Set(c, ("GIVE_ENERGY_NUM", c.Character.Info.GetValueOrDefault("GIVE_ENERGY_NUM") + 1));
            SendEnergy(c, friend);
            SendEnergy(Session(friend), me);
        }

        static long GiveLimit(Character ch)
        {
            return VipLimit(ch, "GiveEnergyValue");
        }

        /// <summary>A column of the character's VIP level's row of the VIP limits (0 where none).</summary>
        internal static int VipLimit(Character ch, string column)
        {
            XElement row = Pets.Sheet("vip_limit.vip_limit_table").Elements("Table").ElementAtOrDefault((int)ch.Info.GetValueOrDefault("VIP_LEVEL"));
            return (int?)row?.Attribute(column) ?? 0;
        }

        /// <summary>Energy a friend gave, taken once.</summary>
        static void Take(GameConnection c, BitReader r)
        {
            uint me = c.Character?.Id ?? 0, friend = (uint)(r.U64() >> 24);
            if (!sGiven.Contains((friend, me)) || !sTaken.Add((friend, me)))
                return;
            Dictionary<string, long> info = c.Character.Info;
            Gm.Set(c, ("ENERGY", info["ENERGY"] + World.Settings.FriendEnergy),
                ("FRIEND_GET_ENERGY_TIMES", info.GetValueOrDefault("FRIEND_GET_ENERGY_TIMES") + 1));
            SendEnergy(c, friend);
        }

        static void Send(GameConnection c, byte type, Action<BitWriter> fields)
        {
            c?.SendGeneric("FRIEND:UPDATE", w => { w.U8(type); fields(w); });
        }

        static void SendAdd(GameConnection c, byte list, uint id)
        {
            Send(c, Add, w => { w.U8(list); Info(w, ById(id), c.Character.Id); });
        }

        static void SendDelete(GameConnection c, byte list, uint id)
        {
            Send(c, Delete, w => { w.U8(list); w.U64((ulong)id << 24); });
        }

        /// <summary>The friend limit, then the character's friends, applicants and blacklist.</summary>
        static void Enter(GameConnection c)
        {
            if (c.Character == null)
                return;
            c.SendGeneric("DB:UPDATE", w => { w.U16(1); w.String("VIP:FRIEND_UPPER_LIMIT"); w.S64(World.Settings.FriendLimit); });
            Of(sFriends, c.Character.Id).ForEach(id => SendAdd(c, FriendList, id));
            Of(sApplicants, c.Character.Id).ForEach(id => SendAdd(c, ApproveList, id));
            Of(sBlacklists, c.Character.Id).ForEach(id => SendAdd(c, BlackList, id));
        }

        /// <summary>The id is the role id that the client shows.</summary>
        static void Find(GameConnection c, BitReader r)
        {
            Character ch = ById(r.U64());
            if (ch == null)
                c.SendMsgKey("FRIEND_NOT_FOUND");
            else
                Send(c, Found, w => Info(w, ch, c.Character.Id));
        }

        /// <summary>The applicant waits in the other's approve list (sent now when it is online).</summary>
        static void Apply(GameConnection c, BitReader r)
        {
            Character to = ById(r.U64() >> 24);
            if (c.Character == null || to == null || to == c.Character || Of(sFriends, to.Id).Contains(c.Character.Id) || Of(sApplicants, to.Id).Contains(c.Character.Id))
                return;
            Of(sApplicants, to.Id).Add(c.Character.Id);
            SendAdd(Session(to.Id), ApproveList, c.Character.Id);
        }

        /// <summary>Approving makes both friends, unless either list is full.</summary>
        static void Answer(GameConnection c, ulong from, bool approve)
        {
            uint me = c.Character?.Id ?? 0;
            if (!Of(sApplicants, me).Remove((uint)from))
                return;
            SendDelete(c, ApproveList, (uint)from);
            if (!approve)
                return;
            if (Of(sFriends, me).Count >= World.Settings.FriendLimit || Of(sFriends, (uint)from).Count >= World.Settings.FriendLimit)
            {
                c.SendMsgKey("FRIEND_FULL");
                return;
            }
            Of(sFriends, me).Add((uint)from);
            Of(sFriends, (uint)from).Add(me);
            SendAdd(c, FriendList, (uint)from);
            SendAdd(Session((uint)from), FriendList, me);
        }

        /// <summary>The character chatted with (by role id) goes to the recent list.</summary>
        static void LastChat(GameConnection c, BitReader r)
        {
            Character ch = ById(r.U64());
            if (ch != null)
                Send(c, RecentChat, w => Info(w, ch, c.Character.Id));
        }

        /// <summary>The character (by full id) goes into the user's blacklist, or out of it when it is there.</summary>
        static void Blacklist(GameConnection c, BitReader r)
        {
            uint other = (uint)(r.U64() >> 24);
            if (c.Character == null || ById(other) == null)
                return;
            if (Of(sBlacklists, c.Character.Id).Remove(other))
                SendDelete(c, BlackList, other);
            else
            {
                Of(sBlacklists, c.Character.Id).Add(other);
                SendAdd(c, BlackList, other);
            }
        }

        static void Remove(GameConnection c, BitReader r)
        {
            uint me = c.Character?.Id ?? 0, other = (uint)(r.U64() >> 24);
            if (!Of(sFriends, me).Remove(other))
                return;
            Of(sFriends, other).Remove(me);
            SendDelete(c, FriendList, other);
            SendDelete(Session(other), FriendList, me);
        }
    }
}

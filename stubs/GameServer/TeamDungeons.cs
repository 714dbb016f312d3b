// Stands in for the game's server (game server): the team dungeon (组队副本, a PVE activity, the second team activity: MultiPvE:1 leaves) with each character's times of the day (settings teamDungeon, and the times bought for unbound yuanbao up to the VIP level's TeamPvETimes: ACTIVITY:BUY_ACTIVITY_TIMES); one who joins it waits for a second of its shard (ACTIVITY:TEAMPVE_STATE) unless it cancels, and the two enter its dungeon together, as one entering alone does (DUNGN:ENTER_MULTI), each run taking a time; a call for teammates (MISSION:QUICK_TEAM) goes out on the world channel by the caller's client, with a link that takes who clicks it into the dungeon with the caller (MISSION:QUICK_JOIN).
using System.Collections.Generic;
using System.Linq;
using ZentaRix;

namespace GameServer
{
    public static class TeamDungeons
    {
        const string Activity = "zd_xianjing.activity";
        const string Field = "zd_01.dungeon";
        /// <summary>The team activity slot of the database (the world boss is the first).</summary>
        const string Leaves = "MultiPvE:1:";
        /// <summary>How many of a shard enter together.</summary>
        const int Players = 2;

        /// <summary>Each character's runs and times bought on a day.</summary>
        static readonly Dictionary<uint, (int Day, int Runs, int Bought)> sTimes = new Dictionary<uint, (int, int, int)>();
        static readonly List<GameConnection> sWaiting = new List<GameConnection>();

        public static void Register()
        {
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, (c, pb) => Send(c));
            Calendar.NewDay += Send;
            Activities.Joined += (c, sheet) => { if (sheet == Sheet) Wait(c); };
            Activities.Cancelled += (c, sheet) => { if (sheet == Sheet && sWaiting.Remove(c)) State(c, false); };
            GameConnection.OnGeneric("ACTIVITY:BUY_ACTIVITY_TIMES", Buy);
            GameConnection.OnGeneric("DUNGN:ENTER_MULTI", (c, r) => { if (r.U32() == Sheet && c.Character != null && Left(c)) Enter(new List<GameConnection> { c }); });
            GameConnection.OnGeneric("MISSION:QUICK_TEAM", Call);
            GameConnection.OnGeneric("MISSION:QUICK_JOIN", Answer);
        }

        static uint Sheet { get { return World.SheetId(Activity); } }

        static (int Day, int Runs, int Bought) Times(Character ch)
        {
            if (!sTimes.TryGetValue(ch.Id, out var times) || times.Day != Calendar.Today)
                sTimes[ch.Id] = times = (Calendar.Today, 0, 0);
            return times;
        }

        /// <summary>The times that the character's VIP level may buy a day (its row's TeamPvETimes).</summary>
        static int MayBuy(Character ch)
        {
            return Friends.VipLimit(ch, "TeamPvETimes");
        }

        /// <summary>The leaves: the sheet, the runs of today, the times of today (with those bought) and the price of one more.</summary>
        static void Send(GameConnection c)
        {
            if (c.Character == null || Sheet == 0)
                return;
            var times = Times(c.Character);
            var leaves = new (string Leaf, long Value)[] { ("SHEET", Sheet), ("CURTIMES", times.Runs), ("MAXTIMES", World.Settings.TeamDungeon.Times + times.Bought), ("BUY_PRICE", World.Settings.TeamDungeon.Price) };
            c.SendGeneric("DB:UPDATE", w =>
            {
                w.U16((ushort)leaves.Length);
                foreach (var leaf in leaves)
                {
                    w.String(Leaves + leaf.Leaf);
                    w.S64(leaf.Value);
                }
            });
        }

        /// <summary>Whether the character has a time left today; refused with ACTIVITY_TIMES_OUT.</summary>
        static bool Left(GameConnection c)
        {
            var times = Times(c.Character);
            if (times.Runs < World.Settings.TeamDungeon.Times + times.Bought)
                return true;
            c.SendMsgKey("ACTIVITY_TIMES_OUT");
            return false;
        }

        /// <summary>ACTIVITY:TEAMPVE_STATE: the sheet and whether the character waits for its team.</summary>
        static void State(GameConnection c, bool waiting)
        {
            c.SendGeneric("ACTIVITY:TEAMPVE_STATE", w =>
            {
                w.U32(Sheet);
                w.Bool(waiting);
            });
        }

        /// <summary>One with a time left waits; with enough of its shard waiting (still logged in) they enter.</summary>
        static void Wait(GameConnection c)
        {
            if (c.Character == null || sWaiting.Contains(c) || !Left(c))
                return;
            sWaiting.RemoveAll(o => o.Character == null);
            sWaiting.Add(c);
            State(c, true);
            List<GameConnection> shard = sWaiting.Where(o => o.Character.Shard == c.Character.Shard).Take(Players).ToList();
            if (shard.Count == Players)
                Enter(shard);
        }

        /// <summary>Each waits no more, takes a time and starts a run of the team dungeon.</summary>
        static void Enter(List<GameConnection> team)
        {
            Dungeons.Dungeon field = Dungeons.Find(World.SheetId(Field));
            foreach (GameConnection one in team)
            {
                if (sWaiting.Remove(one))
                    State(one, false);
                var times = Times(one.Character);
                sTimes[one.Character.Id] = (times.Day, times.Runs + 1, times.Bought);
                Send(one);
                if (field != null)
                    Dungeons.Start(one, field);
            }
        }

        /// <summary>
        /// u8 kind, u32 activity sheet, u8 times: the times bought at the price each, refused past
        /// the VIP level's times (ACTIVITY_BUY_TIMES_OUT) or without the unbound yuanbao (NO_UNBOUND_YUANBAO).
        /// </summary>
        static void Buy(GameConnection c, BitReader r)
        {
            r.U8();
            uint sheet = r.U32();
            int count = r.U8();
            Character ch = c.Character;
            if (ch == null || sheet != Sheet || count == 0)
                return;
            var times = Times(ch);
            int price = World.Settings.TeamDungeon.Price * count, yuanbao = Items.Money(ch, (int)FenteDex.T3MoneyType.UNBOUND_YUANBAO);
            if (times.Bought + count > MayBuy(ch))
                c.SendMsgKey("ACTIVITY_BUY_TIMES_OUT");
            else if (yuanbao < price)
                c.SendMsgKey("NO_UNBOUND_YUANBAO");
            else
            {
                Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_YUANBAO, yuanbao - price);
                sTimes[ch.Id] = (times.Day, times.Runs, times.Bought + count);
                Send(c);
            }
        }

        /// <summary>
        /// u32 activity sheet: the caller waits (as joining does) and its client is given the call
        /// (QUICK_TEAM_CALL, on the world channel) with its name and the link's sheet and caller id.
        /// </summary>
        static void Call(GameConnection c, BitReader r)
        {
            if (r.U32() != Sheet || c.Character == null)
                return;
            Wait(c);
            if (!sWaiting.Contains(c))
                return;
            c.SendProto(EDalrotecMessageId.MSG_DynamicNotice_Response, new PBDynStr
            {
                str_name = "QUICK_TEAM_CALL",
                str_params =
                {
                    new PBParam { param_type = (uint)param_type.param_str, param_str = c.Character.Name },
                    new PBParam { param_type = (uint)param_type.param_str, param_str = Sheet.ToString() },
                    new PBParam { param_type = (uint)param_type.param_str, param_str = c.Character.Id.ToString() },
                },
            });
        }

        /// <summary>u32 activity sheet, s32 the caller's id: one of its shard with a time left enters with the caller, refused when the caller waits no more (TEAM_NOT_EXIST).</summary>
        static void Answer(GameConnection c, BitReader r)
        {
            uint sheet = r.U32();
            uint caller = (uint)r.S32();
            if (sheet != Sheet || c.Character == null)
                return;
            GameConnection with = sWaiting.FirstOrDefault(o => o.Character != null && o.Character.Id == caller && o.Character.Shard == c.Character.Shard);
            if (with == null)
                c.SendMsgKey("TEAM_NOT_EXIST");
            else if (with != c && Left(c))
                Enter(new List<GameConnection> { with, c });
        }
    }
}

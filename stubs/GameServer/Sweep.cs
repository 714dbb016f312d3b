// Stands in for the game's server (game server): the sweep of a dungeon that the character has cleared (DUNGN:RUSH_*): the sweeps ordered (no more than its energy pays for), then one after the other, each taking its time (settings sweepSeconds) and the dungeon's energy and giving its exp, until all are done or the user stops them.
using System.Collections.Generic;
using System.Threading;

namespace GameServer
{
    public static class Sweep
    {
        class Order
        {
            public Dungeons.Dungeon Dungeon;
            public int Total, Done;
            public Timer Timer;
            public bool Rushing { get { return Timer != null; } }
        }

        static readonly Dictionary<uint, Order> sOrders = new Dictionary<uint, Order>();

        public static void Register()
        {
            GameConnection.OnGeneric("DUNGN:RUSH_REQUIRE", Require);
            GameConnection.OnGeneric("DUNGN:RUSH_ADD_TASK", (c, r) => Add(c, r.S32()));
            GameConnection.OnGeneric("DUNGN:RUSH_CLEAR", (c, r) => Add(c, -Total(c)));
            GameConnection.OnGeneric("DUNGN:RUSH_START", (c, r) => Start(c));
            GameConnection.OnGeneric("DUNGN:RUSH_STOP", (c, r) => Stop(c, 0));
        }

        static Order Of(GameConnection c)
        {
            return c.Character != null && sOrders.TryGetValue(c.Character.Id, out Order order) ? order : null;
        }

        static int Total(GameConnection c)
        {
            Order order = Of(c);
            return order == null ? 0 : order.Total;
        }

        /// <summary>
        /// u32 dungeon sheet id: its sweep's settings (money, energy and seconds a sweep, the
        /// sweeps ordered, whether they run); refused for a dungeon not cleared
        /// (DUNGEON_RUSH_NOT_CLEARED) or while another one is swept.
        /// </summary>
        static void Require(GameConnection c, BitReader r)
        {
            Dungeons.Dungeon d = Dungeons.Find(r.U32());
            if (c.Character == null || d == null)
                return;
            Order order = Of(c);
            if (order == null || (!order.Rushing && order.Dungeon != d))
            {
                if (Dungeons.Cleared(c.Character, d.Sheet, out _) == 0)
                {
                    c.SendMsgKey("DUNGEON_RUSH_NOT_CLEARED");
                    return;
                }
                sOrders[c.Character.Id] = order = new Order { Dungeon = d };
            }
            c.SendGeneric("DUNGN:RUSH_SETTING", w =>
            {
                w.U32(order.Dungeon.Sheet);
                w.S32(0);
                w.S32(order.Dungeon.Energy);
                w.S32(World.Settings.SweepSeconds);
                w.S32(order.Total);
                w.Bool(order.Rushing);
            });
        }

        /// <summary>s32 count (may be negative): the sweeps ordered, from none to what the energy pays for.</summary>
        static void Add(GameConnection c, int count)
        {
            Order order = Of(c);
            if (order == null || order.Rushing)
                return;
            int most = order.Dungeon.Energy > 0 ? (int)(c.Character.Info["ENERGY"] / order.Dungeon.Energy) : int.MaxValue;
            order.Total = System.Math.Clamp(order.Total + count, 0, most);
            c.SendGeneric("DUNGN:RUSH_ORDER_CONFIRM", w => w.S32(order.Total));
        }

        /// <summary>The sweeps ordered begin; without the energy of one it is refused (GATILINOT_ENOUGH).</summary>
        static void Start(GameConnection c)
        {
            Order order = Of(c);
            if (order == null || order.Rushing || order.Total == 0)
                return;
            if (c.Character.Info["ENERGY"] < order.Dungeon.Energy)
            {
                c.SendMsgKey("GATILINOT_ENOUGH");
                return;
            }
            order.Done = 0;
            c.SendGeneric("DUNGN:RUSH_BEGIN", w => w.S32(order.Total));
            Next(c, order);
        }

        /// <summary>The next sweep starts (RUSH_TASK_START) and ends after its seconds (RUSH_TASK_FINISH), or all are done (RUSH_END).</summary>
        static void Next(GameConnection c, Order order)
        {
            if (order.Done == order.Total)
            {
                order.Timer?.Dispose();
                order.Timer = null;
                order.Total = 0;
                c.SendGeneric("DUNGN:RUSH_END", null);
                return;
            }
            if (c.Character.Info["ENERGY"] < order.Dungeon.Energy)
            {
                Stop(c, 1);
                return;
            }
            ushort task = (ushort)(order.Done + 1);
            Character ch = c.Character;
            c.SendGeneric("DUNGN:RUSH_TASK_START", w =>
            {
                w.U16(task);
                w.S32(World.Settings.SweepSeconds);
            });
            order.Timer?.Dispose();
            order.Timer = new Timer(_ =>
            {
                lock (World.Lock)
                {
                    if (c.Character == ch && Of(c) == order && order.Rushing && order.Done == task - 1)
                        Finish(c, order, task);
                }
            }, null, World.Settings.SweepSeconds * 1000L, Timeout.Infinite);
        }

        static void Finish(GameConnection c, Order order, ushort task)
        {
            Dungeons.Dungeon d = order.Dungeon;
            if (d.Energy > 0)
                Gm.Set(c, ("ENERGY", c.Character.Info["ENERGY"] - d.Energy));
            if (d.Exp > 0)
                Gm.AddExp(c, d.Exp.ToString());
            ++order.Done;
            c.SendGeneric("DUNGN:RUSH_TASK_FINISH", w =>
            {
                w.U16(task);
                w.S32(0);
                w.S32(0);
                w.S32(d.Exp);
                w.U8(0);
            });
            Next(c, order);
        }

        /// <summary>The sweeps stop (code 0: the user stopped them; 1: no energy left).</summary>
        static void Stop(GameConnection c, int code)
        {
            Order order = Of(c);
            if (order == null || !order.Rushing)
                return;
            order.Timer.Dispose();
            order.Timer = null;
            order.Total = 0;
            c.SendGeneric("DUNGN:RUSH_STOP", w => w.S32(code));
        }
    }
}

// Stands in for the game's server (game server): the sky fight (苍穹乱斗, DUNGN:CQ_*): characters that join its activity wait for others of their shard (CQ_STATE) unless they cancel (ACTIVITY:CANCEL_TEAMPVE), then fight in its field for the settings' skyFightSeconds, each seeing the others as players that its blows land on (Combat), with the kills ranked (CQ_KILL, and the killer's kills in a row: CQ_DEATH_NUMBER), and at the end each gets the result (CQ_REWARD) with exp and honour by rank.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using ZentaRix;

namespace GameServer
{
    public static class SkyFight
    {
        const string Activity = "5cangqiong.activity";
        const string Field = "cangqiong_01.dungeon";
        /// <summary>How many of a shard start a fight.</summary>
        const int Players = 2;
        /// <summary>The fighters are in the clients' slots from FirstSlot on, by their place in the fight.</summary>
        const int FirstSlot = 150;

        class Fighter
        {
            public GameConnection C;
            public string Name;
            public int Kills, Deaths, InARow;
            public byte Slot;
            /// <summary>Its client has the field's scene.</summary>
            public bool Ready;
        }

        class Fight
        {
            public readonly List<Fighter> Fighters = new List<Fighter>();
            public Timer Timer;
        }

        static readonly List<GameConnection> sWaiting = new List<GameConnection>();
        static readonly List<Fight> sFights = new List<Fight>();

        public static void Register()
        {
            Activities.Joined += Join;
            Activities.Cancelled += Cancel;
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, SceneReady);
        }

        static uint Sheet { get { return World.SheetId(Activity); } }

        /// <summary>CQ_STATE: the state (TCangQiongState) and the activity.</summary>
        static void State(GameConnection c, TCangQiongState state)
        {
            c.SendGeneric("DUNGN:CQ_STATE", w =>
            {
                w.U8((byte)state);
                w.U32(Sheet);
            });
        }

        /// <summary>
        /// For the activities: the character joined an activity. For the sky fight it waits
        /// (ApplyMatching); with enough of its shard waiting (still logged in) they all enter the
        /// field (MatchSuccess).
        /// </summary>
        static void Join(GameConnection c, uint sheet)
        {
            if (sheet != Sheet || c.Character == null || sWaiting.Contains(c) || Find(c) != null)
                return;
            sWaiting.RemoveAll(o => o.Character == null);
            sWaiting.Add(c);
            State(c, TCangQiongState.ApplyMatching);
            List<GameConnection> shard = sWaiting.Where(o => o.Character.Shard == c.Character.Shard).ToList();
            if (shard.Count < Players)
                return;
            Dungeons.Dungeon field = Dungeons.Find(World.SheetId(Field));
            Fight fight = new Fight();
            foreach (GameConnection one in shard)
            {
                sWaiting.Remove(one);
                fight.Fighters.Add(new Fighter { C = one, Name = one.Character.Name, Slot = (byte)(FirstSlot + fight.Fighters.Count) });
                State(one, TCangQiongState.MatchSuccess);
                if (field != null)
                    Dungeons.Start(one, field, TDungeonType.CangQiongPK);
            }
            sFights.Add(fight);
            SendKills(fight);
            fight.Timer = new Timer(_ =>
            {
                lock (World.Lock)
                    End(fight);
            }, null, World.Settings.SkyFightSeconds * 1000L, Timeout.Infinite);
        }

        /// <summary>For the activities: one waiting for the sky fight waits no more (CQ_STATE Unknown).</summary>
        static void Cancel(GameConnection c, uint sheet)
        {
            if (sheet == Sheet && sWaiting.Remove(c))
                State(c, TCangQiongState.Unknown);
        }

        static Fight Find(GameConnection c)
        {
            return sFights.FirstOrDefault(f => f.Fighters.Any(o => o.C == c));
        }

        /// <summary>The other fighters of c's fight whose clients are in the field; me is c's fighter, null when c fights in none.</summary>
        static List<Fighter> Others(GameConnection c, out Fighter me)
        {
            Fight fight = Find(c);
            Fighter self = fight?.Fighters.First(o => o.C == c);
            me = self;
            return fight == null ? new List<Fighter>() : fight.Fighters.Where(o => o != self && o.Ready && o.C.Character != null).ToList();
        }

        /// <summary>A fighter's client has the field: it and the others there see each other.</summary>
        static void SceneReady(GameConnection c, MemoryStream pb)
        {
            List<Fighter> others = Others(c, out Fighter me);
            if (me == null || c.Character == null || c.Character.Map != Scenes.MapOf(Dungeons.Find(World.SheetId(Field))))
                return;
            me.Ready = true;
            foreach (Fighter o in others)
            {
                Characters.SendEntity(c, o.Slot, o.C.Character);
                Characters.SendEntity(o.C, me.Slot, c.Character);
            }
        }

        /// <summary>For the fights: the other fighter that c sees in that slot, null when none.</summary>
        public static GameConnection InSlot(GameConnection c, int slot)
        {
            return Others(c, out _).FirstOrDefault(o => o.Slot == slot)?.C;
        }

        /// <summary>For the fights: the clients that see c's character, each with the slot that it is in there.</summary>
        public static IEnumerable<(GameConnection Viewer, byte Slot)> Viewers(GameConnection c)
        {
            List<Fighter> others = Others(c, out Fighter me);
            return me == null || !me.Ready ? Enumerable.Empty<(GameConnection, byte)>() : others.Select(o => (o.C, me.Slot)).ToList();
        }

        /// <summary>Most kills first, then fewest deaths.</summary>
        static List<Fighter> Ranked(Fight fight)
        {
            return fight.Fighters.OrderByDescending(o => o.Kills).ThenBy(o => o.Deaths).ToList();
        }

        /// <summary>A fighter's row: its rank from 0, name, kills and deaths.</summary>
        static void Row(BitWriter w, List<Fighter> ranked, Fighter o)
        {
            w.S32(ranked.IndexOf(o));
            w.Unicode(o.Name);
            w.S32(o.Kills);
            w.S32(o.Deaths);
        }

        /// <summary>CQ_KILL to each: a count, then oneself and the first five (rank from 0, name, kills, deaths).</summary>
        static void SendKills(Fight fight)
        {
            List<Fighter> ranked = Ranked(fight);
            foreach (Fighter me in ranked.Where(o => o.C.Character != null))
            {
                List<Fighter> shown = ranked.Take(5).Prepend(me).ToList();
                me.C.SendGeneric("DUNGN:CQ_KILL", w =>
                {
                    w.U8((byte)shown.Count);
                    foreach (Fighter o in shown)
                        Row(w, ranked, o);
                });
            }
        }

        /// <summary>For the fights: in a sky fight, killer killed victim.</summary>
        public static void Kill(GameConnection killer, GameConnection victim)
        {
            Fight fight = Find(killer);
            Fighter k = fight?.Fighters.FirstOrDefault(o => o.C == killer), v = fight?.Fighters.FirstOrDefault(o => o.C == victim);
            if (k == null || v == null || k == v)
                return;
            ++k.Kills;
            ++k.InARow;
            ++v.Deaths;
            v.InARow = 0;
            SendKills(fight);
            killer.SendGeneric("DUNGN:CQ_DEATH_NUMBER", w => w.U32((uint)k.InARow));
        }

        /// <summary>
        /// The fight's time is out: by rank each gets exp (100 a place from the last) and honour
        /// (10 a kill and 20), its run is over and it is told the result (CQ_REWARD: oneself, the
        /// one that died most, then the first ten; rank, name, kills, deaths, exp, honour).
        /// </summary>
        static void End(Fight fight)
        {
            if (!sFights.Remove(fight))
                return;
            fight.Timer.Dispose();
            List<Fighter> ranked = Ranked(fight).Where(o => o.C.Character != null).ToList();
            foreach (Fighter me in ranked.Where(o => o.Ready))
            {
                List<Fighter> others = ranked.Where(o => o != me && o.Ready).ToList();
                me.C.SendVpTree(others.Count, w => { foreach (Fighter o in others) { w.U8(o.Slot); w.U16(ZenraLix.Change.RemoveOldEntity); } });
            }
            int Exp(Fighter o) => 100 * (ranked.Count - ranked.IndexOf(o));
            int Honour(Fighter o) => 10 * o.Kills + 20;
            Fighter mostDead = ranked.OrderByDescending(o => o.Deaths).FirstOrDefault();
            foreach (Fighter me in ranked)
            {
                Gm.AddExp(me.C, Exp(me).ToString());
                Gm.Set(me.C, ("PVP_HONOR", me.C.Character.Info.GetValueOrDefault("PVP_HONOR") + Honour(me)));
                Dungeons.Finish(me.C);
                State(me.C, TCangQiongState.MatchEnd);
            }
            foreach (Fighter me in ranked)
            {
                List<Fighter> shown = ranked.Take(10).Prepend(mostDead).Prepend(me).ToList();
                me.C.SendGeneric("DUNGN:CQ_REWARD", w =>
                {
                    w.U8((byte)shown.Count);
                    foreach (Fighter o in shown)
                    {
                        Row(w, ranked, o);
                        w.S32(Exp(o));
                        w.S32(Honour(o));
                    }
                });
            }
        }
    }
}

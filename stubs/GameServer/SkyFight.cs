// Stands in for the game's server (game server): the sky fight (苍穹乱斗, DUNGN:CQ_*): characters that join its activity wait for others of their shard (CQ_STATE), then fight in its field for the settings' skyFightSeconds with the kills ranked (CQ_KILL, and the killer's kills in a row: CQ_DEATH_NUMBER), and at the end each gets the result (CQ_REWARD) with exp and honour by rank.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common;

namespace GameServer
{
    public static class SkyFight
    {
        const string Activity = "5cangqiong.activity";
        const string Field = "cangqiong_01.dungeon";
        /// <summary>How many of a shard start a fight.</summary>
        const int Players = 2;

        class Fighter
        {
            public GameConnection C;
            public string Name;
            public int Kills, Deaths, InARow;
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
                fight.Fighters.Add(new Fighter { C = one, Name = one.Character.Name });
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

        static Fight Find(GameConnection c)
        {
            return sFights.FirstOrDefault(f => f.Fighters.Any(o => o.C == c));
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

// Stands in for the game's server (game server): the world boss of each shard: its fight starts with the first to join (WB_START to the shard) and ends when it falls (MULTI_ACTIVITY_END to the shard); the characters that join it enter its dungeon (WB_START), the damage that the fights report (DMG_LIST: the boss's hp, one's own damage, the top five), and when it falls the result to each (WB_RESULT: oneself, the top five, the lucky one) with money and zhenqi by damage.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class WorldBoss
    {
        public const string Boss = "worldboss_01.dungeon";
        public const string Activity = "5shijieboss.activity";
        const int Top = 5;

        /// <summary>The boss's hit points: those of the monsters of its dungeon's map.</summary>
        static int Hp
        {
            get
            {
                int map = Scenes.MapOf(Dungeons.Find(World.SheetId(Boss)));
                return (World.Settings.Monsters ?? new MonsterSpawn[0]).Where(m => m.Map == map).Sum(m => m.Hp);
            }
        }

        class Fight
        {
            public int Hp = WorldBoss.Hp;
            public readonly Dictionary<GameConnection, int> Damage = new Dictionary<GameConnection, int>();
        }

        static readonly Dictionary<int, Fight> sFights = new Dictionary<int, Fight>();

        /// <summary>
        /// For the activities: the character joined the world boss activity; it enters the boss's
        /// dungeon and the fight of its shard (started by the first to join).
        /// </summary>
        public static void Join(GameConnection c)
        {
            Dungeons.Dungeon boss = Dungeons.Find(World.SheetId(Boss));
            if (c.Character == null || boss == null)
                return;
            bool started = !sFights.TryGetValue(c.Character.Shard, out Fight fight);
            if (started)
                sFights[c.Character.Shard] = fight = new Fight();
            fight.Damage.TryAdd(c, 0);
            Dungeons.Start(c, boss);
            foreach (GameConnection one in started ? Shard(c.Character.Shard) : new List<GameConnection> { c })
                one.SendGeneric("DUNGN:WB_START", w => w.U32(World.SheetId(Activity)));
        }

        /// <summary>The characters in the world on that shard.</summary>
        static List<GameConnection> Shard(int shard)
        {
            return GameConnection.Sessions.Where(s => s.Character != null && s.Character.Shard == shard).ToList();
        }

        /// <summary>For the fights: the character hit the boss of its shard for that damage (no more than the hit points left to it).</summary>
        public static void Damage(GameConnection c, int damage)
        {
            if (c.Character == null || !sFights.TryGetValue(c.Character.Shard, out Fight fight) || !fight.Damage.ContainsKey(c))
                return;
            damage = System.Math.Min(damage, fight.Hp);
            fight.Damage[c] += damage;
            fight.Hp = System.Math.Max(0, fight.Hp - damage);
            List<KeyValuePair<GameConnection, int>> top = Ranked(fight).Take(Top).ToList();
            foreach (GameConnection one in fight.Damage.Keys.Where(o => o.Character != null))
            {
                one.SendGeneric("DUNGN:DMG_LIST", w =>
                {
                    w.S32(WorldBoss.Hp);
                    w.S32(fight.Damage[one]);
                    w.U8((byte)top.Count);
                    foreach (var t in top)
                    {
                        w.Unicode(t.Key.Character.Name);
                        w.S32(t.Value);
                    }
                });
            }
            if (fight.Hp == 0)
                End(c.Character.Shard, fight);
        }

        static IEnumerable<KeyValuePair<GameConnection, int>> Ranked(Fight fight)
        {
            return fight.Damage.Where(d => d.Key.Character != null).OrderByDescending(d => d.Value);
        }

        /// <summary>The boss fell: the shard is told that its fight is over, each gets its money (damage / 10) and zhenqi (damage / 20) and the result.</summary>
        static void End(int shard, Fight fight)
        {
            sFights.Remove(shard);
            foreach (GameConnection one in Shard(shard))
                one.SendGeneric("DUNGN:MULTI_ACTIVITY_END", w => w.U32(World.SheetId(Activity)));
            const int Money = (int)FenteDex.T3MoneyType.UNBOUND_MONEY;
            List<KeyValuePair<GameConnection, int>> ranked = Ranked(fight).ToList();
            foreach (var d in ranked)
            {
                Items.SetMoney(d.Key, Money, Items.Money(d.Key.Character, Money) + d.Value / 10);
                Gm.Set(d.Key, ("ZHENQI", d.Key.Character.Info.GetValueOrDefault("ZHENQI") + d.Value / 20));
            }
            // The top five (empty rows where fewer hit it), then the lucky one: the last of those that hit it.
            List<KeyValuePair<GameConnection, int>> shown = ranked.Take(Top).ToList();
            while (shown.Count < Top)
                shown.Add(default);
            shown.Add(ranked.Last());
            foreach (var me in ranked)
            {
                Dungeons.Finish(me.Key);
                me.Key.SendGeneric("DUNGN:WB_RESULT", w =>
                {
                    w.U8((byte)(shown.Count + 1));
                    foreach (var d in shown.Prepend(me))
                    {
                        w.Unicode(d.Key == null ? string.Empty : d.Key.Character.Name);
                        w.S32(d.Value);
                        w.S32(d.Value / 20);
                        w.S32(d.Value / 10);
                    }
                });
            }
        }
    }
}

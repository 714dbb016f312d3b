// Stands in for the game's server (game server): the dungeons of the DungeonSheet rows: each character's records (clears, best star), entering (refused below the dungeon's level or without the energy it costs), the run with its time limit, leaving (a run left before it is cleared fails), the time left told at half of it, once more, and the clear that the fights bring (MonsterKilled). Registers the trial.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using ZentaRix;

namespace GameServer
{
    public static class Dungeons
    {
        public class Dungeon
        {
            public string Name;
            public uint Sheet;
            public int Level, Energy, Exp, Seconds;
            public bool PvP;
        }

        class Record
        {
            public int Clears, Star;
        }

        class Run
        {
            public Dungeon Dungeon;
            public long Start;
            public Timer Timer;
            /// <summary>Tells the time left at half of it (FBINFO).</summary>
            public Timer Warning;
            /// <summary>Failed or cleared: what is left is leaving.</summary>
            public bool Over;
        }

        static readonly List<Dungeon> sDungeons = new List<Dungeon>();
        static readonly Dictionary<uint, Dictionary<uint, Record>> sRecords = new Dictionary<uint, Dictionary<uint, Record>>();
        static readonly Dictionary<uint, Run> sRuns = new Dictionary<uint, Run>();

        /// <summary>A character cleared a dungeon (a run or a sweep).</summary>
        public static event System.Action<GameConnection, Dungeon> DungeonCleared;

        public static void Register()
        {
            foreach (XElement e in XDocument.Load(Path.Combine(World.DataDir, "sheet.ab", "data", "sheet.xml")).Root.Elements("sheet").Where(e => (string)e.Attribute("class") == "DungeonSheet"))
            {
                string name = (string)e.Attribute("name");
                sDungeons.Add(new Dungeon
                {
                    Name = name, Sheet = World.SheetId(name), Level = (int?)e.Attribute("LevelDescValue") ?? 0, Energy = (int?)e.Attribute("ExpendEnergy") ?? 0,
                    Exp = (int?)e.Attribute("RewardExp") ?? 0, PvP = (string)e.Attribute("IsPvPDungeon") == "1",
                    Seconds = World.Settings.DungeonSeconds != null && World.Settings.DungeonSeconds.TryGetValue(name, out int s) ? s : 600,
                });
            }
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, (c, pb) => SendRecords(c));
            GameConnection.OnGeneric("DUNGN:ENTER", Enter);
            GameConnection.OnGeneric("DUNGN:LEAVE", (c, r) => Leave(c));
            GameConnection.OnProto(EDalrotecMessageId.MSG_DungeonRestart_Request, OnceMore);
            Trial.Register();
        }

        public static Dungeon Find(uint sheet)
        {
            return sDungeons.FirstOrDefault(d => d.Sheet == sheet);
        }

        static Dictionary<uint, Record> Records(Character ch)
        {
            if (!sRecords.TryGetValue(ch.Id, out Dictionary<uint, Record> records))
                sRecords[ch.Id] = records = new Dictionary<uint, Record>();
            return records;
        }

        /// <summary>Whether the character has cleared the dungeon, and its best star.</summary>
        public static int Cleared(Character ch, uint sheet, out int star)
        {
            Records(ch).TryGetValue(sheet, out Record record);
            star = record == null ? 0 : record.Star;
            return record == null ? 0 : record.Clears;
        }

        /// <summary>
        /// DUNGN:RECORDS: a count (16 bits), then each dungeon open to the character (its level
        /// reached): id, clears, best star, combat value, reward taken, not a lord.
        /// </summary>
        static void SendRecords(GameConnection c)
        {
            if (c.Character == null)
                return;
            List<Dungeon> open = sDungeons.Where(d => !d.PvP && c.Character.Level >= d.Level).ToList();
            c.SendGeneric("DUNGN:RECORDS", w =>
            {
                w.U16((ushort)open.Count);
                foreach (Dungeon d in open)
                {
                    int clears = Cleared(c.Character, d.Sheet, out int star);
                    w.U32(d.Sheet);
                    w.S32(clears);
                    w.S32(star);
                    w.S32(0);
                    w.Bool(clears > 0);
                    w.Bool(false);
                }
            });
        }

        /// <summary>
        /// Sheet id, mode, the borrowed pet. Refused in a run, below the dungeon's level
        /// (DUNGEON_LEVEL_LIMIT) or without the energy that it costs (GATILINOT_ENOUGH).
        /// </summary>
        static void Enter(GameConnection c, BitReader r)
        {
            Dungeon d = Find(r.U32());
            if (c.Character == null || d == null || d.PvP)
                return;
            if (!sRuns.ContainsKey(c.Character.Id) && Refused(c, d) == null)
                Start(c, d);
        }

        /// <summary>The message key of a refusal by level or energy; null when the character may enter.</summary>
        static string Refused(GameConnection c, Dungeon d)
        {
            string key = c.Character.Level < d.Level ? "DUNGEON_LEVEL_LIMIT" : c.Character.Info["ENERGY"] < d.Energy ? "GATILINOT_ENOUGH" : null;
            if (key != null)
                c.SendMsgKey(key);
            return key;
        }

        /// <summary>
        /// Takes the energy and starts a run: DUNGN:START with the sheet id, the dungeon type
        /// (Common.TDungeonType) and the seconds that it lasts; when they are out, it fails.
        /// </summary>
        public static void Start(GameConnection c, Dungeon d, Common.TDungeonType type = Common.TDungeonType.Unknown)
        {
            if (d.Energy > 0)
                Gm.Set(c, ("ENERGY", c.Character.Info["ENERGY"] - d.Energy));
            Run run = new Run { Dungeon = d, Start = System.Environment.TickCount64 };
            sRuns[c.Character.Id] = run;
            Character ch = c.Character;
            run.Timer = new Timer(_ =>
            {
                lock (World.Lock)
                {
                    if (c.Character == ch && sRuns.TryGetValue(ch.Id, out Run now) && now == run)
                        Fail(c, run);
                }
            }, null, d.Seconds * 1000L, Timeout.Infinite);
            Scenes.EnterDungeon(c, d);
            run.Warning = new Timer(_ =>
            {
                lock (World.Lock)
                {
                    if (c.Character == ch && sRuns.TryGetValue(ch.Id, out Run now) && now == run && !run.Over)
                        c.SendProto(EDalrotecMessageId.MSG_DynamicNotice_Response, new PBDynStr
                        {
                            str_name = "DUNGEON_TIME_LEFT",
                            str_params = { new PBParam { param_type = (uint)param_type.param_str, param_str = (d.Seconds - d.Seconds / 2).ToString() } },
                        });
                }
            }, null, d.Seconds * 500L, Timeout.Infinite);
            c.SendGeneric("DUNGN:START", w =>
            {
                w.U32(d.Sheet);
                w.U32((uint)(d.PvP ? Common.TDungeonType.SinglePvP : type));
                w.S32(d.Seconds);
            });
        }

        static void Fail(GameConnection c, Run run)
        {
            if (run.Over)
                return;
            run.Over = true;
            run.Timer.Dispose();
            c.SendGeneric("DUNGN:FAIL", null);
        }

        /// <summary>A run not over fails; one over ends, and the character is out (DUNGN:EXIT).</summary>
        static void Leave(GameConnection c)
        {
            if (c.Character == null || !sRuns.TryGetValue(c.Character.Id, out Run run))
                return;
            if (!run.Over)
            {
                Fail(c, run);
                return;
            }
            sRuns.Remove(c.Character.Id);
            c.SendGeneric("DUNGN:EXIT", null);
            Scenes.LeaveDungeon(c);
        }

        /// <summary>The same dungeon again from a run that is over, refused as entering is.</summary>
        static void OnceMore(GameConnection c, MemoryStream pb)
        {
            if (c.Character == null || !sRuns.TryGetValue(c.Character.Id, out Run run) || !run.Over || Refused(c, run.Dungeon) != null)
                return;
            Start(c, run.Dungeon);
        }

        /// <summary>
        /// For the fights: a monster of the character's dungeon is killed, monstersLeft of the
        /// scene's monsters still stand. When none is left the run is cleared: a clear counted,
        /// the best star (3 within a third of the time, 2 within two thirds, else 1), the exp,
        /// and the record sent (MSG_DungeonState_Response).
        /// </summary>
        public static void MonsterKilled(GameConnection c, int monstersLeft)
        {
            if (c.Character == null || monstersLeft > 0 || !sRuns.TryGetValue(c.Character.Id, out Run run) || run.Over)
                return;
            run.Over = true;
            run.Timer.Dispose();
            long used = System.Environment.TickCount64 - run.Start, all = run.Dungeon.Seconds * 1000L;
            Clear(c, run.Dungeon, used * 3 <= all ? 3 : used * 3 <= all * 2 ? 2 : 1);
        }

        /// <summary>The character's run is over without a fail (what is left is leaving it).</summary>
        public static void Finish(GameConnection c)
        {
            if (c.Character != null && sRuns.TryGetValue(c.Character.Id, out Run run) && !run.Over)
            {
                run.Over = true;
                run.Timer.Dispose();
            }
        }

        /// <summary>Counts a clear of the dungeon with that star, gives its exp and sends the record.</summary>
        public static void Clear(GameConnection c, Dungeon d, int star)
        {
            Dictionary<uint, Record> records = Records(c.Character);
            if (!records.TryGetValue(d.Sheet, out Record record))
                records[d.Sheet] = record = new Record();
            ++record.Clears;
            record.Star = System.Math.Max(record.Star, star);
            if (d.Exp > 0)
                Gm.AddExp(c, d.Exp.ToString());
            c.SendProto(EDalrotecMessageId.MSG_DungeonState_Response, new PBDungeonState { sheet_id = d.Sheet, best_star = record.Star, clear_times = record.Clears, reward_got = true });
            DungeonCleared?.Invoke(c, d);
        }
    }
}

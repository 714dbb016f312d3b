// Stands in for the game's server (game server): keeps each character's phrase book (its skills' levels) and skill bar (SHORTCUT), sends them at enter-world (a new bar holds the common attack and the medicine), teaches a skill not learnt yet when the character reaches its level, raises a skill on PHRASE:LEARN and sets the bar on SHORTCUT:OPT.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Common;

namespace GameServer
{
    /// <summary>
    /// A role's skills (settings roleSkills, by slot) start at their lowest level in brick2phrase.txt;
    /// a skill's level goes up when the character has the next level's LevelLimit, ReqZhenQi and ReqMoney (unbound).
    /// A skill at level 0 is known but not learnt: it is taught (level 1) once the character has the LevelLimit of its level 0.
    /// </summary>
    public static class Phrases
    {
        class Brick
        {
            public uint Phrase;
            public int LevelLimit, ZhenQi, Money;
        }

        static readonly Dictionary<(int Skill, int Level), Brick> sBricks = new Dictionary<(int, int), Brick>();
        static readonly Dictionary<uint, int[]> sLevels = new Dictionary<uint, int[]>();
        /// <summary>Each character's shortcuts (DBNodeCount.SHORTCUT__COUNT): phrase sheet and phrase slot.</summary>
        static readonly Dictionary<uint, (uint Sheet, int Param)[]> sBars = new Dictionary<uint, (uint, int)[]>();

        public static void Register()
        {
            string data = Path.Combine(World.DataDir, "sheet.ab", "data");
            Dictionary<(string, string), XElement> bricks = new Dictionary<(string, string), XElement>();
            foreach (XElement e in XDocument.Load(Path.Combine(data, "sheet.xml")).Root.Elements("sheet").Where(e => (string)e.Attribute("class") == "BrickSheet"))
                bricks[((string)e.Attribute("ID"), (string)e.Attribute("Level"))] = e;
            foreach (string line in File.ReadAllLines(Path.Combine(data, "brick2phrase.txt")))
            {
                string[] cols = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (cols.Length != 3 || !bricks.TryGetValue((cols[0], cols[1]), out XElement brick))
                    continue;
                sBricks[(int.Parse(cols[0]), int.Parse(cols[1]))] = new Brick
                {
                    Phrase = World.SheetId(cols[2]),
                    LevelLimit = (int?)brick.Attribute("LevelLimit") ?? 0,
                    ZhenQi = (int?)brick.Attribute("ReqZhenQi") ?? 0,
                    Money = (int?)brick.Attribute("ReqMoney") ?? 0,
                };
            }
            GameConnection.OnProto(ZentaRix.EDalrotecMessageId.MSG_SceneReady_Request, (c, pb) => SendBook(c));
            GameConnection.OnGeneric("PHRASE:LEARN", Learn);
            GameConnection.OnGeneric("SHORTCUT:OPT", SetShortcut);
        }

        static int[] Skills(Character ch)
        {
            return World.Settings.RoleSkills.TryGetValue(((ERole)ch.Role).ToString(), out int[] skills) ? skills : new int[0];
        }

        static int[] Levels(Character ch)
        {
            if (!sLevels.TryGetValue(ch.Id, out int[] levels))
            {
                levels = Skills(ch).Select(s => sBricks.Keys.Where(k => k.Skill == s).Select(k => k.Level).DefaultIfEmpty(-1).Min()).ToArray();
                sLevels[ch.Id] = levels;
            }
            return levels;
        }

        static void SendPhrase(GameConnection c, int slot, int skill, int level)
        {
            c.SendGeneric("PHRASE:LEARN", w =>
            {
                w.U8((byte)slot);
                w.U32(sBricks[(skill, level)].Phrase);
            });
        }

        /// <summary>The slots of the skills that the character is taught now.</summary>
        static List<int> Teach(Character ch)
        {
            int[] skills = Skills(ch), levels = Levels(ch);
            List<int> taught = new List<int>();
            for (int slot = 0; slot < skills.Length; ++slot)
            {
                if (levels[slot] == 0 && ch.Level >= sBricks[(skills[slot], 0)].LevelLimit && sBricks.ContainsKey((skills[slot], 1)))
                {
                    levels[slot] = 1;
                    taught.Add(slot);
                }
            }
            return taught;
        }

        /// <summary>The character's level changed: the skills that it is taught now go to the client.</summary>
        public static void Update(GameConnection c)
        {
            foreach (int slot in Teach(c.Character))
                SendPhrase(c, slot, Skills(c.Character)[slot], 1);
        }

        static void SendBook(GameConnection c)
        {
            if (c.Character == null)
                return;
            Teach(c.Character);
            int[] skills = Skills(c.Character), levels = Levels(c.Character);
            for (int slot = 0; slot < skills.Length; ++slot)
            {
                if (levels[slot] >= 0)
                    SendPhrase(c, slot, skills[slot], levels[slot]);
            }
            (uint Sheet, int Param)[] bar = Bar(c.Character);
            for (int i = 0; i < bar.Length; ++i)
            {
                if (bar[i].Sheet != 0)
                    SendShortcut(c, i, bar[i]);
            }
        }

        static void SendDb(GameConnection c, params (string Path, long Value)[] leaves)
        {
            c.SendGeneric("DB:UPDATE", w =>
            {
                w.U16((ushort)leaves.Length);
                foreach (var leaf in leaves)
                {
                    w.String(leaf.Path);
                    w.S64(leaf.Value);
                }
            });
        }

        /// <summary>A new bar holds the common attack (phrase slot 1) on shortcut 1 and settings medicineShortcut on shortcut 8.</summary>
        static (uint Sheet, int Param)[] Bar(Character ch)
        {
            if (!sBars.TryGetValue(ch.Id, out var bar))
            {
                sBars[ch.Id] = bar = new (uint, int)[ZenraLix.DBNodeCount.SHORTCUT__COUNT];
                bar[8] = (World.SheetId(World.Settings.MedicineShortcut), (int)TYPE_SPECIAL_SHORTCUT_PARAM.HP_NUMBER_PARAM);
                if (Learnt(ch, 1))
                    bar[1] = (sBricks[(Skills(ch)[1], Levels(ch)[1])].Phrase, 1);
            }
            return bar;
        }

        /// <summary>Whether the skill of that phrase slot is learnt (its level above 0).</summary>
        public static bool Learnt(Character ch, int slot)
        {
            int[] levels = Levels(ch);
            return slot >= 0 && slot < levels.Length && levels[slot] > 0;
        }

        static void SendShortcut(GameConnection c, int index, (uint Sheet, int Param) s)
        {
            SendDb(c, ("SHORTCUT:" + index + ":SHEET", s.Sheet), ("SHORTCUT:" + index + ":SLOT_PARAM", s.Param));
        }

        /// <summary>
        /// u8 opt, u8 shortcut, u8 second shortcut (unused), u32 phrase sheet, u16 phrase slot: an update puts a
        /// phrase of the book on the shortcut, a clear empties it.
        /// </summary>
        static void SetShortcut(GameConnection c, BitReader r)
        {
            TUpdateShortcut opt = (TUpdateShortcut)r.U8();
            int index = r.U8();
            r.U8();
            uint sheet = r.U32();
            int param = r.U16();
            Character ch = c.Character;
            if (ch == null || index >= ZenraLix.DBNodeCount.SHORTCUT__COUNT)
                return;
            int[] levels = Levels(ch);
            int[] skills = Skills(ch);
            if (opt == TUpdateShortcut.USC_CLEAR)
                (sheet, param) = (0, 0);
            else if (param >= skills.Length || levels[param] <= 0 || sBricks[(skills[param], levels[param])].Phrase != sheet)
                return;
            Bar(ch)[index] = (sheet, param);
            SendShortcut(c, index, Bar(ch)[index]);
        }

        /// <summary>u16 skill id: its next level, if the character has the level, zhenqi and money it asks.</summary>
        static void Learn(GameConnection c, BitReader r)
        {
            int skill = r.U16();
            Character ch = c.Character;
            int slot = ch == null ? -1 : Array.IndexOf(Skills(ch), skill);
            if (slot < 0)
                return;
            int[] levels = Levels(ch);
            long zhenqi = ch.Info.GetValueOrDefault("ZHENQI");
            int money = Items.Money(ch, (int)FenteDex.T3MoneyType.UNBOUND_MONEY);
            if (!sBricks.TryGetValue((skill, levels[slot] + 1), out Brick next) || ch.Level < next.LevelLimit || zhenqi < next.ZhenQi || money < next.Money)
            {
                c.SendMsgKey("SKILL_LEARN_FAIL");
                return;
            }
            ++levels[slot];
            if (next.Money > 0)
            {
                Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_MONEY, money - next.Money);
            }
            if (next.ZhenQi > 0)
            {
                ch.Info["ZHENQI"] = zhenqi - next.ZhenQi;
                SendDb(c, ("CHARACTER_INFO:ZHENQI", ch.Info["ZHENQI"]));
            }
            SendPhrase(c, slot, skill, levels[slot]);
        }
    }
}

// Stands in for the game's server (game server): keeps each character's phrase book (its skills' levels), sends it at enter-world and raises a skill on PHRASE:LEARN.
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
    /// a skill's level goes up when the character has the next level's LevelLimit and ReqZhenQi.
    /// </summary>
    public static class Phrases
    {
        class Brick
        {
            public uint Phrase;
            public int LevelLimit, ZhenQi;
        }

        static readonly Dictionary<(int Skill, int Level), Brick> sBricks = new Dictionary<(int, int), Brick>();
        static readonly Dictionary<uint, int[]> sLevels = new Dictionary<uint, int[]>();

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
                };
            }
            GameConnection.OnProto(ZentaRix.EDalrotecMessageId.MSG_SceneReady_Request, (c, pb) => SendBook(c));
            GameConnection.OnGeneric("PHRASE:LEARN", Learn);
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

        static void SendBook(GameConnection c)
        {
            if (c.Character == null)
                return;
            int[] skills = Skills(c.Character), levels = Levels(c.Character);
            for (int slot = 0; slot < skills.Length; ++slot)
            {
                if (levels[slot] >= 0)
                    SendPhrase(c, slot, skills[slot], levels[slot]);
            }
        }

        /// <summary>u16 skill id: its next level, if the character has the level and the zhenqi it asks.</summary>
        static void Learn(GameConnection c, BitReader r)
        {
            int skill = r.U16();
            Character ch = c.Character;
            int slot = ch == null ? -1 : Array.IndexOf(Skills(ch), skill);
            if (slot < 0)
                return;
            int[] levels = Levels(ch);
            long zhenqi = ch.Info.GetValueOrDefault("ZHENQI");
            if (!sBricks.TryGetValue((skill, levels[slot] + 1), out Brick next) || ch.Level < next.LevelLimit || zhenqi < next.ZhenQi)
            {
                c.SendMsgKey("SKILL_LEARN_FAIL");
                return;
            }
            ++levels[slot];
            if (next.ZhenQi > 0)
            {
                ch.Info["ZHENQI"] = zhenqi - next.ZhenQi;
                c.SendGeneric("DB:UPDATE", w =>
                {
                    w.U16(1);
                    w.String("CHARACTER_INFO:ZHENQI");
                    w.S64(ch.Info["ZHENQI"]);
                });
            }
            SendPhrase(c, slot, skill, levels[slot]);
        }
    }
}

// Stands in for the game's server (game server): a character's attributes (CHARACTER_INFO leaves), its battle score, and another character's information (MSG_CharInfo_Request).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZentaRix;

namespace GameServer
{
    public static class Attributes
    {
        public static void Register()
        {
            // after Characters' handler: the leaves go out with the others at scene ready
            GameConnection.OnProto(EDalrotecMessageId.MSG_StartPlay_Request, (c, pb) => { if (c.Character != null) Compute(c.Character); });
            GameConnection.OnProto(EDalrotecMessageId.MSG_CharInfo_Request, CharInfo);
        }

        /// <summary>
        /// Sets each attribute leaf of settings' Attributes to its base plus its growth a level plus
        /// what the worn items (Adds) and the inlaid gems (settings gemLeaves) add to it, and
        /// BATTLE_SCORE to their sum; gives the leaves that changed.
        /// </summary>
        static Dictionary<string, long> Compute(Character ch)
        {
            Dictionary<string, long> changed = new Dictionary<string, long>();
            Dictionary<string, long> worn = new Dictionary<string, long>();
            foreach (KeyValuePair<string, long> add in Items.Equipment(ch).SelectMany(Adds))
                worn[add.Key] = worn.GetValueOrDefault(add.Key) + add.Value;
            foreach (System.Xml.Linq.XElement gem in Gems.Of(ch).Where(s => s.gem_sheet != 0).Select(s => Pets.SheetById(s.gem_sheet)))
                foreach (string leaf in World.Settings.GemLeaves.GetValueOrDefault((string)gem.Attribute("gemType")) ?? new string[0])
                    worn[leaf] = worn.GetValueOrDefault(leaf) + (int)gem.Attribute("gemValue");
            long score = 0;
            foreach (KeyValuePair<string, int[]> a in World.Settings.Attributes)
            {
                long value = a.Value[0] + a.Value[1] * (long)ch.Level + worn.GetValueOrDefault(a.Key);
                score += value;
                if (!ch.Info.TryGetValue(a.Key, out long old) || old != value)
                    changed[a.Key] = ch.Info[a.Key] = value;
            }
            if (ch.Info.GetValueOrDefault("BATTLE_SCORE") != score)
                changed["BATTLE_SCORE"] = ch.Info["BATTLE_SCORE"] = score;
            return changed;
        }

        /// <summary>
        /// What an equipment adds to the attribute leaves (settings propLeaves): its static properties
        /// (EquipWork.StaticProps) raised by its strengthening (prop_up_total, %), and its additional
        /// ones; each property's value to its first leaf, its maximum to its second.
        /// </summary>
        internal static IEnumerable<KeyValuePair<string, long>> Adds(PBMsgInvSlot item)
        {
            IEnumerable<(PBMsgProp Prop, long Percent)> props = EquipWork.StaticProps(item).Select(p => (p, 100L + item.prop_up_total))
                .Concat(EquipWork.AddProps(item).Select(p => (p, 100L)));
            foreach ((PBMsgProp prop, long percent) in props)
            {
                string[] leaves = World.Settings.PropLeaves.GetValueOrDefault((int)prop.prop_id) ?? new string[0];
                for (int i = 0; i < leaves.Length && i < 2; ++i)
                    yield return new KeyValuePair<string, long>(leaves[i], (i == 0 ? prop.value : prop.max_value) * percent / 100);
            }
        }

        /// <summary>An item's own score: the sum of what it adds to the attributes (0 for what is no equipment).</summary>
        internal static int ItemScore(PBMsgInvSlot item)
        {
            return (int)Adds(item).Sum(a => a.Value);
        }

        /// <summary>Recomputes the user's attributes (after its level, what it wears or its gems changed) and sends those that changed (DB:UPDATE).</summary>
        public static void Update(GameConnection c)
        {
            Dictionary<string, long> changed = Compute(c.Character);
            c.SendGeneric("DB:UPDATE", w =>
            {
                w.U16((ushort)changed.Count);
                foreach (KeyValuePair<string, long> leaf in changed)
                {
                    w.String("CHARACTER_INFO:" + leaf.Key);
                    w.S64(leaf.Value);
                }
            });
        }

        /// <summary>A character's level, looks, attributes and gems by its full id; an unknown id gets ret_code 1 and no information.</summary>
        static void CharInfo(GameConnection c, MemoryStream pb)
        {
            // the client's full id: the role id above bit 24
            ulong id = ProtoBuf.Serializer.Deserialize<PBMsgCharInfoResquest>(pb).char_id >> 24;
            Character ch = Accounts.All.SelectMany(a => a.Characters).FirstOrDefault(other => other.Id == id && other.Info != null);
            if (ch == null)
            {
                c.SendProto(EDalrotecMessageId.MSG_CharInfo_Response, new PBMsgCharInfoResponse { ret_code = 1 });
                return;
            }
            Compute(ch);
            PBMsgCharProperty prop = new PBMsgCharProperty();
            prop.character_attribute.AddRange(Values(ch, "CHARACTERISTICS{0}:VALUE", 5));
            prop.character_scores.AddRange(Values(ch, "SCORES{0}:OriginMax", 3));
            // in the order that the client reads: the attacks' maxima (physical, magic), their minima, then the others;
            // the elements from the first (8), the resistances ending with the physical and the magic one
            int[] battle = Values(ch, "BATTLEPROPERTY{0}:VALUE", 15).ToArray();
            prop.character_battle_pro.AddRange(new[] { battle[1], battle[3], battle[0], battle[2] }.Concat(battle.Skip(4)));
            prop.character_special_froce.AddRange(Values(ch, "SPECIALPROPERTY:FORCE{0}:VALUE", 16).Skip(8));
            prop.character_special_fend.AddRange(Values(ch, "SPECIALPROPERTY:FENDFORCE{0}:VALUE", 18).Skip(8));
            PBMsgCharInfoResponse answer = new PBMsgCharInfoResponse
            {
                char_info = new PBMsgCharInfo
                {
                    char_base = new PBMsgCharBase
                    {
                        char_id = ch.Id,
                        char_sheet_id = ch.Sheet,
                        char_name = ch.Name,
                        level = (int)ch.Level,
                        battle_score = (int)ch.Info["BATTLE_SCORE"],
                        visual_prop = new PBMsgVPInfo { vpa_value = ch.VPA, vpb_value = ch.VPB, vpc_value = ch.VPC },
                    },
                    prop_info = prop,
                },
            };
            answer.char_info.gem_info.AddRange(Gems.Of(ch));
            c.SendProto(EDalrotecMessageId.MSG_CharInfo_Response, answer);
        }

        static IEnumerable<int> Values(Character ch, string leaf, int count)
        {
            return Enumerable.Range(0, count).Select(i => (int)ch.Info.GetValueOrDefault(string.Format(leaf, i)));
        }
    }
}

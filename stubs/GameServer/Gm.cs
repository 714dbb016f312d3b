// Stands in for the game's server (game server): the GM commands that the client's command table sends to it (DEBUG:COMMAND to "EGS").
using System;
using System.Collections.Generic;
using ZentaRix;

namespace GameServer
{
    public static class Gm
    {
        static readonly Dictionary<string, Func<GameConnection, string, bool>> sCommands = new Dictionary<string, Func<GameConnection, string, bool>>
        {
            { "setLevel", SetLevel },
            { "addExp", AddExp },
            { "addMoney", AddMoney },
            { "addPet", Pets.Add },
            { "setHp", Combat.GmSetHp },
            { "openFunc", Combat.GmOpenFunc },
            { "addItem", AddItem },
            { "addDay", AddDay },
            { "addBuff", Combat.GmAddBuff },
            { "addLingQi", EquipWork.AddLingQi },
            { "addHonor", Shops.AddHonour },
            { "lineNum", (c, args) => { c.SendGeneric("BRANCH:LINE_NUM", w => w.U32((uint)World.Settings.Lines)); return true; } },
            { "setEnergy", (c, args) => { if (!int.TryParse(args, out int energy) || energy < 0) return false; Set(c, ("ENERGY", energy)); return true; } },
        };

        public static void Register()
        {
            GameConnection.OnGeneric("DEBUG:COMMAND", Command);
        }

        /// <summary>
        /// Whether it acts on the selected entity (1 bit), the server it is for, the command and its
        /// arguments. A command that this server does not know, or whose arguments it refuses, is
        /// answered with GM_CMD_FAIL and the command.
        /// </summary>
        static void Command(GameConnection c, BitReader r)
        {
            r.Bool();
            string sendTo = r.String(), name = r.String(), args = r.String().Trim();
            if (c.Character == null || sendTo != "EGS" || !sCommands.TryGetValue(name, out var run) || !run(c, args))
            {
                c.SendProto(EDalrotecMessageId.MSG_DynamicNotice_Response, new PBDynStr
                {
                    str_name = "GM_CMD_FAIL",
                    str_params = { new PBParam { param_type = (uint)param_type.param_str, param_str = (name + " " + args).Trim() } },
                });
            }
        }

        /// <summary>The character's level, 1 to 255.</summary>
        static bool SetLevel(GameConnection c, string args)
        {
            if (!int.TryParse(args, out int level) || level < 1 || level > byte.MaxValue)
                return false;
            Set(c, ("LEVEL", level));
            return true;
        }

        /// <summary>Experience added; each MAX_EXP of it is a level (up to 255).</summary>
        internal static bool AddExp(GameConnection c, string args)
        {
            Dictionary<string, long> info = c.Character.Info;
            if (!long.TryParse(args, out long exp) || exp <= 0)
                return false;
            long level = info["LEVEL"], total = info["EXP"] + exp, max = info["MAX_EXP"];
            while (total >= max && level < byte.MaxValue)
            {
                total -= max;
                ++level;
            }
            Set(c, ("LEVEL", level), ("EXP", total));
            return true;
        }

        /// <summary>"type count": count added to the character's money of that T3MoneyType.</summary>
        static bool AddMoney(GameConnection c, string args)
        {
            string[] a = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length != 2 || !int.TryParse(a[0], out int type) || type < 0 || type >= (int)FenteDex.T3MoneyType.NB_MoneyType || !int.TryParse(a[1], out int count) || count <= 0)
                return false;
            Items.SetMoney(c, type, Items.Money(c.Character, type) + count);
            return true;
        }

        /// <summary>"sheet count": count of the item of that sheet name into a free bag slot.</summary>
        static bool AddItem(GameConnection c, string args)
        {
            string[] a = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            uint sheet = a.Length == 2 ? World.SheetId(a[0]) : 0;
            return sheet != 0 && int.TryParse(a[1], out int count) && count > 0 && Items.Give(c, sheet, count);
        }

        /// <summary>Days (1 to 365) that the server's calendar goes on.</summary>
        static bool AddDay(GameConnection c, string args)
        {
            if (!int.TryParse(args, out int days) || days < 1 || days > 365)
                return false;
            Calendar.Skip(days);
            return true;
        }

        /// <summary>Changes CHARACTER_INFO leaves and sends them (DB:UPDATE).</summary>
        public static void Set(GameConnection c, params (string Leaf, long Value)[] leaves)
        {
            foreach (var leaf in leaves)
                c.Character.Info[leaf.Leaf] = leaf.Value;
            c.SendGeneric("DB:UPDATE", w =>
            {
                w.U16((ushort)leaves.Length);
                foreach (var leaf in leaves)
                {
                    w.String("CHARACTER_INFO:" + leaf.Leaf);
                    w.S64(leaf.Value);
                }
            });
            Attributes.Update(c);
            Quests.Update(c);
            Missions.Update(c);
            Phrases.Update(c);
        }
    }
}

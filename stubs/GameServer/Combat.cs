// Stands in for the game's server (game server): the monsters of each scene (settings monsters), skills cast on them (PHRASE:EXECUTE) and on the other players of a sky fight, the blows both ways, deaths, the monsters' respawn and the character's (ENTITY:POINT_RESPAWN, the paid one ENTITY:PAY_RESPAWN) and its return to the start position (ENTITY:BREAK_LOCK_TP), the windows open to the user (USER:WINDOW_STATE, DEBUG:OPEN_FUNC) and the character's buffs (MODIFIERS:BONUS).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using FenteDex;
using ZentaRix;

namespace GameServer
{
    /// <summary>
    /// A scene's monsters are the same for every character in it; each client sees the monster of
    /// index i in its slot i + 1. A skill on a live monster takes the caster's least physical attack
    /// (BATTLEPROPERTY0) from its hit points, and a monster that lives on strikes back with its own
    /// attack; at zero a monster dies and comes back after its respawn time, a character lies dead
    /// until it asks to respawn. A dead monster leaves the clients' scenes and enters them again
    /// when it respawns.
    /// </summary>
    public static class Combat
    {
        class Monster
        {
            public MonsterSpawn Spawn;
            public int Hp;
            public MBEHAV.EMode Mode = MBEHAV.EMode.NORMAL;
            public Timer Respawn;
        }

        /// <summary>A monster (its sheet name) was killed by a character.</summary>
        public static event Action<Character, string> MonsterKilled;
        /// <summary>A monster (its sheet name) was hit by a character for that damage.</summary>
        public static event Action<Character, string, int> MonsterHit;

        static readonly Dictionary<int, List<Monster>> sScenes = new Dictionary<int, List<Monster>>();
        static readonly Dictionary<uint, long> sWindows = new Dictionary<uint, long>();
        /// <summary>Each character's buff slots (BuffsManager.mBuffShowNum): the brick sheet of each buff, 0 for none.</summary>
        static readonly Dictionary<uint, uint[]> sBuffs = new Dictionary<uint, uint[]>();

        public static void Register()
        {
            foreach (MonsterSpawn spawn in World.Settings.Monsters ?? new MonsterSpawn[0])
            {
                if (!sScenes.TryGetValue(spawn.Map, out List<Monster> list))
                    sScenes[spawn.Map] = list = new List<Monster>();
                list.Add(new Monster { Spawn = spawn, Hp = spawn.Hp });
            }
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, SceneReady);
            GameConnection.OnGeneric("PHRASE:EXECUTE", Execute);
            GameConnection.OnGeneric("ENTITY:POINT_RESPAWN", (c, r) => PointRespawn(c));
            GameConnection.OnGeneric("ENTITY:PAY_RESPAWN", (c, r) => PayRespawn(c));
            GameConnection.OnGeneric("ENTITY:BREAK_LOCK_TP", (c, r) => { if (c.Character != null) ToStart(c); });
            GameConnection.OnGeneric("DEBUG:OPEN_FUNC", (c, r) => OpenFunc(c, r.S32()));
        }

        static List<Monster> Scene(int map)
        {
            return sScenes.TryGetValue(map, out List<Monster> list) ? list : new List<Monster>();
        }

        static long Bars(int hp, int max)
        {
            return ((long)hp << 32) | (uint)max;
        }

        /// <summary>Every window open, the paid respawn's cost and times (settings payRespawn) and the buffs; then the scene's monsters in their slots.</summary>
        static void SceneReady(GameConnection c, MemoryStream pb)
        {
            Character ch = c.Character;
            if (ch == null)
                return;
            SendWindows(c);
            SendPayRespawn(c);
            SendBuffs(c);
            List<Monster> scene = Scene(ch.Map);
            for (int i = 0; i < scene.Count; ++i)
            {
                if (scene[i].Mode != MBEHAV.EMode.DEATH)
                    SendMonster(c, i + 1, scene[i]);
            }
        }

        static void SendWindows(GameConnection c)
        {
            c.SendGeneric("DB:UPDATE", w =>
            {
                w.U16(1);
                w.String("USER:WINDOW_STATE");
                w.S64(Windows(c.Character));
            });
        }

        /// <summary>The paid respawn's cost and the times the character has paid (CHARACTER_INFO:RESPAWN).</summary>
        static void SendPayRespawn(GameConnection c)
        {
            PayRespawnSetting pay = World.Settings.PayRespawn;
            if (pay == null)
                return;
            (string Leaf, long Value)[] leaves = { ("COST_SHEET", World.SheetId(pay.Sheet)), ("COST_COUNT", pay.Count), ("MONEY_COUNT", pay.Money),
                ("TOTAL_TIME", pay.Times), ("PAYED_TIME", c.Character.Info.GetValueOrDefault("RESPAWN:PAYED_TIME")) };
            c.SendGeneric("DB:UPDATE", w =>
            {
                w.U16((ushort)leaves.Length);
                foreach (var leaf in leaves)
                {
                    w.String("CHARACTER_INFO:RESPAWN:" + leaf.Leaf);
                    w.S64(leaf.Value);
                }
            });
        }

        /// <summary>
        /// The character's open windows (Common.Window bits): all but the skill bar's buttons
        /// (XpSkill to Skill4), which open one by one as the client asks (DEBUG:OPEN_FUNC).
        /// </summary>
        static long Windows(Character ch)
        {
            if (!sWindows.TryGetValue(ch.Id, out long open))
            {
                for (int i = (int)Common.Window.SkillBegin; i <= (int)Common.Window.SkillEnd; ++i)
                    open |= 1L << i;
                sWindows[ch.Id] = open = ~open;
            }
            return open;
        }

        /// <summary>s32 window: it opens.</summary>
        static void OpenFunc(GameConnection c, int window)
        {
            if (c.Character == null || window < 0 || window >= 63)
                return;
            sWindows[c.Character.Id] = Windows(c.Character) | 1L << window;
            SendWindows(c);
        }

        /// <summary>GM "openFunc window": the window (Common.Window value) opens.</summary>
        public static bool GmOpenFunc(GameConnection c, string args)
        {
            if (!int.TryParse(args, out int window) || window < 0 || window >= 63)
                return false;
            OpenFunc(c, window);
            return true;
        }

        /// <summary>The monster enters the client's slot with its position, mode and bars.</summary>
        static void SendMonster(GameConnection c, int slot, Monster m)
        {
            c.SendVpTree(4, w =>
            {
                w.U8((byte)slot);
                w.U16(ZenraLix.Change.AddNewEntity);
                w.U32(World.SheetId(m.Spawn.Sheet));
                w.U32((uint)slot);
                w.U32(0);
                Property(w, slot, SpeedGameRT_VProperty.RTVP_PositionX, ((long)(m.Spawn.Y / 10) << 32) | (uint)(m.Spawn.X / 10));
                Property(w, slot, SpeedGameRT_VProperty.RTVP_Mode, (long)m.Mode);
                Property(w, slot, SpeedGameRT_VProperty.RTVP_Bars, Bars(m.Hp, m.Spawn.Hp));
            });
        }

        static GameConnection[] InMap(int map)
        {
            return GameConnection.Sessions.Where(s => s.Character != null && s.Character.Map == map).ToArray();
        }

        static void Property(BitWriter w, int slot, SpeedGameRT_VProperty prop, long value)
        {
            w.U8((byte)slot);
            w.U16((ushort)prop);
            w.S64(value);
            w.String(string.Empty);
        }

        /// <summary>
        /// The changes of one slot to every character in the map (slot 0 goes to c alone, and to
        /// those that see c as another player, in its slot there).
        /// </summary>
        static void Send(GameConnection c, int map, int slot, params (SpeedGameRT_VProperty Prop, long Value)[] props)
        {
            foreach (GameConnection s in slot == 0 ? new[] { c } : InMap(map))
                s.SendVpTree(props.Length, w => { foreach (var p in props) Property(w, slot, p.Prop, p.Value); });
            if (slot == 0)
            {
                foreach (var v in SkyFight.Viewers(c))
                    v.Viewer.SendVpTree(props.Length, w => { foreach (var p in props) Property(w, v.Slot, p.Prop, p.Value); });
            }
        }

        /// <summary>
        /// u8 phrase slot, u8 target slot, u8 level, bool xp skill: a learnt skill of a living
        /// character on a living monster of its scene, or on another living player of its sky
        /// fight, whose death at the blow is the caster's kill.
        /// </summary>
        static void Execute(GameConnection c, BitReader r)
        {
            int phrase = r.U8(), target = r.U8();
            Character ch = c.Character;
            if (ch == null || ch.Hp <= 0 || !Phrases.Learnt(ch, phrase))
                return;
            int damage = (int)Math.Max(1, ch.Info.GetValueOrDefault("BATTLEPROPERTY0:VALUE"));
            GameConnection player = SkyFight.InSlot(c, target);
            if (player != null)
            {
                if (player.Character.Hp <= 0)
                    return;
                SetHp(player, player.Character.Hp - damage);
                if (player.Character.Hp == 0)
                    SkyFight.Kill(c, player);
                return;
            }
            List<Monster> scene = Scene(ch.Map);
            if (target < 1 || target > scene.Count || scene[target - 1].Mode == MBEHAV.EMode.DEATH)
                return;
            Monster m = scene[target - 1];
            m.Hp = Math.Max(0, m.Hp - damage);
            MonsterHit?.Invoke(ch, m.Spawn.Sheet, damage);
            if (m.Hp == 0)
            {
                m.Mode = MBEHAV.EMode.DEATH;
                Send(c, ch.Map, target, (SpeedGameRT_VProperty.RTVP_Bars, Bars(0, m.Spawn.Hp)), (SpeedGameRT_VProperty.RTVP_Mode, (long)MBEHAV.EMode.DEATH));
                foreach (GameConnection s in InMap(ch.Map))
                    s.SendVpTree(1, w => { w.U8((byte)target); w.U16(ZenraLix.Change.RemoveOldEntity); });
                int map = ch.Map;
                m.Respawn = new Timer(_ => { lock (World.Lock) Revive(map, target, m); }, null, m.Spawn.RespawnSeconds * 1000, Timeout.Infinite);
                MonsterKilled?.Invoke(ch, m.Spawn.Sheet);
                return;
            }
            Send(c, ch.Map, target, (SpeedGameRT_VProperty.RTVP_Bars, Bars(m.Hp, m.Spawn.Hp)));
            SetHp(c, ch.Hp - m.Spawn.Attack);
        }

        /// <summary>How many monsters of the map stand.</summary>
        public static int Alive(int map)
        {
            return Scene(map).Count(m => m.Mode != MBEHAV.EMode.DEATH);
        }

        /// <summary>Every monster of the map stands again with all its hit points.</summary>
        public static void Restore(int map)
        {
            List<Monster> scene = Scene(map);
            for (int i = 0; i < scene.Count; ++i)
            {
                scene[i].Respawn?.Dispose();
                Revive(map, i + 1, scene[i]);
            }
        }

        static void Revive(int map, int slot, Monster m)
        {
            m.Hp = m.Spawn.Hp;
            m.Mode = MBEHAV.EMode.NORMAL;
            foreach (GameConnection s in InMap(map))
                SendMonster(s, slot, m);
        }

        /// <summary>
        /// The character's hit points (0 to its most); at 0 it dies (its free respawn at the
        /// respawn point, CHARACTER_INFO:RESPAWN:POINT, is offered from the start, the paid one from
        /// the scene's start) and loses its buffs.
        /// </summary>
        public static void SetHp(GameConnection c, int hp)
        {
            Character ch = c.Character;
            Gm.Set(c, ("SCORES0:Base", Math.Clamp(hp, 0, ch.MaxHp)));
            if (ch.Hp > 0)
            {
                Send(c, ch.Map, 0, (SpeedGameRT_VProperty.RTVP_Bars, Bars(ch.Hp, ch.MaxHp)));
                return;
            }
            Array.Clear(Buffs(ch));
            SendBuffs(c);
            Send(c, ch.Map, 0, (SpeedGameRT_VProperty.RTVP_Bars, Bars(0, ch.MaxHp)), (SpeedGameRT_VProperty.RTVP_Mode, (long)MBEHAV.EMode.DEATH));
        }

        /// <summary>A dead character comes back with all its hit points at the scene's start position.</summary>
        static void PointRespawn(GameConnection c)
        {
            Character ch = c.Character;
            if (ch == null || ch.Hp > 0)
                return;
            Gm.Set(c, ("SCORES0:Base", ch.MaxHp));
            ToStart(c, (SpeedGameRT_VProperty.RTVP_Bars, Bars(ch.Hp, ch.MaxHp)), (SpeedGameRT_VProperty.RTVP_Mode, (long)MBEHAV.EMode.NORMAL));
        }

        /// <summary>
        /// The character goes back to the scene's start position (a point respawn, or the help menu's
        /// reset position, ENTITY:BREAK_LOCK_TP); its client is told with the other changes of its slot.
        /// </summary>
        static void ToStart(GameConnection c, params (SpeedGameRT_VProperty Prop, long Value)[] more)
        {
            Character ch = c.Character;
            ch.X = World.Settings.StartPosition[0];
            ch.Y = World.Settings.StartPosition[1];
            Send(c, ch.Map, 0, more.Prepend((SpeedGameRT_VProperty.RTVP_PositionX, ((long)(ch.Y / 10) << 32) | (uint)(ch.X / 10))).ToArray());
        }

        /// <summary>
        /// A dead character that has paid respawns left pays the cost items from its bag, or else
        /// the money in unbound yuanbao, and comes back with all its hit points where it lies.
        /// </summary>
        static void PayRespawn(GameConnection c)
        {
            Character ch = c.Character;
            PayRespawnSetting pay = World.Settings.PayRespawn;
            long payed = ch == null ? 0 : ch.Info.GetValueOrDefault("RESPAWN:PAYED_TIME");
            if (ch == null || ch.Hp > 0 || pay == null || payed >= pay.Times)
                return;
            if (!Items.TakeSheet(c, World.SheetId(pay.Sheet), pay.Count))
            {
                int yuanbao = Items.Money(ch, (int)T3MoneyType.UNBOUND_YUANBAO);
                if (yuanbao < pay.Money)
                {
                    c.SendProto(EDalrotecMessageId.MSG_DynamicNotice_Response, new PBDynStr { str_name = "TRADE_NOT_ENOUGH_MONEY" });
                    return;
                }
                Items.SetMoney(c, (int)T3MoneyType.UNBOUND_YUANBAO, yuanbao - pay.Money);
            }
            ch.Info["RESPAWN:PAYED_TIME"] = payed + 1;
            SendPayRespawn(c);
            Gm.Set(c, ("SCORES0:Base", ch.MaxHp));
            Send(c, ch.Map, 0, (SpeedGameRT_VProperty.RTVP_Bars, Bars(ch.Hp, ch.MaxHp)), (SpeedGameRT_VProperty.RTVP_Mode, (long)MBEHAV.EMode.NORMAL));
        }

        static uint[] Buffs(Character ch)
        {
            if (!sBuffs.TryGetValue(ch.Id, out uint[] buffs))
                sBuffs[ch.Id] = buffs = new uint[BuffsManager.mBuffShowNum];
            return buffs;
        }

        /// <summary>The character's buff slots, each with its brick sheet and one layer.</summary>
        static void SendBuffs(GameConnection c)
        {
            uint[] buffs = Buffs(c.Character);
            c.SendGeneric("DB:UPDATE", w =>
            {
                w.U16((ushort)(buffs.Length * 2));
                for (int i = 0; i < buffs.Length; ++i)
                {
                    w.String("MODIFIERS:BONUS:" + i + ":SHEET");
                    w.S64(buffs[i]);
                    w.String("MODIFIERS:BONUS:" + i + ":MAXLAYERSCNT");
                    w.S64(buffs[i] == 0 ? 0 : 1);
                }
            });
        }

        /// <summary>GM "addBuff sheet": a buff (brick sheet name) on the character's first free buff slot, while it lives.</summary>
        public static bool GmAddBuff(GameConnection c, string args)
        {
            uint[] buffs = Buffs(c.Character);
            int free = Array.IndexOf(buffs, 0u);
            if (!args.EndsWith(".sbrick") || World.SheetId(args) == 0 || free < 0 || c.Character.Hp <= 0)
                return false;
            buffs[free] = World.SheetId(args);
            SendBuffs(c);
            return true;
        }

        /// <summary>GM "setHp n": the character's hit points.</summary>
        public static bool GmSetHp(GameConnection c, string args)
        {
            if (!int.TryParse(args, out int hp) || hp < 0)
                return false;
            SetHp(c, hp);
            return true;
        }
    }
}

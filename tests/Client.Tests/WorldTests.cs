using System;
using System.Buffers.Binary;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;
using static Client.Tests.LoginTests;
using GS = GameServer;

namespace Client.Tests
{
    /// <summary>The world through the Player: a new XianYi in the world, windows opened from chat.</summary>
    public class WorldTests
    {
        const string K = "PSi_Skill/Anchor/Window/";
        const string Sell = "PSI_Sell/Anchor/Window/lv1/sv/ExUIGrid/ExUIDragPanelContents/list/";

        // Selling the medicines pays the 50 money, the starting zhenqi the 50 that 回春术's next
        // level asks, and the server raises it. The skill put on the bar goes to the server when the
        // window closes, and is on the bar when it opens again; the window opens again on 普通攻击,
        // highlighted, and a click on 回春术 chooses it.
        [Fact]
        public void SkillIsRaisedAndPutOnTheSkillBar()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(EnterWorld("wld001", "世界"), new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" },
                Chat("/sys shwin PEQ_Equip on"), new[] { "click PEQ_Equip/Anchor/Window/lv1/pack/b_sell", "wait 1", "click " + Sell + "it1/ch_select", "click PSI_Sell/Anchor/Window/b2", "wait 1" },
                Chat("/sys shwin PSi_Skill on"), new[] { "click " + K + "lv1/zhudong/it2", "wait 1", "screen", "click " + K + "lv2/lv2/b1", "wait 1",
                    "click " + K + "lv1/zd/it5/b1", "click " + K + "lv0/back1/b1", "wait 1" },
                Chat("/sys shwin PSi_Skill on"), new[] { "screen", "click " + K + "lv1/zhudong/it2", "wait 0.5", "screen" })));
            string before = Harness.Window(s[0], "PSi_Skill"), after = Harness.Window(s[1], "PSi_Skill");
            Assert.Contains("lv1/t1/l1  label  1", before);
            Assert.Contains("lv2/lv2/rl1/rt0  label  50", before);
            Assert.Contains("lv2/lv2/rl2/rt0  label  50", before);
            Assert.Contains("lv1/zhudong/it2/lv  label  2", after);
            Assert.Contains("lv1/zd/it5/ss3  sprite  xy_skill_02", after);
            Assert.DoesNotContain("lv1/zd/it6/ss3", after);
            Assert.Contains("lv1/zhudong/it1  sprite  tab_p", after);
            Assert.Contains("lv1/zhudong/it2  sprite  tab_n", after);
            Assert.Contains("lv2/l1/rt0  label  【普通攻击】", after);
            Assert.Contains("lv2/l1/rt0  label  【回春术】", Harness.Window(s[2], "PSi_Skill"));
        }

        // Learning: a new character is taught 强身诀 (passive tab), whose sheet asks level 1;
        // 绝技·破天 (the xp skill's tab) shows what it asks, level 10, until the character has it.
        [Fact]
        public void SkillsAreTaughtAtTheLevelTheyAsk()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(EnterWorld("wld009", "学艺"), new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" },
                Chat("/sys shwin PSi_Skill on"), new[] { "click " + K + "lv1/t2", "wait 0.5", "screen", "click " + K + "lv1/t3", "wait 0.5", "screen",
                    "click " + K + "lv0/back1/b1", "wait 0.3" },
                Chat("/sys level 10"), Chat("/sys shwin PSi_Skill on"), new[] { "click " + K + "lv1/t3", "wait 0.5", "screen" })));
            string passive = Harness.Window(s[0], "PSi_Skill"), xp = Harness.Window(s[1], "PSi_Skill"), taught = Harness.Window(s[2], "PSi_Skill");
            Assert.Contains("lv1/beidong/it1/name  label  强身诀", passive);
            Assert.Contains("lv1/beidong/it1/lv  label  1", passive);
            Assert.Contains("lv2/l2  label  已满级", passive);
            Assert.Contains("lv1/qita/it1/name  label  绝技·破天", xp);
            Assert.DoesNotContain("lv1/qita/it1/lv", xp);
            Assert.Contains("lv2/l2  label  未学习", xp);
            Assert.Contains("lv2/lv2/l2  label  10级", xp);
            Assert.Contains("lv1/qita/it1/lv  label  1", taught);
            Assert.Contains("lv2/l2  label  已满级", taught);
        }

        // Refused: with no money nothing can be raised (the tab counts none) and the raise button
        // sends nothing: 回春术 stays at level 1.
        [Fact]
        public void NoMoneyRaisesNothing()
        {
            using Harness h = new Harness().StartServer();
            string skill = Harness.Window(h.Play(Join(EnterWorld("wld002", "穷人"), new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" },
                Chat("/sys shwin PSi_Skill on"), new[] { "click " + K + "lv1/zhudong/it2", "wait 1", "click " + K + "lv2/lv2/b1", "wait 1", "screen" })), "PSi_Skill");
            Assert.Contains("lv1/zhudong/it2/lv  label  1", skill);
            Assert.DoesNotContain("lv1/t1/l1", skill);
        }

        // The joystick (its window PRo_Rocker shows in the scene; its arrow keys) runs the user
        // right (+x) for a moment; the position goes to the server, whose character list has it at
        // the next login.
        [Fact]
        public void JoystickMoveReachesTheServer()
        {
            using Harness h = new Harness().StartServer();
            Assert.NotNull(Harness.Window(h.Play(Join(EnterWorld("wld003", "行者"), new[] { "key RightArrow", "wait 1", "screen" })), "PRo_Rocker"));
            (int x, int y) = Position(h, "wld003");
            Assert.True(x > 0);
            Assert.Equal(0, y);
        }

        // By touch: the camera looks at the user (at the origin) from behind and above. A touch on
        // the 山妖 (3 m to the right) selects it and the common attack hits it: its damage floats and
        // the hits in a row count it (screened within the 0.8 s the damage floats, late enough for a
        // slow server's answer). A touch on the ground 3 m nearer the camera walks the user
        // there; the server has the new position at the next login.
        [Fact]
        public void TouchSelectsAMonsterAndWalksOnTheGround()
        {
            using Harness h = new Harness().StartServer();
            string s = h.Play(Join(EnterWorld("wld008", "点地"), new[] { "touch 760 360", "wait 0.6", "screen", "touch 640 270", "wait 3" }));
            Assert.Contains("PHN_HeadName/Anchor_TL/Window/  label  48", s);
            Assert.Contains("PCB_Combathits/Anchor/Window/l1/rt0  label  1", s);
            (int x, int y) = Position(h, "wld008");
            Assert.Equal(0, x);
            Assert.InRange(y, -3100, -2900);
        }

        const string Attack = "click PSB_SkillBar/Anchor/Window/dungeon/it0/b1";
        const string Medicine = "click PSB_SkillBar/Anchor_medicinal/Window/it7/b1";

        // The skill bar's common attack (its button opened by GM openfunc, as the new-function
        // guide does) takes the 48 of a level 1 attack from the nearest 山妖 (100 hit points): the
        // damage floats over it, beside its 30 over the character, which the head's hit point bar
        // takes from its 1000 (生命), and the hits in a row count; the head shows the battle score of
        // the entry. At once again it is cooling down: refused. The third blow kills it; with no
        // monster left in reach a cast is refused. The medicine slot uses one of the 5 回春丹 and
        // heals. A buff put on the character shows by its head (its effect, +10%). At 0 hit points
        // the buff is gone and the respawn window offers the free respawn, which brings the character
        // back, whole. The 4 left sold, the slot at 0 buys one at the price it shows (10) and uses
        // it: refused without yuanbao (元宝不足), healing with 10 bound yuanbao. The head shows each
        // gain of exp (经验+30).
        [Fact]
        public void SkillBarAttackKillsAMonsterAndDeathIsRespawned()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(EnterWorld("wld004", "战士"), new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" },
                Chat("/sys openfunc 22"), new[] { Attack, "wait 0.2", "screen", Attack, "wait 0.2", "screen",
                    "wait 1", Attack, "wait 1.2", Attack, "wait 1.2", Attack, "wait 0.3", "screen", Medicine },
                Chat("/sys buff buff_gj_001.sbrick"), new[] { "screen" },
                Chat("/sys hp 0"), new[] { "screen", "click PRI_Resurrection/Window/lv1/respawn0/b_ok_0", "wait 1", "screen" },
                Chat("/sys shwin PEQ_Equip on"), new[] { "click PEQ_Equip/Anchor/Window/lv1/pack/b_sell", "wait 1", "click " + Sell + "it1/ch_select", "click PSI_Sell/Anchor/Window/b2", "wait 1.3", Medicine, "wait 0.5", "screen" },
                Chat("/sys exp 30"), new[] { "screen" }, Chat("/sys money 2 10"), Chat("/sys hp 500"), new[] { "wait 2.7", Medicine, "wait 0.5", "screen" })));
            Assert.Contains("PHN_HeadName/Anchor_TL/Window/  label  48", s[0]);
            Assert.Contains("PHN_HeadName/Anchor_TL/Window/  label  30", s[0]);
            Assert.Contains("PCB_Combathits/Anchor/Window/l1/rt0  label  1", s[0]);
            Assert.Contains("PPH_PlayerHead/Anchor/Window/pb2/l1  label  970/1000", s[0]);
            Assert.Contains("PPH_PlayerHead/Anchor/Window/l1/rt0  label  2193", s[0]);
            Assert.Contains("PSB_SkillBar/Anchor_medicinal/Window/it7/l1  label  5", s[0]);
            Assert.Contains("PCB_Combathits/Anchor/Window/l1/rt0  label  1", s[1]);
            Assert.Contains("PCB_Combathits/Anchor/Window/l1/rt0  label  3", s[2]);
            Assert.DoesNotContain("PHN_HeadName/Anchor_TL/Window/  label", s[2]);
            Assert.Contains("PPH_PlayerHead/Anchor/Window/pb2/l1  label  940/1000", s[2]);
            Assert.Contains("PPH_PlayerHead/Anchor/Window/buff/b1/l1  label  +10%", s[3]);
            Assert.Contains("PSB_SkillBar/Anchor_medicinal/Window/it7/l1  label  4", s[3]);
            Assert.Contains("PPH_PlayerHead/Anchor/Window/pb2/l1  label  1000/1000", s[3]);
            string respawn = Harness.Window(s[4], "PRI_Resurrection");
            Assert.Contains("lv1/respawn0/$l1  label  允许复活", respawn);
            Assert.Contains("lv1/l1/rt0  label  你已死亡，请选择复活方式", respawn);
            Assert.DoesNotContain("buff/b1/l1", s[4]);
            Assert.Null(Harness.Window(s[5], "PRI_Resurrection"));
            Assert.Contains("PPH_PlayerHead/Anchor/Window/pb2/l1  label  1000/1000", s[5]);
            Assert.Contains("PSB_SkillBar/Anchor_medicinal/Window/it7/l1  label  0", s[6]);
            Assert.Contains("label  元宝不足", Harness.Window(s[6], "PBB_BulletinBoard"));
            Assert.Contains("PPH_PlayerHead/Anchor/Window/pb1/l1  label  30.00%", s[7]);
            Assert.Contains("PPH_PlayerHead/Anchor/Window/exp/0  label  经验+30", s[7]);
            Assert.Contains("PPH_PlayerHead/Anchor/Window/pb2/l1  label  700/1000", s[8]);
            Assert.Contains("PSB_SkillBar/Anchor_medicinal/Window/it7/l2/rt0  label  10", s[8]);
            Assert.Contains("label  使用回春丹，恢复200点生命", Harness.Window(s[8], "PBB_BulletinBoard"));
            Assert.Contains("PSB_SkillBar/Anchor_medicinal/Window/it7/l1  label  0", s[8]);
        }

        const string Pay = "click PRI_Resurrection/Window/lv1/respawn1/b_ok_1";

        // Paid respawn: the respawn window offers it for the 5 回春丹 of a new bag (3 times). Paid
        // with them, the character stands up where it lay and is told so; the success window shows
        // by shwin and closes itself. Dead again without the pills, the window shows the price of 10
        // yuanbao instead; without them too it is refused, with the yuanbao it is paid. Dead a third
        // time, "become stronger" shows the advice for its level in PCR_CombatPrompt, whose closing
        // brings the respawn window back.
        [Fact]
        public void PaidRespawnTakesItsCostAndTheAdviceWindowShows()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(EnterWorld("wld007", "复活"), new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" },
                Chat("/sys hp 0"), new[] { "screen", Pay, "wait 1", "screen" }, Chat("/sys hp 0"), new[] { Pay, "wait 1", "screen" },
                Chat("/sys money 3 20"), new[] { Pay, "wait 1", "screen" }, Chat("/sys shwin PRs_Resuscitate on"), new[] { "screen", "wait 2", "screen" },
                Chat("/sys hp 0"), new[] { "click PRI_Resurrection/Window/lv1/b1", "wait 1", "screen", "click PCR_CombatPrompt/Anchor/Window/b1", "wait 1", "screen" })));
            string respawn = Harness.Window(s[0], "PRI_Resurrection");
            Assert.Contains("lv1/respawn1/number  label  5/5", respawn);
            Assert.Contains("lv1/respawn1/l1  label  3", respawn);
            Assert.Null(Harness.Window(s[1], "PRI_Resurrection"));
            Assert.Contains("你选择了原地复活", Harness.Window(s[1], "PBB_BulletinBoard"));
            Assert.Contains("铜钱不足", Harness.Window(s[2], "PBB_BulletinBoard"));
            Assert.Contains("lv1/respawn1/number  label  0/5", Harness.Window(s[2], "PRI_Resurrection"));
            Assert.Contains("lv1/respawn1/l1  label  2", Harness.Window(s[2], "PRI_Resurrection"));
            Assert.DoesNotContain("lv1/respawn1/l2", respawn);
            Assert.Contains("lv1/respawn1/l2  label  10", Harness.Window(s[2], "PRI_Resurrection"));
            Assert.Null(Harness.Window(s[3], "PRI_Resurrection"));
            Assert.Contains("你选择了原地复活", Harness.Window(s[3], "PBB_BulletinBoard"));
            Assert.NotNull(Harness.Window(s[4], "PRs_Resuscitate"));
            Assert.Null(Harness.Window(s[5], "PRs_Resuscitate"));
            string advice = Harness.Window(s[6], "PCR_CombatPrompt");
            Assert.Contains("p1/l1  label  技能升级", advice);
            Assert.Contains("p2/l2/rt0  label  穿戴更好的装备，战斗力大增", advice);
            Assert.Null(Harness.Window(s[6], "PRI_Resurrection"));
            Assert.Contains("lv1/respawn1/l1  label  1", Harness.Window(s[7], "PRI_Resurrection"));
        }

        const string Guaji = "PGS_GuajiSetting/Anchor/Window/lv1/";
        const string Setting = "PGJ_GuaJi/Anchor/Window/";

        // The auto battle switch shows on entering the map; its settings (targets in reach
        // instead of the whole map, medicine below 50%) are kept and shown again. Switched on, the
        // client's AI attacks the 山妖 by itself until it dies (three hits in a row); switched off,
        // the switch offers to start again.
        [Fact]
        public void AutoBattleIsSetUpAndFightsByItself()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(EnterWorld("wld005", "挂机"), new[] { "screen",
                "click " + Guaji + "b2", "wait 0.3", "click " + Setting + "t1/z1/ro1", "type " + Setting + "t3/z1/Input/ss1 50",
                "click " + Setting + "lv0/b1", "wait 0.3", "click " + Guaji + "b2", "wait 0.3", "screen", "click " + Setting + "lv1/b2",
                "click " + Guaji + "b1", "wait 3.5", "screen", "click " + Guaji + "b1", "wait 0.3", "screen" })));
            Assert.Contains(Guaji + "b1  button  开始挂机", s[0]);
            string setting = Harness.Window(s[1], "PGJ_GuaJi");
            Assert.Contains("t1/z1/ro1  checkbox  [x]", setting);
            Assert.Contains("t1/z2/ro1  checkbox  [ ]", setting);
            Assert.Contains("t3/z1/Input/ss1  input  \"50\"", setting);
            Assert.Contains("挂机设置已保存", Harness.Window(s[1], "PBB_BulletinBoard"));
            Assert.Contains(Guaji + "b1  button  取消挂机", s[2]);
            Assert.Contains("PCB_Combathits/Anchor/Window/l1/rt0  label  3", s[2]);
            Assert.Contains(Guaji + "b1  button  开始挂机", s[3]);
        }

        const string Talk = "click PSB_SkillBar/Anchor/Window/city/it0/b1";
        const string Funcs = "PNP_NPC/Anchor/Window/ql/sv/ExUIGrid/ExUIDragPanelContents/list_quest/";

        // Entering the scene, 土地公 shouts (PNT_NpcTalk), and the shout goes after a while.
        // Walked off (a touch on the ground behind), the skill bar's talk button walks back to the
        // nearest NPC of the scene and talks to it: 土地公, which has no quest for a new character
        // (the first main quest is 接引仙童's: QuestTests); its window welcomes at the first talk
        // and lists the functions the server says are ready, and a function opens its window (the
        // skill window; the NPC shop with the server's goods); the last entry takes leave.
        [Fact]
        public void NpcTalkListsItsFunctionsWhichOpenTheirWindows()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(EnterWorld("wld006", "访客"), new[] { "screen", "touch 640 270", "wait 1", Talk, "wait 3", "screen",
                "click " + Funcs + "it2", "wait 0.5", "screen", "click PSi_Skill/Anchor/Window/lv0/back1/b1", "wait 0.3",
                Talk, "wait 1", "click " + Funcs + "it1", "wait 1.5", "screen", Talk, "wait 1", "click " + Funcs + "it3", "wait 0.3", "screen" })));
            Assert.Contains("lv1/r_talk/rt0  label  新来的少侠，有空来老夫这里坐坐！", Harness.Window(s[0], "PNT_NpcTalk"));
            Assert.Null(Harness.Window(s[1], "PNT_NpcTalk"));
            string npc = Harness.Window(s[1], "PNP_NPC");
            Assert.Contains("r_name/rt0  label  土地公", npc);
            Assert.Contains("ql/rl1/rt0  label  少侠请留步，老夫在此守护一方水土。", npc);
            Assert.Contains(Funcs + "it1  button  购买物品", npc);
            Assert.Contains(Funcs + "it2  button  学习技能", npc);
            Assert.Contains(Funcs + "it3  button  告辞", npc);
            Assert.NotNull(Harness.Window(s[2], "PSi_Skill"));
            Assert.Null(Harness.Window(s[2], "PNP_NPC"));
            Assert.Contains("lv1/l1  label  杂货铺", Harness.Window(s[3], "PNS_NPCShop"));
            Assert.Null(Harness.Window(s[4], "PNP_NPC"));
        }

        // The position (x, y) of account's first character in the CONNECTION:USER_CHARS of a new login.
        internal static (int X, int Y) Position(Harness h, string account)
        {
            GS.BitReader ch = UserChars(h, account);
            Assert.NotEqual((byte)0, ch.U8());
            ch.U32();
            ch.Unicode();
            ch.Bytes(4 + 4 + 4 + 8 * 3 + 4 + 4 + 1);
            ch.Bits(3);
            return (ch.S32(), ch.S32());
        }

        // The fields of CONNECTION:USER_CHARS that the game server sends to a new login of account (on the server that the client chose).
        static GS.BitReader UserChars(Harness h, string account)
        {
            string http = "http://127.0.0.1:" + h.HttpPort;
            string shard = Regex.Match(File.ReadAllText(Path.Combine(h.Persistent, "PlayerPrefs.txt")), @"T3\.SID\t(\d+)").Groups[1].Value;
            using HttpClient web = new HttpClient();
            string[] token = JsonDocument.Parse(web.GetStringAsync(http + "/login?lv=1&shardid=" + shard + "&user=" + account + "&pwd=" + GS.Accounts.Hash(account, "abc123")).Result)
                .RootElement.GetProperty("values")[0].GetString().Split('|');
            using TcpClient tcp = new TcpClient("127.0.0.1", h.GamePort) { ReceiveTimeout = 5000 };
            NetworkStream net = tcp.GetStream();
            GS.BitWriter w = new GS.BitWriter();
            w.U8(2);
            foreach (string t in token) w.U32(Convert.ToUInt32(t, 16));
            w.String(account); w.String("cn"); w.U32(0); w.U16(1);
            byte[] p = w.ToArray(), n = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(n, p.Length);
            net.Write(n); net.Write(p);
            GS.MsgNames names = new GS.MsgNames(Path.Combine(Harness.RepoRoot, "Assets/StreamingAssets/DataAndroid/config.ab/data/msg.xml"));
            for (;;)
            {
                net.ReadExactly(n);
                net.ReadExactly(p = new byte[BinaryPrimitives.ReadInt32BigEndian(n)]);
                GS.BitReader r = new GS.BitReader(p);
                if (r.U8() != 6) continue;
                r.Bool(); r.Bits(2);
                GS.BitReader inner = new GS.BitReader(r.Buffer());
                if (names.Read(inner) == "CONNECTION:USER_CHARS") return inner;
            }
        }
    }
}

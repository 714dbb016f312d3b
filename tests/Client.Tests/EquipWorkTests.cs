using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Client.Tests
{
    /// <summary>The equipment work and gems, through the Player against the server stand-in.</summary>
    public class EquipWorkTests
    {
        const string Pick = "PSI_Sell/Anchor/Window/lv1/sv/ExUIGrid/ExUIDragPanelContents/list/";

        // A new character of the role tab t_xx (t_ws WuSheng...) in the world, GM lines typed in chat, then the commands.
        internal static string[] Play(Harness h, string account, string role, string[] gm, params string[] commands)
        {
            return LoginTests.Screens(h.Play(LoginTests.Join(LoginTests.EnterWorld(account, "工" + account.Substring(4)).Select(c => c.Replace("t_xy", role)).ToArray(),
                new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" }, LoginTests.Join(gm.Select(LoginTests.Chat).ToArray()), commands)));
        }

        // The server's refusal shows (the text of its code, which names the cause) and what the window showed stays.
        static void AssertRefused(string screen, string cause, string unchanged)
        {
            Assert.Contains("PBB_BulletinBoard/Anchor/Window/rl1/rt0  label  " + cause, screen);
            Assert.Contains(unchanged, screen);
        }

        // Strengthen: the worn sword's tooltip (PEQ_Equip's weapon slot) opens PEP_EquipPolish by its
        // 打造 at the first tab, PES_EquipStrengthen, with the sword chosen: its soul balls and the first
        // one's costs (10 lingqi, 100 money). Strengthening it fills it (+5%) and offers the second at 200
        // money; with the 50 money left that one is refused for the money and nothing changes.
        [Fact]
        public void StrengthenFillsTheSoulBallsWhileTheMoneyLasts()
        {
            const string W = "PES_EquipStrengthen/Anchor/Window/zl/";
            using Harness h = new Harness().StartServer();
            string[] s = Play(h, "work01", "t_ws", new[] { "/sys money 1 150", "/sys lingqi 100", "/sys shwin PEQ_Equip on" },
                "click PEQ_Equip/Anchor/Window/lv1/equip/t1/it1/b1", "wait 1", "click PTi_Tips/Anchor/Window/it0/button/sv/ExUIGrid/ExUIDragPanelContents/lv1/it2", "wait 1", "screen",
                "click " + W + "zl/in/b_zhuling", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1", "screen",
                "click " + W + "zl/in/b_zhuling", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1", "screen");
            Assert.Contains(W + "sv/ExUIGrid/it0/1  button  5%", s[0]);
            Assert.Contains(W + "zl/in/it1/l_name/rt0  label  青锋剑", s[0]);
            Assert.Contains(W + "zl/in/l3/rt0  label  10\n  " + W + "zl/in/rl6/rt0  label  100\n  " + W + "zl/in/rl1/rt0  label  +0%", s[0]);
            Assert.Contains("铸灵成功", s[1]);
            Assert.Contains(W + "sv/ExUIGrid/it0/2  button  8%", s[1]);
            Assert.Contains(W + "zl/in/rl6/rt0  label  200\n  " + W + "zl/in/rl1/rt0  label  +5%", s[1]);
            AssertRefused(s[2], "铜钱不足", W + "zl/in/rl6/rt0  label  200\n  " + W + "zl/in/rl1/rt0  label  +5%");
            Assert.DoesNotContain(W + "sv/ExUIGrid/it0/3  button  12%", s[2]);
        }

        // Inlay and remove (PGe_GemSelf, its inlay tab's GemInlayPanel): the weapon's first socket
        // refuses a life gem (not a weapon's type) and takes an attack gem, whose property shows and whose
        // 20 to both ends of the attack raise the battle score by 40, and which the window's gem totals
        // (lv1/shuxing) count; the socket's tooltip removes it again, back into the bag, and the score and
        // the total fall back.
        [Fact]
        public void GemIsInlaidOnlyInASocketOfItsTypeAndRemoved()
        {
            const string G = "PGe_GemSelf/Anchor/Window/xiangqian/";
            using Harness h = new Harness().StartServer();
            string[] pick(string row) => new[] { "click " + G + "middle/it1/b1", "wait 1", "click " + Pick + row + "/ch_select", "click PSI_Sell/Anchor/Window/b2", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1", "screen" };
            string[] s = Play(h, "work02", "t_ws", new[] { "/sys money 1 1000", "/sys lingqi 100", "/sys item g_bs_009_01.sitem 1", "/sys item g_bs_001_01.sitem 2", "/sys shwin PGe_GemSelf on" },
                LoginTests.Join(pick("it1"), pick("it2"), new[] { "click " + G + "middle/it1/b1", "wait 1", "click PTi_Tips/Anchor/Window/it0/button/sv/ExUIGrid/ExUIDragPanelContents/lv1/it1", "wait 1",
                "click PAF_Affirm/Anchor/Window/b2", "wait 1", "screen" }, LoginTests.Chat("/sys shwin PEQ_Equip on"), new[] { "screen" }));
            Assert.Contains(G + "middle/it1/l_tips  label  点击镶嵌", s[0]);
            Assert.DoesNotContain(G + "left/tips", s[0]);
            Assert.Contains(G + "left/tips/rt0  label  物理攻击 +20", s[1]);
            Assert.Contains(G + "middle/it1/$l1  label  1级攻击宝石", s[1]);
            Assert.Contains(G + "left/$l2  label  2283", s[1]);
            Assert.Contains("PGe_GemSelf/Anchor/Window/lv1/shuxing/l1  label  20", s[1]);
            Assert.Contains(G + "middle/it1/l_tips  label  点击镶嵌", s[2]);
            Assert.DoesNotContain(G + "left/tips", s[2]);
            Assert.Contains(G + "left/$l2  label  2243", s[2]);
            Assert.Contains("PGe_GemSelf/Anchor/Window/lv1/shuxing/l1  label  0", s[2]);
            Assert.Contains("PEQ_Equip/Anchor/Window/lv1/pack/$l1  label  4/90", s[3]);
        }

        // Compose and transform (the gem window's tabs GemComposePanel and GemTransformPanel), the window
        // opened by the bag gem's tooltip (合成): the window's own compose area (lv1) picks the 1级攻击宝石 and
        // shows its cost; 13 1级攻击宝石 of the three needed are chosen, also for lv1; composing pays 1000
        // money and 10 lingqi, takes three and gives a 2级攻击宝石; lv1/b1 composes one more, lv1/b2 all that the seven left make (two); the one left is too
        // few for another compose, whose button then does nothing. That one is then transformed, for 500
        // money, into the other gem of its level, a 1级生命宝石. Then the skill bar's PK medicine (it1) picks
        // the honour water (荣誉) given into the bag, which is used up.
        [Fact]
        public void GemsAreComposedIntoOneOfTheNextLevelAndTransformed()
        {
            const string C = "PGe_GemSelf/Anchor/Window/hecheng/";
            const string Bag = "PEQ_Equip/Anchor/Window/lv1/pack/sv1/ExUIGrid/ExUIDragPanelContents/list_quest/";
            using Harness h = new Harness().StartServer();
            const string T = "PGe_GemSelf/Anchor/Window/lv2/", L = "PGe_GemSelf/Anchor/Window/lv1/";
            string[] s = Play(h, "work03", "t_ws", new[] { "/sys money 1 4500", "/sys lingqi 100", "/sys item g_bs_001_01.sitem 13", "/sys shwin PEQ_Equip on" },
                LoginTests.Join(new[] { "click " + Bag + "it2/b1", "wait 1", "click PTi_Tips/Anchor/Window/it0/button/sv/ExUIGrid/ExUIDragPanelContents/lv1/it1", "wait 1",
                "click " + L + "shuxing/it1/b1", "wait 0.1", "click " + Pick + "it1/ch_select", "click PSI_Sell/Anchor/Window/b2", "screen",
                "click " + L + "shuxing/it1/b1", "click PGe_GemSelf/Anchor/Window/lv0/t_hecheng", "wait 1", "click " + C + "it1/b1", "wait 1", "click " + Pick + "it1/ch_select",
                "click PSI_Sell/Anchor/Window/b2", "wait 1", "screen", "click " + C + "b2", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1", "screen",
                "click " + L + "b1", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1", "click " + L + "b2", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1",
                "click " + C + "b2", "wait 1", "click PGe_GemSelf/Anchor/Window/lv0/t_zhuanhuan", "wait 1", "click " + T + "item/b1", "wait 1", "click " + Pick + "it1/ch_select",
                "click PSI_Sell/Anchor/Window/b2", "wait 1", "click " + T + "it1/b1", "wait 1", "click PTi_Tips/Anchor/Window/it0/b1", "screen", "click " + T + "b1", "wait 1" },
                LoginTests.Chat("/sys item glory.sitem 1"), new[] { "click PSB_SkillBar/Anchor_medicinal/Window/it1/b1", "wait 0.1", "click " + Pick + "it1/ch_select", "click PSI_Sell/Anchor/Window/b2" },
                LoginTests.Chat("/sys shwin PEQ_Equip on"), new[] { "screen" }));
            Assert.Contains(L + "rl3/rt0  label  10\n  " + L + "rl4/rt0  label  1000", s[0]);
            Assert.Contains(C + "it1/l_num  label  13/3\n  " + C + "l1/rt0  label  10\n  " + C + "l2/rt0  label  1000", s[1]);
            Assert.Contains(L + "rl3/rt0  label  10\n  " + L + "rl4/rt0  label  1000", s[1]);
            Assert.Contains(C + "it1/l_num  label  10/3", s[2]);
            Assert.Null(Harness.Window(s[3], "PAF_Affirm"));
            Assert.Contains(T + "item/l2  label  1", s[3]);
            Assert.Contains(T + "rl4/rt0  label  500", s[3]);
            Assert.Contains(Bag + "it2/l_name/rt0  label  1级生命宝石", s[4]);
            Assert.Contains(Bag + "it3/l_name/rt0  label  2级攻击宝石", s[4]);
            Assert.Contains(Bag + "it5/l_num  label  ×2\n  " + Bag + "it5/l_name/rt0  label  2级攻击宝石", s[4]);
            Assert.DoesNotContain("1级攻击宝石", Harness.Window(s[4], "PEQ_Equip"));
            Assert.DoesNotContain("荣誉", Harness.Window(s[4], "PEQ_Equip"));
        }

        // Compose: PEP_EquipPolish's compose tab (PEC_EquipCompose) shows what the chosen design makes,
        // its material (5 of 5 玄铁) and cost (500); with 400 money making it is refused and nothing
        // changes; with 200 more it is made: the design and material go, the sword comes into the bag.
        // Its lv2/b_equipguide opens the equipment guide with the WuSheng's weapon.
        [Fact]
        public void EquipmentIsComposedFromItsDesignWhenItsCostIsThere()
        {
            const string E = "PEC_EquipCompose/Anchor/Window/hc/";
            const string Bag = "PEQ_Equip/Anchor/Window/lv1/pack/sv1/ExUIGrid/ExUIDragPanelContents/list_quest/";
            using Harness h = new Harness().StartServer();
            string[] s = Play(h, "work04", "t_ws", new[] { "/sys money 1 400", "/sys item d_ws_001_01.sitem 1", "/sys item m_xt_001_01.sitem 5", "/sys shwin PEP_EquipPolish on" },
                LoginTests.Join(new[] { "click PEP_EquipPolish/Anchor/Window/process/t_compose", "wait 1", "click " + E + "it0/b1", "wait 1", "click " + Pick + "it1/ch_select",
                "click PSI_Sell/Anchor/Window/b2", "wait 1", "screen", "click " + E + "lv2/b_Compose", "wait 1", "screen" }, LoginTests.Chat("/sys money 1 200"),
                new[] { "click " + E + "lv2/b_Compose", "wait 1", "click " + E + "lv2/b_equipguide", "wait 1", "screen" }, LoginTests.Chat("/sys shwin PEQ_Equip on"),
                new[] { "screen" }));
            Assert.Contains(E + "it0/l_name/rt0  label  青锋剑图谱\n  " + E + "lv1/hecheng/it0/l_name/rt0  label  青锋剑", s[0]);
            Assert.Contains(E + "lv1/hecheng/cailiao/it2/l_name/rt0  label  玄铁\n  " + E + "lv1/hecheng/cailiao/it2/l_num  label  5/5", s[0]);
            Assert.Contains(E + "lv1/hecheng/rl1/rt0  label  500", s[0]);
            Assert.Contains(E + "it0/l_name/rt0  label  青锋剑图谱", s[1]);
            Assert.DoesNotContain(E + "it0/l_name", s[2]);
            Assert.Contains("mission/it1/it0/l_name/rt0  label  青锋剑", Harness.Window(s[2], "PEG_EquipGuide"));
            string bag = Harness.Window(s[3], "PEQ_Equip");
            Assert.Contains(Bag + "it2/l_name/rt0  label  青锋剑", bag);
            Assert.DoesNotContain("玄铁", bag);
            Assert.DoesNotContain("青锋剑图谱", bag);
        }

        // Baptize: PEP_EquipPolish's tab t_xilian opens PEB_EquipBaptize; the worn sword shows what a
        // roll costs (20 lingqi, 300 money) and no properties yet. A roll (affirmed) gives the two
        // properties of the server's baptize as the ones rolled; replacing puts them in place of the
        // sword's own (its score their sum); with the 100 money left the next roll is refused and nothing
        // changes.
        [Fact]
        public void BaptizeRollsPropertiesThatReplacingPutsInPlace()
        {
            const string X = "PEB_EquipBaptize/Anchor/Window/xl/";
            using Harness h = new Harness().StartServer();
            string[] roll = { "click " + X + "xl/in/b_xilian", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1", "screen" };
            string[] s = Play(h, "work05", "t_ws", new[] { "/sys money 1 400", "/sys shwin PEP_EquipPolish on" },
                LoginTests.Join(new[] { "click PEP_EquipPolish/Anchor/Window/process/t_xilian", "wait 1", "click " + X + "xl/in/it1/b1", "wait 1",
                "click " + Pick + "it1/ch_select", "click PSI_Sell/Anchor/Window/b2", "wait 1", "screen" }, roll,
                new[] { "click " + X + "xl/in/b_tihuan", "wait 1", "screen" }, roll));
            Assert.Contains(X + "l3/rt0  label  20\n  " + X + "rl3/rt0  label  300", s[0]);
            Assert.Contains(X + "xl/in/it1/l_name/rt0  label  青锋剑", s[0]);
            Assert.DoesNotContain("shuxing", s[0]);
            Assert.Contains("洗练成功", s[1]);
            Match rolled = Regex.Match(s[1], @"shuxing/l21/rt0  label  物理命中 \+(\d+)\n.*shuxing/l22/rt0  label  法术命中 \+(\d+)");
            Assert.True(rolled.Success, s[1]);
            Assert.DoesNotContain("shuxing/l11", s[1]);
            string current = "shuxing/l11/rt0  label  物理命中 +" + rolled.Groups[1].Value + "\n  " + X + "xl/in/shuxing/l12/rt0  label  法术命中 +" + rolled.Groups[2].Value;
            Assert.Contains(current, s[2]);
            Assert.Contains(X + "xl/in/rl4/rt0  label  " + (int.Parse(rolled.Groups[1].Value) + int.Parse(rolled.Groups[2].Value)), s[2]);
            Assert.DoesNotContain("shuxing/l21", s[2]);
            AssertRefused(s[3], "铜钱不足", current);
            Assert.DoesNotContain("shuxing/l21", s[3]);
        }

        // Single baptize: after a baptize put two properties on the sword, PEP_EquipPolish's tab
        // t_duanzao opens PSB_SingleBaptize with the sword and the bag's lock stone (锁灵石); a roll with
        // it takes the stone and rolls the properties that a green equipment locks (both) anew, which
        // replacing puts in place; without a stone the next roll is refused.
        [Fact]
        public void SingleBaptizeRollsTheLockedPropertiesAgainstAStone()
        {
            const string X = "PEB_EquipBaptize/Anchor/Window/xl/xl/in/", S = "PSB_SingleBaptize/Anchor/Window/lock/xl/in/";
            using Harness h = new Harness().StartServer();
            string[] s = Play(h, "work06", "t_ws", new[] { "/sys money 1 1000", "/sys item s_xl_201.sitem 1", "/sys shwin PEP_EquipPolish on" },
                "click PEP_EquipPolish/Anchor/Window/process/t_xilian", "wait 1", "click " + X + "it1/b1", "wait 1", "click " + Pick + "it1/ch_select",
                "click PSI_Sell/Anchor/Window/b2", "wait 1", "click " + X + "b_xilian", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1",
                "click " + X + "b_tihuan", "wait 1", "click PEP_EquipPolish/Anchor/Window/process/t_duanzao", "wait 1", "screen",
                "click " + S + "b_xilian", "wait 1", "screen", "click " + S + "b_tihuan", "wait 1", "screen", "click " + S + "b_xilian", "wait 1", "screen");
            Assert.Contains(S + "it1/l_name/rt0  label  青锋剑", s[0]);
            Assert.Contains(S + "it2/l_name/rt0  label  锁灵石\n  " + S + "it2/l_num  label  1/1", s[0]);
            Assert.Contains("PSB_SingleBaptize/Anchor/Window/lock/rl3/rt0  label  300", s[0]);
            Assert.Contains(S + "shuxing/l12/rt0  label  法术命中 +", s[0]);
            Assert.DoesNotContain("shuxing/l21", s[0]);
            Match rolled = Regex.Match(s[1], @"shuxing/l21/rt0  label  (物理命中 \+\d+)\n.*shuxing/l22/rt0  label  (法术命中 \+\d+)");
            Assert.True(rolled.Success, s[1]);
            string current = S + "shuxing/l11/rt0  label  " + rolled.Groups[1].Value + "\n  " + S + "shuxing/l12/rt0  label  " + rolled.Groups[2].Value;
            Assert.Contains(current, s[2]);
            Assert.DoesNotContain("shuxing/l21", s[2]);
            AssertRefused(s[3], "灵石不足", current);
            Assert.DoesNotContain("shuxing/l21", s[3]);
        }

        // Appraisal: PEP_EquipPolish's tab t_jianding opens PEA_EquipAppraisal; the unappraised sword
        // shows what an appraisal costs (10 lingqi, 200 money) and no static property. Appraising rolls
        // its attack within the sheet's maxima (from 10 of 20 up to 30), which jd/b_best shows
        // (PTo_Tooltips); replacing puts it in place, its score the attack's minimum; with the 100 money
        // left the next appraisal is refused.
        [Fact]
        public void AppraisalRollsTheStaticPropertiesWithinTheSheetsMaxima()
        {
            const string X = "PEA_EquipAppraisal/Anchor/Window/jd/";
            using Harness h = new Harness().StartServer();
            string[] s = Play(h, "work07", "t_ws", new[] { "/sys money 1 300", "/sys shwin PEP_EquipPolish on" },
                "click PEP_EquipPolish/Anchor/Window/process/t_jianding", "wait 1", "click " + X + "jd/in/it1/b1", "wait 1", "click " + Pick + "it1/ch_select",
                "click PSI_Sell/Anchor/Window/b2", "wait 1", "screen", "click " + X + "b_best", "wait 1", "click " + X + "jd/in/b_jianding", "wait 1", "screen",
                "click " + X + "jd/in/b_tihuan", "wait 1", "screen", "click " + X + "jd/in/b_jianding", "wait 1", "screen");
            Assert.Contains(X + "l3/rt0  label  10\n  " + X + "l6/rt0  label  200", s[0]);
            Assert.Contains(X + "jd/in/equip/rl1/rt0  label  青锋剑", s[0]);
            Assert.DoesNotContain("shuxing", s[0]);
            Assert.Contains("鉴定成功", s[1]);
            Assert.Contains("rl1/rt0  label  物理攻击 20-30", Harness.Window(s[1], "PTo_Tooltips"));
            Match rolled = Regex.Match(s[1], @"shuxing/l21/rt0  label  物理攻击: (\d+)-(\d+)\n");
            Assert.True(rolled.Success, s[1]);
            int min = int.Parse(rolled.Groups[1].Value), max = int.Parse(rolled.Groups[2].Value);
            Assert.InRange(min, 10, 20);
            Assert.InRange(max, min, 30);
            Assert.DoesNotContain("shuxing/l11", s[1]);
            string current = X + "jd/in/rl4/rt0  label  " + min + "\n  " + X + "jd/in/shuxing/l11/rt0  label  物理攻击: " + min + "-" + max + "\n";
            Assert.Contains(current, s[2]);
            Assert.DoesNotContain("shuxing/l21", s[2]);
            AssertRefused(s[3], "铜钱不足", current);
            Assert.DoesNotContain("shuxing/l21", s[3]);
        }

        // Inherit: the worn sword strengthened once (+1, 5%), PEP_EquipPolish's tab t_jicheng opens
        // PEI_EquipInherit; the old one chosen among the strengthened, the new one among the others of its
        // type (the second sword), the price is LegacyCostSheet's sword, green and level-1 factors
        // (10 x 2 x 2 = 40). With the 30 money left the inherit is refused and nothing changes; with 10
        // more the strengthening passes to the new sword.
        [Fact]
        public void InheritPassesTheStrengtheningOnForItsPrice()
        {
            const string Z = "PES_EquipStrengthen/Anchor/Window/zl/zl/in/", J = "PEI_EquipInherit/Anchor/Window/jc/";
            using Harness h = new Harness().StartServer();
            string[] pick = { "click " + Pick + "it1/ch_select", "click PSI_Sell/Anchor/Window/b2", "wait 1" };
            string[] s = Play(h, "work08", "t_ws", new[] { "/sys money 1 130", "/sys item e_ws_001_01.sitem 1", "/sys shwin PEP_EquipPolish on" },
                LoginTests.Join(new[] { "click PEP_EquipPolish/Anchor/Window/process/t_equippolish", "wait 1", "click " + Z + "it1/b1", "wait 1" }, pick,
                new[] { "click " + Z + "b_zhuling", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1", "click PEP_EquipPolish/Anchor/Window/process/t_jicheng", "wait 1",
                "click " + J + "zb/it0/b1", "wait 1" }, pick, new[] { "click " + J + "zb/it1/b1", "wait 1" }, pick,
                new[] { "screen", "click " + J + "b_jicheng", "wait 1", "screen" }, LoginTests.Chat("/sys money 1 10"), new[] { "click " + J + "b_jicheng", "wait 1", "screen" }));
            string before = J + "zb/equip0/rl1/rt0  label  青锋剑 +1\n  " + J + "zb/it1/b1  button  \n  " + J + "zb/equip1/rl1/rt0  label  青锋剑\n  "
                + J + "lv1/equip1/rl5/rt0  label  激活 +5%";
            Assert.Contains(J + "rl1/rt0  label  40", s[0]);
            Assert.Contains(before, s[0]);
            AssertRefused(s[1], "铜钱不足", before);
            Assert.Contains("传承成功", s[2]);
            Assert.Contains(J + "zb/equip0/rl1/rt0  label  青锋剑\n  " + J + "zb/it1/b1  button  \n  " + J + "zb/equip1/rl1/rt0  label  青锋剑 +1\n  "
                + J + "lv1/equip2/rl5/rt0  label  激活 +5%", s[2]);
            Assert.DoesNotContain("equip1/rl5", s[2]);
        }

        // Split: PEQ_Equip's b_fenjie opens PEP_EquipPolish at its tab t_lianhua, PES_EquipSplit; a WuSheng's
        // b_zhiye puts in the bag's WuLing weapon, b_lan its blue sword, b_lv its green sword, whose sheet's
        // price (100) and lingqi (20) show beside the three. The blue one asks to be affirmed; with 50 money
        // the split is refused and they stay; with 60 more the three are broken up and leave the bag.
        [Fact]
        public void SplitBreaksTheEquipmentUpForItsPrice()
        {
            const string F = "PES_EquipSplit/Anchor/Window/fj/";
            using Harness h = new Harness().StartServer();
            string[] s = Play(h, "work09", "t_ws", new[] { "/sys money 1 50", "/sys item e_ws_001_01.sitem 1", "/sys item e_wl_001_01.sitem 1", "/sys item e_ws_002_01.sitem 1", "/sys shwin PEQ_Equip on" },
                LoginTests.Join(new[] { "click PEQ_Equip/Anchor/Window/lv1/pack/b_fenjie", "wait 1", "click " + F + "b_zhiye", "click " + F + "b_lan", "click " + F + "b_lv", "wait 1",
                "screen", "click " + F + "b_fenjie", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1", "screen" }, LoginTests.Chat("/sys money 1 60"),
                new[] { "click " + F + "b_fenjie", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1", "screen" },
                LoginTests.Chat("/sys shwin PEQ_Equip on"), new[] { "screen" }));
            string chosen = F + "rl1/rt0  label  100\n  " + F + "hj/l2  label  3\n  " + F + "hj/rl3/rt0  label  20\n  " + F + "zb/it0/b1  button  \n  "
                + F + "zb/it0/l_name/rt0  label  降魔杵\n  " + F + "zb/it1/b1  button  \n  " + F + "zb/it1/l_name/rt0  label  荣誉之剑\n  " + F + "zb/it2/b1  button  \n  "
                + F + "zb/it2/l_name/rt0  label  青锋剑";
            Assert.Contains(chosen, s[0]);
            AssertRefused(s[1], "铜钱不足", chosen);
            Assert.DoesNotContain(F + "zb/it0/l_name", s[2]);
            Assert.DoesNotContain(F + "rl1", s[2]);
            Assert.DoesNotMatch(@"list_quest/it\d+/l_name/rt0  label  (青锋剑|降魔杵|荣誉之剑)", Harness.Window(s[3], "PEQ_Equip"));
        }

        // Item compose: using the bag's medicine design (sorted after the herbs; its tooltip's 使用) opens PIC_ItemCompose with
        // the design's name, what it makes (回春丹), its material (2 of 2 灵草) and cost (50). With 40 money it is refused and
        // nothing changes; with 10 more the design and herbs go and a 回春丹 comes into the bag.
        [Fact]
        public void ItemIsComposedFromItsDesignWhenItsCostIsThere()
        {
            const string C = "PIC_ItemCompose/Anchor/Window/hc/";
            const string Bag = "PEQ_Equip/Anchor/Window/lv1/pack/sv1/ExUIGrid/ExUIDragPanelContents/list_quest/";
            using Harness h = new Harness().StartServer();
            string[] s = Play(h, "work10", "t_ws", new[] { "/sys money 1 40", "/sys item d_hf_001_01.sitem 1", "/sys item m_cy_001_01.sitem 2", "/sys shwin PEQ_Equip on" },
                LoginTests.Join(new[] { "click " + Bag + "it3/b1", "wait 1", "click PTi_Tips/Anchor/Window/it0/button/sv/ExUIGrid/ExUIDragPanelContents/lv1/it1", "wait 1", "screen",
                "click " + C + "sm/b_Compose", "wait 1", "screen" }, LoginTests.Chat("/sys money 1 10"), new[] { "click " + C + "sm/b_Compose", "wait 1", "screen" }));
            string chosen = C + "it0/l_name/rt0  label  回春丹方\n  " + C + "lv1/hecheng/l0  label  回春丹\n  " + C + "lv1/hecheng/cailiao/it2/l_num  label  2/2\n  "
                + C + "lv1/hecheng/cailiao/l2  label  灵草\n  " + C + "lv1/hecheng/rl1/rt0  label  50";
            Assert.Contains(chosen, s[0]);
            Assert.Contains(C + "l0  label  回春丹方", s[0]);
            AssertRefused(s[1], "铜钱不足", chosen);
            Assert.Contains(Bag + "it2/l_name/rt0  label  灵草", s[1]);
            Assert.DoesNotContain(C + "it0/l_name", s[2]);
            Assert.Contains(Bag + "it2/l_name/rt0  label  回春丹", s[2]);
            Assert.DoesNotContain("灵草", s[2]);
            Assert.DoesNotContain("回春丹方", s[2]);
        }

        // Another's gems: a WuSheng inlays an attack gem in its weapon's first socket; another user
        // finds it by id in the friend window, looks at it from the player menu (PEO_EquipOthers) and
        // opens its gems (b_gem, PGe_GemOthers2): the weapon's first socket holds the gem, whose
        // property shows.
        [Fact]
        public void AnotherCharactersGemsAreShown()
        {
            const string G = "PGe_GemSelf/Anchor/Window/xiangqian/", F = "PFR_Frinends/Anchor/Window/examin/", O = "PGe_GemOthers2/Anchor/Window/lv1/";
            using Harness h = new Harness().StartServer();
            Play(h, "work11", "t_ws", new[] { "/sys money 1 1000", "/sys item g_bs_001_01.sitem 1", "/sys shwin PGe_GemSelf on" }, "click " + G + "middle/it1/b1", "wait 1",
                "click " + Pick + "it1/ch_select", "click PSI_Sell/Anchor/Window/b2", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1");
            System.IO.Directory.Delete(h.Persistent, true); // another install
            string[] s = Play(h, "work12", "t_xy", new[] { "/sys shwin PFR_Frinends on" }, "click PFR_Frinends/Anchor/Window/lv0/tabs/t_examin", "type " + F + "Nameinput 1",
                "click " + F + "b_make", "wait 1", "click " + F + "sv2/ExUIGrid/it0(Clone)/it1/b1", "wait 1",
                "click FM_FunctionMenu/Anchor/Window/b_help/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it3", "wait 1",
                "click PEO_EquipOthers/Anchor/Window/lv1/equip/b_gem", "wait 1", "screen");
            string gems = Harness.Window(s[0], "PGe_GemOthers2");
            Assert.Contains(O + "left/tips/rt0  label  物理攻击 +20", gems);
            Assert.Contains(O + "middle/it1/$l1  label  1级攻击宝石", gems);
            Assert.DoesNotContain(O + "middle/it2/$l1", gems);
        }
    }
}

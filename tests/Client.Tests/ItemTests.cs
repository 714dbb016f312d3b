using System.Linq;
using Xunit;

namespace Client.Tests
{
    /// <summary>The bag and the equipment in PEQ_Equip (opened by `shwin` from chat).</summary>
    public class ItemTests
    {
        const string W = "PEQ_Equip/Anchor/Window/";
        const string Bag = W + "lv1/pack/sv1/ExUIGrid/ExUIDragPanelContents/list_quest/";
        const string Slot = W + "lv1/equip/t1/it1/";
        const string Tip = "PTi_Tips/Anchor/Window/it0/button/sv/ExUIGrid/ExUIDragPanelContents/lv1/";

        // A new character of the role tab t_xx (t_ws WuSheng...) enters the world and opens the bag.
        static string[] Play(Harness h, string role, params string[] commands)
        {
            return LoginTests.Screens(h.Play(LoginTests.Join(LoginTests.EnterWorld("item01", "物品").Select(c => c.Replace("t_xy", role)).ToArray(),
                new[] { "click PCh_Chat/Anchor/Window/b1" }, LoginTests.Chat("/sys shwin PEQ_Equip on"), commands)));
        }

        // A WuLing's bag sorts the items given by GM (an attack gem, 玄铁, 灵草, a 回春丹) by their
        // kind's weight after the starting medicine; its tooltip offers use and sell, and use takes one
        // and heals 200 of the 500 hit points left; the equipment tab leaves it out, the gem tab shows
        // the gem alone. PSI_Sell (the bag's sell button) lists what can be sold (no 灵草): the two
        // ticked stacks and the white 玄铁 that b1 ticks are sold at their sheet's price (4 + 1 at 10,
        // 1 at 5); then 灵草's tooltip offers sell and show, no use, and its sale is refused (its sheet
        // is not Saleable): it stays. The empty weapon slot opens the guide with the WuLing's weapon.
        [Fact]
        public void BagItemIsUsedSortedAndSold()
        {
            using Harness h = new Harness().StartServer();
            const string Sell = "PSI_Sell/Anchor/Window/", Pick = Sell + "lv1/sv/ExUIGrid/ExUIDragPanelContents/list/";
            string[] s = Play(h, "t_wl", LoginTests.Join(LoginTests.Chat("/sys hp 500"), LoginTests.Chat("/sys item g_bs_001_01.sitem 1"), LoginTests.Chat("/sys item m_xt_001_01.sitem 1"),
                LoginTests.Chat("/sys item m_cy_001_01.sitem 1"), LoginTests.Chat("/sys item p_hf_001_01.sitem 1"), new[] { "click " + Bag + "it1/b1", "wait 1", "screen",
                "click " + Tip + "it1", "wait 1", "screen", "click " + W + "lv0/tabs/t_equip", "wait 1", "screen", "click " + W + "lv0/tabs/t_gem", "wait 1", "screen",
                "click " + W + "lv0/tabs/t_all", "click " + W + "lv1/pack/b_sell", "wait 1", "click " + Pick + "it1/ch_select", "click " + Pick + "it2/ch_select", "click " + Sell + "b1",
                "wait 1", "screen", "click " + Sell + "b2", "wait 1", "click " + Bag + "it1/b1", "wait 1", "click " + Slot + "b1", "wait 1", "screen", "click " + Tip + "it1", "wait 1", "screen" }));
            Assert.Contains(Bag + "it1/l_num  label  ×5\n  " + Bag + "it1/l_name/rt0  label  回春丹\n  " + Bag + "it2/b1  button  \n  " + Bag + "it2/l_name/rt0  label  回春丹\n  "
                + Bag + "it3/b1  button  \n  " + Bag + "it3/l_name/rt0  label  玄铁\n  " + Bag + "it4/b1  button  \n  " + Bag + "it4/l_name/rt0  label  灵草\n  "
                + Bag + "it5/b1  button  \n  " + Bag + "it5/l_name/rt0  label  1级攻击宝石", s[0]);
            Assert.Contains(Tip + "it1  button  使用\n  " + Tip + "it2  button  出售", Harness.Window(s[0], "PTi_Tips"));
            Assert.Contains(Bag + "it1/l_num  label  ×4", s[1]);
            Assert.Contains("使用回春丹，恢复200点生命", Harness.Window(s[1], "PBB_BulletinBoard"));
            Assert.Contains("PPH_PlayerHead/Anchor/Window/pb2/l1  label  700/1000", s[1]);
            Assert.Contains(W + "lv1/pack/$l1  label  0/90", s[2]);
            Assert.Contains(Bag + "it1/l_name/rt0  label  1级攻击宝石", s[3]);
            Assert.DoesNotContain("回春丹", Harness.Window(s[3], "PEQ_Equip"));
            Assert.Contains(Sell + "rl1/rt0  label  55\n  " + Sell + "lv1/l1  label  3/4", Harness.Window(s[4], "PSI_Sell"));
            Assert.DoesNotContain("灵草", Harness.Window(s[4], "PSI_Sell"));
            Assert.DoesNotContain("回春丹", Harness.Window(s[5], "PEQ_Equip"));
            Assert.Null(Harness.Window(s[5], "PSI_Sell"));
            Assert.Contains("rt0  label  灵草", Harness.Window(s[5], "PTi_Tips"));
            Assert.EndsWith(Tip + "it1  button  出售\n  " + Tip + "it2  button  展示", Harness.Window(s[5], "PTi_Tips").TrimEnd());
            Assert.Contains("mission/it1/it0/l_name/rt0  label  降魔杵", Harness.Window(s[5], "PEG_EquipGuide"));
            Assert.Contains("该物品不能出售", Harness.Window(s[6], "PBB_BulletinBoard"));
            Assert.Contains(Bag + "it1/l_name/rt0  label  灵草", s[6]);
        }

        // A WuSheng's starting sword is worn in the weapon slot, and what is worn goes into the
        // attributes: the sword (its sheet's attack 20-30) raises 物理攻击 from 48-72 to 68-102 and the
        // battle score by 50. Its tooltip's take-off puts it in the bag and both fall back; the bag
        // tooltip's equip wears it again, and they rise, which is prompted.
        [Fact]
        public void EquipmentIsTakenOffAndPutOn()
        {
            using Harness h = new Harness().StartServer();
            const string Attack = W + "lv1/shuxing/sv/ExUIGrid/ExUIDragPanelContents/list_quest/it3/l_sx1  label  ", Score = W + "lv1/equip/t2/rl1/rt0  label  ";
            string[] s = Play(h, "t_ws", "click " + W + "lv1/equip/b_pack", "wait 1", "screen", "click " + Slot + "b1", "wait 1", "click " + Tip + "it1", "wait 1", "screen",
                "click " + W + "lv1/equip/b_pack", "wait 1", "screen", "click " + Bag + "it2/b1", "wait 1", "screen", "click " + Tip + "it1", "wait 1", "screen",
                "click " + W + "lv1/equip/b_pack", "wait 1", "screen");
            Assert.Contains(Slot + "l_name/rt0  label  青锋剑", s[0]);
            Assert.Contains(Attack + "68-102", s[0]);
            Assert.Contains(Score + "2243", s[0]);
            Assert.DoesNotContain(Slot + "l_name", s[1]);
            Assert.Contains(Attack + "48-72", s[1]);
            Assert.Contains(Score + "2193", s[1]);
            Assert.Contains(Bag + "it2/l_name/rt0  label  青锋剑", s[2]);
            Assert.Contains(Tip + "it1  button  装备", s[3]);
            Assert.Contains(Slot + "l_name/rt0  label  青锋剑", s[4]);
            Assert.Contains(W + "lv1/pack/$l1  label  1/90", s[4]);
            Assert.Contains(Attack + "68-102", s[5]);
            Assert.Contains(Score + "2243", s[5]);
            Assert.Contains("lv0/l1/rt1  label  +50", Harness.Window(s[5], "PSE_SpecialEffects"));
        }

        // The full bag: with the medicine and 39 玄铁 given one slot each, the 40 open slots are taken;
        // taking off the sword is refused (BAG_FULL) and it stays worn.
        [Fact]
        public void FullBagRefusesWhatComesIntoIt()
        {
            using Harness h = new Harness().StartServer();
            string[] fill = Enumerable.Repeat(new[] { "type PC2_Chat/Anchor/Window/Input/ss1 /sys item m_xt_001_01.sitem 1", "click PC2_Chat/Anchor/Window/lv0/b_send" }, 39)
                .SelectMany(c => c).ToArray();
            string[] s = LoginTests.Screens(h.Play(LoginTests.Join(LoginTests.EnterWorld("item02", "满包").Select(c => c.Replace("t_xy", "t_ws")).ToArray(),
                new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" }, fill, new[] { "wait 2" }, LoginTests.Chat("/sys shwin PEQ_Equip on"),
                new[] { "screen", "click " + Slot + "b1", "wait 1", "click " + Tip + "it1", "wait 1", "screen" })));
            Assert.Contains(W + "lv1/pack/$l1  label  40/90", s[0]);
            Assert.Contains(Bag + "it40/l_name/rt0  label  玄铁", s[0]);
            Assert.Contains("背包已满", Harness.Window(s[1], "PBB_BulletinBoard"));
            Assert.Contains(Slot + "l_name/rt0  label  青锋剑", s[1]);
        }
    }
}

using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Client.Tests
{
    /// <summary>The shops: the NPC shop's buy box and the mall, through the Player against the server stand-in.</summary>
    public class ShopTests
    {
        const string Npc = "PNS_NPCShop/Anchor/Window/lv1/";
        const string Buy = "PBu_Buy/Anchor/Window/";
        const string Mall = "PMl_Mall/Anchor/Window/";
        const string MallBuy = "PMB_MallBuy/Anchor/Window/";
        const string Goods = Mall + "sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1/";
        const string Bag = "PEQ_Equip/Anchor/Window/lv1/pack/sv1/ExUIGrid/ExUIDragPanelContents/list_quest/";

        // A new character in the world, then GM lines typed in chat and the commands after them.
        static string[] InWorld(string account, string[] gm, params string[] then)
        {
            return LoginTests.Join(LoginTests.EnterWorld(account, "商" + account.Substring(4)), new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" },
                LoginTests.Join(gm.Select(LoginTests.Chat).ToArray()), then);
        }

        // NPC shop: with 100 money two 回春丹 at 20 are bought; they come into the bag, and the buy
        // box then offers at most the 3 that the 60 left pay for.
        [Fact]
        public void NpcShopSellsForMoney()
        {
            using Harness h = new Harness().StartServer();
            string[] s = LoginTests.Screens(h.Play(LoginTests.Join(InWorld("shop01", new[] { "/sys money 1 100", "/sys shwin PNS_NPCShop on" }, "screen",
                "click " + Npc + "it0/b1", "wait 1", "click " + Buy + "lv2/b+", "click " + Buy + "lv1/b1", "wait 1",
                "click " + Npc + "it0/b1", "wait 1", "click " + Buy + "lv1/b3", "screen", "click " + Buy + "lv1/b2"),
                LoginTests.Chat("/sys shwin PEQ_Equip on"), new[] { "screen" })));
            Assert.Contains(Npc + "l1  label  杂货铺", s[0]);
            Assert.Contains(Npc + "it1/l_name/rt0  label  1级生命宝石", s[0]);
            Assert.Contains(Buy + "lv2/Input/ss1  input  \"3\"", s[1]);
            Assert.Contains(Buy + "lv2/rl3/rt1  label  60", s[1]);
            // Stacks of equal sort weight keep their slot order: the starting five, then the two bought.
            Assert.Contains(Bag + "it1/l_num  label  ×5\n  " + Bag + "it1/l_name/rt0  label  回春丹\n  " + Bag + "it2/b1  button  \n  " + Bag + "it2/l_num  label  ×2\n  " + Bag + "it2/l_name/rt0  label  回春丹", s[2]);
        }

        // Mall: a 2级攻击宝石 at 30 yuanbao is bought with 100; the yuanbao shown go down to 70 and
        // the gem comes into the bag.
        [Fact]
        public void MallSellsForYuanbao()
        {
            using Harness h = new Harness().StartServer();
            string[] s = LoginTests.Screens(h.Play(LoginTests.Join(InWorld("shop02", new[] { "/sys money 3 100", "/sys shwin PMl_Mall on" },
                "click " + Goods + "b_buy", "wait 1", "screen", "click " + MallBuy + "lv1/b1", "wait 1", "screen"),
                LoginTests.Chat("/sys shwin PEQ_Equip on"), new[] { "screen" })));
            Assert.Contains(MallBuy + "lv2/rl1/rt0  label  2级攻击宝石", s[0]);
            Assert.Contains(Mall + "lv1/rl1/rt0  label  100", s[0]);
            Assert.Contains(Mall + "lv1/rl1/rt0  label  70", s[1]);
            Assert.Null(Harness.Window(s[1], "PMB_MallBuy"));
            Assert.Contains(Bag + "it2/l_name/rt0  label  2级攻击宝石", s[2]);
        }

        // Refused: without money the NPC buy box offers 0 and buying says 铜钱不足; in the mall, goods
        // priced in bound yuanbao are refused with the charge question. Nothing comes into the bag.
        [Fact]
        public void PurchaseWithoutMoneyIsRefused()
        {
            using Harness h = new Harness().StartServer();
            string[] s = LoginTests.Screens(h.Play(LoginTests.Join(InWorld("shop03", new[] { "/sys shwin PNS_NPCShop on" },
                "click " + Npc + "it0/b1", "wait 1", "screen", "click " + Buy + "lv1/b1", "wait 1", "screen"),
                LoginTests.Chat("/sys shwin PMl_Mall on"), new[] { "click " + Mall + "lv2/t2", "click " + Goods + "b_buy", "wait 1", "click " + MallBuy + "lv1/b1", "wait 1", "screen" },
                LoginTests.Chat("/sys shwin PEQ_Equip on"), new[] { "screen" })));
            Assert.Contains(Buy + "lv2/Input/ss1  input  \"0\"", s[0]);
            Assert.Contains("铜钱不足", s[1]);
            Assert.Contains("PAF_Affirm/Anchor/Window/rl1/rt0  label  元宝不足，是否前往充值？", s[2]);
            Assert.Contains(Goods + "name/rt0  label  灵兽经验丹", s[2]);
            Assert.DoesNotContain("灵兽经验丹", Harness.Window(s[3], "PEQ_Equip"));
            Assert.Contains("PEQ_Equip/Anchor/Window/lv1/pack/$l1  label  1/90", s[3]);
        }

        // Honour shop: the mall's honour tab (its fifth shop) sells a 1级生命宝石 for 50 honour; with 80
        // the honour shown goes down to 30 and the gem comes into the bag; a second one is refused.
        [Fact]
        public void HonourShopSellsForHonour()
        {
            const string Buy1 = "click " + Goods + "b_buy";
            using Harness h = new Harness().StartServer();
            string[] s = LoginTests.Screens(h.Play(LoginTests.Join(InWorld("shop04", new[] { "/sys honor 80", "/sys shwin PMl_Mall on" },
                "click " + Mall + "lv0/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it5", "wait 1", "screen", Buy1, "wait 1", "click " + MallBuy + "lv1/b1", "wait 1", "screen",
                Buy1, "wait 1", "click " + MallBuy + "lv1/b1", "wait 1", "screen"), LoginTests.Chat("/sys shwin PEQ_Equip on"), new[] { "screen" })));
            Assert.Contains(Mall + "lv0/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it5/ExUIRichLabel/rt0  label  荣誉商城", s[0]);
            Assert.Contains(Goods + "name/rt0  label  1级生命宝石\n  " + Goods + "price1/rt0  label  50", s[0]);
            Assert.Contains(Mall + "lv1/rl3/rt0  label  80", s[0]);
            Assert.Contains(Mall + "lv1/rl3/rt0  label  30", s[1]);
            Assert.Contains(Mall + "lv1/rl3/rt0  label  30", s[2]);
            Assert.Contains(Bag + "it2/l_name/rt0  label  1级生命宝石", s[3]);
            Assert.Contains("PEQ_Equip/Anchor/Window/lv1/pack/$l1  label  2/90", s[3]);
        }

        // Renew: the honour equipment choice (PES_EquipmentSelect) opens with no equipment to choose and closes; PER_EquipmentRenew's
        // item button chooses the bag's time-limited 荣誉之剑, whose day of renewal costs 10 honour and 100
        // money (the basic config's price) and shows the day it then lasts to. Two days want 20 honour
        // of the 15 there and are refused (荣誉不足); one day is paid and the sword lasts a day longer.
        [Fact]
        public void TimeLimitedEquipmentIsRenewedForHonourAndMoney()
        {
            const string R = "PER_EquipmentRenew/Anchor/Window/lv2/";
            using Harness h = new Harness().StartServer();
            string[] s = LoginTests.Screens(h.Play(InWorld("shop05", new[] { "/sys honor 15", "/sys money 1 300", "/sys item e_ws_002_01.sitem 1", "/sys shwin PES_EquipmentSelect on" },
                LoginTests.Join(new[] { "screen", "click PES_EquipmentSelect/Anchor/Window/pack/b_quxiao", "wait 1" }, LoginTests.Chat("/sys shwin PER_EquipmentRenew on"),
                new[] { "click " + R + "it0/b1", "wait 1", "click PSI_Sell/Anchor/Window/lv1/sv/ExUIGrid/ExUIDragPanelContents/list/it1/ch_select",
                "click PSI_Sell/Anchor/Window/b2", "wait 1", "screen", "click " + R + "b+", "wait 1", "click " + R + "b1", "wait 1", "screen",
                "click " + R + "b-", "wait 1", "click " + R + "b1", "wait 1", "screen" }))));
            Assert.Contains("[PES_EquipmentSelect]\n  PES_EquipmentSelect/Anchor/Window/pack/b_quxiao  button  \n  PES_EquipmentSelect/Anchor/Window/pack/b_sell  button  \n", s[0]);
            Assert.Null(Harness.Window(s[1], "PES_EquipmentSelect"));
            DateTime Lasts(string screen) => DateTime.Parse(Regex.Match(screen, R + @"rl3/rt0  label  (\S+)").Groups[1].Value);
            Assert.Contains(R + "it0/l_name/rt0  label  荣誉之剑", s[1]);
            Assert.Contains(R + "rl1/rt0  label  10\n  " + R + "rl2/rt0  label  100", s[1]);
            Assert.Contains("荣誉不足", s[2]);
            Assert.Contains(R + "rl1/rt0  label  20\n  " + R + "rl2/rt0  label  200", s[2]);
            Assert.Equal(Lasts(s[1]).AddDays(1), Lasts(s[2]));
            Assert.Null(Harness.Window(s[3], "PBB_BulletinBoard"));
            Assert.Contains(R + "rl1/rt0  label  10\n  " + R + "rl2/rt0  label  100", s[3]);
            Assert.Equal(Lasts(s[1]).AddDays(1), Lasts(s[3]));
        }

        // Consignment: 甲 offers two of its three attack gems (PIN_InputNum counts the stack) at 100
        // yuanbao for the 3000 fee; 乙 finds them under the market's other goods, is refused with 60 yuanbao
        // and buys them with 50 more, and they come into its bag; 甲, back, sees them sold and collects
        // the 100 yuanbao.
        [Fact]
        public void ConsignedGoodsAreBoughtAndTheirYuanbaoCollected()
        {
            const string C = "PCn_Consignment/Anchor/Window/lv1/", L = "PLo_Login/Anchor_Login/Window/denglu/";
            const string Mine = C + "shangjia/sv/ExUIGrid/ExUIDragPanelContents/lv1/it1/", Found = C + "goumai/sv/ExUIGrid/ExUIDragPanelContents/lv1/it1/";
            using Harness h = new Harness().StartServer();
            string offered = LoginTests.Screens(h.Play(InWorld("shop06", new[] { "/sys money 1 5000", "/sys item g_bs_001_01.sitem 3", "/sys shwin PCn_Consignment on" },
                "click PCn_Consignment/Anchor/Window/lv0/t2", "wait 1", "click " + C + "shangjia/it1/b1", "wait 1",
                "click PSI_Sell/Anchor/Window/lv1/sv/ExUIGrid/ExUIDragPanelContents/list/it1/ch_select", "click PSI_Sell/Anchor/Window/b2", "wait 1",
                "click PIN_InputNum/Anchor/Window/lv2/b+", "click PIN_InputNum/Anchor/Window/lv1/b1", "wait 1", "type " + C + "shangjia/jiage/ss1 100",
                "click " + C + "shangjia/b1", "wait 1", "screen")))[0];
            string[] bought = LoginTests.Screens(h.Play(LoginTests.Join(InWorld("shop07", new[] { "/sys money 3 60", "/sys shwin PCn_Consignment on" },
                "click " + C + "goumai/t_other", "wait 1", "screen", "click " + Found + "b1", "wait 1", "screen").SelectMany(c => c.EndsWith("choose/b2") ? new[] { c, "click " + L + "b2" } : new[] { c }).ToArray(),
                LoginTests.Chat("/sys money 3 50"), new[] { "click " + Found + "b1", "wait 1", "screen" }, LoginTests.Chat("/sys shwin PEQ_Equip on"), new[] { "screen" })));
            string[] collected = LoginTests.Screens(h.Play(LoginTests.Join(new[] { "wait 3", "click PLo_Login/Anchor_Login/Window/choose/b2", "type " + L + "AccountInput/ss2 shop06",
                "type " + L + "PasswdInput/ss2 abc123", "click " + L + "b3", "wait 3", "click PCP_CharSelect/Anchor_right/Window/$b_ok", "wait 3", "click PCh_Chat/Anchor/Window/b1", "wait 1" },
                LoginTests.Chat("/sys shwin PCn_Consignment on"), new[] { "click PCn_Consignment/Anchor/Window/lv0/t2", "wait 1", "screen", "click " + Mine + "b1", "wait 1", "screen" },
                LoginTests.Chat("/sys shwin PMl_Mall on"), new[] { "screen" })));
            Assert.Contains("寄售成功", offered);
            Assert.Contains(Mine + "l2  label  2\n  " + Mine + "rl1/rt0  label  100\n  " + Mine + "l3  label  2", offered);
            Assert.Matches(@"l3  label  2[34]:\d\d:\d\d\n  " + Mine + "b1  button  下架", offered);
            Assert.Contains(Found + "l1  label  <S=TipNameLv1>1级攻击宝石</S>\n  " + Found + "l2  label  2\n  " + Found + "rl1/rt0  label  100", bought[0]);
            Assert.Contains("元宝不足", bought[1]);
            Assert.Contains(Found + "b1", bought[1]);
            Assert.DoesNotContain(Found, bought[2]);
            Assert.Contains(Bag + "it2/l_num  label  ×2\n  " + Bag + "it2/l_name/rt0  label  1级攻击宝石", bought[3]);
            Assert.Contains(Mine + "l3  label  已售出\n  " + Mine + "b1  button  收取", collected[0]);
            Assert.DoesNotContain(Mine, collected[1]);
            Assert.Contains(Mall + "lv1/rl1/rt0  label  100", collected[2]);
        }

        // Exchange: the pet bag's exchange row (PPB_PetBag) gets the 小狐 item for its 30 fragments; with
        // 29 in the bag nothing happens; with one more they go and the item comes into the bag.
        [Fact]
        public void PetItemIsExchangedForItsFragments()
        {
            const string P = "PPB_PetBag/Anchor/Window/baoguo/";
            using Harness h = new Harness().StartServer();
            string[] s = LoginTests.Screens(h.Play(LoginTests.Join(InWorld("shop08", new[] { "/sys item f_sp_001_03.sitem 29", "/sys shwin PPB_PetBag on" },
                "click " + P + "duihuan/sv/ExUIGrid/ExUIDragPanelContents/mission/it1/b_ok", "wait 1", "screen"), LoginTests.Chat("/sys item f_sp_001_03.sitem 1"),
                new[] { "click " + P + "duihuan/sv/ExUIGrid/ExUIDragPanelContents/mission/it1/b_ok", "wait 1", "screen" }, LoginTests.Chat("/sys shwin PEQ_Equip on"), new[] { "screen" })));
            Assert.Contains(P + "bg/it1/l_num  label  ×29", s[0]);
            Assert.Contains(P + "bg/it1/l_num  label  ×0", s[1]);
            Assert.Contains(Bag + "it2/l_name/rt0  label  小狐", s[2]);
            Assert.DoesNotContain("小狐碎片", Harness.Window(s[2], "PEQ_Equip"));
        }

        // Honour shop window: after the mall's honour tab was looked at, PHS_HorShop lists that shop's
        // goods (the 1级生命宝石 at 50) with the user's honour; its buy (PMB_MallBuy) takes 50 of the 80.
        [Fact]
        public void HonourShopWindowListsAndSellsTheHonourGoods()
        {
            const string H = "PHS_HorShop/Anchor/Window/", Row = H + "sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1/";
            using Harness h = new Harness().StartServer();
            string[] s = LoginTests.Screens(h.Play(LoginTests.Join(InWorld("shop09", new[] { "/sys honor 80", "/sys shwin PMl_Mall on" },
                "click " + Mall + "lv0/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it5", "wait 1", "click " + Mall + "lv0/b_back", "wait 1"),
                LoginTests.Chat("/sys shwin PHS_HorShop on"), new[] { "wait 1", "screen", "click " + Row + "b_buy", "wait 1", "click " + MallBuy + "lv1/b1", "wait 1", "screen" })));
            Assert.Contains(H + "rl1/rt0  label  80\n  " + H + "l1  label  1/1\n  " + Row + "name/rt0  label  1级生命宝石\n  " + Row + "price1/rt0  label  50", s[0]);
            Assert.Contains(H + "rl1/rt0  label  30", s[1]);
        }
    }
}

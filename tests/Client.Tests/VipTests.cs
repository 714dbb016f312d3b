using Xunit;

namespace Client.Tests
{
    /// <summary>Charge and VIP: the top-up window (the HUD's b_chongzhi), the pay rewards window
    /// (b_vip) with its first top-up and VIP pages, the month card (`shwin`).</summary>
    public class VipTests
    {
        const string Cz = "PCZ_ChongZhi/Anchor/Window/";
        const string Pa = "PPA_PayAward/Anchor/Window/";
        const string Tabs = Pa + "lv1/sv/ExUIGrid/ExUIDragPanelContents/mission/";

        static string[] Play(Harness h, string name, params string[][] commands)
        {
            return LoginTests.Screens(h.Play(LoginTests.Join(LoginTests.EnterWorld(name, name), LoginTests.Join(commands))));
        }

        // The offers of the charge config; buying one, the store answers unpaid, the user is
        // told so, and the first top-up gifts are still offered; the charge window's b7 opens the awards.
        // The pay award window is made with no exception (its lists each have their row).
        [Fact]
        public void ChargeIsUnpaid()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Play(h, "charge01", new[] { "click PPH_PlayerHead/Anchor/Window/b_chongzhi", "wait 1",
                "click " + Cz + "sv/ExUIGrid/ExUIDragPanelContents/list_acc/it2/b1", "wait 1", "click " + Cz + "b5", "wait 1", "screen",
                "click " + Cz + "b7", "wait 1", "click " + Cz + "b6", "click PPH_PlayerHead/Anchor/Window/b_vip", "wait 1", "click " + Tabs + "it1", "wait 1", "screen" });
            string cz = Harness.Window(s[0], "PCZ_ChongZhi");
            Assert.Contains("list_acc/it1/rl2/rt0  label  6元", cz);
            Assert.Contains(Cz + "rl30/rt3  label  充值30元获得300元宝", cz);
            Assert.Contains("label  支付未完成，未购买任何物品", Harness.Window(s[0], "PBB_BulletinBoard"));
            string pa = Harness.Window(s[1], "PPA_PayAward");
            Assert.Contains(Tabs + "it1/rl1/rt0  label  首充礼包", pa);
            Assert.Contains(Pa + "shouchong/it0/l_name/rt0  label  绑定元宝", pa);
            Assert.Null(Harness.Window(s[1], "PCZ_ChongZhi"));
            Assert.Contains("PAw_Award/Anchor/Window/lv2/sv/ExUIGrid/1it0/rl/rt0  label  每日登录", Harness.Window(s[1], "PAw_Award"));
            Assert.DoesNotContain("Exception", h.Log);
        }

        // The VIP page shows the character's VIP_EXP against the next level and each level's
        // text (VipLimitTableSheet), page by page up to the last; at level 0 the title cannot be
        // hidden. With the mall's shops known, the favourable tab lists the time-limited shop with
        // its goods, whose button opens the mall there. The month card offers its daily reward.
        [Fact]
        public void VipLevelsAndCard()
        {
            using Harness h = new Harness().StartServer();
            string V = Pa + "vip/", Y = Pa + "youhui/lv1/sv/ExUIGrid/ExUIDragPanelContents/mission/it1/";
            string[] s = Play(h, "vip01", new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" }, LoginTests.Chat("/sys shwin PMl_Mall on"), new[] { "click PPH_PlayerHead/Anchor/Window/b_vip", "wait 1", "screen",
                "click " + V + "lv1/b_right", "click " + V + "lv1/b_right", "click " + V + "lv1/ro1", "wait 1", "screen",
                "click " + Tabs + "it2", "wait 1", "screen", "click " + Y + "b_ok", "wait 1", "screen" }, LoginTests.Chat("/sys shwin PVC_VipCard on"), new[] { "screen" });
            string pa = Harness.Window(s[0], "PPA_PayAward");
            Assert.Contains(V + "lv1/rl1/rt0  label  0/60", pa);
            Assert.Contains(V + "it1/rl1/rt0  label  VIP1：每日多领5点体力，经验加成5%", pa);
            pa = Harness.Window(s[1], "PPA_PayAward");
            Assert.Contains(V + "it1/rl1/rt0  label  VIP2：可购买挑战次数，经验加成10%", pa);
            Assert.Contains(V + "lv0/rl1/rt1  label  累计充值300", pa);
            Assert.Contains(V + "lv1/ro1  checkbox  [ ]", pa);
            Assert.Contains("label  已经是最后一页", Harness.Window(s[1], "PBB_BulletinBoard"));
            pa = Harness.Window(s[2], "PPA_PayAward");
            Assert.Contains(Tabs + "it2/rl1/rt0  label  优惠活动", pa);
            Assert.Contains(Y + "rl1/rt0  label  限时出售珍稀物品", pa);
            Assert.Contains(Y + "b_ok  button  参加", pa);
            Assert.Contains(Y + "it0/l_name/rt0  label  1级攻击宝石", pa);
            Assert.Null(Harness.Window(s[3], "PPA_PayAward"));
            Assert.Contains("list_acc/it4  sprite  tab_p\n  PMl_Mall/Anchor/Window/lv0/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it4/ExUIRichLabel/rt0  label  限时商城", Harness.Window(s[3], "PMl_Mall"));
            Assert.Contains("PVC_VipCard/lv0/r1/rt0  label  100", Harness.Window(s[4], "PVC_VipCard"));
        }

        // Joining the VIP-bonus activity is confirmed in the VIP window with the bonus now
        // and at the next VIP level; the VIP rewards list each level's chest from the server, not
        // reached and not taken at VIP 0; the first top-up page's button leads to the top-up, which
        // the store answers unpaid; the first top-up gifts' b1 opens the awards.
        [Fact]
        public void VipAffirmRewardsAndFirstTopUp()
        {
            using Harness h = new Harness().StartServer();
            const string A = "PAT_Activity/Anchor/Window/", F = "PVA_VIPAffirm/Anchor/Window/";
            string[] s = Play(h, "vip03", new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" }, LoginTests.Chat("/sys shwin PAT_Activity on"), new[] { "click " + A + "lv1/t_jigcai", "wait 1", "click " + A + "jingcai/type/sv/ExUIGrid/3item", "wait 1",
                "click " + A + "jingcai/athletic/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it2/b2", "wait 1", "click PAT_Activitydetails/Anchor/Window/lv1/b3", "wait 1", "screen",
                "click " + F + "b2", "wait 1", "screen" }, LoginTests.Chat("/sys shwin PVP_Vip on"), LoginTests.Chat("/sys day 1"), new[] { "screen",
                "click PPH_PlayerHead/Anchor/Window/b_vip", "wait 1", "click " + Tabs + "it1", "wait 1", "click " + Pa + "shouchong/b1", "wait 1",
                "click " + Cz + "sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1/b1", "wait 1", "click " + Cz + "b5", "wait 1", "screen" },
                LoginTests.Chat("/sys shwin PFR_FirstRecharge on"), new[] { "click PFR_FirstRecharge/Anchor/Window/b1", "wait 1", "screen" });
            string affirm = Harness.Window(s[0], "PVA_VIPAffirm");
            Assert.Contains(F + "rl2/rt0  label  VIP0经验加成：0%", affirm);
            Assert.Contains(F + "rl3/rt0  label  VIP1经验加成：5%", affirm);
            Assert.Contains("list_acc/it2/l1  label  八卦仙域", s[1]);
            Assert.Contains("list_acc/it2/rl1/rt0  label  1/1", s[1]);
            string vip = Harness.Window(s[2], "PVP_Vip");
            Assert.Contains("PVP_Vip/it1/rl1/rt0  label  VIP1：每日多领5点体力，经验加成5%", vip);
            Assert.Contains("PVP_Vip/it1/item/it0/l_name/rt0  label  铜钱", vip);
            Assert.Contains("PVP_Vip/it1/item/it0/l_num  label  ×10000", vip);
            Assert.DoesNotContain("it1/s1", vip);
            Assert.Contains("label  支付未完成，未购买任何物品", Harness.Window(s[3], "PBB_BulletinBoard"));
            Assert.Contains(Tabs + "it1/rl1/rt0  label  首充礼包", Harness.Window(s[3], "PPA_PayAward"));
            Assert.Null(Harness.Window(s[3], "PAw_Award"));
            Assert.NotNull(Harness.Window(s[4], "PAw_Award"));
        }
    }
}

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

        // A7: the offers of the charge config; buying one, the store answers unpaid, the user is
        // told so, and the first top-up gifts are still offered.
        [Fact]
        public void ChargeIsUnpaid()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Play(h, "charge01", new[] { "click PPH_PlayerHead/Anchor/Window/b_chongzhi", "wait 1",
                "click " + Cz + "sv/ExUIGrid/ExUIDragPanelContents/list_acc/it2/b1", "wait 1", "click " + Cz + "b5", "wait 1", "screen",
                "click " + Cz + "b6", "click PPH_PlayerHead/Anchor/Window/b_vip", "wait 1", "click " + Tabs + "it1", "wait 1", "screen" });
            string cz = Harness.Window(s[0], "PCZ_ChongZhi");
            Assert.Contains("list_acc/it1/rl2/rt0  label  6元", cz);
            Assert.Contains(Cz + "rl30/rt3  label  充值30元获得300元宝", cz);
            Assert.Contains("label  支付未完成，未购买任何物品", Harness.Window(s[0], "PBB_BulletinBoard"));
            string pa = Harness.Window(s[1], "PPA_PayAward");
            Assert.Contains(Tabs + "it1/rl1/rt0  label  首充礼包", pa);
            Assert.Contains(Pa + "shouchong/it0/l_name/rt0  label  绑定元宝", pa);
            Assert.Null(Harness.Window(s[1], "PCZ_ChongZhi"));
        }

        // A6: the VIP page shows the character's VIP_EXP against the next level and each level's
        // text (VipLimitTableSheet), page by page up to the last; at level 0 the title cannot be
        // hidden. The month card offers its daily reward.
        [Fact]
        public void VipLevelsAndCard()
        {
            using Harness h = new Harness().StartServer();
            string V = Pa + "vip/";
            string[] s = Play(h, "vip01", new[] { "click PPH_PlayerHead/Anchor/Window/b_vip", "wait 1", "screen",
                "click " + V + "lv1/b_right", "click " + V + "lv1/b_right", "click " + V + "lv1/ro1", "wait 1", "screen",
                "click PCh_Chat/Anchor/Window/b1" }, LoginTests.Chat("/sys shwin PVC_VipCard on"), new[] { "screen" });
            string pa = Harness.Window(s[0], "PPA_PayAward");
            Assert.Contains(V + "lv1/rl1/rt0  label  0/60", pa);
            Assert.Contains(V + "it1/rl1/rt0  label  VIP1：每日多领5点体力，经验加成5%", pa);
            pa = Harness.Window(s[1], "PPA_PayAward");
            Assert.Contains(V + "it1/rl1/rt0  label  VIP2：可购买挑战次数，经验加成10%", pa);
            Assert.Contains(V + "lv0/rl1/rt1  label  累计充值300", pa);
            Assert.Contains(V + "lv1/ro1  checkbox  [ ]", pa);
            Assert.Contains("label  已经是最后一页", Harness.Window(s[1], "PBB_BulletinBoard"));
            Assert.Contains("PVC_VipCard/lv0/r1/rt0  label  100", Harness.Window(s[2], "PVC_VipCard"));
        }
    }
}

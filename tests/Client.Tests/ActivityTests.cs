using System.Linq;
using Xunit;
using static Client.Tests.LoginTests;

namespace Client.Tests
{
    /// <summary>Daily tasks and liveness, new server and login rewards, weekend, festival and offline experience, awards, the mystery shop, the gamble, the group activity and bidding.</summary>
    public class ActivityTests
    {
        const string Daily = "PDT_Dailytasks/lv1/sv/ExUIGrid/ExUIDragPanelContents/mission/";
        const string Live = "PAT_Activity/Anchor/Window/dailyaward/";

        // In the world with the chat window open, then these lines typed in chat.
        internal static string[] InWorld(string name, params string[] lines)
        {
            return Join(new[] { EnterWorld(name, name), new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" } }.Concat(lines.Select(Chat)).ToArray());
        }

        // Joins the team activity of the activities window (level 15 and over).
        static readonly string[] JoinActivity =
        {
            "click PAT_Activity/Anchor/Window/lv1/t_jigcai", "wait 1", "click PAT_Activity/Anchor/Window/jingcai/type/sv/ExUIGrid/3item", "wait 1",
            "click PAT_Activity/Anchor/Window/jingcai/athletic/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1/b2", "wait 1",
            "click PAT_Activitydetails/Anchor/Window/lv1/b3", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1",
        };

        // A chest of the liveness page taken through its preview.
        static string[] Chest(int n)
        {
            return new[] { "click " + Live + "o_ic_" + n + "/ss2", "wait 1", "click PGS_GiftsShow/Anchor/Window/b_lingqu", "wait 1" };
        }

        // The server's daily tasks run until their goal is met (joining an activity), then are
        // handed in for their reward (those that can be handed in listed first: at level 20 the
        // quests' daily quest too); both count for the day's liveness, whose chests open at their
        // points: one out of reach is refused, a reached one is taken once and shows taken; a new
        // day starts the tasks and the liveness again, where the daily quest 每日修炼 handed in counts.
        [Fact]
        public void DailyTasksAndLivenessChests()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(InWorld("daily01", "/sys level 20", "/sys shwin PDT_Dailytasks on"), new[] { "screen" },
                Chat("/sys shwin PAT_Activity on"), JoinActivity, new[] { "click PAT_Activity/Anchor/Window/lv1/t_huoyuedu", "wait 1" }, Chest(2), new[] { "screen" },
                new[] { "click " + Daily + "it1/b_ok", "wait 1" }, Chest(2), new[] { "screen" }, Chest(2), new[] { "screen" }, Chat("/sys day 1"), new[] { "screen",
                "click " + Daily + "it3/b_ok", "wait 1", "screen" })));
            string daily = Harness.Window(s[0], "PDT_Dailytasks");
            Assert.Contains(Daily + "it2/r_title/rt0  label  参加一次精彩活动", daily);
            Assert.Contains(Daily + "it2/r_tg/rt0  label  进度：0/1", daily);
            Assert.Contains(Daily + "it2/b_ok  button  进行中", daily);
            Assert.Contains(Daily + "it1/b_ok  button  领取", Harness.Window(s[1], "PDT_Dailytasks"));
            string live = Harness.Window(s[1], "PAT_Activity");
            Assert.Contains(Live + "days/l1  label  30/100", live);
            Assert.Contains("rl1/rt0  label  精彩活动", live);
            Assert.Contains("label  还差40点活跃度可领取2", Harness.Window(s[1], "PBB_BulletinBoard"));
            Assert.DoesNotContain("o_ic_2/ss5", live);
            Assert.DoesNotContain("参加一次精彩活动", Harness.Window(s[2], "PDT_Dailytasks"));
            live = Harness.Window(s[2], "PAT_Activity");
            Assert.Contains(Live + "days/l1  label  70/100", live);
            Assert.Contains(Live + "o_ic_2/ss5/l  label  已领取", live);
            Assert.DoesNotContain("o_ic_1/ss5", live);
            Assert.Contains("label  已领取活跃度奖励", Harness.Window(s[3], "PBB_BulletinBoard"));
            live = Harness.Window(s[4], "PAT_Activity");
            Assert.Contains(Live + "days/l1  label  0/100", live);
            Assert.DoesNotContain("o_ic_2/ss5", live);
            Assert.Contains("r_title/rt0  label  参加一次精彩活动", Harness.Window(s[4], "PDT_Dailytasks"));
            Assert.Contains(Daily + "it3/r_title/rt0  label  每日修炼", Harness.Window(s[4], "PDT_Dailytasks"));
            Assert.DoesNotContain("每日修炼", Harness.Window(s[5], "PDT_Dailytasks"));
            live = Harness.Window(s[5], "PAT_Activity");
            Assert.Contains(Live + "days/l1  label  40/100", live);
            Assert.Contains("it3/rl1/rt0  label  日常任务", live);
            Assert.Contains("it3/rl3/rt0  label  1/1", live);
        }

        // The new server rewards of login days and of the battle score rank are taken once each
        // while the server is new, each take counted off its tab's badge; one reached after the new
        // server days is refused.
        [Fact]
        public void NewServerRewardsWithinTheirDays()
        {
            const string W = "PAs_NewServerActivity/Anchor/Window/", Login = W + "r1/sv/ExUIGrid/ExUIDragPanelContents/list_acc/", Fight = W + "r2/sv/ExUIGrid/ExUIDragPanelContents/list_acc/";
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(InWorld("boon01", "/sys shwin PAs_NewServerActivity on"), new[] { "click " + Login + "it1/b_ok", "wait 1", "screen",
                "click " + W + "item2", "wait 1", "click " + Fight + "it1/b_ok", "wait 1", "screen" }, Chat("/sys day 1"), Chat("/sys day 13"),
                new[] { "click " + W + "item1", "wait 1", "click " + Login + "it1/b_ok", "wait 1", "screen" })));
            string boon = Harness.Window(s[0], "PAs_NewServerActivity");
            Assert.Contains(W + "r1/l1/rt0  label  开服期间每日登录即可领取丰厚奖励", boon);
            Assert.Contains(Login + "it1/l1/rt0  label  开服期间登录1天", boon);
            Assert.Contains(Login + "it1/s1/l  label  已领取", boon);
            Assert.Contains(Login + "it2/it1/l_num  label  ×50", boon);
            Assert.DoesNotContain("it2/s1", boon);
            Assert.DoesNotContain(W + "item1/prompt/l1", boon);
            Assert.Contains(W + "item2/prompt/l1  label  2", boon);
            boon = Harness.Window(s[1], "PAs_NewServerActivity");
            Assert.Contains(W + "item2/prompt/l1  label  1", boon);
            Assert.Contains(Fight + "it2/l1/rt0  label  开服战力排行第1名", boon);
            Assert.Contains(Fight + "it2/s1/l  label  已领取", boon);
            Assert.DoesNotContain("it1/s1", boon.Substring(boon.IndexOf(Fight)));
            Assert.Contains(W + "r2/l3  label  未上榜", boon);
            Assert.Contains("label  活动已结束", Harness.Window(s[2], "PBB_BulletinBoard"));
            boon = Harness.Window(s[2], "PAs_NewServerActivity");
            Assert.Contains(Login + "it1/l1/rt0  label  开服期间登录3天", boon);
            Assert.DoesNotContain("it1/s1", boon);
        }

        // The weekend page lists its activities from their sheets, the multiple experience one
        // opens with its factor; the team dungeon joined and left from the dungeons' seek tab while
        // a weekend tab is shown adds its row there once; the festival page shows the festivals on
        // by the server's calendar; the experience of the days away is taken once a day, twice over
        // only with a card.
        [Fact]
        public void WeekendFestivalAndOfflineExperience()
        {
            const string W = "PAT_Activity/Anchor/Window/", O = "POF_OffLine/Anchor/Window/", D = "PDS_DungeonInformation/Anchor/Window/";
            string[] apply = { "click " + D + "lv4/b5", "wait 0.5", "click " + D + "lv4/b5", "wait 0.5" };
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(InWorld("week01", "/sys level 12", "/sys shwin PAT_Activity on"), new[] { "click " + W + "lv1/t_zhoumo", "wait 1" }, Chat("/sys shwin PDS_DungeonInformation on"),
                new[] { "click " + D + "lv1/t_tanbao", "wait 0.3", "click " + D + "lv2/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1", "wait 0.3", "click " + D + "lv3/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it3", "wait 0.3" },
                apply, new[] { "screen", "click " + W + "weekend/type/sv/ExUIGrid/1item", "wait 1" }, apply, new[] { "screen", "click " + W + "weekend/duobei/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1/b2", "wait 1",
                "click PAT_Activitydetails/Anchor/Window/lv1/b3", "wait 1", "screen" }, Chat("/sys day 3"), Chat("/sys shwin POF_OffLine on"),
                new[] { "screen", "click " + O + "lv1/b2", "wait 1", "screen", "click " + O + "lv1/b1", "wait 1", "click " + O + "lv1/b1", "wait 1", "screen", "click " + O + "lv1/b1", "wait 1", "screen" },
                Chat("/sys shwin PAT_Activity on"), new[] { "click " + W + "lv1/t_jieri", "wait 1", "screen" }, Chat("/sys day 17"), new[] { "screen" })));
            string week = Harness.Window(s[0], "PAT_Activity");
            Assert.Contains(W + "weekend/type/sv/ExUIGrid/0item/l1/rt0  label  特色活动", week);
            Assert.Contains(W + "weekend/tese/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1/l1  label  周末仙缘", week);
            Assert.Contains(W + "weekend/tese/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it3/l1  label  组队副本", week);
            Assert.DoesNotContain("list_acc/it4", week);
            string duobei = Harness.Window(s[1], "PAT_Activity");
            Assert.Contains(W + "weekend/duobei/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it2/l1  label  组队副本", duobei);
            Assert.DoesNotContain("list_acc/it3", duobei);
            string exp = Harness.Window(s[2], "PME_MultyExp");
            Assert.Contains("lv1/it0/l1/rt0  label  双倍经验", exp);
            Assert.Contains("lv2/l2/rt0  label  经验倍率：200%", exp);
            string away = Harness.Window(s[3], "POF_OffLine");
            Assert.Contains(O + "lv0/rl1/rt0  label  2", away);
            Assert.Contains(O + "lv1/rl1/rt0  label  1200", away);
            Assert.Contains(O + "lv1/it2/l_name/rt0  label  双倍离线卡", away);
            Assert.Contains("label  没有对应的离线经验卡", Harness.Window(s[4], "PBB_BulletinBoard"));
            Assert.Contains("PPH_PlayerHead/Anchor/Window/l3  label  12级", s[4]);
            Assert.Contains("PPH_PlayerHead/Anchor/Window/l3  label  36级", s[5]);
            Assert.Contains("label  没有可领取的离线经验", Harness.Window(s[6], "PBB_BulletinBoard"));
            Assert.Contains(W + "jieri/type/sv/ExUIGrid/item(Clone)/rl1/rt0  label  春节\n  " + W + "jieri/r_tips/rt0  label  春节庆典", Harness.Window(s[7], "PAT_Activity"));
            string fest = Harness.Window(s[8], "PAT_Activity");
            Assert.Contains(W + "jieri/type/sv/ExUIGrid/item(Clone)/rl1/rt0  label  中秋\n  " + W + "jieri/r_tips/rt0  label  中秋赏月", fest);
            Assert.Contains(W + "jieri/rl1/rt0  label  中秋期间完成活动可获得月饼", fest);
        }

        // The award window opens on the login day rewards, which are taken; the compensation
        // page lists the server's compensation, which is taken (its tab's count goes down); the
        // grow-up reward of level 10 gives golden bags, told by the award tips, one of which the
        // bag's tooltip opens for its loot (the free opening then used, a paid one refused without
        // unbound yuanbao); the gamble's reward preview; energy bought for unbound yuanbao (refused
        // without them), the day's buys counted down until none is left and no price is shown.
        [Fact]
        public void AwardsGoldenBagAndEnergy()
        {
            const string W = "PAw_Award/Anchor/Window/", G = W + "lv2/sv/ExUIGrid/", M = "/lv1/sv/ExUIGrid/ExUIDragPanelContents/mission/", C = W + "lv3/compensate/sv/ExUIGrid/ExUIDragPanelContents/list_acc/";
            const string Bag = "PEQ_Equip/Anchor/Window/lv1/pack/sv1/ExUIGrid/ExUIDragPanelContents/list_quest/", Gold = "PGB_GoldBag/Anchor/Window/", Power = "PGP_GainPower/Anchor/Window/";
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(InWorld("award01", "/sys level 10", "/sys shwin PAw_Award on"), new[] { "screen", "click " + W + "lv3/dailyaward" + M + "it1/b_ok", "wait 1",
                "click " + G + "4it0", "wait 1", "screen", "click " + W + "lv3/compensate/b1", "wait 1", "click " + G + "3it0", "wait 1", "click " + W + "lv3/growup" + M + "it1/b_ok", "wait 1", "screen" }, Chat("/sys shwin PEQ_Equip on"), new[] { "click " + Bag + "it3/b1", "wait 1",
                "click PTi_Tips/Anchor/Window/it0/button/sv/ExUIGrid/ExUIDragPanelContents/lv1/it1", "wait 1", "screen", "click " + Gold + "lv3/b1", "wait 1", "click " + Gold + "lv3/b1", "wait 1", "screen" },
                Chat("/sys shwin PXY_XianYun on"), new[] { "click PXY_XianYun/Anchor1/Window/b_add", "wait 1", "screen" }, Chat("/sys shwin PGP_GainPower on"),
                new[] { "click " + Power + "lv2/b1", "wait 1", "screen" }, Chat("/sys money 3 100"), new[] { "click " + Power + "lv2/b1", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1",
                "click " + Power + "lv2/b1", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1", "screen", "click " + Power + "lv2/b1", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1", "screen" })));
            string award = Harness.Window(s[0], "PAw_Award");
            Assert.Contains(G + "1it0  sprite  tab_p", award);
            Assert.Contains(G + "1it0/l1  label  1", award);
            Assert.Contains(W + "lv3/dailyaward" + M + "it1/l1  label  累计登录1天", award);
            award = Harness.Window(s[1], "PAw_Award");
            Assert.Contains(G + "4it0/l1  label  2", award);
            Assert.Contains(C + "it1/it0  button  ×2000\n  " + C + "it2/it0  button  ×20", award);
            award = Harness.Window(s[2], "PAw_Award");
            Assert.Contains(G + "4it0/l1  label  1", award);
            Assert.Contains(W + "lv3/growup" + M + "it2/l1  label  等级达到10级", award);
            Assert.Contains(W + "lv3/growup" + M + "it2/s1/l  label  已领取", award);
            Assert.Contains("label   金币袋 x 2", Harness.Window(s[2], "PAT_AwardTips"));
            string gold = Harness.Window(s[3], "PGB_GoldBag");
            Assert.Contains(Gold + "lv2/count2/rt0  label  1/1", gold);
            Assert.Contains(Gold + "lv3/it1/l_name/rt0  label  金币袋", gold);
            Assert.Contains(Gold + "lv2/vip/rt1  label  每日可开启10次，免费2次", gold);
            gold = Harness.Window(s[4], "PGB_GoldBag");
            Assert.Contains(Gold + "lv2/count2/rt0  label  0/1", gold);
            Assert.Contains(Gold + "sv/ExUIGrid/ExUIDragPanelContents/list/it1/l_num  label  ×5000", gold);
            Assert.Contains(Gold + "sv/ExUIGrid/ExUIDragPanelContents/list/it2/l_name/rt0  label  1级攻击宝石", gold);
            Assert.Contains("label  元宝不足", Harness.Window(s[4], "PBB_BulletinBoard"));
            string preview = Harness.Window(s[5], "PRD_RewardDetails");
            Assert.Contains("lv2/rl1/rt0  label  仙运抽奖可能获得以下奖励", preview);
            Assert.Contains("list_acc/it3/it0/l_name/rt0  label  1级生命宝石", preview);
            Assert.Contains("label  元宝不足", Harness.Window(s[6], "PBB_BulletinBoard"));
            Assert.Contains(Power + "lv1/pb2/l1/rt0  label  100/100", s[6]);
            Assert.Contains(Power + "lv1/l3  label  3次", s[6]);
            Assert.Contains(Power + "lv1/pb2/l1/rt0  label  200/100", s[7]);
            Assert.Contains(Power + "lv1/l3  label  1次", s[7]);
            Assert.Contains(Power + "lv1/l3  label  0次", s[8]);
            Assert.Contains(Power + "lv2/rl2/rt0  label  次数已用完", s[8]);
        }

        // The mystery shop lays a shelf of goods from the server, each sold once: one short of
        // bound yuanbao refused, then bought with them, one short of its money refused; a new shelf
        // is paid in yuanbao (refused without them), and the day's buys run out at the shop's limit
        // until the next day.
        [Fact]
        public void MysteryShopShelfAndBuys()
        {
            const string W = "PMM_MysteriousMall/Anchor/Window/", L = W + "sv/ExUIGrid/ExUIDragPanelContents/list_acc/";
            string[] buy(int n) => new[] { "click " + L + "it" + n + "/b5", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1" };
            string[] refresh = { "click " + W + "lv0/b1", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1" };
            using Harness h = new Harness().StartServer();
            string output = h.Play(Join(InWorld("myst01", "/sys shwin PMM_MysteriousMall on"), new[] { "screen" }, buy(1), new[] { "screen" }, Chat("/sys money 2 100"), buy(1), new[] { "screen" }, buy(2), new[] { "screen" },
                refresh, new[] { "screen" }, Chat("/sys money 3 100"), refresh, new[] { "screen" }, buy(2), buy(3), new[] { "screen" }, Chat("/sys day 1"), buy(3), new[] { "screen" }));
            string[] s = Screens(output);
            string shop = Harness.Window(s[0], "PMM_MysteriousMall");
            Assert.Contains(W + "lv0/it1/l_name/rt0  label  2级攻击宝石", shop);
            Assert.Contains(W + "lv0/l4  label  0/2", shop);
            Assert.Contains(L + "it1/rl1/rt0  label  1级生命宝石", shop);
            Assert.Contains(L + "it1/group1/rl2/rt0  label  50", shop);
            Assert.Contains(L + "it3/rl1/rt0  label  2级攻击宝石", shop);
            Assert.Contains("label  绑定元宝不足", Harness.Window(s[1], "PBB_BulletinBoard"));
            Assert.Contains(W + "lv0/l4  label  0/2", Harness.Window(s[1], "PMM_MysteriousMall"));
            Assert.Contains(W + "lv0/l4  label  1/2", Harness.Window(s[2], "PMM_MysteriousMall"));
            Assert.Contains("label  铜钱不足", Harness.Window(s[3], "PBB_BulletinBoard"));
            Assert.Contains("label  元宝不足", Harness.Window(s[4], "PBB_BulletinBoard"));
            shop = Harness.Window(s[5], "PMM_MysteriousMall");
            Assert.Contains(L + "it1/rl1/rt0  label  灵兽经验丹", shop);
            Assert.Contains(L + "it3/rl1/rt0  label  回春丹", shop);
            Assert.Contains("label  今日神秘商店购买次数已用完", Harness.Window(s[6], "PBB_BulletinBoard"));
            Assert.Contains(W + "lv0/l4  label  2/2", Harness.Window(s[6], "PMM_MysteriousMall"));
            Assert.Contains("label  铜钱不足", Harness.Window(s[7], "PBB_BulletinBoard"));
        }

        // The weekend's gamble activity leads to the gamble dungeon's notice, whose entry the
        // server refuses below the dungeon's level; the gamble draws for bound yuanbao, each giving
        // the next loot, which the spoils window lists, until the yuanbao run short; the price chosen
        // in friend points instead holds alone and is refused for too few of them.
        [Fact]
        public void GambleNoticeDrawsAndSpoils()
        {
            const string W = "PAT_Activity/Anchor/Window/", X = "PXY_XianYun/Anchor/Window/", C = "PCt_Capture/Anchor/Window/pack/sv/ExUIGrid/it0(Clone)/";
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(InWorld("gamb01", "/sys level 12", "/sys shwin PAT_Activity on"), new[] { "click " + W + "lv1/t_zhoumo", "wait 1",
                "click " + W + "weekend/tese/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1/b2", "wait 1", "click PAT_Activitydetails/Anchor/Window/lv1/b3", "wait 1", "screen",
                "click PXN_XianyunNotice/Anchor/Window/b1", "wait 1", "screen" }, Chat("/sys money 2 50"), Chat("/sys shwin PXY_XianYun on"),
                new[] { "click " + X + "b1", "wait 1", "click " + X + "b1", "wait 1", "click " + X + "b1", "wait 1", "screen", "click " + X + "b2", "wait 1", "screen",
                "click " + X + "lv2/ro3", "click " + X + "b1", "wait 1", "screen" })));
            Assert.Contains("PXN_XianyunNotice/Anchor/Window/b1  button", Harness.Window(s[0], "PXN_XianyunNotice"));
            Assert.Contains("label  等级不足，无法进入副本", Harness.Window(s[1], "PBB_BulletinBoard"));
            Assert.Contains("label  绑定元宝不足", Harness.Window(s[2], "PBB_BulletinBoard"));
            string spoils = Harness.Window(s[3], "PCt_Capture");
            Assert.Contains(C + "l1  label  1级生命宝石", spoils);
            Assert.Contains(C + "l1  label  铜钱", spoils);
            Assert.Contains(C + "l4  label  1000", spoils);
            Assert.DoesNotContain("1级攻击宝石", spoils);
            string gamble = Harness.Window(s[4], "PXY_XianYun");
            Assert.Contains(X + "lv2/ro1  checkbox  [ ]", gamble);
            Assert.Contains(X + "lv2/ro3  checkbox  [x]", gamble);
            Assert.Contains(X + "lv2/l3/rt0  label  消耗100", gamble);
            Assert.Contains("label  友情点不足", Harness.Window(s[4], "PBB_BulletinBoard"));
        }

        // A new group's activity tab lists the group's activities from the server; the group
        // war's details lead to its window, which takes the bids of the bidding window: one beyond
        // the group's capital (500 donated) is refused, one within it is taken from the capital.
        [Fact]
        public void GroupActivityAndBidding()
        {
            const string G = "PGR_Group/Anchor/Window/", B = "PGB_GroupBidding/Anchor/Window/lv0/", D = "PGD_GroupDonate/Anchor/Window/lv0/";
            string[] bid(string amount) => Join(Chat("/sys shwin PGB_GroupBidding on"), new[] { "type " + B + "Input " + amount, "click " + B + "b2", "wait 1", "screen" });
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(InWorld("war01", "/sys money 1 20000", "/sys shwin PCG_CreatGroup on"), new[] { "type PCG_CreatGroup/Anchor/Window/lv2/Input 青云门",
                "click PCG_CreatGroup/Anchor/Window/lv1/b1", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 2",
                "click " + G + "massage/b_donate", "wait 1", "type " + D + "Input/ss1 500", "click " + D + "b3", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1",
                "click " + G + "lv0/tabs/t_activity", "wait 1", "screen", "click " + G + "activity/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it2/b2", "wait 1", "screen",
                "click PAT_Activitydetails/Anchor/Window/lv1/b3", "wait 1", "screen" }, bid("800"), bid("300"), Chat("/sys shwin PGR_Group on"), new[] { "click " + G + "lv0/tabs/t_massage", "wait 1", "screen" })));
            const string L = G + "activity/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it2/";
            string group = Harness.Window(s[0], "PGR_Group");
            Assert.Contains(L + "l1  label  仙盟争霸", group);
            Assert.Contains(L + "rl1/rt0  label  0/1", group);
            Assert.Contains("lv0/$l8  label  每周五24:00前竞价", Harness.Window(s[1], "PAT_Activitydetails"));
            Assert.NotNull(Harness.Window(s[2], "PGW_GroupWar"));
            Assert.Null(Harness.Window(s[2], "PAT_Activitydetails"));
            Assert.Contains("label  帮会资金不足，无法竞价", Harness.Window(s[3], "PBB_BulletinBoard"));
            Assert.Contains("label  竞价成功", Harness.Window(s[4], "PBB_BulletinBoard"));
            Assert.Contains(G + "massage/l9/rt0  label  200", Harness.Window(s[5], "PGR_Group"));
        }
    }
}

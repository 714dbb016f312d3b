using Xunit;
using static Client.Tests.LoginTests;

namespace Client.Tests
{
    public class DungeonTests
    {
        const string P = "PDS_DungeonInformation/Anchor/Window/";
        const string Fail = "PCF_CalculateFail/Anchor/Window/jiesuan2/lv1/b1";

        internal static string[] InWorld(string account, string name, params string[] lines)
        {
            string[][] parts = new string[lines.Length + 2][];
            parts[0] = EnterWorld(account, name);
            parts[1] = new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" };
            for (int i = 0; i < lines.Length; ++i)
                parts[i + 2] = Chat(lines[i]);
            return Join(parts);
        }

        // The dungeons window on the story tab, its first group, the n-th dungeon chosen.
        internal static string[] Choose(int n)
        {
            return Join(Chat("/sys shwin PDS_DungeonInformation on"), new[]
            {
                "click " + P + "lv1/t_juqing", "wait 1", "click " + P + "lv2/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1", "wait 1",
                "click " + P + "lv3/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it" + n, "wait 1",
            });
        }

        static readonly string[] Enter = { "click " + P + "lv4/b2", "wait 1" };

        // The chapter's dungeons are listed with their levels; entering one above the
        // character's level is refused by the server (等级不足, no energy taken). The seek tab's
        // team dungeon: a time bought for unbound yuanbao (次数 0/1 to 0/2), joined (the server
        // makes it wait: the button cancels), teammates called on the world channel,
        // the wait cancelled. Chosen after it below its level, the seek tab's 神秘商店 has its own
        // b5 (参加, no b3 or b4), which asks and joins the activity, refused by the server (等级不足).
        // At its level the run starts and takes the energy; the options window
        // leaves it, which fails the run: the fail window, whose leave button takes the character
        // out, and no window stays open.
        [Fact]
        public void DungeonIsChosenEnteredLeftAndFailed()
        {
            const string L = P + "lv3/sv/ExUIGrid/ExUIDragPanelContents/list_acc/";
            string[] seek =
            {
                "click " + P + "lv1/t_tanbao", "wait 0.3", "click " + P + "lv2/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1", "wait 0.3", "click " + L + "it3", "wait 0.3", "screen",
                "click " + P + "lv4/b3", "wait 0.3", "click PAF_Affirm/Anchor/Window/b2", "wait 1", "click " + P + "lv4/b5", "wait 1", "click " + P + "lv4/b4", "wait 1", "screen",
                "click " + P + "lv4/b5", "wait 1", "screen",
            };
            string[] mystery =
            {
                "click " + P + "lv1/t_tanbao", "wait 0.3", "click " + P + "lv2/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1", "wait 0.3", "click " + L + "it3", "wait 0.3",
                "click " + L + "it2", "wait 0.3", "screen", "click " + P + "lv4/b5", "wait 0.3", "screen", "click PAF_Affirm/Anchor/Window/b2", "wait 1", "screen",
            };
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(InWorld("dgn001", "副本一"), Choose(2), new[] { "screen" }, Enter, new[] { "screen" }, Chat("/sys shwin PDS_DungeonInformation on"), mystery,
                Chat("/sys level 20"), Chat("/sys money 3 100"), Chat("/sys shwin PDS_DungeonInformation on"), seek, Choose(2), Enter, Choose(2), new[] { "screen" },
                Chat("/sys shwin POp_Option on"), new[] { "screen", "click POp_Option/Anchor/Window/lv2/b2", "wait 6", "screen", "click " + Fail, "wait 1", "screen" })));
            string list = Harness.Window(s[0], "PDS_DungeonInformation");
            Assert.Contains(P + "lv2/l1  label  第一章 初入仙境", list);
            Assert.Contains(L + "it1/rl1/rt0  label  初入仙境", list);
            Assert.Contains(L + "it2/rl1/rt0  label  仙女的馈赠", list);
            Assert.Contains(L + "it2/rl2/rt0  label  20级", list);
            Assert.Contains(P + "lv4/rl2/rt0  label  5/100", list);
            Assert.Contains("等级不足，无法进入副本", Harness.Window(s[1], "PBB_BulletinBoard"));
            string shop = Harness.Window(s[2], "PDS_DungeonInformation");
            Assert.Contains(L + "it2  sprite  tab_p\n  " + L + "it2/rl1/rt0  label  神秘商店", shop);
            Assert.Contains(L + "it3/rl3/rt0  label  次数：0/1\n  " + P + "lv4/b5  button  参加", shop);
            Assert.Contains("PAF_Affirm/Anchor/Window/rl1/rt0  label  参加", Harness.Window(s[3], "PAF_Affirm"));
            Assert.Contains("label  等级不足，无法参加活动", Harness.Window(s[4], "PBB_BulletinBoard"));
            string team = Harness.Window(s[5], "PDS_DungeonInformation");
            Assert.Contains(L + "it3/rl1/rt0  label  组队副本", team);
            Assert.Contains(L + "it3/rl3/rt0  label  次数：0/1", team);
            Assert.Contains(P + "lv4/b3  button", team);
            Assert.Contains(P + "lv4/b4  button", team);
            Assert.Contains(P + "lv4/b5  button  报名", team);
            Assert.Contains(P + "lv4/rl8/rt0  label  800", team);
            team = Harness.Window(s[6], "PDS_DungeonInformation");
            Assert.Contains(L + "it3/rl3/rt0  label  次数：0/2", team);
            Assert.Contains(P + "lv4/b5  button  取消报名", team);
            Assert.Contains("rl1/rt0  label  副本一召唤仙友同闯组队副本 \n  PC2_Chat/Anchor/Window/sv1/ExUIGrid/ziji(Clone)/rl1/rt1  label  点击加入", Harness.Window(s[6], "PC2_Chat"));
            Assert.Contains(P + "lv4/b5  button  报名", Harness.Window(s[7], "PDS_DungeonInformation"));
            Assert.Contains(P + "lv4/rl2/rt0  label  5/95", Harness.Window(s[8], "PDS_DungeonInformation"));
            Assert.Contains("POp_Option/Anchor/Window/lv2/b2  button", Harness.Window(s[9], "POp_Option"));
            Assert.Contains(Fail + "  button", Harness.Window(s[10], "PCF_CalculateFail"));
            Assert.Null(Harness.Window(s[10], "POp_Option"));
            Assert.Null(Harness.Window(s[11], "PCF_CalculateFail"));
            Assert.Null(Harness.Window(s[11], "POp_Option"));
        }

        // The world boss window lists the world boss activity of the server's activities once,
        // with its level and the times joined today; its details' join below that level is refused
        // by the client with the level it asks.
        [Fact]
        public void WorldBossActivityIsListed()
        {
            using Harness h = new Harness().StartServer();
            const string L = "PWD_WorldDungeon/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1/";
            string[] s = Screens(h.Play(Join(InWorld("wbs001", "首领一", "/sys shwin PWD_WorldDungeon on"), new[] { "wait 1", "screen",
                "click " + L + "b2", "wait 1", "click PAT_Activitydetails/Anchor/Window/lv1/b3", "wait 1", "screen" })));
            string boss = Harness.Window(s[0], "PWD_WorldDungeon");
            Assert.Contains(L + "l1  label  世界首领", boss);
            Assert.Contains(L + "l2  label  30级", boss);
            Assert.Contains(L + "rl1/rt0  label  0/1", boss);
            Assert.DoesNotContain("list_acc/it2", boss);
            Assert.Contains("等级达到30级才能参加该活动", Harness.Window(s[1], "PBB_BulletinBoard"));
        }

        const string T = "PAT_Activity/Anchor/Window/jingcai/tiaozhan/";

        // Trial: the special activities' 试炼之塔 opens the activities at the trial, the 精彩 tab's
        // 4item (RresPanel): its times (0/1) and its board, the user first at floor 0. Joined, the
        // window closes and the character enters the run of its floor, whose monster the skill bar
        // kills. The 精彩 tab opened again shows its pages: the world boss (1item), the field area's
        // 神秘商店 (2item), and the trial (4item) with the time taken (1/1) and the user first at
        // floor 1; the window's close closes it.
        [Fact]
        public void TrialIsOpenedJoinedAndRanksTheFloorsClimbed()
        {
            const string W = "PAT_Activity/Anchor/Window/", D = "PAT_Activitydetails/Anchor/Window/", Tab = W + "jingcai/type/sv/ExUIGrid/";
            const string Row = T + "sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1/", List = "/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1/";
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(InWorld("trl001", "试炼一", "/sys openfunc 22", "/sys shwin PAT_Activity on"), new[]
            {
                "click " + W + "lv1/t_zhoumo", "wait 1", "click " + W + "weekend/tese/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it2/b2", "wait 1", "screen",
                "click " + D + "lv1/b3", "wait 1", "screen", "click " + T + "b2", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 3", "screen",
                "click PSB_SkillBar/Anchor/Window/dungeon/it0/b1", "wait 1",
            }, Chat("/sys shwin PAT_Activity on"), new[]
            {
                "click " + W + "lv1/t_jigcai", "screen", "click " + Tab + "2item", "screen", "click " + Tab + "4item", "wait 1", "screen", "click " + W + "lv0/back1/b1", "screen",
            })));
            Assert.Contains(D + "lv0/$l4  label  试炼之塔", Harness.Window(s[0], "PAT_Activitydetails"));
            string trial = Harness.Window(s[1], "PAT_Activity");
            Assert.Contains(Tab + "4item  sprite  tab_p", trial);
            Assert.Contains(T + "l6  label  0/1", trial);
            Assert.Contains(Row + "rl2/rt0  label  试炼一\n  " + Row + "rl3/rt0  label  0", trial);
            Assert.Contains(T + "l8  label  0\n  " + T + "l9  label  1", trial);
            Assert.Null(Harness.Window(s[2], "PAT_Activity"));
            Assert.Contains(W + "jingcai/worldboss" + List + "l1  label  世界首领", Harness.Window(s[3], "PAT_Activity"));
            Assert.Contains(W + "jingcai/tese" + List + "l1  label  神秘商店", Harness.Window(s[4], "PAT_Activity"));
            string climbed = Harness.Window(s[5], "PAT_Activity");
            Assert.Contains(T + "l6  label  1/1", climbed);
            Assert.Contains(Row + "rl2/rt0  label  试炼一\n  " + Row + "rl3/rt0  label  1", climbed);
            Assert.Contains(T + "l8  label  1\n  " + T + "l9  label  1", climbed);
            Assert.Null(Harness.Window(s[6], "PAT_Activity"));
        }

        // Rules: without the energy that the dungeon costs the client asks to get energy and
        // enters nothing; at half of a run's time the dungeon's messages tell the time left, and a
        // run whose time is out fails without being left.
        [Fact]
        public void NoEnergyIsRefusedAndARunFailsWhenItsTimeIsOut()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(InWorld("dgn002", "副本二", "/sys level 20", "/sys energy 3"), Choose(2), Enter, new[] { "screen", "click PAF_Affirm/Anchor/Window/b3" },
                Choose(2), new[] { "screen" }, Choose(1), Enter, new[] { "wait 4", "screen", "wait 2", "screen", "wait 7", "screen" })));
            Assert.Contains("体力不足，是否补充体力？", Harness.Window(s[0], "PAF_Affirm"));
            Assert.Contains(P + "lv4/rl2/rt0  label  5/3", Harness.Window(s[1], "PDS_DungeonInformation"));
            Assert.Null(Harness.Window(s[2], "PCF_CalculateFail"));
            Assert.Null(Harness.Window(s[2], "PFP_FBPrompt"));
            Assert.Contains("PFP_FBPrompt/Anchor/Window/part3/rl1/rt0  label  副本剩余时间5秒", Harness.Window(s[3], "PFP_FBPrompt"));
            Assert.Null(Harness.Window(s[3], "PCF_CalculateFail"));
            Assert.NotNull(Harness.Window(s[4], "PCF_CalculateFail"));
        }
    }
}

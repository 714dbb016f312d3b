using Xunit;
using static Client.Tests.LoginTests;

namespace Client.Tests
{
    public class QuestTests
    {
        const string W = "PTa_Task/Anchor/Window/";
        const string First = W + "quest/lv1/sv/ExUIGrid/ExUIDragPanelContents/lv1/it1";
        const string Third = W + "quest/lv1/sv/ExUIGrid/ExUIDragPanelContents/lv1/it3";

        static string[] Tab(string tab, string row = First)
        {
            return new[] { "click " + W + "lv1/" + tab, "wait 1", "click " + row, "wait 1", "screen" };
        }

        // The tracker shows the main quest to accept (its name, and the way to its NPC, whose
        // place the server told on entering the scene); the quests window lists it with its goal
        // and reward; the daily quest (listed after the two daily tasks of the missions, first once
        // tracked) runs until its level is reached: its button then only tracks it and it stays; at
        // the level it can be handed in, and handed in it is gone.
        [Fact]
        public void QuestsAreTrackedListedAndHandedInWhenDone()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(DungeonTests.InWorld("qst001", "任务一", "/sys shwin PQT_QuestTracking on"),
                new[] { "screen", "click PQT_QuestTracking/Anchor/Window/t_quest", "wait 1" }, Tab("t_zhuxian"), Tab("t_richang", Third),
                new[] { "click " + W + "quest/lv2/b1", "wait 1" }, Chat("/sys shwin PTa_Task on"), Tab("t_richang"),
                Chat("/sys level 3"), new[] { "screen", "click " + W + "quest/lv2/b1", "wait 1", "screen" })));
            Assert.Contains("PQT_QuestTracking/Anchor/Window/b1  button  初入仙界", s[0]);
            string main = Harness.Window(s[1], "PTa_Task");
            Assert.Contains(First + "/l1/rt0  label  初入仙界", main);
            Assert.Contains(W + "quest/lv2/rl1/rt0  label  拜见土地公", main);
            Assert.Contains(W + "quest/lv2/b1  button  接受", main);
            Assert.Contains(W + "quest/lv2/reward/it1/l_num  label  ×100", main);
            string daily = Harness.Window(s[2], "PTa_Task");
            Assert.Contains(Third + "/l1/rt0  label  每日修炼", daily);
            Assert.Contains(W + "quest/lv2/l4  label  1/3", daily);
            Assert.Contains(W + "quest/lv2/b1  button  追踪", daily);
            Assert.Contains(W + "quest/lv2/l4  label  1/3", Harness.Window(s[3], "PTa_Task"));
            string done = Harness.Window(s[4], "PTa_Task");
            Assert.Contains(W + "quest/lv2/l4  label  3/3", done);
            Assert.Contains(W + "quest/lv2/b1  button  提交", done);
            Assert.DoesNotContain("每日修炼", Harness.Window(s[5], "PTa_Task"));
        }

        const string N = "PNP_NPC/Anchor/Window/";
        static readonly string[] Talk = { "click PSB_SkillBar/Anchor/Window/city/it0/b1", "wait 1", "screen" };
        static readonly string[] Ok = { "click " + N + "qi/b_accept", "wait 1" };

        // Main quests through the NPC window: 接引仙童 (a step right of the start) gives 初入仙界,
        // whose goal is met at once; 土地公 (back left) takes it, its story told mid-screen
        // (PGM_GuideMessage), and gives 小试身手, which is not done below level 5: 土地公 then has
        // only his functions; at level 5 (where the new function tip of guideEx tells of the
        // dungeons) he takes it, and then offers nothing more.
        [Fact]
        public void MainQuestsAreAcceptedAndHandedInAtTheirNpcs()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(DungeonTests.InWorld("qst002", "任务二"), new[] { "key RightArrow", "wait 1" }, Talk, Ok,
                new[] { "key LeftArrow", "key LeftArrow", "wait 1" }, Talk, Ok, Talk, Ok, Talk,
                new[] { "click " + N + "b1", "wait 1" }, Chat("/sys level 5"), Talk, Ok, Talk)));
            string first = Harness.Window(s[0], "PNP_NPC");
            Assert.Contains(N + "r_name/rt0  label  接引仙童", first);
            Assert.Contains(N + "qi/rl1/rt0  label  土地公正在寻你，快去拜见他吧。", first);
            Assert.Contains(N + "qi/b_accept  button  接受任务", first);
            Assert.Contains(N + "qi/item/it1/l_num  label  ×100", first);
            string commit = Harness.Window(s[1], "PNP_NPC");
            Assert.Contains(N + "r_name/rt0  label  土地公", commit);
            Assert.Contains(N + "qi/rl1/rt0  label  你就是新来的仙友？老夫等你多时了。", commit);
            Assert.Contains(N + "qi/b_accept  button  完成任务", commit);
            string second = Harness.Window(s[2], "PNP_NPC");
            Assert.Contains(N + "qi/rl1/rt0  label  先去历练一番，到了5级再来找老夫。", second);
            Assert.Contains(N + "qi/b_accept  button  接受任务", second);
            Assert.Contains(N + "qi/item/it1/l_num  label  ×300", second);
            Assert.Contains("rl1/rt0  label  妖气自西而来，土地公托你历练本领，守护一方。", Harness.Window(s[2], "PGM_GuideMessage"));
            string running = Harness.Window(s[3], "PNP_NPC");
            Assert.DoesNotContain(N + "qi/", running);
            Assert.Contains("list_quest/it1  button  购买物品", running);
            string done = Harness.Window(s[4], "PNP_NPC");
            Assert.Contains(N + "qi/rl1/rt0  label  不错，果然进步神速。", done);
            Assert.Contains(N + "qi/b_accept  button  完成任务", done);
            Assert.DoesNotContain(N + "qi/", Harness.Window(s[5], "PNP_NPC"));
            Assert.Null(Harness.Window(s[3], "PNF_NewFunction"));
            Assert.Contains("rl1/rt0  label  新功能开启：副本。", Harness.Window(s[4], "PNF_NewFunction"));
        }

        const string A = "PAw_Award/Anchor/Window/";
        const string Goals = A + "lv3/target/sv/ExUIGrid/ExUIDragPanelContents/mission/";

        // Achievements: the awards window's achievement tab lists the server's achievements,
        // those not reached first by id; below its level an award is not taken (its button is
        // off); at level 5 the tab counts one award, which comes first and is taken: its button
        // gives way and it goes after the one still to reach.
        [Fact]
        public void AchievementIsAwardedOnceItsLevelIsReached()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(DungeonTests.InWorld("ach001", "成就一", "/sys shwin PAw_Award on"),
                new[] { "click " + A + "lv2/sv/ExUIGrid/2it0", "wait 1", "click " + Goals + "it1/b_ok", "wait 1", "screen" },
                Chat("/sys level 5"), new[] { "wait 1", "screen", "click " + Goals + "it1/b_ok", "wait 1", "screen" })));
            string low = Harness.Window(s[0], "PAw_Award");
            Assert.Contains(Goals + "it1/r_title/rt0  label  初露锋芒", low);
            Assert.Contains(Goals + "it1/r_tg/rt0  label  等级达到5级", low);
            Assert.Contains(Goals + "it1/o_ic_1/l1  label  500", low);
            Assert.Contains(Goals + "it1/b_ok  button  领取", low);
            Assert.Contains(Goals + "it2/r_title/rt0  label  小有所成", low);
            Assert.DoesNotContain(A + "lv2/sv/ExUIGrid/2it0/l1", low);
            string reached = Harness.Window(s[1], "PAw_Award");
            Assert.Contains(A + "lv2/sv/ExUIGrid/2it0/l1  label  1", reached);
            Assert.Contains(Goals + "it1/r_title/rt0  label  初露锋芒", reached);
            string taken = Harness.Window(s[2], "PAw_Award");
            Assert.Contains(Goals + "it1/r_title/rt0  label  小有所成", taken);
            Assert.Contains(Goals + "it2/r_title/rt0  label  初露锋芒", taken);
            Assert.DoesNotContain(Goals + "it2/b_ok", taken);
            Assert.DoesNotContain(A + "lv2/sv/ExUIGrid/2it0/l1", taken);
        }
    }
}

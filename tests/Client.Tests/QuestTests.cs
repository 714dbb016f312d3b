using Xunit;
using static Client.Tests.LoginTests;

namespace Client.Tests
{
    public class QuestTests
    {
        const string W = "PTa_Task/Anchor/Window/";
        const string First = W + "quest/lv1/sv/ExUIGrid/ExUIDragPanelContents/lv1/it1";

        static string[] Tab(string tab)
        {
            return new[] { "click " + W + "lv1/" + tab, "wait 1", "click " + First, "wait 1", "screen" };
        }

        // G5: the tracker shows the main quest to accept; the quests window lists it with its goal
        // and reward; the daily quest runs until its level is reached: its button then only
        // tracks it and it stays; at the level it can be handed in, and handed in it is gone.
        [Fact]
        public void QuestsAreTrackedListedAndHandedInWhenDone()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(DungeonTests.InWorld("qst001", "任务一", "/sys shwin PQT_QuestTracking on"),
                new[] { "screen", "click PQT_QuestTracking/Anchor/Window/t_quest", "wait 1" }, Tab("t_zhuxian"), Tab("t_richang"),
                new[] { "click " + W + "quest/lv2/b1", "wait 1" }, Chat("/sys shwin PTa_Task on"), Tab("t_richang"),
                Chat("/sys level 3"), new[] { "screen", "click " + W + "quest/lv2/b1", "wait 1", "screen" })));
            Assert.Contains("PQT_QuestTracking/Anchor/Window/b1  button  前往接受", s[0]);
            string main = Harness.Window(s[1], "PTa_Task");
            Assert.Contains(First + "/l1/rt0  label  初入仙界", main);
            Assert.Contains(W + "quest/lv2/rl1/rt0  label  拜见土地公", main);
            Assert.Contains(W + "quest/lv2/b1  button  接受", main);
            Assert.Contains(W + "quest/lv2/reward/it1/l_num  label  ×100", main);
            string daily = Harness.Window(s[2], "PTa_Task");
            Assert.Contains(First + "/l1/rt0  label  每日修炼", daily);
            Assert.Contains(W + "quest/lv2/l4  label  1/3", daily);
            Assert.Contains(W + "quest/lv2/b1  button  追踪", daily);
            Assert.Contains(W + "quest/lv2/l4  label  1/3", Harness.Window(s[3], "PTa_Task"));
            string done = Harness.Window(s[4], "PTa_Task");
            Assert.Contains(W + "quest/lv2/l4  label  3/3", done);
            Assert.Contains(W + "quest/lv2/b1  button  提交", done);
            Assert.DoesNotContain(First, Harness.Window(s[5], "PTa_Task"));
        }
    }
}

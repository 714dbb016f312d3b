using Xunit;
using static Client.Tests.LoginTests;

namespace Client.Tests
{
    public class RankTests
    {
        const string D = "PAT_Activitydetails/Anchor/Window/";
        const string Row = "PAT_Activity/Anchor/Window/jingcai/athletic/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1/";
        static readonly string[] Join1 = { "click " + D + "lv1/b3", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1", "screen" };

        static string[] InWorld(string account, string name, string line)
        {
            return Join(EnterWorld(account, name), new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" }, Chat(line));
        }

        // The level rank list is made of the shard's characters, highest level first; the
        // window marks the user's own rank.
        [Fact]
        public void LevelRankListsTheCharactersByLevel()
        {
            using Harness h = new Harness().StartServer();
            h.Play(InWorld("rank01", "高手", "/sys level 5"));
            System.IO.Directory.Delete(h.Persistent, true); // another install
            string charts = Harness.Window(h.Play(Join(InWorld("rank02", "新手", "/sys shwin PCh_charts on"), new[] { "wait 1", "screen" })), "PCh_charts");
            const string L = "PCh_charts/sv/ExUIGrid/ExUIDragPanelContents/list_acc/";
            Assert.Contains(L + "it1/rl2/rt0  label  高手", charts);
            Assert.Contains(L + "it1/rl3/rt0  label  5", charts);
            Assert.Contains(L + "it2/rl2/rt0  label  新手", charts);
            Assert.Contains("PCh_charts/l1  label  当前排名：2", charts);
        }

        // The team activity from the server's Activity rows is listed with its times and shown
        // in detail; joining below its open level is refused by the client, a join counts a time
        // on the server (the list shows 1/1), and one more is refused by the server.
        [Fact]
        public void ActivityIsListedDetailedAndJoinedWithinLevelAndTimes()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(InWorld("act001", "活动", "/sys shwin PAT_Activity on"), new[]
            {
                "click PAT_Activity/Anchor/Window/lv1/t_jigcai", "wait 1", "click PAT_Activity/Anchor/Window/jingcai/type/sv/ExUIGrid/3item", "wait 1",
                "click " + Row + "b2", "wait 1", "screen", "click " + D + "lv1/b3", "wait 1", "screen",
            }, Chat("/sys level 20"), Join1, Join1)));
            Assert.Contains(Row + "rl1/rt0  label  0/1", Harness.Window(s[0], "PAT_Activity"));
            string details = Harness.Window(s[0], "PAT_Activitydetails");
            Assert.Contains("lv0/$l4  label  牛儿快跑", details);
            Assert.Contains("lv0/rl3/rt0  label  次数：0/1", details);
            Assert.Contains("lv1/it2/l_name/rt0  label  铜钱", details);
            Assert.Contains("等级达到15级才能参加", Harness.Window(s[1], "PBB_BulletinBoard"));
            Assert.Contains(Row + "rl1/rt0  label  1/1", Harness.Window(s[2], "PAT_Activity"));
            Assert.Contains("今日活动次数已用完", Harness.Window(s[3], "PBB_BulletinBoard"));
        }
    }
}

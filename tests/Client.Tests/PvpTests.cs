using System.Linq;
using System.Threading.Tasks;
using Xunit;
using static Client.Tests.LoginTests;

namespace Client.Tests
{
    public class PvpTests
    {
        const string W = "PAl_Athletics/Anchor/Window/";
        const string Ask = "click " + W + "lv2/b_baoming";

        // G2: the arena shows the user, its score, rank and times; asking for a match turns the
        // button to cancel (已开始匹配); a second character asking too is matched with the first, and
        // when the first cancels (已取消匹配), the second is told 对方拒绝进入 and stays asking (the
        // server puts it back in the queue) until it cancels itself; the rank button shows the PvP
        // rank list.
        [Fact]
        public void MatchIsAskedWithASecondCharacterAndCancelled()
        {
            using Harness h = new Harness().StartServer();
            Task<string> beside = h.PlayBeside(Join(DungeonTests.InWorld("pvp002", "竞技二", "/sys shwin PAl_Athletics on"),
                new[] { "wait 4", Ask, "wait 1", "screen" }, Enumerable.Repeat(new[] { "wait 1", "screen" }, 8).SelectMany(w => w).ToArray(), new[] { Ask, "wait 1", "screen" }));
            string[] s = Screens(h.Play(Join(DungeonTests.InWorld("pvp001", "竞技一", "/sys shwin PAl_Athletics on"),
                new[] { "screen", Ask, "wait 1", "screen", "wait 8", Ask, "wait 1", "screen", "click " + W + "b_paihang", "wait 1", "screen" })));
            string[] b = Screens(beside.Result);
            string first = Harness.Window(s[0], "PAl_Athletics");
            Assert.Contains(W + "lv1/head/l1  label  竞技一", first);
            Assert.Contains(W + "lv1/head/l2  label  Lv.1", first);
            Assert.Contains(W + "lv1/l1  label  0", first);
            Assert.Contains(W + "lv1/rl4/rt0  label  0/", first);
            Assert.Contains(W + "lv2/b_baoming  button  申请匹配", first);
            Assert.Contains(W + "lv2/b_baoming  button  取消匹配", s[1]);
            Assert.Contains("已开始匹配", Harness.Window(s[1], "PBB_BulletinBoard"));
            Assert.Contains(W + "lv2/b_baoming  button  申请匹配", s[2]);
            Assert.Contains("已取消匹配", Harness.Window(s[2], "PBB_BulletinBoard"));
            Assert.Contains(W + "lv2/b_baoming  button  取消匹配", b[0]);
            Assert.Contains(b.Skip(1).Take(8), o => Harness.Window(o, "PBB_BulletinBoard")?.Contains("对方拒绝进入") == true);
            Assert.Contains(W + "lv2/b_baoming  button  取消匹配", b[8]);
            Assert.Contains(W + "lv2/b_baoming  button  申请匹配", b[9]);
            string charts = Harness.Window(s[3], "PCh_charts");
            Assert.Contains("竞技一", charts);
            Assert.Contains("竞技二", charts);
        }
    }
}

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

        // The arena shows the user, its score, rank and times; asking for a match turns the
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
            Assert.DoesNotContain("已取消匹配", Harness.Window(s[0], "PBB_BulletinBoard") ?? "");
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

        // Arena rank: with four characters made before it (two of a second account, then two of
        // its own, all at score 0, the older first), the arena shows the user's rank (5) among its
        // rivals, the four above it (also when its account's first character, at rank 3, opened the
        // arena before it), and its times of the day (0 of the VIP level's 10). Its reward is
        // the rank reward of its place (荣誉 300), taken once (the button goes); closed and reopened
        // after a level up and on the next day it shows the new level and the reward to take again.
        [Fact]
        public void ArenaShowsTheRankPastFourAndItsReward()
        {
            const string R = W + "lv4/group";
            using Harness h = new Harness().StartServer();
            Task<string> beside = h.PlayBeside(Created("pvp012", "竞技乙", "竞技丙"));
            string[] s = Screens(h.Play(Join(new[] { "wait 5" }, Created("pvp011", "竞技丁", "竞技戊", "竞技甲"),
                new[] { "click " + List + "it1", "click PCP_CharSelect/Anchor_right/Window/$b_ok", "wait 2", "click PCh_Chat/Anchor/Window/b1" }, Chat("/sys shwin PAl_Athletics on"),
                new[] { "type PC2_Chat/Anchor/Window/Input/ss1 /sys shwin PAb_About on", "click PC2_Chat/Anchor/Window/lv0/b_send", "click PAb_About/Anchor/Window/about/b4_i", "wait 1",
                "click PLo_Login/Anchor_Login/Window/choose/b2", "click PLo_Login/Anchor_Login/Window/denglu/b3", "wait 2" },
                new[] { "click " + List + "it3", "click PCP_CharSelect/Anchor_right/Window/$b_ok", "wait 3", "click PCh_Chat/Anchor/Window/b1", "wait 1" }, Chat("/sys shwin PAl_Athletics on"),
                new[] { "wait 1", "screen", "click " + W + "lv3/b_reward", "wait 1", "screen", "click " + W + "lv0/b1", "wait 1" },
                Chat("/sys level 8"), Chat("/sys day 1"), Chat("/sys shwin PAl_Athletics on"), new[] { "wait 1", "screen" })));
            beside.Wait();
            string first = Harness.Window(s[0], "PAl_Athletics");
            Assert.Contains(W + "lv1/head/l1  label  竞技甲", first);
            Assert.Contains(W + "lv1/rl1/rt0  label  当前排名：5", first);
            Assert.Contains(W + "lv1/head/l2  label  Lv.1", first);
            Assert.Contains(R + "1/rl1/rt0  label  当前排名：4", first);
            Assert.Contains(R + "1/l_name/rt0  label  竞技戊", first);
            Assert.Contains(R + "4/rl1/rt0  label  当前排名：1", first);
            Assert.Contains(R + "4/l_name/rt0  label  竞技乙", first);
            Assert.DoesNotContain("l_name/rt0  label  竞技甲", first);
            Assert.Contains(W + "lv1/rl4/rt0  label  0/10", first);
            Assert.Contains(W + "lv1/rl2/rt0  label  荣誉", first);
            Assert.Contains(W + "lv1/it0/l_num  label  300", first);
            Assert.DoesNotContain(W + "lv1/it1/l_num", first);
            Assert.Contains("荣誉 x 300", Harness.Window(s[1], "PAT_AwardTips"));
            Assert.DoesNotContain(W + "lv3/b_reward", Harness.Window(s[1], "PAl_Athletics"));
            string again = Harness.Window(s[2], "PAl_Athletics");
            Assert.Contains(W + "lv1/head/l2  label  Lv.8", again);
            Assert.Contains(W + "lv1/rl1/rt0  label  当前排名：5", again);
            Assert.Contains(W + "lv3/b_reward  button", again);
        }

        const string Details = "PAT_Activitydetails/Anchor/Window/lv1/b3";
        const string Rank = "PLC_LuanWuCangQiong/Anchor/Window/lv0/";
        const string Result = "PCC_CangQiongCalculate/Anchor/Window/";

        // The sky fight, the third row of the team activities, joined and confirmed.
        static readonly string[] JoinSkyFight = Join(Chat("/sys shwin PAT_Activity on"), new[]
        {
            "click PAT_Activity/Anchor/Window/lv1/t_jigcai", "wait 1", "click PAT_Activity/Anchor/Window/jingcai/type/sv/ExUIGrid/3item", "wait 1",
            "click PAT_Activity/Anchor/Window/jingcai/athletic/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it3/b2", "wait 1",
            "click " + Details, "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1", "screen",
        });

        // Sky fight: one who joins 苍穹乱斗 waits (报名成功, the button cancels); cancelled and
        // confirmed, it waits no more (参加), and joins again until a second of the shard joins; both
        // are then in its field, each seeing the other as a player: the skill bar's blow (1000 at
        // level 120) kills the other, which counts in the kills in a row (PLZ_LuanWuZhan) and in the
        // kill rank (PLC_LuanWuCangQiong, opened from chat), listing them; when its time is out each
        // gets the result by rank (PCC_CangQiongCalculate: exp 200 for the first, 100 for the second,
        // honour 20 and 10 a kill), and its button leaves the field.
        [Fact]
        public void SkyFightRanksItsFightersAndRewardsThemWhenItsTimeIsOut()
        {
            string[] again = { "click " + Details, "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1", "screen" };
            using Harness h = new Harness().StartServer();
            Task<string> beside = h.PlayBeside(Join(DungeonTests.InWorld("sky002", "苍穹二"), new[] { "wait 11" }, JoinSkyFight, new[] { "wait 15", "screen" }));
            string[] s = Screens(h.Play(Join(DungeonTests.InWorld("sky001", "苍穹一", "/sys shwin PLC_LuanWuCangQiong on", "/sys openfunc 22", "/sys level 120"), JoinSkyFight,
                again, again, new[] { "wait 4", "click PSB_SkillBar/Anchor/Window/dungeon/it0/b1", "wait 1", "screen", "wait 10", "screen", "click " + Result + "lv1/b_enter", "wait 1", "screen" })));
            string[] b = Screens(beside.Result);
            Assert.Contains("报名成功", Harness.Window(s[0], "PBB_BulletinBoard"));
            Assert.Contains(Details + "  button  取消报名", s[0]);
            Assert.DoesNotContain(Rank + "player_self/rl1", Harness.Window(s[0], "PLC_LuanWuCangQiong"));
            Assert.Contains(Details + "  button  参加", s[1]);
            Assert.Contains(Details + "  button  取消报名", s[2]);
            string rank = Harness.Window(s[3], "PLC_LuanWuCangQiong");
            Assert.Contains(Rank + "player_self/rl1/rt0  label  苍穹一", rank);
            Assert.Contains(Rank + "player1/rl1/rt0  label  苍穹一", rank);
            Assert.Contains(Rank + "player1/rl2/rt0  label  1", rank);
            Assert.Contains(Rank + "player2/l1  label  2", rank);
            Assert.Contains(Rank + "player2/rl1/rt0  label  苍穹二", rank);
            Assert.Contains(Rank + "player2/rl2/rt0  label  0", rank);
            Assert.Contains("l1/rt0  label  1", Harness.Window(s[3], "PLZ_LuanWuZhan"));
            Assert.Contains(Details + "  button  参加", s[3]);
            string result = Harness.Window(s[4], "PCC_CangQiongCalculate");
            Assert.Contains(Result + "lv2/player_self/rl5/rt1  label  x200", result);
            Assert.Contains(Result + "lv2/player_self/rl5/rt3  label  x30", result);
            Assert.Contains(Result + "lv2/player2/rl1/rt0  label  苍穹二", result);
            Assert.Contains(Result + "lv2/player2/rl5/rt1  label  x100", result);
            Assert.Null(Harness.Window(s[5], "PCC_CangQiongCalculate"));
            string other = Harness.Window(b[1], "PCC_CangQiongCalculate");
            Assert.Contains(Result + "lv2/player_self/l1  label  2", other);
            Assert.Contains(Result + "lv2/player_self/rl1/rt0  label  苍穹二", other);
        }

        const string News = "PAs_NewServerActivity/Anchor/Window/";
        const string Rows = "/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1/";

        // Rank rewards: the new server's battle rank page shows the user's profession, battle
        // score and rank (its place, once its query has brought the rank list), and its rewards for
        // the first and the first ten places of the shard, both held by the lone character (the tab
        // counts them; taking one is the activities' new server test). The PvP rank page's reward of
        // the first place is taken at a PvP score of 0 (the place that the rank list gives), and its
        // query opens the PvP rank list, after which the page shows the place.
        [Fact]
        public void RankRewardsAreTakenByTheirPlace()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(DungeonTests.InWorld("nsa001", "新服一", "/sys shwin PAs_NewServerActivity on"), new[]
            {
                "click " + News + "item2", "wait 1", "click " + News + "r2/b_query", "wait 1", "screen",
                "click " + News + "item3", "wait 1", "click " + News + "r3" + Rows + "b_ok", "wait 1", "screen", "click " + News + "r3/b_query", "wait 1", "screen",
            })));
            string fight = Harness.Window(s[0], "PAs_NewServerActivity");
            Assert.Contains(News + "item2/prompt/l1  label  2", fight);
            Assert.Contains(News + "item3/prompt/l1  label  1", fight);
            Assert.Contains(News + "r2/l1  label  仙医", fight);
            Assert.Contains(News + "r2/l3  label  1", fight);
            Assert.Contains(News + "r2" + Rows + "l1/rt0  label  开服战力排行第1名", fight);
            Assert.Contains(News + "r2" + Rows + "it1/l_num  label  ×200", fight);
            Assert.Contains(News + "r2" + Rows + "b_ok  button  领取", fight);
            Assert.Contains("PCh_charts/l1  label  当前排名：1", s[0]);
            string pvp = Harness.Window(s[1], "PAs_NewServerActivity");
            Assert.Contains(News + "r3/l2  label  0", pvp);
            Assert.Contains(News + "r3" + Rows + "l1/rt0  label  开服竞技排行第1名", pvp);
            Assert.Contains(News + "r3" + Rows + "s1/l  label  已领取", pvp);
            Assert.Contains("荣誉 x 500", Harness.Window(s[1], "PAT_AwardTips"));
            Assert.DoesNotContain(News + "item3/prompt/l1", pvp);
            string charts = Harness.Window(s[2], "PCh_charts");
            Assert.Contains("list_acc/it1/rl2/rt0  label  新服一", charts);
            Assert.Contains("PCh_charts/l1  label  当前排名：1", charts);
            Assert.Contains(News + "r3/l3  label  1", Harness.Window(s[2], "PAs_NewServerActivity"));
        }
    }
}

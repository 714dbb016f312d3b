using System.Linq;
using System.Threading.Tasks;
using Xunit;
using static Client.Tests.LoginTests;

namespace Client.Tests
{
    /// <summary>The team through the Player, other characters playing beside against the same server.</summary>
    public class TeamTests
    {
        const string F = "PFR_Frinends/Anchor/Window/";
        const string T = "PTM_Team/Anchor/Window/list/";
        const string Rows = T + "sv2/ExUIGrid/";

        internal static readonly string[] OpenChat = { "click PCh_Chat/Anchor/Window/b1", "wait 1" };

        // Characters get their ids in the order they are created: a Player that waits longer creates later.
        internal static string[] After(int seconds, string account, string name)
        {
            return Join(new[] { "wait " + seconds }, EnterWorld(account, name), OpenChat);
        }

        // The friend window's search finds the character of the id; its row's head opens the player
        // menu, whose fourth entry invites to the team.
        internal static string[] Invite(int id)
        {
            return new[]
            {
                "type " + F + "examin/Nameinput " + id, "click " + F + "examin/b_make", "wait 1",
                "click " + F + "examin/sv2/ExUIGrid/it0(Clone)#1/it1/b1", "wait 1",
                "click FM_FunctionMenu/Anchor/Window/b_help/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it4", "wait 1",
            };
        }

        static readonly string[] Accept = { "click PAF_Affirm/Anchor/Window/b2", "wait 1" };

        // The team and its rules: 甲 (id 4) invites itself (refused), then 乙 and 丙, who accept the invitation;
        // the team window shows the three, a fourth invitation (丁) is refused as the team is full;
        // 乙 leaves: its window closes, 甲's shows 甲 and 丙.
        [Fact]
        public void InvitedCharactersJoinAFullTeamRefusesAndOneLeaves()
        {
            using Harness h = new Harness().StartServer();
            Task<string> b = h.PlayBeside(Join(After(0, "tmb01", "队伍乙"), new[] { "wait 30", "screen" }, Accept,
                Chat("/sys shwin PTM_Team on"), new[] { "screen", "wait 20", "click " + T + "b_leave", "wait 1", "screen" }));
            Task<string> c = h.PlayBeside(Join(After(5, "tmc01", "队伍丙"), new[] { "wait 28" }, Accept, new[] { "wait 30" }));
            Task<string> d = h.PlayBeside(Join(After(10, "tmd01", "队伍丁"), new[] { "wait 45", "screen" }));
            string[] a = Screens(h.Play(Join(After(15, "tma01", "队伍甲"), Chat("/sys shwin PFR_Frinends on"), new[] { "click " + F + "lv0/tabs/t_examin" },
                Invite(4), new[] { "screen" }, Invite(1), Invite(2), new[] { "wait 10" }, Invite(3), new[] { "screen" },
                OpenChat, Chat("/sys shwin PTM_Team on"), new[] { "screen", "wait 16", "screen" })));
            string[] s = Screens(b.Result);
            Assert.Contains("rl1/rt0  label  队伍甲邀请你加入队伍", Harness.Window(s[0], "PAF_Affirm"));
            Assert.DoesNotContain("b_disslove", Harness.Window(s[1], "PTM_Team"));
            Assert.Null(Harness.Window(s[2], "PTM_Team"));
            Assert.Contains("不能邀请自己", Harness.Window(a[0], "PBB_BulletinBoard"));
            Assert.Contains("队伍已满", Harness.Window(a[1], "PBB_BulletinBoard"));
            Assert.Null(Harness.Window(Screens(d.Result)[0], "PAF_Affirm"));
            string team = Harness.Window(a[2], "PTM_Team");
            Assert.Contains(T + "b_disslove  button", team);
            Assert.Equal(new[] { "队伍甲", "队伍乙", "队伍丙" }, Names(team));
            Assert.Contains(Rows + "it2/l4  label  仙医", team);
            Assert.Equal(new[] { "队伍甲", "队伍丙" }, Names(Harness.Window(a[3], "PTM_Team")));
            c.Wait();
        }

        // Apply and accept through a name link: 乙 (id 1) invites 甲, who declines, so 乙 leads a team
        // of one; 乙's world line carries its team; 甲, then 丙, click 乙's name in the chat window, and
        // the player menu's team entry applies to that team. 乙's applicants tab lists both; accepting
        // with 甲 ticked and 丙 not puts 甲 alone in the team, 丙 stays an applicant. 甲, in it, applying
        // again is refused.
        [Fact]
        public void AnApplicantFromAChatNameLinkIsAccepted()
        {
            const string Link = "click PC2_Chat/Anchor/Window/sv1/ExUIGrid/duifang(Clone)/l1/rt1";
            const string Apply = "click FM_FunctionMenu/Anchor/Window/b_help/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it4";
            using Harness h = new Harness().StartServer();
            Task<string> b = h.PlayBeside(Join(After(0, "tpb01", "申请乙"), Chat("/sys shwin PFR_Frinends on"), new[] { "click " + F + "lv0/tabs/t_examin", "wait 12" },
                Invite(2), new[] { "wait 3" }, OpenChat, Chat("组队打副本"), new[] { "wait 15" }, Chat("/sys shwin PTM_Team on"),
                new[] { "click PTM_Team/Anchor/Window/lv0/tabs/t_examin", "wait 1", "screen", "click PTM_Team/Anchor/Window/examin/sv2/ExUIGrid/it1/fuxuankuang",
                    "click PTM_Team/Anchor/Window/examin/b_accept", "wait 2", "click PTM_Team/Anchor/Window/lv0/tabs/t_list", "wait 1", "screen",
                    "click PTM_Team/Anchor/Window/lv0/tabs/t_examin", "wait 1", "screen", "wait 25" }));
            Task<string> c = h.PlayBeside(Join(After(13, "tpc01", "申请丙"), new[] { "wait 13", Link, "wait 1", Apply, "wait 30" }));
            string[] a = Screens(h.Play(Join(After(8, "tpa01", "申请甲"), new[] { "wait 8", "click PAF_Affirm/Anchor/Window/b3", "wait 5",
                Link, "wait 1", "screen", Apply, "wait 1", "screen", "wait 25" }, OpenChat, Chat("/sys shwin PTM_Team on"),
                new[] { "screen", Link, "wait 1", Apply, "wait 1", "screen" })));
            string[] s = Screens(b.Result);
            Assert.Contains("it4  button  邀请组队", Harness.Window(a[0], "FM_FunctionMenu"));
            Assert.Contains("已申请入队，请等待队长同意", Harness.Window(a[1], "PBB_BulletinBoard"));
            string applicants = Harness.Window(s[0], "PTM_Team");
            Assert.Contains("lv0/tabs/l1  label  2", applicants);
            Assert.Contains("examin/sv2/ExUIGrid/it1/l1/rt0  label  申请甲", applicants);
            Assert.Contains("examin/sv2/ExUIGrid/it1/l4  label  仙医", applicants);
            Assert.Contains("examin/sv2/ExUIGrid/it2/l1/rt0  label  申请丙", applicants);
            Assert.Equal(new[] { "申请乙", "申请甲" }, Names(Harness.Window(s[1], "PTM_Team")));
            Assert.Contains("lv0/tabs/l1  label  1", Harness.Window(s[1], "PTM_Team"));
            Assert.Equal(new[] { "申请丙" }, Names(Harness.Window(s[2], "PTM_Team")));
            Assert.Equal(new[] { "申请乙", "申请甲" }, Names(Harness.Window(a[2], "PTM_Team")));
            Assert.Contains("你已在队伍中", Harness.Window(a[3], "PBB_BulletinBoard"));
            c.Wait();
        }

        static string[] Names(string window)
        {
            return window.Split('\n').Where(l => l.Contains("/l1/rt0  label  ")).Select(l => l.Substring(l.IndexOf("label  ") + 7).Trim()).ToArray();
        }
    }
}

using System.Threading.Tasks;
using Xunit;
using static Client.Tests.LoginTests;

namespace Client.Tests
{
    /// <summary>The group through the Player, another character playing beside against the same server.</summary>
    public class GroupTests
    {
        const string C = "PCG_CreatGroup/Anchor/Window/";
        const string G = "PGR_Group/Anchor/Window/";

        // Money (GM), the creation window: the name typed, create, the money's confirm window.
        static string[] Create(string name)
        {
            return Join(Chat("/sys money 1 20000"), Chat("/sys shwin PCG_CreatGroup on"),
                new[] { "type " + C + "lv2/Input " + name, "click " + C + "lv1/b1", "wait 1", "screen", "click PAF_Affirm/Anchor/Window/b2", "wait 2" });
        }

        // Boss: the group window's activity page lists the group boss (the sheet's group tab); its
        // details' join opens the boss window with the cost (settings) against the group's capital;
        // the leader's open is refused while the capital falls short; after a donation of 500 it
        // opens (the button turns to enter); entering counts the activity's time.
        [Fact]
        public void TheLeaderOpensTheGroupBossWithTheGroupsCapital()
        {
            const string A = G + "activity/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1/", B = "PGM_GroupBoss/Anchor/Window/";
            const string D = "PGD_GroupDonate/Anchor/Window/lv0/";
            string[] boss = { "click " + G + "lv0/tabs/t_activity", "wait 1", "click " + A + "b2", "wait 1", "screen", "click PAT_Activitydetails/Anchor/Window/lv1/b3", "wait 1", "screen" };
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(TeamTests.After(0, "gbs01", "首领甲"), Create("青云门"), boss, new[] { "click " + B + "lv0/b1", "wait 1", "screen",
                "click " + B + "bquit", "click " + G + "lv0/tabs/t_massage", "wait 1", "click " + G + "massage/b_donate", "wait 1", "type " + D + "Input/ss1 500",
                "click " + D + "b3", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1" }, boss, new[] { "click " + B + "lv0/b1", "wait 1", "screen",
                "click " + B + "lv0/b1", "wait 1", "click " + B + "bquit", "click " + G + "lv0/tabs/t_massage", "click " + G + "lv0/tabs/t_activity", "wait 1", "screen" })));
            Assert.Contains(A + "l1  label  帮会首领", Harness.Window(s[1], "PGR_Group"));
            Assert.Contains(A + "rl1/rt0  label  0/1", Harness.Window(s[1], "PGR_Group"));
            Assert.Contains("lv0/$l4  label  帮会首领", Harness.Window(s[1], "PAT_Activitydetails"));
            string closed = Harness.Window(s[2], "PGM_GroupBoss");
            Assert.Contains(B + "lv0/b1  button  开启", closed);
            Assert.Contains(B + "lv1/rl1/rt0  label  500", closed);
            Assert.Contains(B + "lv1/rl2/rt0  label  0", closed);
            Assert.Contains("帮会资金不足，无法开启首领", Harness.Window(s[3], "PBB_BulletinBoard"));
            Assert.Contains(B + "lv1/rl2/rt0  label  500", Harness.Window(s[5], "PGM_GroupBoss"));
            string open = Harness.Window(s[6], "PGM_GroupBoss");
            Assert.Contains(B + "lv0/b1  button  进入", open);
            Assert.DoesNotContain("lv1/rl1", open);
            Assert.Contains(A + "rl1/rt0  label  1/1", Harness.Window(s[7], "PGR_Group"));
        }

        // 甲 creates 青云门 for 10000 money; the group window opens on its information (甲 leads it,
        // one member of fifty); 甲 changes the notice, donates 500 money (the group's capital and 甲's
        // contribution show it), then the members tab lists 甲 as leader, online; a line on the chat
        // window's group channel comes back to the group, and the group chat window shows it; the
        // setup window sets the honour an applicant needs. 乙, later, is refused the same name.
        [Fact]
        public void AGroupIsCreatedRunAndItsNameRefusedToAnother()
        {
            const string D = "PGD_GroupDonate/Anchor/Window/lv0/", S = "PGS_GroupSetup/Anchor/Window/";
            using Harness h = new Harness().StartServer();
            Task<string> b = h.PlayBeside(Join(TeamTests.After(0, "grb01", "帮会乙"), new[] { "wait 20" }, Create("青云门"), new[] { "screen" }));
            string[] s = Screens(h.Play(Join(TeamTests.After(0, "gra01", "帮会甲"), Create("青云门"), new[]
            {
                "screen", "type " + G + "massage/Input/ss1 每晚八点集合", "click " + G + "massage/b1", "wait 1", "screen",
                "click " + G + "massage/b_donate", "wait 1", "type " + D + "Input/ss1 500", "click " + D + "b3", "wait 1",
                "click PAF_Affirm/Anchor/Window/b2", "wait 1", "screen", "click " + G + "lv0/tabs/t_people", "wait 1", "screen",
            }, TeamTests.OpenChat, new[] { "click PC2_Chat/Anchor/Window/tabs/t_3" }, Chat("帮会集合"), Chat("/sys shwin PGR_GroupChat on"), new[] { "screen" },
                Chat("/sys shwin PGS_GroupSetup on"), new[] { "type " + S + "lv2/Input 300", "click " + S + "lv1/b1", "wait 1", "screen" },
                Chat("/sys shwin PGS_GroupSetup on"), new[] { "screen" })));
            Assert.Contains("rl1/rt0  label  消耗10000", Harness.Window(s[0], "PAF_Affirm"));
            Assert.Contains("帮会创建成功", Harness.Window(s[1], "PBB_BulletinBoard"));
            string info = Harness.Window(s[1], "PGR_Group");
            Assert.Contains(G + "massage/l15  label  青云门", info);
            Assert.Contains(G + "massage/l4  label  帮会甲", info);
            Assert.Contains(G + "massage/l12  label  帮主", info);
            Assert.Contains(G + "massage/l8  label  1/50", info);
            Assert.Contains(G + "massage/l10  label  1", info);
            Assert.Contains("公告修改成功", Harness.Window(s[2], "PBB_BulletinBoard"));
            Assert.Contains(G + "massage/Input/ss1  input  \"每晚八点集合\"", Harness.Window(s[2], "PGR_Group"));
            string donated = Harness.Window(s[3], "PGR_Group");
            Assert.Contains(G + "massage/l9/rt0  label  500", donated);
            Assert.Contains(G + "massage/l13/rt0  label  500/500", donated);
            string members = Harness.Window(s[4], "PGR_Group");
            Assert.Contains("list_acc/it1/l2  label  帮会甲", members);
            Assert.Contains("list_acc/it1/l3  label  帮主", members);
            Assert.Contains("list_acc/it1/l4  label  在线", members);
            Assert.Contains(G + "people/number  label  1/1", members);
            Assert.Contains("ziji(Clone)/rl1/rt0  label  帮会集合", Harness.Window(s[5], "PC2_Chat"));
            string chat = Harness.Window(s[5], "PGR_GroupChat");
            Assert.Contains("PGR_GroupChat/Anchor/Window/l1  label  帮会聊天", chat);
            Assert.Contains("ziji(Clone)/l1/rt1  label  帮会甲", chat);
            Assert.Contains("ziji(Clone)/rl1/rt0  label  帮会集合", chat);
            Assert.Contains("加入条件设置成功", Harness.Window(s[6], "PBB_BulletinBoard"));
            Assert.Contains(S + "lv1/l1  label  300", Harness.Window(s[7], "PGS_GroupSetup"));
            string[] other = Screens(b.Result);
            Assert.Contains("帮会名已存在", Harness.Window(other[1], "PBB_BulletinBoard"));
            Assert.Null(Harness.Window(other[1], "PGR_Group"));
        }
    }
}

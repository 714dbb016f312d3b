using System.Linq;
using Xunit;
using static Client.Tests.LoginTests;

namespace Client.Tests
{
    public class FriendTests
    {
        const string F = "PFR_Frinends/Anchor/Window/";
        const string Row = F + "list/sv1/ExUIGrid/it0(Clone)/";
        const string Menu = "FM_FunctionMenu/Anchor/Window/b_help/sv/ExUIGrid/ExUIDragPanelContents/list_acc/";
        const string L = "PLo_Login/Anchor_Login/Window/denglu/";

        static readonly string[] Open = Join(new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" }, Chat("/sys shwin PFR_Frinends on"));

        static string[] Find(string id)
        {
            return new[] { "type " + F + "examin/Nameinput " + id, "click " + F + "examin/b_make", "wait 1", "screen" };
        }

        // A second account: the login form that remembers the first one leads to the register form.
        static string[] Second(string account, string name)
        {
            return EnterWorld(account, name).SelectMany(c => c.EndsWith("choose/b2") ? new[] { c, "click " + L + "b2" } : new[] { c }).ToArray();
        }

        // C2: 乙 finds 甲 by id and applies; 甲 logs in again, approves, sees 乙 in the list, gives 乙 energy, is refused
        // a chat line to 乙 (offline), then removes 乙.
        [Fact]
        public void AFoundCharacterIsAppliedApprovedAndRemoved()
        {
            using Harness h = new Harness().StartServer();
            h.Play(EnterWorld("fra001", "好友甲"));
            string found = Harness.Window(h.Play(Join(Second("frb001", "好友乙"), Open, new[] { "click " + F + "lv0/tabs/t_examin" }, Find("1"),
                new[] { "click " + F + "examin/sv2/ExUIGrid/it0(Clone)#1/b_accept", "wait 1" })), "PFR_Frinends");
            Assert.Contains("it0(Clone)/l1/rt0  label  好友甲(ID:1)", found);
            Assert.Contains("b_accept  button  申请", found);
            string[] s = Screens(h.Play(Join(new[] { "wait 3", "click PLo_Login/Anchor_Login/Window/choose/b2", "type " + L + "AccountInput/ss2 fra001",
                "type " + L + "PasswdInput/ss2 abc123", "click " + L + "b3", "wait 3", "click PCP_CharSelect/Anchor_right/Window/$b_ok", "wait 3" }, Open, new[]
            {
                "screen", "click " + F + "examin/sv2/ExUIGrid/it0(Clone)#2/b_accept", "wait 1", "click " + F + "lv0/tabs/t_list", "wait 1", "screen",
                "click " + Row + "b_power", "wait 1", "click " + Row + "it1/b1", "wait 1", "click " + Menu + "it2", "wait 1", "type PFC_Chat/Anchor/Window/Input/ss1 你好",
                "click PFC_Chat/Anchor/Window/lv0/b_send", "wait 1", "screen",
                "click " + Row + "it1/b1", "wait 1", "click " + Menu + "it1", "wait 1",
                "click PAF_Affirm/Anchor/Window/b2", "wait 1", "screen",
            })));
            Assert.Contains("好友乙(ID:2)", Harness.Window(s[0], "PFR_Frinends"));
            Assert.Contains("b_accept  button  同意", Harness.Window(s[0], "PFR_Frinends"));
            string list = Harness.Window(s[1], "PFR_Frinends");
            Assert.Contains("list/l3  label  1/50", list);
            Assert.Contains(Row + "l1/rt0  label  好友乙 (ID:2)", list);
            Assert.Contains(Row + "l4  label  仙医", list);
            Assert.Contains(Row + "b_power  button  赠送体力", list);
            Assert.DoesNotContain("b_power", Harness.Window(s[2], "PFR_Frinends"));
            Assert.Contains("与好友乙聊天中", Harness.Window(s[2], "PFC_Chat"));
            Assert.Contains("好友不在线", Harness.Window(s[2], "PBB_BulletinBoard"));
            string removed = Harness.Window(s[3], "PFR_Frinends");
            Assert.Contains("list/l3  label  0/50", removed);
            Assert.DoesNotContain("好友乙", removed);
        }

        // C2 energy: 乙 (id 2) applies to 甲 (id 1), both playing; 甲 approves and gives 乙 energy; 乙's
        // row of 甲 offers to take it, takes it, and 乙's energy window counts one taken of five a day;
        // 甲's counts one given.
        [Fact]
        public void EnergyGivenToAFriendIsTakenAndCounted()
        {
            using Harness h = new Harness().StartServer();
            System.Threading.Tasks.Task<string> b = h.PlayBeside(Join(TeamTests.After(5, "enb01", "体力乙"), Chat("/sys shwin PFR_Frinends on"),
                new[] { "click " + F + "lv0/tabs/t_examin" }, Find("1"), new[] { "click " + F + "examin/sv2/ExUIGrid/it0(Clone)#1/b_accept", "wait 12",
                "click " + F + "lv0/tabs/t_list", "wait 1", "screen", "click " + Row + "b_power", "wait 1", "screen" }, Power));
            string[] a = Screens(h.Play(Join(TeamTests.After(0, "ena01", "体力甲"), Chat("/sys shwin PFR_Frinends on"), new[]
            {
                "wait 12", "click " + F + "lv0/tabs/t_examin", "wait 1", "click " + F + "examin/sv2/ExUIGrid/it0(Clone)#2/b_accept", "wait 1",
                "click " + F + "lv0/tabs/t_list", "wait 1", "click " + Row + "b_power", "wait 1",
            }, Power, new[] { "wait 8" })));
            Assert.Contains("rl2/rt0  label  1/", Harness.Window(a[0], "PPL_PowerList"));
            string[] s = Screens(b.Result);
            Assert.Contains(Row + "l1/rt0  label  体力甲 (ID:1)", Harness.Window(s[1], "PFR_Frinends"));
            Assert.Contains(Row + "b_power  button  领取体力", Harness.Window(s[1], "PFR_Frinends"));
            Assert.Contains(Row + "b_power  button  赠送体力", Harness.Window(s[2], "PFR_Frinends"));
            Assert.Contains("rl1/rt0  label  1/5", Harness.Window(s[3], "PPL_PowerList"));
            Assert.Contains("rl2/rt0  label  0/", Harness.Window(s[3], "PPL_PowerList"));
        }

        static readonly string[] Power = Join(TeamTests.OpenChat, Chat("/sys shwin PPL_PowerList on"), new[] { "screen" });

        // The search takes a number (the client refuses other text) of a character that exists (the server refuses others).
        [Fact]
        public void ASearchForTextOrAnUnknownIdIsRefused()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(EnterWorld("frc001", "好友丙"), Open, new[] { "click " + F + "lv0/tabs/t_examin" }, Find("abc"), Find("99"))));
            Assert.Contains("输入格式不正确", Harness.Window(s[0], "PBB_BulletinBoard"));
            Assert.Contains("查无此人", Harness.Window(s[1], "PBB_BulletinBoard"));
            Assert.DoesNotContain("b_accept", Harness.Window(s[1], "PFR_Frinends"));
        }
    }
}

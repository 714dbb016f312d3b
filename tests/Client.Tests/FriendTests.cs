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

        // 乙 finds 甲 by id and applies; 甲 logs in again, approves, sees 乙 in the list, gives 乙 energy, is refused
        // a chat line to 乙 (offline), then removes 乙; 乙 stays on the recent chats' tab, whose row's menu blacklists 乙
        // (after the confirm window), and the blacklist's tab shows 乙.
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
                "click PAF_Affirm/Anchor/Window/b2", "wait 1", "screen", "click " + F + "lv0/tabs/t_recent", "wait 1", "screen",
                "click " + F + "recent/sv1/ExUIGrid/it0(Clone)/it1/b1", "wait 1", "click " + Menu + "it5", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1",
                "click " + F + "lv0/tabs/t_backlist", "wait 1", "screen",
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
            Assert.Contains(F + "recent/sv1/ExUIGrid/it0(Clone)/l1/rt0  label  好友乙 (ID:2)", Harness.Window(s[4], "PFR_Frinends"));
            Assert.Contains(F + "backlist/sv1/ExUIGrid/it0(Clone)/l1/rt0  label  好友乙 (ID:2)", Harness.Window(s[5], "PFR_Frinends"));
        }

        // Energy: 乙 (id 2) applies to 甲 (id 1), both playing; 甲 approves and gives 乙 energy; 乙's
        // row of 甲 offers to take it, takes it, and 乙's energy window counts one taken of five a day;
        // 甲's counts one given of five (the VIP limit table's GiveEnergyValue).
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
            Assert.Contains("rl2/rt0  label  1/5", Harness.Window(a[0], "PPL_PowerList"));
            string[] s = Screens(b.Result);
            Assert.Contains(Row + "l1/rt0  label  体力甲 (ID:1)", Harness.Window(s[1], "PFR_Frinends"));
            Assert.Contains(Row + "b_power  button  领取体力", Harness.Window(s[1], "PFR_Frinends"));
            Assert.Contains(Row + "b_power  button  赠送体力", Harness.Window(s[2], "PFR_Frinends"));
            Assert.Contains(F + "list/power1/tili1  label  1/5", Harness.Window(s[2], "PFR_Frinends"));
            Assert.Contains("rl1/rt0  label  1/5", Harness.Window(s[3], "PPL_PowerList"));
            Assert.Contains("rl2/rt0  label  0/5", Harness.Window(s[3], "PPL_PowerList"));
        }

        // 甲 (account 1) makes its invite code on the friend window's invite tab, sees it with its
        // expiry and shares it: the share SDK stand-in logs the title and text of the platform config,
        // with the code and the download link; 甲's own code is refused to 甲; the Facebook tab's login,
        // invite, post and like each call the Android plug-in (logged by its stand-in). 乙,
        // beside, is refused an unknown code, takes the gift of 甲's code, and is refused it a second time.
        [Fact]
        public void AnInviteCodeIsMadeSharedAndTakenOnceByAnother()
        {
            const string I = F + "invite/";
            string[] Enter(string code) => new[] { "type " + I + "get/in " + code, "click " + I + "get/b_getaward", "wait 1", "screen" };
            using Harness h = new Harness();
            h.StartServer();
            string config = System.IO.Path.Combine(h.Assets, "StreamingAssets", "DataAndroid", "config.ab", "data", "client_config.json");
            System.IO.File.WriteAllText(config, System.Text.RegularExpressions.Regex.Replace(System.IO.File.ReadAllText(config), @"127\.0\.0\.1:\d+", "127.0.0.1:" + h.HttpPort));
            string[] OpenInvite = Join(Chat("/sys shwin PFR_Frinends on"), new[] { "click " + F + "lv0/tabs/t_invite", "wait 1" });
            System.Threading.Tasks.Task<string> b = h.PlayBeside(Join(TeamTests.After(5, "ivb01", "邀请乙"), new[] { "wait 5" }, OpenInvite,
                Enter("YQ00000009"), Enter("YQ00000001"), Enter("YQ00000001")));
            string[] a = Screens(h.Play(Join(TeamTests.After(0, "iva01", "邀请甲"), OpenInvite, new[] { "screen", "click " + I + "get/b_make", "wait 1", "screen",
                "click " + I + "b_share", "wait 1" }, Enter("YQ00000001"),
                new[] { "click " + F + "lv0/tabs/t_FBinvite", "click " + F + "FBinvite/b1", "click " + F + "FBinvite/b2", "click " + F + "FBinvite/b3", "click " + F + "FBinvite/b4", "wait 8" })));
            string invite = Harness.Window(a[0], "PFR_Frinends");
            Assert.DoesNotContain(I + "get/l1", invite);
            Assert.Contains("it0(Clone)/l1  label  已邀请1人", invite);
            Assert.Contains("it0(Clone)/l2  label  邀请1位好友", invite);
            Assert.Contains(I + "get/l1  label  YQ00000001", Harness.Window(a[1], "PFR_Frinends"));
            Assert.Contains(I + "get/l5  label  " + System.DateTime.Now.AddDays(7).ToString("yyyy-MM-dd"), Harness.Window(a[1], "PFR_Frinends"));
            Assert.Contains("share to UMShareToWechatSession, UMShareToWechatTimeline: 好友邀请 输入我的邀请码YQ00000001，领取邀请礼包。下载：http://x.download.example/dl.php?uid=lk&cid=wx&iid=YQ00000001", h.Log);
            Assert.Contains("不能使用自己的邀请码", Harness.Window(a[2], "PBB_BulletinBoard"));
            Assert.Equal(4, System.Text.RegularExpressions.Regex.Matches(h.Log, @"android: com\.ixlelia\.t3\.tools\.UnityUtil\.StartIntent\(\)").Count);
            string[] s = Screens(b.Result);
            Assert.Contains("邀请码无效", Harness.Window(s[0], "PBB_BulletinBoard"));
            Assert.Contains("邀请礼包领取成功", Harness.Window(s[1], "PBB_BulletinBoard"));
            Assert.Contains("已领取过邀请礼包", Harness.Window(s[2], "PBB_BulletinBoard"));
        }

        // Flowers: 乙 (id 2) applies to 甲, who approves; 甲, with three flowers (GM item), opens the
        // flowers window: its online friend 乙 is listed; the flower slot offers the bag's flowers,
        // two are counted, 乙 is picked and they are given. 乙 is shown who gave how many. Then the flowers window's seek
        // tab finds 乙 by id and the last flower is given to the character found.
        [Fact]
        public void FlowersGivenToAFriendAreShownToIt()
        {
            const string S = "PSF_SendFlowers/Anchor/Window/";
            using Harness h = new Harness().StartServer();
            System.Threading.Tasks.Task<string> b = h.PlayBeside(Join(TeamTests.After(5, "flb01", "鲜花乙"), Chat("/sys shwin PFR_Frinends on"),
                new[] { "click " + F + "lv0/tabs/t_examin" }, Find("1"), new[] { "click " + F + "examin/sv2/ExUIGrid/it0(Clone)#1/b_accept", "wait 12" },
                Enumerable.Repeat(new[] { "screen", "wait 2" }, 10).SelectMany(c => c).ToArray()));
            string[] a = Screens(h.Play(Join(TeamTests.After(0, "fla01", "鲜花甲"), Chat("/sys item xh_001_01.sitem 3"), Chat("/sys shwin PFR_Frinends on"), new[]
            {
                "wait 12", "click " + F + "lv0/tabs/t_examin", "wait 1", "click " + F + "examin/sv2/ExUIGrid/it0(Clone)#2/b_accept", "wait 1",
            }, TeamTests.OpenChat, Chat("/sys shwin PSF_SendFlowers on"), new[]
            {
                "click " + S + "flower/it1/b1", "wait 1", "screen", "click PSI_Sell/Anchor/Window/lv1/sv/ExUIGrid/ExUIDragPanelContents/list/it1/ch_select",
                "click PSI_Sell/Anchor/Window/b2", "wait 1", "click PIN_InputNum/Anchor/Window/lv2/b+", "click PIN_InputNum/Anchor/Window/lv1/b1", "wait 1", "screen",
                "click " + S + "friends/sv/ExUIGrid/it0(Clone)/fuxuankuang", "click " + S + "flower/b_send", "wait 1", "screen",
            }, Chat("/sys shwin PSF_SendFlowers on"), new[]
            {
                "click " + S + "lv0/tabs/t_seek", "type " + S + "seek/Nameinput 2", "click " + S + "seek/b_make", "wait 1", "click " + S + "flower/it1/b1", "wait 1",
                "click PSI_Sell/Anchor/Window/lv1/sv/ExUIGrid/ExUIDragPanelContents/list/it1/ch_select", "click PSI_Sell/Anchor/Window/b2", "wait 1",
                "click PIN_InputNum/Anchor/Window/lv1/b1", "wait 1", "screen", "click " + S + "flower/b_send", "wait 1", "screen", "wait 8",
            })));
            Assert.Contains(S + "friends/sv/ExUIGrid/it0(Clone)/l1/rt0  label  鲜花乙(ID:2)", Harness.Window(a[0], "PSF_SendFlowers"));
            Assert.Contains("list/it1/l_name/rt0  label  鲜花", Harness.Window(a[0], "PSI_Sell"));
            Assert.Contains("list/it1/l_num  label  ×3", Harness.Window(a[0], "PSI_Sell"));
            Assert.Contains(S + "flower/it1/l_num  label  ×2", Harness.Window(a[1], "PSF_SendFlowers"));
            Assert.Contains("你送给鲜花乙2朵鲜花", Harness.Window(a[2], "PBB_BulletinBoard"));
            Assert.Null(Harness.Window(a[2], "PSF_SendFlowers"));
            Assert.Contains(S + "seek/it0/l1/rt0  label  鲜花乙 (ID:2)", Harness.Window(a[3], "PSF_SendFlowers"));
            Assert.Contains("你送给鲜花乙1朵鲜花", Harness.Window(a[4], "PBB_BulletinBoard"));
            Assert.Contains(Screens(b.Result), s => (Harness.Window(s, "PPM_PlayerMessage") ?? "").Contains("rl1/rt0  label  鲜花甲送给你2朵鲜花"));
            Assert.Contains(Screens(b.Result), s => (Harness.Window(s, "PPM_PlayerMessage") ?? "").Contains("rl1/rt0  label  鲜花甲送给你1朵鲜花"));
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

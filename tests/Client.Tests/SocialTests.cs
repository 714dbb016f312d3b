using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Client.Tests
{
    /// <summary>Chat and mail through the Player against the server stand-in.</summary>
    public class SocialTests
    {
        const string C = "PC2_Chat/Anchor/Window/";
        const string M = "PMa_Mail/Anchor/Window/";
        const string Row = M + "lv1/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1/";

        // A new character in the world with the chat window open (from the HUD's chat strip).
        static string[] InChat(string account, params string[][] then)
        {
            return LoginTests.Join(new[] { LoginTests.EnterWorld(account, "社交" + account.Substring(3)), new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" } }.Concat(then).ToArray());
        }

        // A world line with a face from the expression window goes to the server and comes back
        // as the user's own bubble, the face turned into an icon; the HUD strip shows it too. Voice is
        // refused on the world channel; the clear button takes the bubbles away.
        [Fact]
        public void WorldLineWithAFaceComesBackAsOwnBubble()
        {
            using Harness h = new Harness().StartServer();
            string[] s = LoginTests.Screens(h.Play(InChat("soc01", new[]
            {
                "type " + C + "Input/ss1 大家好", "click " + C + "lv0/xiaolian", "wait 1",
                "click PEx_Expression/Anchor/Window/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1",
                "click PEx_Expression/Anchor/Window/bquit", "screen", "click " + C + "lv0/b_send", "wait 1", "screen",
                "click " + C + "b_type", "click " + C + "lv0/qingchu", "screen",
            })));
            Assert.Contains("Input/ss1  input  \"大家好#01#\"", Harness.Window(s[0], "PC2_Chat"));
            string chat = Harness.Window(s[1], "PC2_Chat");
            Assert.Contains("tabs/t_2  sprite  tab_p", chat);
            Assert.Contains("ziji(Clone)/l1/rt1  label  社交01", chat);
            Assert.Contains("ziji(Clone)/rl1/rt0  label  大家好", chat);
            Assert.DoesNotContain("#01#", chat);
            Assert.Contains("rl1/rt2  label  : 大家好", Harness.Window(s[1], "PCh_Chat"));
            Assert.Contains("该频道不能发送语音", Harness.Window(s[2], "PBB_BulletinBoard"));
            Assert.DoesNotContain("ziji(Clone)", Harness.Window(s[2], "PC2_Chat"));
        }

        // The welcome mail of settings.json is listed and read; its attachment goes into the
        // bag; the emptied mail is deleted after the confirm window.
        [Fact]
        public void WelcomeMailIsReadTakenAndDeleted()
        {
            using Harness h = new Harness().StartServer();
            string[] s = LoginTests.Screens(h.Play(InChat("soc02", LoginTests.Chat("/sys shwin PMa_Mail on"), new[]
            {
                "screen", "click " + M + "lv2/b1", "wait 1", "click " + Row + "b1", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1",
            }, LoginTests.Chat("/sys shwin PEQ_Equip on"), new[] { "screen" })));
            string mail = Harness.Window(s[0], "PMa_Mail");
            Assert.Contains(Row + "l3/rt0  label  欢迎来到仙界", mail);
            Assert.Contains(Row + "l1  label  仙界使者", mail);
            Assert.Contains("lv2/rl1/rt0  label  初入仙界，送上宝石一份，请查收附件。", mail);
            Assert.Contains("list_acc/it1/it0/l_name/rt0  label  1级攻击宝石", mail);
            Assert.Contains("list_acc/it1/it0/l_num  label  ×2", mail);
            Assert.Contains("lv1/rl1/rt0  label  0", mail);
            mail = Harness.Window(s[1], "PMa_Mail");
            Assert.DoesNotContain("list_acc/it1", mail);
            Assert.Contains("lv1/rl2/rt0  label  0/100", mail);
            Assert.Contains("l_name/rt0  label  1级攻击宝石", Harness.Window(s[1], "PEQ_Equip"));
        }

        // Horn: 社交04 gets two horns (GM item), opens a horn's tooltip from the bag, whose use
        // button opens the horn window (the item-use config's event): an empty text is not sent (the
        // horns stay two); a text uses one horn and shows at the top as 社交04's line; 社交05, playing
        // beside, gets it in its chat window and HUD strip. Five faces put in the horn window and
        // closed with it leave the next line free to take a face.
        [Fact]
        public void AHornLineReachesEveryoneAndAnEmptyOneIsNotSent()
        {
            const string Bag = "PEQ_Equip/Anchor/Window/lv1/pack/sv1/ExUIGrid/ExUIDragPanelContents/list_quest/it2/";
            const string H = "PHE_HornEnter/Anchor/Window/lv1/";
            using Harness h = new Harness().StartServer();
            string[] Faces(int n) => LoginTests.Join(new[] { "click " + Bag + "b1", "wait 1", "click PTi_Tips/Anchor/Window/it0/button/sv/ExUIGrid/ExUIDragPanelContents/lv1/it1", "wait 1",
                "click " + H + "b1", "wait 1" }, Enumerable.Repeat("click PEx_Expression/Anchor/Window/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1", n).ToArray(),
                new[] { "click PEx_Expression/Anchor/Window/bquit", "wait 1" });
            Task<string> b = h.PlayBeside(InChat("soc05", new[] { "wait 22", "screen" }));
            string[] s = LoginTests.Screens(h.Play(InChat("soc04", LoginTests.Chat("/sys item h_lb_001_01.sitem 2"), LoginTests.Chat("/sys shwin PEQ_Equip on"),
                new[] { "click " + Bag + "b1", "wait 1", "click PTi_Tips/Anchor/Window/it0/button/sv/ExUIGrid/ExUIDragPanelContents/lv1/it1", "wait 1",
                "click " + H + "b2", "wait 1", "screen", "type " + H + "Input/ss1 大家好", "click " + H + "b2", "wait 1", "screen" },
                Faces(5), new[] { "click " + H + "b_close", "wait 1" }, Faces(1), new[] { "screen" })));
            Assert.Contains(Bag + "l_name/rt0  label  小喇叭", s[0]);
            Assert.Contains(Bag + "l_num  label  ×2", s[0]);
            Assert.Contains(H + "b2  button", Harness.Window(s[0], "PHE_HornEnter"));
            Assert.DoesNotContain(Bag + "l_num  label  ×2", s[1]);
            Assert.Null(Harness.Window(s[1], "PHE_HornEnter"));
            string horn = Harness.Window(s[1], "PHo_Horn");
            Assert.Contains("r1/rt0  label  社交04", horn);
            Assert.Contains("r1/rt1  label   ： 大家好", horn);
            string other = LoginTests.Screens(b.Result)[0];
            Assert.Contains("duifang(Clone)/rl1/rt0  label  大家好", Harness.Window(other, "PC2_Chat"));
            Assert.Contains("rl1/rt1  label  社交04", Harness.Window(other, "PCh_Chat"));
            Assert.Contains(H + "Input/ss1  input  \"#01#\"", Harness.Window(s[2], "PHE_HornEnter"));
        }

        // Item link: 社交07 shows a horn from its bag's tooltip (展示), which puts the horn's place in
        // the chat input; the line sent carries the horn as a link (event 42 with the owner and the
        // place); 社交06 clicks it in its chat window and sees the horn's tooltip, without buttons.
        [Fact]
        public void AnItemShownInChatOpensItsTooltipForAnother()
        {
            const string Bag = "PEQ_Equip/Anchor/Window/lv1/pack/sv1/ExUIGrid/ExUIDragPanelContents/list_quest/it2/";
            const string Tip = "PTi_Tips/Anchor/Window/it0/";
            using Harness h = new Harness().StartServer();
            Task<string> b = h.PlayBeside(InChat("soc07", LoginTests.Chat("/sys item h_lb_001_01.sitem 2"), LoginTests.Chat("/sys shwin PEQ_Equip on"),
                new[] { "click " + Bag + "b1", "wait 1", "screen", "click " + C + "bquit", "wait 1", "click " + Tip + "button/sv/ExUIGrid/ExUIDragPanelContents/lv1/it3", "wait 1",
                    "screen", "click " + C + "lv0/b_send", "wait 20" }));
            string[] s = LoginTests.Screens(h.Play(InChat("soc06", new[] { "wait 14", "screen", "click " + C + "sv1/ExUIGrid/duifang(Clone)/rl1/rt0", "wait 2", "screen" })));
            string[] other = LoginTests.Screens(b.Result);
            Assert.Contains(Tip + "button/sv/ExUIGrid/ExUIDragPanelContents/lv1/it3  button  展示", Harness.Window(other[0], "PTi_Tips"));
            Assert.Matches("Input/ss1  input  \"\\$\\d{6}\"", Harness.Window(other[1], "PC2_Chat"));
            Assert.Contains("duifang(Clone)/rl1/rt0  label  【小喇叭】", Harness.Window(s[0], "PC2_Chat"));
            Assert.Null(Harness.Window(s[0], "PTi_Tips"));
            string tip = Harness.Window(s[1], "PTi_Tips");
            Assert.Contains(Tip + "rl1/rt0  label  小喇叭", tip);
            Assert.DoesNotContain("button/sv", tip);
        }

        // Refusals: a second world line within the speaking interval, a line on the team channel
        // with no team, the deletion of a mail that still holds its attachment.
        [Fact]
        public void TooFastNoTeamAndUntakenAttachmentAreRefused()
        {
            using Harness h = new Harness().StartServer();
            string[] s = LoginTests.Screens(h.Play(InChat("soc03", LoginTests.Chat("一"), LoginTests.Chat("二"), new[] { "screen" },
                new[] { "click " + C + "tabs/t_4" }, LoginTests.Chat("三"), new[] { "screen" },
                new[] { "click " + C + "tabs/t_2" }, LoginTests.Chat("/sys shwin PMa_Mail on"), new[] { "click " + Row + "b1", "wait 1", "screen" })));
            Assert.Contains("发言太快了，请稍后再说", Harness.Window(s[0], "PBB_BulletinBoard"));
            Assert.Single(Harness.Window(s[0], "PC2_Chat").Split('\n').Where(l => l.Contains("ziji(Clone)/rl1/rt0")));
            Assert.Contains("你还没有加入队伍", Harness.Window(s[1], "PBB_BulletinBoard"));
            Assert.DoesNotContain("ziji(Clone)", Harness.Window(s[1], "PC2_Chat"));
            Assert.Contains("请先领取附件", Harness.Window(s[2], "PBB_BulletinBoard"));
            Assert.Contains(Row + "l3/rt0  label  欢迎来到仙界", Harness.Window(s[2], "PMa_Mail"));
        }
    }
}

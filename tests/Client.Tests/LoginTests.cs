using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace Client.Tests
{
    public class LoginTests
    {
        const string W = "PLo_Login/Anchor_Login/Window/";
        const string Create = "PCP_CharCreate/Anchor_right/Window/";
        const string Name = "PCP_CharCreate/Anchor/Window/lv_name/";
        internal const string List = "PCP_CharSelect/Anchor_right/Window/sv/ExUIGrid/ExUIDragPanelContents/list_acc/";

        // Quick register (a guest passport) with the account and passwords typed over it.
        static string[] Register(string account, string password, string again)
        {
            return new[]
            {
                "wait 3", "click " + W + "choose/b2", "wait 1",
                "type " + W + "zhuce/AccountInput/ss2 " + account,
                "type " + W + "zhuce/PasswdInput/ss2 " + password,
                "type " + W + "zhuce/PasswdInput1/ss2 " + again,
                "click " + W + "zhuce/b1", "wait 1",
            };
        }

        static readonly string[] Login = { "click " + W + "denglu/b3", "wait 3" };

        // Role XianYi, male, then the name page.
        internal static readonly string[] ChooseXianYi = { "click " + Create + "lv1/zhiye/t_xy", "click " + Create + "lv1/lv1/b_boy", "click " + Create + "lv1/$b_ok" };

        internal static string[] Named(string name)
        {
            return new[] { "type " + Name + "Nameinput/ss1 " + name, "click " + Create + "lv_name/$b_enter", "wait 2" };
        }

        internal static string[] Screens(string output)
        {
            return output.Split("> screen").Skip(1).Select(s => "> screen" + s).ToArray();
        }

        internal static string[] Join(params string[][] parts)
        {
            return parts.SelectMany(p => p).ToArray();
        }

        // A new account's new XianYi named name enters the world.
        internal static string[] EnterWorld(string account, string name)
        {
            return Join(Created(account, name), new[] { "click PCP_CharSelect/Anchor_right/Window/$b_ok", "wait 3" });
        }

        // A new account with a new XianYi of each name, made in turn (each after the first from the
        // character list's next slot); the character list is then shown.
        internal static string[] Created(string account, params string[] names)
        {
            return Join(Register(account, "abc123", "abc123"), Login,
                Join(names.Select((n, i) => Join(i == 0 ? new string[0] : new[] { "click " + List + "it" + (i + 1), "wait 1" }, ChooseXianYi, Named(n))).ToArray()));
        }

        // A line typed in the chat window (opened from the HUD's chat strip) and sent.
        internal static string[] Chat(string line)
        {
            return new[] { "type PC2_Chat/Anchor/Window/Input/ss1 " + line, "click PC2_Chat/Anchor/Window/lv0/b_send", "wait 1" };
        }

        // Registering fills the login form with the new account and its password.
        [Fact]
        public void RegisterFillsTheLoginForm()
        {
            using Harness h = new Harness().StartServer();
            string login = Harness.Window(h.Play(Join(Register("alice01", "abc123", "abc123"), new[] { "screen" })), "PLo_Login");
            Assert.Contains("denglu/AccountInput/ss2  input  \"alice01\"", login);
            Assert.Contains("denglu/PasswdInput/ss2  input  \"abc123\"", login);
        }

        // Refused: two passwords that differ are not registered; a wrong password does not log in.
        [Fact]
        public void DifferentPasswordsAndAWrongPasswordAreRefused()
        {
            using Harness h = new Harness().StartServer();
            string[] screens = Screens(h.Play(Join(
                Register("bob001", "abc123", "abc124"), new[] { "screen" },
                new[] { "type " + W + "zhuce/PasswdInput1/ss2 abc123", "click " + W + "zhuce/b1", "wait 1" },
                new[] { "type " + W + "denglu/PasswdInput/ss2 abc999", "click " + W + "denglu/b3", "wait 1", "screen" })));
            Assert.Contains("两次输入的密码不一致", Harness.Window(screens[0], "PBB_BulletinBoard"));
            Assert.Contains("zhuce/b1", Harness.Window(screens[0], "PLo_Login"));
            Assert.Contains("密码错误", Harness.Window(screens[1], "PBB_BulletinBoard"));
            Assert.Null(Harness.Window(screens[1], "PCP_CharCreate"));
        }

        // With the operator's switches on: a new account is asked for its identity
        // (PIC_IDCard), and the real name and id card go with the register; a login during
        // maintenance shows the service bulletin (PSB_ServiceBulletins) with the login tips page's
        // text and goes no further.
        [Fact]
        public void IdentityCheckAtRegisterAndBulletinInMaintenance()
        {
            using Harness h = new Harness().StartServer();
            using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
                Assert.Equal("1", http.GetStringAsync("http://127.0.0.1:" + h.HttpPort + "/service?idcheck=1&maintenance=1&bulletin=" + Uri.EscapeDataString("服务器维护中")).Result);
            const string I = "PIC_IDCard/Anchor/Window/";
            string[] screens = Screens(h.Play(Join(Register("idc001", "abc123", "abc123"), new[] { "screen",
                "type " + I + "NameInput/ss2 张三", "type " + I + "IDInput/ss2 110101199001011234", "click " + I + "b1", "wait 2", "screen" },
                Login, new[] { "screen", "click PSB_ServiceBulletins/Anchor/Window/b1", "wait 1", "screen" })));
            Assert.NotNull(Harness.Window(screens[0], "PIC_IDCard"));
            Assert.Contains("denglu/AccountInput/ss2  input  \"idc001\"", Harness.Window(screens[1], "PLo_Login"));
            Assert.Null(Harness.Window(screens[1], "PIC_IDCard"));
            Assert.Contains("l1  label  服务器维护中", Harness.Window(screens[2], "PSB_ServiceBulletins"));
            Assert.Null(Harness.Window(screens[2], "PCP_CharCreate"));
            Assert.Null(Harness.Window(screens[3], "PSB_ServiceBulletins"));
            Assert.NotNull(Harness.Window(screens[3], "PLo_Login"));
        }

        // A login reaches the game server; the password is kept DES-encoded and fills the form
        // of quick login after a restart.
        [Fact]
        public void LoginRemembersTheEncodedPassword()
        {
            using Harness h = new Harness().StartServer();
            Assert.NotNull(Harness.Window(h.Play(Join(Register("carol01", "abc123", "abc123"), Login, new[] { "screen" })), "PCP_CharCreate"));
            string kept = Regex.Match(File.ReadAllText(Path.Combine(h.Persistent, "PlayerPrefs.txt")), @"T3\.PWD\t(\S+)").Groups[1].Value;
            Assert.NotEqual("abc123", kept);
            Assert.Equal("abc123", DES.DecryptDES(kept));

            string login = Harness.Window(h.Play("wait 3", "click " + W + "choose/b2", "screen"), "PLo_Login");
            Assert.Contains("denglu/AccountInput/ss2  input  \"carol01\"", login);
            Assert.Contains("denglu/PasswdInput/ss2  input  \"abc123\"", login);
        }

        // The characters are those of the server chosen in the list.
        [Fact]
        public void TheChosenServerHasItsOwnCharacters()
        {
            using Harness h = new Harness().StartServer();
            h.Play(Join(Register("dave01", "abc123", "abc123"), Login, ChooseXianYi, Named("大卫")));
            string[] screens = Screens(h.Play("wait 3", "click " + W + "choose/b1", "click PZo_Zone/Anchor/Window/servers/srv(Clone)",
                "click " + W + "choose/b2", "click " + W + "denglu/b3", "wait 3", "screen"));
            Assert.NotNull(Harness.Window(screens[0], "PCP_CharCreate"));
            Assert.Null(Harness.Window(screens[0], "PCP_CharSelect"));
        }

        // Role, sex and the server's random name make a character, which the list shows.
        [Fact]
        public void CreatedCharacterAppearsInTheList()
        {
            using Harness h = new Harness().StartServer();
            string[] screens = Screens(h.Play(Join(Register("erin01", "abc123", "abc123"), Login, ChooseXianYi,
                new[] { "click " + Name + "brd", "wait 1", "screen", "click " + Create + "lv_name/$b_enter", "wait 2", "screen" })));
            string name = Regex.Match(Harness.Window(screens[0], "PCP_CharCreate"), "Nameinput/ss1  input  \"(.+)\"").Groups[1].Value;
            Assert.NotEmpty(name);
            string list = Harness.Window(screens[1], "PCP_CharSelect");
            Assert.Contains("it1/nomal/$rcname/rt0  label  " + name, list);
            Assert.Contains("it1/nomal/$rczhiye/rt0  label  仙医", list);
            Assert.Contains("it1/nomal/$rclevel/rt0  label  等级: 1", list);
        }

        // Refused: an empty name is not sent; a name that another character has is refused by
        // the server.
        [Fact]
        public void EmptyAndTakenNamesAreRefused()
        {
            using Harness h = new Harness().StartServer();
            string[] screens = Screens(h.Play(Join(Register("fred01", "abc123", "abc123"), Login, ChooseXianYi, Named("重名"),
                new[] { "click " + List + "it2", "wait 1" }, ChooseXianYi,
                new[] { "type " + Name + "Nameinput/ss1 ", "click " + Create + "lv_name/$b_enter", "wait 2", "screen", "wait 1" },
                Named("重名"), new[] { "screen" })));
            Assert.NotNull(Harness.Window(screens[0], "PCP_CharCreate"));
            Assert.Null(Harness.Window(screens[0], "PCP_CharSelect"));
            Assert.Contains("该名字已被使用", Harness.Window(screens[1], "PBB_BulletinBoard"));
            Assert.NotNull(Harness.Window(screens[1], "PCP_CharCreate"));
        }

        // The selected character enters the world (the scene loads, the main game state starts);
        // after a restart the remembered account logs in and finds it in the list.
        [Fact]
        public void SelectedCharacterEntersTheWorldAndIsThereAfterARestart()
        {
            using Harness h = new Harness().StartServer();
            string world = h.Play(Join(Register("gina01", "abc123", "abc123"), Login, ChooseXianYi, Named("吉娜"),
                new[] { "click PCP_CharSelect/Anchor_right/Window/$b_ok", "wait 3", "screen" }));
            Assert.Null(Harness.Window(world, "PCP_CharSelect"));
            Assert.Null(Harness.Window(world, "PLo_Login"));
            Assert.DoesNotContain("MainGame Init", h.Log);
            Assert.DoesNotContain("Exception", h.Log);

            string list = Harness.Window(h.Play("wait 3", "click " + W + "choose/b2", "click " + W + "denglu/b3", "wait 3", "screen"), "PCP_CharSelect");
            Assert.Contains("it1/nomal/$rcname/rt0  label  吉娜", list);
        }

        // Female FeiYu chosen in the change job window, and confirmed.
        static readonly string[] ChangeJob = { "click PCJ_ChangeJob/Anchor/Window/lv4/b2", "click PCJ_ChangeJob/Anchor/Window/lv0/b1", "wait 0.5",
            "click PCM_ChangeJobMessage/Anchor/Window/b1", "wait 0.5" };

        // The server's announcements scroll by in PGI_GMInformation when the character enters;
        // from the HUD's chat, the server's GM command "line" opens the line window on the lines it
        // has, and the line chosen there is the ticked one when `shwin` opens it again; an
        // activation code is taken once; a change of job is refused without its card, and with the card
        // (GM item) the character is the new role when the user, taken back to login, logs in again.
        [Fact]
        public void AnnouncementsLineActivationCodeAndChangeJobFromTheWorld()
        {
            using Harness h = new Harness().StartServer();
            string config = Path.Combine(h.Assets, "StreamingAssets", "DataAndroid", "config.ab", "data", "client_config.json");
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), @"127\.0\.0\.1:\d+", "127.0.0.1:" + h.HttpPort));
            string text = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")))
                .RootElement.GetProperty("announcements")[0].GetString();
            const string B = "PBa_branch/Anchor/Window/";
            string[] screens = Screens(h.Play(Join(EnterWorld("hank01", "汉克"), new[] { "screen", "click PCh_Chat/Anchor/Window/b1" },
                Chat("/sys line"), new[] { "screen", "click " + B + "lv2/sv1/ExUIGrid/fenxian(Clone)#2/Background", "click " + B + "lv1/b1", "wait 1" },
                Chat("/sys shwin PBa_branch on"), new[] { "screen", "click " + B + "lv1/b2" },
                Chat("/sys shwin PAC_ActivationCode on"), new[] { "type PAC_ActivationCode/Nameinput/ss1 XYJ2015A", "click PAC_ActivationCode/b_make", "wait 1", "screen",
                    "click PAC_ActivationCode/b_make", "wait 1", "screen" },
                Chat("/sys shwin PCJ_ChangeJob on"), ChangeJob, new[] { "screen" }, Chat("/sys item g_zz_001.sitem 1"),
                Chat("/sys shwin PCJ_ChangeJob on"), ChangeJob, new[] { "wait 3", "click " + W + "choose/b2" }, Login, new[] { "screen" })));
            Assert.Contains("rl1/rt0  label  " + text, Harness.Window(screens[0], "PGI_GMInformation"));
            Assert.Matches(@"\[x\] \n[^\n]*label  1线\n[^\n]*\[ \] \n[^\n]*label  2线\n[^\n]*\[ \] \n[^\n]*label  3线", Harness.Window(screens[1], "PBa_branch"));
            Assert.Matches(@"\[x\] \n[^\n]*label  2线", Harness.Window(screens[2], "PBa_branch"));
            Assert.Contains("激活成功", Harness.Window(screens[3], "PBB_BulletinBoard"));
            Assert.Contains("该激活码已使用过", Harness.Window(screens[4], "PBB_BulletinBoard"));
            Assert.Contains("缺少转职道具", Harness.Window(screens[5], "PBB_BulletinBoard"));
            Assert.Contains("it1/nomal/$rczhiye/rt0  label  飞羽", Harness.Window(screens[6], "PCP_CharSelect"));
        }
    }
}

using System.IO;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Client.Tests
{
    public class StartTests
    {
        // The data list check, config, language and sheet loads end in the login window with
        // the client and resource versions of the install's static config.
        [Fact]
        public void StartShowsTheLoginWindowWithTheVersions()
        {
            using Harness h = new Harness().StartServer();
            File.WriteAllText(Path.Combine(h.Assets, "Resources", "static_config.json"), "{\"Client\":\"1.2.3.4\",\"Resource\":\"5.6.7.8\"}");
            string login = Harness.Window(h.Play("wait 5", "screen"), "PLo_Login");
            Assert.NotNull(login);
            Assert.Contains("V1.2.3.4", login);
            Assert.Contains("V5.6.7.8", login);
            Assert.DoesNotContain("Exception", h.Log);
        }

        // The update service makes this version current, with the bundle (DataAndroid/x.ab) from
        // this folder when one is given.
        static void Publish(Harness h, int version, string bundle = null, string from = null)
        {
            using HttpClient http = new HttpClient();
            string url = "http://127.0.0.1:" + h.HttpPort + "/data/publish?version=" + version;
            if (bundle != null) url += "&bundle=" + bundle + "&from=" + System.Uri.EscapeDataString(from);
            Assert.Equal(version.ToString(), http.GetStringAsync(url).Result);
        }

        // The update: the service's data version has a newer string file. At the start the
        // client fetches the data list, downloads that one file into local storage, reads it (the
        // refusal of two passwords shows its new text) and shows the new resource version; at the
        // next start the version is current and nothing is fetched. A later version that lists the
        // same file again downloads nothing, since the file is in the local file list.
        [Fact]
        public void TheUpdateDownloadsTheNewerFileOnce()
        {
            using Harness h = new Harness().StartServer();
            string newer = Path.Combine(h.Persistent, "..", "newer", "lang_cn.ab");
            Directory.CreateDirectory(Path.Combine(newer, "data"));
            foreach (string f in Directory.GetFiles(Path.Combine(h.Assets, "StreamingAssets", "DataAndroid", "lang_cn.ab"), "*", SearchOption.AllDirectories))
                File.Copy(f, Path.Combine(newer, Path.GetRelativePath(Path.Combine(h.Assets, "StreamingAssets", "DataAndroid", "lang_cn.ab"), f)));
            string strings = Path.Combine(newer, "data", "string_cache_ex_cn.xml");
            File.WriteAllText(strings, File.ReadAllText(strings).Replace("两次输入的密码不一致", "两次输入的密码不同"));
            Publish(h, 10000001, "DataAndroid/lang_cn.ab", newer);
            const string W = "PLo_Login/Anchor_Login/Window/";
            string[] mismatch = { "wait 5", "click " + W + "choose/b2", "wait 1", "type " + W + "zhuce/AccountInput/ss2 upd001",
                "type " + W + "zhuce/PasswdInput/ss2 abc123", "type " + W + "zhuce/PasswdInput1/ss2 abc124", "click " + W + "zhuce/b1", "wait 1", "screen" };

            string first = h.Play(mismatch);
            Assert.Contains("Begin Download Diff Resouce,  count 1", h.Log);
            Assert.Contains("l2  label  资源版本: V1.0.0.1", Harness.Window(first, "PLo_Login"));
            Assert.Contains("rl1/rt0  label  两次输入的密码不同", Harness.Window(first, "PBB_BulletinBoard"));
            Assert.Equal(new[] { "lang_cn.ab" }, Directory.GetFiles(Path.Combine(h.Persistent, "DataAndroid"), "*.ab").Select(Path.GetFileName));

            string second = h.Play(mismatch);
            Assert.DoesNotContain("LoadFileListFromServer", h.Log);
            Assert.Contains("l2  label  资源版本: V1.0.0.1", Harness.Window(second, "PLo_Login"));
            Assert.Contains("rl1/rt0  label  两次输入的密码不同", Harness.Window(second, "PBB_BulletinBoard"));

            Publish(h, 10000003, "DataAndroid/lang_cn.ab", newer);
            Assert.Contains("l2  label  资源版本: V1.0.0.3", Harness.Window(h.Play("wait 5", "screen"), "PLo_Login"));
            Assert.Contains("Begin Download Diff Resouce,  count 0", h.Log);
        }

        // An update with nothing newer: the service's new data version lists only the files
        // that the package has; the client fetches the list, downloads nothing, keeps reading its
        // own data and takes the new version. (A service without a data list, as in the test
        // above this one, leaves the client on its local data and version.)
        [Fact]
        public void AnUpdateWithNothingNewerDownloadsNothing()
        {
            using Harness h = new Harness().StartServer();
            Publish(h, 10000002);
            string login = Harness.Window(h.Play("wait 5", "screen"), "PLo_Login");
            Assert.Contains("Begin Download Diff Resouce,  count 0", h.Log);
            Assert.Contains("l2  label  资源版本: V1.0.0.2", login);
            Assert.Empty(Directory.GetFiles(Path.Combine(h.Persistent, "DataAndroid"), "*.ab"));
        }

        // A config file that does not parse shows the localised load error in the affirm window.
        [Fact]
        public void ABadConfigShowsTheLoadError()
        {
            using Harness h = new Harness().StartServer();
            string mask = Path.Combine(h.Assets, "StreamingAssets", "DataAndroid", "config.ab", "data", "mask_conf.xml");
            File.WriteAllText(mask, "<Panels>");
            string affirm = Harness.Window(h.Play("wait 5", "screen"), "PAF_Affirm");
            Assert.NotNull(affirm);
            Assert.Contains("加载失败：mask_config", affirm);
        }

        // In the world (the waiting window closed, the HUD shown), lines typed in the chat that
        // the HUD's chat strip opens are GM commands when they start with "/sys": shwin (local)
        // shows a window; level goes to the server, whose answer shows in the player head, or its
        // refusal in the bulletin board. A line without "/sys" runs nothing.
        [Fact]
        public void GmCommandsTypedInChatRunLocallyOrOnTheServer()
        {
            using Harness h = new Harness().StartServer();
            string[] screens = LoginTests.Screens(h.Play(LoginTests.Join(LoginTests.EnterWorld("ivan01", "伊万"),
                new[] { "screen", "click PCh_Chat/Anchor/Window/b1" }, LoginTests.Chat("/sys shwin PRe_Rename on"),
                LoginTests.Chat("shwin PRe_Rename off"), LoginTests.Chat("/sys level 12"), LoginTests.Chat("/sys level abc"), new[] { "screen" })));
            Assert.Null(Harness.Window(screens[0], "PLd_Loading"));
            Assert.Contains("l3  label  1级", Harness.Window(screens[0], "PPH_PlayerHead"));
            Assert.NotNull(Harness.Window(screens[0], "MainWindow"));
            Assert.NotNull(Harness.Window(screens[1], "PRe_Rename"));
            Assert.Contains("l3  label  12级", Harness.Window(screens[1], "PPH_PlayerHead"));
            Assert.Contains("GM命令无法执行：setLevel abc", Harness.Window(screens[1], "PBB_BulletinBoard"));
        }
    }
}

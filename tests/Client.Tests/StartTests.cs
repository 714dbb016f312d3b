using System.IO;
using Xunit;

namespace Client.Tests
{
    public class StartTests
    {
        // S1: the data list check, config, language and sheet loads end in the login window with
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

        // S2: a config file that does not parse shows the localised load error in the affirm window.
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

        // S4: in the world (the waiting window closed, the HUD shown), lines typed in the chat that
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

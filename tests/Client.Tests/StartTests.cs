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
    }
}

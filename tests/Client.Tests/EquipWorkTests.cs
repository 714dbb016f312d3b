using System.Linq;
using Xunit;

namespace Client.Tests
{
    /// <summary>The items part's equipment work (I3) and gems (I4), through the Player against the server stand-in.</summary>
    public class EquipWorkTests
    {
        const string Pick = "PSI_Sell/Anchor/Window/lv1/sv/ExUIGrid/ExUIDragPanelContents/list/";

        // A new character of the role tab t_xx (t_ws WuSheng...) in the world, GM lines typed in chat, then the commands.
        internal static string[] Play(Harness h, string account, string role, string[] gm, params string[] commands)
        {
            return LoginTests.Screens(h.Play(LoginTests.Join(LoginTests.EnterWorld(account, "工" + account.Substring(4)).Select(c => c.Replace("t_xy", role)).ToArray(),
                new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" }, LoginTests.Join(gm.Select(LoginTests.Chat).ToArray()), commands)));
        }

        // I3 strengthen: PEP_EquipPolish's first tab opens PES_EquipStrengthen; the worn sword chosen in
        // PSI_Sell shows its soul balls and the first one's costs (10 lingqi, 100 money). Strengthening it
        // fills it (+5%) and offers the second at 200 money; with the 50 money left that one is refused
        // and nothing changes.
        [Fact]
        public void StrengthenFillsTheSoulBallsWhileTheMoneyLasts()
        {
            const string W = "PES_EquipStrengthen/Anchor/Window/zl/";
            using Harness h = new Harness().StartServer();
            string[] s = Play(h, "work01", "t_ws", new[] { "/sys money 1 150", "/sys lingqi 100", "/sys shwin PEP_EquipPolish on" },
                "click PEP_EquipPolish/Anchor/Window/process/t_equippolish", "wait 1", "click " + W + "zl/in/it1/b1", "wait 1",
                "click " + Pick + "it1/ch_select", "click PSI_Sell/Anchor/Window/b2", "wait 1", "screen",
                "click " + W + "zl/in/b_zhuling", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1", "screen",
                "click " + W + "zl/in/b_zhuling", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 1", "screen");
            Assert.Contains(W + "sv/ExUIGrid/it0/1  button  5%", s[0]);
            Assert.Contains(W + "zl/in/it1/l_name/rt0  label  青锋剑", s[0]);
            Assert.Contains(W + "zl/in/l3/rt0  label  10\n  " + W + "zl/in/rl6/rt0  label  100\n  " + W + "zl/in/rl1/rt0  label  +0%", s[0]);
            Assert.Contains("铸灵成功", s[1]);
            Assert.Contains(W + "sv/ExUIGrid/it0/2  button  8%", s[1]);
            Assert.Contains(W + "zl/in/rl6/rt0  label  200\n  " + W + "zl/in/rl1/rt0  label  +5%", s[1]);
            Assert.Contains(W + "zl/in/rl6/rt0  label  200\n  " + W + "zl/in/rl1/rt0  label  +5%", s[2]);
            Assert.DoesNotContain(W + "sv/ExUIGrid/it0/3  button  12%", s[2]);
        }
    }
}

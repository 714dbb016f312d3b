using Xunit;
using static Client.Tests.LoginTests;

namespace Client.Tests
{
    /// <summary>The HUD's notices: target complete, the state tips, the focus box, the gifts shown, the new guide.</summary>
    public class TipTests
    {
        // U2 target complete: a level that reaches no quest's goal shows nothing; level 3 reaches
        // the daily quest's goal, and the server's QUESTMSG message shows PTC_TargetComplete, whose
        // tweens close it again.
        [Fact]
        public void TargetCompleteShowsWhenAQuestGoalIsReached()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(DungeonTests.InWorld("tgt001", "目标", "/sys level 2"), new[] { "screen" },
                new[] { "type PC2_Chat/Anchor/Window/Input/ss1 /sys level 3", "click PC2_Chat/Anchor/Window/lv0/b_send", "wait 0.5", "screen", "wait 2", "screen" })));
            Assert.Null(Harness.Window(s[0], "PTC_TargetComplete"));
            Assert.NotNull(Harness.Window(s[1], "PTC_TargetComplete"));
            Assert.Null(Harness.Window(s[2], "PTC_TargetComplete"));
        }

        // U2 state tips with G3: joining the world boss starts its fight, which the HUD's state
        // tips (PHP_HudPromopt) show; the tip opens the boss's details. The boss felled, the fight
        // is over and the tip is gone.
        [Fact]
        public void WorldBossFightShowsAStateTipUntilItFalls()
        {
            using Harness h = new Harness().StartServer();
            const string Tip = "PHP_HudPromopt/Anchor/Window/b1", Details = "PAT_Activitydetails/Anchor/Window/";
            const string Attack = "click PSB_SkillBar/Anchor/Window/dungeon/it0/b1";
            string[] s = Screens(h.Play(Join(DungeonTests.InWorld("tip001", "状态", "/sys openfunc 22", "/sys level 30"), new[] { "screen" },
                Chat("/sys shwin PWD_WorldDungeon on"), new[]
                {
                    "wait 1", "click PWD_WorldDungeon/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it2/b2", "wait 1", "click " + Details + "lv1/b3", "wait 3",
                    "click " + Details + "lv0/bquit", "wait 0.5", "screen", "click " + Tip, "wait 1", "screen", "click " + Details + "lv0/bquit",
                    Attack, "wait 1.3", Attack, "wait 1.3", "click PAE_WorldbossCalculate/Anchor/Window/lv1/b_enter", "wait 3", "screen",
                })));
            Assert.DoesNotContain(Tip, Harness.Window(s[0], "PHP_HudPromopt"));
            Assert.Contains(Tip + "  button  活动进行中", Harness.Window(s[1], "PHP_HudPromopt"));
            Assert.Null(Harness.Window(s[1], "PAT_Activitydetails"));
            Assert.Contains(Details + "lv0/$l4  label  世界首领", Harness.Window(s[2], "PAT_Activitydetails"));
            Assert.Null(Harness.Window(s[3], "PAE_WorldbossCalculate"));
            Assert.DoesNotContain(Tip, Harness.Window(s[3], "PHP_HudPromopt"));
        }
    }
}

using Xunit;
using static Client.Tests.LoginTests;

namespace Client.Tests
{
    /// <summary>The HUD's notices: target complete, the state tips, the focus box, the gifts shown, the new guide.</summary>
    public class TipTests
    {
        // Target complete: a level that reaches no quest's goal shows nothing; level 3 reaches
        // the daily quest's goal, and the server's QUESTMSG message shows PTC_TargetComplete, whose
        // tweens close it again.
        [Fact]
        public void TargetCompleteShowsWhenAQuestGoalIsReached()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(DungeonTests.InWorld("tgt001", "目标", "/sys level 2"), new[] { "screen" },
                new[] { "type PC2_Chat/Anchor/Window/Input/ss1 /sys level 3", "click PC2_Chat/Anchor/Window/lv0/b_send", "wait 0.8", "screen", "wait 2", "screen" })));
            Assert.Null(Harness.Window(s[0], "PTC_TargetComplete"));
            Assert.NotNull(Harness.Window(s[1], "PTC_TargetComplete"));
            Assert.Null(Harness.Window(s[2], "PTC_TargetComplete"));
        }

        // State tips with the world boss: on day 0 of the server's calendar the HUD's state tips
        // (PHP_HudPromopt) show the festival, whose tip opens the festival window; joining the world
        // boss starts its fight, which the second tip shows when the tips are opened out; that tip
        // opens the boss's details. The boss felled, the fight is over and its tip is gone.
        [Fact]
        public void WorldBossFightShowsAStateTipUntilItFalls()
        {
            using Harness h = new Harness().StartServer();
            const string Hud = "PHP_HudPromopt/Anchor/Window/", Tip = Hud + "b2", Details = "PAT_Activitydetails/Anchor/Window/";
            const string Attack = "click PSB_SkillBar/Anchor/Window/dungeon/it0/b1";
            string[] s = Screens(h.Play(Join(DungeonTests.InWorld("tip001", "状态", "/sys openfunc 22", "/sys level 30"), new[] { "screen" },
                Chat("/sys shwin PWD_WorldDungeon on"), new[]
                {
                    "wait 1", "click PWD_WorldDungeon/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1/b2", "wait 1", "click " + Details + "lv1/b3", "wait 3",
                    "click " + Details + "lv0/bquit", "wait 0.5", "click " + Hud + "b_open", "wait 0.5", "screen", "click " + Tip, "wait 1", "screen",
                    "click " + Details + "lv0/bquit", Attack, "wait 1.3", Attack, "wait 1.3", "click PAE_WorldbossCalculate/Anchor/Window/lv1/b_enter", "wait 3",
                    "screen", "click " + Hud + "b1", "wait 1", "screen",
                })));
            Assert.Contains(Hud + "b1  button  节日活动", Harness.Window(s[0], "PHP_HudPromopt"));
            Assert.DoesNotContain(Tip, Harness.Window(s[0], "PHP_HudPromopt"));
            Assert.Contains(Tip + "  button  活动进行中", Harness.Window(s[1], "PHP_HudPromopt"));
            Assert.Null(Harness.Window(s[1], "PAT_Activitydetails"));
            Assert.Contains(Details + "lv0/$l4  label  世界首领", Harness.Window(s[2], "PAT_Activitydetails"));
            Assert.Null(Harness.Window(s[3], "PAE_WorldbossCalculate"));
            Assert.DoesNotContain(Tip, Harness.Window(s[3], "PHP_HudPromopt"));
            Assert.Contains(Hud + "b1  button  节日活动", Harness.Window(s[3], "PHP_HudPromopt"));
            Assert.NotNull(Harness.Window(s[4], "PAs_HolidayActivity"));
        }

        // Box: the NPC window's quest (a character of level 10 or less) starts the guide
        // "renwujieshou" of the guide config, whose step the focus window (PBo_Box) marks: the
        // accept button; accepting ends the guide. At 土地公 the hand-in starts it again, and the
        // focus window's skip ends it with the quest still offered.
        [Fact]
        public void GuideBoxMarksTheQuestButtonUntilClickedOrSkipped()
        {
            using Harness h = new Harness().StartServer();
            const string N = "PNP_NPC/Anchor/Window/", Talk = "click PSB_SkillBar/Anchor/Window/city/it0/b1";
            string[] s = Screens(h.Play(Join(EnterWorld("box001", "指引"), new[]
            {
                "key RightArrow", "wait 1", Talk, "wait 1", "screen", "click " + N + "qi/b_accept", "wait 1", "screen",
                "key LeftArrow", "key LeftArrow", "wait 1", Talk, "wait 1", "screen", "click PBo_Box/Anchor1/Window/b_skip", "wait 1", "screen",
            })));
            Assert.Contains(N + "qi/b_accept  button  接受任务", Harness.Window(s[0], "PNP_NPC"));
            Assert.Contains("PBo_Box/Anchor1/Window/b_skip  button", Harness.Window(s[0], "PBo_Box"));
            Assert.Null(Harness.Window(s[1], "PBo_Box"));
            Assert.Contains(N + "qi/b_accept  button  完成任务", Harness.Window(s[2], "PNP_NPC"));
            Assert.NotNull(Harness.Window(s[2], "PBo_Box"));
            Assert.Null(Harness.Window(s[3], "PBo_Box"));
            Assert.Contains(N + "qi/b_accept  button  完成任务", Harness.Window(s[3], "PNP_NPC"));
        }

        // Gifts shown: in the mall's gift shelf the icon of 超值礼包 (a Gift) shows what the pack
        // holds (PGS_GiftsShow, from the gifts config); the icon of goods that are no gift shows
        // their tooltip instead.
        [Fact]
        public void MallGiftIconShowsThePacksItems()
        {
            using Harness h = new Harness().StartServer();
            const string M = "PMl_Mall/Anchor/Window/", Icon = M + "sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1/ss1";
            const string G = "PGS_GiftsShow/Anchor/Window/";
            string[] s = Screens(h.Play(Join(DungeonTests.InWorld("gft001", "礼包", "/sys shwin PMl_Mall on"), new[]
            {
                "wait 1", "click " + M + "lv2/t3", "wait 1", "click " + Icon, "wait 1", "screen",
                "click " + G + "b_lingqu", "wait 1", "click " + M + "lv2/t1", "wait 1", "click " + Icon, "wait 1", "screen",
            })));
            Assert.Contains(M + "sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1/name/rt0  label  超值礼包", s[0]);
            string gift = Harness.Window(s[0], "PGS_GiftsShow");
            Assert.Contains(G + "lv0/r1  label  商品预览", gift);
            Assert.Contains(G + "sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1/it0  button  ×5000", gift);
            Assert.Contains(G + "sv/ExUIGrid/ExUIDragPanelContents/list_acc/it2/it0  button  ×5", gift);
            Assert.Null(Harness.Window(s[1], "PGS_GiftsShow"));
            Assert.Contains("it0/rl1/rt0  label  2级攻击宝石", Harness.Window(s[1], "PTi_Tips"));
        }

        // New guide: a level 1 character is on the guide's map only in 初入仙境 (map 101 of
        // DungeonGuideMapId): the world shows no guide, the dungeon's map does (PNG_NewGuide), and
        // its button closes it. Left and at level 2, the same dungeon shows none.
        [Fact]
        public void NewGuideShowsInTheFirstDungeonBelowItsLevel()
        {
            using Harness h = new Harness().StartServer();
            string[] enter = Join(DungeonTests.Choose(1), new[] { "click PDS_DungeonInformation/Anchor/Window/lv4/b2", "wait 3" });
            string[] s = Screens(h.Play(Join(DungeonTests.InWorld("ngd001", "指南"), new[] { "screen" }, enter,
                new[] { "screen", "click PNG_NewGuide/Anchor/Window/b1", "wait 0.5", "screen" }, Chat("/sys shwin POp_Option on"),
                new[] { "click POp_Option/Anchor/Window/lv2/b2", "wait 6", "click PCF_CalculateFail/Anchor/Window/jiesuan2/lv1/b1", "wait 3", "click PCh_Chat/Anchor/Window/b1", "wait 1" },
                Chat("/sys level 2"), enter, new[] { "click PSB_SkillBar/Anchor/Window/city/it0/b1", "wait 1", "screen" })));
            Assert.Null(Harness.Window(s[0], "PNG_NewGuide"));
            Assert.Contains("PNG_NewGuide/Anchor/Window/b1  button", Harness.Window(s[1], "PNG_NewGuide"));
            Assert.Null(Harness.Window(s[2], "PNG_NewGuide"));
            Assert.Null(Harness.Window(s[3], "PNP_NPC"));
            Assert.Null(Harness.Window(s[3], "PNG_NewGuide"));
        }
    }
}

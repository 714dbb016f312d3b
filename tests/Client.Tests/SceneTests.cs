using Xunit;
using static Client.Tests.LoginTests;

namespace Client.Tests
{
    /// <summary>The world and the dungeons joined: scenes changed, dungeons entered, cleared and swept, the world boss fought.</summary>
    public class SceneTests
    {
        const string P = "PDS_DungeonInformation/Anchor/Window/";
        const string Sweep = "PSe_Sweep/Anchor/Window/";
        const string Talk = "click PSB_SkillBar/Anchor/Window/city/it0/b1";
        const string Attack = "click PSB_SkillBar/Anchor/Window/dungeon/it0/b1";
        static readonly string[] Leave = Join(Chat("/sys shwin POp_Option on"), new[] { "click POp_Option/Anchor/Window/lv2/b2", "wait 3" });

        static string[] Keys(string key, int times)
        {
            string[] keys = new string[times * 2];
            for (int i = 0; i < times; ++i)
            {
                keys[2 * i] = "key " + key;
                keys[2 * i + 1] = "wait 0.3";
            }
            return keys;
        }

        // Teleport: the portal a step ahead of the start takes the character to the wild
        // (map 2), whose scene is loaded: 土地公 of the city is not there to talk to. The portal of
        // the wild a step behind brings it back, and 土地公 answers again.
        [Fact]
        public void PortalsMoveTheCharacterBetweenScenes()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(EnterWorld("scn001", "行路"), Keys("UpArrow", 3), new[] { "wait 3", Talk, "wait 1", "screen" },
                Keys("DownArrow", 4), new[] { "wait 3", Talk, "wait 1", "screen" })));
            Assert.Null(Harness.Window(s[0], "PNP_NPC"));
            Assert.Contains("PSB_SkillBar/Anchor/Window/city/it0/b1  button", s[0]);
            Assert.Contains("r_name/rt0  label  土地公", Harness.Window(s[1], "PNP_NPC"));
        }

        // Joined to the world: entering 初入仙境 moves the character to its map (no 土地公
        // there); its time out fails the run (the fail window in place of the HUD), and leaving
        // from the fail window brings it back to the city with its HUD, where 土地公 answers.
        [Fact]
        public void DungeonRunMovesToItsMapAndLeavingBringsBack()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(DungeonTests.InWorld("scn002", "入本"), DungeonTests.Choose(1), new[] { "click " + P + "lv4/b2", "wait 3", Talk, "wait 1", "screen",
                "wait 12", "screen", "click PCF_CalculateFail/Anchor/Window/jiesuan2/lv1/b1", "wait 3", Talk, "wait 1", "screen" })));
            Assert.Null(Harness.Window(s[0], "PNP_NPC"));
            Assert.NotNull(Harness.Window(s[1], "PCF_CalculateFail"));
            Assert.Null(Harness.Window(s[1], "PSB_SkillBar"));
            Assert.Null(Harness.Window(s[2], "PCF_CalculateFail"));
            Assert.Contains("PSB_SkillBar/Anchor/Window/city/it0/b1  button", s[2]);
            Assert.Contains("PPH_PlayerHead/Anchor/Window/l3  label  1级", s[2]);
            Assert.Contains("r_name/rt0  label  土地公", Harness.Window(s[2], "PNP_NPC"));
        }

        // Clear and sweep: a dungeon not cleared is not swept. The skill bar kills the one monster
        // of 仙女的馈赠: the run is cleared and its 2000 exp raise the level 20 character to 40.
        // Left, the dungeon may be swept: one sweep is set for the energy (5 a sweep), one more
        // added, both run (2 s each), giving 4000 exp (level 80). With 3 energy the sweep window
        // sets none, and one more asks for energy.
        [Fact]
        public void ClearedDungeonIsSweptWithinItsEnergy()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(DungeonTests.InWorld("scn003", "扫荡", "/sys openfunc 22", "/sys level 20"), DungeonTests.Choose(2),
                new[] { "click " + P + "lv4/b1", "wait 1", "screen", "click " + P + "lv4/b2", "wait 3", Attack, "wait 1", "screen" }, Leave,
                DungeonTests.Choose(2), new[] { "click " + P + "lv4/b1", "wait 1", "screen", "click " + Sweep + "kaishi/lv3/b+", "wait 0.5", "click " + Sweep + "kaishi/lv3/b1", "wait 5", "screen",
                    "click " + Sweep + "bquit", "wait 0.5" },
                Chat("/sys energy 3"), DungeonTests.Choose(2), new[] { "click " + P + "lv4/b1", "wait 1", "screen", "click " + Sweep + "kaishi/lv3/b+", "wait 0.5", "screen" })));
            Assert.Contains("通关该副本后才能扫荡", Harness.Window(s[0], "PBB_BulletinBoard"));
            Assert.Null(Harness.Window(s[0], "PSe_Sweep"));
            Assert.Contains("PPH_PlayerHead/Anchor/Window/l3  label  40级", s[1]);
            string setting = Harness.Window(s[2], "PSe_Sweep");
            Assert.Contains("lv0/$l1  label  扫荡（仙女的馈赠）", setting);
            Assert.Contains("kaishi/lv3/l2  label  1", setting);
            Assert.Contains("kaishi/lv3/l4  label  5", setting);
            string done = Harness.Window(s[3], "PSe_Sweep");
            Assert.Contains("jinxing/l1  label  2", done);
            Assert.Contains("jinxing/rl2/rt0  label  4000", done);
            Assert.Contains("lv1/it2/rl1/rt1  label  扫荡完成", done);
            Assert.Contains("PPH_PlayerHead/Anchor/Window/l3  label  80级", s[3]);
            Assert.Contains("kaishi/lv3/l2  label  0", Harness.Window(s[4], "PSe_Sweep"));
            Assert.Contains("体力不足，是否补充体力？", Harness.Window(s[5], "PAF_Affirm"));
        }

        // Joined to the fights: the world boss, offered as a team activity, is joined from its
        // details: the character goes to the boss's map, and the skill bar's blows (280 at level
        // 30) fell its 300 hit points: the result shows the user's 300 damage with the money
        // (damage / 10) and zhenqi (damage / 20) won, the user first of the top five and the lucky
        // one. Leaving brings it back to 土地公.
        [Fact]
        public void WorldBossIsJoinedHitAndFalls()
        {
            using Harness h = new Harness().StartServer();
            const string Boss = "PAE_WorldbossCalculate/Anchor/Window/";
            string[] s = Screens(h.Play(Join(DungeonTests.InWorld("scn004", "屠龙", "/sys openfunc 22", "/sys level 30", "/sys shwin PWD_WorldDungeon on"), new[]
            {
                "wait 1", "click PWD_WorldDungeon/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1/b2", "wait 1", "screen",
                "click PAT_Activitydetails/Anchor/Window/lv1/b3", "wait 3", Talk, "wait 1", "screen",
                Attack, "wait 1.3", Attack, "wait 1.3", "screen", "click " + Boss + "lv1/b_enter", "wait 3", Talk, "wait 1", "screen",
            })));
            Assert.Contains("lv0/rl3/rt0  label  次数：0/1", Harness.Window(s[0], "PAT_Activitydetails"));
            Assert.Null(Harness.Window(s[1], "PNP_NPC"));
            string result = Harness.Window(s[2], "PAE_WorldbossCalculate");
            Assert.Contains(Boss + "lv2/rl3/rt0  label  300 [100.00%]", result);
            Assert.Contains(Boss + "lv2/rl4/rt0  label  30", result);
            Assert.Contains(Boss + "lv2/rl5/rt0  label  15", result);
            Assert.Contains(Boss + "lv2/player1/rl2/rt0  label  屠龙", result);
            Assert.DoesNotContain(Boss + "lv2/player2/rl2", result);
            Assert.Contains(Boss + "lv2/player6/rl2/rt0  label  屠龙", result);
            Assert.Null(Harness.Window(s[3], "PAE_WorldbossCalculate"));
            Assert.Contains("r_name/rt0  label  土地公", Harness.Window(s[3], "PNP_NPC"));
        }
    }
}

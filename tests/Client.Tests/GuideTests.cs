using Xunit;

namespace Client.Tests
{
    /// <summary>The items part's guides (I6): the equipment guide and the material guide, through the Player.</summary>
    public class GuideTests
    {
        // I6: a WuSheng takes off his sword; the empty weapon slot of PEQ_Equip opens PEG_EquipGuide, whose
        // first level lists the sword with its design and material and how many of them the bag holds (2 of
        // 5 玄铁); the material opens PMG_MaterialGuide2 with its tooltip and the dungeon it comes from.
        [Fact]
        public void EmptySlotOpensTheEquipmentGuideAndItsMaterialGuide()
        {
            const string Slot = "PEQ_Equip/Anchor/Window/lv1/equip/t1/it1/b1";
            const string Row = "PEG_EquipGuide/Anchor/Window/lv3/sv/ExUIGrid/ExUIDragPanelContents/mission/it1/";
            const string M = "PMG_MaterialGuide2/Anchor/Window/";
            using Harness h = new Harness().StartServer();
            string[] s = EquipWorkTests.Play(h, "guide1", "t_ws", new[] { "/sys item m_xt_001_01.sitem 2", "/sys shwin PEQ_Equip on" },
                "click " + Slot, "wait 1", "click PTi_Tips/Anchor/Window/it0/button/sv/ExUIGrid/ExUIDragPanelContents/lv1/it1", "wait 1",
                "click " + Slot, "wait 1", "screen", "click " + Row + "it3/b1", "wait 1", "screen");
            string guide = Harness.Window(s[0], "PEG_EquipGuide");
            Assert.Contains("lv1/rl1/rt0  label  1级", guide);
            Assert.Contains("lv2/it0  sprite  tab_p", guide);
            Assert.Contains(Row + "it0/l_name/rt0  label  青锋剑", guide);
            Assert.Contains(Row + "it1/l_name/rt0  label  青锋剑图谱\n  " + Row + "it1/l_num  label  0/1", guide);
            Assert.Contains(Row + "it3/l_name/rt0  label  玄铁\n  " + Row + "it3/l_num  label  2/5", guide);
            Assert.Null(Harness.Window(s[0], "PMG_MaterialGuide2"));
            string material = Harness.Window(s[1], "PMG_MaterialGuide2");
            Assert.Contains(M + "tips/rt0  label  玄铁", material);
            Assert.Contains(M + "lv1/sv/ExUIGrid/ExUIDragPanelContents/list/it1/name/rt0  label  仙女的馈赠\n  " + M + "lv1/sv/ExUIGrid/ExUIDragPanelContents/list/it1/level  label  20", material);
        }

        // I6 suggestion: a blue 荣誉之剑 coming into the bag of a WuSheng who wears the green 青锋剑 is
        // suggested (PES_EquipSuggestion) with its own score (its sheet's attack 30-45); its b2 puts it
        // on, which ends the suggestion, and the green one goes into the bag, whose tooltip compares it
        // (对比) with the worn one.
        [Fact]
        public void BetterEquipmentIsSuggestedAndPutOn()
        {
            const string W = "PEQ_Equip/Anchor/Window/lv1/", Tip = "PTi_Tips/Anchor/Window/";
            using Harness h = new Harness().StartServer();
            string[] s = EquipWorkTests.Play(h, "guide2", "t_ws", new[] { "/sys item e_ws_002_01.sitem 1" }, LoginTests.Join(new[] { "screen",
                "click PES_EquipSuggestion/Anchor/Window/b2", "wait 1" }, LoginTests.Chat("/sys shwin PEQ_Equip on"), new[] { "screen",
                "click " + W + "pack/sv1/ExUIGrid/ExUIDragPanelContents/list_quest/it2/b1", "wait 1", "click " + Tip + "it0/button/sv/ExUIGrid/ExUIDragPanelContents/lv1/it4", "wait 1", "screen" }));
            Assert.Contains("PES_EquipSuggestion/Anchor/Window/it1/l_name/rt0  label  荣誉之剑", s[0]);
            Assert.Contains("PES_EquipSuggestion/Anchor/Window/rl1  label  75", s[0]);
            Assert.Null(Harness.Window(s[1], "PES_EquipSuggestion"));
            Assert.Contains(W + "equip/t1/it1/l_name/rt0  label  荣誉之剑", s[1]);
            Assert.Contains(W + "pack/sv1/ExUIGrid/ExUIDragPanelContents/list_quest/it2/l_name/rt0  label  青锋剑", s[1]);
            Assert.Contains(Tip + "it0/button/sv/ExUIGrid/ExUIDragPanelContents/lv1/it4  button  对比", s[2]);
            Assert.Contains(Tip + "it0/rl1/rt0  label  青锋剑", s[2]);
            Assert.Contains(Tip + "it1/rl1/rt0  label  荣誉之剑", s[2]);
        }
    }
}

using System.Linq;
using Xunit;

namespace Client.Tests
{
    /// <summary>The guides: the equipment guide and the material guide, through the Player; and the story guides of the equipment work.</summary>
    public class GuideTests
    {
        // The equipment work's tabs, the help button of each one's window and the first line of the story guide that it shows.
        static readonly (string Tab, string Help, string Text)[] Helps =
        {
            ("t_equippolish", "PES_EquipStrengthen/Anchor/Window/zl/zl/in/b_help", "选一件装备，再点一颗器魂，花费灵气和铜钱为它注灵。"),
            ("t_xilian", "PEB_EquipBaptize/Anchor/Window/xl/b_help", "选一件装备，花费灵气和铜钱便能洗练它的附加属性。"),
            ("t_duanzao", "PSB_SingleBaptize/Anchor/Window/lock/b_help", "选一件装备和一块锁灵石，锁定的附加属性会重新洗练。"),
            ("t_jianding", "PEA_EquipAppraisal/Anchor/Window/jd/b_help", "选一件装备，花费灵气和铜钱便能重新鉴定它的基础属性。"),
            ("t_lianhua", "PES_EquipSplit/Anchor/Window/fj/b_help", "放入不用的装备，支付铜钱便能炼化成灵气。"),
            ("t_jicheng", "PEI_EquipInherit/Anchor/Window/sm/b_help", "先选一件强化过的装备，再选一件同类的装备。"),
        };

        // A WuSheng takes off his sword; the empty weapon slot of PEQ_Equip opens PEG_EquipGuide, whose
        // first level lists the sword with its design and material and how many of them the bag holds (2 of
        // 5 玄铁); the material opens PMG_MaterialGuide2 with its tooltip and the dungeon it comes from.
        // Each window of the equipment work (PEP_EquipPolish's tabs) has its help button, which shows
        // its story guide (PSG_StoryGuide).
        [Fact]
        public void EmptySlotOpensTheEquipmentGuideAndItsMaterialGuide()
        {
            const string Slot = "PEQ_Equip/Anchor/Window/lv1/equip/t1/it1/b1";
            const string Row = "PEG_EquipGuide/Anchor/Window/lv3/sv/ExUIGrid/ExUIDragPanelContents/mission/it1/";
            const string M = "PMG_MaterialGuide2/Anchor/Window/";
            using Harness h = new Harness().StartServer();
            string[] s = EquipWorkTests.Play(h, "guide1", "t_ws", new[] { "/sys item m_xt_001_01.sitem 2", "/sys shwin PEQ_Equip on" },
                LoginTests.Join(new[] { "click " + Slot, "wait 1", "click PTi_Tips/Anchor/Window/it0/button/sv/ExUIGrid/ExUIDragPanelContents/lv1/it1", "wait 1",
                "click " + Slot, "wait 1", "screen", "click " + Row + "it3/b1", "wait 1", "screen" }, LoginTests.Chat("/sys shwin PEP_EquipPolish on"),
                Helps.SelectMany(o => new[] { "click PEP_EquipPolish/Anchor/Window/process/" + o.Tab, "wait 0.5", "click " + o.Help, "wait 0.5", "screen" }).ToArray()));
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
            for (int i = 0; i < Helps.Length; ++i)
                Assert.Contains("p0/rl1/rt0  label  " + Helps[i].Text, Harness.Window(s[2 + i], "PSG_StoryGuide"));
        }

        // Suggestion: a blue 荣誉之剑 coming into the bag of a WuSheng who wears the green 青锋剑 is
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

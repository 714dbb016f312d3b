using Xunit;

namespace Client.Tests
{
    /// <summary>The character's attributes (PEQ_Equip), elements (PEm_Element), the battle score prompt, another's attributes (PEO_EquipOthers).</summary>
    public class AttributeTests
    {
        const string W = "PEQ_Equip/Anchor/Window/";
        const string Rows = "lv1/shuxing/sv/ExUIGrid/ExUIDragPanelContents/list_quest/";
        const string F = "PFR_Frinends/Anchor/Window/examin/";

        // The attribute side shows the server's leaves of level 1 (生命 and 法力 among them); a GM level 5 raises them (生命 and
        // 法力 too, while the window is open), the battle score and its prompt (none for the first score at entry); PEm shows
        // level 5's elements. The equipment side switches to the fashion, where the fashion is hidden, which the server
        // confirms. The window's model is a copy: the character, moved by the arrow key, stays where it is.
        [Fact]
        public void AttributesFollowTheLevelAndARiseIsPrompted()
        {
            using Harness h = new Harness().StartServer();
            string[] s = LoginTests.Screens(h.Play(LoginTests.Join(LoginTests.EnterWorld("attr01", "属性"),
                new[] { "key RightArrow", "wait 1", "click PCh_Chat/Anchor/Window/b1" }, LoginTests.Chat("/sys shwin PEQ_Equip on"),
                new[] { "click " + W + "lv1/equip/b_pack", "click " + W + "lv1/equip/b_eqquip", "click " + W + "lv1/equip/t3/ro1", "wait 1", "screen" },
                LoginTests.Chat("/sys level 5"), new[] { "screen" },
                LoginTests.Chat("/sys shwin PEm_Element on"), new[] { "screen", "wait 3", "screen" })));
            Assert.Contains(W + "lv1/equip/t2/rl1/rt0  label  2193", s[0]);
            Assert.Contains(W + "lv1/shuxing/at1/l3  label  12", s[0]);
            Assert.Contains(W + Rows + "it3/sx1  label  物理攻击\n  " + W + Rows + "it3/l_sx1  label  48-72", s[0]);
            Assert.Contains(W + Rows + "it9/sx1  label  火攻击\n  " + W + Rows + "it9/l_sx1  label  9", s[0]);
            Assert.Contains(W + Rows + "it1/sx1  label  生命\n  " + W + Rows + "it1/l_sx1  label  1000", s[0]);
            Assert.Contains(W + Rows + "it2/sx1  label  法力\n  " + W + Rows + "it2/l_sx1  label  500", s[0]);
            Assert.Null(Harness.Window(s[0], "PSE_SpecialEffects"));
            Assert.Contains(W + "lv1/equip/b_eqquip  button  装备\n  " + W + "lv1/equip/t3/ro1  checkbox  [x] ", s[0]);
            Assert.Contains("已隐藏时装", Harness.Window(s[0], "PBB_BulletinBoard"));
            Assert.Contains(W + "lv1/equip/t2/rl1/rt0  label  3097", s[1]);
            Assert.Contains(W + "lv1/shuxing/at1/l3  label  20", s[1]);
            Assert.Contains(W + Rows + "it9/l_sx1  label  13", s[1]);
            Assert.Contains(W + Rows + "it1/l_sx1  label  1400", s[1]);
            Assert.Contains(W + Rows + "it2/l_sx1  label  700", s[1]);
            Assert.Contains("lv0/l1/rt1  label  +904", Harness.Window(s[1], "PSE_SpecialEffects"));
            Assert.Contains("lv1/at3/l2  label  10", Harness.Window(s[2], "PEm_Element"));
            Assert.Null(Harness.Window(s[3], "PSE_SpecialEffects"));
            Assert.Equal((200, 0), WorldTests.Position(h, "attr01"));
        }

        // Another character found by id (the friend window's search) is looked at from the player
        // menu with its level-5 attributes from the server, as its own window shows them (attacks,
        // elements, no title); looking at oneself is refused. Its equipment side switches to the fashion.
        [Fact]
        public void AnotherCharacterIsLookedAtButNotOneself()
        {
            using Harness h = new Harness().StartServer();
            h.Play(LoginTests.Join(LoginTests.EnterWorld("attr02", "乙角"), new[] { "click PCh_Chat/Anchor/Window/b1" }, LoginTests.Chat("/sys level 5")));
            System.IO.Directory.Delete(h.Persistent, true); // another install
            string[] look = { "click " + F + "b_make", "wait 1", "click " + F + "sv2/ExUIGrid/it0(Clone)/it1/b1", "wait 1",
                "click FM_FunctionMenu/Anchor/Window/b_help/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it3", "wait 1", "screen" };
            string[] s = LoginTests.Screens(h.Play(LoginTests.Join(LoginTests.EnterWorld("attr03", "甲角"), new[] { "click PCh_Chat/Anchor/Window/b1" },
                LoginTests.Chat("/sys shwin PFR_Frinends on"), new[] { "click PFR_Frinends/Anchor/Window/lv0/tabs/t_examin", "type " + F + "Nameinput 2" }, look,
                new[] { "type " + F + "Nameinput 1" }, look, new[] { "click PEO_EquipOthers/Anchor/Window/lv1/equip/b_eqquip", "screen" })));
            Assert.Contains("不能查看自己", s[0]);
            Assert.Null(Harness.Window(s[0], "PEO_EquipOthers"));
            string other = Harness.Window(s[1], "PEO_EquipOthers");
            Assert.Contains("lv1/equip/t2/rl1/rt0  label  3097", other);
            Assert.Contains("lv1/shuxing/at1/l15  label  5", other);
            Assert.Contains("lv1/shuxing/at1/l3  label  20", other);
            Assert.Contains(Rows + "it3/l_sx1  label  80-120", other);
            Assert.Contains(Rows + "it4/l_sx1  label  40-60", other);
            Assert.Contains(Rows + "it9/l_sx1  label  13", other);
            Assert.Contains(Rows + "it9/l_sx2  label  28", other);
            Assert.Contains("lv1/shuxing/at1/l17/rt0  label  -", other);
            Assert.Contains("lv1/equip/b_eqquip  button  时装", other);
            Assert.Contains("lv1/equip/b_eqquip  button  装备", Harness.Window(s[2], "PEO_EquipOthers"));
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The client's own widgets as real windows show them through the Player, and the widget rules
    /// that the windows rest on, in-process on the engine stand-in.
    /// </summary>
    public class UiTests
    {
        const string W = "PLo_Login/Anchor_Login/Window/";

        // Through the login path's windows: a list (the server list) whose entry's click chooses
        // that server, a rich label (the bulletin), a checkbox that toggles and is read again after a
        // restart, tabs of which the clicked one is pressed and the others not.
        [Fact]
        public void LoginPathWidgetsShowWhatTheirCodeSets()
        {
            using Harness h = new Harness().StartServer();
            string[] s = LoginTests.Screens(h.Play("wait 3", "click " + W + "choose/b1", "wait 1", "screen",
                "click PZo_Zone/Anchor/Window/servers/srv(Clone)", "wait 1", "click " + W + "choose/b2", "wait 1",
                "type " + W + "zhuce/AccountInput/ss2 uiw001", "click " + W + "zhuce/b1", "wait 1", "screen",
                "click " + W + "denglu/rb1", "click " + W + "denglu/b3", "wait 3",
                "click PCP_CharCreate/Anchor_right/Window/lv1/zhiye/t_xy", "screen"));
            Assert.Contains("servers/srv(Clone)  button  本地一服", s[0]);
            Assert.Contains("servers/srv(Clone)  button  本地二服", s[0]);
            Assert.Contains("denglu/b1  button  本地一服", s[1]);
            Assert.Contains("denglu/rb1  checkbox  [x]", s[1]);
            Assert.Contains("PBB_BulletinBoard/Anchor/Window/rl1/rt0  label  注册成功", s[1]);
            Assert.Contains("zhiye/t_xy  sprite  tab_p", s[2]);
            Assert.Contains("zhiye/t_ws  sprite  tab_n", s[2]);
            Assert.Contains("denglu/rb1  checkbox  [ ]", Harness.Window(h.Play("wait 3", "click " + W + "choose/b2", "screen"), "PLo_Login"));
        }

        // A new XianYi character enters the world, then a chat line of GM commands opens windows.
        static string[] EnterAnd(params string[] commands)
        {
            const string C = "PCP_CharCreate/Anchor_right/Window/";
            return new[]
            {
                "wait 3", "click " + W + "choose/b2", "wait 1", "type " + W + "zhuce/AccountInput/ss2 uiw002",
                "type " + W + "zhuce/PasswdInput/ss2 abc123", "type " + W + "zhuce/PasswdInput1/ss2 abc123",
                "click " + W + "zhuce/b1", "wait 1", "click " + W + "denglu/b3", "wait 3",
                "click " + C + "lv1/zhiye/t_xy", "click " + C + "lv1/$b_ok", "type PCP_CharCreate/Anchor/Window/lv_name/Nameinput/ss1 界面",
                "click " + C + "lv_name/$b_enter", "wait 2", "click PCP_CharSelect/Anchor_right/Window/$b_ok", "wait 3",
                "click PCh_Chat/Anchor/Window/b1", "wait 1",
            }.Concat(commands).ToArray();
        }

        // Through the bag and the skill window (opened by `shwin` from chat): the starting item
        // that the server gives shows in the bag; a click on an empty cell opens no tooltip, a click
        // on the item opens PTi_Tips with the item's sheet and slot data; a skill of the phrase book
        // shows its name, level and what it does when chosen. Exp from the server fills the exp bar
        // and a level gained shows the level up window until its tween ends, a second after the
        // level comes, so the screen is taken within that second.
        [Fact]
        public void ItemAndSkillTooltipsShowTheirData()
        {
            using Harness h = new Harness().StartServer();
            const string Bag = "PEQ_Equip/Anchor/Window/lv1/pack/sv1/ExUIGrid/ExUIDragPanelContents/list_quest/";
            const string Skill = "PSi_Skill/Anchor/Window/";
            string[] s = LoginTests.Screens(h.Play(EnterAnd(LoginTests.Chat("/sys shwin PEQ_Equip on").Concat(new[]
            {
                "click " + Bag + "it2/b1", "wait 1", "screen", "click " + Bag + "it1/b1", "wait 1", "screen",
                "click PTi_Tips/Anchor/Window/it0/b1",
            }).Concat(LoginTests.Chat("/sys shwin PSi_Skill on")).Concat(new[] { "click " + Skill + "lv1/zhudong/it2", "wait 1", "screen" })
                .Concat(LoginTests.Chat("/sys exp 150").Take(2)).Concat(new[] { "wait 0.6", "screen", "wait 1.5", "screen" }).ToArray())));
            Assert.Contains(Bag + "it1/l_name/rt0  label  回春丹", s[0]);
            Assert.Contains(Bag + "it1/l_num  label  ×5", s[0]);
            Assert.Null(Harness.Window(s[0], "PTi_Tips"));
            Assert.Equal(new[] { "回春丹", "已绑定", "类型: 药品", "需要等级: 1", "恢复生命", "出售价格: 10" },
                Harness.Window(s[1], "PTi_Tips").Split('\n').Where(l => l.Contains("it0/rl1/rt")).Select(l => l.Substring(l.IndexOf("label  ") + 7).TrimEnd()));
            Assert.Null(Harness.Window(s[2], "PTi_Tips"));
            string skill = Harness.Window(s[2], "PSi_Skill");
            Assert.Contains("lv1/zhudong/it2/name  label  回春术", skill);
            Assert.Contains("lv2/l1/rt0  label  【回春术】", skill);
            Assert.Contains("lv2/l2  label  1级", skill);
            Assert.Contains("lv2/lv1/l8/rt0  label  为自己恢复相当于攻击力200%的生命", skill);
            Assert.Contains("PEXP_EXP/pb1/l1  label  50/100 (50.00 %)", s[3]);
            Assert.NotNull(Harness.Window(s[3], "PLU_LevelUP"));
            Assert.Null(Harness.Window(s[4], "PLU_LevelUP"));
        }

        // Prompts (GEUIPromptMsgShow) show their text in the bulletin board: a message code whose
        // text goes to WINTIP (here the wrong password, moved there in this copy of the strings) and
        // the character creation's refusal of an empty name (an Info prompt), which sends nothing.
        [Fact]
        public void PromptsShowTheirText()
        {
            using Harness h = new Harness().StartServer();
            string strings = System.IO.Path.Combine(h.Assets, "StreamingAssets", "DataAndroid", "lang_cn.ab", "data", "string_cache_ex_cn.xml");
            System.IO.File.WriteAllText(strings, System.IO.File.ReadAllText(strings).Replace("&amp;SCRSYS&amp;密码错误", "&amp;WINTIP&amp;密码错误"));
            const string C = "PCP_CharCreate/Anchor_right/Window/";
            string[] s = LoginTests.Screens(h.Play("wait 3", "click " + W + "choose/b2", "wait 1", "type " + W + "zhuce/AccountInput/ss2 uiw003",
                "type " + W + "zhuce/PasswdInput/ss2 abc123", "type " + W + "zhuce/PasswdInput1/ss2 abc123", "click " + W + "zhuce/b1", "wait 3", "type " + W + "denglu/PasswdInput/ss2 abc999", "click " + W + "denglu/b3", "wait 1", "screen",
                "wait 2", "type " + W + "denglu/PasswdInput/ss2 abc123", "click " + W + "denglu/b3", "wait 3",
                "click " + C + "lv1/zhiye/t_xy", "click " + C + "lv1/$b_ok", "type PCP_CharCreate/Anchor/Window/lv_name/Nameinput/ss1 ",
                "click " + C + "lv_name/$b_enter", "wait 1", "screen"));
            Assert.Contains("rl1/rt0  label  密码错误", Harness.Window(s[0], "PBB_BulletinBoard"));
            Assert.Contains("rl1/rt0  label  名字不能为空", Harness.Window(s[1], "PBB_BulletinBoard"));
            Assert.NotNull(Harness.Window(s[1], "PCP_CharCreate"));
        }

        // The HUD's other windows: an item that the server gives (bought in the NPC shop) shows
        // in the drop info; the help buttons' question mark (opened by `shwin`) opens the system
        // settings; the help menu shows the versions, the server and the account's id, and its reset
        // position, confirmed, puts the character moved by the arrow key back at the start point; the
        // countdown clock shows and closes itself when its count has run out.
        [Fact]
        public void DropInfoHelpAndClockShowWhatTheGameSends()
        {
            using Harness h = new Harness().StartServer();
            string[] s = LoginTests.Screens(h.Play(EnterAnd(LoginTests.Chat("/sys money 1 100").Concat(LoginTests.Chat("/sys shwin PNS_NPCShop on"))
                .Concat(new[] { "click PNS_NPCShop/Anchor/Window/lv1/it0/b1", "wait 1", "click PBu_Buy/Anchor/Window/lv1/b1", "wait 0.5", "screen" })
                .Concat(LoginTests.Chat("/sys shwin PHP_help on")).Concat(new[] { "screen", "click PHP_help/Anchor/Window/it7/b1", "wait 0.5", "screen" })
                .Concat(LoginTests.Chat("/sys shwin PH2_HelpPanel on"))
                .Concat(new[] { "key RightArrow", "wait 1", "click PH2_HelpPanel/Anchor/Window/b_help/b1", "click PAF_Affirm/Anchor/Window/b2",
                    "type PC2_Chat/Anchor/Window/Input/ss1 /sys shwin PCl_Clock on", "click PC2_Chat/Anchor/Window/lv0/b_send", "wait 0.3", "screen", "wait 1.5", "screen" }).ToArray())));
            Assert.Contains("lv2/rl1/rt2  label  回春丹", Harness.Window(s[0], "PEM_EquipMessage"));
            Assert.Null(Harness.Window(s[1], "PAb_About"));
            Assert.NotNull(Harness.Window(s[2], "PAb_About"));
            string help = Harness.Window(s[3], "PH2_HelpPanel");
            Assert.Contains("l1  label  客户端版本: V1.0.0.0", help);
            Assert.Contains("l2  label  资源版本: V1.0.0.0", help);
            Assert.Contains("l3  label  当前服务器：本地二服", help);
            Assert.Contains("UserID/rt0  label  1", help);
            Assert.NotNull(Harness.Window(s[3], "PCl_Clock"));
            Assert.Null(Harness.Window(s[4], "PCl_Clock"));
            Assert.Equal((0, 0), WorldTests.Position(h, "uiw002"));
        }

        static T Add<T>(string name, Transform parent = null) where T : Component
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
            return go.AddComponent<T>();
        }

        // Rich text: a colour span colours its piece, a link piece takes the click and hands its
        // event id and parameters on, an icon becomes an image piece of the size that it names.
        [Fact]
        public void RichTextMarkupBecomesColouredLinkAndIconNodes()
        {
            EngineLoop.Reset();
            ExUIRichLabel label = Add<ExUIRichLabel>("rl");
            label.text = "普通[ff0000]红色[-]<E=5,abc,7>链接</E><I=1,30,20>#item_1:tongqian</I>";
            EngineLoop.Frame();
            ExUIRSBase[] pieces = label.GetComponentsInChildren<ExUIRSBase>();
            Assert.Equal(new[] { "普通", "红色", "链接", null }, pieces.Select(p => p.richNode.mText));
            Assert.Equal(Color.white, ((ExUIRSText)pieces[0]).mLabel.color);
            Assert.Equal(Color.red, ((ExUIRSText)pieces[1]).mLabel.color);
            Assert.Null(pieces[0].GetComponent<BoxCollider>());
            int clicked = 0;
            List<string> args = null;
            ExUIRichCommon.RichEventClickHandler = (id, p) => { clicked = id; args = p; };
            UICamera.Click(pieces[2].gameObject);
            Assert.Equal(5, clicked);
            Assert.Equal(new[] { "abc", "7" }, args);
            Assert.Equal("#item_1:tongqian", pieces[3].richNode.mImageSmybol);
            Assert.Equal(new[] { 30, 20 }, new[] { pieces[3].richNode.mNodeWidth, pieces[3].richNode.mNodeHeight });
        }

        // A list grid: items sit by row and column; a removed item goes to the pool and the later
        // ones move up; the next item added is the pooled object again, in the last place.
        [Fact]
        public void GridRecyclesRemovedItems()
        {
            EngineLoop.Reset();
            ExUIListViewTest list = Add<ExUIListViewTest>("list");
            list.RowCount = 2;
            list.RowSize = 50;
            list.Size = 100;
            new GameObject("it").transform.parent = list.transform;
            EngineLoop.Frame();
            GameObject[] items = Enumerable.Range(0, 3).Select(i => list.AddElmToList<EXUIListItemTest>().GetMObj()).ToArray();
            Assert.Equal(new Vector3(0, -100, -1), items[2].transform.localPosition);
            list.RemoveElmBySlot(0);
            Assert.False(items[0].activeSelf);
            Assert.Equal(new[] { new Vector3(0, 0, -1), new Vector3(50, 0, -1) }, new[] { items[1].transform.localPosition, items[2].transform.localPosition });
            GameObject again = list.AddElmToList<EXUIListItemTest>().GetMObj();
            Assert.Same(items[0], again);
            Assert.True(again.activeSelf);
            Assert.Equal(new Vector3(0, -100, -1), again.transform.localPosition);
            Assert.Equal(3, list.GetCount());
        }

        // A checkbox group: checking one unchecks the others of its root and shows only its mark;
        // a radio box that is checked stays checked when clicked, a plain checkbox toggles.
        [Fact]
        public void CheckboxGroupKeepsOneChecked()
        {
            EngineLoop.Reset();
            Transform root = new GameObject("group").transform;
            ExUICheckbox[] boxes = Enumerable.Range(1, 3).Select(i => Add<ExUICheckbox>("ch" + i, root)).ToArray();
            foreach (ExUICheckbox box in boxes)
            {
                box.radioButtonRoot = root;
                box.type = ExUICheckbox.CheckboxType.Type_Radiobox;
                box.checkSprite = Add<UISprite>("mark", box.transform);
            }
            int clicks = 0;
            boxes[1].onClickEvent = () => clicks++;
            EngineLoop.Frame();
            UICamera.Click(boxes[0].gameObject);
            UICamera.Click(boxes[1].gameObject);
            UICamera.Click(boxes[1].gameObject);
            Assert.Equal(new[] { false, true, false }, boxes.Select(b => b.isChecked));
            Assert.Equal(new[] { false, true }, boxes.Take(2).Select(b => b.checkSprite.gameObject.activeSelf));
            Assert.Equal(1, clicks);
            ExUICheckbox single = Add<ExUICheckbox>("remember");
            EngineLoop.Frame();
            UICamera.Click(single.gameObject);
            UICamera.Click(single.gameObject);
            Assert.False(single.isChecked);
        }

        // A tooltip on a missing item: an empty bag slot opens none and does not become the tip's
        // item; an item whose sheet is unknown has no tooltip text; an empty tip opens none.
        [Fact]
        public void MissingItemGetsNoTooltip()
        {
            EngineLoop.Reset();
            UIToolTipManagerEx tips = FenteDex.Singleton<UIToolTipManagerEx>.GetInstance();
            tips.ShowItemToolTip(UIToolTipManagerEx.TTipPlaceType.enBag, new INVENTORY.TInvLocation(INVENTORY.TInventory.enBag, 3));
            Assert.Null(tips.GetCurInvLoc());
            GameItemEx unknown = new GameItemEx();
            unknown.LoadFromPB(new ZentaRix.PBMsgItem { slot_info = new ZentaRix.PBMsgInvSlot { sheet_id = 987654, quantity = 1 } });
            Assert.Equal("", unknown.GetTooltip(FenteDex.Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true));
            List<string> shown = tips.FetchTipShowParam()?.mTipString;
            tips.OpenToolTip("");
            tips.OpenToolTip(new List<string>());
            Assert.Same(shown, tips.FetchTipShowParam()?.mTipString);
        }
    }
}

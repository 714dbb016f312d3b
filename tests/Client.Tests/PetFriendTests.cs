using System.Threading.Tasks;
using Xunit;
using static Client.Tests.LoginTests;

namespace Client.Tests
{
    /// <summary>The pets with a friend: feeding the pet out from the bag, playing with a friend's pet, borrowing one for an elite dungeon.</summary>
    public class PetFriendTests
    {
        const string P = "PPe_Pet/Anchor/Window/";
        const string S = "PPS_PetSelect/Anchor/Window/";
        const string Bag = "PEQ_Equip/Anchor/Window/lv1/pack/sv1/ExUIGrid/ExUIDragPanelContents/list_quest/it2/";
        const string Tip = "PTi_Tips/Anchor/Window/it0/button/sv/ExUIGrid/ExUIDragPanelContents/lv1/";
        const string F = "PFR_Frinends/Anchor/Window/";
        const string D = "PDS_DungeonInformation/Anchor/Window/";

        // The pet window (GM shwin from chat) calls the first pet out.
        static readonly string[] CallOut = Join(Chat("/sys shwin PPe_Pet on"), new[]
        {
            "click " + P + "zhuchong/lv1/b1", "wait 1", "click " + S + "lv1/sv/ExUIGrid/ExUIDragPanelContents/list/it1/fuxuankuang", "click " + S + "b1", "wait 1",
        });

        // The bag (GM shwin) opens the first item's tooltip and swallows count of it (PIN_InputNum).
        static string[] Feed(int count)
        {
            string[] more = new string[count - 1];
            for (int i = 0; i < more.Length; ++i)
                more[i] = "click PIN_InputNum/Anchor/Window/lv2/b+";
            return Join(Chat("/sys shwin PEQ_Equip on"), new[] { "click " + Bag + "b1", "wait 1", "screen", "click " + Tip + "it1", "wait 1" }, more,
                new[] { "click PIN_InputNum/Anchor/Window/lv1/b1", "wait 1" });
        }

        // Feeding: the pet food's tooltip (灵兽经验丹, a PetItem) offers 吞噬, whose count window
        // sends ITEM:SWALLOW. With no pet out the server refuses and the bag keeps its three; with
        // the pet out, two (1000 exp each) raise it from level 1 to 6 (100, 200... to the next
        // level) with 500 of 600 left over, and one stays in the bag.
        [Fact]
        public void BagItemFeedsThePetOut()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(EnterWorld("feed01", "喂养"), new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" }, Chat("/sys item f_fb_151_02.sitem 3"),
                Feed(1), new[] { "screen" }, CallOut, Feed(2), Chat("/sys shwin PPe_Pet on"), new[] { "screen" })));
            Assert.Contains(Tip + "it1  button  吞噬", Harness.Window(s[0], "PTi_Tips"));
            Assert.Contains("灵兽选择失败", Harness.Window(s[1], "PBB_BulletinBoard"));
            Assert.Contains(Bag + "l_num  label  ×3", s[1]);
            string pet = Harness.Window(s[3], "PPe_Pet");
            Assert.Contains(P + "zhuchong/lv1/l3  label  6/30", pet);
            Assert.Contains(P + "zhuchong/lv1/p1/l1  label  500/600", pet);
            Assert.Contains(Bag + "l_name/rt0  label  灵兽经验丹", s[3]);
            Assert.DoesNotContain(Bag + "l_num", s[3]);
        }

        // Play and borrow with a friend: 借宠乙 calls its pet out and applies to 借宠甲 (id 1),
        // who approves. 甲's play tab lists 乙 among its friends; 乙's house offers play with 乙's
        // pet, which gives 甲's pet out 50 exp and a wait of five minutes (no play offered then).
        // 甲 enters the elite dungeon 仙境试炼: friends are asked for their pets, the borrow window
        // lists 乙's 小狐; borrowed (confirmed), the dungeon is entered with it and its 10 energy
        // taken.
        [Fact]
        public void AFriendsPetIsPlayedWithAndBorrowed()
        {
            using Harness h = new Harness().StartServer();
            Task<string> b = h.PlayBeside(Join(new[] { "wait 5" }, EnterWorld("brb01", "借宠乙"), new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" }, CallOut,
                new[] { "click " + P + "lv0/back1/b_close" }, Chat("/sys shwin PFR_Frinends on"), new[]
                {
                    "click " + F + "lv0/tabs/t_examin", "type " + F + "examin/Nameinput 1", "click " + F + "examin/b_make", "wait 1",
                    "click " + F + "examin/sv2/ExUIGrid/it0(Clone)#1/b_accept", "wait 2",
                }));
            string[] s = Screens(h.Play(Join(EnterWorld("bra01", "借宠甲"), new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" }, Chat("/sys shwin PFR_Frinends on"), new[]
            {
                "wait 20", "click " + F + "lv0/tabs/t_examin", "wait 1", "click " + F + "examin/sv2/ExUIGrid/it0(Clone)#2/b_accept", "wait 1", "click " + F + "lv0/back1/b_close",
            }, CallOut, new[]
            {
                "click " + P + "lv1/t_wanshua", "wait 1", "click " + P + "wanshua/lv1/sv/ExUIGrid/ExUIDragPanelContents/lv1/it1", "wait 1", "screen",
                "click " + P + "wanshua/lv2/sv/ExUIGrid/ExUIDragPanelContents/mission/it1/b_ok", "wait 1", "screen",
                "click " + P + "lv1/t_zhuchong", "wait 1", "screen", "click " + P + "lv0/back1/b_close",
            }, Chat("/sys shwin PDS_DungeonInformation on"), new[]
            {
                "click " + D + "lv1/t_dujie", "wait 1", "click " + D + "lv2/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1", "wait 1",
                "click " + D + "lv3/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1", "wait 1", "screen", "click " + D + "lv4/b2", "wait 1", "screen",
                "click PBP_BorrowPet/Anchor/Window/sv/ExUIGrid/ExUIDragPanelContents/lv1/it1/t1", "wait 1", "click PAF_Affirm/Anchor/Window/b2", "wait 3", "screen",
            }, Chat("/sys shwin PDS_DungeonInformation on"), new[] { "click " + D + "lv1/t_dujie", "wait 1", "screen" })));
            b.Wait();
            const string W = P + "wanshua/lv2/";
            string house = Harness.Window(s[0], "PPe_Pet");
            Assert.Contains(P + "wanshua/lv1/sv/ExUIGrid/ExUIDragPanelContents/lv1/it1  button  借宠乙", house);
            Assert.Contains(W + "name/rt0  label  借宠乙的灵兽园", house);
            Assert.Contains(W + "sv/ExUIGrid/ExUIDragPanelContents/mission/it1/name/rt0  label  小狐", house);
            Assert.Contains(W + "sv/ExUIGrid/ExUIDragPanelContents/mission/it1/b_ok  button  玩耍", house);
            string played = Harness.Window(s[1], "PPe_Pet");
            Assert.Contains(W + "time/rt0  label  00:04:5", played);
            Assert.DoesNotContain("b_ok", played);
            Assert.Contains(P + "zhuchong/lv1/p1/l1  label  50/100", Harness.Window(s[2], "PPe_Pet"));
            string elite = Harness.Window(s[3], "PDS_DungeonInformation");
            Assert.Contains(D + "lv3/sv/ExUIGrid/ExUIDragPanelContents/list_acc/it1/rl1/rt0  label  仙境试炼", elite);
            Assert.Contains(D + "lv4/rl2/rt0  label  10/100", elite);
            string borrow = Harness.Window(s[4], "PBP_BorrowPet");
            const string Row = "PBP_BorrowPet/Anchor/Window/sv/ExUIGrid/ExUIDragPanelContents/lv1/it1/";
            Assert.Contains(Row + "l4  label  借宠乙", borrow);
            Assert.Contains(Row + "l5  label  好友的灵兽", borrow);
            Assert.Contains(Row + "it0/l_name/rt0  label  小狐", borrow);
            Assert.Contains(Row + "it0/l_lv  label  1级", borrow);
            Assert.Null(Harness.Window(s[5], "PBP_BorrowPet"));
            Assert.Contains(D + "lv4/rl2/rt0  label  10/90", Harness.Window(s[6], "PDS_DungeonInformation"));
        }
    }
}

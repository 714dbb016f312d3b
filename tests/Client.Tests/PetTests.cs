using Xunit;
using static Client.Tests.LoginTests;

namespace Client.Tests
{
    public class PetTests
    {
        const string P = "PPe_Pet/Anchor/Window/";
        const string S = "PPS_PetSelect/Anchor/Window/";
        const string Pick = "click " + S + "lv1/sv/ExUIGrid/ExUIDragPanelContents/list/it1/fuxuankuang";

        // A new character in the world with the pet window open (GM shwin from chat).
        static string[] PetWindow(string account, string name)
        {
            return Join(EnterWorld(account, name), new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" }, Chat("/sys shwin PPe_Pet on"));
        }

        // P1: the new character's pet is listed in the picker; picked, its details show; called out,
        // the window shows it and the picker no longer offers it; the pet bag lists the pet to get
        // for fragments.
        [Fact]
        public void PetIsPickedCalledOutAndThePetBagShows()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(PetWindow("pet001", "灵宠"), new[]
            {
                "screen", "click " + P + "zhuchong/lv1/b1", "wait 1", Pick, "screen", "click " + S + "b1", "wait 1", "screen",
                "click " + P + "zhuchong/lv1/b1", "wait 1", "screen", "click " + S + "b_close",
                "click " + P + "lv1/t_zhaohuan", "click " + P + "zhaohuan/b_suipian", "wait 1", "screen",
            })));
            Assert.DoesNotContain("lv1/l3", Harness.Window(s[0], "PPe_Pet"));
            string select = Harness.Window(s[1], "PPS_PetSelect");
            Assert.Contains("it1/l_num  label  Lv.1", select);
            Assert.Contains("tips/rt0  label  小狐", select);
            Assert.Contains("tips/rt4  label  体质+11", select);
            string info = Harness.Window(s[2], "PPe_Pet");
            Assert.Contains("lv1/lr1/rt0  label  小狐", info);
            Assert.Contains("lv1/l3  label  1/30", info);
            Assert.Contains("lv1/p1/l1  label  0/100", info);
            Assert.Null(Harness.Window(s[2], "PPS_PetSelect"));
            Assert.Contains("lv1/l2  label  0/0", Harness.Window(s[3], "PPS_PetSelect"));
            string bag = Harness.Window(s[4], "PPB_PetBag");
            Assert.Contains("it1/l1/rt0  label  小狐", bag);
            Assert.Contains("it1/pb1/l1  label  0/30", bag);
            Assert.Contains("bg/it1/l_name/rt0  label  小狐碎片", bag);
        }

        // OK with no pet picked calls nothing out and keeps the picker open.
        [Fact]
        public void OkWithNoPetPickedCallsNothingOut()
        {
            using Harness h = new Harness().StartServer();
            string out1 = h.Play(Join(PetWindow("pet002", "空选"), new[] { "click " + P + "zhuchong/lv1/b1", "wait 1", "click " + S + "b1", "wait 1", "screen" }));
            Assert.Contains("lv1/l2  label  0/1", Harness.Window(out1, "PPS_PetSelect"));
            Assert.DoesNotContain("lv1/l3", Harness.Window(out1, "PPe_Pet"));
        }
    }
}

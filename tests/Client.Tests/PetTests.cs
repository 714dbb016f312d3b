using System.Linq;
using Xunit;
using static Client.Tests.LoginTests;

namespace Client.Tests
{
    public class PetTests
    {
        const string P = "PPe_Pet/Anchor/Window/";
        const string S = "PPS_PetSelect/Anchor/Window/";
        const string Pick = "click " + S + "lv1/sv/ExUIGrid/ExUIDragPanelContents/list/it1/fuxuankuang";
        const string Affirm = "click PAF_Affirm/Anchor/Window/b2";

        // A new character in the world, after the GM lines (in chat), with the pet window open (GM shwin).
        static string[] PetWindow(string account, string name, params string[] gm)
        {
            return Join(EnterWorld(account, name), new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" }, gm.SelectMany(Chat).ToArray(), Chat("/sys shwin PPe_Pet on"));
        }

        // A new character with unbound money and a GM pet of that level beside its first one (both in
        // chat), the pet window open and the pet of slot `out` (1 the first) called out.
        static string[] PetsOut(string account, int money, int level, int @out)
        {
            return Join(EnterWorld(account, account), new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" }, Chat("/sys money 1 " + money),
                Chat("/sys pet pet_xh_001.magic_weapon " + level), Chat("/sys shwin PPe_Pet on"),
                new[] { "click " + P + "zhuchong/lv1/b1", "wait 1", "click " + S + "lv1/sv/ExUIGrid/ExUIDragPanelContents/list/it" + @out + "/fuxuankuang", "click " + S + "b1", "wait 1" });
        }

        // The new character's pet is listed in the picker; picked, its details show; called out,
        // the window shows it and the picker no longer offers it. The pet show: the call tab's free call
        // shows the pet item called (PPS_PetShow) and waits for the next; another call would cost
        // the sheet's 50 bound yuanbao, which the user lacks: not offered; the ten-call, never free,
        // asks to confirm its price of 900. The pet bag lists the pet
        // to get for fragments with the 35 fragments in the bag (asked for as the pet window opened),
        // and the bag's fragments and 灵兽精华.
        [Fact]
        public void PetIsPickedCalledOutAndThePetBagShows()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(PetWindow("pet001", "灵宠", "/sys item f_sp_001_03.sitem 35"), new[]
            {
                "screen", "click " + P + "zhuchong/lv1/b1", "wait 1", Pick, "screen", "click " + S + "b1", "wait 1", "screen",
                "click " + P + "zhuchong/lv1/b1", "wait 1", "screen", "click " + S + "b_close",
                "click " + P + "lv1/t_zhaohuan", "wait 1", "screen", "click " + P + "zhaohuan/lv1/b3", "wait 3", "screen",
                "click PPS_PetShow/Anchor/Window/b_back", "click " + P + "zhaohuan/lv1/b3", "wait 1", "screen",
                "click " + P + "zhaohuan/lv1/b1", "wait 1", "screen", "click PAF_Affirm/Anchor/Window/b3",
                "click " + P + "zhaohuan/b_suipian", "wait 1", "screen",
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
            Assert.Contains("zhaohuan/lv1/rl3_3/rt0  label  今日免费次数：1/1", Harness.Window(s[4], "PPe_Pet"));
            Assert.Contains("zhaohuan/lv1/rl3_1/rt0  label  本次免费", Harness.Window(s[4], "PPe_Pet"));
            Assert.Contains("reward2/card1/it1/l_name/rt0  label  小狐", Harness.Window(s[5], "PPS_PetShow"));
            Assert.Contains("zhaohuan/lv1/rl3_3/rt0  label  今日免费次数：0/1", Harness.Window(s[5], "PPe_Pet"));
            Assert.Contains("rl3_1/rt1  label  后免费", Harness.Window(s[5], "PPe_Pet"));
            Assert.Null(Harness.Window(s[6], "PAF_Affirm"));
            Assert.Null(Harness.Window(s[6], "PPS_PetShow"));
            Assert.Contains("rl1/rt0  label  召唤需要消耗900\n", Harness.Window(s[7], "PAF_Affirm"));
            string bag = Harness.Window(s[8], "PPB_PetBag");
            Assert.Contains("it1/l1/rt0  label  小狐", bag);
            Assert.Contains("it1/pb1/l1  label  35/30", bag);
            Assert.Contains("bg/it1/l_name/rt0  label  小狐碎片", bag);
            Assert.Contains("bg/it1/l_num  label  ×35", bag);
            Assert.Contains("bg/it2/l_name/rt0  label  灵兽精华", bag);
            Assert.Contains("bg/it2/l_num  label  ×0", bag);
        }

        // OK with no pet picked calls nothing out and keeps the picker open; its one page has no next.
        // Play: the play tab shows the user's own pet house (its owner, its pets), with no play on
        // its own pets.
        [Fact]
        public void OkWithNoPetPickedCallsNothingOut()
        {
            using Harness h = new Harness().StartServer();
            string[] s = Screens(h.Play(Join(PetWindow("pet002", "空选"), new[]
            {
                "click " + P + "zhuchong/lv1/b1", "wait 1", "click " + S + "b1", "wait 1", "click " + S + "lv1/bright", "screen", "click " + S + "b_close",
                "click " + P + "lv1/t_wanshua", "wait 1", "screen",
            })));
            Assert.Contains("lv1/l2  label  0/1", Harness.Window(s[0], "PPS_PetSelect"));
            Assert.Contains("已经是最后一页", Harness.Window(s[0], "PBB_BulletinBoard"));
            Assert.DoesNotContain("lv1/l3", Harness.Window(s[0], "PPe_Pet"));
            string house = Harness.Window(s[1], "PPe_Pet");
            Assert.Contains("wanshua/lv2/name/rt0  label  空选的灵兽园", house);
            Assert.Contains("mission/it1/name/rt0  label  小狐", house);
            Assert.Contains("mission/it1/zhandouli/rt0  label  61", house);
            Assert.DoesNotContain("b_ok", house);
        }
    

        // Upgrade: the first pet (out) eats the GM pet picked in a food slot; the server's preview
        // shows the level, experience, properties and cost after, and eating them makes it so: the
        // food leaves the pet list and the cost leaves the money.
        [Fact]
        public void UpgradeEatsTheFoodPet()
        {
            using Harness h = new Harness().StartServer();
            string G = P + "shengji/";
            string[] s = Screens(h.Play(Join(PetsOut("petup01", 1000, 3, 1), new[]
            {
                "click " + P + "lv1/t_shengji", "wait 1", "click " + G + "sucai/it1/b1", "wait 1", Pick, "click " + S + "b1", "wait 1", "screen",
                "click " + G + "b2", "wait 1", Affirm, "wait 1", "screen", "click " + P + "lv1/t_zhuchong", "click " + P + "zhuchong/lv1/b1", "wait 1", "screen",
            })));
            string before = Harness.Window(s[0], "PPe_Pet");
            Assert.Contains(G + "sucai/it1/rl1/rt0  label  小狐", before);
            Assert.Contains(G + "xiangqing/l2/rt0  label  Lv.2/30", before);
            Assert.Contains(G + "xiangqing/p1/l1  label  50/200", before);
            Assert.Contains(G + "xiangqing/shuxing2/l1  label  11\n", before);
            Assert.Contains(G + "xiangqing/shuxing2/l2  label  12", before);
            Assert.Contains(G + "rl2/rt0  label  100", before);
            string after = Harness.Window(s[1], "PPe_Pet");
            Assert.Contains(G + "xiangqing/shuxing1/l1  label  2", after);
            Assert.Contains(G + "xiangqing/p1/l1  label  50/200", after);
            Assert.DoesNotContain("sucai/it1/rl1", after);
            Assert.Contains("lv1/l2  label  0/0", Harness.Window(s[2], "PPS_PetSelect"));
            Assert.Contains("lv1/l3  label  2/30", Harness.Window(s[2], "PPe_Pet"));
        }

        // Advance and resolve, the top level and too few materials: the pet at its top level (30)
        // cannot eat (the server refuses, it needs an advance) nor advance without two essences (the
        // server refuses, the pet stays 小狐); the first pet, still there (the picker's row keeps the
        // name it2 that the list gave it before), picked shows its resolve cost and resolved gives
        // them, for that cost; then the advance takes them, its money and lingqi, the effect
        // window shows and the pet out is 灵狐. A second pet's advance shows the effect again.
        [Fact]
        public void AdvanceNeedsTheEssencesThatResolveGives()
        {
            using Harness h = new Harness().StartServer();
            string J = P + "jinjie/", F = P + "fenjie/";
            string[] s = Screens(h.Play(Join(PetsOut("petadv01", 1500, 30, 2), new[]
            {
                "click " + P + "lv1/t_shengji", "wait 1", "click " + P + "shengji/sucai/it1/b1", "wait 1", Pick, "click " + S + "b1", "wait 1",
                "click " + P + "shengji/b2", "wait 1", Affirm, "wait 1", "screen",
                "click " + P + "lv1/t_jinjie", "wait 1", "screen", "click " + J + "b1", "wait 1", Affirm, "wait 1", "screen",
                "click " + P + "lv1/t_fenjie", "wait 1", "click " + F + "zb/it0/b1", "wait 1", "click " + S + "lv1/sv/ExUIGrid/ExUIDragPanelContents/list/it2/fuxuankuang", "screen", "click " + S + "b1", "wait 1", "screen",
                "click " + F + "b_fenjie", "wait 1", Affirm, "wait 1", "click " + P + "lv1/t_jinjie", "wait 1", "screen",
                "click " + J + "b1", "wait 1", Affirm, "wait 0.5", "screen", "wait 2", "click " + P + "lv1/t_zhuchong", "wait 1", "screen",
            }, Chat("/sys money 1 1000"), Chat("/sys pet pet_xh_001.magic_weapon 30"), Chat("/sys item f_jh_001_01.sitem 2"), new[]
            {
                "click " + P + "zhuchong/lv1/b1", "wait 1", Pick, "click " + S + "b1", "wait 1", "click " + P + "lv1/t_jinjie", "wait 1",
                "click " + J + "b1", "wait 1", Affirm, "wait 0.5", "screen",
            })));
            Assert.Contains("灵兽需要进阶", Harness.Window(s[0], "PBB_BulletinBoard"));
            s = s.Skip(1).ToArray();
            string ready = Harness.Window(s[0], "PPe_Pet");
            Assert.Contains(J + "xiangqing/rl1/rt0  label  小狐", ready);
            Assert.Contains(J + "xiangqing/rl2/rt0  label  灵狐", ready);
            Assert.Contains(J + "sucai/it4/rl1/rt0  label  灵兽精华", ready);
            Assert.Contains(J + "sucai/it4/l1/rt0  label  0/2", ready);
            Assert.Contains(J + "xiangqing/shuxing2/l2  label  69", ready);
            Assert.Contains("材料一不足", Harness.Window(s[1], "PBB_BulletinBoard"));
            Assert.Contains(J + "xiangqing/rl1/rt0  label  小狐", Harness.Window(s[1], "PPe_Pet"));
            Assert.Contains(S + "rl1/rt0  label  500", Harness.Window(s[2], "PPS_PetSelect"));
            string resolve = Harness.Window(s[3], "PPe_Pet");
            Assert.Contains(F + "rl1/rt0  label  500", resolve);
            Assert.Contains(F + "hj/it0/l_psh  label  2", resolve);
            Assert.Contains(J + "sucai/it4/l1/rt0  label  2/2", Harness.Window(s[4], "PPe_Pet"));
            Assert.NotNull(Harness.Window(s[5], "PPE_PetEffect"));
            Assert.Null(Harness.Window(s[6], "PPE_PetEffect"));
            Assert.Contains("zhuchong/lv1/lr1/rt0  label  灵狐", Harness.Window(s[6], "PPe_Pet"));
            Assert.NotNull(Harness.Window(s[7], "PPE_PetEffect"));
        }
    

        // Formation: the pet window's deputy tab shows 天地阵, the first formation, in use from the
        // start; its change button opens the formations window, which raises it (its skill works
        // from level 2, for 1000 money and 50 zhenqi); at its top level a raise is refused; the level
        // reset window shows what comes back and resets it; 四象阵 chosen and used is the one in use,
        // and the deputy tab shows it with its four places. There a pet set at a place taken by
        // another takes it, and the one there before is offered again; the attributes window adds
        // up the pets set.
        [Fact]
        public void FormationLevelsAndPlaces()
        {
            using Harness h = new Harness().StartServer();
            const string Z = "PZF_ZhenFa/Anchor/Window/zhenfa/lv1/";
            const string Formations = "PZF_ZhenFa/Anchor/Window/lv1/sv/ExUIGrid/ExUIDragPanelContents/list/";
            const string Places = P + "fuchong/lv1/sv/ExUIGrid/ExUIDragPanelContents/lv1/";
            string[] s = Screens(h.Play(Join(EnterWorld("petform01", "阵法"), new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" }, Chat("/sys money 1 1500"),
                Chat("/sys pet pet_xh_002.magic_weapon 2"), Chat("/sys shwin PPe_Pet on"), new[]
                {
                    "click " + P + "lv1/t_fuchong", "wait 1", "click " + P + "fuchong/lv1/b2", "wait 1", "screen",
                    "click " + Z + "b2", "wait 1", "screen", "click " + Z + "b2", "wait 1", "screen",
                    "click " + Z + "b3", "wait 1", "screen", "click PZD_ZhenfaDemotion/Anchor/Window/expend/b1", "wait 1", "screen",
                    "click " + Formations + "it2", "click " + Z + "b4", "wait 1", "screen",
                    "click PZF_ZhenFa/Anchor/Window/lv0/back1/b_close", "click " + Places + "it1/it1/b1", "wait 1", Pick, "click " + S + "b1", "wait 1", "screen",
                    "click " + Places + "it1/it1/b1", "wait 1", Pick, "click " + S + "b1", "wait 1", "click " + Places + "it2/it1/b1", "wait 1", "screen",
                    "click " + S + "b_close", "click " + P + "fuchong/lv1/b3", "wait 1", "screen",
                })));
            Assert.Contains(P + "fuchong/lv1/l6  label  天地阵", Harness.Window(s[0], "PPe_Pet"));
            string first = Harness.Window(s[0], "PZF_ZhenFa");
            Assert.Contains(Formations + "it1/rl1/rt0  label  天地阵", first);
            Assert.Contains("PZF_ZhenFa/zhenfa/lv1/l2  label  攻击阵", first);
            Assert.Contains(Formations + "it1/l2  label  已启用", first);
            Assert.Contains(Formations + "it2/l2  label  未启用", first);
            Assert.Contains(Z + "rl3/rt0  label  1000", first);
            Assert.Contains(Z + "rl2/rt0  label  50", first);
            Assert.Contains(Z + "sv/ExUIGrid/ExUIDragPanelContents/list/it1/l2  label  阵法加成：15", first);
            Assert.DoesNotContain(Z + "l4", first);
            string raised = Harness.Window(s[1], "PZF_ZhenFa");
            Assert.Contains(Formations + "it1/l1  label  Lv. 2", raised);
            Assert.Contains(Formations + "it1/l2  label  已启用", raised);
            Assert.Contains(Z + "l4  label  出战灵兽攻击提升5%", raised);
            Assert.Contains("阵法已达最高等级", Harness.Window(s[2], "PBB_BulletinBoard"));
            Assert.Contains(Formations + "it1/l1  label  Lv. 2", Harness.Window(s[2], "PZF_ZhenFa"));
            string reset = Harness.Window(s[3], "PZD_ZhenfaDemotion");
            Assert.Contains("expend/rl1/rt0  label  50", reset);
            Assert.Contains("expend/rl2/rt0  label  1000", reset);
            Assert.Contains(Formations + "it1/l1  label  Lv. 1", Harness.Window(s[4], "PZF_ZhenFa"));
            Assert.Null(Harness.Window(s[4], "PZD_ZhenfaDemotion"));
            Assert.Contains(Formations + "it1/l2  label  未启用", Harness.Window(s[5], "PZF_ZhenFa"));
            Assert.Contains(Formations + "it2/l2  label  已启用", Harness.Window(s[5], "PZF_ZhenFa"));
            Assert.Contains("PZF_ZhenFa/zhenfa/lv1/l2  label  防御阵", Harness.Window(s[5], "PZF_ZhenFa"));
            Assert.Contains(P + "fuchong/lv1/l6  label  四象阵", Harness.Window(s[5], "PPe_Pet"));
            Assert.Contains(Places + "it4/l5  label  天权位", Harness.Window(s[5], "PPe_Pet"));
            s = s.Skip(1).ToArray();
            string set = Harness.Window(s[5], "PPe_Pet");
            Assert.Contains(Places + "it1/l1/rt0  label  小狐", set);
            Assert.Contains(Places + "it1/l2  label  Lv:1", set);
            Assert.Contains(Places + "it1/l5  label  天枢位", set);
            Assert.Contains(Places + "it1/l1/rt0  label  灵狐", Harness.Window(s[6], "PPe_Pet"));
            Assert.Contains("lv1/l2  label  0/1", Harness.Window(s[6], "PPS_PetSelect"));
            Assert.Contains("/l_num  label  Lv.1", Harness.Window(s[6], "PPS_PetSelect"));
            Assert.Contains("it1/p1/rl1/rt0  label  灵兽加成3.4，VIP加成0.0", Harness.Window(s[7], "PPA_PetAttribute"));
        }

        // Skill learning and knowledge, a skill already known: the pet out learns the book's gift
        // (a candidate first, taken on the confirm window), then the same book is refused; its
        // knowledge draws two skills of the pool as candidates and takes them; a second knowledge
        // is refused, the money spent on the book and the first.
        [Fact]
        public void SkillsAreLearnedAndKnown()
        {
            using Harness h = new Harness().StartServer();
            const string L = "PSL_PetSkillLearn/Anchor/Window/lv", K = "PSK_PetSkillKnow/lv";
            string[] s = Screens(h.Play(Join(PetsOut("petskill01", 700, 1, 1), Chat("/sys item b_lz_001_01.sitem 2"), new[]
            {
                "click " + P + "zhuchong/lv1/b3", "wait 1", "screen", "click " + L + "3/b3", "wait 1", "screen",
                "click " + L + "3/b1", "wait 1", Affirm, "wait 1", "screen", "click " + L + "3/b3", "wait 1", "screen", "click " + L + "1/b_quxiao",
            }, Chat("/sys shwin PPe_Pet on"), new[]
            {
                "click " + P + "zhuchong/lv1/b2", "wait 1", "screen", "click " + K + "3/b3", "wait 1", Affirm, "wait 1", "screen",
                "click " + K + "3/b1", "wait 1", Affirm, "wait 1", "screen", "click " + K + "3/b3", "wait 1", Affirm, "wait 1", "screen",
            })));
            string learn = Harness.Window(s[0], "PSL_PetSkillLearn");
            Assert.Contains(L + "4/it1/l_name/rt0  label  技能书·利爪", learn);
            Assert.Contains(L + "3/rl1/rt0  label  200", learn);
            Assert.Contains(L + "4/it2/rl3/rt0  label  未开启", learn);
            Assert.Contains(L + "4/it4/rl3/rt0  label  未解锁", learn);
            Assert.Contains(L + "4/it6/rl1/rt0  label  利爪", Harness.Window(s[1], "PSL_PetSkillLearn"));
            string learned = Harness.Window(s[2], "PSL_PetSkillLearn");
            Assert.Contains(L + "4/it2/rl1/rt0  label  利爪", learned);
            Assert.DoesNotContain("it6/rl1", learned);
            Assert.Contains("灵兽已学会该技能", Harness.Window(s[3], "PBB_BulletinBoard"));
            Assert.DoesNotContain("it6/rl1", Harness.Window(s[3], "PSL_PetSkillLearn"));
            string know = Harness.Window(s[4], "PSK_PetSkillKnow");
            Assert.Contains(K + "3/rl1/rt0  label  500", know);
            Assert.Contains(K + "3/rl2/rt0  label  50", know);
            Assert.DoesNotContain("rl1/rt0  label  利爪", know);
            string drawn = Harness.Window(s[5], "PSK_PetSkillKnow");
            Assert.Contains("it6/rl1/rt0  label  ", drawn);
            Assert.True(drawn.Contains(K + "4/it6/rl1/rt0  label  利爪") ? drawn.Contains(K + "4/it7/rl1/rt0  label  坚壁") : drawn.Contains(K + "4/it7/rl1/rt0  label  利爪"), drawn);
            string known = Harness.Window(s[6], "PSK_PetSkillKnow");
            Assert.Contains(K + "4/it2/rl1/rt0  label  ", known);
            Assert.Contains(K + "4/it3/rl1/rt0  label  ", known);
            Assert.DoesNotContain("it6/rl1", known);
            Assert.Contains("铜钱不足", Harness.Window(s[7], "PBB_BulletinBoard"));
        }

        // Fashion advance and transform, too few materials: two 青衫 with one 时尚符 of two are
        // refused (材料一不足); with the second, the advance (its costs shown, the money's with the
        // legacy cost after a change of money) makes the main 青衫·灵 and uses up the other, so the
        // bag's fashions are 青衫·灵 alone; then 青衫·灵 (series place 1) joins 紫霞衣's series for
        // place 1's price and becomes 紫霞衣·青.
        [Fact]
        public void FashionAdvancesAndTransforms()
        {
            using Harness h = new Harness().StartServer();
            const string J = "PSJ_ShizhuangJJ/Anchor/Window/", F = "PFC_FashionChange/Anchor/Window/", Sell = "PSI_Sell/Anchor/Window/";
            const string List = Sell + "lv1/sv/ExUIGrid/ExUIDragPanelContents/list/";
            string[] s = Screens(h.Play(Join(EnterWorld("fashion01", "时装"), new[] { "click PCh_Chat/Anchor/Window/b1", "wait 1" }, Chat("/sys money 1 2000"),
                Chat("/sys item fs_yf_001_01.sitem 1"), Chat("/sys item fs_yf_001_01.sitem 1"), Chat("/sys item m_ss_001_01.sitem 1"),
                Chat("/sys item m_xt_001_01.sitem 1"), Chat("/sys shwin PSJ_ShizhuangJJ on"), new[]
                {
                    "click " + J + "lv1/it1/b1", "wait 1", "click " + List + "it1/ch_select", "click " + Sell + "b2", "wait 1",
                    "click " + J + "lv1/it2/b1", "wait 1", "click " + List + "it2/ch_select", "click " + Sell + "b2", "wait 1",
                }, Chat("/sys money 1 100"), new[]
                {
                    "screen", "click " + J + "lv0/b1", "wait 1", "screen",
                }, Chat("/sys item m_ss_001_01.sitem 1"), new[]
                {
                    "click " + J + "lv0/b1", "wait 1", Affirm, "wait 1", "click " + J + "lv1/it1/b1", "wait 1", "screen",
                    "click " + Sell + "b_close", "click " + J + "bquit",
                }, Chat("/sys item fs_zx_001_01.sitem 1"), Chat("/sys shwin PFC_FashionChange on"), new[]
                {
                    "click " + F + "jc/zb/it0/b1", "wait 1", "click " + List + "it1/ch_select", "click " + Sell + "b2", "wait 1",
                    "click " + F + "jc/zb/it1/b1", "wait 1", "click " + List + "it2/ch_select", "click " + Sell + "b2", "wait 1", "screen",
                    "click " + F + "jc/b_ok", "wait 1", "screen",
                })));
            string advance = Harness.Window(s[0], "PSJ_ShizhuangJJ");
            Assert.Contains(J + "lv1/it0/l_name/rt0  label  青衫·灵", advance);
            Assert.Contains(J + "lv1/rl4/rt0  label  50", advance);
            Assert.Contains(J + "lv1/rl5/rt0  label  1200", advance);
            Assert.Contains(J + "lv1/it3/l_num  label  1/2", advance);
            Assert.Contains("材料一不足", Harness.Window(s[1], "PBB_BulletinBoard"));
            string fashions = Harness.Window(s[2], "PSI_Sell");
            Assert.Contains(List + "it1/l_name/rt0  label  青衫·灵", fashions);
            Assert.DoesNotContain("it2", fashions);
            Assert.DoesNotContain("l_name", Harness.Window(s[2], "PSJ_ShizhuangJJ"));
            string trans = Harness.Window(s[3], "PFC_FashionChange");
            Assert.Contains(F + "jc/rl1/rt0  label  500", trans);
            Assert.Contains(F + "jc/zb/it3/l_name/rt0  label  紫霞衣·青", trans);
            Assert.Contains(F + "jc/zb/it0/l_name/rt0  label  紫霞衣·青", Harness.Window(s[4], "PFC_FashionChange"));
        }
    }
}

/*
 * Runs the tabbed award window. Awake copies a template tab six times and binds each tab to a
 * content object under "lv3" that carries its own sub-panel component. It also registers event
 * handlers that keep a red count badge on each tab up to date. OnShow presses one tab, picked
 * either from show arguments stored under "PAw_Award" or from the first category with something to
 * claim, and then refreshes the badges. OnRemove unregisters the same handlers, but only if Awake
 * ran to its end.
 */
using Common;
using System;
using System.Collections.Generic;
using FenteDex;
using UnityEngine;

class AwardPanel : GameUIPanelBase
{
    /// <summary>
    /// Content objects under "lv3", shown through the tabs; mRechargeObj is only looked up and
    /// hidden in Awake.
    /// </summary>
    GameObject mAchieveObj = null, mDailyObj = null, mPresentObj = null, mGrowUpObj = null, mJiHuoObj = null,
               mRechargeObj = null,mOfflineObj = null;
    GameObject mMonthCardObj = null;
    /// <summary>
    /// Each tab found in Awake gets its content object as relateObject, which links the tab to the
    /// panel it reveals.
    /// </summary>
    ExUITab tabDaily, tabTarget, tabPresent, tabGrowUp, tabOfflineGift, tabRecharge, tabJiHuo, tabMonthCard;
    ExUIButton mButtonQuit;
    ExUIButton mBtnGain;

    /// <summary>
    /// Sub-panel components added at runtime to the content objects; the tab click handlers re-add
    /// one if its field is null.
    /// </summary>
    public UIAchievementPanel mUIAchievementPanel = null;
    private LoginMissionPanel mUILoginMissonPanel = null;
    public GrowUpMissionPanel mUIGrowUpMissionPanel = null;
    public ActiveCodePanel mActiveCodePanel = null;
	UIPresent	mUIPresent = null;
    //离线经验选项卡
    UIOfflineGiftPanel mUIOfflineGiftPanel = null;
    //月卡面板
    VipCardPanel mMonthCardPanel = null;
    //初始化记录变量
    bool mInitLized = false;

    /// <summary>
    /// Each label/sprite pair forms the badge of one tab: the label holds the count and the sprite
    /// is active only while the count is nonzero.
    /// </summary>
    UILabel mDailyLabel = null;
    UISprite mDailySprite = null;
    UILabel mTargetLabel = null;
    UISprite mTargetSprite = null;
    UILabel mCompensateLabel = null;
    UISprite mCompensateSprite = null;
    UILabel mGrowUpLabel = null;
    UISprite mGrowUpSprite = null;
    UISprite mJiHuoSprite = null;
    UILabel mRechargeLabel = null;
    UISprite mRechargeSprite = null;

    //存放月卡信息(存储按钮名字和标签)
    UILabel mMonthCardLabel = null;
    UISprite mMonthCardSprite = null;

    UILabel mOfflineGiftStateLabel = null;
    UISprite mOfflineGigtSprite = null;

    /// <summary>
    /// Both buttons are found under "recharge/lv0" inside the hidden recharge content object.
    /// </summary>
    ExUIButton mChargeBtn = null;

    ExUIButton mVipBtn = null;



    #region 方法定义

    /// <summary>
    /// Grid holding the tab items; it is laid out again on every OnShow.
    /// </summary>
    ExUIGrid grid;

    // Use this for initialization
	void Awake () {
        //----------------------------------------
        //得出必要的控件
        GameObject window = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        // Any lookup that fails here returns before mInitLized is set and before any event handler
        // is registered, leaving the window without tabs or badge updates.
        if (null == window)
        {
            return;
        }

        GameObject goLevel3 = ObjectCommon.GetChild(window, "lv3", false);
        if (null == goLevel3)
        {
            return;
        }

        GameObject goLevel2 = ObjectCommon.GetChild(window, "lv2", false);
        if (null == goLevel2)
        {
            return;
        }

        GameObject AUIGridRoot = ObjectCommon.GetChild(goLevel2, "sv/ExUIGrid", false);
        if (null == AUIGridRoot)
        {
            return;
        }

        grid = AUIGridRoot.GetComponent<ExUIGrid>();
        if (null == grid)
        {
            return;
        }


        //----------------------ExUIGrid里的选项卡子控件的属性设置-----------------------
        GameObject itemOff = ObjectCommon.GetChild(AUIGridRoot, "it0", false);
        if (null == itemOff)
        {
            UnityEngine.Debug.LogError("ExUIGrid it0 is null!");
            return;
        }
        // The template "it0" stays hidden, and six active copies are named "0it0" to "5it0" by
        // prefixing the loop index; the tab lookups below find the copies by these exact names.
        itemOff.SetActive(false);
        for (int i = 0; i < 6; ++i)
        {
            GameObject item = NGUITools.AddChild(AUIGridRoot, itemOff);
            item.SetActive(true);
            item.name = string.Format("{0}it0", i);
            // Every copy starts at the template's position; the Reposition call after the loop
            // lays them out in the grid.
            item.transform.localPosition = itemOff.transform.localPosition;
        }

        grid.sorted = true;
        grid.Reposition();

        //---------------------------每日奖励---------------------------
        tabDaily = ObjectCommon.GetChildExUITab(AUIGridRoot, "1it0");
        // Every tab block follows the same steps: set the tab text from the string table by key,
        // find and hide its content object, link it as relateObject, attach the sub-panel, then
        // blank the badge label "Nit0/l1" and hide the badge sprite "Nit0/s1".
        if(null != tabDaily)
        {
            tabDaily.label.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("tab_LoginMission");
            mDailyObj = ObjectCommon.GetChild(goLevel3, "dailyaward", false);
            if (null != mDailyObj)
            {
                mDailyObj.SetActive(false);
                tabDaily.relateObject = mDailyObj;
                mUILoginMissonPanel = mDailyObj.AddComponent<LoginMissionPanel>();
                if (null == mUILoginMissonPanel)
                {
                    mUILoginMissonPanel = mDailyObj.AddComponent<LoginMissionPanel>();
                }
            }
            //----------------红色提示
            mDailyLabel = ObjectCommon.GetChildUILabel(AUIGridRoot, "1it0/l1");
            if (null != mDailyLabel)
            {
                mDailyLabel.text = string.Empty;
            }
            mDailySprite = ObjectCommon.GetChildUISprite(AUIGridRoot, "1it0/s1");
            if (null != mDailySprite)
            {
                mDailySprite.gameObject.SetActive(false);
            }
        }

        //---------------------------成就---------------------------
        tabTarget = ObjectCommon.GetChildExUITab(AUIGridRoot, "2it0");
        if (null != tabTarget)
        {
            tabTarget.label.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("tab_Achievement");
            mAchieveObj = ObjectCommon.GetChild(goLevel3, "target", false);
            if (null != mAchieveObj)
            {
                mAchieveObj.SetActive(false);
                tabTarget.relateObject = mAchieveObj;
                mUIAchievementPanel = mAchieveObj.AddComponent<UIAchievementPanel>();
                if (null == mUIAchievementPanel)
                {
                    mUIAchievementPanel = mAchieveObj.AddComponent<UIAchievementPanel>();
                }
            }
            //----------------红色提示
            mTargetLabel = ObjectCommon.GetChildUILabel(AUIGridRoot, "2it0/l1");
            if (null != mTargetLabel)
            {
                mTargetLabel.text = string.Empty;
            }
            mTargetSprite = ObjectCommon.GetChildUISprite(AUIGridRoot, "2it0/s1");
            if (null != mTargetSprite)
            {
                mTargetSprite.gameObject.SetActive(false);
            }
        }
        //---------------------------成长基金---------------------------
        tabGrowUp = ObjectCommon.GetChildExUITab(AUIGridRoot, "3it0");
        if (null != tabGrowUp)
        {
            tabGrowUp.label.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("tab_GrowUpMission");
            mGrowUpObj = ObjectCommon.GetChild(goLevel3, "growup", false);
            if (null != mGrowUpObj)
            {
                mGrowUpObj.SetActive(false);
                tabGrowUp.relateObject = mGrowUpObj;
                mUIGrowUpMissionPanel = mGrowUpObj.AddComponent<GrowUpMissionPanel>();
                if (null == mUIGrowUpMissionPanel)
                {
                    mUIGrowUpMissionPanel = mGrowUpObj.AddComponent<GrowUpMissionPanel>();
                }
            }
            //----------------红色提示
            mGrowUpLabel = ObjectCommon.GetChildUILabel(AUIGridRoot, "3it0/l1");
            if (null != mGrowUpLabel)
            {
                mGrowUpLabel.text = string.Empty;
            }
            mGrowUpSprite = ObjectCommon.GetChildUISprite(AUIGridRoot, "3it0/s1");
            if (null != mGrowUpSprite)
            {
                mGrowUpSprite.gameObject.SetActive(false);
            }
        }
        //---------------------------补偿领取---------------------------
        tabPresent = ObjectCommon.GetChildExUITab(AUIGridRoot, "4it0");

        if (null != tabPresent)
        {
            tabPresent.label.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("tab_Gift");
            mPresentObj = ObjectCommon.GetChild(goLevel3, "compensate", false);
            if (null != mPresentObj)
            {
                mPresentObj.SetActive(false);
                tabPresent.relateObject = mPresentObj;
                mUIPresent = mPresentObj.AddComponent<UIPresent>();

                if (null == mUIPresent)
                {
                    mUIPresent = mPresentObj.AddComponent<UIPresent>();
                }
            }

            //----------------红色提示
            mCompensateLabel = ObjectCommon.GetChildUILabel(AUIGridRoot, "4it0/l1");
            if (null != mCompensateLabel)
            {
                mCompensateLabel.text = string.Empty;
            }
            mCompensateSprite = ObjectCommon.GetChildUISprite(AUIGridRoot, "4it0/s1");
            if (null != mCompensateSprite)
            {
                mCompensateSprite.gameObject.SetActive(false);
            }
        }

        //---------------------------离线经验---------------------------
        tabOfflineGift = ObjectCommon.GetChildExUITab(AUIGridRoot, "5it0");
        if (null != tabOfflineGift)
        {
            tabOfflineGift.label.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("tab_OfflineGift");
            mOfflineObj = ObjectCommon.GetChild(goLevel3, "offlineaward", false);
            if (null != mOfflineObj)
            {
                mOfflineObj.SetActive(false);
                tabOfflineGift.relateObject = mOfflineObj;
                mUIOfflineGiftPanel = mOfflineObj.AddComponent<UIOfflineGiftPanel>();
                if (null == mUIOfflineGiftPanel)
                {
                    mUIOfflineGiftPanel = mOfflineObj.AddComponent<UIOfflineGiftPanel>();
                }
            }
            //----------------红色提示
            mOfflineGiftStateLabel = ObjectCommon.GetChildUILabel(AUIGridRoot, "5it0/l1");
            if (null != mOfflineGiftStateLabel)
            {
                mOfflineGiftStateLabel.text = string.Empty;
            }
            mOfflineGigtSprite = ObjectCommon.GetChildUISprite(AUIGridRoot, "5it0/s1");
            if (null != mOfflineGigtSprite)
            {
                mOfflineGigtSprite.gameObject.SetActive(false);
            }
        }

        // 激活码,暂时无用
        mJiHuoObj = ObjectCommon.GetChild(goLevel3, "jihuoma", false);
        // This object has no tab in the grid; only OnTabJiHuoClicked shows it, attaching an
        // ActiveCodePanel to it.
        if (null != mJiHuoObj)
        {
            mJiHuoObj.SetActive(false);
        }

        //ExUIGrid里面
        GameObject goIt1 = ObjectCommon.GetChild(AUIGridRoot, "it1", false);
        // The grid's "it1" child and the recharge content object are hidden and get no tab.
        if (null != goIt1)
        {
            goIt1.gameObject.SetActive(false);
        }
        mRechargeObj = ObjectCommon.GetChild(goLevel3, "recharge", false);
        if (null != mRechargeObj)
        {
            mRechargeObj.SetActive(false);
        }

        //---------------------------------------月卡-------------->
        tabMonthCard = ObjectCommon.GetChildExUITab(AUIGridRoot, "0it0");
        // The month card uses the copy "0it0", while daily, achievement, grow-up, present and
        // offline use "1it0" to "5it0".
        if (null != tabMonthCard)
        {
            tabMonthCard.label.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("MonthCard");
            mMonthCardObj = ObjectCommon.GetChild(goLevel3, "monthcard", false);
            if (null != mMonthCardObj)
            {
                mMonthCardObj.SetActive(false);
                tabMonthCard.relateObject = mMonthCardObj;
                mMonthCardPanel = mMonthCardObj.AddComponent<VipCardPanel>();
                if (null == mMonthCardPanel)
                {
                    mMonthCardPanel = mMonthCardObj.AddComponent<VipCardPanel>();
                }
            }
            //----------------红色提示
            mMonthCardLabel = ObjectCommon.GetChildUILabel(AUIGridRoot, "0it0/l1");
            if (null != mMonthCardLabel)
            {
                mMonthCardLabel.text = string.Empty;
            }
            mMonthCardSprite = ObjectCommon.GetChildUISprite(AUIGridRoot, "0it0/s1");
            if (null != mMonthCardSprite)
            {
                mMonthCardSprite.gameObject.SetActive(false);
            }
        }

        //---------------Btns---------------------退出
        mButtonQuit = ObjectCommon.GetChildExUIButton(window, "lv1/b_quit");
        if (null != mButtonQuit)
        {
            mButtonQuit.OnButtonClick = OnButtonQuitClicked;
        }

        mChargeBtn = ObjectCommon.GetChildExUIButton(goLevel3, "recharge/lv0/b_chongzhi");
        if (mChargeBtn != null)
        {
            mChargeBtn.OnButtonClick = OnShowChargePanel;
        }

        mVipBtn = ObjectCommon.GetChildExUIButton(goLevel3, "recharge/lv0/b_vip");
        if (mVipBtn != null)
        {
            mVipBtn.OnButtonClick = OnShowVipPanel;
        }

        // The handlers registered next pair up with the removals in OnRemove: four events go to
        // FlushRedIcon, riches changes go to OnRichesChanged, offline experience goes to
        // OnOfflineExpChanged and VIP card changes go to MonthCardChange. Adding one here needs a
        // matching removal there.
        mInitLized = true;

        //更新单个任务
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEOtherQuestChanged, FlushRedIcon);
        //补偿
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEGiftStateChange, FlushRedIcon);
        //成长基金
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEGrowUpMissionStateChange, FlushRedIcon);
        //充值
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GERechargeMissionStateChange, FlushRedIcon);
        //人民币改变
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GERichesChanged, OnRichesChanged);
        //离线经验改变
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEOfflineExpChange, OnOfflineExpChanged);
        //月卡状态改变
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEVipCardChange, MonthCardChange);
    }
    private void OnOfflineExpChanged(ClientEvent eve)
    {
        // All badges are recomputed, not only the offline one.
        SetRedIcon();
    }
    private void OnShowChargePanel()
    {
        // Recharging is handed to ChargeManager; this window stays as it is.
        FenteDex.Singleton<ChargeManager>.Instance.Go2Charge();
    }
    //开通会员操作
    private void OnShowVipPanel()
    {
        // "PPA_PayAward" opens with "SelectVipTab" as its argument only when it isn't already
        // visible; a click while it is visible does nothing.
        if (!GameUIManager.instance.IsPanelVisible("PPA_PayAward"))
        {
            List<string> openArgs = new System.Collections.Generic.List<string>();
            openArgs.Add("SelectVipTab");
            GameUIManager.instance.ShowWindow("PPA_PayAward", true, openArgs, null);
        }
    }
    private UIOfflineGiftPanel getOfflineGiftPanel()
    {
        return mUIOfflineGiftPanel;
    }
    //更新单个任务
    void FlushRedIcon(ClientEvent eve)
    {
        // Shared by the quest, gift, grow-up and recharge events; each of them recomputes every
        // quest, present and offline badge.
        SetRedIcon();
    }
    void OnRichesChanged(ClientEvent eve)
    {
        // TRichesCount is the starting value; if GetParameter leaves it unchanged, the check below
        // fails and nothing is refreshed.
        TRichesType type = TRichesType.TRichesCount;
        eve.GetParameter(ref type, 0);
        // Only OfflineFriendPoint changes matter, because it is the only riches type SetRedIcon
        // reads.
        if (type != TRichesType.OfflineFriendPoint)
        {
            return;
        }
        SetRedIcon();
    }


	public override void OnShow(object showParam)
    {
        #region 从主界面的OA按钮打开窗口
        // Null means the window was opened without arguments, and a tab is then picked
        // automatically.
        List<string> openArgs = GameUIManager.instance.GetShowArgs("PAw_Award") as List<string>;
        if (openArgs == null)
        {
            // The first category with something claimable wins, in the order login, achievement,
            // grow-up, present, with the daily tab as the fallback. For example, 0 login and 2
            // achievement quests press the achievement tab. The offline and month card tabs are
            // never picked this way.
            if (FenteDex.Singleton<QuestMgrEx>.GetInstance().GetOtherQuestCanCommitNB(Common.enQuestType.MISSION_TYPE_LOGIN) > 0)
            {
                if (null != tabDaily)
                {
                    tabDaily.pressed = true;
                }
            }
            else if (FenteDex.Singleton<QuestMgrEx>.GetInstance().GetOtherQuestCanCommitNB(Common.enQuestType.MISSION_TYPE_ACHIEVE) > 0)
            {
                if (null != tabTarget)
                {
                    tabTarget.pressed = true;
                }
            }
            else if (FenteDex.Singleton<QuestMgrEx>.GetInstance().GetOtherQuestCanCommitNB(Common.enQuestType.MISSION_TYPE_GROWUP) > 0)
            {
                if (null != tabGrowUp)
                {
                    tabGrowUp.pressed = true;
                }
            }
            else if ( FenteDex.Singleton<PresentManager>.Instance.GetPresentListCount(true) > 0 )
            {
                if (null != tabPresent)
                {
                    tabPresent.pressed = true;
                }
            }
            else
            {
                if (null != tabDaily)
                {
                    tabDaily.pressed = true;
                }
            }
        }
        #endregion
        else  
        {
            // An empty argument list presses no tab here, but the arguments are still removed
            // below.
            if (openArgs.Count >= 1)
            {
                int showIndex = 0;
                try
                {
                    // A first argument that isn't a number is logged and leaves showIndex at 0,
                    // which selects the daily tab.
                    showIndex = System.Convert.ToInt32(openArgs[0]);
                }
                catch (Exception e)
                {
                    DebugLog.LogException(e.Message.ToString());
                }

                // Show indexes don't match the grid item names: 0 daily ("1it0"), 1 achievement, 2
                // grow-up, 3 present, 4 offline ("5it0"), 6 month card ("0it0"), 5 the recharge
                // tab field. Any other value presses the daily tab.
                switch (showIndex)
                {
                    case 0:
                        if (null != tabDaily)
                        {
                            tabDaily.pressed = true;
                        }
                        break;
                    case 1:
                        if (null != tabTarget)
                        {
                            tabTarget.pressed = true;
                        }
                        break;
                    case 2:
                        if (null != tabGrowUp)
                        {
                            tabGrowUp.pressed = true;
                        }
                        break;
                    case 3:
                        if (null != tabPresent)
                        {
                            tabPresent.pressed = true;
                        }
                        break;
                    case 4:
                        if (null != tabOfflineGift)//离线经验
                        {
                            tabOfflineGift.pressed = true;
                        }
                        break;
                    case 6:
                        if (null != tabMonthCard)//月卡
                        {
                            tabMonthCard.pressed = true;
                        }
                        break;
                    case 5:
                        if (null != tabRecharge)//充值，但无点这一项(只是界面领取一次性的奖励)
                        {
                            tabRecharge.pressed = true;
                        }
                        break;

                    default:
                        tabDaily.pressed = true;
                        break;
                }
            }

            // The arguments are consumed here, so a later opening without new arguments goes
            // through the automatic choice.
            GameUIManager.instance.RemoveShowArgs("PAw_Award");

        }

        // Badges are refreshed on every show, because events that fired while the window was
        // closed have already been handled.
        SetRedIcon();
        SetMonthCardRedIcon();
        if (null != grid)
        {
            grid.sorted = true;
            grid.Reposition();
        }

    }
    /// <summary>
    /// Quest and present counts are cast to uint before they are shown. The offline badge shows 1
    /// whenever any OfflineFriendPoint is held, not the amount. The month card badge is set apart,
    /// in SetMonthCardRedIcon.
    /// </summary>
    private void SetRedIcon()
    {
        ShowRedIcon((uint)FenteDex.Singleton<QuestMgrEx>.GetInstance().GetOtherQuestCanCommitNB(Common.enQuestType.MISSION_TYPE_LOGIN), ref mDailyLabel, ref mDailySprite);
        ShowRedIcon((uint)FenteDex.Singleton<QuestMgrEx>.GetInstance().GetOtherQuestCanCommitNB(Common.enQuestType.MISSION_TYPE_ACHIEVE), ref mTargetLabel, ref mTargetSprite);
        ShowRedIcon((uint)FenteDex.Singleton<PresentManager>.Instance.GetPresentListCount(true), ref mCompensateLabel, ref mCompensateSprite);
        ShowRedIcon((uint)FenteDex.Singleton<QuestMgrEx>.GetInstance().GetOtherQuestCanCommitNB(Common.enQuestType.MISSION_TYPE_GROWUP), ref mGrowUpLabel, ref mGrowUpSprite);
        uint count = 0;
        //满足离线经验的话显示离线经验的标签
        if (FenteDex.Singleton<Riches>.GetInstance().GetRiches(Common.TRichesType.OfflineFriendPoint) != 0)
        {
            count = 1;
        }
        ShowRedIcon(count, ref mOfflineGiftStateLabel, ref mOfflineGigtSprite);
    }
    /// <summary>
    /// Does nothing unless both the label and the sprite exist. Zero clears the text and hides the
    /// sprite; any other count is written as text with the sprite shown, so 3 gives "3". The ref
    /// parameters are only read.
    /// </summary>
    void ShowRedIcon(uint numbersOfAcievement, ref UILabel uiLabel, ref UISprite uiSprite)
    {
        if (null == uiLabel)
        {
            return;
        }
        if (null == uiSprite)
        {
            return;
        }
        if (0 == numbersOfAcievement)
        {
            uiLabel.text = string.Empty;
            uiSprite.gameObject.SetActive(false);
        }
        else
        {
            uiLabel.text = numbersOfAcievement.ToString();
            uiSprite.gameObject.SetActive(true);
        }
    }

    private void MonthCardChange(ClientEvent eve)
    {
        SetMonthCardRedIcon();
    }

    /// <summary>
    /// 设置月卡红色小点
    /// </summary>
    private void SetMonthCardRedIcon()
    {
        
        // The badge shows "1" only when the VIP card is active and GetHasVipCardGift returns true;
        // an inactive card hides it whatever the gift state.
        if (null == mMonthCardLabel || null == mMonthCardSprite)
        {
            return;
        }
        if (!FenteDex.Singleton<VipManager>.GetInstance().GetVipCardActived())
        {
            mMonthCardLabel.text = string.Empty;
            mMonthCardSprite.gameObject.SetActive(false);
        }
        else
        {
            bool isGiftTake = FenteDex.Singleton<VipManager>.GetInstance().GetHasVipCardGift();
            if (isGiftTake)
            {
                mMonthCardLabel.text = "1";
                mMonthCardSprite.gameObject.SetActive(true);
            }
            else
            {
                mMonthCardLabel.text = string.Empty;
                mMonthCardSprite.gameObject.SetActive(false);
            }
        }
    }

    public override void OnRemove()
    {

        // If Awake returned early, no handlers were registered, so everything below, including the
        // clearing of fields, is skipped.
        if (!mInitLized)
        {
            return;
        }

        if (null != mButtonQuit)
        {
            mButtonQuit.OnButtonClick = null;
        }
        #region Tab按钮
        
        if (null != tabDaily)
        {
            tabDaily.OnClickHandler = null;
        }
        if (null != tabPresent)
        {
            tabPresent.OnClickHandler = null;
        }
        if (null != tabTarget)
        {
            tabTarget.OnClickHandler = null;
        }
        if (null != tabGrowUp)
        {
            tabGrowUp.OnClickHandler = null;
        }
        if (null != tabJiHuo)
        {
            tabJiHuo.OnClickHandler = null;
        }
        if (null != tabRecharge)
        {
            tabRecharge.OnClickHandler = null;
        }
        #endregion

        // The present sub-panel is the only one whose OnRemove is called from here.
        if (null != mUIPresent)
        {
            mUIPresent.OnRemove();
        }

        mChargeBtn = null;

        //更新单个任务
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEOtherQuestChanged, FlushRedIcon);
        //补偿
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEGiftStateChange, FlushRedIcon);
        //成长基金
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEGrowUpMissionStateChange, FlushRedIcon);
        //充值
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GERechargeMissionStateChange, FlushRedIcon);
        //人民币改变
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GERichesChanged, OnRichesChanged);
        //离线经验改变
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEOfflineExpChange, OnOfflineExpChanged);
        //月卡状态改变
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEVipCardChange, MonthCardChange);
        // References to the sub-panels and to the month card controls are dropped once the
        // handlers are gone.
        mUIAchievementPanel = null;
        mUILoginMissonPanel = null;
        mUIGrowUpMissionPanel = null;
        mActiveCodePanel = null;
        mUIPresent = null;
        mUIOfflineGiftPanel = null;

        mMonthCardLabel = null;//月卡文本框
        mMonthCardObj = null;//月卡gameobject
        mMonthCardSprite = null;//月卡贴图
        tabMonthCard = null;//月卡按钮
        mMonthCardPanel = null;//月卡面板
    }

    public override void OnClose()
    {
        // Closing is passed on only to the present sub-panel.
        if (null != mUIPresent)
        {
            mUIPresent.OnClose();
        }
    }

    #endregion
    void OnButtonQuitClicked()
    {
		// The window is closed through GameUIManager by its own name with visibility false.
		GameUIManager.instance.ShowWindow("PAw_Award", false);
    }
    #region 选项卡事件
    void OnTabDailyClicked()
    {
        // Every tab handler follows the same steps: return if the content object is missing,
        // attach the sub-panel if the field is null, then activate the object and call the
        // sub-panel's OnShow.
        if (null == mDailyObj)
        {
            return;
        }
        if (null == mUILoginMissonPanel)
        {
            mUILoginMissonPanel = mDailyObj.AddComponent<LoginMissionPanel>();
        }
        if (null != mUILoginMissonPanel)
        {
            mDailyObj.SetActive(true);
            mUILoginMissonPanel.OnShow();
        }
    }

    void OnTabTargetClicked()
    {
        if (null == mAchieveObj)
        {
            return;
        }
        if (null == mUIAchievementPanel)
        {
            mUIAchievementPanel = mAchieveObj.AddComponent<UIAchievementPanel>();
        }
        if (null != mUIAchievementPanel)
        {
            mAchieveObj.SetActive(true);
            mUIAchievementPanel.OnShow();
        }
    }
	
	void OnTabPresentClicked()
	{
        if (null == mPresentObj)
        {
            return;
        }
        if (null == mUIPresent)
        {
            mUIPresent = mPresentObj.AddComponent<UIPresent>();
        }
        if (null != mUIPresent)
        {
            mPresentObj.SetActive(true);
            mUIPresent.OnShow();
        }
	}

    void OnTabGrowUpClicked()
    {
        if (null == mGrowUpObj)
        {
            return;
        }
        if (null == mUIGrowUpMissionPanel)
        {
            mUIGrowUpMissionPanel = mGrowUpObj.AddComponent<GrowUpMissionPanel>();
        }
        if (null != mUIGrowUpMissionPanel)
        {
            mGrowUpObj.SetActive(true);
            mUIGrowUpMissionPanel.OnShow();
        }
    }

    void OnTabJiHuoClicked()
    {
        if (null == mJiHuoObj)
        {
            return;
        }
        if (null == mActiveCodePanel)
        {
            // The content object was hidden in Awake, so the new component's Awake runs only when
            // the object is activated below; activating before OnShow lets ActiveCodePanel find
            // its input field before OnShow clears it.
            mActiveCodePanel = mJiHuoObj.AddComponent<ActiveCodePanel>();
        }
        if (null != mActiveCodePanel)
        {

            mJiHuoObj.SetActive(true);
            mActiveCodePanel.OnShow();
        }

    }

    /// <summary>
    /// The body is empty, so this handler has no effect.
    /// </summary>
    void OnTabRechargeClicked()
    {
    }

    void OnOfflineExpClicked()
    {
        // The offline panel follows the same steps as the other tabs, using the "offlineaward"
        // object found in Awake.
        if (null == mOfflineObj)
        {
            return;
        }
        if (null == mUIOfflineGiftPanel)
        {
            mUIOfflineGiftPanel = mOfflineObj.AddComponent<UIOfflineGiftPanel>();
        }
        if (null != mUIOfflineGiftPanel)
        {
            mOfflineObj.SetActive(true);
            mUIOfflineGiftPanel.OnShow();
        }
    }
    #endregion

}

/*
 * Drives the PvP match-request panel, which shows the player's own head, level, score, rank and
 * honor-gain count, four neighbouring leaderboard rows and up to two reward slots, and lets the
 * player apply for or cancel matching. Awake resolves the widgets under Anchor/Window and
 * registers seven event handlers plus a present-list callback, and OnRemove unregisters the same
 * set. OnShow sends requests to the managers, then calls the handlers directly to paint what the
 * managers already hold; later events repaint single parts. Reward state lives in mCurShowPresent,
 * which FlushReward chooses and WantGainReward reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using FenteDex;
using T3Sheets;
using T3StringManager;
using UnityEngine;

/// <summary>
/// 申请匹配窗口
/// </summary>
class UIPvPAskForMatch : GameUIPanelBase
{

    // 显示的礼包上限
    private const Int32 mRewardCount = 2;

    // 查看此数目以上的排名获取的物品
    private const Int32 mShowRewardCount = 30;

    #region 变量控件
    private ExUIButton mClose;
    private ExUIButton mOk;
    private ExUIButton mHonorShop;
    private UILabel mLblPvPScore;
    /// <summary>
    /// Four row roots and their PlayerItem wrappers, index-aligned; OnReceivePeerList fills row i
    /// from neighbour i.
    /// </summary>
    private GameObject[] mAroundPlayers;
    private PlayerItem[] mAroundPlayersItems;
    private List<TLeaderboardNode> mAroundPlayInfos;
    private UILabel mNameLabel;
    private UILabel mLevelLabel;
    private ExUIRichLabel mRankLabel;
    //头像模块
    private SimpleIcon mHeadSprite;
    /// <summary>
    /// Reward slot widgets, each array sized by mRewardCount (2); an entry stays null when its
    /// child is missing, so every use checks both the length and the entry.
    /// </summary>
    private UISheetItem[] mRewardItem;
    private UILabel[] mRewardCountLabel;
    private ExUIRichLabel[] mRewardNameLabel;
    private ExUIButton mBtnGainReward;
    private UISprite mGainedSprite;
    private GameObject mEffect;
    private ExUIButton mRankListButton;
    /// <summary>
    /// Shows the current and maximum honor-gain count as text set by OnPvPTimesChange.
    /// </summary>
    private ExUIRichLabel mPvPTimes;
    //展示的奖品
    private PresentManager.SActivePresent mCurShowPresent;
    #endregion

    #region 初始化，添加回收事件
    /// <summary>
    /// 移除窗口
    /// </summary>
    public override void OnRemove()
    {
        // Every handler registered in Awake is removed here, one for one; a handler left
        // registered would keep the manager holding delegates bound to this panel and calling them
        // after removal.
        ClientEventManager.Instance.RemoveProcessFunction(GameEventID.GEPvPScoreChanged, OnPvPScoreChanged);
        ClientEventManager.Instance.RemoveProcessFunction(GameEventID.GEPvPHonorChanged, OnPvPHonorChanged);
        ClientEventManager.Instance.RemoveProcessFunction(GameEventID.GERECEIVEPVPRANK, OnReceivePeerList);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEPVPStateChanged, this.OnPVPStateChanged);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEDONTHAVERANKDATA, this.OnDontHavaRankData);
        ClientEventManager.Instance.RemoveProcessFunction(GameEventID.GEUIShowPVPReward, this.OnShowPVPReward);
        ClientEventManager.Instance.RemoveProcessFunction(GameEventID.GEPvPTimesChange, this.OnPvPTimesChange);
        Singleton<PresentManager>.GetInstance().UnRegisterPresentListChangedHandle(FlushReward);
        mAroundPlayers = null;
        mAroundPlayersItems = null;
        mAroundPlayInfos = null;
        mClose = null;
        mOk = null;
        mHonorShop = null;
        mLblPvPScore = null;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Awake()
    {
        //显示的所有信息
        mAroundPlayers = new GameObject[4];
        // The row count of 4 matches OnReceivePeerList, which only accepts a neighbour list of
        // exactly four entries.
        mAroundPlayersItems = new PlayerItem[4];
        mAroundPlayInfos = new List<TLeaderboardNode>();

        // 获取根节点
        var win = ObjectCommon.GetChild(this.gameObject, "Anchor/Window");
        for (int i = 0; i < 4; i++)
        {
            // Rows are found at lv4/group1 to lv4/group4; a missing row gives Init a null parent,
            // and that PlayerItem then shows nothing.
            mAroundPlayers[i] = ObjectCommon.GetChild(win, "lv4/group" + (i + 1));
            mAroundPlayersItems[i] = new PlayerItem();
            mAroundPlayersItems[i].Init(mAroundPlayers[i]);
        }
        mClose = ObjectCommon.GetChildExUIButton(win, "lv0/b1");
        if (null != mClose)
        {
            mClose.OnButtonClick = OnClickClose;
        }
        
        //头像初始化
        mHeadSprite = ObjectCommon.AddChildSimpleIcon(win, "lv1/head/head");
        mNameLabel = ObjectCommon.GetChildUILabel(win, "lv1/head/l1");
        mLevelLabel = ObjectCommon.GetChildUILabel(win, "lv1/head/l2");
        mLblPvPScore = ObjectCommon.GetChildUILabel(win, "lv1/l1");
        mOk = ObjectCommon.GetChildExUIButton(win, "lv2/b_baoming");

        mRankLabel = ObjectCommon.GetChildRichLabel(win, "lv1/rl1");
        mHonorShop = ObjectCommon.GetChildExUIButton(win, "lv1/b_shop");
        if (mHonorShop != null)
        {
            mHonorShop.OnButtonClick = OnClickHonorShop;
        }
        mRankListButton = ObjectCommon.GetChildExUIButton(win, "b_paihang");
        if (mRankListButton != null)
        {
            mRankListButton.OnButtonClick = this.CheckRankList;
        }
        mBtnGainReward = ObjectCommon.GetChildExUIButton(win, "lv3/b_reward");
        if (mBtnGainReward != null)
        {
            mBtnGainReward.OnButtonClick += WantGainReward;
        }
        mGainedSprite = ObjectCommon.GetChildUISprite(win, "lv3/s1");
        mEffect = ObjectCommon.GetChild(win, "lv3/effect");
        // The claim effect starts hidden and is turned on only by FlushReward when the shown
        // present has status 1.
        if (mEffect != null)
        {
            mEffect.SetActive(false);
        }
        if (null != mOk)
        {
            // The OK button both applies and cancels: OnClickOk picks the action and
            // OnPVPStateChanged sets its text.
            mOk.OnButtonClick = OnClickOk;
            mOk.EnableEmphasize();
        }

        mRewardItem = new UISheetItem[mRewardCount];
        mRewardCountLabel = new UILabel[mRewardCount];
        mRewardNameLabel = new ExUIRichLabel[mRewardCount];
        // Slot i uses child lv1/it{i} for the item and lv1/rl{i+2} for its name, so slot 0 uses
        // it0 and rl2 and slot 1 uses it1 and rl3; rl1 is the rank label and rl4 the times label.
        for (int i = 0; i < mRewardCount; ++i)
        {
            GameObject temp = ObjectCommon.GetChild(win, string.Format("lv1/it{0}", i));
            if (temp != null)
            {
                // UISheetItem is added at run time and is given its icon sprite, quality sprite
                // and click child b1 by hand.
                mRewardItem[i] = temp.AddComponent<UISheetItem>();
                if (mRewardItem[i] != null)
                {
                    mRewardItem[i].spirteIcon = ObjectCommon.GetChildUISlicedSprite(temp, "ss_icon");
                    mRewardItem[i].qualityIcon = ObjectCommon.GetChildUISlicedSprite(temp, "ss_class");
                    GameObject click = ObjectCommon.GetChild(temp, "b1");
                    mRewardItem[i].SetClickDelegate(click);
                }
                mRewardCountLabel[i] = ObjectCommon.GetChildUILabel(temp, "l_num");
            }
            // The name label is looked up even when the slot object is missing.
            mRewardNameLabel[i] = ObjectCommon.GetChildRichLabel(win, string.Format("lv1/rl{0}", i + 2));
        }
        mPvPTimes = ObjectCommon.GetChildRichLabel(win, "lv1/rl4");
        // Shows 0 until OnPvPTimesChange writes the real count.
        if (mPvPTimes != null) { mPvPTimes.text = "0"; }
        // These registrations must stay in step with the removals in OnRemove.
        ClientEventManager.Instance.AddProcessFunction(GameEventID.GEPvPScoreChanged, OnPvPScoreChanged);
        ClientEventManager.Instance.AddProcessFunction(GameEventID.GEPvPHonorChanged, OnPvPHonorChanged);
        ClientEventManager.Instance.AddProcessFunction(GameEventID.GERECEIVEPVPRANK, OnReceivePeerList);
        ClientEventManager.Instance.AddProcessFunction(GameEventID.GEUIShowPVPReward, OnShowPVPReward);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEPVPStateChanged, this.OnPVPStateChanged);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEDONTHAVERANKDATA, this.OnDontHavaRankData);
        ClientEventManager.Instance.AddProcessFunction(GameEventID.GEPvPTimesChange, this.OnPvPTimesChange);
        // FlushReward runs again whenever the present list changes, for example after a claim
        // requested by WantGainReward.
        Singleton<PresentManager>.GetInstance().RegisterPresentListChangedHandle(FlushReward);
    }

    private void OnDontHavaRankData(ClientEvent eve)
    {

    }

    private void FlushRankLable()
    {
        if (mRankLabel != null)
        {
            try
            {
                // The rank held by RankManager is put into the rank_rank pattern and wrapped in an
                // E tag with the constant 325; if formatting throws, the plain rank number is
                // shown without the tag.
                string rankStr = string.Format(StringManagerParser.instance().GetStaticStringVal("rank_rank"), Singleton<RankManager>.GetInstance().mPVPRank.ToString());
                mRankLabel.text = string.Format("<E={0}>{1}</E>", 325.ToString(), rankStr);
            }
            catch (Exception)
            {
                mRankLabel.text = Singleton<RankManager>.GetInstance().mPVPRank.ToString();
            }
        }
    }

    private void OnRankChanged(ClientEvent eve)
    {
        FlushRankLable();
    }
    /// <summary>
    /// 为PVP界面显示玩家自己相近的排名顺序
    /// </summary>
    /// <param name="eve"></param>
    private void OnReceivePeerList(ClientEvent eve)
    {
        // The rank label is refreshed before the count check, so it updates even when the
        // neighbour list is missing.
        List<TLeaderboardNode> InfoList = Singleton<RankManager>.GetInstance().getMyAroundFourPlayer();
        FlushRankLable();
        // Only a list of exactly four entries is used; any other count, including an empty list,
        // leaves the rows showing what they had before.
        if (InfoList == null || InfoList.Count != 4)
        {
            return;
        }

        for (int i = 0; i < InfoList.Count; i++)
        {
            if (mAroundPlayersItems == null || mAroundPlayersItems.Length <= i || mAroundPlayersItems[i] == null)
            {
                continue;
            }
            if (InfoList[i] == null) { continue; }
            // mAroundPlayerIndex is read in step with the list and supplies the rank number shown
            // in row i.
            mAroundPlayersItems[i].FlushItem(InfoList[i], Singleton<RankManager>.GetInstance().mAroundPlayerIndex[i]);
        }
    }

    /// <summary>
    /// 取得周围最近的玩家（4个）
    /// </summary>
    /// <param name="allInfos"></param>
    /// <returns></returns>
    private List<TLeaderboardNode> getAroundPlayerInfos(List<TLeaderboardNode> allInfos)
    {
        List<TLeaderboardNode> aroundPlayerInfos = new List<TLeaderboardNode>();

        // Walks allInfos in order, skips entries whose name equals the local user's name, and
        // stops after four; for six entries with the user third, it returns entries 1, 2, 4 and 5.
        // allInfos and every name it reaches must be non-null, since both are dereferenced.
        for (int i = 0, cnt = allInfos.Count; i < cnt; i++)
        {
            Common.DebugLog.Log(allInfos[i]._CharName);
            if (allInfos[i]._CharName.Equals(UserEntity.UserName))
            {
                continue;
            }

            aroundPlayerInfos.Add(allInfos[i]);
            Common.DebugLog.Log(aroundPlayerInfos.Count);
            if (aroundPlayerInfos.Count >= 4)
            {
                break;
            }
        }

        return aroundPlayerInfos;
    }
    /// <summary>
    /// 关闭窗口
    /// </summary>
    private void Close()
    {
        // Used by the close button and after the honor shop is opened.
        GameUIManager.instance.ShowWindow("PAl_Athletics", false, null);
    }

    public override void OnClose()
    {

    }

    public override void OnShow(object showParam = null)
    {
        // The times request is sent before the open check, so it goes out even when the panel then
        // refuses to fill.
        Singleton<PvPManager>.GetInstance().SendPvPTimesRequest();
        // If the athletics window is not open, the player gets FUNC_NOTOPEN and no widget is
        // refreshed.
        if (!Singleton<UIController>.GetInstance().IsWindowOpened(Window.Athetic))
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("FUNC_NOTOPEN");
            return;
        }

        UserEntity userInfo = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (userInfo == null)
        {
            return;
        }
        // Requests the PvP score leaderboard; OnReceivePeerList is also registered for
        // GERECEIVEPVPRANK, so the neighbour rows are repainted when that event arrives.
        Singleton<RankManager>.GetInstance().RequireRankList(RankManager.TRankType.LBD_PvpScore);
        // Passing null is allowed here because these handlers never dereference their event argument;
        // OnPvPScoreChanged reads it and must not be called this way.
        OnReceivePeerList(null);
        OnPVPStateChanged(null);
        OnPvPTimesChange(null);
        // FlushReward paints from the presents already held, and the server request at the end
        // lets the change callback repaint once a new list arrives.
        FlushReward();
        FlushData2UI();
        if (mNameLabel != null)
        {
            mNameLabel.text = UserEntity.UserName;
        }
        if (mLevelLabel != null)
        {
            mLevelLabel.text = "Lv." + userInfo.GetLevelValue().ToString();
        }
        if (mHeadSprite != null)
        {
            flushIconBySexAndRoleType(ref mHeadSprite, userInfo.mPlayerRole, userInfo.mPlayerSex);
        }

        Singleton<PresentManager>.GetInstance().WantGetPresentListFromServer();
    }

    private void flushIconBySexAndRoleType(ref SimpleIcon mIncon, ERole roleType, ESex sex)
    {
        // Same role and sex mapping as PlayerItem uses; an unmatched role or sex leaves the
        // player's head icon unchanged.
        if (roleType == ERole.WuSheng)
        {
            if (sex == ESex.Male)
            {
                mIncon.SetIcon("head_7", "BR_01_s");
            }
            else if (sex == ESex.Female)
            {
                mIncon.SetIcon("head_7", "GR_01_s");
            }
        }
        if (roleType == ERole.XianYi)
        {
            if (sex == ESex.Male)
            {
                mIncon.SetIcon("head_7", "BX_01_s");
            }
            else if (sex == ESex.Female)
            {
                mIncon.SetIcon("head_7", "GX_01_s");
            }
        }
        if (roleType == ERole.WuLing)
        {
            if (sex == ESex.Male)
            {
                mIncon.SetIcon("head_7", "BY_01_s");
            }
            else if (sex == ESex.Female)
            {
                mIncon.SetIcon("head_7", "GY_01_s");
            }
        }
        if (roleType == ERole.FeiYu)
        {
            if (sex == ESex.Male)
            {
                mIncon.SetIcon("head_7", "GF_01_s");
            }
            else if (sex == ESex.Female)
            {
                mIncon.SetIcon("head_7", "GF_01_s");
            }
        }
    }
    /// <summary>
    /// 刷新数据到界面
    /// </summary>
    private void FlushData2UI()
    {
        UserEntity userInfo = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (userInfo == null)
        {
            return;
        }
        if (null != mLblPvPScore)
        {
            // Shows the score stored on the user entity; OnPvPScoreChanged later overwrites it
            // with the value carried by the event.
            mLblPvPScore.text = userInfo.mPvPScore.ToString();
        }
    }
    #endregion

    #region 事件
    /// <summary>
    /// 点击关闭
    /// </summary>
    private void OnClickClose()
    {
        Close();
    }

    /// <summary>
    /// 点击确定(申请排队)
    /// </summary>
    private void OnClickOk()
    {
        // Any state other than EFree is treated as already queued, so the same button cancels;
        // OnPVPStateChanged keeps the button text in step.
        if (Singleton<PvPManager>.GetInstance().mState == EPVPState.EFree)
        {
            Singleton<PvPManager>.GetInstance().AskMatchPVP();
        }
        else
        {
            Singleton<PvPManager>.GetInstance().CancelMatchPVP();
        }
    }

    private void OnClickOffEnter()
    {
        RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("SERVICE_NOT_OPEN");
    }

    private void OnClickHonorShop()
    {
        List<string> listArg = new List<string>();
        listArg.Add(Setting.HornorShopTab);
        // The mall opens with the honor tab name as its only argument, the shop type is set to
        // honor, and this panel is closed after both.
        GameUIManager.instance.ShowWindow("PMl_Mall", true, listArg);

        Singleton<SuperTradeManager>.GetInstance().SetShopType(TShopType.Hornor); //通知下个界面打开的是荣誉页
        Close();
    }

    private void CheckRankList()
    {
        List<string> listArg = new List<string>();
        // The chart window receives one argument, the text 2 made from the byte value.
        listArg.Add(((byte)2).ToString());
        GameUIManager.instance.ShowWindow("PCh_charts", true, listArg);
    }

    /// <summary>
    /// PVP积分变化
    /// </summary>
    private void OnPvPScoreChanged(ClientEvent eve)
    {
        int newScore = 0;
        // The new score is read from parameter 0 of the event.
        eve.GetParameter<int>(ref newScore, 0);
        if (null != mLblPvPScore)
        {
            mLblPvPScore.text = newScore.ToString();
        }
    }

    private void OnPvPTimesChange(ClientEvent eve)
    {
        UserEntity userInfo = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (userInfo == null)
        {
            return;
        }
        // The maximum comes from the VIP level and the current count from PvPManager, shown as
        // current/max, so a current count of 3 and a VIP maximum of 10 show 3/10; the event
        // argument is not read, so OnShow can pass null.
        byte vipLevel = userInfo.GetVipLevelValue();
        uint maxTimes = Singleton<VipManager>.GetInstance().GetGainHonorTimes(vipLevel);
        uint curTimes = Singleton<PvPManager>.GetInstance().mPvPTimes;
        string strTime = string.Format("{0}/{1}", curTimes, maxTimes);

        if (null != mPvPTimes)
        {
            mPvPTimes.text = strTime;
        }
    }

    private void OnPvPHonorChanged(ClientEvent eve)
    {
        uint newHonor = 0u;
        eve.GetParameterUInt32(ref newHonor, 0);
    }

    /// <summary>
    /// PVP状态改变
    /// </summary>
    private void OnPVPStateChanged(ClientEvent eve)
    {
        // EFree shows the apply text and any other state the cancel text, which matches the action
        // OnClickOk takes for that state.
        if (Singleton<PvPManager>.GetInstance().mState == EPVPState.EFree)
        {
            if (mOk != null)
            {
                // The cancel message is shown only for a real state-change event, not for the
                // initial call from OnShow.
                if (eve != null)
                {
                    RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("ATHLETICS_CANCEL_OK");
                }
                mOk.text = StringManagerParser.instance().GetStaticStringVal("pvp_apply");
            }
        }
        else
        {
            if (mOk != null)
            {
                mOk.text = StringManagerParser.instance().GetStaticStringVal("pvp_cancel");
            }
        }
    }

    private void WantGainReward()
    {
        // With no present chosen by FlushReward, message 17001 is shown and nothing is requested.
        if (mCurShowPresent == null)
        {
            RSingleton<MessageCodeMgr>.Instance.ShowMessage(Convert.ToString(17001));
            return;
        }

        // Status 2 is the state FlushReward shows with the gained sprite, so a second claim is
        // refused with message 17002.
        if (mCurShowPresent.Status == 2)
        {
            RSingleton<MessageCodeMgr>.Instance.ShowMessage(Convert.ToString(17002));
            return;
        }

        // After the claim request the list is asked for again, so the change callback repaints the
        // slots with the new status.
        Singleton<PresentManager>.GetInstance().WantGetPresent(mCurShowPresent.ActiveId);
        Singleton<PresentManager>.GetInstance().WantGetPresentListFromServer();
    }

    /// <summary>
    /// 刷新奖励显示
    /// </summary>
    private void FlushReward()
    {
        List<PresentManager.SActivePresent> presents = Singleton<PresentManager>.GetInstance().GetPresentsByType(20);
        // Fallback when there is no type 20 present or the first present has no usable first item:
        // the slots preview the rank-1 rewards from the rank reward sheet without counts or names,
        // the claim button stays visible, and mCurShowPresent is cleared, so a click gets message
        // 17001.
        if (presents == null || presents.Count == 0 || presents[0].ActiveItems == null || presents[0].ActiveItems.Length == 0 || presents[0].ActiveItems[0].itemSheet == null)
        {
            mCurShowPresent = null;
            DfnRewardItem[] rewards = null;
            RankRewardSheet sheet = Singleton<RankManager>.GetInstance().GetPVPRankRewardSheet();
            if (sheet != null)
            {
                rewards = sheet.GetRewardItem(1);
            }

            for (int i = 0; i < mRewardCount; ++i)
            {
                if (mRewardItem != null && mRewardItem.Length > i && mRewardItem[i] != null)
                {
                    // Rank-1 rewards fill the slots in order; a slot beyond the sheet's rewards,
                    // or whose item id has no sheet, is cleared.
                    if (rewards != null && rewards.Length > i)
                    {
                        ItemSheet item = Singleton<SheetManager>.GetInstance().GetItemSheet(rewards[i].Item);
                        if (item == null)
                        {

                            mRewardItem[i].ClearItem();
                        }
                        else
                        {
                            mRewardItem[i].ResetItemInfo(item, 0);
                        }
                    }
                    else
                    {
                        mRewardItem[i].ClearItem();
                    }
                }

                if (mRewardCountLabel != null && mRewardCountLabel.Length > i && mRewardCountLabel[i] != null)
                {
                    mRewardCountLabel[i].text = string.Empty;
                }

                if (mRewardNameLabel != null && mRewardNameLabel.Length > i && mRewardNameLabel[i] != null)
                {
                    mRewardNameLabel[i].text = string.Empty;
                }

            }

            if (mGainedSprite != null)
            {
                mGainedSprite.gameObject.SetActive(false);
            }

            if (mBtnGainReward != null)
            {
                mBtnGainReward.gameObject.SetActive(true);
            }

            if (mEffect != null)
            {
                mEffect.SetActive(false);
            }
        }
        else
        {
            PresentManager.SActivePresent temp = presents[0];
            // Starts from the first present and takes the last one with status 1 and items; with
            // statuses 2, 1, 1 the third is chosen, and with none at status 1 the first is kept.
            for(int i=0;i<presents.Count;i++)
            {
                if (presents[i] == null || presents[i].ActiveItems == null || presents[i].ActiveItems.Length == 0)
                {
                    continue;
                }

                if (presents[i].Status == 1)
                {
                    temp = presents[i];
                }
            }

           mCurShowPresent =temp;
           // Fills at most mRewardCount slots from the chosen present's items, using sheet id,
           // count and name, and skips null items.
           for (int i = 0; i < temp.ActiveItems.Length && i < mRewardCount; ++i)
           {
               if (temp.ActiveItems[i] == null) { continue; }
               PresentManager.SActivePresentItem item = temp.ActiveItems[i];
               if (mRewardItem != null && mRewardItem.Length > i && mRewardItem[i] != null)
               {
                   mRewardItem[i].ResetItemInfo(item.ItemSheetId, 0);
               }
               if (mRewardCountLabel != null && mRewardCountLabel.Length > i && mRewardCountLabel[i] != null)
               {
                   mRewardCountLabel[i].text = Convert.ToString(item.ItemCount);
               }
               if (mRewardNameLabel != null && mRewardNameLabel.Length > i && mRewardNameLabel[i] != null)
               {
                   mRewardNameLabel[i].text = item.itemSheet.m_Name;
               }
           }

            // Status 1 shows the claim button with the effect, status 2 hides the button and shows
            // the gained sprite, and any other status shows the button without the effect.
            if (temp.Status == 1)
            {
                if (mBtnGainReward != null)
                {
                    mBtnGainReward.gameObject.SetActive(true);
                }

                if (mGainedSprite != null)
                {
                    mGainedSprite.gameObject.SetActive(false);
                }

                if (mEffect != null)
                {
                    mEffect.SetActive(true);
                }
            }
            else if (temp.Status == 2)
            {
                if (mBtnGainReward != null)
                {
                    mBtnGainReward.gameObject.SetActive(false);
                }

                if (mGainedSprite != null)
                {
                    mGainedSprite.gameObject.SetActive(true);
                }

                if (mEffect != null)
                {
                    mEffect.SetActive(false);
                }
            }
            else
            {
                if (mBtnGainReward != null)
                {
                    mBtnGainReward.gameObject.SetActive(true);
                }

                if (mGainedSprite != null)
                {
                    mGainedSprite.gameObject.SetActive(false);
                }

                if (mEffect != null)
                {
                    mEffect.SetActive(false);
                }
            }
        }
    }

    private void OnShowPVPReward(ClientEvent eve)
    {
        RankRewardSheet sheet = Singleton<RankManager>.GetInstance().GetPVPRankRewardSheet();
        if (sheet == null)
        {
            return;
        }

        string strTemp = string.Empty;
        // Builds one line per rank from 1 to mShowRewardCount (30) and skips ranks with no
        // rewards; each line holds the rank text, then for each reward with a positive count and a
        // known sheet its name, the ChengHao string and the count.
        for (int i = 1; i <= mShowRewardCount;++i )
        {
            string strRank = string.Format(StringManagerParser.instance().GetStaticStringVal("rank_rank"), i);
            string strItems = string.Empty;
            DfnRewardItem[] rewards = sheet.GetRewardItem(i);
            if (rewards == null || rewards.Length == 0)
            {
                continue;
            }
            for (int j = 0; j < rewards.Length; ++j)
            {
                if (rewards[j] == null || rewards[j].Count <= 0)
                {
                    continue;
                }
                ItemSheet itemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(rewards[j].Item);
                if (itemSheet == null)
                {
                    continue;
                }
                strItems += string.Format("{0}{1}{2} ", itemSheet.m_Name, StringManagerParser.instance().GetStaticStringVal("ChengHao"), rewards[j].Count);
            }
            // Each line is prefixed with a newline, so the text starts with one; with only rank 1
            // it is a newline, the rank text, a space and the items.
            strTemp = string.Format("{0}\n{1} {2}", strTemp, strRank, strItems);
        }

        if (strTemp == string.Empty)
        {
            return;
        }
    }
    #endregion
}

/*
 * Shows a challenge activity page: the attempt counter, up to three reward items, join, buy-times
 * and sweep buttons, and a leaderboard built from RresItem rows. RresPanel picks the current
 * challenge activity from ActivityManager and reads the reward and key items from a fixed activity
 * sheet. Join and buy-times go through AffrimManager dialogs before ActivityManager is called. On
 * show it requests the leaderboard, and a personal-rank event restarts the SkyShiLianRank
 * coroutine, which rebuilds the rows from RankManager's top and peer lists; each row styles itself
 * from its zero-based rank. Event subscriptions run from OnShow to OnClose, and OnRemove drops
 * held references.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using T3Sheets;
using FenteDex;

/// <summary>
/// One leaderboard row with rank, name and score rich labels and an optional background sprite;
/// every rank passed in is zero-based.
/// </summary>
class RresItem : EXUIListItemTest
{
    private ExUIRichLabel mRankLabel;
    private ExUIRichLabel mNameLabel;
    private ExUIRichLabel mScoreLabel;
    private UISlicedSprite mBk;

    /// <summary>
    /// Drops the widget references before the base release; until Init runs again, updates skip all
    /// of the row's labels.
    /// </summary>
    public override void Release()
    {
        mNameLabel = null;
        mRankLabel = null;
        mScoreLabel = null;
        mBk = null;

        base.Release();
    }

    public override void Init(GameObject obj)
    {
        base.Init(obj);

        mRankLabel = ObjectCommon.GetChildRichLabel(obj, "rl1");
        mNameLabel = ObjectCommon.GetChildRichLabel(obj, "rl2");
        mScoreLabel = ObjectCommon.GetChildRichLabel(obj, "rl3");
        mBk = ObjectCommon.GetChildUISlicedSprite(obj, "ss1");
    }

    public void UpdateWithRankInfo(uint rank, TLeaderboardNode info, RankManager.TRankType rankType, bool peer)
    {
        if (info == null)
        {
            return;
        }

        if (null != mBk)
        {
            // Odd ranks hide the background and even ranks show it, which gives alternating
            // stripes: rank 0 shown, rank 1 hidden, rank 2 shown.
            if (rank % 2 != 0)
            {
                mBk.gameObject.SetActive(false);
            }
            else
            {
                mBk.gameObject.SetActive(true);
            }
        }

        // One style is computed and applied to both name and score so the two columns match; an
        // empty style means plain text.
        string style = GetStyle((byte)rank, rankType);

        if (mNameLabel != null)
        {
            if (string.IsNullOrEmpty(style))
            {
                mNameLabel.text = info._CharName;
            }
            else
            {
                // The builder is reset before each format; otherwise the previous text would stay
                // in front of the new text.
                mStrBuilder.Length = 0;
                mStrBuilder.AppendFormat("<S={0}>{1}</S>", style, info._CharName);
                mNameLabel.text = mStrBuilder.ToString();
            }
        }

        if (mScoreLabel != null)
        {
            if (string.IsNullOrEmpty(style))
            {
                mScoreLabel.text = info._RankValue.ToString();
            }
            else
            {
                mStrBuilder.Length = 0;
                mStrBuilder.AppendFormat("<S={0}>{1}</S>", style, info._RankValue.ToString());
                mScoreLabel.text = mStrBuilder.ToString();
            }
        }

        if (mRankLabel != null)
        {
            mRankLabel.text = GetRankStr(rank, rankType);
        }
    }

    /// <summary>
    /// Picks a rich-text style by zero-based rank. The top three ranks get fixed styles, and a row
    /// equal to the user's own rank gets the emphasis style: with the user's rank at 7, row 7 is
    /// emphasized while rows 3 to 6 stay plain.
    /// </summary>
    public string GetStyle(byte rank, RankManager.TRankType rankType)
    {
        string style = string.Empty;

        // The user's rank is cut to a byte to compare with rank; it only matters from rank 3
        // upward, because the first three branches are checked first.
        byte rankUser = (byte)FenteDex.Singleton<RankManager>.GetInstance().mRanks[(int)rankType];

        if (rank == 0)
        {
            style = "TipNameLv5";
        }
        else if (rank == 1)
        {
            style = "TipNameLv4";
        }
        else if (rank == 2)
        {
            style = "TipNameLv3";
        }
        else if (rank == rankUser)
        {
            style = "TextEmphasized";
        }
        else
        {
            style = string.Empty;
        }

        return style;
    }

    public string GetRankStr(uint rank, RankManager.TRankType rankType)
    {
        string rankStr = string.Empty;

        // Ranks equal to the first three TLevel values get medal icons. Every other rank uses the
        // localized "rank_rank" format with rank + 1, so 9 is shown as 10, wrapped in its style
        // when GetStyle returns one.
        switch ((TLevel)rank)
        {
            case TLevel.Level1st:
                rankStr = "<I=1,84,32>#icon_ui_1:one</I>";
                break;
            case TLevel.Level2nd:
                rankStr = "<I=1,84,32>#icon_ui_1:two</I>";
                break;
            case TLevel.Level3rd:
                rankStr = "<I=1,84,32>#icon_ui_1:three</I>";
                break;
            default:
                string style = GetStyle((byte)rank, rankType);
                if (string.IsNullOrEmpty(style))
                {
                    mStrBuilder.Length = 0;
                    mStrBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("rank_rank"), rank + 1);
                }
                else
                {
                    mStrBuilder.Length = 0;
                    mStrBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("rank_rank"), rank + 1);
                    // The formatted text is copied out before the builder is reset for the style
                    // wrapper, because both passes share one builder.
                    string tmp = mStrBuilder.ToString();
                    mStrBuilder.Length = 0;
                    mStrBuilder.AppendFormat("<S={0}>{1}</S>", style, tmp);
                }
                rankStr = mStrBuilder.ToString();
                break;
        }

        return rankStr;
    }
}

class RresPanel : TempPanelBase
{
    /// <summary>
    /// Number of reward slots, bound to the children it1 to it3.
    /// </summary>
    const byte mMaxShowReward = 3;
    private UILabel mActivityCount;
    private UILabel mActivityRewardLabel;
    private ExUIButton addTimeButton;
    private ExUIButton joinButton;
    private ExUIButton mRushShilianButton;

    /// <summary>
    /// Indexed by rank type; only the slot for mRankType is filled in Awake, so the other entries
    /// stay null.
    /// </summary>
    private ExUIListViewTest[] mRankList = new ExUIListViewTest[7];
    private UIGameItemEx2[] mRewardList = new UIGameItemEx2[mMaxShowReward];
    private GameObject[] mTipObjectList = new GameObject[mMaxShowReward];

    /// <summary>
    /// Scratch builder for child names and confirmation text; it is reset before each use.
    /// </summary>
    private StringBuilderEx mStrBuilder = new StringBuilderEx(32);

    /// <summary>
    /// Challenge activity found by the latest OnActivityChanged scan; a later scan that finds none
    /// leaves it unchanged.
    /// </summary>
    public DbActivity mActivity;
    /// <summary>
    /// Name of the activity's key item, or empty when it has none; OnJoinClicked picks its
    /// confirmation text by it.
    /// </summary>
    private string mKeyName;
    RankManager.TRankType mRankType = RankManager.TRankType.LBD_ShiLian;

    private UILabel mMyScoreLabel;
    private UILabel mMyRankLabel;

    void Awake()
    {
        mActivityCount = ObjectCommon.GetChildUILabel(this.gameObject, "l6");
        if (mActivityCount != null)
        {
            mActivityCount.text = string.Empty;
        }

        mActivityRewardLabel = ObjectCommon.GetChildUILabel(this.gameObject, "l7");

        mMyScoreLabel = ObjectCommon.GetChildUILabel(this.gameObject, "l8");
        if (mMyScoreLabel != null)
        {
            mMyScoreLabel.text = string.Empty;
        }
        mMyRankLabel = ObjectCommon.GetChildUILabel(this.gameObject, "l9");
        if (mMyRankLabel != null)
        {
            mMyRankLabel.text = string.Empty;
        }

        addTimeButton = ObjectCommon.AddChildComponent<ExUIButton>(this.gameObject, "b3");
        if (addTimeButton != null)
        {
            addTimeButton.OnButtonClick = OnAddTimeClicked;
        }

        joinButton = ObjectCommon.AddChildComponent<ExUIButton>(this.gameObject, "b2");
        if( joinButton != null )
        {
            joinButton.OnButtonClick = OnJoinClicked;
            joinButton.EnableEmphasize();
        }

        mRushShilianButton = ObjectCommon.GetChildExUIButton(this.gameObject, "b1");
        if (mRushShilianButton != null)
        {
            mRushShilianButton.OnButtonClick = OnRushShilianButtonClicked;
        }

        // Looks up it1, it2 and it3 in turn; a missing child leaves both of its array entries
        // null, and later loops skip them.
        for (byte i = 0; i < mMaxShowReward; i++)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("it{0}", i + 1);
            mTipObjectList[i] = ObjectCommon.GetChild(this.gameObject, mStrBuilder.ToString());
            if (mTipObjectList[i] == null)
                continue;

            mRewardList[i] = mTipObjectList[i].AddComponent<UIGameItemEx2>();
            if (mRewardList[i] != null)
            {
                mRewardList[i].SetOnClicked(OnItemClick);
            }
        }

        // Binds only this rank type's list view, the same slot that SkyShiLianRank reads.
        mRankList[(byte)mRankType] = ObjectCommon.GetChildExUIListViewTest(this.gameObject, "sv/ExUIGrid/ExUIDragPanelContents/list_acc");

        // Filled at creation from the cached activities, before any change event is registered
        // (and again at each show).
        OnActivityChanged(null);
    }

    public override void OnShow(object showParam = null)
    {
        // The times may have changed while the page was hidden (the join closes it).
        OnActivityChanged(null);
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEActivityChanged, OnActivityChanged);
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUIPersonalRank, OnPersonalRankChanged);
        // Both handlers are registered before the rank list and challenge info requests go out.
        FenteDex.Singleton<RankManager>.GetInstance().RequireRankList(RankManager.TRankType.LBD_ShiLian);
        T3MsgHandle.MsgShilianRush.GetShilianInfo();
    }

    /// <summary>
    /// Builds the item's tooltip with the bag tooltip style and opens it; a slot with no sheet set
    /// opens nothing.
    /// </summary>
    private void OnItemClick(UIGameItemEx2 obj)
    {
        if (obj == null)
            return;
        T3Sheets.ItemSheet itemSheet = obj.GetSheet();
        if (itemSheet != null)
        {
            string tip = itemSheet.GetTooltip(FenteDex.Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS());
            FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(tip, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
        }
    }

    void OnActivityChanged(ClientEvent eve)
    {
        // Scans up to the smaller of the activity count constant and the cached list size; when
        // several Challenge activities exist, the last one found wins.
        for (int index = 0; index < (int)ZenraLix.DBNodeCount.Activity__COUNT && index < FenteDex.Singleton<ActivityManager>.GetInstance().mActivities.Count; index++)
        {
            DbActivity dbActivity = FenteDex.Singleton<ActivityManager>.GetInstance().mActivities[index];
            if (dbActivity == null)
            {
                continue;
            }
            if(dbActivity.GetActType() == Common.EActivityType.Challenge)
            {
                mActivity = dbActivity;
            }
        }
        // Without a current challenge the counter shows "0/1" and the method returns, so the
        // rewards, key name and buy button keep their earlier state.
        if (mActivity == null || !mActivity.IsChallenge() )
        {
            if (mActivityCount != null)
            {
                mActivityCount.text = 0 + "/" + 1;
            }
            return;
        }

        if (mActivityCount != null)
        {
            // Shows GetTimes over GetMaxTimes, e.g. 2 and 3 give "2/3".
            mActivityCount.text = mActivity.GetTimes() + "/" + mActivity.GetMaxTimes();
        }

        // The rewards and key come from the sheet named by the fixed setting, not from mActivity's
        // own sheet.
        ActivitySheet activitySheet = FenteDex.Singleton<SheetManager>.GetInstance().GetActivitySheet(xyjClient.Setting.SkyShilianSheet);
        if (activitySheet == null)
        {
            return;
        }
        ItemSheet keySheet = activitySheet.GetKeySheet();
        if (keySheet != null)
        {
            mKeyName = keySheet.m_Name;
        }
        else
        {
            mKeyName = string.Empty;
        }

        string itemKeys = activitySheet.GetRewards();
        if (string.IsNullOrEmpty(itemKeys))
        {
            return;
        }
        // Keys are separated by ';' and only indices 0 to 2 fill slots, so in "a;b;c;d" the key d
        // is ignored; a key with no sheet leaves its slot showing what it had before.
        string[] sKey = itemKeys.Split(';');
        for (uint index = 0; index < sKey.Length; index++)
        {
            ItemSheet itemSheet = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(sKey[index]);
            if(itemSheet == null)
            {
                continue;
            }
            if (index < mMaxShowReward)
            {
                if (mRewardList[index] == null)
                {
                    continue;
                }
                mRewardList[index].SetSheet(itemSheet);
            }
        }
        UserEntity user = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();
        int vipLevel = user.GetVipLevelValue();
        if (addTimeButton != null)
        {
            // Active receives whether VipManager allows buying challenge times at the user's VIP
            // level.
            addTimeButton.Active(FenteDex.Singleton< VipManager>.GetInstance().GetCanBuyChallengeTimes(vipLevel) );
        }
    }

    /// <summary>
    /// Callback of the join confirmation dialog: joins by the activity's sheet ID, then hides the
    /// activity window.
    /// </summary>
    void OnRealJoin()
    {
        if (mActivity == null)
        {
            return;
        }

        FenteDex.Singleton<FenteDex.ActivityManager>.GetInstance().JoinActivity(mActivity.GetSheetId());
        GameUIManager.instance.ShowWindow("PAT_Activity", false);
    }

    void OnBuyTimes()
    {
        // Buys one extra attempt for the current activity; it is passed as the callback of
        // WantConsume in OnAddTimeClicked.
        FenteDex.Singleton<FenteDex.ActivityManager>.GetInstance().BuyActivityTimes(1, mActivity.GetSheetId());
    }

    /// <summary>
    /// Rebuilds the leaderboard one row per frame, first the top list in order, then the peer rows
    /// at their absolute ranks.
    /// </summary>
    IEnumerator SkyShiLianRank()
    {
        List<TLeaderboardNode> changeList = FenteDex.Singleton<RankManager>.GetInstance().mRankLists[(int)mRankType];
        if (changeList == null)
        {
            yield break;
        }

        ExUIListViewTest listView = mRankList[(int)mRankType];
        if (listView == null)
        {
            yield break;
        }

        // Clearing first makes the loop index both the slot and the zero-based rank of each top
        // row.
        listView.Clear();
        for (byte index = 0; index < changeList.Count;++index )
        {
            RresItem Item = listView.AddElmToList<RresItem>();
            Item.UpdateWithRankInfo(index, changeList[index], mRankType, false);
            // Each row is checked against the user's name, so the my-rank labels follow the list.
            setRankScore(index, changeList[index]);
            yield return 0;
        }

        List<TLeaderboardNode> peerChangeList = FenteDex.Singleton<RankManager>.GetInstance().mPeerRankLists[(int)mRankType];
        if (peerChangeList == null)
        {
            yield break;
        }

        for (byte index = 0; index < peerChangeList.Count; ++index)
        {
            // Peer rows carry absolute ranks: with a begin rank of 48, index 0 becomes rank 48 and
            // is shown as 49.
            uint mm = index + (uint)FenteDex.Singleton<RankManager>.GetInstance().mPeerBeginRank[(int)mRankType];
            // A slot already filled by the top list is skipped, so an overlapping peer entry is
            // not added twice; a new peer row is appended at the list's end, whatever its mm.
            RresItem listItem = listView.GetElmBySlot((int)mm) as RresItem;
            if (listItem == null)
            {
                listItem = listView.AddElmToList<RresItem>();
                listItem.UpdateWithRankInfo(mm, peerChangeList[index], mRankType, true);
                setRankScore(mm, peerChangeList[index]);
                yield return 0;
            }
        }
    }

    private void setRankScore(uint rank, TLeaderboardNode info)
    {
        // Matched by character name, not by ID; the rank label shows rank + 1, so rank 0 shows
        // "1".
        if (info != null && info._CharName == UserEntity.UserName)
        {
            if (mMyRankLabel != null)
            {
                mMyRankLabel.text = (rank + 1).ToString();
            }
            if (mMyScoreLabel != null)
            {
                mMyScoreLabel.text = info._RankValue.ToString();
            }
        }
    }

    void OnPersonalRankChanged(ClientEvent eve)
    {
        // Ignored while the panel's object is inactive, so no rebuild runs on a hidden page.
        if (!this.gameObject.activeSelf)
            return;

        byte rankType = 0;
        eve.GetParameterByte(ref rankType, 0);
        // Only a first byte parameter of 4 rebuilds this list; events for other rank types are
        // ignored.
        if (rankType == 4)
        {
            StopCoroutine("SkyShiLianRank");
            StartCoroutine("SkyShiLianRank");
        }
    }

    void OnAddTimeClicked()
    {
         if (mActivity == null)
         {
             return;
         }
         uint price = mActivity.GetBuyPrice();
         uint activityId = mActivity.GetActivityID();
         // The consume function is the activity ID offset by 37, e.g. ID 3 gives function 40.
         Common.TConsumeFunction function = (Common.TConsumeFunction)(activityId + 37);
         // The dialog's icon and two description lines are set on AffrimManager before WantConsume
         // is called with OnBuyTimes as its callback.
         FenteDex.Singleton<AffrimManager>.GetInstance().mIcon = "shilian";
         FenteDex.Singleton<AffrimManager>.GetInstance().mDesc1 = FenteDex.Singleton<FenteDex.VipManager>.GetInstance().GetTowerBuyTimsText();
         FenteDex.Singleton<AffrimManager>.GetInstance().mDesc2 = FenteDex.Singleton<FenteDex.VipManager>.GetInstance().GetNextTowerBuyTimsText();
        FenteDex.Singleton<FenteDex.VItemManager>.GetInstance().WantConsume(function, (int)price, OnBuyTimes);
    }

    void OnJoinClicked()
    {
        if (mActivity != null)
        {
            // The callback is set before the dialog opens; the warning names the key item when
            // there is one.
            FenteDex.Singleton<AffrimManager>.GetInstance().OnAffirmed = OnRealJoin;
            if (mKeyName != string.Empty)
            {
                mStrBuilder.Length = 0;
                mStrBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("activity_affirm_join"),
                                         mKeyName);
                FenteDex.Singleton<AffrimManager>.GetInstance().WarningWords = mStrBuilder.ToString();
            }
            else
            {
                FenteDex.Singleton<AffrimManager>.GetInstance().WarningWords = T3StringManager.StringManagerParser.instance().GetStaticStringVal("activity_activity_join");
            }
            GameUIManager.instance.ShowWindow("PAF_Affirm");
        }
    }

    void OnRushShilianButtonClicked()
    {
        GameUIManager.instance.ShowWindow("PSS_ShilianSweep", true);
    }

    public override void OnClose()
    {
        // Stops the rebuild and removes both handlers that OnShow added.
        StopCoroutine("SkyShiLianRank");
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEActivityChanged, OnActivityChanged);
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUIPersonalRank, OnPersonalRankChanged);
    }
    public override void OnRemove() 
    {
        StopCoroutine("SkyShiLianRank");
        // Clears each reward slot before dropping the arrays, the activity and the widget
        // references.
        mStrBuilder.Length = 0;
        if (mRewardList != null)
        {
            for (int i = 0; i < mRewardList.Length; ++i)
            {
                if (mRewardList[i] != null)
                {
                    mRewardList[i].Clear();
                    mRewardList[i] = null;
                }
            }
        }
        mRewardList = null;
        mRankList = null;

        mMyRankLabel = null;
        mMyScoreLabel = null;

        mActivity = null;

        addTimeButton = null;
        joinButton = null;
        mRushShilianButton = null;
    }
}

/*
 * Builds the daily activity window, which lists the day's activities and shows liveness progress
 * against up to four reward boxes. Awake looks up every child widget by path once and subscribes
 * to the achievement event. OnShow and each such event both run OnShowDailyActivity, which refills
 * the activity list and then redraws the reward icons, box effects, liveness label, progress bar
 * and threshold markers from DailyActivitiesManager. OnRemove drops the widget references and
 * unsubscribes, and OnClose hides the open-box effects.
 */
using UnityEngine;
using System.Collections.Generic;
using FenteDex;
using Common;
using T3Sheets;
using T3MsgHandle;
using T3StringManager;

public class DailyActivityPanel : GameUIPanelBase
{
    private const int NOT_GET_FLAG = 0;
    /// <summary>
    /// Sizes both effect arrays and their loops, and matches the four icon and marker paths listed
    /// in Awake.
    /// </summary>
    private const int BoxMax = 4;

    private  ExUIListViewTest mListViewActivities = null; 
    private  ExUIButton buttonQuit = null;

    private GameObject[] mItemSheetObj = null;
    private ExUIProgressBar mLivenessProgress = null;
    private UILabel currentLiveness = null;
    private GameObject[] mLivenessObj = null;


    /// <summary>
    /// OnShowLiveness replaces this with a new object for each reward slot, so it ends up holding
    /// the last slot's item, which OnRemove clears.
    /// </summary>
    private ActivitiesRewardItem mActivitiesRewardItem = new ActivitiesRewardItem();
    /// <summary>
    /// Scratch builder for the message shown by Check, reset before each use.
    /// </summary>
    private StringBuilderEx str = new StringBuilderEx(32);
    private StringBuilderEx LivenessStr = new StringBuilderEx(32);

    private GameObject[] mBoxEffect = new GameObject[BoxMax];
    private GameObject[] mBoxOpenEffect = new GameObject[BoxMax];

    private void Awake()
    {
        GameObject windowObj = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        mListViewActivities = ObjectCommon.GetChildExUIListViewTest(windowObj, "dailyaward/lv0/sv/ExUIGrid/ExUIDragPanelContents/list_acc");

        // Reward icon slots, indexed in the same order as the manager's reward list.
        mItemSheetObj = new GameObject[]{ObjectCommon.GetChild(windowObj, "dailyaward/lv0/o_ic_1"),
        ObjectCommon.GetChild(windowObj, "dailyaward/lv0/o_ic_2"),
        ObjectCommon.GetChild(windowObj, "dailyaward/lv0/o_ic_3"),
        ObjectCommon.GetChild(windowObj, "dailyaward/lv0/o_ic_4"),};

        // Threshold markers ss5 to ss8, matched by index to the rewards and lit in OnShowLiveness
        // once liveness reaches each threshold.
        mLivenessObj = new GameObject[]{ObjectCommon.GetChild(windowObj, "dailyaward/lv0/days/ss5"),
        ObjectCommon.GetChild(windowObj, "dailyaward/lv0/days/ss6"),
        ObjectCommon.GetChild(windowObj, "dailyaward/lv0/days/ss7"),
        ObjectCommon.GetChild(windowObj, "dailyaward/lv0/days/ss8"),};

        buttonQuit = ObjectCommon.GetChildExUIButton(windowObj, "lv1/b_quit");
        currentLiveness = ObjectCommon.GetChildUILabel(windowObj, "dailyaward/lv0/days/l1");
        if (null != buttonQuit)
        {
            buttonQuit.OnButtonClick = new TmUiEvent(OnButtonQuitClicked);

        }
        // Looked up directly under the window and set to 0 until the first redraw sets the real
        // ratio.
        mLivenessProgress = ObjectCommon.GetChildComponent<ExUIProgressBar>(windowObj, "pb1");

        if (null != mLivenessProgress)
        {
            mLivenessProgress.sliderValue = 0.0f;
        }

        // Effect object names are 1-based, so index 0 reads default_1.
        for(int i = 0; i < BoxMax; ++i)
        {
            mBoxEffect[i] = ObjectCommon.GetChild(windowObj, "dailyaward/lv0/effect/default_" + (i + 1));
        }

        // Open effects start hidden, and OnClose hides them again.
        for (int i = 0; i < BoxMax; ++i)
        {
            mBoxOpenEffect[i] = ObjectCommon.GetChild(windowObj, "dailyaward/lv0/effect/open_" + (i + 1));
            if (null != mBoxOpenEffect[i])
            {
                mBoxOpenEffect[i].gameObject.SetActive(false);
            }
        }

        // Paired with the RemoveProcessFunction call in OnRemove, so an achievement event after
        // removal no longer redraws the panel.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GESendAchieve, OnShowDailyActivity);
    }	
	
	public override void  OnShow (object showParam = null)
    {
        OnShowDailyActivity(null);        
    }

    public override void OnRemove()
    {
        mListViewActivities = null;
        buttonQuit = null;
        // Each of these loops stops at the first null entry, and the array itself is released
        // afterwards.
        for (int i = 0; null != mItemSheetObj && i < mItemSheetObj.Length && null != mItemSheetObj[i]; ++i)
        {
            mItemSheetObj[i] = null;
        }
        mItemSheetObj = null;
        for (int i = 0; null != mLivenessObj && i < mLivenessObj.Length && null != mLivenessObj[i]; ++i)
        {
            mLivenessObj[i] = null;
        }
        for (int i = 0; null != mBoxOpenEffect && i < mBoxOpenEffect.Length && null != mBoxOpenEffect[i]; ++i)
        {
            mBoxOpenEffect[i] = null;
        }
        mBoxOpenEffect = null;
        mLivenessObj = null;
        mLivenessProgress = null;
        currentLiveness = null;
        str.Length = 0;
        LivenessStr.Length = 0;
        if (mActivitiesRewardItem != null)
            mActivitiesRewardItem.Clear();
        for (int i = 0; i < BoxMax; ++i)
        {
            mBoxEffect[i] = null;
        }
        mBoxEffect = null;
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GESendAchieve, OnShowDailyActivity);

    }

    public override void OnClose()
    {
        
        for (int i = 0; i < mBoxOpenEffect.Length; ++i)
        {
            if (null !=mBoxOpenEffect[i])
            {
                mBoxOpenEffect[i].gameObject.SetActive(false);
            }
        }
    }

    private void OnButtonQuitClicked()
    {
        GameUIManager.instance.ShowWindow("PDA_DailyActivity", false);
    }

    /// <summary>
    /// Claims the reward when the manager reports a positive flag, and otherwise explains the
    /// shortfall through Check.
    /// </summary>
    private void OnGetReward()
    {
        
        
        int flag = Singleton<DailyActivitiesManager>.GetInstance().IsGetReward();
        
        if(flag > 0)
        {
            Singleton<DailyActivitiesManager>.GetInstance().GetReward();
        }
        else
        {
            //提示玩家 活跃度不够
            Check();
        }
    }

    /// <summary>
    /// Finds the first reward, in list order, whose bit is in the dictionary with value 0 and whose
    /// threshold exceeds the current liveness. It then shows the missing points and the 1-based box
    /// number. For example, with liveness 30 and box 2 needing 50, the text gets 20 and 2. If no
    /// reward matches, it shows IsMaxLiveness instead. It returns silently when either collection
    /// is null.
    /// </summary>
    private void Check()
    {
        List<ActivitiesReward> RewardLi = Singleton<DailyActivitiesManager>.GetInstance().getActivitiesRewardList();
		if (RewardLi == null)
			return;
        Dictionary<int, uint> li = Singleton<DailyActivitiesManager>.GetInstance().GetRewardDict();
		if (li == null)
			return;
        int Liveness = Singleton<DailyActivitiesManager>.GetInstance().GetLiveness();
        bool check = true;
        for (int i = 0; i < RewardLi.Count; ++i)
        {
            // Rewards whose bit is missing from the dictionary are skipped.
            if ((null != RewardLi[i]) && li.ContainsKey(RewardLi[i].mBit) && (0 == li[RewardLi[i].mBit]) && Liveness < RewardLi[i].mLiveness)
            {
                str.Length = 0;
                str.AppendFormat(StringManagerParser.instance().GetStaticStringVal("CheckLiveness"), RewardLi[i].mLiveness - Liveness, i + 1);
                RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(str.ToString());
                check = false;
                break;
            }
        }
        if (check)
        {
           RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(StringManagerParser.instance().GetStaticStringVal("IsMaxLiveness"));
        }
            
    }
    private void OnShowDailyActivity(ClientEvent eve)
    {
        OnShowActivity();
        OnShowLiveness();
    }

    /// <summary>
    /// Clears the list, then adds one DailyActivityItem for each activity the manager returns.
    /// </summary>
    private void OnShowActivity()
    {
        if (null != mListViewActivities)
        {
            mListViewActivities.Clear();
        }
        List<DailyActivities> Li = Singleton<DailyActivitiesManager>.GetInstance().getDailyActivitiesList();
		if (Li == null)
			return;
        for (int i = 0; i < Li.Count;++i )
        {
            DailyActivityItem item = mListViewActivities.AddElmToList<DailyActivityItem>();
            item.Fill(Li[i]);
        }
    }

    private void OnShowLiveness()
    {
        // Visits at most min(reward count, icon slot count) rewards, so at most four.
        List<ActivitiesReward> RewardLi = Singleton<DailyActivitiesManager>.GetInstance().getActivitiesRewardList();
        Dictionary<int, uint> li = Singleton<DailyActivitiesManager>.GetInstance().GetRewardDict();
		bool bl = false; 
		if (RewardLi == null)
			return;

        int Liveness = Singleton<DailyActivitiesManager>.GetInstance().GetLiveness();

        for (int i = 0; null != mItemSheetObj && i < RewardLi.Count && i < mItemSheetObj.Length; ++i)
        {
            ItemSheet item = Singleton<SheetManager>.GetInstance().GetItemSheet(RewardLi[i].mItemSheet);
            // A value of 0 means the reward is not yet taken. When li is null the flag stays 1 and
            // the box counts as taken. When the bit is absent, TryGetValue sets the flag to 0, so
            // the box counts as not taken.
            uint flag = 1;
			if (RewardLi[i] == null || li == null || !li.TryGetValue(RewardLi[i].mBit, out flag))
			{
				bl = true;
			}
			// Whatever was set just above, bl ends up true exactly when the flag is non-zero, and
			// that value is passed to SetGameObjSheet.
			if (flag == 0)
			{
				bl = false;
                if (null != mBoxEffect[i])
                {
                    // An untaken box glows only once liveness has reached its threshold.
                    if (Liveness >= RewardLi[i].mLiveness)
                    {
                        mBoxEffect[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        mBoxEffect[i].gameObject.SetActive(false);
                    }
                }
            }
			else
            {
                bl = true;
                if (null != mBoxEffect[i])
                {
                    mBoxEffect[i].gameObject.SetActive(false);
                }
			}
            if (null != mItemSheetObj[i] && null != item)
            {
                mActivitiesRewardItem = new ActivitiesRewardItem();
                // Passes the matching open effect when one was found, and otherwise passes null.
                if (i < mBoxOpenEffect.Length && null != mBoxOpenEffect[i])
                {
                    mActivitiesRewardItem.SetGameObjSheet(mItemSheetObj[i], item, bl, i, RewardLi[i].mBit, mBoxOpenEffect[i]);
                }
                else
                {
                    mActivitiesRewardItem.SetGameObjSheet(mItemSheetObj[i], item, bl, i, RewardLi[i].mBit, null);
                }
            }
        }

        if (null != currentLiveness)
        {
            // Produces text such as "30/100" from the current liveness and the manager's total.
            int total = Singleton<DailyActivitiesManager>.GetInstance().GetTotal();
            LivenessStr.Length = 0;
            LivenessStr.AppendFormat("{0}/{1}", Liveness.ToString(), total.ToString());
            currentLiveness.text = LivenessStr.ToString();
        }


        
        int Total = Singleton<DailyActivitiesManager>.GetInstance().GetTotal();
        // A zero total skips the division, leaving the bar at its previous value. With 30 of 100
        // the bar reads 0.3, and the ratio is not clamped.
        if(0 != Total)
        {
            if(null !=  mLivenessProgress)
            {
                mLivenessProgress.sliderValue = ((float)Liveness / Total);
            }
            
        }
        if (null == mLivenessObj)
		    return;
        // Lights each marker whose threshold is reached, stopping at the first missing marker,
        // missing reward or null reward.
        for (int i = 0; i < mLivenessObj.Length; ++ i )
        {
            if (null == mLivenessObj[i] || i >= RewardLi.Count || null== RewardLi[i])
            {
                break;
            }
            if (Liveness >= RewardLi[i].mLiveness)
            {
                mLivenessObj[i].gameObject.SetActive(true);
            }
            else
            {
                mLivenessObj[i].gameObject.SetActive(false);
            }
             
        }
    }
}

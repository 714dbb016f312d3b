/*
 * Shows the daily activity list together with the liveness reward track: up to four reward boxes,
 * a "current/total" label, a progress bar and four threshold markers. Awake looks up every child
 * object once and registers OnShowDailyActivity for GESendAchieve, so the panel rebuilds both when
 * shown and when that event fires. Each refresh reads the activities, rewards, claim states and
 * liveness from DailyActivitiesManager and holds no panel state of its own besides the UI
 * references. OnClose hides the box-open effects, and OnRemove drops all references and
 * unregisters the event handler.
 */
using UnityEngine;
using Common;
using System;
using System.Collections.Generic;

class LivenessPanel : TempPanelBase
{
    /// <summary>
    /// Number of reward box slots; the effect arrays are sized by it and Awake binds the suffixes 1
    /// to 4.
    /// </summary>
    private const int BoxMax = 4;
    /// <summary>
    /// Claim value in the reward dictionary that marks a box as still unclaimed.
    /// </summary>
    private const int NOT_GET_FLAG = 0;
    private ExUIListViewTest mListViewActivities = null;
    private GameObject[] mItemSheetObj = null;
    private GameObject[] mLivenessObj = null;
    private GameObject[] mBoxEffect = new GameObject[BoxMax];
    private GameObject[] mBoxOpenEffect = new GameObject[BoxMax];
    private UILabel currentLiveness = null;
    private ExUIProgressBar mLivenessProgress = null;
    /// <summary>
    /// Replaced for each box in OnShowLiveness, so after a refresh it holds the item for the last
    /// box filled; OnRemove clears only that one.
    /// </summary>
    private LivenessRewardItem mActivitiesRewardItem = new LivenessRewardItem();
    private StringBuilderEx str = new StringBuilderEx(32);
    private StringBuilderEx LivenessStr = new StringBuilderEx(32);
    private ExUIButton mGetRewardBtn = null;

    public LivenessPanel()
    {
    }

    void Awake()
    {
        mListViewActivities = ObjectCommon.GetChildExUIListViewTest(gameObject, "lv1/sv/ExUIGrid/ExUIDragPanelContents/list_acc");
        mItemSheetObj = new GameObject[] { 
            ObjectCommon.GetChild(gameObject, "o_ic_1", false),
            ObjectCommon.GetChild(gameObject, "o_ic_2", false),
            ObjectCommon.GetChild(gameObject, "o_ic_3", false),
            ObjectCommon.GetChild(gameObject, "o_ic_4", false)
        };
        mLivenessObj = new GameObject[] { 
            ObjectCommon.GetChild(gameObject, "days/ss1", false),
            ObjectCommon.GetChild(gameObject, "days/ss2", false),
            ObjectCommon.GetChild(gameObject, "days/ss3", false),
            ObjectCommon.GetChild(gameObject, "days/ss4", false)
        };
        currentLiveness = ObjectCommon.GetChildUILabel(gameObject, "days/l1");
        mLivenessProgress = ObjectCommon.GetChildComponent<ExUIProgressBar>(gameObject, "days/pb1");
        if (mLivenessProgress != null)
        {
            // Starts the bar empty until OnShowLiveness computes the real fraction.
            mLivenessProgress.sliderValue = 0f;
        }

        for (int i = 0; i < BoxMax; i++)
        {
            mBoxEffect[i] = ObjectCommon.GetChild(gameObject, "effect/default_" + (i + 1), false);
        }

        for (int i = 0; i < BoxMax; i++)
        {
            mBoxOpenEffect[i] = ObjectCommon.GetChild(gameObject, "effect/open_" + (i + 1), false);
            if (mBoxOpenEffect[i] != null)
            {
                // Open effects start hidden; showing them is left to the LivenessRewardItem each
                // box is handed to.
                mBoxOpenEffect[i].gameObject.SetActive(false);
            }
        }

        // The handler added here is removed again in OnRemove, not in OnClose, so refreshes keep
        // coming while the panel is closed but not yet removed.
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GESendAchieve, new FenteDex.ClientEventManager.VoidDelegate(this.OnShowDailyActivity));
    }

    public override void OnShow(object showParam = null)
    {
        OnShowDailyActivity(null);
    }

    private void OnShowDailyActivity(ClientEvent eve)
    {
        OnShowActivity();
        OnShowLiveness();
    }

    /// <summary>
    /// Clears the list view and refills it with one row per activity, sorted by
    /// GetCompareSortWeight. If the manager returns null, the list is left empty.
    /// </summary>
    void OnShowActivity()
    {
        if (mListViewActivities != null)
        {
            mListViewActivities.Clear();
        }

        List<FenteDex.DailyActivities> mActivitiesList = FenteDex.Singleton<FenteDex.DailyActivitiesManager>.GetInstance().getDailyActivitiesList();
        if ( mActivitiesList == null )
        {
            return;
        }

        if (mActivitiesList != null)
        {
            // Sorts the list object returned by the manager in place. Each row's index passed to
            // Fill is its position after sorting.
            mActivitiesList.Sort(GetCompareSortWeight);
        }
        for (int i = 0; i < mActivitiesList.Count; i++)
        {
            LivenessItem item = mListViewActivities.AddElmToList<LivenessItem>();
            if (item != null)
            {
                item.Fill(mActivitiesList[i], i);
            }
        }
    }

    /// <summary>
    /// Orders activities ascending by a key of status shifted left 8 bits plus mSortWeight, so
    /// status dominates while weights stay below 256. Example: status 1 with weight 3 gives 259,
    /// and status 0 with weight 200 gives 200, so the status 0 entry sorts first. A weight of 256
    /// or more carries into the status bits and can outrank a higher status.
    /// </summary>
    private int GetCompareSortWeight(FenteDex.DailyActivities itemA, FenteDex.DailyActivities itemB)
    {
        uint actStatusA = (uint)FenteDex.Singleton<FenteDex.DailyActivitiesManager>.GetInstance()
           .GetActivitieStatus(itemA.mId) << 8;
        uint actStatusB = (uint)FenteDex.Singleton<FenteDex.DailyActivitiesManager>.GetInstance()
            .GetActivitieStatus(itemB.mId) << 8;
        uint weightA = itemA.mSortWeight;
        uint weightB = itemB.mSortWeight;

        uint totalWeightA = actStatusA + weightA;
        uint totalWeightB = actStatusB + weightB;

        if (totalWeightA > totalWeightB)
        {
            return 1;
        }
        else if (totalWeightA < totalWeightB)
        {
            return -1;
        }
        return 0;
    } 

    private int DailyActCompare(FenteDex.DailyActivities itemA, FenteDex.DailyActivities itemB)
    {
        if (itemA == null && itemB == null)
        {
            return 0;
        }

        if ( FenteDex.Singleton<FenteDex.DailyActivitiesManager>.GetInstance()
            .GetActivitieStatus(itemA.mId) != FenteDex.Singleton<FenteDex.DailyActivitiesManager>.GetInstance()
            .GetActivitieStatus(itemB.mId) )
        {
            if (FenteDex.Singleton<FenteDex.DailyActivitiesManager>.GetInstance()
            .GetActivitieStatus(itemA.mId) == 1)
            {
                return 1;
            }
            else if (FenteDex.Singleton<FenteDex.DailyActivitiesManager>.GetInstance()
            .GetActivitieStatus(itemB.mId) == 0)
            {
                return -1;
            }
        }
        if (itemA.mSortWeight != itemB.mSortWeight)
        {
            if (itemA.mSortWeight > itemB.mSortWeight)
            {
                return 1;
            }
            else if (itemA.mSortWeight < itemB.mSortWeight)
            {
                return -1;
            }
        }
        return 0;
    }
    
    /// <summary>
    /// Updates the reward boxes, the liveness label, the progress bar and the threshold markers
    /// from the manager's reward list and current liveness. Returns before touching any of them
    /// when the reward list is null.
    /// </summary>
    void OnShowLiveness()
    {
        List<FenteDex.ActivitiesReward> mActivitiesRewardList = FenteDex.Singleton<FenteDex.DailyActivitiesManager>.GetInstance().getActivitiesRewardList();
        Dictionary<int , uint> mRewardDic = FenteDex.Singleton<FenteDex.DailyActivitiesManager>.GetInstance().GetRewardDict();
        bool HasLivenessReward = false;
        if ( mActivitiesRewardList == null )
        {
            return;
        }

        int Liveness = FenteDex.Singleton<FenteDex.DailyActivitiesManager>.GetInstance().GetLiveness();        
        // Walks at most as many rewards as there are box objects (four), which also keeps i within
        // mBoxEffect.
        for (int i = 0; mItemSheetObj != null && i < mActivitiesRewardList.Count && i < mItemSheetObj.Length; i++)
        {
            T3Sheets.ItemSheet item = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(mActivitiesRewardList[i].mItemSheet);
            // Starts at 1 so that a null dictionary leaves the box treated as claimed. A failed
            // TryGetValue sets it to 0, so a key missing from the dictionary counts as unclaimed.
            uint rewardValue = 1;
            if (mActivitiesRewardList[i] == null || mRewardDic == null || !mRewardDic.TryGetValue(mActivitiesRewardList[i].mBit, out rewardValue))
            {
                HasLivenessReward = true;
            }
            // The flag is settled here from rewardValue. Unclaimed (0) gives false, and the box
            // glow turns on only once liveness reaches that box's threshold. Any other value gives
            // true with the glow off. Example: liveness 60 with a threshold of 50 and an unclaimed
            // box lights the glow.
            if (rewardValue == NOT_GET_FLAG)
            {
                HasLivenessReward = false;
                if (mBoxEffect[i] != null)
                {
                    if ( Liveness >= mActivitiesRewardList[i].mLiveness)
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
                HasLivenessReward = true;
                if (mBoxEffect[i] != null)
                {
                    mBoxEffect[i].gameObject.SetActive(false);
                }
            }

            if (mItemSheetObj[i] != null && item != null)
            {
                mActivitiesRewardItem = new LivenessRewardItem();
                if (i < mBoxOpenEffect.Length && mBoxOpenEffect[i] != null)
                {
                    mActivitiesRewardItem.SetGameObjSheet(mItemSheetObj[i], item, HasLivenessReward, i, mActivitiesRewardList[i].mBit, mBoxOpenEffect[i]);
                }
                else
                {
                    mActivitiesRewardItem.SetGameObjSheet(mItemSheetObj[i], item, HasLivenessReward, i, mActivitiesRewardList[i].mBit, null);
                }
            }
        }

        if (currentLiveness != null)
        {
            int total = FenteDex.Singleton<FenteDex.DailyActivitiesManager>.GetInstance().GetTotal();
            LivenessStr.Length = 0;
            // Example: 60 liveness out of a total of 100 shows "60/100".
            LivenessStr.AppendFormat("{0}/{1}",Liveness.ToString(),total.ToString());
            currentLiveness.text = LivenessStr.ToString();
        }

        int totalForPBar = FenteDex.Singleton<FenteDex.DailyActivitiesManager>.GetInstance().GetTotal();
        // Skipped when the total is 0 to avoid dividing by zero. Otherwise 60/100 sets 0.6. The
        // value is not clamped if liveness exceeds the total.
        if (totalForPBar != 0 && mLivenessProgress != null)
        {
            mLivenessProgress.sliderValue = ((float)Liveness) / ((float)totalForPBar);
        }

        if (mLivenessObj == null)
        {
           return;
        }

        // The loop stops at the first null marker or null reward entry, so markers after it keep
        // their previous visibility.
        for (int i = 0; i < mLivenessObj.Length && mLivenessObj[i] != null && i < mActivitiesRewardList.Count && mActivitiesRewardList[i] != null ; i++)
        {
            if (Liveness >= mActivitiesRewardList[i].mLiveness)
            {                
                mLivenessObj[i].gameObject.SetActive(true);
            }
            else
            {
                mLivenessObj[i].gameObject.SetActive(false);
            }
        }
    }

    public override void OnClose()
    {
        for (int i = 0; i < mBoxOpenEffect.Length; i++)
        {
            if (mBoxOpenEffect[i] != null)
            {
                mBoxOpenEffect[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Drops every cached reference, clears the last reward item and unregisters the event handler.
    /// The arrays are nulled afterwards, so a later refresh on this instance would need Awake to
    /// run again. The loops over the arrays stop at the first null entry, and the arrays themselves
    /// are dropped right after.
    /// </summary>
    public override void OnRemove()
    {
        mListViewActivities = null;

        for (int i = 0; mItemSheetObj != null && i < mItemSheetObj.Length && mItemSheetObj[i] != null ; i++)
        {
            mItemSheetObj[i] = null;
        }
        mItemSheetObj = null;

        for (int i = 0; mLivenessObj != null && i < mLivenessObj.Length && mLivenessObj[i] != null; i++)
        {
            mLivenessObj[i] = null;
        }

        for (int i = 0; mBoxOpenEffect != null && i < mBoxOpenEffect.Length && mBoxOpenEffect[i] != null; i++)
        {
            mBoxOpenEffect[i] = null;
        }
        mBoxOpenEffect = null;

        mLivenessObj = null;
        mLivenessProgress = null;
        currentLiveness = null;

        str.Length = 0;
        LivenessStr.Length = 0;

        mGetRewardBtn = null;

        if (mActivitiesRewardItem != null)
        {
            mActivitiesRewardItem.Clear();
        }

        for (int i = 0; i < BoxMax; i++)
        {
            mBoxEffect[i] = null;
        }
        mBoxEffect = null;

        // Passes a new delegate for the same method and instance, which compares equal to the one
        // added in Awake.
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GESendAchieve, new FenteDex.ClientEventManager.VoidDelegate(this.OnShowDailyActivity));
    }
}

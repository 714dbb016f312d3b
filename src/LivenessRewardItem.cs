/*
 * Drives one liveness reward chest. SetGameObjSheet binds it to a widget and an item sheet and
 * shows either the claimed look or the default icon. Clicking the icon opens an item preview whose
 * get action calls OnGetReward. If the manager's reward check passes for this gift index, the
 * reward is claimed by bit and the effect is shown; otherwise Check explains why. Clear drops all
 * references.
 */
using UnityEngine;
using FenteDex;
using T3Sheets;
using Common;
using ZentaRix;
using System.Collections.Generic;
using T3StringManager;

public class LivenessRewardItem
{
    /// <summary>
    /// This value in the manager's reward dictionary marks a gift that has not been claimed.
    /// </summary>
    private const int NOT_GET_FLAG = 0;

    private GameObject mObj;
    private ItemSheet mSheet;
    private SimpleIcon mDefaultIcon;
    private SimpleIcon mOpenIcon;

    private UISlicedSprite mGetFlag;
    private int mGiftIndex;
    private int mBit;
    private GameObject mGetEffect;
   StringBuilderEx str = new StringBuilderEx(32);

    /// <summary>
    /// A null obj or sheet keeps the previously stored one. index selects the entry in the
    /// manager's reward list, and bit is what is sent when claiming.
    /// </summary>
    public void SetGameObjSheet(GameObject obj, ItemSheet sheet,bool flag,int index, int bit, GameObject getEffect = null)
    {
        if (obj != null)
            mObj = obj;
        if (sheet != null)
            mSheet = sheet;

        mGetEffect = getEffect;
        mGiftIndex = index;
        mBit = bit;

        UIEventListener icon = ObjectCommon.AddChildComponent<UIEventListener>(obj, "ss2");
        if (null != icon)
            icon.onClick = OnClick;

        mDefaultIcon = ObjectCommon.AddChildSimpleIcon(obj, "ss1");
        mOpenIcon = ObjectCommon.AddChildSimpleIcon(obj, "ss3");

        mGetFlag = ObjectCommon.GetChildUISlicedSprite(mObj, "ss5");

        // When flag is true, the got flag and the open icon are shown and the default icon is
        // hidden; when false, the reverse.
        if (flag)
        {
            if (null != mGetFlag)
                mGetFlag.gameObject.SetActive(true);
            if (null != mOpenIcon )
                mOpenIcon.gameObject.SetActive(true);
            if (null != mDefaultIcon)
                mDefaultIcon.gameObject.SetActive(false);

        }
        else
        {
            if (null != mGetFlag)
                mGetFlag.gameObject.SetActive(false);
            if (null != mOpenIcon)
                mOpenIcon.gameObject.SetActive(false);
            if (null != mDefaultIcon)
                mDefaultIcon.gameObject.SetActive(true);
            
        }
    }

    private void OnClick(GameObject obj)
    {
        if (mSheet != null)
        {
            // Before the preview opens, its IsDisable is set from the reward check for this gift
            // index.
            Singleton<ItemShowManager>.GetInstance().IsDisable = Singleton<DailyActivitiesManager>.GetInstance().GetRewardCheck(mGiftIndex);
            Singleton<ItemShowManager>.GetInstance().SetItemInfo(mSheet, OnGetReward, ItemShowManager.reward, ItemShowManager.Gift_Preview);
        }
    }

    public void Clear()
    {
        mObj = null;
        mSheet = null;
        mDefaultIcon = null;
        mGetFlag = null;
        str.Length = 0;
        mOpenIcon = null;
        mGetEffect = null;
     }

    private void OnGetReward()
    {
        // The check is re-run at claim time, so a claim happens only if the manager still allows
        // it.
        if (Singleton<DailyActivitiesManager>.GetInstance().GetRewardCheck(mGiftIndex))
        {
            Singleton<DailyActivitiesManager>.GetInstance().GetRewardEx(mBit);
            if (null != mGetEffect)
                mGetEffect.gameObject.SetActive(true);
        }
        else
        {
            Check();
        }
    }

    /// <summary>
    /// Explains why a claim was refused. For an unclaimed gift with too little liveness, it shows
    /// CheckLiveness with the shortfall and the 1-based gift number. For example, needing 60 with
    /// 45 at index 1 shows 15 and 2. In every other case it shows GetLivenessGift.
    /// </summary>
    void Check()
    {
        List<ActivitiesReward> mList = Singleton<DailyActivitiesManager>.GetInstance().getActivitiesRewardList();
        // An index outside the reward list shows no message at all.
        if (null == mList || mGiftIndex >= mList.Count)
            return;

        Dictionary<int, uint> mDictionary = Singleton<DailyActivitiesManager>.GetInstance().GetRewardDict();
        if (null == mDictionary)
            return;

        int activiteness = Singleton<DailyActivitiesManager>.GetInstance().GetLiveness();
        // This stays true when the bit is missing from the dictionary, the gift is already
        // claimed, or liveness is enough.
        bool bchecked = true;
        if (mList[mGiftIndex] != null && mDictionary.ContainsKey(mList[mGiftIndex].mBit))
        {
            if (mDictionary[mList[mGiftIndex].mBit] == NOT_GET_FLAG)
            {
                if (activiteness < mList[mGiftIndex].mLiveness)
                {
                    str.Length = 0;
                    str.AppendFormat(StringManagerParser.instance().GetStaticStringVal("CheckLiveness"), (mList[mGiftIndex].mLiveness - activiteness), mGiftIndex+1);
                    RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(str.ToString());
                    bchecked = false;
                }
            }
        }
        if (bchecked)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(StringManagerParser.instance().GetStaticStringVal("GetLivenessGift"));
        }
    }
}

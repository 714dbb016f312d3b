/*
 * Drives one reward slot of a liveness reward row. SetGameObjSheet binds the slot's widgets,
 * stores the reward's list index, bit and optional effect object, and shows either the opened or
 * the default icon. A click opens the item preview through ItemShowManager and passes OnGetReward
 * as the callback. That callback asks DailyActivitiesManager whether the reward can be claimed: if
 * so, it sends the claim by bit and shows the effect, and if not, Check shows a message saying
 * why. Clear drops every reference so the slot can be bound again.
 */
using UnityEngine;
using Common;
using FenteDex;
using T3Sheets;
using T3StringManager;

public class ActivitiesRewardItem
{
    private GameObject mObj;

    private ItemSheet mSheet;

    private SimpleIcon mDefaultIcon;

    private SimpleIcon mOpenIcon;

    private UISlicedSprite mGetFlag;

    /// <summary>
    /// Value the manager's reward dictionary holds for a bit that has not been claimed; Check
    /// compares against it.
    /// </summary>
    private const int NOT_GET_FLAG = 0;

    /// <summary>
    /// Position in the manager's reward list, which is sorted by ascending bit. It indexes that
    /// list and is shown to the player as a one-based gift number.
    /// </summary>
    private int mGiftIndex = 0;

    /// <summary>
    /// Reward bit sent to the server by GetRewardEx when the player claims.
    /// </summary>
    private int mBit = 0;

    private GameObject mGetEffect=null;

    /// <summary>
    /// Reused buffer for the liveness shortfall message; its length is reset before each use and in
    /// Clear.
    /// </summary>
    private StringBuilderEx str = new StringBuilderEx(32);

    /// <summary>
    /// A null obj or sheet keeps the value stored earlier. The button and icon lookups use the obj
    /// argument, while the flag sprite is looked up on mObj.
    /// </summary>
    public void SetGameObjSheet(GameObject obj, ItemSheet sheet, bool flag, int index, int bit, GameObject getEffect = null)
    {
        if (obj != null)
        {
            this.mObj = obj;
        }
        if (sheet != null)
        {
            this.mSheet = sheet;
        }
        this.mGetEffect = getEffect;
        this.mGiftIndex = index;
        this.mBit = bit;
        UIEventListener ObtainButton = ObjectCommon.AddChildComponent<UIEventListener>(obj, "i_ic_b1");
        if (ObtainButton != null)
        {
            ObtainButton.onClick = OnClick;
        }
        mDefaultIcon = ObjectCommon.AddChildSimpleIcon(obj, "i_ic_default");
        mOpenIcon = ObjectCommon.AddChildSimpleIcon(obj, "i_ic_open");
        mGetFlag = ObjectCommon.GetChildUISlicedSprite(mObj, "ss1");

        // True shows the got flag and the opened icon and hides the default icon; false does the
        // reverse. Each widget is toggled only if its lookup found it.
        if(flag)
        {
            if(mGetFlag != null)
            {
                mGetFlag.gameObject.SetActive(true);
            }
            if (mOpenIcon != null)
            {
                mOpenIcon.gameObject.SetActive(true);
            }
            if (mDefaultIcon != null)
            {
                mDefaultIcon.gameObject.SetActive(false);
            }
        }
        else
        {
            if (mGetFlag != null)
            {
                mGetFlag.gameObject.SetActive(false);
            }
            if (mOpenIcon != null)
            {
                mOpenIcon.gameObject.SetActive(false);
            }
            if (mDefaultIcon != null)
            {
                mDefaultIcon.gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Does nothing when no sheet is bound. IsDisable is set from the current claim check before
    /// SetItemInfo, so the preview opens with that state.
    /// </summary>
    private void OnClick(GameObject obj)
    {
        if (this.mSheet != null)
        {
            Singleton<ItemShowManager>.GetInstance().IsDisable = Singleton<DailyActivitiesManager>.GetInstance().GetRewardCheck(mGiftIndex);
            Singleton<ItemShowManager>.GetInstance().SetItemInfo(this.mSheet, OnGetReward, ItemShowManager.reward, ItemShowManager.Gift_Preview);
        }
    }

    public void Clear()
    {
        this.mObj = null;
        this.mSheet = null;
        this.mDefaultIcon = null;
        this.mGetFlag = null;
        str.Length = 0;
        this.mOpenIcon = null;
        this.mGetEffect = null;
    }

    /// <summary>
    /// Runs the claim check again when the callback fires instead of reusing the value read on
    /// click. The effect is shown locally right after the request is sent.
    /// </summary>
    private void OnGetReward()
    {

        if (Singleton<DailyActivitiesManager>.GetInstance().GetRewardCheck(mGiftIndex))
        {
            Singleton<DailyActivitiesManager>.GetInstance().GetRewardEx(mBit);

            if(mGetEffect != null)
            {
                mGetEffect.gameObject.SetActive(true);
            }
        }
        else
        {
            Check();
        }

    }
    /// <summary>
    /// Shows a message for a reward that cannot be claimed. It returns silently when the list or
    /// dictionary is null or the index is past the list end.
    /// </summary>
    private void Check()
    {
        var RewardList = Singleton<DailyActivitiesManager>.GetInstance().getActivitiesRewardList();
        if (null == RewardList || mGiftIndex >= RewardList.Count)
        {
            return;
        }
        var checkRewardDict = Singleton<DailyActivitiesManager>.GetInstance().GetRewardDict();
        if (null == checkRewardDict)
        {
            return;
        }
        int mLiveness = Singleton<DailyActivitiesManager>.GetInstance().GetLiveness();
        bool flag = true;
        // The shortfall message applies only when the bit is known and still unclaimed and
        // liveness is below the requirement. For example, a requirement of 60, a current liveness
        // of 45 and index 2 format the arguments 15 and 3.
        if (RewardList[mGiftIndex] != null && checkRewardDict.ContainsKey(RewardList[mGiftIndex].mBit) && checkRewardDict[RewardList[mGiftIndex].mBit] == NOT_GET_FLAG)
        {
            if (mLiveness < RewardList[mGiftIndex].mLiveness)
            {
                str.Length = 0;
                str.AppendFormat(StringManagerParser.instance().GetStaticStringVal("CheckLiveness"), RewardList[mGiftIndex].mLiveness - mLiveness, mGiftIndex + 1);
                RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(str.ToString());

                flag = false;
            }

        }

        // Covers every other case, including an already claimed bit or a bit missing from the
        // dictionary.
        if (flag)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(StringManagerParser.instance().GetStaticStringVal("GetLivenessGift"));
        }
    }
}

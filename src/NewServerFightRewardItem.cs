/*
 * Shows one battle-rank quest row. Init binds the title, three reward slots, the claim button and
 * three state markers. DataInit fills them from a PBQuest, and the button sends an award request
 * for that quest's id. award_state picks the look: 0 shows a disabled button with the negative
 * marker, 2 shows the done marker with no button, and other values show an enabled button with the
 * active marker.
 */
using UnityEngine;
using System;
using FenteDex;
using T3Sheets;
class NewServerFightRewardItem : EXUIListItemTest {
    /// <summary>
    /// At most three rewards are shown; any extra quest rewards are ignored.
    /// </summary>
    private const byte MaxRewards = 3;
    private GameObject mDoneObj;
    private GameObject mActiveObj;
    private GameObject mNegativeObj;
    private ExUIRichLabel mTitleLabel;
    private ZentaRix.PBQuest mQuest;
    private ExUIButton mButton;
    private UIGameItemEx2[] mSimpleRewards = new UIGameItemEx2[MaxRewards];
    public override void Release() {
        mDoneObj = null;
        mActiveObj = null;
        mNegativeObj = null;
        mTitleLabel = null;
        mQuest = null;
        mButton = null;
        base.Release();
    }
    public override void Reset(GameObject parent) {
        // Clearing the quest makes the button of a pooled row do nothing until DataInit runs
        // again.
        mQuest = null;
        base.Reset(parent);
    }
    public override void Init(GameObject obj) {
        base.Init(obj);
        mTitleLabel = ObjectCommon.GetChildRichLabel(obj, "l1");
        for (byte i = 0; i < MaxRewards; ++i) {
            mStrBuilder.Length = 0;
            // Slot names are 1-based, so i = 0 looks up "it1" and i = 2 looks up "it3".
            mStrBuilder.AppendFormat("it{0}", i+1);
            GameObject mItemObj = ObjectCommon.GetChild(obj, mStrBuilder.ToString(), false);
            if (mItemObj != null) {
                mSimpleRewards[i] = mItemObj.AddComponent<UIGameItemEx2>();
                if (mSimpleRewards[i] != null) {
                    mSimpleRewards[i].SetOnClicked(OnItemClick);
                }
            }
        }
        mButton = ObjectCommon.GetChildExUIButton(obj, "b_ok");
        if (mButton != null) {
            mButton.OnButtonClick = OnButtonClicked;
        }
        mDoneObj = ObjectCommon.GetChild(obj, "s1", false);
        mActiveObj = ObjectCommon.GetChild(obj, "ss1n", false);
        mNegativeObj = ObjectCommon.GetChild(obj, "ss2d", false);
    }
    public void DataInit(ZentaRix.PBQuest pbQuest) {
        if (pbQuest == null)
            return;
        mQuest = pbQuest;
        if (mTitleLabel != null) {
            mTitleLabel.text = FenteDex.Singleton<StrMgrEx>.GetInstance().GetStr(mQuest.quest_desc);
        }
        if (mSimpleRewards != null && mQuest.rewards != null) {
            for(int i = 0; i < mSimpleRewards.Length; ++i) {
                UIGameItemEx2 mSimpleReward = mSimpleRewards[i];
                if (null == mSimpleReward)
                    continue;
                // When there are fewer rewards than slots, the extra slots are emptied: with 2
                // rewards, "it3" gets a null sheet.
                if (i >= mQuest.rewards.Count) {
                    mSimpleReward.SetSheet(null);
                    continue;
                }
                ItemSheet sheet = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(mQuest.rewards[i].sheet_id);
                mSimpleReward.SetSheet(sheet,mQuest.rewards[i].quantity,false);
            }
        }
        // For example, state 1 gives an enabled button and the active marker, with the done and
        // negative markers hidden.
        uint state = mQuest.award_state;
        if (mDoneObj != null) {
            mDoneObj.SetActive(state == 2);
        }
        if (mButton != null) {
            mButton.gameObject.SetActive(state != 2);
            mButton.disable = (state == 0);
        }
        if (mNegativeObj != null) {
            mNegativeObj.SetActive(state ==0);
        }
        if (mActiveObj != null) {
            mActiveObj.SetActive(state !=0 && state != 2);
        }
    }
    private void OnItemClick(UIGameItemEx2 obj)
    {
        if (obj == null)
            return;
        ItemSheet sheet = obj.GetSheet();
        if (sheet != null)
        {
            string tipString = sheet.GetTooltip(FenteDex.Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
            // The tooltip uses the bag tooltip style and is placed by the enNB placement type.
            FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(tipString, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
        }
    }

    void OnButtonClicked() {
        if (mQuest != null) {
            // The request carries only the quest id. The button is disabled at state 0 and hidden
            // at state 2, so clicks come from other states.
            QuestMgrEx.GetInstance().AwardOther(mQuest.quest_id);
        }
    }
}

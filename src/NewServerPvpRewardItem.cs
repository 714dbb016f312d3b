/*
 * List row for one reward quest, with a title, up to three reward slots, a claim button and state
 * markers. Init runs the base Init, finds the child widgets and attaches UIGameItemEx2 components
 * to slots it1 to it3. DatInit then fills them from a PBQuest and sets visibility from its award
 * state. Clicking a reward opens its item tooltip, and clicking the button asks QuestMgrEx to
 * award the stored quest.
 */
using System;
using Common;
using ZentaRix;
using UnityEngine;
using T3Sheets;

class NewServerPvpRewardItem : EXUIListItemTest
{
    /// <summary>
    /// Slot count. Init looks up it1 to it3, and DatInit shows at most this many rewards and
    /// ignores any beyond that.
    /// </summary>
    private const byte MaxRewards = 3;

    private GameObject mDoneObj;
    private GameObject mActiveObj;
    private GameObject mNegativeObj;
    private ExUIRichLabel mTitleLabel;
    private ExUIButton mButton;
    private PBQuest mQuest = null;

    private UIGameItemEx2[] mSimpleRewards = new UIGameItemEx2[MaxRewards];

    /// <summary>
    /// Drops the quest and widget references before the base release.
    /// </summary>
    public override void Release()
    {
        mQuest = null;
        mDoneObj = null;
        mActiveObj = null;
        mNegativeObj = null;
        mTitleLabel = null;
        mButton = null;

        base.Release();
    }

    /// <summary>
    /// Clears the quest, so a reused row's button does nothing until DatInit runs again.
    /// </summary>
    public override void Reset(GameObject parent)
    {
        mQuest = null;
        base.Reset(parent);
    }

    public override void Init(GameObject obj)
    {
        base.Init(obj);
        mTitleLabel = ObjectCommon.GetChildRichLabel(obj, "l1");

        for (byte i = 0; i < MaxRewards; i++)
        {
            // Reuses the inherited string builder; for i = 0 the name built is "it1".
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("it{0}", i + 1);

            GameObject obj1 = ObjectCommon.GetChild(obj, mStrBuilder.ToString(), false);
            if (obj1 != null)
            {
                // Each slot that is found gets a UIGameItemEx2 wired to OnItemClick. Slots that
                // are not found stay null and are skipped in DatInit.
                mSimpleRewards[i] = obj1.AddComponent<UIGameItemEx2>();
                if (mSimpleRewards[i] != null)
                {
                    mSimpleRewards[i].SetOnClicked(OnItemClick);
                }
            }
        }

        mButton = ObjectCommon.GetChildExUIButton(obj, "b_ok");
        if (mButton != null)
        {
            mButton.OnButtonClick = OnButtonClicked;
        }

        mDoneObj = ObjectCommon.GetChild(obj, "s1", false);
        mActiveObj = ObjectCommon.GetChild(obj, "ss1n", false);
        mNegativeObj = ObjectCommon.GetChild(obj, "ss2d", false);
    }

    /// <summary>
    /// A null quest returns at once and leaves the row unchanged, including any quest stored
    /// earlier.
    /// </summary>
    public void DatInit(PBQuest pbQuest)
    {
        if (pbQuest == null)
        {
            return;
        }

        mQuest = pbQuest;

        if (mTitleLabel != null)
        {
            mTitleLabel.text = FenteDex.Singleton<StrMgrEx>.GetInstance().GetStr(mQuest.quest_desc);
        }

        if (mSimpleRewards != null && mQuest.rewards != null)
        {
            for (int i = 0; i < mSimpleRewards.Length; i++)
            {
                UIGameItemEx2 itemBase = mSimpleRewards[i];
                if (null == itemBase)
                {
                    continue;
                }
                // Slots past the quest's reward count get a null sheet. For example, with two
                // rewards, slots 0 and 1 are filled and slot 2 is cleared.
                if (i >= mQuest.rewards.Count)
                {
                    itemBase.SetSheet(null);
                }
                else
                {
                    ItemSheet sheet = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(mQuest.rewards[i].sheet_id);
                    itemBase.SetSheet(sheet, mQuest.rewards[i].quantity);
                }
            }
        }

        // Have_Get shows the done marker and hides the button. Can_Not_Get shows the button
        // disabled, with the negative marker. Any other state shows the button enabled, with the
        // active marker.
        UInt32 state = mQuest.award_state;

        if (mDoneObj != null)
        {
            mDoneObj.SetActive(state == (UInt32)MissionAwardState.Have_Get);
        }

        if (mButton != null)
        {
            mButton.gameObject.SetActive(state != (UInt32)MissionAwardState.Have_Get);
            mButton.disable = state == (UInt32)MissionAwardState.Can_Not_Get;
        }

        if (mNegativeObj != null)
        {
            mNegativeObj.SetActive(state == (UInt32)MissionAwardState.Can_Not_Get);
        }

        if (mActiveObj != null)
        {
            mActiveObj.SetActive(state != (UInt32)MissionAwardState.Can_Not_Get && state != (UInt32)MissionAwardState.Have_Get);
        }
    }
    /// <summary>
    /// Builds a tooltip from the clicked slot's sheet. A slot whose sheet is null opens nothing.
    /// </summary>
    void OnItemClick(UIGameItemEx2 obj)
    {
        if (null == obj)
        {
            return;
        }

        ItemSheet itemData = obj.GetSheet();
        if (itemData != null)
        {
            string tip = itemData.GetTooltip(FenteDex.Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
            FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(tip, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
        }
    }

    /// <summary>
    /// Sends the award request by quest id. It does nothing before DatInit or after Reset.
    /// </summary>
    void OnButtonClicked()
    {
        if (mQuest != null)
        {
            FenteDex.Singleton<QuestMgrEx>.GetInstance().AwardOther(mQuest.quest_id);
        }
    }
}

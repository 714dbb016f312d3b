/*
 * Shows one row of the login quest list: a title, up to five rewards, and a claim button whose
 * state follows award_state. DataInit stores the quest, fills the reward slots and then calls
 * FlushState. FlushState sets only the markers and the button, so it can be called again after
 * award_state changes without rebuilding the rewards. The button sends the quest id to
 * QuestMgrEx.AwardOther.
 */
using Common;
using ZentaRix;
using FenteDex;
using T3StringManager;
using UIItemBase;
using UnityEngine;

internal class UILoginMissionItem : EXUIListItemTest
{
    private GameObject mDoneObj;
    private GameObject mActiveObj;
    private GameObject mNegativeObj;
    private GameObject mEffectObj;
    private const byte MaxRewards = 5;
    private UILabel mTitleLabel;
    private PBQuest mQuest;
    private ExUIButton mButton;
    /// <summary>
    /// Allocated with the object, so Init only fills the slots. The children bound to them are
    /// named it1 through it5.
    /// </summary>
    private UIGameItemEx2[] mSimpleRewards = new UIGameItemEx2[MaxRewards];

    public UILoginMissionItem() { }

    public override void Release()
    {
        mQuest = null;
        mDoneObj = null;
        mActiveObj = null;
        mNegativeObj = null;
        mTitleLabel = null;
        mButton = null;
        mEffectObj = null;
    }

    public override void Reset(GameObject parent)
    {
        // With the quest cleared, FlushState and the button click do nothing until DataInit runs
        // again.
        mQuest = null;
        base.Reset(parent);
    }

    public override void Init(GameObject obj)
    {
        base.Init(obj);

        mTitleLabel = ObjectCommon.GetChildUILabel(obj, "l1");
        for (byte i = 0; i < MaxRewards; i++)
        {
            mStrBuilder.Length = 0;
            // Adding 1 maps slot 0 to the child it1 and slot 4 to it5.
            mStrBuilder.AppendFormat("it{0}", i + 1);
            var child = ObjectCommon.GetChild(obj, mStrBuilder.ToString(), false);
            if (child != null)
            {
                mSimpleRewards[i] = child.AddComponent<UIGameItemEx2>();
                if (mSimpleRewards[i] != null)
                {
                    mSimpleRewards[i].SetOnClicked(OnItemClick);
                }
            }
        }
        mDoneObj = ObjectCommon.GetChild(obj, "s1", false);
        mButton = ObjectCommon.GetChildExUIButton(obj, "b_ok");
        if (mButton != null)
        {
            mButton.OnButtonClick = OnButtonClicked;
        }
        mActiveObj = ObjectCommon.GetChild(obj, "ss1n", false);
        mNegativeObj = ObjectCommon.GetChild(obj, "ss2d", false);
        mEffectObj = ObjectCommon.GetChild(obj, "effect", false);
    }

    private void OnItemClick(UIGameItemEx2 obj)
    {
        if (obj == null)
        {
            return;
        }

        var sheet = obj.GetSheet();
        if (sheet != null)
        {
            var content = sheet.GetTooltip(Singleton<ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
            Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(content, null, null,
                                                                    UIToolTipManagerEx.TTipPlaceType.enNB);
        }
    }

    public void DataInit(PBQuest pbQuest)
    {
        if (pbQuest == null)
        {
            return;
        }
        mQuest = pbQuest;
        if (mTitleLabel != null)
        {
            mTitleLabel.text = Singleton<StrMgrEx>.GetInstance().GetStr(mQuest.quest_title);
        }
        if (mSimpleRewards != null)
        {
            for (int i = 0; i < mSimpleRewards.Length; i++)
            {
                var item = mSimpleRewards[i];
                if (null == item)
                {
                    continue;
                }
                // Slots past the end of rewards are emptied, while a null entry leaves its slot as
                // it was. For example, three rewards fill slots 0 to 2 and clear slots 3 and 4.
                if (mQuest.rewards == null || i >= mQuest.rewards.Count)
                {
                    item.SetSheet(null);
                    continue;
                }

                var reward = mQuest.rewards[i];
                if (reward == null)
                {
                    continue;
                }

                var itemId = reward.sheet_id;
                var sheet = Singleton<SheetManager>.GetInstance().GetItemSheet(itemId);
                var num = reward.quantity;
                item.SetSheet(sheet, num, true);
            }
        }
        FlushState();
    }

    public void FlushState()
    {
        if (mQuest == null)
        {
            return;
        }
        // award_state 2 shows the done marker and hides the button. State 1 enables and emphasizes
        // the button and shows the active marker and the effect. State 0 disables the button and
        // shows the negative marker. Any other value disables the button but shows the active
        // marker.
        if (mDoneObj != null)
        {
            mDoneObj.SetActive(mQuest.award_state == 2);
        }
        if (mButton != null)
        {
            mButton.gameObject.SetActive(!(mQuest.award_state == 2));

            if (mQuest.award_state != 1)
            {
                mButton.CancelEmphasize();
                mButton.disable = true;
            }
            else
            {
                mButton.EnableEmphasize();
                mButton.disable = false;
            }
        }
        if (mNegativeObj != null)
        {
            mNegativeObj.SetActive(mQuest.award_state == 0);
        }

        if (mActiveObj != null)
        {
            mActiveObj.SetActive(!(mQuest.award_state == 0) && !(mQuest.award_state == 2));
        }

        if (mEffectObj != null)
        {
            mEffectObj.SetActive(mQuest.award_state == 1);
        }
    }

    private void OnButtonClicked()
    {
        if (mQuest != null)
        {
            Singleton<QuestMgrEx>.GetInstance().AwardOther(mQuest.quest_id);
        }
    }
}

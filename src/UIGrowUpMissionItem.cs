/*
 * Fills one row of the grow-up quest list from a PBQuest: its title, up to five reward slots, and
 * which state markers and commit button are visible. Init runs first and binds the child objects,
 * then DataInit is called with a quest. The button sends that quest's id to
 * QuestMgrEx.CommitOther, and clicking a reward slot opens an item tooltip.
 */
using Common;
using ZentaRix;
using FenteDex;
using T3Sheets;
using T3StringManager;
using UIItemBase;
using UnityEngine;

internal class UIGrowUpMissionItem : EXUIListItemTest
{
    private UIGameItemEx2[] mSimpleRewards;
    private GameObject mDoneObj;
    private GameObject mActiveObj;
    private GameObject mNegativeObj;
    private GameObject mEffectObj;
    /// <summary>
    /// Number of reward slots. With the default of 5, Init looks for children named it0 through
    /// it4.
    /// </summary>
    protected byte mMaxRewards = 5;
    private UILabel mTitleLabel;
    private ExUIRichLabel mTitleRichLabel;
    protected PBQuest mQuest;
    public ExUIButton mButton;

    public UIGrowUpMissionItem() { }

    public override void Release()
    {
        mDoneObj = null;
        mActiveObj = null;
        mNegativeObj = null;
        mEffectObj = null;
        mTitleLabel = null;
        mTitleRichLabel = null;
        mQuest = null;
        mButton = null;
    }

    public override void Reset(GameObject parent)
    {
        mQuest = null;
        base.Reset(parent);
    }

    public override void Init(GameObject obj)
    {
        base.Init(obj);

        mSimpleRewards = new UIGameItemEx2[mMaxRewards];
        mTitleLabel = ObjectCommon.GetChildUILabel(obj, "l1");
        // Both are looked up on l1. DataInit writes the title to the plain label when it exists
        // and to the rich label only otherwise.
        mTitleRichLabel = ObjectCommon.GetChildRichLabel(obj, "l1");
        for (byte i = 0; i < mMaxRewards; i++)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("it{0}", i);
            // Slots whose child is missing stay null, and DataInit skips them.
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

        mButton = ObjectCommon.GetChildExUIButton(obj, "b_ok");
        if (mButton != null)
        {
            mButton.OnButtonClick = OnButtonClicked;
        }

        mDoneObj = ObjectCommon.GetChild(obj, "s1", false);
        mActiveObj = ObjectCommon.GetChild(obj, "ss1n", false);
        mNegativeObj = ObjectCommon.GetChild(obj, "ss2d", false);
        mEffectObj = ObjectCommon.GetChild(obj, "effect", false);
    }

    public void DataInit(PBQuest pbQuest)
    {
        if (pbQuest == null)
        {
            return;
        }
        mQuest = pbQuest;
        if (mDoneObj != null)
        {
            // State 0 shows the done marker and hides the button. State 2 shows the button
            // disabled and not emphasized, together with the negative marker. Any other state,
            // such as 1 or 3, shows an enabled, emphasized button with the active marker, and
            // state 3 also turns on the effect.
            mDoneObj.SetActive(mQuest.quest_state == 0);
        }

        if (mButton != null)
        {
            mButton.gameObject.SetActive(!(mQuest.quest_state == 0));
            mButton.disable = (mQuest.quest_state == 2);
            if (mQuest.quest_state != 2)
            {
                mButton.EnableEmphasize();
            }
            else
            {
                mButton.CancelEmphasize();
            }
        }
        if (mNegativeObj != null)
        {
            mNegativeObj.SetActive(mQuest.quest_state == 2);
        }

        if (mActiveObj != null)
        {
            mActiveObj.SetActive(!(mQuest.quest_state == 2) && !(mQuest.quest_state == 0));
        }
        
        if (mEffectObj != null)
        {
            mEffectObj.SetActive(mQuest.quest_state == 3);
        }

        if (mTitleLabel != null)
        {
            mTitleLabel.text = Singleton<StrMgrEx>.GetInstance().GetStr(mQuest.quest_title);
        } else if (mTitleRichLabel != null)
        {
            mTitleRichLabel.text = Singleton<StrMgrEx>.GetInstance().GetStr(mQuest.quest_title);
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
                // Slots past the end of rewards are cleared; for example, two rewards fill it0 and
                // it1 and clear it2 through it4. A null reward entry leaves its slot unchanged.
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
                item.SetSheet(sheet, num, false);
            }
        }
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
            // The tooltip is built with the bag tooltip style and opened at the enNB placement.
            var content = sheet.GetTooltip(Singleton<ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
            Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(content, null, null,
                                                                    UIToolTipManagerEx.TTipPlaceType.enNB);
        }
    }

    private void OnButtonClicked()
    {
        if (mQuest != null)
        {
            // Nothing is sent if DataInit has not set a quest or Reset has cleared it.
            Singleton<QuestMgrEx>.GetInstance().CommitOther(mQuest.quest_id);
        }
    }

}
